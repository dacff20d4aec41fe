/*
 * An empty page: Page_Load runs on each request but does no work of its own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace galdevio.aspx.gz
{
	/// <summary>
	/// query 的摘要说明。
	/// </summary>
	public class query : System.Web.UI.Page
	{
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
		}
	}
}
