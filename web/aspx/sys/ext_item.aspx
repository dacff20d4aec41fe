<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.ext_item" %>
<%@ Register TagPrefix="uc1" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>扩展项目</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table width="100%" cellpadding="2" cellspacing="0">
  <tr><td>
    <asp:DropDownList id="ddl_tj" runat="server">
      <asp:ListItem Value="item_name">扩展工资项目</asp:ListItem>
      <asp:ListItem Value="item">数据库字段名</asp:ListItem>
      <asp:ListItem Value="nian">年度</asp:ListItem>
      <asp:ListItem Value="yue">月份</asp:ListItem>
    </asp:DropDownList>
    <asp:TextBox id="tb_value" runat="server" Width="120px"></asp:TextBox>
    <asp:Button id="bntQuery" runat="server" Text="查询" OnClick="bntQuery_Click"></asp:Button>
    <asp:Label id="Label1" runat="server" Visible="false"></asp:Label><asp:DropDownList id="DDLDEPT" runat="server" Visible="false"></asp:DropDownList>
    <asp:Label id="Label2" runat="server" Visible="false"></asp:Label><asp:DropDownList id="DDLSEX" runat="server" Visible="false"></asp:DropDownList>
  </td></tr>
  <tr><td>
    <asp:GridView id="gdv" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true" Width="100%" BorderWidth="1" CellPadding="2"
        OnRowDataBound="gdv_RowDataBound" OnSorting="gdv_Sorting">
      <PagerSettings Visible="false" />
      <HeaderStyle BackColor="#DDE6F2" />
      <Columns>
        <asp:BoundField HeaderText="序号" />
        <asp:BoundField HeaderText="年度" DataField="nian" SortExpression="nian" />
        <asp:BoundField HeaderText="月份" DataField="yue" SortExpression="yue" />
        <asp:BoundField HeaderText="数据库字段名" DataField="item" SortExpression="item" />
        <asp:BoundField HeaderText="扩展工资项目" DataField="item_name" SortExpression="item_name" />
      </Columns>
    </asp:GridView>
    <uc1:Pager id="Pager1" runat="server"></uc1:Pager>
    <input type="hidden" id="hd" runat="server" />
  </td></tr>
</table>
</form>
<script type="text/javascript"><%=msg%></script>
<script type="text/javascript">if("<%=url%>"!="") OpenModal("<%=url%>",450,300);</script>
</body>
</html>
