<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.ext_item_edit" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>扩展项目</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table cellpadding="3" cellspacing="0" align="center">
  <tr><td align="right"><asp:Label id="Label2" runat="server" Text="年度："></asp:Label></td>
      <td><asp:TextBox id="tb_nian" runat="server" Width="80px"></asp:TextBox></td></tr>
  <tr><td align="right"><asp:Label id="Label3" runat="server" Text="月份："></asp:Label></td>
      <td><asp:TextBox id="tb_yue" runat="server" Width="80px"></asp:TextBox></td></tr>
  <tr><td align="right"><asp:Label id="Label4" runat="server" Text="数据库字段名："></asp:Label></td>
      <td><asp:TextBox id="tb_item" runat="server" Width="160px"></asp:TextBox></td></tr>
  <tr><td align="right"><asp:Label id="Label1" runat="server" Text="扩展工资项目："></asp:Label></td>
      <td><asp:TextBox id="tb_item_name" runat="server" Width="160px"></asp:TextBox></td></tr>
  <tr><td colspan="2" align="center">
      <asp:Button id="bnt_Save" runat="server" Text="保存" OnClick="bnt_Save_Click"></asp:Button>
      <asp:Button id="bnt_Col" runat="server" Text="关闭" OnClientClick="window.close();return false;"></asp:Button></td></tr>
</table>
</form>
</body>
</html>
