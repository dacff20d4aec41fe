/*
 * Lists persons joined with their department names in a pageable, sortable grid, optionally
 * filtered by a LIKE match on the column chosen in ddl_tj. Page_Load, the pager's navigation
 * event, search and column sorting all end in DataGridDataBind, which rebuilds the query and
 * rebinds from scratch each time. Sort column and direction live in ViewState. Page size and page
 * number live in Session under the keys "page" and "CurrentPageIndex", the same keys the log page
 * uses, so paging settings carry between those pages in one session. The OK and close buttons hand
 * the choice back to the opener through client script.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using galdevio;

namespace galdevio.aspx
{
	public class select_mul_per : galdevio.pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lb;
		protected System.Web.UI.WebControls.Button btn_ok;
		protected System.Web.UI.WebControls.Button btn_close;
		protected System.Web.UI.WebControls.Label lblFactory;
		protected System.Web.UI.WebControls.DropDownList ddl_tj;
		protected System.Web.UI.WebControls.TextBox tb_value;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
		protected galdevio.modules.Pager Pager1;
		protected System.Web.UI.WebControls.GridView gv;	
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;
        public string msg = "";
        private csqlcon con = new csqlcon();
        /// <summary>
        /// Page size as text, read from Session with a default of "10"; DataGridDataBind passes it
        /// through int.Parse, so any stored value must be numeric.
        /// </summary>
        public string rownum
        {
            get
            {
                object o = Session["page"];
                if (o == null) { return "10"; }
                else { return (string)o; }
            }
            set { Session["page"] = value; }
        }
        /// <summary>
        /// Page number kept in Session, defaulting to 1 when nothing is stored yet.
        /// </summary>
        public int currentPage
        {
            get
            {
                object o = Session["CurrentPageIndex"];
                {
                    if (o == null)
                    { return 1; }
                    else
                    { return (int)o; }
                }
            }
            set { Session["CurrentPageIndex"] = value; }
        }


		protected void Page_Load(object sender, System.EventArgs e)
		{
			Pager1.btn_add.Visible =false;
			Pager1.btn_Cancel.Visible=false;
			Pager1.btn_del.Visible=false;	
			Pager1.btn_modify.Visible=false;	
            // Put user code to initialize the page here
            Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);
			if(!Page.IsPostBack)
			{
				// The initial sort is per_id descending; gv_Sorting later toggles or replaces
				// these two values.
				this.ViewState["SortOrder"]="per_id";
				this.ViewState["OrderDire"]="Desc";
				DataGridDataBind();
                btn_ok.Attributes.Add("onclick", "Win_OK()");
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

		private static string sqlstr(string s)
		{
			// Doubles each single quote so text stays inside a quoted SQL literal, e.g. O'Hara
			// becomes O''Hara; null passes through as null.
			return s==null ? null : s.Replace("'","''");
		}

        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            // Pager values are saved to Session first so later binds from sorting or searching
            // reuse the chosen size and page.
            this.rownum = Pager1.listRowNum.SelectedValue;
            this.currentPage = int.Parse(Pager1.ddl_page.SelectedValue);
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            DataGridDataBind();
        }
		private void DataGridDataBind()
		{

			string tjValue= ddl_tj.SelectedValue;
			string txtvalue=tb_value.Text;
			string swhere="";
			// An empty box means no filter; otherwise the dropdown's value is placed as a column
			// expression, e.g. value per_name with text ab gives " and per_name like '%ab%'".
			if (txtvalue=="" || txtvalue==null )
			{
				swhere="";
			}
			else
			{
				swhere=" and "+tjValue+" like '%"+sqlstr(txtvalue)+"%'";
			}

			string sql="select p.id,p.per_id,p.per_name,p.duty,p.dept_id,d.dept_name  from t_system_person p,t_system_department d where p.dept_id=d.id "+swhere+"";
			DataView dv=new DataView();
			try
			{
				dv=con.getdataview(sql,"a");

			}
			catch
			{
				// Any failure while loading, not only an empty result, shows the no-data message
				// and leaves the grid as it was last bound.
				ShowMessage("没有相关数据!");
				return;
			}
			// Sorting is done in memory on the DataView, e.g. "per_id Desc", so the SQL carries no
			// ORDER BY.
			dv.Sort=(string)ViewState["SortOrder"]+" "+(string)ViewState["OrderDire"];
			// Pager state is set before SetPageGridView so the grid is paged with the current
			// count, size and page.
			Pager1.RecordCount=dv.Count;
			Pager1.PageSize=int.Parse(rownum);
			Pager1.CurrentPageIndex=currentPage;
			Pager1.SetPageGridView(gv);
			gv.DataSource=dv;
			gv.DataKeyNames=new string[]{"id"};
			gv.DataBind();

		}



		protected void gv_Sorting(object sender, GridViewSortEventArgs e)
		{
            //获取用户当前点击排序标题 * [如: [SortOrder 点击[姓名]列，则SortOrder="姓名"]
            string nowSortOrder = e.SortExpression;
            // Clicking the current sort column flips the direction; a new column keeps the present
            // direction, e.g. from per_id Desc a click on per_name gives per_name Desc, and a
            // second click gives per_name ASC.
            if (this.ViewState["SortOrder"].ToString() == nowSortOrder)
            {
                if ((string)this.ViewState["OrderDire"] == "Desc") this.ViewState["OrderDire"] = "ASC";
                else this.ViewState["OrderDire"] = "Desc";
            }
            else
            {
                this.ViewState["SortOrder"] = e.SortExpression;
            }
            //遍历当前DataGrid列集合 
            foreach (DataControlField dc in gv.Columns)
            {
                //删除所有列头文字加的图标(即：状态为上升、下降时的文字背景) 
                dc.HeaderText = dc.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);

                //如果列的指令名等于当前DataGrid排序指令
                if (dc.SortExpression == e.SortExpression)
                {
                    // The arrow follows the direction just stored, ▼ for Desc and ▲ otherwise.
                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                        dc.HeaderText = dc.HeaderText + "▼";
                    else
                        dc.HeaderText = dc.HeaderText + "▲";
                }
            }
			DataGridDataBind();

		}

		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			DataGridDataBind();
		}

        protected void btn_close_Click(object sender, EventArgs e)
        {
            // Script text for an empty selection: it sets window.returnValue to an object with
            // empty ID and Name and closes the window, so the opener receives a cleared choice.
            msg = "var ret = new Object();ret.ID='';ret.Name=''; window.returnValue =ret;window.close();";
        }




	}
}
