<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.role_edit" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>角色信息</title>
</head>
<body>
<form id="form1" runat="server">
<table cellpadding="3" cellspacing="0" align="center">
  <tr>
    <td colspan="2" align="center"><asp:Label ID="Label1" runat="server" Text="角色信息" Font-Bold="true"></asp:Label></td>
  </tr>
  <tr>
    <td align="right"><asp:Label ID="Label4" runat="server" Text="角色名称："></asp:Label></td>
    <td><asp:TextBox ID="tb_role_name" runat="server"></asp:TextBox></td>
  </tr>
  <tr>
    <td align="right"><asp:Label ID="lbl_info_code" runat="server" Text="角色代码："></asp:Label></td>
    <td><asp:TextBox ID="tb_role_code" runat="server"></asp:TextBox></td>
  </tr>
  <tr>
    <td align="right"><asp:Label ID="Label3" runat="server" Text="排序号："></asp:Label></td>
    <td><asp:TextBox ID="tb_sort_id" runat="server"></asp:TextBox></td>
  </tr>
  <tr>
    <td colspan="2" align="center">
      <asp:Button ID="bnt_Save" runat="server" Text="保存" OnClick="bnt_Save_Click" />
      <asp:Button ID="bnt_return" runat="server" Text="返回" OnClientClick="window.close();return false;" />
    </td>
  </tr>
</table>
</form>
</body>
</html>
