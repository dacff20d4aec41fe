<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.gz_model" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>部门模版</title></head>
<body>
<form id="form1" method="post" runat="server">
<table cellpadding="4" cellspacing="0">
  <tr><td align="right"><asp:Label id="Label1" runat="server" Text="部门："></asp:Label></td>
      <td><asp:Label id="lblShowMsg" runat="server"></asp:Label></td></tr>
  <tr><td align="right"><asp:Label id="Label2" runat="server" Text="工资模版："></asp:Label></td>
      <td><asp:DropDownList id="ddl_model" runat="server"></asp:DropDownList></td></tr>
  <tr><td></td><td><asp:Button id="btn_save" runat="server" Text="保存" OnClick="btn_save_ServerClick"></asp:Button></td></tr>
</table>
</form>
<script type="text/javascript"><%=msg%></script>
</body>
</html>
