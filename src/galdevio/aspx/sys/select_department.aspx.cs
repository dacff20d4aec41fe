/*
 * Shows the department tree, with each node labelled by its name and its assigned pay template in
 * parentheses. Clicking a node opens gz_model.aspx for that single department. The check button
 * collects the checked node values into a list, and msg carries a script that loads gz_model.aspx
 * with flag=1 in the model frame.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace galdevio.aspx.sys
{
	public class select_department : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button btn_chk;
		protected System.Web.UI.WebControls.TreeView tvDept;
		public string url;

		public string sid = "";
		public string msg = "";
		private csqlcon con = new csqlcon();

		public string deptid
		{
			get
			{
				object o = ViewState["deptid"];
				return (o == null) ? "-1" : (string)o;
			}
			set
			{
				ViewState["deptid"] = value;
			}
		}


		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(!Page.IsPostBack)
			{
				tvDept.Nodes.Clear();
				BuildTree(0,null);
			}
		}

		/// <summary>
		/// Each call loads the whole department table, filters it in memory by parent_id, sorts by
		/// sort_id and then recurses with each row's ID, so starting from 0 builds the full tree.
		/// </summary>
		private void BuildTree(int intFather,System.Web.UI.WebControls.TreeNode pNode)
		{


			string crit = "parent_id = " + intFather.ToString();
			string sort ="sort_id";
			string sql = "select *,(select info_name from t_system_baseinfo where id=model_type) model from t_system_department" ;
			
			System.Data.DataSet ds = con.getdataset(sql);
			System.Data.DataRow[] rows = ds.Tables[0].Select(crit, sort);
			foreach (DataRow r in rows)
			{ 
				TreeNode tn = new TreeNode();
				tn.Text = r["dept_Name"].ToString()+"  ("+r["model"].ToString()+")";
				tn.Value = r["ID"].ToString();
				if (pNode==null)
				{
					tvDept.Nodes.Add(tn);
					tn.Expanded=true;
				}
				else
				{
					pNode.ChildNodes.Add(tn);
					tn.Expanded=true;
				}
				tn.NavigateUrl="gz_model.aspx?deptid="+r["ID"].ToString()+"&deptname="+HttpUtility.UrlEncode(r["dept_Name"].ToString());
				BuildTree(int.Parse(r["ID"].ToString()),tn);

			}


				
		}

		protected void btn_chk_Click(object sender, System.EventArgs e)
		{
			// The list starts with "-1", so checking nodes 3 and 5 yields "-1,3,5"; with none
			// checked it stays "-1".
			deptid="-1";
			//遍历CHECK节点
			System.Web.UI.WebControls.TreeNodeCollection nodes = tvDept.CheckedNodes;
			foreach (System.Web.UI.WebControls.TreeNode tnode in nodes)
			{
				deptid = deptid + "," + tnode.Value;
			}
			msg = "parent.frames.model.location= 'gz_model.aspx?deptid="+deptid + "&deptname=所选部门&flag=1'";
		}


	}
}
