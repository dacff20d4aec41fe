<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.baseinfo1" %>
<%@ Register TagPrefix="uc1" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>基础信息</title></head>
<body>
<form id="Form2" method="post" runat="server">
<table width="100%" cellpadding="2" cellspacing="0">
  <tr><td>
    类型：<asp:Label id="lblShowMsg" runat="server" Font-Bold="true"></asp:Label>&nbsp;&nbsp;
    <asp:DropDownList id="ddl_tj" runat="server">
      <asp:ListItem Value="info_name">信息值</asp:ListItem>
      <asp:ListItem Value="info_desc">描述</asp:ListItem>
      <asp:ListItem Value="info_code">代码</asp:ListItem>
    </asp:DropDownList>
    <asp:TextBox id="tb_value" runat="server" Width="120px"></asp:TextBox>
    <asp:Button id="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click"></asp:Button>
    <asp:Button id="btn_save" runat="server" Text="保存修改" OnClick="btn_save_Click"></asp:Button>
    <asp:Button id="btn_export" runat="server" Text="导出" Visible="false"></asp:Button>
    <asp:Label id="Label1" runat="server" Visible="false"></asp:Label><asp:DropDownList id="DDLDEPT" runat="server" Visible="false"></asp:DropDownList>
    <asp:Label id="Label2" runat="server" Visible="false"></asp:Label><asp:DropDownList id="DDLSEX" runat="server" Visible="false"></asp:DropDownList>
  </td></tr>
  <tr><td>
    <asp:GridView id="gdv" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true" Width="100%" BorderWidth="1" CellPadding="2"
        OnRowDataBound="gdv_RowDataBound" OnSorting="gdv_Sorting">
      <PagerSettings Visible="false" />
      <HeaderStyle BackColor="#DDE6F2" />
      <Columns>
        <asp:TemplateField HeaderText="序号"><ItemTemplate></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="信息类型" SortExpression="info_type"><ItemTemplate>
          <asp:HiddenField id="hdid" runat="server" Value='<%# DataBinder.Eval(Container.DataItem, "id") %>' />
          <asp:TextBox id="tb_info_type" runat="server" Width="90px" Text='<%# DataBinder.Eval(Container.DataItem, "info_type") %>'></asp:TextBox>
        </ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="信息值" SortExpression="info_name"><ItemTemplate>
          <asp:TextBox id="tb_info_name" runat="server" Width="110px" Text='<%# DataBinder.Eval(Container.DataItem, "info_name") %>'></asp:TextBox>
        </ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="描述" SortExpression="info_desc"><ItemTemplate>
          <asp:TextBox id="tb_info_desc" runat="server" Width="130px" Text='<%# DataBinder.Eval(Container.DataItem, "info_desc") %>'></asp:TextBox>
        </ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="代码" SortExpression="info_code"><ItemTemplate>
          <asp:TextBox id="tb_info_code" runat="server" Width="70px" Text='<%# DataBinder.Eval(Container.DataItem, "info_code") %>'></asp:TextBox>
        </ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="排序号" SortExpression="sort_id"><ItemTemplate>
          <asp:TextBox id="tb_sort_id" runat="server" Width="40px" Text='<%# DataBinder.Eval(Container.DataItem, "sort_id") %>'></asp:TextBox>
        </ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="有效" SortExpression="if_valid"><ItemTemplate>
          <asp:CheckBox id="ck_if_valid" runat="server" Checked='<%# getvalue(DataBinder.Eval(Container.DataItem, "if_valid")) %>' />
        </ItemTemplate></asp:TemplateField>
      </Columns>
    </asp:GridView>
    <uc1:Pager id="Pager1" runat="server"></uc1:Pager>
    <input type="hidden" id="hd" runat="server" />
    <input type="hidden" id="hd1" runat="server" />
  </td></tr>
</table>
</form>
<script type="text/javascript"><%=msg%></script>
<script type="text/javascript">if("<%=url%>"!="") OpenModal("<%=url%>",450,300);</script>
</body>
</html>
