<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.userright" %>
<%@ Register TagPrefix="uc1" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>用户权限</title>
<script type="text/javascript">
// a ticked box marks its row and the grid as changed
function markChanged(box) {
  var r = box;
  while (r && r.tagName != "TR") r = r.parentNode;
  var c = r.getElementsByTagName("input");
  for (var i = 0; i < c.length; i++) if (c[i].type == "hidden") c[i].value = "1";
  document.getElementById("hdnDgChanged").value = "1";
}
</script>
</head>
<body>
<form id="Form1" runat="server">
<table width="100%" cellpadding="2" cellspacing="0">
  <tr>
    <td>
      <asp:Label ID="lblUserName" runat="server"></asp:Label>
      &nbsp;<asp:Label ID="lblMenu" runat="server" Text="菜单："></asp:Label>
      <asp:DropDownList ID="ddlApp" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlApp_SelectedIndexChanged"></asp:DropDownList>
      <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
    </td>
  </tr>
  <tr>
    <td>
      <asp:DataGrid ID="dgrdRight" runat="server" AutoGenerateColumns="false" AllowPaging="true" Width="100%">
        <HeaderStyle Font-Bold="true" /><PagerStyle Visible="false" />
        <Columns>
          <asp:BoundColumn HeaderText="菜单" DataField="menu_name"></asp:BoundColumn>
          <asp:TemplateColumn HeaderText="查询">
            <ItemTemplate>
              <asp:CheckBox ID="chkIsQuery" runat="server" onclick="markChanged(this)" Checked='<%# Convert.ToString(DataBinder.Eval(Container.DataItem, "if_query")) == "1" %>' />
            </ItemTemplate>
          </asp:TemplateColumn>
          <asp:TemplateColumn HeaderText="修改">
            <ItemTemplate>
              <asp:CheckBox ID="chkIsModify" runat="server" onclick="markChanged(this)" Checked='<%# Convert.ToString(DataBinder.Eval(Container.DataItem, "if_modify")) == "1" %>' />
              <input type="hidden" id="hdnChanged" runat="server" />
            </ItemTemplate>
          </asp:TemplateColumn>
        </Columns>
      </asp:DataGrid>
    </td>
  </tr>
  <tr>
    <td><uc1:Pager ID="Pager1" runat="server" /></td>
  </tr>
</table>
<input type="hidden" id="hdnDgChanged" runat="server" />
</form>
</body>
</html>
