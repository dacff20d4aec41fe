<%@ Control Language="C#" AutoEventWireup="true" Inherits="galdevio.modules.Pager" %>
<table width="100%" border="0" cellspacing="0" cellpadding="2" class="pager">
<tr>
<td nowrap="nowrap">
<asp:Button ID="btn_add" runat="server" Text="增加" CommandArgument="add" OnClick="btn_Click" CausesValidation="false" />
<asp:Button ID="btn_modify" runat="server" Text="修改" CommandArgument="modify" OnClick="btn_Click" CausesValidation="false" />
<asp:Button ID="btn_del" runat="server" Text="删除" CommandArgument="del" OnClick="btn_Click" CausesValidation="false" />
<asp:Button ID="btn_Save" runat="server" Text="保存" CommandArgument="save" OnClick="btn_Click" Visible="false" />
<asp:Button ID="btn_Cancel" runat="server" Text="取消" CommandArgument="cancel" OnClick="btn_Click" CausesValidation="false" Visible="false" />
<asp:Button ID="btn_print" runat="server" Text="打印" CommandArgument="print" OnClick="btn_Click" CausesValidation="false" Visible="false" />
</td>
<td align="right" nowrap="nowrap">
<asp:Label ID="lbrec" runat="server" Text="共" /><asp:Label ID="rec" runat="server" Text="0" /><asp:Label ID="Label1" runat="server" Text="条记录" />
<asp:Button ID="btnFirstPage" runat="server" Text="首页" CommandArgument="First" OnClick="btnGo_Click" CausesValidation="false" />
<asp:Button ID="btnPrevPage" runat="server" Text="上一页" CommandArgument="Prev" OnClick="btnGo_Click" CausesValidation="false" />
<asp:Button ID="btnNextPage" runat="server" Text="下一页" CommandArgument="Next" OnClick="btnGo_Click" CausesValidation="false" />
<asp:Button ID="btnLastPage" runat="server" Text="末页" CommandArgument="Last" OnClick="btnGo_Click" CausesValidation="false" />
<asp:Label ID="LABEL2" runat="server" Text="第" /><asp:DropDownList ID="ddl_page" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_page_SelectedIndexChanged" /><asp:Label ID="labOf" runat="server" Text="页/共" /><asp:Label ID="lblTotal" runat="server" Text="1" />页
<asp:Label ID="lb_num" runat="server" Text="每页" /><asp:DropDownList ID="listRowNum" runat="server" AutoPostBack="true" OnSelectedIndexChanged="listRowNum_SelectedIndexChanged">
<asp:ListItem Value="5">5</asp:ListItem>
<asp:ListItem Value="10" Selected="True">10</asp:ListItem>
<asp:ListItem Value="15">15</asp:ListItem>
<asp:ListItem Value="20">20</asp:ListItem>
<asp:ListItem Value="30">30</asp:ListItem>
<asp:ListItem Value="50">50</asp:ListItem>
</asp:DropDownList>
</td>
</tr>
</table>
