<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.person_edit" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>人员信息</title>
    <script type="text/javascript">
        function selectdept() {
            window.showModalDialog('../department_tree.aspx', window, 'dialogWidth:300px;dialogHeight:400px', function (ret) {
                if (ret && ret.ID) {
                    document.getElementById('hd_dept').value = ret.ID;
                    document.getElementById('tb_dept').value = ret.Name;
                }
            });
            return false;
        }
    </script>
</head>
<body>
    <form id="Form1" runat="server">
        <table width="100%" border="1" cellpadding="4" cellspacing="0">
            <tr><th colspan="2"><asp:Label ID="Label6" runat="server" Text="人员信息" /></th></tr>
            <tr>
                <td align="right" width="30%"><asp:Label ID="Label1" runat="server" Text="工号" /></td>
                <td><asp:TextBox ID="txtUserid" runat="server" MaxLength="50" /><asp:Label ID="Label7" runat="server" Text="*" ForeColor="Red" /></td>
            </tr>
            <tr>
                <td align="right"><asp:Label ID="Label2" runat="server" Text="姓名" /></td>
                <td><asp:TextBox ID="txtUserName" runat="server" MaxLength="50" /></td>
            </tr>
            <tr>
                <td align="right"><asp:Label ID="Label5" runat="server" Text="部门" /></td>
                <td><asp:DropDownList ID="ddl_dept" runat="server" /></td>
            </tr>
            <tr>
                <td align="right"><asp:Label ID="Label3" runat="server" Text="电话" /></td>
                <td><asp:TextBox ID="txttel" runat="server" MaxLength="50" /></td>
            </tr>
            <tr>
                <td align="right"><asp:Label ID="Label4" runat="server" Text="手机" /></td>
                <td><asp:TextBox ID="txtmobile" runat="server" MaxLength="50" /></td>
            </tr>
            <tr>
                <td align="right"><asp:Label ID="lblpwd" runat="server" Text="密码" /></td>
                <td><asp:TextBox ID="txtPwd" runat="server" TextMode="Password" MaxLength="50" />
                    <asp:Button ID="btn_pwd" runat="server" Text="显示密码" OnClick="btn_pwd_Click" /></td>
            </tr>
            <tr>
                <td align="right"><asp:Label ID="Label8" runat="server" Text="管理部门" /></td>
                <td><asp:TextBox ID="tb_dept" runat="server" Width="200px" onkeydown="return false;" />
                    <input type="hidden" id="hd_dept" runat="server" />
                    <asp:Button ID="btn_dept" runat="server" Text="选择" OnClientClick="return selectdept();" UseSubmitBehavior="false" /></td>
            </tr>
            <tr>
                <td colspan="2" align="center">
                    <asp:Button ID="bnt_Save" runat="server" Text="保存" OnClick="bnt_Save_Click" />
                    <asp:Button ID="bnt_Col" runat="server" Text="关闭" OnClientClick="window.close();return false;" UseSubmitBehavior="false" />
                </td>
            </tr>
        </table>
    </form>
    <script type="text/javascript">
        <%=msg%>
    </script>
</body>
</html>
