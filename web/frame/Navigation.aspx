<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.Navigation" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>Navigation</title>
<style type="text/css">body { margin: 0; padding: 5px 8px; background: #F0F5FC; border-bottom: 1px solid #7BA7E1; font-size: 12px; font-family: "宋体", sans-serif; }</style>
</head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="Label1" runat="server" Text="当前位置：" /><asp:Label ID="Label2" runat="server" />
</form>
</body>
</html>
