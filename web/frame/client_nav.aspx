<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.client_nav" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>client_nav</title>
<style type="text/css">
body { margin: 0; background: #E0ECFC; font-size: 12px; font-family: "宋体", sans-serif; }
td { padding: 6px 10px; font-size: 12px; }
.head { font-weight: bold; color: #fff; background: #3A6EA5; }
</style>
</head>
<body>
<form id="Form1" runat="server">
<table width="100%" cellspacing="0" cellpadding="0">
<tr><td class="head"><asp:Label ID="Label1" runat="server" Text="功能菜单" /></td></tr>
<tr><td><asp:Label ID="Label2" runat="server" Text="·" />
<asp:LinkButton ID="LinkButton1" runat="server" Text="工资查询" OnClientClick="parent.frames['main'].location='../aspx/gz/data_query_grid.aspx';return false;" /></td></tr>
<tr><td><asp:Label ID="Label3" runat="server" Text="·" />
<asp:LinkButton ID="btn_ly" runat="server" Text="留言" OnClientClick="parent.frames['main'].location='../aspx/gz/log_ly.aspx';return false;" /></td></tr>
<tr><td><asp:Label ID="Label4" runat="server" Text="·" />
<asp:LinkButton ID="btnRePwd" runat="server" Text="修改密码" OnClientClick="parent.frames['main'].location='../aspx/gz/changepassword.aspx';return false;" /></td></tr>
</table>
</form>
</body>
</html>
