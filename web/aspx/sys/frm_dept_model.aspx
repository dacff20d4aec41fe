<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.frm_dept_model" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD HTML 4.01 Frameset//EN" "http://www.w3.org/TR/html4/frameset.dtd">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>部门模版</title></head>
<frameset cols="280,*" frameborder="1" border="1">
  <frame name="dept" src="select_department.aspx" scrolling="auto" />
  <frame name="model" src="gz_model.aspx" scrolling="auto" />
</frameset>
</html>
