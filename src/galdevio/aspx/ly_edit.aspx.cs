/*
 * Lets a user view one message from t_topic together with its author and enter or change the reply
 * date and text. The topic id comes from the request on first load and is kept in ViewState. That
 * id drives both showinfo, which fills the labels and reply fields, and the save handler, which
 * writes the reply back. Both paths pass the id through TopicKey before putting it into SQL.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace galdevio.aspx
{
	/// <summary>
	/// ly_edit 的摘要说明。
	/// </summary>
	public class ly_edit : pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button btn_save;
		protected System.Web.UI.WebControls.Button btn_close;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label lb_per_id;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label lb_per_name;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.Label lb_ly_date;
		protected System.Web.UI.WebControls.Label Label9;
		protected System.Web.UI.WebControls.Label lb_ly_content;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.HtmlControls.HtmlInputText tb_fk_date;
		protected System.Web.UI.WebControls.Label Label13;
		protected System.Web.UI.WebControls.TextBox tb_fk_content;

		csqlcon con=new csqlcon();

		public string sql;
		public string msg;
		/// <summary>
		/// Kept in ViewState so the id read on first load is still there when the save button posts
		/// back; it is empty when never set.
		/// </summary>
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
				string  sid=Request.Params["id"];
				id=sid;
				showinfo(sid);
			}
		}
		
		/// <summary>
		/// Reparses the id as a long and prints it back, so the SQL text receives the number in
		/// plain form; for example, 007 becomes 7. A value that is not a whole number in range
		/// throws FormatException or OverflowException.
		/// </summary>
		private static string TopicKey(string value)
		{
			return long.Parse(value).ToString();
		}

		public void showinfo(string sid)
		{
			sql ="select t.id,t.per_id,p.per_name,t.ly_date,t.ly_content,t.fk_date,t.fk_content from t_topic t,t_system_person p where t.per_id=p.per_id and t.id="+TopicKey(sid);
			SqlDataReader dr = con.getdatareader(sql); 
			if (dr.Read()) 
			{				
				lb_per_id.Text=dr["per_id"].ToString();
				lb_per_name.Text= dr["per_name"].ToString();
				lb_ly_date.Text = dr["ly_date"].ToString();
				lb_ly_content.Text = dr["ly_content"].ToString();
				// A NULL fk_date reads as DBNull, whose ToString is empty, so the box is prefilled
				// with the current time. Otherwise the stored value is cast to DateTime and shown
				// in the same yyyy-MM-dd HH:mm:ss form.
				tb_fk_date.Value =(((dr["fk_date"].ToString()!=null)&&(dr["fk_date"].ToString()!=""))?((DateTime)dr["fk_date"]).ToString("yyyy-MM-dd HH:mm:ss"):DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")); 
				tb_fk_content.Text = dr["fk_content"].ToString();	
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
			string fk_date=tb_fk_date.Value;
			// An empty date box falls back to the current time in the format showinfo uses.
			if(fk_date=="")fk_date=System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			// An empty reply ends the save with no message and nothing written.
			if(tb_fk_content.Text=="")return;
			try
			{
				// Single quotes are doubled so the text stays inside its SQL string literal. Any
				// exception here, including a non-numeric id rejected by TopicKey, is reported as
				// a save failure.
				sql="update t_topic set fk_date='"+fk_date.Replace("'","''")+"',fk_content='"+tb_fk_content.Text.Replace("'","''")+"' where id="+TopicKey(id);
				con.executesql(sql);
				msg="window.alert('保存成功!');window.close();";
			}
			catch
			{
				ShowMessage("保存失败!");
			}
		}
	}
}
