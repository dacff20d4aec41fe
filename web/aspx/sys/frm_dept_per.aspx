<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.frm_dept_per" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD HTML 4.01 Frameset//EN" "http://www.w3.org/TR/html4/frameset.dtd">
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>选择人员</title>
    <script type="text/javascript" src="../../js/common.js"></script>
    <script type="text/javascript">
        // the frames' window.close() (selectper) ends this dialog with their returnValue
        window.__dlgFinish = function (v) { window.returnValue = v; window.close(); };
    </script>
</head>
<frameset cols="200,*" border="1" frameborder="1">
    <frame name="dept" src="../department.aspx?ispwd=<%=ispwd%>" scrolling="auto" />
    <frame name="per" src="../selectper.aspx" scrolling="auto" />
</frameset>
</html>
