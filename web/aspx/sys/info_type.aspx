<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.info_type" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>基础类型</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table width="100%" cellpadding="2" cellspacing="0">
  <tr><td><asp:Label id="lbl_base_type" runat="server" Text="基础类型" Font-Bold="true"></asp:Label></td></tr>
  <tr><td><iewc:TreeView id="tvBase" runat="server" Target="baseinfo"></iewc:TreeView></td></tr>
  <tr><td>类型名称：<asp:TextBox id="tb_info_type" runat="server" Width="120px"></asp:TextBox></td></tr>
  <tr><td>
    <asp:Button id="btn_add" runat="server" Text="添加" OnClick="btnAdd_Click"></asp:Button>
    <asp:Button id="btn_save" runat="server" Text="修改" OnClick="btnModify_Click"></asp:Button>
    <asp:Button id="btnDelete" runat="server" Text="删除" OnClick="btnDelete_Click"></asp:Button>
  </td></tr>
</table>
</form>
<script type="text/javascript">
<%=msg%></script>
</body>
</html>
