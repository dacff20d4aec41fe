<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.ExpExcel" %>
<html xmlns:x="urn:schemas-microsoft-com:office:excel">
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>导出</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblTit" runat="server" Font-Bold="true" />
        <asp:DataGrid ID="dg" runat="server" Visible="False" GridLines="Both" />
    </form>
</body>
</html>
