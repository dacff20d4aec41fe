<%@ Page Language="C#" AutoEventWireup="true" Inherits="Portal.aspx.gz.MessageBoardPage" %>
<%@ Register TagPrefix="cc1" Namespace="Vincent.AutoAuthCode" Assembly="Vincent.AutoAuthCode" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>留言</title>
<style type="text/css">body { font-size: 12px; }</style>
</head>
<body>
<form id="Form1" runat="server">
<table cellpadding="3" cellspacing="0" width="100%">
  <tr>
    <td align="right" valign="top" nowrap="nowrap"><asp:Label ID="Label13" runat="server" Text="留言内容："></asp:Label></td>
    <td><asp:TextBox ID="tb_ly_content" runat="server" TextMode="MultiLine" Rows="5" Width="95%"></asp:TextBox></td>
  </tr>
  <tr>
    <td align="right" nowrap="nowrap"><asp:Label ID="Label1" runat="server" Text="验证码："></asp:Label></td>
    <td><cc1:AuthCode ID="AuthCode1" runat="server" />
      <asp:Button ID="btn_save" runat="server" Text="提交留言" OnClick="bnt_Save_Click" /></td>
  </tr>
</table>
<div id="Div1" runat="server">
  <asp:GridView ID="MessageGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" Width="100%"
    OnRowDataBound="gdv_RowDataBound" OnPageIndexChanging="gdv_PageIndexChanging" EmptyDataText="没有留言">
    <Columns>
      <asp:BoundField DataField="ly_date" HeaderText="留言时间" DataFormatString="{0:yyyy-MM-dd HH:mm:ss}" HtmlEncode="false" />
      <asp:BoundField DataField="ly_content" HeaderText="留言内容" />
      <asp:BoundField DataField="fk_date" HeaderText="回复时间" DataFormatString="{0:yyyy-MM-dd HH:mm:ss}" HtmlEncode="false" />
      <asp:BoundField DataField="fk_content" HeaderText="回复内容" />
      <asp:TemplateField HeaderText="操作">
        <ItemTemplate>
          <asp:LinkButton ID="lkbtn" runat="server" Text="删除" OnClick="lkbtn_Click"
            OnClientClick='<%# "if(!confirm(\"确定要删除吗?\"))return false;document.getElementById(\"SelectedIdField\").value=\"" + DataBinder.Eval(Container.DataItem, "id") + "\";" %>' />
        </ItemTemplate>
      </asp:TemplateField>
    </Columns>
  </asp:GridView>
</div>
<input type="hidden" id="SelectedIdField" runat="server" />
<input type="hidden" id="tbhSelectID" runat="server" />
</form>
<script type="text/javascript">
<%=msg%>
</script>
</body>
</html>
