<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.gz.data_query_grid" %>
<%@ Register TagPrefix="uc1" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>工资查询</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<table width="100%" cellspacing="0" cellpadding="2">
  <tr><td><b>工资查询</b> (单击一行查看工资条)</td></tr>
  <tr><td><uc1:Pager id="Pager1" runat="server"/></td></tr>
  <tr><td>
    <asp:GridView ID="gdv" runat="server" AutoGenerateColumns="False" AllowPaging="True" Width="100%"
        OnRowDataBound="gdv_RowDataBound" EmptyDataText="没有工资记录">
      <PagerSettings Visible="False" />
      <Columns>
        <asp:BoundField HeaderText="序号" />
        <asp:BoundField DataField="nian" HeaderText="年" />
        <asp:BoundField DataField="yue" HeaderText="月" />
        <asp:BoundField DataField="model_name" HeaderText="工资模版" />
      </Columns>
    </asp:GridView>
    <input id="hd" type="hidden" runat="server" />
  </td></tr>
</table>
</form>
</body>
</html>
