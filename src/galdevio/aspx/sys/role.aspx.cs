/*
 * Lists the rows of t_role in a paged, sortable GridView, with a field/value filter, toolbar
 * actions raised by Pager1 and inline editing that is saved row by row. Filter and sort choices
 * are kept in ViewState. Page size and page number are kept in Session, so they survive postbacks.
 * Every path that changes data or the view ends in DataGridDataBind, which rebuilds the query,
 * sorts a DataView and sets Pager1's paging before binding. Clicking a row stores its id in the
 * hidden field hd, which delete and modify read. Add and modify only put a showModal.aspx address
 * for role_edit.aspx into the public url field.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace galdevio.aspx.sys
{
	/// <summary>
	/// 功能模块管理窗口的类
	/// </summary>
    public class role : pagebase
    {
        /// <summary>
        /// One helper instance per request, shared by the list query, the delete and the row
        /// updates.
        /// </summary>
        csqlcon con = new csqlcon();
        public string sql;
        #region SessionContextValue类型的私有成员和公共属性
        /// <summary>
        /// Filled only by the add and modify actions; on other requests it keeps its initial empty
        /// value.
        /// </summary>
        public string url = "";
        public string msg = "";
        protected galdevio.modules.Pager Pager1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.DropDownList ddl_tj;
        protected System.Web.UI.WebControls.TextBox tb_value;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btn_export;
        protected System.Web.UI.WebControls.Button btn_save;
        protected System.Web.UI.WebControls.GridView gdv;
        /// <summary>
        /// Holds the id of the clicked row, written on the client by the OnRowClick call that
        /// gdv_RowDataBound attaches; cleared after delete and modify so each action needs a fresh
        /// selection.
        /// </summary>
        protected HtmlInputHidden hd;
        protected HtmlInputHidden hd1;
        //定义查询条件
        public string tj
        {
            // There is no null check here, unlike txtvalue; DataGridDataBind reads tj only after
            // finding txtvalue non-empty.
            get { return ViewState["tj"].ToString(); }
            set { ViewState["tj"] = value; }
        }
        //定义查询内容
        public string txtvalue
        {
            get 
            {
                // Returns "" when nothing is stored, so callers can compare against "" without a
                // null check.
                if (ViewState["txtvalue"] == null)
                    return "";
                else
                    return ViewState["txtvalue"].ToString();
            }
            set { ViewState["txtvalue"] = value; }
        }
        public string type_id
        {
            get
            {
                if (ViewState["type_id"] == null)
                    return "";
                else
                    return (string)ViewState["type_id"];
            }
            set { ViewState["type_id"] = value; }
        }
        //定义SID变量
        public string sid
        {
            get
            {
                if (ViewState["sid"] == null)
                    return string.Empty;
                else
                    return (string)ViewState["sid"];
            }
            set { ViewState["sid"] = value; }
        }
        /// <summary>
        /// 每页显示的行数
        /// </summary>
        public string rownum
        {
            get
            {
                // Defaults to "10" rows; the value is a string and is parsed with int.Parse
                // wherever Pager1 needs it.
                if (Session["rownum"] == null)
                    return "10";
                else
                    return (string)Session["rownum"];
            }
            set { Session["rownum"] = value; }
        }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int currentPage
        {
            get
            {
                // Page numbers start at 1, which the row-number formula in gdv_RowDataBound relies
                // on.
                if (Session["currentPage"] == null)
                    return 1;
                else
                    return (int)Session["currentPage"];
            }
            set { Session["currentPage"] = value; }
        }
        #endregion

        #region Web 窗体设计器生成的代码
        protected void Page_Load(object sender, EventArgs e)
        {
            // Subscribed on every load, postbacks included, because event wiring lives only on the
            // current page instance; without this line toolbar clicks would not reach
            // Pager1_NavigationClick.
            Pager1.NavigationClick += Pager1_NavigationClick;
            if (!IsPostBack)
            {
                //从父窗口传递过来的查询字段
                tj = Request.Params["tj"];
                //从父窗口传递过来的查询内容
                txtvalue = Request.Params["value"];
                // The incoming filter is copied into the controls only when a value arrived;
                // ddl_tj.SelectedValue throws if tj is not one of its items.
                if (txtvalue != "" && txtvalue != null)
                {
                    tb_value.Text = txtvalue;
                    ddl_tj.SelectedValue = tj;
                }
                //设置默认排序方式为asc
                ViewState["SortOrder"] = "sort_id";
                // These keys must exist before any sort event, because gdv_Sorting reads SortOrder
                // with ToString.
                ViewState["OrderDire"] = "asc";
                DataGridDataBind();
            }
        }

        #endregion
        #region 工具栏事件处理函数
        /// <summary>
        /// Chooses the action from Pager1.msg. Any value other than add, del or modify is treated
        /// as a paging change.
        /// </summary>
        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            if (Pager1.msg == "add")//如果是新增记录
            {
                string id = "";
                // An empty id is passed, so role_edit takes the no-id branch and creates a new
                // record.
                url = "../showModal.aspx?url=sys/role_edit.aspx?id=" + id ;
            }
            else if (Pager1.msg == "del")//如果是删除
            {
                string id = hd.Value;
                if (id == "")
                    ShowMessage("请选择一条记录!");
                else
                    delrecord(id);
                // Rebinds even when no row was selected, then clears the selection.
                DataGridDataBind();
                hd.Value = "";
            }
            else if (Pager1.msg == "modify")//修改记录
            {
                string id = hd.Value;
                if (id == "")
                {
                    ShowMessage("请选择一条记录!");
                    // Returns before url is set, so no dialog address is produced.
                    return;
                }
                url = "../showModal.aspx?url=sys/role_edit.aspx?id=" + id;
                hd.Value = "";
               
            }
            else
            {
                //否则重新绑定记录
                rownum = Pager1.listRowNum.SelectedValue;
                // Copies the pager's page-size and page choices into Session before rebinding.
                // int.Parse throws if either list value is not numeric.
                currentPage = int.Parse(Pager1.ddl_page.SelectedValue);
                Pager1.PageSize = int.Parse(rownum);
                Pager1.CurrentPageIndex = currentPage;
                DataGridDataBind();
            }
        }
        #endregion

        #region 从数据库中删除一条记录值
        /// <summary>
        /// Ids 1, 2 and 3 are refused with a message before any SQL runs. The comparison is on the
        /// string, so " 1" or "01" would not match.
        /// </summary>
        private void delrecord(string str)
        {
                if (str == "1" || str == "2" || str == "3")
                {
                    ShowMessage("系统定义，不能删除!");
                    return;
                }
            try
            {
                // Single quotes are doubled inside the literal. Any exception is swallowed and
                // reported only as a failure message.
                con.executesql("delete from t_role where id='" + str.Replace("'", "''") + "'");

                ShowMessage("删除成功!");
            }
            catch
            {
                ShowMessage("删除失败!");
            }
        }
        #endregion

        #region 将DataReader控件中的记录绑定到DataGrid控件上
        /// <summary>
        /// 将DataReader控件中的记录绑定到DataGrid控件
        /// </summary>
        private void DataGridDataBind()
        {
            // The filter clause is built only when txtvalue is non-empty and tj is one of ddl_tj's
            // values. For example, tj "role_name" and txtvalue "adm" give " and role_name like
            // '%adm%'".
            string str_tj;
            if (txtvalue == "" || txtvalue == null)
                str_tj = "";
            else if (ddl_tj.Items.FindByValue(tj) == null)
                str_tj = "";
            else
                str_tj = " and " + tj + " like '%" + txtvalue.Replace("'", "''") + "%'";
            // "2>1" is always true, so the optional filter can always start with " and".
            sql = "select * from t_role where 2>1 " + str_tj + " ";
            DataView objds=new DataView();
            try
            {
                // If the query throws, a message is shown and the grid keeps whatever it last
                // displayed.
                objds = con.getdataview(sql, "a");
             }
             catch
            {
                ShowMessage("没有相关数据!");
                return;
            }
            //根据选择排序
            string sort = ViewState["SortOrder"] + " " + ViewState["OrderDire"];
            objds.Sort = sort;
            // The total count is set before paging, so the pager can work out the number of pages
            // from all matching rows.
            Pager1.RecordCount = objds.Count;
           
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            Pager1.SetPageGridView(gdv);
            gdv.DataSource = objds;
            // Keying on id lets gdv_RowDataBound read each row's id through DataKeys.
            gdv.DataKeyNames = new string[] { "id" };
            gdv.DataBind();
        }

        #endregion

        #region 查询
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            tj = ddl_tj.SelectedValue;
            txtvalue = tb_value.Text;
            //从数据库中重新获取记录
            DataGridDataBind();
        }
        #endregion

        /// <summary>
        /// Adds a running number, a click handler and a double-click handler to each data row.
        /// </summary>
        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // 设置行数，根据分页控件
                int index = e.Row.RowIndex + 1 + (Pager1.CurrentPageIndex - 1) * Pager1.PageSize;
                // The number continues across pages. For example, on page 3 with 10 rows per page,
                // RowIndex 0 shows 1 + 2*10 = 21.
                e.Row.Cells[0].Text = index.ToString();
                //设置行记录的ID
                string str = gdv.DataKeys[e.Row.RowIndex].Value.ToString();
                //设置行选中色
                e.Row.Attributes.Add("onclick", "OnRowClick('gdv','hd','" + str + "')");
                //设置行双击事件
                string url = "sys/role_edit.aspx";
                // Double-clicking opens role_edit.aspx for this row's id, with a 450px by 250px
                // size passed to Ondbclk.
                e.Row.Attributes.Add("ondblclick", "Ondbclk('" + url + "','" + str + "','450px','250px')");

                
            }
        }

        #region 数据表的排序功能
        /// <summary>
        /// 数据表的排序功能
        /// </summary>
        protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
        {
            // Clicking the current sort column toggles the direction. A new column is sorted in
            // whatever direction was last used.
            string field = e.SortExpression;
            //若是上次排序的列则切换升降序，否则改按该列排序；并在列名称后加上升降序符号
            if (ViewState["SortOrder"].ToString() == field)
            {
                if ((string)ViewState["OrderDire"] == "Desc")
                    ViewState["OrderDire"] = "ASC";
                else
                    ViewState["OrderDire"] = "Desc";
            }
            else
            {
                ViewState["SortOrder"] = e.SortExpression;
            }
            foreach (DataControlField dataField in gdv.Columns)
            {
                // Arrows are first stripped from every header, so only the sorted column shows
                // one.
                dataField.HeaderText = dataField.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (dataField.SortExpression == e.SortExpression)
                {
                    if (ViewState["OrderDire"].ToString() == "Desc")
                        dataField.HeaderText = dataField.HeaderText + "▼";
                    else
                        dataField.HeaderText = dataField.HeaderText + "▲";
                }
            }

            // Rebinds so the new SortOrder and OrderDire take effect.
            DataGridDataBind();
        }
        #endregion
        
        //保存
        protected void btn_save_Click(object sender, EventArgs e)
        {
            // Saves every visible row in turn; controls are looked up from each row's first cell.
            for (int i = 0; i < gdv.Rows.Count; i++)
            {
                GridViewRow row = gdv.Rows[i];
                // Quotes are removed, not doubled, so a name typed with an apostrophe is stored
                // without it.
                string id = ((System.Web.UI.WebControls.HiddenField)row.Cells[0].FindControl("hdid")).Value.Replace("'", "");
                string role_name = ((TextBox)row.Cells[0].FindControl("tb_role_name")).Text.Replace("'", "");
                string role_code = ((TextBox)row.Cells[0].FindControl("tb_role_code")).Text.Replace("'", "");
                string sort_id = ((TextBox)row.Cells[0].FindControl("tb_sort_id")).Text.Replace("'", "");

                int num;
                // Both id and sort_id must parse as integers. The first bad row stops the loop,
                // but rows before it stay updated and the grid is not rebound.
                if (!int.TryParse(id, out num) || !int.TryParse(sort_id, out num))
                {
                    ShowMessage("输入错误...!");
                    return;
                }

                // sort_id and id are written without quotes, which the integer check above allows.
                string str = " update t_role set role_name='" + role_name + "',role_code='" + role_code + "',sort_id=" + sort_id + "  where id=" + id;
                try
                {
                    con.executesql(str);
                    // A message is shown after each successful row.
                    ShowMessage("更新成功!");
                }
                catch
                {
                    ShowMessage("输入错误...!");
                    return;
                }
               
            }
            // The grid is rebound only after every row succeeded.
            DataGridDataBind();
        }
    }
}//end 命名空间
