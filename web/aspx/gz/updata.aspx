<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.updata" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>工资导入</title>
</head>
<body>
<form id="form1" method="post" enctype="multipart/form-data" runat="server">
<table width="100%" cellspacing="1" cellpadding="3" border="1" style="border-collapse:collapse">
  <tr><td colspan="2"><asp:Label ID="Label1" runat="server" Font-Bold="True" Text="工资导入"></asp:Label></td></tr>
  <tr>
    <td align="right" style="width:20%"><asp:Label ID="Label8" runat="server" Text="工资模版:"></asp:Label></td>
    <td>
      <asp:DropDownList ID="ddl_model" runat="server" AutoPostBack="True" OnSelectedIndexChanged="ddl_model_SelectedIndexChanged"></asp:DropDownList>
      <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="ddl_model" ErrorMessage="*" Display="Dynamic" EnableClientScript="False"></asp:RequiredFieldValidator>
      <asp:Button ID="btn_add" runat="server" Text="刷新模版" CausesValidation="False" OnClick="btn_add_Click" />
      <asp:Button ID="btn_download" runat="server" Text="下载表头" CausesValidation="False" OnClick="btn_download_Click" />
      <asp:LinkButton ID="LinkButton1" runat="server" Visible="False"></asp:LinkButton>
    </td>
  </tr>
  <tr>
    <td align="right"><asp:Label ID="Label3" runat="server" Text="Excel文件(.xls):"></asp:Label></td>
    <td><input id="fileup" type="file" runat="server" style="width:60%" /></td>
  </tr>
  <tr>
    <td align="right"><asp:Label ID="Label4" runat="server" Text="读取区域:"></asp:Label></td>
    <td>
      <asp:CheckBox ID="ck" runat="server" Visible="False" />
      <asp:Label ID="Label11" runat="server" Text="到列"></asp:Label> <asp:TextBox ID="tb_ls" runat="server" Width="40px"></asp:TextBox>
      <asp:Label ID="Label5" runat="server" Text="行"></asp:Label> <asp:TextBox ID="tb_hs" runat="server" Width="60px"></asp:TextBox>
      (自A1起, 如 H 列 20 行; 空则读整个Sheet1)
    </td>
  </tr>
  <tr>
    <td></td>
    <td>
      <asp:Button ID="btn_test" runat="server" Text="检查" CausesValidation="False" OnClick="btn_test_Click" />
      <asp:Button ID="btn_save" runat="server" Text="导入" CausesValidation="False" OnClick="btn_save_Click" />
    </td>
  </tr>
  <tr>
    <td align="right"><asp:Label ID="Label7" runat="server" Text="系统项目:"></asp:Label></td>
    <td><asp:Label ID="lb_sys" runat="server"></asp:Label></td>
  </tr>
  <tr>
    <td align="right"><asp:Label ID="Label16" runat="server" Text="Excel项目:"></asp:Label></td>
    <td><asp:Label ID="lb_excel" runat="server"></asp:Label></td>
  </tr>
  <tr>
    <td align="right"><asp:Label ID="Label14" runat="server" Text="检查结果:"></asp:Label></td>
    <td><asp:Label ID="lb_ts" runat="server" ForeColor="Red"></asp:Label></td>
  </tr>
  <tr><td colspan="2"><asp:Label ID="Label2" runat="server"></asp:Label></td></tr>
</table>
</form>
</body>
</html>
