<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.ly_list" %>
<%@ Register TagPrefix="uc1" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>留言管理</title>
</head>
<body>
<form id="Form1" runat="server">
<table width="100%" cellpadding="2" cellspacing="0">
  <tr>
    <td>
      <asp:DropDownList ID="ddl_tj" runat="server">
        <asp:ListItem Value="t.per_id">工号</asp:ListItem>
        <asp:ListItem Value="p.per_name">姓名</asp:ListItem>
        <asp:ListItem Value="t.ly_content">留言内容</asp:ListItem>
        <asp:ListItem Value="t.fk_content">回复内容</asp:ListItem>
      </asp:DropDownList>
      <asp:TextBox ID="tb_value" runat="server"></asp:TextBox>
      <asp:Button ID="bntQuery" runat="server" Text="查询" OnClick="bntQuery_Click" />
      <asp:Button ID="btn_out" runat="server" Text="导出" OnClick="btn_out_Click" />
    </td>
  </tr>
  <tr>
    <td><uc1:Pager ID="Pager1" runat="server" /></td>
  </tr>
  <tr>
    <td>
      <asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowSorting="true" AllowPaging="true" Width="100%"
        OnSorting="gdv_Sorting" OnRowDataBound="gdv_RowDataBound" EmptyDataText="没有相关数据">
        <PagerSettings Visible="false" />
        <Columns>
          <asp:TemplateField>
            <ItemTemplate><input type="checkbox" name="chk" value='<%# DataBinder.Eval(Container.DataItem, "id") %>' /></ItemTemplate>
          </asp:TemplateField>
          <asp:TemplateField HeaderText="序号" />
          <asp:BoundField DataField="per_id" HeaderText="工号" SortExpression="per_id" />
          <asp:BoundField DataField="per_name" HeaderText="姓名" SortExpression="per_name" />
          <asp:BoundField DataField="ly_date" HeaderText="留言时间" SortExpression="ly_date" DataFormatString="{0:yyyy-MM-dd HH:mm:ss}" HtmlEncode="false" />
          <asp:BoundField DataField="ly_content" HeaderText="留言内容" SortExpression="ly_content" />
          <asp:BoundField DataField="fk_content" HeaderText="回复内容" SortExpression="fk_content" />
          <asp:BoundField DataField="fk_date" HeaderText="回复时间" SortExpression="fk_date" DataFormatString="{0:yyyy-MM-dd HH:mm:ss}" HtmlEncode="false" />
        </Columns>
      </asp:GridView>
    </td>
  </tr>
</table>
<input type="hidden" id="hd" runat="server" />
<input type="hidden" id="tbhSelectID" runat="server" />
</form>
<script type="text/javascript">
<%=msg%>
if ('<%=url%>' != '') OpenModal('<%=url%>', 500, 400);
// 删除: the checked rows' ids go to tbhSelectID
document.getElementById('Form1').addEventListener('submit', function () {
    var ids = [], c = document.getElementsByName('chk');
    for (var i = 0; i < c.length; i++) if (c[i].checked) ids.push(c[i].value);
    document.getElementById('tbhSelectID').value = ids.join(',');
});
</script>
</body>
</html>
