/*
 * Manages which persons belong to one role, whose numeric id and name come from the request on
 * first load. gv_groupuser lists the role's members and gv_otheruser lists everyone else, each
 * with its own Pager. Add and delete write t_system_role_user and then rebind both grids, so
 * people move from one list to the other. The search filter (dropValue, txtConVal) and the sort
 * column and direction live in ViewState shared by both grids, and page size and page number live
 * in Session. As a result, a change made for one grid also applies the next time the other grid is
 * bound.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;
using galdevio;
namespace galdevio.aspx.sys
{
	/// <summary>
	/// roleusers 的摘要说明。
	/// </summary>
	public class roleusers : pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label lblGroupName;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnRecentKey;
		protected System.Web.UI.WebControls.DropDownList dropListChosen;
		protected System.Web.UI.WebControls.TextBox txtChosen;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.GridView gv_groupuser;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnOtherKey;
		protected System.Web.UI.WebControls.DropDownList dropListChoosing;
		protected System.Web.UI.WebControls.TextBox txtChoosing;
		protected System.Web.UI.WebControls.Button btnQuery;
		protected System.Web.UI.WebControls.Button btnAdd;
		protected System.Web.UI.WebControls.GridView gv_otheruser;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;
		protected galdevio.modules.Pager Pager2;
		protected galdevio.modules.Pager Pager1;
		/// <summary>
		/// Defaults to -1 when unset; a missing id parameter stores null, which reads back as -1
		/// and is rejected in Page_Load.
		/// </summary>
		public string id
		{
			get{
				object obj=this.ViewState["id"];
				if(obj==null)
					return("-1");
				else
					return((string)obj);
			}
			set{this.ViewState["id"]=value;}
		}
		public string name
		{
			get{
				object obj=this.ViewState["name"];
				if(obj==null)
					return("");
				else
					return((string)obj);
			}
			set{this.ViewState["name"]=value;}
		}
		public string dropValue
		{
			get{
				object obj=this.ViewState["dropValue"];
				if(obj==null)
					return("");
				else
					return((string)obj);
			}
			set{this.ViewState["dropValue"]=value;}
		}
		public string txtConVal
		{
			get{
				object obj=this.ViewState["txtConVal"];
				if(obj==null)
					return("");
				else
					return((string)obj);
			}
			set{this.ViewState["txtConVal"]=value;}
		}
		/// <summary>
		/// Kept in Session as a string, default 5, so one page size serves both pagers for the rest
		/// of the session.
		/// </summary>
		public string rownum
		{
			get{
				object obj=Session["rownum"];
				if(obj==null)
					return("5");
				else
					return((string)obj);
			}
			set{Session["rownum"]=value;}
		}
		/// <summary>
		/// Also kept in Session; one page number serves both grids, default 1.
		/// </summary>
		public int currentPage
		{
			get{
				object obj=Session["currentPage"];
				if(obj==null)
					return(1);
				else
					return((int)obj);
			}
			set{Session["currentPage"]=value;}
		}
		private string condition="";
		private csqlcon con=new csqlcon();

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Handlers are attached on every request, because event wiring is not kept between
			// requests and pager navigation arrives as a postback.
			Pager1.NavigationClick+=new EventHandler(Pager1_NavigationClick);
			Pager2.NavigationClick+=new EventHandler(Pager2_NavigationClick);
			Pager1.btn_add.Visible=false;
			Pager1.btn_del.Visible=false;
			Pager1.btn_modify.Visible=false;
			Pager1.lb_num.Visible=false;
			Pager2.btn_add.Visible=false;
			Pager2.btn_del.Visible=false;
			Pager2.btn_modify.Visible=false;
			Pager2.lb_num.Visible=false;
			if(!IsPostBack)
			{
				id=Request.Params["id"];
				name=Request.Params["name"];
				long roleKey;
				// Anything other than a whole number ends the response with a prompt to choose a
				// role, so RoleKey can later parse id without failing.
				if(id=="-1" || !long.TryParse(id,out roleKey))
				{
					Response.Write("<font size=2 Font-Bold=True><strong><center>请从左边列表选择角色</font>");
					Response.End();
					return;
				}
				// Both grids start sorted by id descending, so DataView.Sort becomes id Desc.
				ViewState["SortOrder"]="id";  //设置初始排序字段
				ViewState["OrderDire"] = "Desc"; //设置初始排序方向
				this.lblGroupName.Text=Server.HtmlEncode(name);
				BindData1();
				BindData2();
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

		private void Pager1_NavigationClick(Object sender, EventArgs e) 
		{
			// Copies the pager's chosen page size and page into Session, then rebinds only the
			// member grid.
			rownum=Pager1.listRowNum.SelectedValue ;
			currentPage=int.Parse(Pager1.ddl_page.SelectedValue);
			Pager1.PageSize=int.Parse(rownum);
			Pager1.CurrentPageIndex=currentPage;
			BindData1();
		}
		private void Pager2_NavigationClick(Object sender, EventArgs e) 
		{
			rownum=Pager2.listRowNum.SelectedValue ;
			currentPage=int.Parse(Pager2.ddl_page.SelectedValue);	
			Pager2.PageSize=int.Parse(rownum);
			Pager2.CurrentPageIndex=currentPage;
			BindData2();
		}

		private string RoleKey()
		{
			return long.Parse(id).ToString();
		}

		/// <summary>
		/// Trims the value and strips one pair of surrounding quotes, undoing doubled quotes
		/// inside, then quotes it again with its quotes doubled. For example, 'a''b' becomes a'b
		/// and returns 'a''b'; 1001 returns '1001'; a lone ' is too short to strip and returns
		/// ''''.
		/// </summary>
		private static string PersonKey(string value)
		{
			string item=value.Trim();
			if(item.Length>=2 && item.StartsWith("'") && item.EndsWith("'"))
				item=item.Substring(1,item.Length-2).Replace("''","'");
			return "'"+item.Replace("'","''")+"'";
		}

		/// <summary>
		/// Splits on commas and quotes each part, so A,'B' becomes 'A','B'; an empty segment
		/// becomes ''.
		/// </summary>
		private static string PersonKeyList(string value)
		{
			string[] items=value.Split(',');
			for(int i=0;i<items.Length;i++)
				items[i]=PersonKey(items[i]);
			return string.Join(",",items);
		}

		/// <summary>
		/// dropValue goes into the SQL as a bare column name, so only values offered by one of the
		/// two dropdowns are accepted.
		/// </summary>
		private bool IsSearchColumn(string column)
		{
			return dropListChosen.Items.FindByValue(column)!=null || dropListChoosing.Items.FindByValue(column)!=null;
		}

		private void BindData1()
		{
			string sql;
			// With a filter such as the text li on column X, the condition is and X like '%li%'.
			// An empty text or an unlisted column drops the filter.
			if(txtConVal=="" || txtConVal==null || !IsSearchColumn(dropValue))
				condition="";
			else
				condition=" and "+dropValue+" like '%"+txtConVal.Replace("'","''")+"%'";
			sql="select p.id,p.per_id,p.per_name,p.dept_id,p.duty,d.dept_name  from t_system_person p,t_system_department d where p.dept_id=d.id and p.per_id in (select per_id from t_system_role_user where role_id="+
				RoleKey()+") "+condition;
			DataView dv=new DataView();
			try
			{
				// A query failure shows a message and returns without binding the grid.
				dv=con.getdataview(sql,"a");
			} 
			catch
			{
				ShowMessage("没有相关数据!");
				return;
			}
			string SortExp= (string)this.ViewState["SortOrder"]+" "+  (string)this.ViewState["OrderDire"]; 
			dv.Sort= SortExp; 		
			
			// The pager gets the total row count plus the Session page size and page number before
			// it is tied to the grid.
			Pager1.RecordCount = dv.Count;
			Pager1.PageSize=int.Parse(rownum);
			Pager1.CurrentPageIndex=currentPage;
			Pager1.SetPageGridView(this.gv_groupuser);
			
			gv_groupuser.DataSource=dv;
			gv_groupuser.DataKeyNames=new string[]{"id"};
			gv_groupuser.DataBind();
		}

		private void BindData2()
		{
			string sql;
			if(txtConVal=="" || txtConVal==null || !IsSearchColumn(dropValue))
				condition="";
			else
				condition=" and "+dropValue+" like '%"+txtConVal.Replace("'","''")+"%'";
			// Same as BindData1 but with not in, so it lists persons outside the role, using the
			// same shared filter and sort.
			sql="select p.id,p.per_id,p.per_name,p.dept_id,p.duty,d.dept_name  from t_system_person p,t_system_department d where p.dept_id=d.id and p.per_id not in (select per_id from t_system_role_user where role_id="+
				RoleKey()+") "+condition;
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
			string SortExp= (string)this.ViewState["SortOrder"]+" "+  (string)this.ViewState["OrderDire"]; 
			dv.Sort= SortExp; 		
			
			Pager2.RecordCount = dv.Count;
			Pager2.PageSize=int.Parse(rownum);
			Pager2.CurrentPageIndex=currentPage;
			Pager2.SetPageGridView(this.gv_otheruser);
			
			gv_otheruser.DataSource=dv;
			gv_otheruser.DataKeyNames=new string[]{"id"};
			gv_otheruser.DataBind();
		}

		protected void btnDelete_Click(object sender, System.EventArgs e)
		{
			string delsql=" ";
			string checkValue=hdnRecentKey.Value;

			if(checkValue=="")
			{
				ShowMessage("请选择人员!");
				return;
			}
			// hdnRecentKey holds the chosen per_ids joined by commas; PersonKeyList turns them
			// into the quoted in list.
			delsql="delete from t_system_role_user where role_id="+RoleKey()+" and per_id in ("+PersonKeyList(checkValue)+") ";
			try
			{
				con.executesql(delsql);
				ShowMessage("删除成功!");
			}
			catch
			{
				ShowMessage("删除失败!");
			}
			finally
			{
				con.sqlcon.Close();
			}
			// Both grids are rebound whether or not the delete succeeded.
			BindData1();
			BindData2();
		}

		protected void btnAdd_Click(object sender, System.EventArgs e)
		{
			string addsql="begin ";
			string checkValue=tbhSelectID.Value;
			// Builds one begin ... end batch with one insert per selected id, sent as a single
			// command. For example, role 5 with A,B gives insert values(5,'A') followed by insert
			// values(5,'B').
			string[] array=checkValue.Split(',');
			if(checkValue=="")
			{
				ShowMessage("请选择人员!");
				return;
			}
			string roleKey=RoleKey();
			for(int i=0;i<array.Length;i++)
			{
				addsql=addsql+" insert into t_system_role_user(role_id,per_id) values("+roleKey+","+PersonKey(array[i])+") ";
			}
			try
			{
				con.executesql(addsql+" end ");
				ShowMessage("操作成功!");
			}
			catch
			{
				ShowMessage("操作失败!");
				// On failure the grids are not rebound.
				return;
			}
			BindData1();
			BindData2();
		}

		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			dropValue=dropListChosen.SelectedValue;
			txtConVal=txtChosen.Text;
			BindData1();
		}

		protected void btnQuery_Click(object sender, System.EventArgs e)
		{

			dropValue=dropListChoosing.SelectedValue;
			txtConVal=txtChoosing.Text;
			BindData2();
		}

		protected void gv_groupuser_Sorting(object sender, GridViewSortEventArgs e)
		{
			string newSortOrder=e.SortExpression;
			// Clicking the current sort column flips between Desc and ASC; clicking another column
			// makes it the sort column and keeps the current direction.
			if(this.ViewState["SortOrder"].ToString()==newSortOrder)
			{
				if((string)this.ViewState["OrderDire"] == "Desc") 
					this.ViewState["OrderDire"] ="ASC"; 
				else
					this.ViewState["OrderDire"] = "Desc"; 
			}
			else
			{
				this.ViewState["SortOrder"]=e.SortExpression;
			}
			// Removes any arrow from every header, then marks the sorted column with ▼ for
			// descending or ▲ for ascending.
			foreach (DataControlField column in this.gv_groupuser.Columns)
			{  
				column.HeaderText = column.HeaderText.Replace("▼",string.Empty).Replace("▲",string.Empty); //在标题增加指示符   
				if (column.SortExpression == e.SortExpression)  
				{  
					if (this.ViewState["OrderDire"].ToString() == "Desc")   
						column.HeaderText = column.HeaderText + "▼";   
					else   
						column.HeaderText = column.HeaderText + "▲";  
				}
			}
			BindData1();
		}

		protected void gv_otheruser_Sorting(object sender, GridViewSortEventArgs e)
		{
			// Same toggle as the member grid, applied to the shared sort state, so the next bind
			// of either grid uses it.
			string newSortOrder=e.SortExpression;
			if(this.ViewState["SortOrder"].ToString()==newSortOrder)
			{
				if((string)this.ViewState["OrderDire"] == "Desc") 
					this.ViewState["OrderDire"] ="ASC"; 
				else
					this.ViewState["OrderDire"] = "Desc"; 
			}
			else
			{
				this.ViewState["SortOrder"]=e.SortExpression;
			}
			foreach (DataControlField column in this.gv_otheruser.Columns)
			{  
				column.HeaderText = column.HeaderText.Replace("▼",string.Empty).Replace("▲",string.Empty); //在标题增加指示符   
				if (column.SortExpression == e.SortExpression)  
				{  
					if (this.ViewState["OrderDire"].ToString() == "Desc")   
						column.HeaderText = column.HeaderText + "▼";   
					else   
						column.HeaderText = column.HeaderText + "▲";  
				}
			}
			BindData2();
		}
	}
}
