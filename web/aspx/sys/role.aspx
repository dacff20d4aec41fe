<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.role" %>
<%@ Register TagPrefix="uc1" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>角色管理</title>
</head>
<body>
<form id="form1" runat="server">
<table width="100%" cellpadding="2" cellspacing="0">
  <tr>
    <td>
      <asp:Label ID="Label1" runat="server" Text="查询条件："></asp:Label>
      <asp:DropDownList ID="ddl_tj" runat="server">
        <asp:ListItem Value="role_name">角色名称</asp:ListItem>
        <asp:ListItem Value="role_code">角色代码</asp:ListItem>
      </asp:DropDownList>
      <asp:TextBox ID="tb_value" runat="server"></asp:TextBox>
      <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
      <asp:Button ID="btn_save" runat="server" Text="保存" OnClick="btn_save_Click" />
      <asp:Button ID="btn_export" runat="server" Text="导出" Visible="false" />
    </td>
  </tr>
  <tr>
    <td>
      <asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true" Width="100%"
        OnRowDataBound="gdv_RowDataBound" OnSorting="gdv_Sorting" PagerSettings-Visible="false">
        <Columns>
          <asp:TemplateField HeaderText="序号"></asp:TemplateField>
          <asp:TemplateField HeaderText="角色名称" SortExpression="role_name">
            <ItemTemplate>
              <asp:HiddenField ID="hdid" runat="server" Value='<%# DataBinder.Eval(Container.DataItem, "id") %>' />
              <asp:TextBox ID="tb_role_name" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "role_name") %>'></asp:TextBox>
            </ItemTemplate>
          </asp:TemplateField>
          <asp:TemplateField HeaderText="角色代码" SortExpression="role_code">
            <ItemTemplate>
              <asp:TextBox ID="tb_role_code" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "role_code") %>'></asp:TextBox>
            </ItemTemplate>
          </asp:TemplateField>
          <asp:TemplateField HeaderText="排序号" SortExpression="sort_id">
            <ItemTemplate>
              <asp:TextBox ID="tb_sort_id" runat="server" Width="60px" Text='<%# DataBinder.Eval(Container.DataItem, "sort_id") %>'></asp:TextBox>
            </ItemTemplate>
          </asp:TemplateField>
        </Columns>
      </asp:GridView>
    </td>
  </tr>
  <tr>
    <td><uc1:Pager ID="Pager1" runat="server" /></td>
  </tr>
</table>
<input type="hidden" id="hd" runat="server" />
<input type="hidden" id="hd1" runat="server" />
</form>
<script type="text/javascript">
<%=msg%>
if ('<%=url%>' != '') OpenModal('<%=url%>', 450, 250);
</script>
</body>
</html>
