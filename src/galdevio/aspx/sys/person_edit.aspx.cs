/*
 * Adds a new person or edits an existing one in t_system_person. On first load it fills the
 * department list. It then either clears the form for a new record when no id is given, or loads
 * the row whose per_id matches that id. The id and the new-or-edit flag are kept in ViewState for
 * the save postback. Saving checks the required fields. For a new record it rejects a per_id that
 * already exists before inserting; otherwise it updates the row found by the id from first load.
 * Every text value goes into the SQL with its single quotes doubled.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace galdevio.aspx.sys
{
	/// <summary>
	/// person_edit 的摘要说明。
	/// </summary>
	public class person_edit : pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button bnt_Save;
		protected System.Web.UI.WebControls.Button bnt_Col;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox txtUserid;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.TextBox txtUserName;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.DropDownList ddl_dept;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox txttel;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.TextBox txtmobile;
		protected System.Web.UI.WebControls.Label lblpwd;
		protected System.Web.UI.WebControls.TextBox txtPwd;
		protected System.Web.UI.WebControls.Button btn_pwd;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.TextBox tb_dept;
		protected System.Web.UI.WebControls.Button btn_dept;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd_dept;

		csqlcon con=new csqlcon();
		public string sql;
		public string msg;
		public string id
		{
			get{
				object obj=this.ViewState["id"];
				if(obj==null)
					return("");
				else
					return((string)obj);
			}
			set{this.ViewState["id"]=value;}
		}
		/// <summary>
		/// ViewState flag that reads false when unset; it is true only after a first load that saw
		/// no id, and it picks the insert branch on save.
		/// </summary>
		public bool isnew
		{
			get{
				object obj=this.ViewState["isnew"];
				if(obj==null)
					return(false);
				else
					return((bool)obj);
			}
			set{this.ViewState["isnew"]=value;}
		}

		public string deptid
		{
			get{object obj=this.ViewState["deptid"];
				if(obj==null)
					return(string.Empty);
				else
					return((string)obj);}
			set{this.ViewState["deptid"]=value;}
		}

		public string deptname
		{
			get{object obj=this.ViewState["deptname"];
				if(obj==null)
					return(string.Empty);
				else
					return((string)obj);}
			set{this.ViewState["deptname"]=value;}
		}
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(!IsPostBack)
			{
				init_dept();
				string sid=Request.QueryString["id"];
				// Department passed in by the caller; for a new record it preselects the dropdown.
				deptid=Request.Params["deptid"];
				deptname=Request.Params["deptname"];
				txtUserid.Focus();
				if(sid=="" || sid==null)
				{
					id="0";
					isnew=true;
					txtUserid.Text="";
					txtUserName.Text="";
					txttel.Text="";
					txtmobile.Text="";
					txtPwd.Text="";
					ddl_dept.SelectedValue = deptid;
					
				}
				else
				{
					id=sid;
					isnew=false;
					showinfo();
				}

			}

		}

		private void init_dept()
		{
			string sql="select * from T_SYSTEM_DEPARTMENT order by ID";
			DataView dv=con.getdataview(sql,"a");
			ddl_dept.DataSource = dv;
			ddl_dept.DataTextField = "dept_name";
			ddl_dept.DataValueField = "id";
			ddl_dept.DataBind();
			// Inserted after DataBind so the placeholder, with value -1, is the first item; save
			// rejects -1 as no department chosen.
			ddl_dept.Items.Insert(0, new ListItem ("=选择部门=", "-1"));
		}

		public void showinfo()
		{
			sql ="select * from t_system_person where per_id='"+id.Replace("'","''")+"'";
			SqlDataReader dr = con.getdatareader(sql); 
			if (dr.Read()) 
			{				
				// The per_id box is locked when editing, because the update finds the row by the
				// id kept in ViewState rather than by this box.
				txtUserid.Enabled =false;
				txtUserid.Text=dr["per_id"].ToString();
				txtUserName.Text= dr["per_name"].ToString();
				// Written as the value attribute rather than Text, because a TextBox in Password
				// mode does not render its Text.
				txtPwd.Attributes.Add("value",dr["pwd"].ToString());
				ddl_dept.SelectedValue = dr["dept_id"].ToString();
				txtmobile.Text = dr["mobile"].ToString();
				txttel.Text = dr["tel"].ToString();	
				// The hidden field holds gl_dept_id and the text box holds gl_dept_name; save
				// writes both back from the same controls.
				hd_dept.Value = dr["gl_dept_id"].ToString();
				tb_dept.Text = dr["gl_dept_name"].ToString();
			}
			dr.Close();
			con.sqlcon.Close();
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

		protected void bnt_Save_Click(object sender, System.EventArgs e)
		{
			if(txtUserid.Text.Trim()=="")
			{
				ShowMessage("请输入员工编号!");
				return;
			}
			if(ddl_dept.SelectedValue=="-1")
			{
				ShowMessage("请输入部门!");
				return;
			}
			#region 保存
			if(isnew)
			{
				SqlDataReader dr;
				// Any existing row with the typed per_id stops the insert. The reader and the
				// connection are closed on both branches before the next command runs.
				dr = con.getdatareader("select per_id from t_system_person where per_id='"+ txtUserid.Text.Replace("'","''")+"'");
				if(dr.Read())
				{
					ShowMessage("用户工号已存在！");
					dr.Close();
					con.sqlcon.Close();
					return;
				}
				else{
					dr.Close();
					con.sqlcon.Close();
					sql="insert into t_system_person(per_id,per_name,pwd,dept_id,tel,mobile,gl_dept_id,gl_dept_name) values ('"+ txtUserid.Text.Replace("'","''")+"','"+txtUserName.Text.Replace("'","''")+"','"+txtPwd.Text.Trim().Replace("'","''")+"','"+ddl_dept.SelectedValue.Replace("'","''")+"','"+txttel.Text.Replace("'","''")+"','"+txtmobile.Text.Replace("'","''")+"','"+hd_dept.Value.Replace("'","''")+"','"+tb_dept.Text.Replace("'","''")+"')";
					try
					{
						con.executesql(sql);
						JavaScript_msg("alert('保存成功!');window.close();");
						isnew=false;
					}
					catch(Exception ex)
					{
						throw ex;
					}
				}

			}
			else
			{
				// Updates every column except per_id, matched on the id from ViewState.
				sql="Update t_system_person set per_name='"+txtUserName.Text.Replace("'","''")+"',pwd='"+txtPwd.Text.Trim().Replace("'","''")+"',dept_id='"+ddl_dept.SelectedValue.Replace("'","''")+"',tel='"+txttel.Text.Replace("'","''")+"',mobile='"+txtmobile.Text.Replace("'","''")+"',gl_dept_id='"+hd_dept.Value.Replace("'","''")+"',gl_dept_name='"+tb_dept.Text.Replace("'","''")+"' where per_id='"+id.Replace("'","''")+"'";
				try
				{
					con.executesql(sql);
					msg="window.alert('保存成功!');window.close();";
				}
				catch(Exception ex)
				{
					throw ex;
				}
			}
			#endregion

		}

		protected void btn_pwd_Click(object sender, System.EventArgs e)
		{
			// Switches the password box to plain text so the password is visible on the next
			// render.
			txtPwd.TextMode = TextBoxMode.SingleLine;
		}
	}
}
