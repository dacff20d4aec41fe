/*
 * A page with no server logic: Page_Load and InitializeComponent are empty, and the page only
 * exposes the public title text stitle.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace galdevio.frame
{
	/// <summary>
	/// client 的摘要说明。
	/// </summary>
	public class client : System.Web.UI.Page
	{
		public string stitle="工资条查询系统";

		protected void Page_Load(object sender, System.EventArgs e)
		{

		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    

		}
		#endregion
	}
}
