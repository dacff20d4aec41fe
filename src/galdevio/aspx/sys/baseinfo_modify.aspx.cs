/*
 * Adds or edits one row of t_system_baseinfo, which holds a typed name with description, code,
 * sort id and valid flag. On first load the query string decides the mode: a missing or empty id
 * means a new record with id "0", otherwise that id is edited, and showinfo fills the form from
 * the database. The mode and id stay in ViewState across postbacks. bnt_Save_Click either inserts
 * after a duplicate check and then switches the page to edit mode on the new id, or updates the
 * row by id.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using galdevio;
using Vincent.AutoAuthCode;

namespace galdevio.aspx.sys
{
	public class baseinfo_modify : galdevio.pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button bnt_Save;
		protected System.Web.UI.WebControls.Button bnt_return;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.TextBox tb_info_type;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.TextBox tb_info_name;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox tb_info_desc;
		protected System.Web.UI.WebControls.Label lbl_info_code;
		protected System.Web.UI.WebControls.TextBox tb_info_code;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox tb_sort_id;
		protected System.Web.UI.WebControls.CheckBox ck_if_valid;
        protected System.Web.UI.WebControls.Button bnt_Col;
        public string msg;
        public string sql;
		/// <summary>
		/// True until a save or a query-string id says otherwise; a missing ViewState value counts
		/// as new.
		/// </summary>
		public bool isnew
		{
			get
			{
				object o=ViewState["isnew"];
				if(o==null)
				{return true;}
				return (bool)o;
			}
			set {ViewState["isnew"]=value;}
		}

		public string deptid
		{
			get {
				object o=ViewState["deptid"];
				if(o==null)
				{return string.Empty;}
				return (string)o;}
			set { ViewState["deptid"]=value;} 
		}
		/// <summary>
		/// Row id as text, empty until Page_Load sets it; sqlint turns it into a number before it
		/// reaches SQL.
		/// </summary>
		public string id
		{
			get{object o=ViewState["id"];
				   if(o==null)
				   {return string.Empty;}
				   return (string)o;	
			   }
			set{ViewState["id"]=value;}
		}
        private csqlcon con = new csqlcon();		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				if(Request.QueryString["id"]==null || Request.QueryString["id"]=="")
				{
					id = "0";
					isnew=true;
				}
				else
				{
					id= Request.QueryString["id"];
					isnew=false;
				}
				// A typeid parameter fixes the type for this form by filling and locking the type
				// box.
				if(Request.Params["typeid"]!=null && Request.Params["typeid"]!="")
				{
					tb_info_type.Text=Request.Params["typeid"];
					tb_info_type.Enabled=false;
				}
            	showinfo();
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

		/// <summary>
		/// Returns the integer text of s, or "0" when s is not an integer, e.g. "12" gives "12" and
		/// "abc" or null gives "0".
		/// </summary>
		private static string sqlint(string s)
		{
			int n;
			return int.TryParse(s, out n) ? n.ToString() : "0";
		}

		public void showinfo()
		{
			string sql="select * from t_system_baseinfo where id="+sqlint(id);
			SqlDataReader read=con.getdatareader(sql);
			// When no row matches, as with id "0" for a new record, the form stays as Page_Load
			// left it.
			if(read.Read())
			{
				// A loaded record's type is locked even without a typeid parameter.
				tb_info_type.Enabled = false;
				tb_info_type.Text=read["info_type"].ToString();
				tb_info_name.Text=read["info_name"].ToString();
                tb_info_desc.Text = read["info_desc"].ToString();
                tb_info_code.Text = read["info_code"].ToString();
				// Only the stored text "1" checks the box.
				ck_if_valid.Checked=(read["if_valid"].ToString()=="1"?true:false);
				tb_sort_id.Text=read["sort_id"].ToString();
			}
			read.Close();
			// Closing the connection matters because bnt_Save_Click later calls Open on this same
			// sqlcon, and SqlConnection.Open throws if the connection is already open.
			con.sqlcon.Close();
		}


		protected void bnt_Save_Click(object sender, System.EventArgs e)
		{
			string v_info_type = tb_info_type.Text.Trim();
			// Type and name are required after trimming; description, code and sort id are saved
			// as typed.
			if(v_info_type=="" || v_info_type==null)
			{
				ShowMessage("请输入信息类型!");
				return;
			}
			string v_info_name =tb_info_name.Text.Trim();
			if(v_info_name=="" || v_info_name==null)
			{
				ShowMessage("请输入信息值!");
				return;
			}
			string v_info_desc=tb_info_desc.Text;
			string v_info_code =tb_info_code.Text;
			string v_sort_id=tb_sort_id.Text;
			string v_if_valid =(ck_if_valid.Checked)?"1":"0";
			if (isnew)
			{

                // A new record is refused when the same name already exists under the same type;
                // both branches close the reader and the connection before going on.
                SqlDataReader sqlReader = con.getdatareader("select * from t_system_baseinfo where info_name='" + sqlstr(v_info_name) + "' and info_type='" + sqlstr(v_info_type) + "'");
                if (sqlReader.Read())
                {
                    ShowMessage("该名称已存在！");
                    sqlReader.Close();
                    con.sqlcon.Close(); 
                    return;
                }
                else {
                    sqlReader.Close();
                    con.sqlcon.Close();
                }
				// Every value, including sort_id, is written as a quoted string literal.
				sql="insert into t_system_baseinfo(info_type,info_name,info_desc,sort_id,info_code,if_valid) values ('"+sqlstr(v_info_type)+"','"+sqlstr(v_info_name)+"','"+sqlstr(v_info_desc)+"','"+sqlstr(v_sort_id)+"','"+sqlstr(v_info_code)+"','"+v_if_valid+"')";

				try
				{

					con.executesql(sql);
					ShowMessage("保存成功!");
					// Switching to edit mode here makes the next save on this page an update
					// instead of a second insert.
					this.isnew=false;
					// The largest id with this name and type is taken as the new row's id, which
					// the update branch then uses.
					SqlCommand cmd=new SqlCommand("select max(id) from t_system_baseinfo where info_name=@info_name and info_type=@info_type",con.sqlcon);
					cmd.Parameters.AddWithValue("@info_name",v_info_name);
					cmd.Parameters.AddWithValue("@info_type",v_info_type);
					// The command needs the connection open itself; it is closed again right
					// after.
					con.sqlcon.Open();
					this.id=cmd.ExecuteScalar().ToString();
					con.sqlcon.Close();
				}
				catch(Exception a)
				{
					ShowMessage("保存失败!"+a.Message);
				}		
			}
			else
			{
				// Edits the row identified by the stored id; name uniqueness is not checked on
				// this path.
				sql="update t_system_baseinfo set info_type='"+sqlstr(v_info_type)+"',info_name='"+sqlstr(v_info_name)+"',info_desc='"+sqlstr(v_info_desc)+"'," +
				"sort_id='"+sqlstr(v_sort_id)+"',info_code='"+sqlstr(v_info_code)+"'," +
				"if_valid='"+v_if_valid+"' where id="+sqlint(id);
				try
				{
					con.executesql(sql);
					ShowMessage("保存成功!");						
				}
				catch
				{
					ShowMessage("保存失败!");
				}				

			}
		}
	}
}
