/*
 * Shows the remaining days of a 60-day trial in lbl whenever per.Sn is empty or null, counting
 * whole days from per.Start to today's date.
 */
using System; using System.Collections; using System.ComponentModel; using System.Data; using System.Drawing; using System.Web; using System.Web.SessionState; using System.Web.UI; using System.Web.UI.WebControls; using System.Web.UI.HtmlControls; using galdevio.modules; namespace galdevio {

/// <summary>
/// bottom 的摘要说明。
/// </summary>
public   class   bottom:pagebase 
{
	protected System.Web.UI.WebControls.Label Label1;
	protected System.Web.UI.HtmlControls.HtmlForm Form1;
	protected System.Web.UI.WebControls.Label lbl;

	protected void Page_Load(object sender, System.EventArgs e)
	{
		if (per.Sn == ""||per.Sn==null)
		{
			System.DateTime StartDate ;
			// Convert.ToDateTime throws if per.Start cannot be read as a date.
			StartDate = Convert.ToDateTime(per.Start);
			System.DateTime EndDate = System.DateTime.Now.Date;
			System.TimeSpan span= EndDate - StartDate;
			int dayss = span.Days; 
			// Example: a start 10 days before today gives 60 - 10 = 50; after 65 days the shown
			// count is -5.
			lbl.Text="试用期还剩 " + Convert.ToString(60 - dayss) + " 天!";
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
}
}
