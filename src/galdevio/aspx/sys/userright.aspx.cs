/*
 * Shows and edits one person's menu rights. The first load requires USERID in the query string,
 * shows the person's name, fills the application dropdown and binds the menu grid with that user's
 * if_modify and if_query value for each menu. Changing the dropdown or the page rebinds the grid.
 * Saving relies on hidden fields whose value "1" marks a change: hdnDgChanged for the grid as a
 * whole and hdnChanged for each row. Only the marked rows are written through the
 * proc_SYSTEM_USER_RIGHT_Update stored procedure.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using galdevio;


namespace galdevio.aspx.sys
{
	public class userright : pagebase
	{
		private csqlcon con=new csqlcon();
		protected galdevio.modules.Pager Pager1;
		
		/// <summary>
		/// 返回人员ID 
		/// </summary>
		public string USERID
		{
			get
			{
				object o = ViewState["USERID"];
				return (o == null) ? String.Empty : (string)o;
			}
			set
			{
				ViewState["USERID"] = value;
			}
		}

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lblUserName;
		protected System.Web.UI.WebControls.Label lblMenu;
		protected System.Web.UI.WebControls.DropDownList ddlApp;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnDgChanged;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.DataGrid dgrdRight;

		//修改时间  20080904

		/// <summary>
		/// 页面加载 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			//控制分页组件的功能	
			Pager1.NavigationClick+=new System.EventHandler(Pager1_NavigationClick);
			Pager1.btn_add.Visible=false;
			Pager1.btn_del.Visible=false;
			Pager1.btn_modify.Visible=false;
			if ( !Page.IsPostBack )
			{
				// 是否有求得人员
				if ( Page.Request.QueryString["USERID"] == null ) 
				{
					// Without a USERID the page writes a prompt and ends the response, skipping
					// all binding.
					Page.Response.Write("<font size=4><strong><center>请从左边列表选择人员</font>") ;

					Page.Response.End() ;
					return;
				}
				else
				{
					USERID= Page.Request.QueryString["USERID"];
					// The id is quoted with SqlText; the reader and the connection are closed
					// right after the single read.
					SqlDataReader dr=con.getdatareader("select per_name from t_system_person where per_id='" + SqlText(USERID) + "'");
					if(dr.Read())
					{ 
						lblUserName.Text = "当前人员： " + dr["per_name"].ToString();
					}
					dr.Close();
					con.sqlcon.Close();
				}
			
				//绑定下拉列表
				BindAppList();

				//绑定具体权限
				BindData(USERID, ddlApp.SelectedItem.Value);
			}
		}

		private void Pager1_NavigationClick(object sender, EventArgs e)
		{
			//当点击了分页按钮时绑定数据
			BindData(USERID, ddlApp.SelectedValue);
		}

		// SQL 字符串中的单引号转义
		private static string SqlText(string value)
		{
			// Doubles single quotes for SQL string literals; null is returned unchanged.
			return (value == null) ? value : value.Replace("'", "''");
		}

		/// <summary>
		/// 绑定下拉菜单 
		/// </summary>
		private void BindAppList()
		{
			DataSet ds=con.getdataset("select ID,MENU_NAME,farther_id from t_system_menu where farther_id=0 order by sort_id" );	
			ddlApp.DataSource =ds;
			ddlApp.DataTextField = "MENU_NAME";
			ddlApp.DataValueField = "ID";
			ddlApp.DataBind();
			// The "所有" item has value "0" and sits first, so it is the initial selection and first
			// load binds all menus.
			ddlApp.Items.Insert(0, new System.Web.UI.WebControls.ListItem("所有", "0"));
		}

		/// <summary>
		/// 绑定数据（权限菜单） 
		/// </summary>
		/// <param name="strUserKey"></param>
		/// <param name="App"></param>
		private void BindData(string strUserKey, string App)
		{
			// App "0" selects every menu whose farther_id is not 0, meaning all menus below the
			// top level. Any other value selects the children of that top-level menu. A
			// non-numeric App leaves appId at 0, which then lists the top-level menus. Each rights
			// column comes from a subquery and is NULL where the user has no row for that menu.
			string strSQL = "";
			strUserKey = SqlText(strUserKey);
			int appId;
			int.TryParse(App, out appId);
			
			if (App == "0")
			{
				strSQL = "select id,menu_name,(select if_modify from t_system_user_right where USER_ID='" + strUserKey + "' and menu_id=m.id) if_modify,(select if_query from t_system_user_right where USER_ID='" + strUserKey + "' and menu_id=m.id) if_query from t_system_menu m where farther_id  !=" + appId.ToString() + " order by id ";
			}
			else
			{
				strSQL = "select id,menu_name,(select IF_MODIFY from t_system_user_right where USER_ID='" + strUserKey + "' and menu_id=m.id) as IF_MODIFY,(select IF_QUERY from t_system_user_right where USER_ID='" + strUserKey + "' and menu_id=m.id) as IF_QUERY from t_system_menu m WHERE farther_id = " + appId.ToString() + " ORDER BY ID ";
			}
			DataSet ds = con.getdataset(strSQL);
			
			Pager1.RecordCount = ds.Tables[0].Rows.Count;
			//将控件绑定到分页组件
			Pager1.SetPageGrid(dgrdRight);
			
			dgrdRight.DataSource = ds ;
			dgrdRight.DataKeyField = "id";
			dgrdRight.DataBind();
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

		protected void ddlApp_SelectedIndexChanged(object sender, EventArgs e)
		{
			BindData(USERID, ddlApp.SelectedItem.Value);
			// Clearing the flag after rebinding means a save does nothing until the flag is set to
			// "1" again.
			hdnDgChanged.Value = string.Empty;
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			if (hdnDgChanged.Value == "1")
			{
				foreach (DataGridItem dgi in dgrdRight.Items)
				{
					if (dgi.ItemIndex >= 0)
					{
						// Each changed row is written with its own command. The connection is
						// opened and closed per row, and a message is shown for each row's
						// outcome.
						if (((HtmlInputHidden)(dgi.FindControl("hdnChanged"))).Value == "1")
						{
							SqlCommand cmd = new SqlCommand("proc_SYSTEM_USER_RIGHT_Update", con.sqlcon);
							cmd.CommandType = CommandType.StoredProcedure;
							cmd.Parameters.AddWithValue("@USER_ID", USERID);
							// MENU_ID comes from DataKeys, which BindData fills from the id
							// column.
							cmd.Parameters.AddWithValue("@MENU_ID", dgrdRight.DataKeys[dgi.ItemIndex].ToString());
							cmd.Parameters.AddWithValue("@IF_MODIFY",((CheckBox)(dgi.FindControl("chkIsModify"))).Checked ? 1 : 0);
							cmd.Parameters.AddWithValue("@IF_QUERY", ((CheckBox)(dgi.FindControl("chkIsQuery"))).Checked ? 1 : 0);
							try
							{
								con.sqlcon.Open();
								cmd.ExecuteNonQuery();
								ShowMessage("保存成功!");
							}
							catch(Exception er)
							{
								ShowMessage("保存失败!"+er.Message);
							}
							finally
							{
								con.sqlcon.Close();
							}
						}
					}
				}
				// The grid is rebound so it shows the stored values after the save.
				this.BindData(USERID, ddlApp.SelectedItem.Value);
			}


		}
	}
}
