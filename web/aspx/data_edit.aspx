<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.data_edit" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>工资信息</title>
<script type="text/javascript" src="../js/common.js"></script>
<style>@media print { .noprint { display: none; } }</style>
<script type="text/javascript">
function join_tb2() {
  var a = document.getElementsByName('tb2'), v = [];
  for (var i = 0; i < a.length; i++) v.push(a[i].value);
  document.getElementById('hd2').value = v.join(';');
}
function select_per() {
  var set = function (r) { if (r && r.ID) { document.getElementById('hd_perid').value = r.ID; document.getElementById('tb_per_name').value = r.Name; } };
  window.showModalDialog('sys/frm_dept_per.aspx?ispwd=', null, 'dialogWidth:700px;dialogHeight:450px', set);
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<table width="100%" cellspacing="1" cellpadding="2" border="1" style="border-collapse:collapse">
  <tr><td colspan="4" align="center"><asp:Label ID="Label3" runat="server" Font-Bold="True" Text="工资信息"></asp:Label></td></tr>
  <tr>
    <td align="right" style="width:15%"><asp:Label ID="Label1" runat="server" Text="姓名:"></asp:Label></td>
    <td style="width:30%">
      <asp:TextBox ID="tb_per_name" runat="server"></asp:TextBox>
      <asp:Button ID="btnSelect" runat="server" Text="选择" CssClass="noprint" CausesValidation="False" OnClientClick="select_per();return false;" />
      <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tb_per_name" ErrorMessage="*" Display="Dynamic" EnableClientScript="False"></asp:RequiredFieldValidator>
      <input id="hd_perid" type="hidden" runat="server" />
    </td>
    <td align="right" style="width:15%"><asp:Label ID="Label8" runat="server" Text="年:"></asp:Label></td>
    <td style="width:30%">
      <asp:DropDownList ID="ddl_nian" runat="server"></asp:DropDownList>
      <asp:Label ID="Label9" runat="server" Text="月:"></asp:Label>
      <asp:DropDownList ID="ddl_yue" runat="server">
        <asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem><asp:ListItem>4</asp:ListItem>
        <asp:ListItem>5</asp:ListItem><asp:ListItem>6</asp:ListItem><asp:ListItem>7</asp:ListItem><asp:ListItem>8</asp:ListItem>
        <asp:ListItem>9</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem>
      </asp:DropDownList>
    </td>
  </tr>
  <%=rows2%>
  <tr>
    <td align="right"><asp:Label ID="Label2" runat="server" Text="备注:"></asp:Label></td>
    <td colspan="3"><asp:TextBox ID="tb_memo" runat="server" TextMode="MultiLine" Rows="2" Width="95%"></asp:TextBox></td>
  </tr>
  <tr class="noprint"><td colspan="4" align="center">
    <asp:Button ID="btn_save" runat="server" Text="保存" OnClientClick="join_tb2();" OnClick="btn_save_ServerClick" />
    <asp:Button ID="btn_print" runat="server" Text="打印" CausesValidation="False" OnClientClick="window.print();return false;" />
    <asp:Button ID="btn_close" runat="server" Text="关闭" CausesValidation="False" OnClientClick="window.close();return false;" />
  </td></tr>
</table>
<input id="hd2" type="hidden" runat="server" />
<input id="hd" type="hidden" runat="server" />
<input id="Text2" type="text" runat="server" style="display:none" />
<input id="Text3" type="text" runat="server" style="display:none" />
</form>
</body>
</html>
