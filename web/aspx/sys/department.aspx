<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.department" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>部门</title>
</head>
<body>
    <form id="Form1" runat="server">
        <table width="100%" border="0" cellpadding="2" cellspacing="0">
            <tr>
                <td>
                    <asp:Button ID="btnAdd" runat="server" Text="增加" OnClick="btnAdd_Click" />
                    <asp:Button ID="btnModify" runat="server" Text="修改" OnClick="btnModify_Click" />
                    <asp:Button ID="btnDelete" runat="server" Text="删除" OnClick="btnDelete_Click" />
                </td>
            </tr>
            <tr>
                <td>
                    <div id="Div1" runat="server">
                        <iewc:TreeView ID="tvDept" runat="server" Target="person" />
                    </div>
                </td>
            </tr>
        </table>
    </form>
    <script type="text/javascript">
        <%=msg%>
        if ('<%=url%>' != '') OpenModal('<%=url%>', 400, 200);
    </script>
</body>
</html>
