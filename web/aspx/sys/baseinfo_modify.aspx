<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.baseinfo_modify" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>基础信息</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table cellpadding="3" cellspacing="0" align="center">
  <tr><td align="right"><asp:Label id="Label2" runat="server" Text="信息类型："></asp:Label></td>
      <td><asp:TextBox id="tb_info_type" runat="server" Width="180px"></asp:TextBox><asp:Label id="Label5" runat="server" Text="*" ForeColor="Red"></asp:Label></td></tr>
  <tr><td align="right"><asp:Label id="Label4" runat="server" Text="信息值："></asp:Label></td>
      <td><asp:TextBox id="tb_info_name" runat="server" Width="180px"></asp:TextBox><asp:Label id="Label6" runat="server" Text="*" ForeColor="Red"></asp:Label></td></tr>
  <tr><td align="right"><asp:Label id="Label1" runat="server" Text="描述："></asp:Label></td>
      <td><asp:TextBox id="tb_info_desc" runat="server" Width="180px"></asp:TextBox></td></tr>
  <tr><td align="right"><asp:Label id="lbl_info_code" runat="server" Text="代码："></asp:Label></td>
      <td><asp:TextBox id="tb_info_code" runat="server" Width="180px"></asp:TextBox></td></tr>
  <tr><td align="right"><asp:Label id="Label3" runat="server" Text="排序号："></asp:Label></td>
      <td><asp:TextBox id="tb_sort_id" runat="server" Width="60px"></asp:TextBox>
          <asp:CheckBox id="ck_if_valid" runat="server" Text="有效" Checked="true" /></td></tr>
  <tr><td colspan="2" align="center">
      <asp:Button id="bnt_Save" runat="server" Text="保存" OnClick="bnt_Save_Click"></asp:Button>
      <asp:Button id="bnt_return" runat="server" Text="关闭" OnClientClick="window.close();return false;"></asp:Button>
      <asp:Button id="bnt_Col" runat="server" Text="关闭" Visible="false"></asp:Button></td></tr>
</table>
</form>
</body>
</html>
