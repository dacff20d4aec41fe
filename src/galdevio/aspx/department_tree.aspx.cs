/*
 * Shows the departments as a tree in a picker window and hands the chosen one back to the window
 * that opened it. BuildTree loads the department table and recurses from parent_id 0, hanging each
 * row under its parent. A node click queues a selection event whose handler copies the node's text
 * and id into deptname and deptid. Button1 then writes script into msg that puts them into
 * window.returnValue and closes the window, while btn_cancel returns empty values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;

namespace galdevio.aspx
{
	/// <summary>
	/// department_tree 的摘要说明。
	/// </summary>
	public class department_tree : pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Button btn_cancel;

		private csqlcon con=new csqlcon();
		
		protected Microsoft.Web.UI.WebControls.TreeView tvDepart;
		public string msg="";
		public string deptid;
		public string deptname;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(!Page.IsPostBack)
			{
				tvDepart.Nodes.Clear();
				BuildTree(0,null);

			}
			// Set on every request, outside the first-load check, so clicking a node keeps queuing
			// the selection event with the clicked index.
			tvDepart.Attributes["onclick"]="javascript: if(this.clickedNodeIndex != null)this.queueEvent('onselectedindexchange', '' + ',' + this.clickedNodeIndex)" ;   //点击触发选择事件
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
			this.tvDepart.SelectedIndexChange += new Microsoft.Web.UI.WebControls.SelectEventHandler(this.tvDepart_SelectedIndexChange);

		}
		#endregion

		/// <summary>
		/// Each call reloads the table and keeps the rows whose parent_id equals intFather, ordered
		/// by sort_id. For example, a row with ID 3 and parent 0 becomes an expanded top-level
		/// node, and rows with parent_id 3 become its collapsed children. A loop in parent ids
		/// would recurse without end.
		/// </summary>
		private void BuildTree(int intFather,Microsoft.Web.UI.WebControls.TreeNode pNode)
		{  	
			string selectStr="parent_id = "+intFather.ToString();
			string sortStr="sort_id";
                
			string sql="select * from t_system_department" ;
			System.Data.DataSet ds=con.getdataset(sql);
			System.Data.DataRow[] foundRows;
			foundRows = ds.Tables[0].Select(selectStr, sortStr);
			foreach(System.Data.DataRow row in foundRows)
			{	
				Microsoft.Web.UI.WebControls.TreeNode newNode=new Microsoft.Web.UI.WebControls.TreeNode();
				newNode.Text=row["dept_Name"].ToString();
				newNode.NodeData=row["ID"].ToString();
				if (pNode ==null)//父级
				{
					this.tvDepart.Nodes.Add(newNode);
					newNode.Expanded=true;
				}
				else
				{
					pNode.Nodes.Add(newNode);
					newNode.Expanded=false;
				}

				BuildTree(int.Parse(row["ID"].ToString()),newNode);
			}
		}

		/// <summary>
		/// deptid and deptname are plain fields, so they hold a value only when this handler ran
		/// earlier in the same postback as the button click.
		/// </summary>
		private void tvDepart_SelectedIndexChange(object sender, Microsoft.Web.UI.WebControls.TreeViewSelectEventArgs e)
		{
			deptname=tvDepart.GetNodeFromIndex(tvDepart.SelectedNodeIndex).Text;
			deptid=tvDepart.GetNodeFromIndex(tvDepart.SelectedNodeIndex).NodeData;

		}

		protected void Button1_Click(object sender, System.EventArgs e)
		{
			msg="var ret = new Object();ret.ID='"+HttpUtility.JavaScriptStringEncode(deptid)+"';ret.Name='"+HttpUtility.JavaScriptStringEncode(deptname)+"'; window.returnValue =ret;window.close();";

		}

		protected void btn_cancel_Click(object sender, System.EventArgs e)
		{
			msg="var ret = new Object();ret.ID='';ret.Name=''; window.returnValue =ret;window.close();";
		}
	}
}
