<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.userlist" %>
<%@ Register TagPrefix="uc1" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>人员列表</title>
</head>
<body>
<form id="Form1" runat="server">
<table width="100%" cellpadding="2" cellspacing="0">
  <tr>
    <td>
      <asp:DropDownList ID="dropListCondition" runat="server">
        <asp:ListItem Value="p.per_id">工号</asp:ListItem>
        <asp:ListItem Value="p.per_name">姓名</asp:ListItem>
        <asp:ListItem Value="d.dept_name">部门</asp:ListItem>
      </asp:DropDownList>
      <asp:TextBox ID="txtCondition" runat="server" Width="90px"></asp:TextBox>
      <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click1" />
    </td>
  </tr>
  <tr>
    <td>
      <div id="Div1" runat="server">
        <asp:DataGrid ID="dgrdUsers" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true" Width="100%"
          OnItemDataBound="dgrdUsers_ItemDataBound1" OnSortCommand="dgrdUsers_SortCommand">
          <HeaderStyle Font-Bold="true" /><PagerStyle Visible="false" />
          <Columns>
            <asp:BoundColumn HeaderText="工号" DataField="per_id" SortExpression="per_id"></asp:BoundColumn>
            <asp:BoundColumn HeaderText="姓名" DataField="per_name" SortExpression="per_name"></asp:BoundColumn>
            <asp:BoundColumn HeaderText="部门" DataField="dept_name" SortExpression="dept_name"></asp:BoundColumn>
          </Columns>
        </asp:DataGrid>
      </div>
    </td>
  </tr>
  <tr>
    <td><uc1:Pager ID="Pager1" runat="server" /></td>
  </tr>
</table>
<input type="hidden" id="hdnItemIndex" runat="server" />
</form>
</body>
</html>
