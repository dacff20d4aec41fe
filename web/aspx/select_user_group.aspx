<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.select_mul_per" %>
<%@ Register TagPrefix="uc1" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>选择人员</title>
    <script type="text/javascript" src="../js/common.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <table width="100%" border="0" cellpadding="2" cellspacing="0">
            <tr>
                <td>
                    <asp:Label ID="lb" runat="server" Text="选择人员" Font-Bold="true" />
                    <asp:Label ID="lblFactory" runat="server" Text="查询条件" />
                    <asp:DropDownList ID="ddl_tj" runat="server">
                        <asp:ListItem Value="p.per_id">工号</asp:ListItem>
                        <asp:ListItem Value="p.per_name">姓名</asp:ListItem>
                        <asp:ListItem Value="d.dept_name">部门</asp:ListItem>
                        <asp:ListItem Value="p.duty">职务</asp:ListItem>
                    </asp:DropDownList>
                    <asp:TextBox ID="tb_value" runat="server" />
                    <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
                    <asp:Button ID="btn_ok" runat="server" Text="确定" UseSubmitBehavior="false" />
                    <asp:Button ID="btn_close" runat="server" Text="关闭" OnClick="btn_close_Click" />
                </td>
            </tr>
            <tr>
                <td><uc1:Pager ID="Pager1" runat="server" /></td>
            </tr>
            <tr>
                <td>
                    <div id="Div1" runat="server">
                        <asp:GridView ID="gv" runat="server" AutoGenerateColumns="False" AllowSorting="True" AllowPaging="True" Width="100%"
                            OnSorting="gv_Sorting" EmptyDataText="没有相关数据">
                            <PagerSettings Visible="False" />
                            <Columns>
                                <asp:TemplateField>
                                    <ItemTemplate><input type="checkbox" name="chk" value='<%# DataBinder.Eval(Container.DataItem, "per_id") %>' title='<%# DataBinder.Eval(Container.DataItem, "per_name") %>' onclick="chkSelected()" /></ItemTemplate>
                                </asp:TemplateField>
                                <asp:BoundField HeaderText="工号" DataField="per_id" SortExpression="per_id" />
                                <asp:BoundField HeaderText="姓名" DataField="per_name" SortExpression="per_name" />
                                <asp:BoundField HeaderText="部门" DataField="dept_name" SortExpression="dept_name" />
                                <asp:BoundField HeaderText="职务" DataField="duty" SortExpression="duty" />
                            </Columns>
                        </asp:GridView>
                    </div>
                </td>
            </tr>
        </table>
        <input type="hidden" id="tbhSelectID" runat="server" />
        <input type="hidden" id="tbhSelectName" runat="server" />
    </form>
    <script type="text/javascript">
        <%=msg%>
    </script>
</body>
</html>
