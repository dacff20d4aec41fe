<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.frame.title" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>title</title>
<style type="text/css">
body { margin: 0; background: #3A6EA5; color: #fff; font-size: 12px; font-family: "宋体", sans-serif; }
.sys { font-size: 20px; font-weight: bold; padding: 14px 0 0 16px; }
.hello { text-align: right; padding: 0 16px 0 0; }
</style>
</head>
<body>
<table width="100%" cellspacing="0" cellpadding="0">
<tr><td class="sys"><asp:Label ID="Label1" runat="server" Text="工资条查询系统" /></td>
<td class="hello"><%=Server.HtmlEncode(s_name)%> <%=s_sex%>，您好！</td></tr>
</table>
</body>
</html>
