/*
 * Serves as the login page and also gates access on a licence or trial check. On first load it
 * reads the first row of t_system_info and keeps custom, sn and the decrypted num and start values
 * in ViewState; if the table is empty it stops the response. On login, btn_ok_Click either
 * verifies the stored sn against this server's MAC value or enforces a 60-day trial counted from
 * start, writing start on the first login. It then checks the user id and password against
 * t_system_person, records the attempt through log, loads the user's role codes into a perinfo
 * kept in Session["per"], and redirects by role and flag. Every query shares the csqlcon
 * connection, so each step opens it when needed and closes it afterwards.
 */
using System;
using Portal;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Management;

using System.Web.Security;
namespace galdevio
{
	/// <summary>
	/// _default 的摘要说明。
	/// </summary>
	public class _default : System.Web.UI.Page
	{
		/// <summary>
		/// Holds client script text such as an alert call, set on failed logins; it stays empty
		/// when the login succeeds.
		/// </summary>
		public string msg="";
		/// <summary>
		/// A single connection wrapper is shared by the login query, the role query and log, and
		/// each of them opens and closes con.sqlcon itself.
		/// </summary>
		csqlcon con=new csqlcon();
		/// <summary>
		/// Filled on a successful login and stored in Session["per"], the entry that
		/// pagebase.OnInit requires before any derived page will run.
		/// </summary>
		perinfo per=new perinfo();
		/// <summary>
		/// Decrypts num, start and sn and encrypts the trial start date, always with the same key
		/// string.
		/// </summary>
		DES des=new DES();

		protected System.Web.UI.HtmlControls.HtmlForm form1;
		/// <summary>
		/// These values are kept in ViewState so they survive postbacks without another read of
		/// t_system_info; each getter returns an empty string when nothing was stored.
		/// </summary>
		public string p_custom
		{
			get
			{ 
				object o=(this.ViewState["custom"]);
				return o==null?"":(string)o;
			}
			set
			{
				this.ViewState["custom"]=value;
			}

		}
		/// <summary>
		/// The stored registration number, still encrypted; a non-empty value makes btn_ok_Click
		/// call verify instead of checking the trial period.
		/// </summary>
		public string p_sn
		{
			get
			{ 
				object o=(this.ViewState["sn"]);
				return o==null?"":(string)o;
			}
			set
			{
				this.ViewState["sn"]=value;
			}

		}
		public string p_num
		{
			get
			{ 
				object o=(this.ViewState["num"]);
				return o==null?"":(string)o;
			}
			set
			{
				this.ViewState["num"]=value;
			}

		}
		/// <summary>
		/// The decrypted trial start date as text; empty means no login has happened under the
		/// trial yet, and btn_ok_Click then writes today's date.
		/// </summary>
		public string p_start
		{
			get
			{ 
				object o=(this.ViewState["start"]);
				return o==null?"":(string)o;
			}
			set
			{
				this.ViewState["start"]=value;
			}

		}
		
