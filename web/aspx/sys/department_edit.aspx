<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.department_edit" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>部门信息</title>
</head>
<body>
    <form id="form1" runat="server">
        <table width="100%" border="1" cellpadding="4" cellspacing="0">
            <tr><th colspan="2"><asp:Label ID="lbl_title" runat="server" /></th></tr>
            <tr>
                <td align="right" width="30%"><asp:Label ID="Label1" runat="server" Text="部门名称" /></td>
                <td><asp:TextBox ID="tb_dept_name" runat="server" MaxLength="100" Width="200px" /></td>
            </tr>
            <tr>
                <td colspan="2" align="center">
                    <asp:Button ID="bnt_Save" runat="server" Text="保存" OnClick="bnt_Save_Click" />
                    <asp:Button ID="bnt_return" runat="server" Text="关闭" OnClientClick="window.close();return false;" UseSubmitBehavior="false" />
                </td>
            </tr>
        </table>
    </form>
</body>
</html>
