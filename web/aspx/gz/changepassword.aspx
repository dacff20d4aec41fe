<%@ Page Language="C#" AutoEventWireup="true" Inherits="Portal.aspx.changepassword" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>修改密码</title>
<style type="text/css">body { font-size: 12px; }</style>
</head>
<body>
<form id="Form1" runat="server">
<table cellpadding="4" cellspacing="0" align="center">
  <tr><td colspan="2" align="center"><asp:Image ID="Image1" runat="server" Visible="false" AlternateText="修改密码" /><b>修改密码</b></td></tr>
  <tr>
    <td align="right"><asp:Label ID="Label1" runat="server" Text="旧密码："></asp:Label></td>
    <td><asp:TextBox ID="TextBox1" runat="server" TextMode="Password" MaxLength="50"></asp:TextBox></td>
  </tr>
  <tr>
    <td align="right"><asp:Label ID="Label2" runat="server" Text="新密码："></asp:Label></td>
    <td><asp:TextBox ID="TextBox2" runat="server" TextMode="Password" MaxLength="50"></asp:TextBox></td>
  </tr>
  <tr>
    <td align="right"><asp:Label ID="Label3" runat="server" Text="确认新密码："></asp:Label></td>
    <td><asp:TextBox ID="TextBox3" runat="server" TextMode="Password" MaxLength="50"></asp:TextBox></td>
  </tr>
  <tr>
    <td colspan="2" align="center">
      <asp:Button ID="Button1" runat="server" Text="确定" OnClick="Button1_Click" />
      <asp:Button ID="Button2" runat="server" Text="重置" OnClick="Button2_Click" />
    </td>
  </tr>
</table>
</form>
<script type="text/javascript">
<%=msg%>
</script>
</body>
</html>
