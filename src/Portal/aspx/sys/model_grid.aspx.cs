/*
 * Lists t_model rows in ModelGrid with filtering, sorting, paging through Pager1, inline editing
 * and deletion. The filter field and text are kept in view state, the sort column and direction in
 * ViewState SortOrder and OrderDire, and the page size and page number in session, so
 * DataGridDataBind can rebuild the grid after any postback. Pager1 raises NavigationClick with msg
 * set to add, del, modify or a paging action. Add and modify only set url to open model_edit.aspx
 * through showModal.aspx, while del and paging change state and rebind.
 */
using System;
using galdevio;
using System.Data;
using galdevio.modules;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;


namespace Portal.aspx.sys
{
	public class model_grid : pagebase
	{
        protected System.Web.UI.WebControls.DropDownList DDLDEPT;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.DropDownList DDLSEX;
        protected System.Web.UI.WebControls.Label Label1;
        csqlcon con = new csqlcon();
        public string sql;
        public string url = "";
        public string msg = "";        
        /// <summary>
        /// Unlike the other properties this one has no default, so reading it while ViewState["tj"]
        /// is null throws; DataGridDataBind reads it only after checking that txtvalue is not
        /// empty.
        /// </summary>
        public string FilterField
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
        protected galdevio.modules.Pager Pager1;
        protected System.Web.UI.HtmlControls.HtmlForm Form2;
        protected System.Web.UI.WebControls.DropDownList FilterDropDown;
        protected System.Web.UI.WebControls.TextBox tb_value;
        
        public string txtvalue
        {
            get
            {
                if(ViewState["txtvalue"] == null) return "";
                return ViewState["txtvalue"].ToString();
            }
            set
            {
                ViewState["txtvalue"] = value;
            }

        }
        public string type_id
        {
            get
            {
                if (ViewState["type_id"] == null) return "";
                return (string)ViewState["type_id"];
            }
            set
            {
                ViewState["type_id"] = value;
            }

        }
        public string SelectedSortId
        {
            get
            {
                if (ViewState["sid"] == null) return string.Empty;
                return (string)ViewState["sid"];
            }
            set
            {
                ViewState["sid"] = value;
            }

        }

        /// <summary>
        /// Page size and page number live in session rather than view state, so they survive
        /// leaving the page and coming back; rownum defaults to "10" and must parse as an int.
        /// </summary>
        public string rownum
        {
            get
            {
                  if(Session["rownum"] == null) return "10";
                  return (string)Session["rownum"];
            }
            set
            {
                Session["rownum"] = value;
            }
        }
        public int currentPage
        {
            get
            {
                if(Session["currentPage"] == null) return 1;
                // The session value must be a boxed int, or this cast throws.
                return (int)Session["currentPage"];
            }
            set
            {
                Session["currentPage"] = value;
            }

        }
		protected void Page_Load(object sender, System.EventArgs e)
		{
            // Event wiring is not kept between requests, so the handler is attached on every load,
            // including postbacks; without it Pager1's clicks would do nothing here.
            Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);

