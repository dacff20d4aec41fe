<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.rolelist" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>角色列表</title>
</head>
<body>
<form id="Form1" runat="server">
<iewc:TreeView ID="tvMenu" runat="server"></iewc:TreeView>
</form>
</body>
</html>
