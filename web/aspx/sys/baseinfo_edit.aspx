<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.sys.baseinfo_edit" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>工资项目</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table cellpadding="3" cellspacing="0" align="center">
  <tr><td align="right"><asp:Label id="Label11" runat="server" Text="工资模版："></asp:Label></td>
      <td><asp:DropDownList id="ddl_model" runat="server"></asp:DropDownList><asp:Label id="Label12" runat="server" Text="*" ForeColor="Red"></asp:Label></td></tr>
  <tr><td align="right"><asp:Label id="Label3" runat="server" Text="工资项目："></asp:Label></td>
      <td><asp:TextBox id="tb_field_value" runat="server" Width="180px"></asp:TextBox><asp:Label id="Label4" runat="server" Text="*" ForeColor="Red"></asp:Label></td></tr>
  <tr><td align="right"><asp:Label id="Label7" runat="server" Text="是否合计："></asp:Label></td>
      <td><asp:RadioButton id="rad_yes1" runat="server" GroupName="if_sum" Text="是" />
          <asp:RadioButton id="rad_no1" runat="server" GroupName="if_sum" Text="否" /></td></tr>
  <tr><td align="right"><asp:Label id="Label8" runat="server" Text="排序号："></asp:Label></td>
      <td><asp:TextBox id="tb_sort_id" runat="server" Width="60px"></asp:TextBox></td></tr>
  <tr><td colspan="2" align="center">
      <asp:Button id="bnt_Save" runat="server" Text="保存" OnClick="bnt_Save_Click"></asp:Button>
      <asp:Button id="bnt_Col" runat="server" Text="关闭" OnClientClick="window.close();return false;"></asp:Button></td></tr>
</table>
</form>
<script type="text/javascript">
if(!document.getElementById('rad_yes1').checked && !document.getElementById('rad_no1').checked) document.getElementById('rad_yes1').checked=true;
</script>
</body>
</html>