		protected System.Web.UI.WebControls.Label lb_title;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{

			// Only the first request reads the settings; postbacks reuse the ViewState copies.
			if (!IsPostBack)
			{
				string sql="select * from t_system_info ";
				DataTable dt=con.getdatatable(sql,"a");
				// Only the first row is used, so the table acts as a single settings row.
				if(dt.Rows.Count>0)
				{
					lb_sm.Text=dt.Rows[0]["content"].ToString();
					p_custom=dt.Rows[0]["custom"].ToString();
					p_sn=dt.Rows[0]["sn"].ToString();
					p_num=dt.Rows[0]["num"].ToString();
					p_num=des.DesDecrypt(p_num,"YOUR_KEY");
					p_start=dt.Rows[0]["start"].ToString();
					p_start=des.DesDecrypt(p_start,"YOUR_KEY");
				}
				else
				{
					// With no settings row the page writes the trial-expired text and Response.End
					// stops the request, so the login form is never rendered.
					Response.Write("试用到期!");
					Response.End();
				}
				tb_user.Text="";
				tb_password.Text="";

			
				
			
				
			}
			// Set on every request, postbacks included.
			Session["title"]="工资条查询系统";
		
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

		protected System.Web.UI.WebControls.Image Image1;
		protected System.Web.UI.WebControls.Image Image2;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.TextBox tb_user;
		protected System.Web.UI.WebControls.TextBox tb_password;
		protected Vincent.AutoAuthCode.AuthCode AuthCode1;
		protected System.Web.UI.WebControls.Button btn_ok;
		protected System.Web.UI.WebControls.Image Image3;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label lb_sm;
		protected System.Web.UI.WebControls.Label lb_copy;
		/// <summary>
		/// Writes the CPU ProcessorId, each disk drive's Model and the MAC address of every
		/// IP-enabled adapter straight into the response, one WMI query per class.
		/// </summary>
		protected void getinfo()
		{
			string st="";
			ManagementClass m1=new ManagementClass("Win32_Processor");//class name
			ManagementObjectCollection s1=m1.GetInstances();
			foreach(ManagementObject m in s1)
			{
				st=m.Properties["ProcessorId"].Value.ToString();
				Response.Write( "cpu序列号："+st.ToString());//Processor Serial Number
			}

			//HardDisk
			ManagementClass m2=new ManagementClass("Win32_DiskDrive");
			ManagementObjectCollection s2=m2.GetInstances();
			foreach(ManagementObject m in s2) 
			{
				string st2 = (string)m.Properties["Model"].Value;
				Response.Write("硬盘序列号："+st2.ToString());
			}
            
			//MAC
			ManagementClass mc=new ManagementClass("Win32_NetworkAdapterConfiguration");
			ManagementObjectCollection moc=mc.GetInstances();
			foreach(ManagementObject mo in moc) 
			{
				if((bool)mo["IPEnabled"]==true) 
					Response.Write (string.Format("MAC address\t{0}",mo["MacAddress"]));//Obtains the MAC address
				mo.Dispose();
			}
		}
		/// <summary>
		/// Returns the MacAddress of the first IP-enabled adapter WMI lists, with colons removed,
		/// so 00:1A:2B:3C:4D:5E becomes 001A2B3C4D5E; this is the value a registration number must
		/// decrypt to. With no IP-enabled adapter the result is an empty string.
		/// </summary>
		public string getmac()
		{
			string st="";
			
			ManagementClass mc=new ManagementClass("Win32_NetworkAdapterConfiguration");
			ManagementObjectCollection moc=mc.GetInstances();
			foreach(ManagementObject mo in moc) 
			{
				if((bool)mo["IPEnabled"]==true) 
				{
					st=mo["MacAddress"].ToString() ;
					mo.Dispose();
					break;
				}
				
			}
			mc.Dispose();
			moc.Dispose();
			st=st.Replace(":","");
			return st;

		}
		/// <summary>
		/// Lets the request go on only when sn decrypts to this server's getmac value; otherwise it
		/// writes the unauthorised-software text and ends the response.
		/// </summary>
		private void verify(string sn)
		{
			string mac=getmac();
			string sn1=sn;
			// A registration number that cannot be decrypted ends the request just like a
			// mismatch.
			try
			{
				sn1=des.DesDecrypt(sn1,"YOUR_KEY");
			}
			catch
			{
				sn1="";
				Response.Write("非授权软件!");
				Response.End();
			}
			// Only mac is trimmed, so surrounding whitespace in the decrypted value makes the
			// comparison fail.
			if(mac.Trim()!=sn1)
			{
				Response.Write("非授权软件!");
				Response.End();
			}
		}
	
	
		protected void btn_ok_Click(object sender, System.EventArgs e)
		{
			// A stored registration number replaces the trial check entirely; since verify ends
			// the request on a mismatch, the code below runs only for a matching machine or a
			// trial still in date.
			if(p_sn!="")
			{
				verify(p_sn);
			}
			else
			{
				string sql="";
				string start="";
				start=System.DateTime.Now.ToString("yyyy-MM-dd");
				start=des.DesEncrypt(start,"YOUR_KEY");
				// First login under the trial: store the encrypted date and keep the plain date in
				// p_start so this login's perinfo gets it.
				if(p_start=="")
				{
					// The update has no WHERE clause, so it sets start on every row of
					// t_system_info.
					sql="update t_system_info set start='"+start+"' ";
					con.executesql(sql);
					p_start=System.DateTime.Now.ToString("yyyy-MM-dd");

				}
				else
				{
					// An unparsable start date ends the request in the catch, so this default of
					// today does not reach the comparison.
					DateTime d1=System.DateTime.Now.Date;
					try
					{
						d1=Convert.ToDateTime(p_start);
					}
					catch
					{
						Response.Write("试用到期!");
						Response.End();
					}
					DateTime d2=System.DateTime.Now.Date;
					TimeSpan ts=d2-d1;
					int days=ts.Days;
					 
					// If start was 60 days ago, days is 60 and the login proceeds; at 61 days, or
					// when start lies in the future so days is negative, the request ends.
					if(days>60 || days<0)
					{
						Response.Write("试用到期!");
						Response.End();
					}
				 
					

				}
				  	
			}


			string username=tb_user.Text;
			// A username containing a single quote, or containing -- anywhere except at the very
			// start, returns silently, with no message and no log entry.
			if(username.IndexOf("'")>=0 || username.IndexOf("--") > 0 )
			{

				return;
			}
			// Only the password is trimmed; the username is used exactly as typed.
			string pwd=tb_password.Text.Trim();
			// Only the username is required; an empty password is still sent to the query.
			if(username=="")
			{
				msg="alert('请输入用户名!')";
				return ;

			}
			// Both values are passed as parameters, and a row matches only when per_id and the
			// stored pwd text both equal them.
			string sql1="select per_id,per_name,pwd,flag,dept_id,gl_dept_id from t_system_person where per_id=@per_id and pwd=@pwd" ;
			SqlCommand cmd1=new SqlCommand(sql1,con.sqlcon);
			cmd1.Parameters.AddWithValue("@per_id",username);
			cmd1.Parameters.AddWithValue("@pwd",pwd);
			// An earlier step may have closed the shared connection, so it is opened on demand.
			if(con.sqlcon.State!=ConnectionState.Open)
				con.sqlcon.Open();
			SqlDataReader dr1=cmd1.ExecuteReader();
			string flag="";
			try
			{
				// On a match, perinfo is filled, the sn and start values are copied into it, and
				// the reader and connection are closed before the authentication ticket is issued.
				if(dr1.Read())
				{
					per.Username=dr1["per_name"].ToString();
					per.Userid=username;
					per.Deptid=dr1["dept_id"].ToString();
					per.Managerdeptid=dr1["gl_dept_id"].ToString();
					flag=dr1["flag"].ToString();

					per.Sn=p_sn;
					per.Start=p_start;
					dr1.Close();
					con.sqlcon.Close();
					// Issues a forms-authentication ticket for username that is not kept across
					// browser sessions; log("1") then records the success.
					System.Web.Security.FormsAuthentication.RedirectFromLoginPage(username,false);
					log("1");
				}
				else
				{
					// A failed match is logged with "0" and reported through msg.
					dr1.Close();
					con.sqlcon.Close();
					log("0");
					msg="alert('用户名或密码输入错误，请重输入!')";
					return ;
				}
			}
			catch
			{
				// Any exception in the try block, including one thrown by log, ends the attempt
				// with a generic failure message.
				msg="alert('登录失败!')";
				return ;

			}
			finally
			{
				// Closes the reader and connection once more; both normal paths have already
				// closed them explicitly.
				dr1.Close();
				con.sqlcon.Close();
			}
			
			// Collects the info_code of every role linked to the user through t_system_baseinfo;
			// these codes become per.Rolelst, which pagebase.get_role_list later quotes into a
			// list.
			ArrayList al=new ArrayList();
			string sql2="select r.per_id,b.info_code  from t_system_role_user r,t_system_baseinfo b where r.role_id=b.id and r.per_id=@per_id";
			SqlCommand cmd2=new SqlCommand(sql2,con.sqlcon);
			cmd2.Parameters.AddWithValue("@per_id",username);
			if(con.sqlcon.State!=ConnectionState.Open)
				con.sqlcon.Open();
			SqlDataReader dr2=cmd2.ExecuteReader();
			try
			{
				while(dr2.Read())
				{
					al.Add(dr2["info_code"].ToString());
				}
				per.Rolelst=al;
				
			}
			catch
			{
				dr2.Close();
				con.sqlcon.Close();
				msg="alert('登录失败!')";
				return ;
			}
			dr2.Close();
			con.sqlcon.Close();
			// pagebase.OnInit reads this entry, so it has to be set before redirecting into the
			// other pages.
			Session["per"]=per;
			// Users with the "system" role code go to frame/main.aspx; other users with flag "1"
			// are sent to change their password first, and the rest go to frame/client.aspx.
			if(al.Contains("system"))
				this.Page.Response.Redirect("frame/main.aspx");
			else
			{
				if(flag=="1")
				{
					this.Page.Response.Redirect("aspx/gz/changepassword.aspx?flag=1");
				}
				else
					this.Page.Response.Redirect("frame/client.aspx");
			}

		   

		}
		/// <summary>
		/// Inserts one t_log row holding the typed username, the client address, the current time
		/// as yyyy-MM-dd HH:mm:ss text and s ("1" for success, "0" for failure); the connection is
		/// closed in finally, but an insert error still propagates to the caller.
		/// </summary>
		private void log(string s)
		{
			string ip=System.Web.HttpContext.Current.Request.UserHostAddress;
			string user=tb_user.Text;
			string date=System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
				   
			string sql="insert into t_log(per_id,ip,sj,if_ok) values(@per_id,@ip,@sj,@if_ok)";
			SqlCommand cmd=new SqlCommand(sql,con.sqlcon);
			cmd.Parameters.AddWithValue("@per_id",user);
			cmd.Parameters.AddWithValue("@ip",ip);
			cmd.Parameters.AddWithValue("@sj",date);
			cmd.Parameters.AddWithValue("@if_ok",s);
			try
			{
				if(con.sqlcon.State!=ConnectionState.Open)
					con.sqlcon.Open();
				cmd.ExecuteNonQuery();
			}
			finally
			{
				con.sqlcon.Close();
			}

		}
	}
}
