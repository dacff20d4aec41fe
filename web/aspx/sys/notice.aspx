<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.notice" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>系统公告</title>
</head>
<body>
    <form id="form1" runat="server">
    <table border="1" cellspacing="0" cellpadding="4">
        <tr><td colspan="2">登录页公告:</td></tr>
        <tr><td colspan="2"><textarea id="content" runat="server" rows="8" cols="80"></textarea>
            <input type="hidden" id="content2" runat="server" /></td></tr>
        <tr><td colspan="2" align="center"><asp:Button ID="Button1" runat="server" Text="保存公告" OnClick="Button1_Click" /></td></tr>
        <tr><td><asp:Label ID="Label3" runat="server" Text="删除工资数据截至(年-月,如2015-06):" /></td>
            <td><asp:TextBox ID="tb_date1" runat="server" Width="100" />
                <asp:Button ID="btn_del" runat="server" Text="删除" OnClick="btn_del_Click" /></td></tr>
        <tr><td><asp:Label ID="Label1" runat="server" Text="单位名称:" /></td>
            <td><asp:TextBox ID="tb_custom" runat="server" Width="300" /></td></tr>
        <tr><td><asp:Label ID="Label4" runat="server" Text="机器码:" /></td>
            <td><asp:TextBox ID="tb_jq" runat="server" Width="300" ReadOnly="true" />
                <asp:Button ID="btn_jq" runat="server" Text="获取机器码" OnClick="btn_jq_Click" /></td></tr>
        <tr><td><asp:Label ID="Label2" runat="server" Text="注册号:" /></td>
            <td><asp:TextBox ID="tb_sn" runat="server" Width="300" />
                <asp:Button ID="btn_register" runat="server" Text="注册" OnClick="btn_register_Click" /></td></tr>
    </table>
    </form>
</body>
</html>
