<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.frm_role_user" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD HTML 4.01 Frameset//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>角色人员</title>
</head>
<frameset cols="200,*" border="1">
  <frame name="role" src="rolelist.aspx?type=user" />
  <frame name="user" src="roleusers.aspx" />
</frameset>
</html>
