<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.list1" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>menu</title>
<script type="text/javascript" src="../js/common.js"></script>
<style type="text/css">
body { margin: 0; background: #E0ECFC; font-size: 12px; font-family: "宋体", sans-serif; }
.hello { padding: 6px; font-weight: bold; }
</style>
</head>
<body>
<form id="form1" runat="server">
<div class="hello"><%=Server.HtmlEncode(s_name)%> <%=s_sex%>，您好！</div>
<iewc:TreeView ID="tvmenu" runat="server" Target="main" />
</form>
</body>
</html>
