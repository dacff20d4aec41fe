<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.imp_person_grid" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>人员导入</title>
</head>
<body>
<form id="form1" method="post" enctype="multipart/form-data" runat="server">
<table width="100%" cellspacing="1" cellpadding="3" border="1" style="border-collapse:collapse">
  <tr><td colspan="2"><b>人员导入</b></td></tr>
  <tr>
    <td align="right" style="width:20%"><asp:Label ID="Label1" runat="server" Text="Excel文件(.xls):"></asp:Label></td>
    <td>
      <input id="fileup" type="file" runat="server" style="width:60%" />
      <asp:Button ID="btn_imp" runat="server" Text="导入" OnClick="btn_imp_Click" />
      <asp:Button ID="Button1" runat="server" Visible="False" />
    </td>
  </tr>
  <tr>
    <td></td>
    <td>Sheet1 第一行为列名, 各列依次为: 工号, 姓名, 部门, 电话, 手机, 密码 (部门按名称对应, 没有的新建).
      <asp:HyperLink ID="HyperLink1" runat="server" NavigateUrl="xmfjxz.aspx?file=../upfile/person.xls" Text="下载导入模板"></asp:HyperLink></td>
  </tr>
  <tr><td colspan="2"><asp:Label ID="Label2" runat="server"></asp:Label></td></tr>
</table>
</form>
</body>
</html>
