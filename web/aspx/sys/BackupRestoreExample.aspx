<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.BackupRestoreExample" %>
<%@ Register TagPrefix="uc1" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>备份与恢复</title>
    <script type="text/javascript" src="../../js/common.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
    <table width="100%">
        <tr><td><asp:Label ID="Label3" runat="server" Text="数据库备份与恢复" Font-Bold="true" /></td></tr>
        <tr><td><asp:Label ID="Label1" runat="server" Text="备份文件名:" />
            <input type="text" id="pathTextBox" runat="server" />
            <asp:Label ID="Label2" runat="server" Text=".bak" />
            <asp:Button ID="backupButton" runat="server" Text="备份" OnClick="backupButton_Click" />
            <asp:Button ID="restoreButton" runat="server" Text="恢复" OnClick="restoreButton_Click" />
        </td></tr>
        <tr><td>
            <asp:DataGrid ID="grdSQ" runat="server" AutoGenerateColumns="false" AllowPaging="true" Width="100%">
                <PagerStyle Visible="false" />
                <Columns>
                    <asp:TemplateColumn HeaderText="序号" />
                    <asp:BoundColumn DataField="Name" HeaderText="文件名" />
                    <asp:BoundColumn DataField="Length" HeaderText="大小(字节)" />
                    <asp:BoundColumn DataField="LastWriteTime" HeaderText="备份时间" DataFormatString="{0:yyyy-MM-dd HH:mm:ss}" />
                </Columns>
            </asp:DataGrid>
            <uc1:Pager ID="Pager1" runat="server" />
            <input type="hidden" id="hd" runat="server" />
        </td></tr>
        <tr><td><asp:Label ID="infoLabel" runat="server" ForeColor="Red" /></td></tr>
    </table>
    </form>
</body>
</html>
