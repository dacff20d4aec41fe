<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.frm_dept_person" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD HTML 4.01 Frameset//EN" "http://www.w3.org/TR/html4/frameset.dtd">
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>部门人员</title>
</head>
<frameset cols="220,*" border="1" frameborder="1">
    <frame name="dept" src="department.aspx" scrolling="auto" />
    <frame name="person" src="person_list.aspx" scrolling="auto" />
</frameset>
</html>
