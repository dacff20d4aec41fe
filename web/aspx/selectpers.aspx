<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.selectpers" %>
<%@ Register TagPrefix="uc1" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>选择人员</title>
    <script type="text/javascript" src="../js/common.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <table width="100%" border="0" cellpadding="2" cellspacing="0">
            <tr>
                <td>
                    <asp:Image ID="Image1" runat="server" Visible="False" />
                    <asp:Label ID="Label1" runat="server" Text="查询条件" />
                    <asp:DropDownList ID="ddl_tj" runat="server">
                        <asp:ListItem Value="per_id">工号</asp:ListItem>
                        <asp:ListItem Value="per_name">姓名</asp:ListItem>
                        <asp:ListItem Value="tel">电话</asp:ListItem>
                        <asp:ListItem Value="mobile">手机</asp:ListItem>
                    </asp:DropDownList>
                    <asp:TextBox ID="tb_value" runat="server" />
                    <asp:Button ID="bntQuery" runat="server" Text="查询" />
                    <asp:Button ID="btnOK" runat="server" Text="确定" UseSubmitBehavior="false" />
                </td>
            </tr>
            <tr>
                <td><uc1:Pager ID="Pager1" runat="server" /></td>
            </tr>
            <tr>
                <td>
                    <asp:DataGrid ID="dg" runat="server" AutoGenerateColumns="False" AllowSorting="True" AllowPaging="True" Width="100%">
                        <PagerStyle Visible="False" />
                        <Columns>
                            <asp:TemplateColumn>
                                <ItemTemplate><input type="checkbox" name="chk" value='<%# DataBinder.Eval(Container.DataItem, "per_id") %>' title='<%# DataBinder.Eval(Container.DataItem, "per_name") %>' onclick="chkSelected()" /></ItemTemplate>
                            </asp:TemplateColumn>
                            <asp:BoundColumn HeaderText="工号" DataField="per_id" SortExpression="per_id" />
                            <asp:BoundColumn HeaderText="姓名" DataField="per_name" SortExpression="per_name" />
                            <asp:BoundColumn HeaderText="电话" DataField="tel" SortExpression="tel" />
                            <asp:BoundColumn HeaderText="手机" DataField="mobile" SortExpression="mobile" />
                        </Columns>
                    </asp:DataGrid>
                </td>
            </tr>
        </table>
        <input type="hidden" id="tbhSelectID" runat="server" />
        <input type="hidden" id="tbhSelectName" runat="server" />
    </form>
</body>
</html>
