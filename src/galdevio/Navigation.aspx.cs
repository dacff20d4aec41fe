/*
 * Shows a caption built from the sTitle and sDetail query values on the first request, keeping
 * both in ViewState and in public fields.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace galdevio
{
	/// <summary>
	/// Navigation 的摘要说明。
	/// </summary>
	public class Navigation : System.Web.UI.Page
	{
		csqlcon con=new csqlcon();

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(!(this.Page.IsPostBack)&&Request.QueryString["sTitle"]!="")
			{
				// A missing sTitle is null, which still passes the != "" test, so this block also
				// runs when the key is absent.
				this.ViewState["strTitle"]=Request.QueryString["sTitle"];
				this.ViewState["strDetail"]=Request.QueryString["sDetail"];
				strTitle=Request.QueryString["sTitle"];
				strDetail=Request.QueryString["sDetail"];
				// With sTitle "Salary" and sDetail "Query", Label2 reads " Salary->Query"; a
				// missing sTitle gives an empty label, and a missing sDetail leaves only the
				// title.
				Label2.Text=(strTitle!=null)? " "+strTitle +((strDetail!=null)?"->"+strDetail:string.Empty):string.Empty;
				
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

		public string strTitle;
		public string strDetail;

		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
	}
}
