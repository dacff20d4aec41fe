/*
 * Lists, filters, sorts, pages and edits the t_system_baseinfo rows of one info_type, which comes
 * from the typeId query parameter. The filter and the type are kept in ViewState, while page size
 * and page number are kept in Session, so they carry over to other pages in the same session.
 * DataGridDataBind is the single place that builds the query and binds the grid, and every handler
 * updates state first and then calls it. The Pager raises one NavigationClick event for both its
 * toolbar buttons and its paging controls, and its msg field tells the handler which of them
 * fired.
 */
using System; using System.Web; using System.Web.UI.WebControls; using System.Data; using System.Data.OleDb; using System.Collections; using System.IO; using System.Configuration; using galdevio.modules; using System.Text; namespace galdevio.aspx.sys { 

public   class   baseinfo1:pagebase  
{
		csqlcon con=new csqlcon();
	public   string  url="";
	public   string  msg="";
	
	/// <summary>
	/// Holds the name of the column chosen for the text filter; it enters the SQL only if it
	/// matches one of ddl_tj's item values.
	/// </summary>
	public   string  tj
	{
		get
		{
			return this.ViewState["tj"].ToString();
		}
		set
		{
			this.ViewState["tj"]=value;
		}
	}
	public   string  txtvalue
	{
		get
		{
			// Returns an empty string when no filter text has been stored.
			object obj=this.ViewState["txtvalue"];
			if(obj==null) return ""; else return this.ViewState["txtvalue"].ToString();
		}
		set
		{
			this.ViewState["txtvalue"]=value;
		}
	}
	public string type_id
	{
		get
		{
			object o=this.ViewState["type_id"];
			if(o==null) return "";
			return (string)o;
		}
		set
		{
			this.ViewState["type_id"]=value;
		}
	}
	public string  sid
	{
		get
		{
			object o=this.ViewState["sid"];
			if(o==null) return string.Empty;
			return (string)o;
		}
		set
		{
			this.ViewState["sid"]=value;
		}
	}
	/// <summary>
	/// Stored as a string in Session and parsed wherever it is used; defaults to "10" rows per
	/// page.
	/// </summary>
	public string rownum
	{
		get
		{
			object o=this.Session["rownum"];
			if(o==null) return "10";
			return (string)o;
		}
		set
		{
			this.Session["rownum"]=value;
		}
	}
	/// <summary>
	/// A Session-held 1-based page number that defaults to 1; the Pager clamps it to its page count
	/// when it is assigned.
	/// </summary>
	public int currentPage
	{
		get
		{
			object o=this.Session["currentPage"];
			if(o==null) return 1;
			return (int)o;
		}
		set
		{
			this.Session["currentPage"]=value;
		}
	}
	public string sql;
	protected System.Web.UI.HtmlControls.HtmlForm Form2;
	protected System.Web.UI.WebControls.Label lblShowMsg;
	protected System.Web.UI.WebControls.DropDownList ddl_tj;
	protected System.Web.UI.WebControls.TextBox tb_value;
	protected System.Web.UI.WebControls.Button btnSearch;
	protected System.Web.UI.WebControls.Button btn_export;
	protected System.Web.UI.WebControls.Button btn_save;
	protected System.Web.UI.WebControls.GridView gdv;
	protected System.Web.UI.HtmlControls.HtmlInputHidden hd;
	protected System.Web.UI.HtmlControls.HtmlInputHidden hd1;
	protected System.Web.UI.WebControls.DropDownList DDLDEPT;
	protected System.Web.UI.WebControls.Label Label2;
	protected System.Web.UI.WebControls.DropDownList DDLSEX;
	protected System.Web.UI.WebControls.Label Label1;
	protected Pager Pager1;
	
	
	protected void Page_Load(object sender, System.EventArgs e)
	{
		// Subscribed on every request, postbacks included, because event handlers do not survive
		// between requests; without this, Pager clicks would not reach this page.
		this.Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);
		if(!this.Page.IsPostBack)
		{
			if(Request.Params["typeId"]!=null&&Request.Params["typeId"]!="")
			{
				this.type_id=Request.Params["typeId"];
				this.hd1.Value=this.type_id;
			}
			if(type_id=="")
				this.lblShowMsg.Text="";
			else
				this.lblShowMsg.Text=Server.HtmlEncode(type_id);
			// tj and value can come from the query string so that a search can be opened by link;
			// the controls are filled in only when a value was given.
			tj=Request.Params["tj"];
			txtvalue=Request.Params["value"];
			if(txtvalue!=""&&txtvalue!=null)
			{
				this.tb_value.Text=txtvalue;
				this.ddl_tj.SelectedValue=tj;
			}
			// The default sort is ascending by sort_id; gdv_Sorting changes these two entries.
			this.ViewState["SortOrder"] = "sort_id";
			this.ViewState["OrderDire"] = "asc";
			
			this.DataGridDataBind();
		}
	}
	private void Pager1_NavigationClick (object sender,EventArgs e)
	{
	
		// msg is set only by Pager's btn_Click, from the button's CommandArgument. Every other
		// Pager event leaves it empty, so those events fall through to the paging branch.
		if(Pager1.msg=="add")
		{
		
			string id="";
			// An empty id opens the edit page for a new record of the current type.
			url="../showModal.aspx?url=sys/baseinfo_modify.aspx?id="+id+"~typeid="+type_id;
		}
		else if(Pager1.msg=="del")
		{
			// hd holds the row key that gdv_RowDataBound hands to OnRowClick. It is cleared after
			// use, so the next action needs a fresh selection.
			string str= hd.Value;
			
			if(str=="")
				ShowMessage("请选择一条记录!");
			else
				delrecord(str);
			DataGridDataBind();
			this.hd.Value="";
		}
		else if(Pager1.msg=="modify")
		{
			string str= hd.Value;
			
			if(str=="")
			{
				ShowMessage("请选择一条记录!");
			}
			else
			{
				url="../showModal.aspx?url=sys/baseinfo_modify.aspx?id="+str;
				this.hd.Value="";
			}
		}
		else
		{
			// Copies the Pager's drop-down choices into Session and back into the Pager before
			// rebinding, so page size and page number survive later requests.
			rownum=Pager1.listRowNum.SelectedValue;
			currentPage=int.Parse(Pager1.ddl_page.SelectedValue);
			this.Pager1.PageSize=int.Parse(rownum);
			this.Pager1.CurrentPageIndex=currentPage;	
			this.DataGridDataBind();
		}
	}
	private void delrecord(string str)
	{
		try
		{
			con.executesql("delete from t_system_baseinfo where id='"+str.Replace("'","''")+"'");
			ShowMessage("删除成功!");
			// msg holds a script statement that points the parent frame named type at
			// info_type.aspx.
			msg="parent.frames.type.location='info_type.aspx'";
		}
		catch
		{
			ShowMessage("删除失败!");
		}
	}
	private void DataGridDataBind()
	{
		string where;
		
		// Example: tj info_name with txtvalue ab gives " and info_name like '%ab%'". An empty
		// value, or a tj that ddl_tj does not offer, adds no filter.
		if(txtvalue==""||txtvalue==null)
			where="";
		else if(this.ddl_tj.Items.FindByValue(tj)==null)
			where="";
		else
			where=" and "+tj+" like '%"+txtvalue.Replace("'","''")+"%'";
		sql="select * from t_system_baseinfo where info_type='"+type_id.Replace("'","''")+"' "+where+" ";
		
		DataView dv=new DataView();
		try
		{
			dv=con.getdataview(sql,"a");
		}
		catch
		{
			// A failed query shows a no-data message and leaves the grid with its previous
			// binding.
			ShowMessage("没有相关数据!");
			return;
		}
		// Produces, for example, "sort_id asc", which DataView.Sort applies in memory after the
		// query has run.
		string sortString = (string) this.ViewState["SortOrder"] + " "
				+ (string) this.ViewState["OrderDire"];
		dv.Sort=sortString;
		
		// RecordCount and PageSize are set before CurrentPageIndex because the index is clamped to
		// the page count they produce; for example, 25 records at 10 per page allow pages 1 to 3.
		Pager1.RecordCount = dv.Count;
		Pager1.PageSize=int.Parse(this.rownum);
		Pager1.CurrentPageIndex=currentPage;
		Pager1.SetPageGridView(gdv);
		gdv.DataSource=dv;
		// DataKeyNames makes each row's id available to gdv_RowDataBound through DataKeys.
		gdv.DataKeyNames=new string[]{"id"};
		gdv.DataBind();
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

	protected void btnSearch_Click(object sender, System.EventArgs e)
	{
		tj=this.ddl_tj.SelectedValue;
		txtvalue=this.tb_value.Text;
		this.DataGridDataBind();
	}
	protected void gdv_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
	{
		if(e.Row.RowType==DataControlRowType.DataRow)
		{
			// Numbers rows across pages: on page 3 with 10 rows per page, the first row shows
			// 0+1+2*10 = 21.
			int number=e.Row.RowIndex+1+(Pager1.CurrentPageIndex-1)*Pager1.PageSize;
			e.Row.Cells[0].Text=number.ToString();
		
			string pkid=this.gdv.DataKeys[e.Row.RowIndex].Value.ToString();
			// A single click passes the grid id, the hidden-field id hd and the key to OnRowClick;
			// a double click opens the edit page for that key at 450 by 250 pixels.
			e.Row.Attributes.Add("onclick","OnRowClick('gdv','hd','"+pkid+"')");
			string url="sys/baseinfo_modify.aspx";
			e.Row.Attributes.Add("ondblclick","Ondbclk('"+url+"','"+pkid+"','450px','250px')");
		}
	}
	#region 排序
	protected void gdv_Sorting(object sender, System.Web.UI.WebControls.GridViewSortEventArgs e) 
	{
		string sortColumn = e.SortExpression;
		// Clicking the sorted column again flips between Desc and ASC, while a newly clicked
		// column keeps the current direction.
		if(this.ViewState["SortOrder"].ToString()==sortColumn)
		{
			if((string) this.ViewState["OrderDire"]=="Desc")
				this.ViewState["OrderDire"] = "ASC";
			else
				this.ViewState["OrderDire"] = "Desc";
		}
		else
		{
			this.ViewState["SortOrder"] = e.SortExpression;
		}
		foreach (DataControlField dcf in gdv.Columns) 
		{   
			// Arrows are removed from every header first, so only the sorted column shows one.
			dcf.HeaderText=dcf.HeaderText.Replace("▼",string.Empty).Replace("▲",string.Empty);
			if(dcf.SortExpression==e.SortExpression)
			{
				if(this.ViewState["OrderDire"].ToString()=="Desc")
					dcf.HeaderText=dcf.HeaderText+"▼";
				else
					dcf.HeaderText=dcf.HeaderText+"▲";
			}
		}
		//获取当前页数据
		DataGridDataBind();

	}
	#endregion
	public bool getvalue(object obj)
	{
		// Returns true only when the value's text is "1", which is the form btn_save_Click uses
		// when it saves if_valid.
		string str=obj.ToString();
		if(str=="1")
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	protected void btn_save_Click(object sender, System.EventArgs e)
	{
		// Saves each grid row as its own UPDATE. When a later row fails, the rows before it stay
		// saved and the grid is not rebound.
		for(int i=0;i<this.gdv.Rows.Count;i++)
		{
			GridViewRow gvr=gdv.Rows[i];
			// Single quotes are removed from each field rather than doubled.
			string id=((HiddenField)gvr.Cells[0].FindControl("hdid")).Value.Replace("'","");
			string info_type=((TextBox)gvr.Cells[0].FindControl("tb_info_type")).Text.Replace("'","");
			string info_name=((TextBox)gvr.Cells[0].FindControl("tb_info_name")).Text.Replace("'","");
			string info_desc=((TextBox)gvr.Cells[0].FindControl("tb_info_desc")).Text.Replace("'","");
			string info_code=((TextBox)gvr.Cells[0].FindControl("tb_info_code")).Text.Replace("'","");
			string sort_id=((TextBox)gvr.Cells[0].FindControl("tb_sort_id")).Text.Replace("'","");
			string if_valid=((CheckBox)gvr.Cells[0].FindControl("ck_if_valid")).Checked?"1":"0";

			int number;
			// number is only a parse target; sort_id and id must both be integers because they go
			// into the SQL unquoted.
			if(!int.TryParse(sort_id,out number)||!int.TryParse(id,out number))
			{
				ShowMessage("输入错误...!");
				return;
			}

			string sql="update t_system_baseinfo set info_type='"+info_type+"',info_name='"+info_name+"',";
			sql+="info_desc='"+info_desc+"',info_code='"+info_code+"',sort_id="+sort_id+",if_valid='"+if_valid+"' where id="+id;

			try
			{
				con.executesql(sql);
				// The success message is raised once for every row that is saved.
				ShowMessage("更新成功!");
			}
			catch
			{
				ShowMessage("输入错误...!");
				return;
			}
		}
		DataGridDataBind();
	}
}
}
