<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio._default" %>
<%@ Register TagPrefix="vc" Namespace="Vincent.AutoAuthCode" Assembly="Vincent.AutoAuthCode" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>工资条查询系统</title>
<script type="text/javascript" src="js/common.js"></script>
<style type="text/css">
body { font-size: 12px; font-family: "宋体", sans-serif; background: #E0ECFC; }
.box { margin: 80px auto 0 auto; width: 420px; background: #fff; border: 1px solid #7BA7E1; }
.box td { padding: 6px; font-size: 12px; }
.title { background: #3A6EA5; color: #fff; font-size: 16px; font-weight: bold; text-align: center; }
</style>
</head>
<body>
<form id="form1" runat="server">
<table class="box" cellspacing="0" cellpadding="0">
<tr><td class="title" colspan="2"><asp:Image ID="Image1" runat="server" Visible="false" /><asp:Label ID="lb_title" runat="server" Text="工资条查询系统" /></td></tr>
<tr><td colspan="2"><asp:Image ID="Image2" runat="server" Visible="false" /><asp:Label ID="lb_sm" runat="server" /></td></tr>
<tr><td align="right" width="35%"><asp:Label ID="Label6" runat="server" Text="用户名：" /></td>
<td><asp:TextBox ID="tb_user" runat="server" Width="150px" MaxLength="50" /></td></tr>
<tr><td align="right"><asp:Label ID="Label7" runat="server" Text="密　码：" /></td>
<td><asp:TextBox ID="tb_password" runat="server" TextMode="Password" Width="150px" MaxLength="50" /></td></tr>
<tr><td></td><td><vc:AuthCode ID="AuthCode1" runat="server" Visible="false" /><asp:Button ID="btn_ok" runat="server" Text="登 录" OnClick="btn_ok_Click" />
&nbsp;<a href="aspx/sys/password.aspx" onclick="OpenModal(this.href,420,260,function(){});return false;">忘记密码</a></td></tr>
<tr><td colspan="2" align="center"><asp:Image ID="Image3" runat="server" Visible="false" /><asp:Label ID="lb_copy" runat="server" Text="工资条查询系统" /></td></tr>
</table>
</form>
<script type="text/javascript"><%=msg%></script>
</body>
</html>
