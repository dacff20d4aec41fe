<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.send_dx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>短信设置</title>
</head>
<body>
    <form id="form1" runat="server">
    <table border="1" cellspacing="0" cellpadding="4">
        <tr><td colspan="3"><asp:Label ID="Label4" runat="server" Text="短信网关设置" Font-Bold="true" /></td></tr>
        <tr><td><asp:Label ID="Label6" runat="server" Text="网关地址:" /></td>
            <td><asp:TextBox ID="tb_url" runat="server" Width="300" /></td>
            <td><asp:HyperLink ID="HyperLink1" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label1" runat="server" Text="帐号:" /></td>
            <td><asp:TextBox ID="tb_ac" runat="server" Width="200" /></td>
            <td><asp:Label ID="Label9" runat="server" Text="网关分配的帐号" /></td></tr>
        <tr><td><asp:Label ID="Label3" runat="server" Text="密码:" /></td>
            <td><asp:TextBox ID="tb_mm" runat="server" Width="200" /></td>
            <td><asp:Label ID="Label10" runat="server" Text="帐号的密码" /></td></tr>
        <tr><td><asp:Label ID="Label2" runat="server" Text="企业ID:" /></td>
            <td><asp:TextBox ID="tb_td" runat="server" Width="200" /></td>
            <td><asp:Label ID="Label11" runat="server" Text="网关分配的企业ID" /></td></tr>
        <tr><td><asp:Label ID="Label5" runat="server" Text="余额:" /></td>
            <td><asp:TextBox ID="tb_left" runat="server" Width="100" ReadOnly="true" />
                <asp:Button ID="btn_return" runat="server" Text="查询余额" OnClick="btn_return_Click" /></td><td></td></tr>
        <tr><td colspan="3" align="center"><asp:Button ID="btn_save" runat="server" Text="保存设置" OnClick="btn_save_Click" /></td></tr>
        <tr><td><asp:Label ID="Label8" runat="server" Text="手机号:" /></td>
            <td><asp:TextBox ID="tb_mobile" runat="server" Width="200" /></td><td></td></tr>
        <tr><td><asp:Label ID="Label7" runat="server" Text="短信内容:" /></td>
            <td><asp:TextBox ID="tb_test" runat="server" Width="300" TextMode="MultiLine" Rows="3" /></td>
            <td><asp:Button ID="btn_test" runat="server" Text="短信试发" OnClick="btn_test_Click" /></td></tr>
    </table>
    </form>
    <script type="text/javascript"><%=msg%></script>
</body>
</html>
