<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.frm_role_menu" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD HTML 4.01 Frameset//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>角色菜单</title>
</head>
<frameset cols="*" border="0">
  <frame name="role" src="rolelist.aspx?type=menu" />
</frameset>
</html>
