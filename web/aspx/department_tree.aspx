<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.department_tree" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>选择部门</title>
    <script type="text/javascript" src="../js/common.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <table width="100%" border="0" cellpadding="2" cellspacing="0">
            <tr><td><iewc:TreeView ID="tvDepart" runat="server" /></td></tr>
            <tr>
                <td align="center">
                    <asp:Button ID="Button1" runat="server" Text="确定" OnClick="Button1_Click" />
                    <asp:Button ID="btn_cancel" runat="server" Text="取消" OnClick="btn_cancel_Click" />
                </td>
            </tr>
        </table>
    </form>
    <script type="text/javascript">
        <%=msg%>
    </script>
</body>
</html>
