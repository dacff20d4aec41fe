<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.frame.client" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD HTML 4.01 Frameset//EN" "http://www.w3.org/TR/html4/frameset.dtd">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title><%=stitle%></title>
</head>
<frameset rows="60,*" frameborder="0" border="0" framespacing="0">
  <frame name="title" src="title.aspx" scrolling="no" noresize="noresize" />
  <frameset cols="160,*" frameborder="1" border="2" framespacing="2">
    <frame name="client_nav" src="client_nav.aspx" scrolling="auto" />
    <frame name="main" src="../aspx/gz/data_query_grid.aspx" scrolling="auto" />
  </frameset>
</frameset>
</html>
