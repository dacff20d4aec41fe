/*
 * Shows the login log in a pageable, sortable grid with row numbers and a per-row click script,
 * and redirects to an Excel export page. A filter column and text may arrive in the query string
 * as tj and value and are kept in ViewState; roles and the managed department are read once on
 * first load. First load, query, pager navigation and sorting all end in DataGridDataBind, which
 * queries, sorts in memory, pages and caches the result for the current user. Page size and page
 * number share the Session keys "page" and "CurrentPageIndex" with the person selection page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using galdevio;
using Microsoft.Win32;
using galdevio.modules;

namespace galdevio.aspx.sys
{
	public class log : galdevio.pagebase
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
		
        private csqlcon con = new csqlcon();
        public string msg;
        public string sql;
		public string url="";
		public string swhere="";
		public string Pagemsg="";
		public DataView dv;

		public string tj
		{
			get{return ViewState["tj"].ToString();}
			set{ViewState["tj"]=value;}
		}
		/// <summary>
		/// Filter text kept across postbacks, empty when unset; DataGridDataBind only tests it for
		/// emptiness and builds the clause from the live controls.
		/// </summary>
		public string txtvalue
		{
			get
			{
				object o=ViewState["txtvalue"];
				if(o==null) return "";
				return ViewState["txtvalue"].ToString();
			}
			set{ViewState["txtvalue"]=value;}
		}
        /// <summary>
        /// Page size as text in Session, default "10"; it goes through int.Parse when binding.
        /// </summary>
        public string rownum
        {
            get {
                object o= Session["page"];
                if (o == null) { return "10"; }
                else { return (string)o; }
            }
            set { Session["page"] = value; }
        }
        public int currentPage
        {
            get {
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
        public string sid ="";
        
		/// <summary>
		/// Role list text from get_role_list, set once on first load and searched for "system" when
		/// binding.
		/// </summary>
		public string rolelist
		{
			get
			{
				object obj=ViewState["rolelist"];
				if(obj==null)
					return "";
				return (string)obj;
			}
			set
			{
				ViewState["rolelist"]=value;
			}
		}
		public string managerdeptid
		{
			get
			{
				object obj=ViewState["managerdeptid"];
				if(obj==null)
					return "";
				return (string)obj;
			}
			set
			{
				ViewState["managerdeptid"]=value;
			}
		}
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Put user code to initialize the page here
			Pager1.NavigationClick +=new EventHandler(Pager1_NavigationClick);
			Pager1.btn_add.Visible=false;
			Pager1.btn_modify.Visible=false;
			Pager1.btn_del.Visible=false;	
			if(!IsPostBack)
			{
				tj=Request.Params["tj"];
				txtvalue=Request.Params["value"];
				rolelist = get_role_list();		
				managerdeptid=per.Managerdeptid;
				// A passed value fills the search box and selects the passed column, so the first
				// bind already filters.
				if (txtvalue!="" && txtvalue!=null )
				{
					tb_value.Text =txtvalue;//传过来的参数
					this.ddl_tj.SelectedValue =tj;
				}
				ViewState["SortOrder"]="id";
				ViewState["OrderDire"]="Desc";
				DataGridDataBind();
			}
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs  e)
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
			return s==null ? null : s.Replace("'","''");
		}

		private void Pager1_NavigationClick(object sender, EventArgs e)
		{
			this.rownum= Pager1.listRowNum.SelectedValue;
			this.currentPage=int.Parse(Pager1.ddl_page.SelectedValue);
			Pager1.PageSize=int.Parse(rownum);
			Pager1.CurrentPageIndex=currentPage;
			DataGridDataBind(); 
		}
		private void DataGridDataBind()
		{
			string swhere="";
			string sOrder="";
			// The stored txtvalue decides whether to filter, but the clause uses the current
			// dropdown and box, so after a query, paging or sorting rebuilds it from whatever the
			// controls now hold.
			if (txtvalue=="" || txtvalue==null )
			{
				swhere="";
			}
			else
			{
				swhere=" and "+ddl_tj.SelectedValue+" like '%"+sqlstr(tb_value.Text)+"%'";
			}
			// A role list with "system" after its first character sees all log rows; any other
			// list, including one that starts with "system", sees only rows with the current
			// user's per_id.
			if (this.rolelist.IndexOf("system")>0)/////////////系统管理员
			{
				// if_ok '1' shows as success and '0' as failure, with null for other values; "2>1"
				// is always true so the appended " and" clauses have a condition to follow.
				sql="select id,per_id,ip,sj,(case if_ok when '1' then  '成功' when '0' then '失败' end) as ifok from t_log where 2>1 "+swhere+"";
			}
			else{
				sql="select id,per_id,ip,sj,(case if_ok when '1' then  '成功' when '0' then '失败' end) as ifok from t_log where 2>1 and per_id='"+sqlstr(per.Userid)+"' "+swhere+"";
			}
			DataView dv=new DataView();
			try
			{
				dv=con.getdataview(sql,"a");
			}
			catch
			{
				ShowMessage("没有相关数据!");
				return;
			}

			// In-memory sort, initially "id Desc", from the state that gdv_Sorting keeps.
			sOrder =(string)ViewState["SortOrder"]+" "+(string)ViewState["OrderDire"];
			dv.Sort=sOrder;

			Pager1.RecordCount=dv.Count;
			Pager1.PageSize=int.Parse(rownum);
			Pager1.CurrentPageIndex=currentPage;
			Pager1.SetPageGridView(gdv);
			gdv.DataSource=dv;
			gdv.DataKeyNames=new string[]{"id"};
			gdv.DataBind();
			// The sorted view is cached under the user id with a 20-minute absolute expiry and no
			// sliding expiry; each bind replaces the entry.
			Context.Cache.Insert(per.Userid,dv,null,DateTime.Now.AddMinutes(20),TimeSpan.Zero); 
		}
        protected void bntQuery_Click(object sender, System.EventArgs e)
        {
				// Saving column and text in ViewState makes later paging and sorting keep
				// filtering.
				tj=ddl_tj.SelectedValue;
				txtvalue=tb_value.Text;

                DataGridDataBind();
        }

		protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
		{
			//获取用户当前点击排序标题[如: [SortOrder 点击[姓名]列,则SortOrder="姓名"]
			string nowSortOrder =e.SortExpression;
			// Same column toggles between Desc and ASC; another column keeps the current
			// direction.
			if(ViewState["SortOrder"].ToString()==nowSortOrder)
			{
				if((string)ViewState["OrderDire"] =="Desc")  ViewState["OrderDire"]="ASC";
				else ViewState["OrderDire"]="Desc";
			}
			else
			{
				ViewState["SortOrder"]=e.SortExpression;
			}
			//遍历当前DataGrid列集合
			foreach(DataControlField dc in gdv.Columns)
			{
				//删除所有列头文字加的图标(即:状态为上升、下降时的文字背景)
				dc.HeaderText = dc.HeaderText.Replace("▼",string.Empty).Replace("▲",string.Empty); 
				
				//如果列的指令名等于当前DataGrid排序指令
				if (dc.SortExpression == e.SortExpression)
				{
					if(ViewState["OrderDire"].ToString()=="Desc")
						dc.HeaderText = dc.HeaderText+"▼";
					else
						dc.HeaderText = dc.HeaderText+"▲";
				}
			}
			DataGridDataBind();
		}
		
		protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if(e.Row.RowType==DataControlRowType.DataRow )
			{
				// Numbers continue across pages: on page 3 with 10 rows a page, the first row gets
				// 0 + 1 + 2*10 = 21.
				int rowNumber=e.Row.RowIndex + 1 + (Pager1.CurrentPageIndex - 1) * Pager1.PageSize;
				e.Row.Cells[0].Text=rowNumber.ToString();

				string Id=gdv.DataKeys[e.Row.RowIndex].Value.ToString();
				// A row click passes the row's id key to the client functions together with the
				// grid and hd field names.
				e.Row.Attributes.Add("onclick", "chkSelected();OnRowClick('gdv','hd','"+Id+"')");
			}
		}

		protected void btn_out_Click(object sender, System.EventArgs e)
		{
			// Passing true ends this response right after the redirect.
			Response.Redirect("../ExpExcel.aspx?Tit=系统日志",true);
		}


		
	}
}
