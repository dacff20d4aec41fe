<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.frame.main" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD HTML 4.01 Frameset//EN" "http://www.w3.org/TR/html4/frameset.dtd">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title><%=stitle%></title>
</head>
<frameset rows="60,*,24" frameborder="0" border="0" framespacing="0">
  <frame name="title" src="title.aspx" scrolling="no" noresize="noresize" />
  <frameset cols="180,*" frameborder="1" border="2" framespacing="2">
    <frame name="list" src="list.aspx" scrolling="auto" />
    <frameset rows="26,*" frameborder="0" border="0" framespacing="0">
      <frame name="Navigation" src="Navigation.aspx" scrolling="no" noresize="noresize" />
      <frame name="main" src="content.aspx" scrolling="auto" />
    </frameset>
  </frameset>
  <frame name="bottom" src="bottom.aspx" scrolling="no" noresize="noresize" />
</frameset>
</html>
