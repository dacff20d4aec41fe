/*
 * Sends a grid of cached rows to the browser as a spreadsheet download. On the first request it
 * binds the DataView stored in the cache under the current user's id. Only when that bind succeeds
 * does it set the Excel content type and attachment header, so the rendered page itself becomes
 * the file.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace galdevio
{
	/// <summary>
	/// ExpExcel 的摘要说明。
	/// </summary>
	public class ExpExcel : pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lblTit;
		protected System.Web.UI.WebControls.DataGrid dg;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				lblTit.Text=Server.HtmlEncode(Request.Params["Tit"]);
				try
				{
					if(BindData()==0)
					{
						ShowMessage("数据不存在,请重新查询！");
					return;
					}
				}
				catch
				{
					ShowMessage("出现异常,确认是否操作正确或重新查询！");
					return;
				}
				// Set only after a successful bind; on the two message paths the page renders
				// normally instead of downloading.
				Response.ContentType = "application/vnd.ms-excel";
				Response.AddHeader("Content-Disposition", "attachment; filename=ExpExcel.xls"); 
			}
		}
		private int BindData()
		{
			if(Cache[per.Userid]!=null)
			{
				DataView dv=(DataView)Cache[per.Userid];
				dg.Visible=true;
				dg.DataSource=dv;
				dg.DataBind();
				return 1;
			}
			else
				return 0;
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
