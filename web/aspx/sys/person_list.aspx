<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.person_list" %>
<%@ Register TagPrefix="uc1" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>人员列表</title>
</head>
<body>
    <form id="Form1" runat="server">
        <table width="100%" border="0" cellpadding="2" cellspacing="0">
            <tr>
                <td>
                    部门：<asp:Label ID="lb" runat="server" />
                    <asp:DropDownList ID="ddl_tj" runat="server">
                        <asp:ListItem Value="p.per_id">工号</asp:ListItem>
                        <asp:ListItem Value="p.per_name">姓名</asp:ListItem>
                        <asp:ListItem Value="p.tel">电话</asp:ListItem>
                        <asp:ListItem Value="p.mobile">手机</asp:ListItem>
                        <asp:ListItem Value="d.dept_name">部门</asp:ListItem>
                    </asp:DropDownList>
                    <asp:TextBox ID="tb_value" runat="server" />
                    <asp:Button ID="bntQuery" runat="server" Text="查询" OnClick="bntQuery_Click" />
                    <asp:Button ID="btn_out" runat="server" Text="导出" OnClick="btn_out_Click" />
                    <asp:Button ID="btn_imp" runat="server" Text="刷新" OnClick="btn_imp_Click" />
                </td>
            </tr>
            <tr>
                <td><uc1:Pager ID="Pager1" runat="server" /></td>
            </tr>
            <tr>
                <td>
                    <asp:GridView ID="gdv" runat="server" AutoGenerateColumns="False" AllowSorting="True" AllowPaging="True" Width="100%"
                        OnSorting="gdv_Sorting" OnRowDataBound="gdv_RowDataBound" EmptyDataText="没有相关数据">
                        <PagerSettings Visible="False" />
                        <Columns>
                            <asp:TemplateField>
                                <ItemTemplate><input type="checkbox" name="chk" value='<%# DataBinder.Eval(Container.DataItem, "工号") %>' /></ItemTemplate>
                            </asp:TemplateField>
                            <asp:BoundField HeaderText="序号" DataField="序号" SortExpression="序号" />
                            <asp:BoundField HeaderText="工号" DataField="工号" SortExpression="工号" />
                            <asp:BoundField HeaderText="姓名" DataField="姓名" SortExpression="姓名" />
                            <asp:BoundField HeaderText="电话" DataField="电话" SortExpression="电话" />
                            <asp:BoundField HeaderText="手机" DataField="手机" SortExpression="手机" />
                            <asp:BoundField HeaderText="部门" DataField="部门" SortExpression="部门" />
                        </Columns>
                    </asp:GridView>
                </td>
            </tr>
        </table>
        <input type="hidden" id="hd" runat="server" />
        <input type="hidden" id="tbhSelectID" runat="server" />
        <input type="hidden" id="hd_deptid" runat="server" />
        <input type="hidden" id="hd_deptname" runat="server" />
    </form>
    <script type="text/javascript">
        <%=msg%>
        if ('<%=url%>' != '') OpenModal('<%=url%>', 500, 400);
        // 删除: the checked rows' 工号 go to tbhSelectID
        document.getElementById('Form1').addEventListener('submit', function () {
            var ids = [], c = document.getElementsByName('chk');
            for (var i = 0; i < c.length; i++) if (c[i].checked) ids.push(c[i].value);
            document.getElementById('tbhSelectID').value = ids.join(',');
        });
    </script>
</body>
</html>
