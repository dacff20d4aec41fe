<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.gz.add_model" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>新增工资模版</title></head>
<body>
<form id="form1" method="post" runat="server">
<table cellpadding="3" cellspacing="0" align="center">
  <tr><td align="right"><asp:Label id="Label1" runat="server" Text="模版名称："></asp:Label></td>
      <td><asp:TextBox id="tb_model_name" runat="server" Width="180px"></asp:TextBox></td></tr>
  <tr><td align="right">模版类型：</td>
      <td><asp:RadioButton id="rdbtn1" runat="server" GroupName="model_type" Text="公共模版" onclick="showDept(false)" />
          <asp:RadioButton id="rdbtn2" runat="server" GroupName="model_type" Text="部门模版" onclick="showDept(true)" /></td></tr>
  <tr id="dept" runat="server"><td align="right"><asp:Label id="Label2" runat="server" Text="部门："></asp:Label></td>
      <td><asp:TextBox id="tb_dept_name" runat="server" Width="180px" onkeydown="return false;" onclick="pickDept()"></asp:TextBox>
          <input type="hidden" id="hd_dept_id" runat="server" /></td></tr>
  <tr><td colspan="2" align="center">
      <asp:Button id="btn_save" runat="server" Text="保存" OnClick="btn_save_Click"></asp:Button>
      <asp:Button id="btn_close" runat="server" Text="关闭" OnClientClick="window.close();return false;"></asp:Button></td></tr>
</table>
</form>
<script type="text/javascript">
function showDept(on){ document.getElementById('dept').style.display = on ? '' : 'none'; }
function pickDept(){
  showModalDialog('../department_tree.aspx', window, 'dialogWidth:300px;dialogHeight:400px', function(r){ if(r && r.ID){ document.getElementById('tb_dept_name').value=r.Name; document.getElementById('hd_dept_id').value=r.ID; } });
}
if(!document.getElementById('rdbtn1').checked && !document.getElementById('rdbtn2').checked) document.getElementById('rdbtn1').checked=true;
</script>
</body>
</html>
