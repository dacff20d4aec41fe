/*
 * Lists t_topic rows joined to their poster's name from t_system_person in a sortable, paged
 * GridView, with an optional LIKE filter on a chosen column. The filter column and text live in
 * ViewState, page size and page number in Session, and sort column and direction in ViewState.
 * DataGridDataBind reads all of these on each bind. Pager actions go through
 * Pager1_NavigationClick to open the edit pop-up, delete the selected ids or change paging. Each
 * bind also caches the sorted view under the current user id for twenty minutes.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using galdevio.aspx;
using System.Data.SqlClient;

namespace galdevio.aspx.sys
{
    public class ly_list : pagebase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DropDownList ddl_tj;
        protected System.Web.UI.WebControls.TextBox tb_value;
        protected System.Web.UI.WebControls.Button bntQuery;
        protected System.Web.UI.WebControls.Button btn_out;
        protected System.Web.UI.WebControls.GridView gdv;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;
        protected galdevio.modules.Pager Pager1;
        csqlcon con = new csqlcon(); 
        public string url = "";
        public string swhere = "";
        public string Pagemsg = "";
        public string sid = "";
        public string msg, sql;
        public DataView dv;

        #region 页面属性
        /// <summary>
        /// Unlike txtvalue, this property has no empty-string fallback for an unset entry.
        /// </summary>
        public string tj//查询条件
        {
            get
            {
                return ViewState["tj"].ToString();
            }
            set
            {
                ViewState["tj"] = value;
            }
        }
        public string txtvalue//查询值
        {
            get
            {
                object obj = ViewState["txtvalue"];
                if (obj == null) return "";
                else
                    return ViewState["txtvalue"].ToString();

            }
            set
            {
                ViewState["txtvalue"] = value;
            }
        }
        /// <summary>
        /// Stored in Session, so the chosen page size carries across requests in the session; the
        /// default is 10.
        /// </summary>
        public string rownum//每页显示记录数
        {
            get
            {
                object obj = Session["page"];
                if (obj == null) return "10";
                else
                    return (string)Session["page"];

            }
            set
            {
                Session["page"] = value;
            }
        }
        /// <summary>
        /// Also stored in Session, starting at page 1; the cast needs an int in that entry.
        /// </summary>
        public int currentPage//当前页
        {
            get
            {
                object obj = Session["CurrentPageIndex"];
                if (obj == null) return 1;
                else
                    return (int)Session["CurrentPageIndex"];

            }
            set
            {
                Session["CurrentPageIndex"] = value;
            }
        }
        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
            Pager1.NavigationClick+=new EventHandler(Pager1_NavigationClick);
            Pager1.btn_add.Visible = false; //显示或隐藏增加信息按钮
            Pager1.btn_modify.Text = "查看";
            if (!IsPostBack)
            {
                // First load can arrive with tj and value in the query string, which pre-fill the
                // filter controls.
                tj = Request.Params["tj"];
                txtvalue = Request.Params["value"];
                if (txtvalue != "" && txtvalue != null)
                {
                    tb_value.Text = txtvalue;
                    ddl_tj.SelectedValue = tj;
                }
                // Default order is by id, descending; gdv_Sorting changes these two keys.
                this.ViewState["SortOrder"] = "id";
                this.ViewState["OrderDire"] = "Desc";
                DataGridDataBind();
            }
        }
        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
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
        #endregion

        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            string id;
            string tempid;
            if (Pager1.msg == "add")
            {
                // An empty id opens the edit page for a new record.
                id = "";
                url = "../showModal.aspx?url=sys/ly_edit.aspx?id=" + id;
            }
            else if (Pager1.msg == "del")
            {
                // tbhSelectID may hold several comma-separated ids, which QuoteIdList turns into
                // an IN list.
                id = tbhSelectID.Value;
                if (id == "") ShowMessage("请选择一条记录!");
                else
                    delrecord(id);
                DataGridDataBind();
                tbhSelectID.Value = "";
            }
            else if (Pager1.msg == "modify")
            {
                Pagemsg = "modify";
                // Viewing uses hd, filled by the row click, rather than tbhSelectID.
                tempid = hd.Value;
                if (tempid == "") ShowMessage("请选择一条记录!");
                else
                    url = "../showModal.aspx?url=sys/ly_edit.aspx?id=" + tempid;
                hd.Value = "";
            }
            else
            {
                // Any other pager action is treated as a paging change. Page size and page number
                // are read from the pager's drop-downs and saved to Session before rebinding.
                rownum = Pager1.listRowNum.SelectedValue;
                currentPage = int.Parse(Pager1.ddl_page.SelectedValue);

                Pager1.PageSize = int.Parse(rownum);
                Pager1.CurrentPageIndex = currentPage;
                DataGridDataBind();
            }
        }

        private void delrecord(string str)
        {
            try
            {
                con.executesql("delete from t_topic where id in (" + QuoteIdList(str) + ") ");
                ShowMessage("删除成功!");
            }
            catch
            {
                ShowMessage("删除失败!");
            }
        }

        /// <summary>
        /// Turns a comma list into quoted SQL literals, skipping blanks and doubling quotes: " 5,
        /// ,7" becomes '5','7'. A string of only commas yields an empty string.
        /// </summary>
        private static string QuoteIdList(string str)
        {
            string list = "";
            foreach (string part in str.Split(','))
            {
                string item = part.Trim();
                if (item == "") continue;
                if (list != "") list += ",";
                list += "'" + item.Replace("'", "''") + "'";
            }
            return list;
        }


        #region 功能函数
        private void DataGridDataBind()
        {
            string sqlstr;
            // The filter applies only when a saved txtvalue exists, but the column and text are
            // read from the current controls.
            if (txtvalue == "" || txtvalue == null)
            {
                sqlstr = "";
            }
            else
            {
                // For example, a selected column per_name with the text ab gives " and per_name
                // like '%ab%'".
                sqlstr = " and " + ddl_tj.SelectedValue + " like '%" + tb_value.Text.Replace("'", "''") + "%'";
            }
            sql = "select t.id,t.per_id,p.per_name,t.ly_date,t.ly_content,t.fk_date,t.fk_content from t_topic t,t_system_person p where t.per_id=p.per_id "+sqlstr;

            DataView dv = new DataView();
            try
            {
                // Any query error is reported as no data, and the grid stays as it was.
                dv = con.getdataview(sql, "a");
            }
            catch
            {
                ShowMessage("没有相关数据!");
                return;
            }
            // Gives, for example, "id Desc" on first load.
            string strOrderDire = (string)ViewState["SortOrder"] + " " + (string)ViewState["OrderDire"];
            dv.Sort = strOrderDire;

            // The count covers all matching rows; the pager uses it with PageSize to work out its
            // pages.
            Pager1.RecordCount = dv.Count;

            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;

            Pager1.SetPageGridView(gdv);

            gdv.DataSource = dv;
            gdv.DataKeyNames = new string[] { "id" };
            // Data keys let gdv_RowDataBound read each row's id for its click handlers.
            gdv.DataBind();
            //存入缓存
            this.Context.Cache.Insert(per.Userid, dv, null, DateTime.Now.AddMinutes(20), TimeSpan.Zero);
        }


        #endregion

        #region 事件功能函数
        protected void bntQuery_Click(object sender, EventArgs e)
        {
            tj = ddl_tj.SelectedValue;
            txtvalue = tb_value.Text;
            DataGridDataBind();
        }

        #region 排序事件
        /// <summary>
        /// Clicking the current sort column flips the direction. Clicking another column switches
        /// to it but keeps the previous direction. Every header loses its arrow, and only the
        /// sorted column gets ▼ for Desc or ▲ for ascending.
        /// </summary>
        protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
        {
            String sortExpression = e.SortExpression;

            //Grid有排序才继续执行 
            if (this.ViewState["SortOrder"].ToString() == sortExpression)
            {
                //方向改变 
                if ((String)this.ViewState["OrderDire"] == "Desc")
                    this.ViewState["OrderDire"] = "ASC";
                else
                    this.ViewState["OrderDire"] = "Desc";
            }
            else
            {
                //字段改变 
                this.ViewState["SortOrder"] = e.SortExpression;
            }
            foreach (DataControlField field in gdv.Columns)
            {
                //清除'▲'、'▼'标志 
                field.HeaderText = field.HeaderText.Replace("▼", String.Empty).Replace("▲", String.Empty);
                if (field.SortExpression == e.SortExpression)
                {
                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                        field.HeaderText = field.HeaderText + "▼";
                    else
                        field.HeaderText = field.HeaderText + "▲";
                }
            }
            //绑定数据表
            DataGridDataBind();
        }
        #endregion

        #region 合成列表

        //自动增加行号 
        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Row numbers continue across pages: RowIndex 2 on page 2 with 10 rows per page
                // gives 2 + 1 + 10 = 13.
                int RowIndex = e.Row.RowIndex + 1 + (Pager1.CurrentPageIndex - 1) * Pager1.PageSize;
                e.Row.Cells[1].Text = RowIndex.ToString();
                //合成列表
                DataRowView drv = (DataRowView)e.Row.DataItem;
                // Message and reply texts are cut to 15 characters and then HTML-encoded, because
                // a cell's Text is written out as raw markup.
                e.Row.Cells[5].Text = Server.HtmlEncode(SubStr(drv["ly_content"].ToString(), 15));
                e.Row.Cells[6].Text = Server.HtmlEncode(SubStr(drv["fk_content"].ToString(), 15));

                //设置选中行
                string id = gdv.DataKeys[e.Row.RowIndex].Value.ToString();
                // A single click marks the row and stores its id in hd; a double click opens
                // ly_edit.aspx for that id.
                e.Row.Attributes.Add("onclick", "chkSelected();OnRowClick('gdv','hd','" + id + "')");
                //设置双击行弹出编辑对话框
                string url = "sys/ly_edit.aspx";
                e.Row.Attributes.Add("ondblclick", "OnRowClickRefresh('" + url + "','" + id + "')");
            }
        }

        //截取指定长度字符串
        public string SubStr(string sString, int nLeng)
        {
            // Strings of at most nLeng characters come back unchanged. Longer ones keep the first
            // nLeng characters plus "...", so a 20-character text with nLeng 15 becomes 18
            // characters.
            if (sString.Length <= nLeng)
            {
                return sString;
            }
            else
            {
                string StringTemp = sString.Substring(0, nLeng);
                StringTemp = StringTemp + "...";

                return StringTemp;
            }
        }
        #endregion

        #endregion

        protected void btn_out_Click(object sender, EventArgs e)
        {
            // Passing true ends the current response after the redirect.
            Response.Redirect("../ExpExcel.aspx?Tit=留言信息",true);        
        }
    }
}
