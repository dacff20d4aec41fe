<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.bottom" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>bottom</title>
<style type="text/css">body { margin: 0; background: #3A6EA5; color: #fff; font-size: 12px; font-family: "宋体", sans-serif; } td { padding: 4px 12px; font-size: 12px; }</style>
</head>
<body>
<form id="Form1" runat="server">
<table width="100%" cellspacing="0" cellpadding="0">
<tr><td><asp:Label ID="Label1" runat="server" Text="工资条查询系统" /></td>
<td align="right"><asp:Label ID="lbl" runat="server" /></td></tr>
</table>
</form>
</body>
</html>
