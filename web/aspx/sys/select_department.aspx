<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.select_department" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>选择部门</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table width="100%" cellpadding="2" cellspacing="0">
  <tr><td><b>部门（当前模版）</b></td></tr>
  <tr><td><asp:TreeView id="tvDept" runat="server" ShowCheckBoxes="All" Target="model" ShowLines="true"></asp:TreeView></td></tr>
  <tr><td><asp:Button id="btn_chk" runat="server" Text="设置所选部门" OnClick="btn_chk_Click"></asp:Button></td></tr>
</table>
</form>
<script type="text/javascript"><%=msg%></script>
</body>
</html>
