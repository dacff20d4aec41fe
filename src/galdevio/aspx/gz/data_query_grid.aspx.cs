/*
 * Shows the signed-in user's own salary rows from gz in a GridView with a Pager, newest year and
 * month first. Page_Load hides the Pager's add, modify and delete buttons and binds on the first
 * request only. A Pager navigation click saves the chosen page size and page number in Session,
 * then rebinds. DataGridDataBind loads every matching row, sets Pager1's count, size and index,
 * and gives the whole DataView to the grid. gdv_RowDataBound numbers each row across pages and
 * attaches a click script pointing at data_edit.aspx for that row's model type.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using galdevio.modules;

namespace galdevio.aspx.gz
{
	/// <summary>
	/// data_query_grid 工资查询：登录人员本人的工资记录
	/// </summary>
	public class data_query_grid : pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.GridView gdv;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd;
		protected galdevio.modules.Pager Pager1;

		private csqlcon con = new csqlcon();

		/// <summary>
		/// Page size as text in Session["page"], "10" when unset; every reader passes it to
		/// int.Parse, so a non-numeric stored value throws.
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
		/// 1-based page number in Session; the cast expects a boxed int to have been stored there.
		/// </summary>
		public int currentPage
		{
			get
			{
				object o = Session["CurrentPageIndex"];
				if (o == null) { return 1; }
				else { return (int)o; }
			}
			set { Session["CurrentPageIndex"] = value; }
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			Session["title"] = "工资信息";
			// Attached on every request, postbacks included, because event subscriptions are not
			// kept between requests; without it a navigation click would never reach
			// Pager1_NavigationClick.
			Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);
			Pager1.btn_add.Visible = false;
			Pager1.btn_modify.Visible = false;
			Pager1.btn_del.Visible = false;
			// Postbacks that are not navigation clicks show the grid from its view state instead
			// of querying again.
			if (!IsPostBack)
			{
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
			// Saved before rebinding because DataGridDataBind reads the size and page back through
			// rownum and currentPage.
			this.rownum = Pager1.listRowNum.SelectedValue;
			this.currentPage = int.Parse(Pager1.ddl_page.SelectedValue);
			Pager1.PageSize = int.Parse(rownum);
			Pager1.CurrentPageIndex = currentPage;
			DataGridDataBind();
		}

		/// <summary>
		/// 本人的工资记录，按年、月从新到旧
		/// </summary>
		private void DataGridDataBind()
		{
			// yue is cast so months compare as numbers (12 above 9). The left join keeps salary
			// rows that have no matching t_model row, with model_name null.
			SqlCommand cmd = new SqlCommand("select g.*,m.model_name from gz g left join t_model m on g.model_type=m.id where g.per_id=@per_id order by g.nian desc,cast(g.yue as int) desc,g.id desc", con.sqlcon);
			cmd.Parameters.AddWithValue("@per_id", per.Userid);
			DataSet ds = new DataSet();
			try
			{
				// Any failure shows the no-data message and leaves the grid unbound.
				new SqlDataAdapter(cmd).Fill(ds, "a");
			}
			catch
			{
				ShowMessage("没有相关数据!");
				return;
			}
			finally
			{
				con.sqlcon.Close();
			}
			DataView dv = ds.Tables["a"].DefaultView;

			Pager1.RecordCount = dv.Count;
			Pager1.PageSize = int.Parse(rownum);
			Pager1.CurrentPageIndex = currentPage;
			Pager1.SetPageGridView(gdv);
			gdv.DataSource = dv;
			// Set before DataBind so gdv_RowDataBound can read id and model_type from DataKeys.
			gdv.DataKeyNames = new string[] { "id", "model_type" };
			gdv.DataBind();
		}

		protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
				// Continues numbering across pages: row index 0 on page 3 with 10 rows per page
				// shows 21.
				int rowNumber = e.Row.RowIndex + 1 + (Pager1.CurrentPageIndex - 1) * Pager1.PageSize;
				e.Row.Cells[0].Text = rowNumber.ToString();

				string id = gdv.DataKeys[e.Row.RowIndex].Values["id"].ToString();
				string model = gdv.DataKeys[e.Row.RowIndex].Values["model_type"].ToString();
				string str = "data_edit.aspx?model=" + model;
				e.Row.Attributes.Add("onclick", "OnRowClick('gdv','hd','" + id + "');Ondbclk('" + str + "','" + id + "','700px','500px')");
			}
		}
	}
}
