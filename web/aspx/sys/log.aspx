<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.log" %>
<%@ Register TagPrefix="uc1" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>登录日志</title>
</head>
<body>
    <form id="Form1" runat="server">
    <table width="100%">
        <tr><td>
            <asp:DropDownList ID="ddl_tj" runat="server">
                <asp:ListItem Value="per_id">用户名</asp:ListItem>
                <asp:ListItem Value="ip">IP地址</asp:ListItem>
            </asp:DropDownList>
            <asp:TextBox ID="tb_value" runat="server" />
            <asp:Button ID="bntQuery" runat="server" Text="查询" OnClick="bntQuery_Click" />
            <asp:Button ID="btn_out" runat="server" Text="导出" OnClick="btn_out_Click" />
        </td></tr>
        <tr><td>
            <asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowSorting="true" AllowPaging="true" Width="100%"
                OnSorting="gdv_Sorting" OnRowDataBound="gdv_RowDataBound">
                <PagerSettings Visible="false" />
                <Columns>
                    <asp:TemplateField HeaderText="序号" />
                    <asp:BoundField DataField="per_id" HeaderText="用户名" SortExpression="per_id" />
                    <asp:BoundField DataField="ip" HeaderText="IP地址" SortExpression="ip" />
                    <asp:BoundField DataField="sj" HeaderText="登录时间" SortExpression="sj" DataFormatString="{0:yyyy-MM-dd HH:mm:ss}" HtmlEncode="false" />
                    <asp:BoundField DataField="ifok" HeaderText="结果" SortExpression="ifok" />
                </Columns>
            </asp:GridView>
            <uc1:Pager ID="Pager1" runat="server" />
            <input type="hidden" id="hd" runat="server" />
            <input type="hidden" id="tbhSelectID" runat="server" />
        </td></tr>
    </table>
    </form>
</body>
</html>
