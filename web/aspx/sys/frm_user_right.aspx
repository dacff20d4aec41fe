<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.frm_user_right" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD HTML 4.01 Frameset//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>用户权限</title>
</head>
<frameset cols="380,*" border="1">
  <frame name="leftFrame" src="userlist.aspx" />
  <frame name="rightFrame" src="userright.aspx" />
</frameset>
</html>
