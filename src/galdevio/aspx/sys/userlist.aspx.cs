/*
 * Lists people with their department names in a paged, sortable grid, optionally filtered by a
 * field chosen in a dropdown and a text fragment. The search handler stores both values in
 * ViewState, and BindData rebuilds the query from them, so paging and sorting postbacks keep the
 * filter. Sort column and direction also live in ViewState; they are set on first load and changed
 * by the sort handler. Clicking a row opens the rights page for that person in the right-hand
 * frame.
 */
using System;
using System.Web.UI.WebControls;
using galdevio;
using System.Data;

namespace galdevio.aspx.sys
{
	/// <summary>
	/// 人员数据列表显示 
	/// </summary>
	public class userlist : pagebase
	{
		/// <summary>
		/// 返回下拉列表值 
		/// </summary>
		/// 
		public string dropValue
		{
			// There is no null check here. It is read only by BindData when txtConVal is
			// non-empty, and both values are set together in btnSearch_Click1.
			get
			{
				return this.ViewState["dropValue"].ToString();
			}
			set
			{
				this.ViewState["dropValue"] = value;
			}
		}
		/// <summary>
		/// 文本框查询条件值 
		/// </summary>
		public string txtConVal
		{
		get
			{
				object o = ViewState["txtConVal"];
				return (o == null) ? "" : this.ViewState["txtConVal"].ToString();
			}
			set
			{
				this.ViewState["txtConVal"] =  value ;
			}
		}

		private string condition ="";
		private csqlcon con =new csqlcon();
		protected galdevio.modules.Pager Pager1;
	
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DropDownList dropListCondition;
		protected System.Web.UI.WebControls.TextBox txtCondition;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgrdUsers;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnItemIndex;
		protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;

		/// <summary>
		/// The pager handler is attached on every request, since event wiring is not kept between
		/// postbacks.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			//控制分页组件的功能
			Pager1.NavigationClick+=new System.EventHandler(Pager1_NavigationClick);
			Pager1.btn_add.Visible=false;
			Pager1.btn_del.Visible=false;
			Pager1.btn_modify.Visible=false;
			Pager1.listRowNum.Visible=false;
			Pager1.lb_num.Visible=false;
			Pager1.btn_Cancel.Visible=false;
			Pager1.btn_Save.Visible=false;
			Pager1.btnFirstPage.Visible=false;
			Pager1.btnLastPage.Visible=false;
			//默认情况下一页显示15行 
			Pager1.PageSize=15;
			if( !IsPostBack) 
			{
				this.ViewState["SortOrder"]="id";
				this.ViewState["OrderDire"]="asc ";
				BindData();
			}
		}

		//查询
		private void BindData()
		{
			//防止没有点查询按扭condition仍为空
			if ((txtConVal =="" || txtConVal == null  ))
			{
				condition=" ";
			}
			else if (dropListCondition.Items.FindByValue(dropValue) == null)
			{
				//查询字段只能是下拉列表中的字段
				condition=" ";
			}
			else
			{
				// The field name is accepted only if it is a dropdown value, and quotes in the
				// text are doubled; field F with text ab gives " and F like '%ab%'".
				condition = " and " + dropValue + " like '%" + txtConVal.Replace("'", "''") + "%'";
			}
			//person表，人员表；department，部门表
			string strSQL = "select p.id,p.per_id,p.per_name,d.dept_name from t_system_person p,t_system_department d where p.dept_id=d.id  " + condition;
			DataView dView = new DataView();
			try
			{
				dView = con.getdataview(strSQL, "a");
			}
			catch
			{
				// On a query failure the grid is not rebound on this request; the finally block
				// still closes the connection.
				ShowMessage("没有相关数据!");
				return;
			}
			finally
			{
				con.sqlcon.Close();
			}
			dView.Sort = (string)this.ViewState["SortOrder"] + " " + (string)this.ViewState["OrderDire"];
			// The pager receives the total row count of the filtered view before it is attached to
			// the grid.
			Pager1.RecordCount = dView.Count;
			//将控件绑定到分页组件
			Pager1.SetPageGrid(dgrdUsers);
			//绑定数据
			dgrdUsers.DataKeyField = "id";
			dgrdUsers.DataSource = dView;
			dgrdUsers.DataBind();
		}

		//当单机了页码时触发
		private void Pager1_NavigationClick(object sender, EventArgs e)
		{
			BindData();
		}
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
		}
		#endregion

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
		}

		protected void btnSearch_Click1(object sender, System.EventArgs e)
		{
			dropValue = dropListCondition.SelectedValue;
			txtConVal = txtCondition.Text;
			this.BindData();
		}

		protected void dgrdUsers_ItemDataBound1(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			if (e.Item.ItemType != ListItemType.Header && e.Item.ItemIndex >= 0)
			{
				// The first cell's text is passed as USERID, so the first grid column must hold
				// the value that userright.aspx looks up as per_id.
				e.Item.Attributes.Add("onclick", "OnTRClick('dgrdUsers','hdnItemIndex','',parent.frames.rightFrame,'userright.aspx?FromPage=frm_user_right.aspx&USERID=" + e.Item.Cells[0].Text + "')");
			}
		}

		protected void dgrdUsers_SortCommand(object source, System.Web.UI.WebControls.DataGridSortCommandEventArgs e)
		{
			string strSort = e.SortExpression;
			// Clicking the current sort column flips the direction between "Desc" and "ASC", while
			// a new column keeps the current direction. The initial "asc " is not "Desc", so the
			// first click on id gives "Desc".
			if (this.ViewState["SortOrder"].ToString() == strSort)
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
			foreach (System.Web.UI.WebControls.DataGridColumn dgc in dgrdUsers.Columns)
			{
				// Arrows are stripped from every header before the sorted column gets ▼ or ▲.
				dgc.HeaderText=dgc.HeaderText.Replace("▼",string.Empty).Replace("▲",string.Empty);
				if (dgc.SortExpression == e.SortExpression)
				{
					if (this.ViewState["OrderDire"].ToString() == "Desc")
					{
						dgc.HeaderText = dgc.HeaderText + "▼";
					}
					else
					{
						dgc.HeaderText = dgc.HeaderText + "▲";
					}
				}
			}
			BindData();
		}
	}
}
