/*
 * Lists the people of one department and of all its descendant departments in a paged, sortable
 * GridView, with an optional like-search on a chosen column; the admin account is left out.
 * Pager1's NavigationClick event carries add, delete, modify and paging requests. Add and modify
 * only set url to a modal edit address, while delete and paging change data or position and
 * rebind. DataGridDataBind rebuilds the query on every call from the department tree collected by
 * allid, the search values, the sort kept in ViewState, and the page size and page index kept in
 * Session.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace galdevio.aspx.sys
{
    public class person_list : pagebase
    {
        protected galdevio.modules.Pager Pager1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lb;
        protected System.Web.UI.WebControls.DropDownList ddl_tj;
        protected System.Web.UI.WebControls.TextBox tb_value;
        protected System.Web.UI.WebControls.Button bntQuery;
        protected System.Web.UI.WebControls.Button btn_out;
        protected System.Web.UI.WebControls.Button btn_imp;
        protected System.Web.UI.WebControls.GridView gdv;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_deptid;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_deptname;
        public string msg;
        public string url = "";
        public string swhere = "";
        public string sql;
        public string tj
        {
            get { return ViewState["tj"].ToString(); }
            set { ViewState["tj"] = value; }
        }
        public string txtvalue
        {
            get {
                object obj = ViewState["txtvalue"];
                if (obj == null)
                    return "";
                else
                    return ViewState["txtvalue"].ToString();
            }
            set { ViewState["txtvalue"] = value; }
        }
        /// <summary>
        /// Rows per page, kept in Session under "page" so it outlives this page. It defaults to
        /// "10" and must parse as an int wherever Pager1.PageSize is set.
        /// </summary>
        public string rownum
        {
            get
            {
                object val = Session["page"];
                if (val == null)
                    return "10";
                else { return (string)val; }
            }
            set { Session["page"] = value; }
        }
        /// <summary>
        /// Current page index, 1-based (gdv_RowDataBound subtracts 1 from it), kept in Session and
        /// defaulting to 1.
        /// </summary>
        public int currentPage
        {
            get
            {
                object val = Session["CurrentPageIndex"];
                if (val == null)
                    return 1;
                else
                    return (int)val;
            }
            set
            {
                Session["CurrentPageIndex"] = value;
            }
        }
        csqlcon con = new csqlcon();
        public DataView dv;

        /// <summary>
        /// Department whose tree is listed; "-1" when no department was passed in, and that value
        /// then goes into the parent_id and dept_id conditions.
        /// </summary>
        public string deptid
        {
            get
            {
                object obj = ViewState["deptid"];
                if (obj == null)
                    return "-1";
                else
                    return (string)obj;
            }
            set
            {
                ViewState["deptid"] = value;
            }
        }
        public string deptname
        {
            get
            {
                object obj = ViewState["deptname"];
                if (obj == null)
                    return string.Empty;
                else
                    return (string)obj;
            }
            set
            {
                ViewState["deptname"] = value;
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Event handlers added in code are not kept between requests, so the pager handler is
            // attached on every request, postbacks included, before the event is raised.
            Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);
            if (!IsPostBack)
            {
                // The department id and display name are written to hidden inputs rendered on the
                // page as well as to ViewState.
                if (Request.Params["deptid"] != null && Request.Params["deptid"] != "")
                {
                    deptid = Request.Params["deptid"];                    
                    deptname = Request.Params["deptname"];
                    hd_deptid.Value = deptid;
                    hd_deptname.Value = deptname;
                }
                lb.Text = deptname;
                tj = Request.Params["tj"];
                txtvalue = Request.Params["value"];
                // Search state from the request is copied into the controls only when a value was
                // given. DataGridDataBind tests txtvalue but reads the column and text from the
                // controls.
                if (txtvalue != "" && txtvalue != null)
                {
                    tb_value.Text = txtvalue;
                    ddl_tj.SelectedValue = tj;
                }
                // The initial sort is on the alias given to p.id, with a blank direction, which
                // DataView sorts ascending.
                this.ViewState["SortOrder"] = "序号";
                this.ViewState["OrderDire"] = " ";
                DataGridDataBind();
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }
        #region 数据绑定
        /// <summary>
        /// 工具栏事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            // Add builds a modal URL with an empty id; the inner query string separator is written
            // as ~ inside the outer url parameter.
            if (Pager1.msg == "add")
            {
                string id = "";
                url = "../showModal.aspx?url=sys/person_edit.aspx?id=" + id + "~deptid=" + deptid;
            }
            else if (Pager1.msg == "del")
            {
                // Delete takes tbhSelectID, which may hold several comma-separated keys. It
                // rebinds whether or not a key was given, then clears the selection.
                string id = tbhSelectID.Value;
                if (id == "")
                    ShowMessage("请选择一条记录!");
                else
                    delrecord(id);
                DataGridDataBind();
                tbhSelectID.Value = "";
            }
            else if (Pager1.msg == "modify")
            {
                // Modify uses the single key in hd, the hidden input named in each row's onclick
                // call, and only sets url without rebinding.
                string id = hd.Value;
                if (id == "")
                    ShowMessage("请选择一条记录!");
                else
                    url = "../showModal.aspx?url=sys/person_edit.aspx?id=" + id + "~deptid=" + deptid;
                hd.Value = "";
            }
            else
            {                
                // Any other message is treated as paging: the row count and page number chosen in
                // the pager's lists are stored in Session and pushed into Pager1 before rebinding.
                rownum = Pager1.listRowNum.SelectedValue;
                currentPage = int.Parse(Pager1.ddl_page.SelectedValue);
                Pager1.PageSize = int.Parse(rownum);
                Pager1.CurrentPageIndex = currentPage;
                DataGridDataBind();
                
            }
        }

        private void delrecord(string str)
        {
            // Only a selection that is exactly "admin" is stopped here; inside a longer list, the
            // person delete still skips per_id 'admin' through its WHERE clause.
            if (str == "admin")
            {
                ShowMessage("系统管理员不能删除!");
                return;
            }
            string ids = quotelist(str);
            try
            {
                // Both deletes go in one batch with the same quoted id list: the t_system_person
                // rows and the gz rows with those per_id values. Any error is caught and reported
                // as a failure message.
                con.executesql("delete from t_system_person where per_id in (" + ids + ") and per_id<>'admin' delete from gz where per_id in (" + ids + ") ");
                ShowMessage("删除成功!");
            }
            catch
            {
                ShowMessage("删除失败!");
            }
        }

        /// <summary>
        /// Turns a comma list into a list of SQL string literals. Each item is trimmed. An item
        /// already wrapped in single quotes is unwrapped and its doubled quotes undone, then every
        /// item is quoted with its inner quotes doubled. Example: a, 'b', c'd gives 'a','b','c''d';
        /// an empty input gives one empty literal ''.
        /// </summary>
        private static string quotelist(string list)
        {
            string[] items = list.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i].Trim();
                if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                items[i] = "'" + item.Replace("'", "''") + "'";
            }
            return string.Join(",", items);
        }
        /// <summary>
        /// 数据绑定
        /// </summary>
        private void DataGridDataBind()
        {
            string where,sql;
            // The filter applies only when txtvalue is set. The column name from ddl_tj is
            // inserted as is, and the text from tb_value is wrapped in % signs with its quotes
            // doubled.
            if (txtvalue == "" || txtvalue == null)
                where = "";
            else
                where = " and " + ddl_tj.SelectedValue + " like '%" + tb_value.Text.Replace("'", "''") + "%'";
            // allid appends every descendant id to sid, then the department itself is added.
            // Example: department 5 with children 7 and 9, where 7 has child 12, yields sid 7,12,9
            // and then 7,12,9,5, which is quoted to '7','12','9','5'.
            allid(deptid);
            if (sid == "")
            {
                sid = deptid;
            }
            else
            {
                sid = sid + "," + deptid;
            }
            // The column aliases become the grid headers and the names used by Sort and
            // DataKeyNames.
            sql = "select p.id 序号,p.per_id 工号,p.per_name 姓名,p.tel 电话,p.mobile 手机,d.dept_name 部门,p.pwd 密码 "
            +" from t_system_person p left join t_system_department d on p.dept_id=d.id where dept_id in (" + quotelist(sid) + ") and p.per_id<>'admin' " + where;
            DataView dv = new DataView();
            try
            {
                 dv = con.getdataview(sql, "a");
            }
            catch
            {
                // A failing query is reported as having no data and returns before the grid is
                // rebound.
                ShowMessage("没有相关数据!");
                return;
            }
            // Built from the column and direction pair that gdv_Sorting maintains in ViewState,
            // for example the p.id alias followed by Desc.
            string Sortstring = (string)this.ViewState["SortOrder"] + " " + (string)this.ViewState["OrderDire"];
            dv.Sort = Sortstring;
            // Record count, page size and page index are set on Pager1 before SetPageGridView is
            // called with the grid.
            Pager1.RecordCount = dv.Count; //设置要分页的记录数。
            Pager1.PageSize = int.Parse(rownum); //设置每页显示的行数。
            Pager1.CurrentPageIndex = currentPage; //设置在进入页面后选中的页数。

            Pager1.SetPageGridView(this.gdv);

            gdv.DataSource = dv;
            // The key is the per_id alias, so row keys are the values delrecord compares against
            // per_id.
            gdv.DataKeyNames = new string[] { "工号" };
            gdv.DataBind();
            // The view is cached under the current user's id with a 20-minute absolute expiry and
            // no sliding expiry, replacing any earlier entry for that user.
            this.Context.Cache.Insert(per.Userid, dv, null, System.DateTime.Now.AddMinutes(20), TimeSpan.Zero);
        }
        #endregion

        /// <summary>
        /// Department id list filled by allid; it starts empty with each new page instance.
        /// </summary>
        public string sid = "";
        /// <summary>
        /// 查询部门下所有子部门
        /// </summary>
        /// <param name="id">父部门id</param>
        private void allid(string id)
        {
            // Depth-first walk: each child id is appended to sid before its own children are
            // visited, with one query and one recursion level per department.
            string sql = "select * from t_system_department where parent_id='" + id.Replace("'", "''") + "'";
            DataSet ds = con.getdataset(sql);
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                string deptid = ds.Tables[0].Rows[i]["id"].ToString();
                if (sid == "")
                {
                    sid = deptid;
                }
                else
                {
                    sid = sid + "," + deptid;
                }
                allid(deptid);
            }
        }

        /// <summary>
        /// 查询按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void bntQuery_Click(object sender, EventArgs e)
        {
            // The current criterion and text are stored in ViewState, so later rebinds on paging
            // or sorting keep the filter.
            tj = ddl_tj.SelectedValue;
            txtvalue = tb_value.Text;
            DataGridDataBind();
        }
        #region 表格控件事件
        protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
        {
            string newSortOrder = e.SortExpression;
            // Clicking the same column toggles between Desc and ASC, so a first click on the
            // initial blank direction gives Desc. A different column keeps the current direction.
            if (this.ViewState["SortOrder"].ToString() == newSortOrder)
            {
                if ((string)this.ViewState["OrderDire"] == "Desc")
                    this.ViewState["OrderDire"] = "ASC";
                else
                    this.ViewState["OrderDire"] = "Desc";
            }
            else
            {
                this.ViewState["SortOrder"] = e.SortExpression;
            }

            //表头标记排序
            foreach (DataControlField col in this.gdv.Columns)
            {
                // Arrow marks are removed from every header and added back only to the sorted
                // column: ▼ for Desc, ▲ otherwise.
                col.HeaderText = col.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);

                if (col.SortExpression == e.SortExpression)
                {
                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                        col.HeaderText = col.HeaderText + "▼";
                    else
                        col.HeaderText = col.HeaderText + "▲";
                }
            }
            DataGridDataBind();
        }
        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //添加行索引值
                int i = e.Row.RowIndex + 1 + (Pager1.CurrentPageIndex - 1) * Pager1.PageSize;
                // Cell 1 gets a running number across pages: row index + 1 + (page − 1) × page
                // size. For example, row index 4 on page 3 with 10 rows gives 25.
                e.Row.Cells[1].Text = i.ToString();
                // The per_id key is embedded in the row's click and double-click handlers; the
                // double click also passes the edit page path.
                string id = gdv.DataKeys[e.Row.RowIndex].Value.ToString();
                //添加单击事件
                e.Row.Attributes.Add("onclick", "chkSelected();OnRowClick('gdv','hd','" + id + "')");
                //添加双击事件
                string url = "sys/person_edit.aspx";
                e.Row.Attributes.Add("ondblclick", "OnRowClickRefresh('" + url + "','" + id + "')");
            }
        }
        #endregion

        protected void btn_out_Click(object sender, EventArgs e)
        {
            // Redirect with endResponse true ends this request; the export page receives only a
            // title parameter.
            Response.Redirect("../ExpExcel.aspx?Tit=人员信息", true);
        }

        protected void btn_imp_Click(object sender, EventArgs e)
        {
            DataGridDataBind();
        }

        protected void btn_model_Click(object sender, EventArgs e)
        {            
        }
    }
}
