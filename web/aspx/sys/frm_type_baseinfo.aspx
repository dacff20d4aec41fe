<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.frm_type_baseinfo" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD HTML 4.01 Frameset//EN" "http://www.w3.org/TR/html4/frameset.dtd">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>基础信息</title></head>
<frameset cols="220,*" frameborder="1" border="1">
  <frame name="type" src="info_type.aspx" scrolling="auto" />
  <frame name="baseinfo" src="baseinfo.aspx" scrolling="auto" />
</frameset>
</html>
