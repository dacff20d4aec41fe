<%@ Page Language="C#" AutoEventWireup="true" Inherits="Portal.aspx.department" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>部门</title>
    <script type="text/javascript" src="../js/common.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblDepartment" runat="server" Text="部门" Font-Bold="true" />
        <asp:Label ID="lblSelectDepartment" runat="server" Text="（点击部门列出人员）" />
        <asp:Panel ID="Panel1" runat="server">
            <iewc:TreeView ID="tvDepartment" runat="server" Target="per" />
        </asp:Panel>
    </form>
    <script type="text/javascript">
        <%=msg%>
    </script>
</body>
</html>
