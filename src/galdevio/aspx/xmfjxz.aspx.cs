/*
 * Sends a file from the upfile folder as a download, named by the file query parameter. Page_Load
 * runs because InitializeComponent attaches it to Load; it keeps only the name part of the
 * parameter, e.g. a/b/report.doc becomes report.doc, maps it under ../upfile/ and passes the full
 * path to FileDownload.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace galdevio.aspx
{	/// <summary>
	/// xmfjxz 的摘要说明；
	/// </summary>
	public class xmfjxz : System.Web.UI.Page
	{	
		private void Page_Load(object sender, System.EventArgs e)
		{
			string url = Request.QueryString["file"];
			string FullFilePath = this.Page.MapPath("../upfile/" + System.IO.Path.GetFileName(url));
			FileDownload(FullFilePath);
		}
		private void FileDownload(string FullFileName)
		{
			System.IO.FileInfo fi = new System.IO.FileInfo(FullFileName);
			Response.Clear();
			Response.ClearHeaders();
			Response.Buffer = false;
			Response.ContentType = "application/octet-stream";
			// The name is URL-encoded as UTF-8 so non-ASCII names survive in the header.
			Response.AppendHeader("Content-Disposition","attachment;filename=" + HttpUtility.UrlEncode(fi.Name,System.Text.Encoding.UTF8));
			Response.AppendHeader("Content-Length",fi.Length.ToString());
			Response.WriteFile(fi.FullName);
			Response.Flush();
			// Response.End stops the page here so nothing is written after the file.
			Response.End();	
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