            if (!Page.IsPostBack)
            {
                FilterField = Request.Params["tj"];
                txtvalue = Request.Params["value"];
                if (txtvalue != "" && txtvalue!=null)
                {
                    tb_value.Text = txtvalue;
                    // The stored field must be one of FilterDropDown's values, or setting
                    // SelectedValue fails.
                    FilterDropDown.SelectedValue = FilterField;
                }
                //排序属性的初始化
                ViewState["SortOrder"] = "sort_id";
                // The grid starts out sorted by sort_id ascending; gdv_Sorting changes these two
                // entries afterwards.
                ViewState["OrderDire"] = "asc";
                //数据绑定
    
                DataGridDataBind();
            }
		}


        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            if (Pager1.msg == "add")
            {
                string id = "";
                // With an empty id the editor opens for a new record; the inner ?id= rides inside
                // showModal's url value, and a single inner argument needs no '~' encoding.
                url = "../showModal.aspx?url=sys/model_edit.aspx?id=" + id;
            }
            else if (Pager1.msg == "del")
            {
                string id = SelectedIdField.Value;
                // A delete happens only when a row is selected, but the grid is rebound and the
                // selection cleared either way.
                if (id == "") ShowMessage("请选择一条记录!");
                else delrecord(id);
                DataGridDataBind();
                SelectedIdField.Value = "";
            }
            else if (Pager1.msg == "modify")
            {
                string id = SelectedIdField.Value;
                if (id == "")
                {
                    ShowMessage("请选择一条记录!");
                }
                else
                {
                    url = "../showModal.aspx?url=sys/model_edit.aspx?id=" + id;
                    SelectedIdField.Value = "";
                }
            }
            else
            {
                // Any other msg counts as paging: the pager's two drop-downs are stored in session
                // and the grid is rebound, so "20" and "3" show rows 41 to 60.
                rownum = Pager1.listRowNum.SelectedValue;
                currentPage = int.Parse(Pager1.ddl_page.SelectedValue);
                Pager1.PageSize = int.Parse(rownum);
                Pager1.CurrentPageIndex = currentPage;
                DataGridDataBind();
            }
        }

        private void delrecord(string str)
        {
            string safeId = str.Replace("'", "''");
            // The model and its field_define rows are removed in one begin...end batch, so both
            // deletes go through a single executesql call.
            sql = "begin delete from t_model where id='" + safeId + "';delete from field_define where model_type='" + safeId + "'; end;";

            try
            {
                con.executesql(sql);
                this.ShowMessage("删除成功!");
            }
            catch
            {
                this.ShowMessage("删除失败!");
            }
        }

 
		private void DataGridDataBind() 
        {
            string query_value;
            // FindByValue allows only a column listed in FilterDropDown, because the name goes
            // into the SQL unquoted; a field of model_name with the text ab adds " and model_name
            // like '%ab%'".
            if (txtvalue == "" || txtvalue == null || FilterDropDown.Items.FindByValue(FilterField) == null) query_value = "";
            else query_value = " and " + FilterField + " like '%" + txtvalue.Replace("'", "''") + "%'";
            sql = "select * from t_model where (1=1) " + query_value + " ";
            DataView dv = new DataView();
            try
            {
                dv = con.getdataview(sql, "a");
            }
            catch
            {
                this.ShowMessage("没有相关数据!");
                return;
            }

            // Sorting is done in memory on the DataView over all matching rows, before Pager1
            // splits them into pages.
            dv.Sort = (string)ViewState["SortOrder"] + " " + (string)ViewState["OrderDire"];
            Pager1.RecordCount = dv.Count;
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            Pager1.SetPageGridView(ModelGrid);
            ModelGrid.DataSource = dv;
            ModelGrid.DataKeyNames = new string[] { "id" };
            ModelGrid.DataBind();
 
		}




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
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btn_save;
        protected System.Web.UI.WebControls.GridView ModelGrid;
        protected System.Web.UI.HtmlControls.HtmlInputHidden SelectedIdField;
        protected System.Web.UI.HtmlControls.HtmlInputHidden SelectedExtraField;
        protected void btnSearch_Click(object sender, System.EventArgs e)
        {
             FilterField = FilterDropDown.SelectedValue;
             txtvalue = tb_value.Text;

             DataGridDataBind();
            
        }

        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //行序号

                int rowNumber = e.Row.RowIndex + 1 + (Pager1.CurrentPageIndex - 1) * Pager1.PageSize;
                // Cell 0 numbers rows across pages: page 3 with a page size of 10 and RowIndex 4
                // gives 4 + 1 + 20 = 25.
                e.Row.Cells[0].Text = rowNumber.ToString();
                string id_v = ModelGrid.DataKeys[e.Row.RowIndex].Value.ToString();
                e.Row.Attributes.Add("onclick", "OnRowClick('ModelGrid','SelectedIdField','" + id_v + "')");

                string str = "sys/model_edit.aspx";
                // Double-click calls the client Ondbclk script with the editor page, the row id
                // and a size of 450px by 250px.
                e.Row.Attributes.Add("ondblclick", "Ondbclk('" + str + "','" + id_v + "','450px','250px')");


                DataRowView drv = (DataRowView)e.Row.DataItem;
                string deptname = drv["dept_name"].ToString();
                // Column 4 shows dept_name cut to 20 characters.
                e.Row.Cells[4].Text = SubStr(deptname,20);

              }
        }

        public string SubStr(string sString, int nLeng)
        {
            // For example, "abcdefg" with nLeng 5 becomes "abcde..."; a null sString throws.
            if (sString.Length > nLeng)
            {
                return sString.Substring(0, nLeng) + "...";
            }
            return sString;
        }

        protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
        {
            //取出排序的字段
             string strSortExpression = e.SortExpression;

            //如果和上次的相同，则取反，否则按新字段排序
             if (this.ViewState["SortOrder"].ToString() == strSortExpression)
             {
                 // Clicking the same column again flips the direction by comparing with "Desc"
                 // exactly, so the initial "asc" becomes "Desc"; a new column keeps the current
                 // direction.
                 if (((string)ViewState["OrderDire"]) == "Desc")
                     this.ViewState["OrderDire"] = "ASC";
                 else
                     this.ViewState["OrderDire"] = "Desc";
             }
             else
                 this.ViewState["SortOrder"] = e.SortExpression;

            //设置列头的说明
         foreach (DataControlField dcf in ModelGrid.Columns)
         {
             // Arrows are removed from every header first, so only the sorted column ends up with
             // ▼ or ▲.
             dcf.HeaderText = dcf.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);

             if (dcf.SortExpression == e.SortExpression)
             {
                 if (this.ViewState["OrderDire"].ToString() == "Desc")
                     dcf.HeaderText = dcf.HeaderText + "▼";
                 else
                     dcf.HeaderText = dcf.HeaderText + "▲";
             }

         }
            //重绑数据
         DataGridDataBind();
        }

        public bool getvalue(object obj)
        {
            // Returns true only when the value's string form is exactly "1"; a null obj throws.
            if (obj.ToString() == "1")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        protected void btn_save_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < ModelGrid.Rows.Count; i++)
            {
               GridViewRow gdr= ModelGrid.Rows[i];
               // Quotes are removed rather than doubled from each row's inputs before they are
               // used in the SQL.
               string id = ((HiddenField)gdr.Cells[0].FindControl("hdid")).Value.Replace("'","");
                string model_name = ((TextBox)gdr.Cells[0].FindControl("tb_model_name")).Text.Replace("'", "");
               string sort = ((TextBox)gdr.Cells[0].FindControl("tb_sort_id")).Text.Replace("'","");
               string flag = ((CheckBox)gdr.Cells[0].FindControl("ck_if_valid")).Checked ? "1" : "0";

               int sortValue;
               int idValue;
               // One bad sort or id value stops the loop: earlier rows are already written, later
               // ones are not, and the grid is not rebound.
               if (!int.TryParse(sort, out sortValue) || !int.TryParse(id, out idValue))
               {
                   this.ShowMessage("输入错误...!");
                   return;
               }

               string updateSql = "update t_model set model_name='" + model_name + "',sort_id=" + sortValue + ",if_valid='" + flag + "' where id=" + idValue;
               try
               {
                   con.executesql(updateSql);
                   // The success message is shown once for each row updated.
                   this.ShowMessage("更新成功!");
               }
               catch
               {
                   this.ShowMessage("输入错误...!");
                   return;
               }
            }
            DataGridDataBind();

                   
        }
	}
}
