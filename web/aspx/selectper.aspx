<%@ Page Language="C#" AutoEventWireup="true" Inherits="galdevio.aspx.selectper" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>选择人员</title>
    <script type="text/javascript" src="../js/common.js"></script>
    <script type="text/javascript">
        function percancel() { var ret = new Object(); ret.ID = ''; ret.Name = ''; window.returnValue = ret; window.close(); return false; }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <table width="100%" border="0" cellpadding="2" cellspacing="0">
            <tr>
                <td>
                    <asp:Label ID="lblDepartmentNumber" runat="server" Text="人数：" /><asp:Label ID="lblNumber" runat="server" />
                    <asp:Button ID="Button1" runat="server" Text="确定" OnClientClick="window.close();return false;" UseSubmitBehavior="false" />
                    <asp:Button ID="btnCancel" runat="server" Text="取消" OnClientClick="return percancel();" UseSubmitBehavior="false" />
                </td>
            </tr>
            <tr>
                <td>
                    <asp:Panel ID="Panel2" runat="server">
                        <asp:GridView ID="gv" runat="server" AutoGenerateColumns="False" AllowSorting="True" Width="100%"
                            OnSorting="gv_Sorting" OnRowDataBound="gv_RowDataBound" EmptyDataText="没有相关数据">
                            <Columns>
                                <asp:BoundField HeaderText="工号" DataField="per_id" SortExpression="per_id" />
                                <asp:BoundField HeaderText="姓名" DataField="per_name" SortExpression="per_name" />
                                <asp:BoundField HeaderText="部门" DataField="dept_name" SortExpression="dept_name" />
                            </Columns>
                        </asp:GridView>
                    </asp:Panel>
                </td>
            </tr>
        </table>
        <input type="hidden" id="hd" runat="server" />
        <input type="hidden" id="tbhSelectID" runat="server" />
        <input type="hidden" id="tbhSelectName" runat="server" />
    </form>
</body>
</html>
