<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.roleusers" %>
<%@ Register TagPrefix="uc1" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>角色人员</title>
<script type="text/javascript">
// the checked persons of a grid into a hidden field, as a comma list of 工号
function pickChecked(grid, field) {
  var g = document.getElementById(grid), v = [];
  if (g) {
    var c = g.getElementsByTagName("input");
    for (var i = 0; i < c.length; i++)
      if (c[i].type == "checkbox" && c[i].checked && c[i].name == "chk_" + grid) v.push(c[i].value);
  }
  document.getElementById(field).value = v.join(",");
  return true;
}
</script>
</head>
<body>
<form id="Form1" runat="server">
<table width="100%" cellpadding="2" cellspacing="0">
  <tr>
    <td><asp:Label ID="Label1" runat="server" Text="角色："></asp:Label><asp:Label ID="lblGroupName" runat="server" Font-Bold="true"></asp:Label> 的人员</td>
  </tr>
  <tr>
    <td>
      <asp:DropDownList ID="dropListChosen" runat="server">
        <asp:ListItem Value="p.per_id">工号</asp:ListItem>
        <asp:ListItem Value="p.per_name">姓名</asp:ListItem>
        <asp:ListItem Value="d.dept_name">部门</asp:ListItem>
      </asp:DropDownList>
      <asp:TextBox ID="txtChosen" runat="server"></asp:TextBox>
      <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
      <asp:Button ID="btnDelete" runat="server" Text="移出角色" OnClick="btnDelete_Click"
        OnClientClick="pickChecked('gv_groupuser','hdnRecentKey');" />
    </td>
  </tr>
  <tr>
    <td>
      <asp:GridView ID="gv_groupuser" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true" Width="100%"
        OnSorting="gv_groupuser_Sorting" PagerSettings-Visible="false">
        <Columns>
          <asp:TemplateField>
            <ItemTemplate><input type="checkbox" name="chk_gv_groupuser" value="<%# HttpUtility.HtmlAttributeEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "per_id"))) %>" /></ItemTemplate>
          </asp:TemplateField>
          <asp:BoundField HeaderText="工号" DataField="per_id" SortExpression="per_id" />
          <asp:BoundField HeaderText="姓名" DataField="per_name" SortExpression="per_name" />
          <asp:BoundField HeaderText="部门" DataField="dept_name" SortExpression="dept_name" />
          <asp:BoundField HeaderText="职务" DataField="duty" SortExpression="duty" />
        </Columns>
      </asp:GridView>
      <uc1:Pager ID="Pager1" runat="server" />
    </td>
  </tr>
  <tr>
    <td><hr />其他人员</td>
  </tr>
  <tr>
    <td>
      <asp:DropDownList ID="dropListChoosing" runat="server">
        <asp:ListItem Value="p.per_id">工号</asp:ListItem>
        <asp:ListItem Value="p.per_name">姓名</asp:ListItem>
        <asp:ListItem Value="d.dept_name">部门</asp:ListItem>
      </asp:DropDownList>
      <asp:TextBox ID="txtChoosing" runat="server"></asp:TextBox>
      <asp:Button ID="btnQuery" runat="server" Text="查询" OnClick="btnQuery_Click" />
      <asp:Button ID="btnAdd" runat="server" Text="加入角色" OnClick="btnAdd_Click"
        OnClientClick="pickChecked('gv_otheruser','tbhSelectID');" />
    </td>
  </tr>
  <tr>
    <td>
      <asp:GridView ID="gv_otheruser" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true" Width="100%"
        OnSorting="gv_otheruser_Sorting" PagerSettings-Visible="false">
        <Columns>
          <asp:TemplateField>
            <ItemTemplate><input type="checkbox" name="chk_gv_otheruser" value="<%# HttpUtility.HtmlAttributeEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "per_id"))) %>" /></ItemTemplate>
          </asp:TemplateField>
          <asp:BoundField HeaderText="工号" DataField="per_id" SortExpression="per_id" />
          <asp:BoundField HeaderText="姓名" DataField="per_name" SortExpression="per_name" />
          <asp:BoundField HeaderText="部门" DataField="dept_name" SortExpression="dept_name" />
          <asp:BoundField HeaderText="职务" DataField="duty" SortExpression="duty" />
        </Columns>
      </asp:GridView>
      <uc1:Pager ID="Pager2" runat="server" />
    </td>
  </tr>
</table>
<input type="hidden" id="hdnRecentKey" runat="server" />
<input type="hidden" id="hdnOtherKey" runat="server" />
<input type="hidden" id="tbhSelectID" runat="server" />
</form>
</body>
</html>
