<%@ Page Language="C#" AutoEventWireup="true" Inherits="Portal.frame.content" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>content</title>
<style type="text/css">body { font-size: 14px; font-family: "宋体", sans-serif; } .welcome { margin-top: 120px; text-align: center; color: #3A6EA5; font-size: 20px; font-weight: bold; }</style>
</head>
<body>
<form id="form1" runat="server">
<asp:Image ID="Image1" runat="server" Visible="false" />
<div class="welcome">欢迎使用工资条查询系统</div>
</form>
</body>
</html>
