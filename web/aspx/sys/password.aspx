<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.password" %>
<%@ Register TagPrefix="cc1" Namespace="Vincent.AutoAuthCode" Assembly="Vincent.AutoAuthCode" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>找回密码</title>
<style type="text/css">body { font-size: 12px; background: #E0ECFC; }</style>
<script type="text/javascript" src="../../js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
<table cellpadding="4" cellspacing="0" align="center">
  <tr><td colspan="2" align="center"><b>找回密码</b></td></tr>
  <tr>
    <td align="right"><asp:Label ID="Label1" runat="server" Text="工号："></asp:Label></td>
    <td><asp:TextBox ID="tb_perid" runat="server" MaxLength="50"></asp:TextBox>
      <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tb_perid" ErrorMessage="请输入工号" Display="Dynamic">*</asp:RequiredFieldValidator></td>
  </tr>
  <tr>
    <td align="right"><asp:Label ID="Label2" runat="server" Text="邮箱："></asp:Label></td>
    <td><asp:TextBox ID="tb_email" runat="server" MaxLength="100"></asp:TextBox>
      <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="tb_email" ErrorMessage="请输入邮箱" Display="Dynamic">*</asp:RequiredFieldValidator>
      <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="tb_email" ErrorMessage="邮箱格式不正确" Display="Dynamic"
        ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*">邮箱格式不正确</asp:RegularExpressionValidator></td>
  </tr>
  <tr>
    <td align="right"><asp:Label ID="Label3" runat="server" Text="验证码："></asp:Label></td>
    <td><cc1:AuthCode ID="AuthCode1" runat="server" /></td>
  </tr>
  <tr>
    <td colspan="2" align="center">
      <asp:Button ID="btn_pwd" runat="server" Text="发送密码" OnClick="btn_pwd_Click" />
      <asp:Button ID="btn_close" runat="server" Text="关闭" CausesValidation="false" OnClientClick="window.close();return false;" />
    </td>
  </tr>
</table>
</form>
<script type="text/javascript">
<%=msg%>
</script>
</body>
</html>
