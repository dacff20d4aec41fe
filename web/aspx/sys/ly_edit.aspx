<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.ly_edit" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>留言回复</title>
<style type="text/css">body { font-size: 12px; }</style>
</head>
<body>
<form id="Form1" runat="server">
<table cellpadding="3" cellspacing="0" align="center" width="95%">
  <tr>
    <td align="right" nowrap="nowrap"><asp:Label ID="Label1" runat="server" Text="工号："></asp:Label></td>
    <td><asp:Label ID="lb_per_id" runat="server"></asp:Label></td>
    <td align="right" nowrap="nowrap"><asp:Label ID="Label2" runat="server" Text="姓名："></asp:Label></td>
    <td><asp:Label ID="lb_per_name" runat="server"></asp:Label></td>
  </tr>
  <tr>
    <td align="right"><asp:Label ID="Label8" runat="server" Text="留言时间："></asp:Label></td>
    <td colspan="3"><asp:Label ID="lb_ly_date" runat="server"></asp:Label></td>
  </tr>
  <tr>
    <td align="right" valign="top"><asp:Label ID="Label9" runat="server" Text="留言内容："></asp:Label></td>
    <td colspan="3"><asp:Label ID="lb_ly_content" runat="server"></asp:Label></td>
  </tr>
  <tr>
    <td align="right"><asp:Label ID="Label3" runat="server" Text="回复时间："></asp:Label></td>
    <td colspan="3"><input type="text" id="tb_fk_date" runat="server" size="20" /></td>
  </tr>
  <tr>
    <td align="right" valign="top"><asp:Label ID="Label13" runat="server" Text="回复内容："></asp:Label></td>
    <td colspan="3"><asp:TextBox ID="tb_fk_content" runat="server" TextMode="MultiLine" Rows="6" Width="100%"></asp:TextBox></td>
  </tr>
  <tr>
    <td colspan="4" align="center">
      <asp:Button ID="btn_save" runat="server" Text="保存" OnClick="bnt_Save_Click" />
      <asp:Button ID="btn_close" runat="server" Text="关闭" OnClientClick="window.close();return false;" />
    </td>
  </tr>
</table>
</form>
<script type="text/javascript">
<%=msg%>
</script>
</body>
</html>
