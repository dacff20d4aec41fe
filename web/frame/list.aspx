<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.list" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>menu</title>
<script type="text/javascript" src="../js/common.js"></script>
<style type="text/css">
body { margin: 0; background: #E0ECFC; font-size: 12px; font-family: "宋体", sans-serif; }
td { font-size: 12px; }
.Menu_Title { font-weight: bold; color: #fff; background: #3A6EA5; padding: 4px 0; }
/* the menu's group cells come with style 'DISPLAY: block', which breaks a table row: keep them cells; menu(n) folds with a class */
td[id^="submenu_"] { display: table-cell !important; }
td[id^="submenu_"].menu-fold { display: none !important; }
a { color: #000; text-decoration: none; }
a:hover { color: #c00; text-decoration: underline; }
</style>
</head>
<body>
<form id="Form1" runat="server">
<%=strHtml%>
</form>
<script type="text/javascript"><%=msg%></script>
</body>
</html>
