<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.system_set" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>系统设置</title>
</head>
<body>
    <form id="form1" runat="server">
    <p><asp:LinkButton ID="lk_info" runat="server" CausesValidation="false" OnClick="lk_info_Click">登录页公告</asp:LinkButton></p>
    <table id="table_info" runat="server" visible="false" border="1" cellspacing="0" cellpadding="4">
        <tr><td>公告内容:</td></tr>
        <tr><td><textarea id="content" runat="server" rows="8" cols="80"></textarea>
            <input type="hidden" id="content2" runat="server" /></td></tr>
        <tr><td align="center"><asp:Button ID="Button1" runat="server" Text="保存" CausesValidation="false" OnClick="Button1_Click" /></td></tr>
    </table>
    <p><asp:LinkButton ID="lk_reg" runat="server" CausesValidation="false" OnClick="lk_reg_Click">系统注册</asp:LinkButton></p>
    <table id="table_reg" runat="server" visible="false" border="1" cellspacing="0" cellpadding="4">
        <tr><td colspan="2"><asp:Label ID="Label4" runat="server" Text="请将机器码发给软件供应商以取得注册号。" /></td></tr>
        <tr><td><asp:Label ID="Label1" runat="server" Text="单位名称:" /></td>
            <td><asp:TextBox ID="tb_custom" runat="server" Width="300" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tb_custom" ValidationGroup="reg" ErrorMessage="请输入单位名称" Text="*" /></td></tr>
        <tr><td><asp:Label ID="Label3" runat="server" Text="机器码:" /></td>
            <td><asp:TextBox ID="tb_jq" runat="server" Width="300" ReadOnly="true" />
                <asp:Button ID="btn_jq" runat="server" Text="获取机器码" CausesValidation="false" OnClick="btn_jq_Click" /></td></tr>
        <tr><td colspan="2"><asp:Label ID="Label5" runat="server" Text="注册号由供应商根据机器码生成。" /></td></tr>
        <tr><td><asp:Label ID="Label2" runat="server" Text="注册号:" /></td>
            <td><asp:TextBox ID="tb_sn" runat="server" Width="300" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="tb_sn" ValidationGroup="reg" ErrorMessage="请输入注册号" Text="*" /></td></tr>
        <tr><td colspan="2" align="center"><asp:Button ID="btn_register" runat="server" Text="注册" ValidationGroup="reg" OnClick="btn_register_Click" /></td></tr>
    </table>
    <p><asp:LinkButton ID="lk_email" runat="server" CausesValidation="false" OnClick="lk_email_Click">系统邮箱</asp:LinkButton></p>
    <table id="table_email" runat="server" visible="false" border="1" cellspacing="0" cellpadding="4">
        <tr><td colspan="2"><asp:Label ID="Label14" runat="server" Text="找回密码的邮件由此邮箱发出。" /></td></tr>
        <tr><td><asp:Label ID="Label6" runat="server" Text="邮箱地址:" /></td>
            <td><asp:TextBox ID="tb_email" runat="server" Width="250" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator7" runat="server" ControlToValidate="tb_email" ValidationGroup="email" ErrorMessage="请输入邮箱地址" Text="*" />
                <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="tb_email" ValidationGroup="email" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="邮箱地址格式不正确" Text="*" /></td></tr>
        <tr><td><asp:Label ID="Label15" runat="server" Text="用户名:" /></td>
            <td><asp:TextBox ID="tb_user" runat="server" Width="250" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="tb_user" ValidationGroup="email" ErrorMessage="请输入用户名" Text="*" /></td></tr>
        <tr><td><asp:Label ID="Label7" runat="server" Text="密码:" /></td>
            <td><asp:TextBox ID="tb_pwd" runat="server" Width="250" TextMode="Password" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="tb_pwd" ValidationGroup="email" ErrorMessage="请输入密码" Text="*" /></td></tr>
        <tr><td><asp:Label ID="Label8" runat="server" Text="SMTP服务器:" /></td>
            <td><asp:TextBox ID="tb_smtp" runat="server" Width="250" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="tb_smtp" ValidationGroup="email" ErrorMessage="请输入SMTP服务器" Text="*" /></td></tr>
        <tr><td><asp:Label ID="Label9" runat="server" Text="端口号:" /></td>
            <td><asp:TextBox ID="tb_port" runat="server" Width="80" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator6" runat="server" ControlToValidate="tb_port" ValidationGroup="email" ErrorMessage="请输入端口号" Text="*" /></td></tr>
        <tr><td></td><td><asp:CheckBox ID="ck" runat="server" Text="启用邮箱通知" /></td></tr>
        <tr><td colspan="2" align="center"><asp:ValidationSummary ID="ValidationSummary1" runat="server" ValidationGroup="email" />
            <asp:Button ID="btn_save_eamil" runat="server" Text="保存" ValidationGroup="email" OnClick="btn_save_eamil_Click" /></td></tr>
    </table>
    </form>
</body>
</html>
