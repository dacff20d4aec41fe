/*
 * Builds a tree of role types with a root node titled by BuildTree's name argument and one child
 * for each t_system_baseinfo row whose info_type is the role-type value, in sort_id order. The
 * type query-string value is kept in ViewState and used as the tree's Target. When type is "user",
 * each child links to roleusers.aspx with that row's id and name.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.Web.UI.WebControls;

namespace galdevio.aspx.sys
{
	/// <summary>
	///rolelist 的摘要说明。
	/// </summary>
	public class rolelist : System.Web.UI.Page
	{


		#region 窗体设计器生成的代码
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用于初始化页面的用户代码
			if(!this.Page.IsPostBack)
			{

				type=Request.Params["type"];
				
                this.tvMenu.Nodes.Clear();
                tvMenu.Target=type;
                // Called with a null parent, so the role rows become expanded children of the new
                // root.
                BuildTree("角色列表",null);
				
			}
		}

		#endregion
		#region 显示源
		/// <summary>
		/// With a non-null pNode, the rows are added to pNode beside tvNew, collapsed, instead of
		/// under tvNew.
		/// </summary>
		private void BuildTree(string name,TreeNode pNode)
		{
			string infoname,info_desc,infoid;
			TreeNode tvNew = new TreeNode();
		    
			tvNew.Text= name;
			tvNew.NodeData=name;
			if (pNode==null)
				this.tvMenu.Nodes.Add (tvNew);//添加根节点             
			else 
				pNode.Nodes.Add(tvNew);//在当前节点下添加一个新节点
			
				tvNew.Expanded=true;
				//Field1: id
                //Field2: info_name
                //Field3: info_desc
            
                string sql = "select id,info_name,info_desc from t_system_baseinfo where info_type='角色类型' order by sort_id";

                DataSet ds = con.getdataset(sql);
                DataRow[] rows = ds.Tables[0].Select();
                foreach (DataRow row in rows)
            {
					
					
				infoname=row["info_name"].ToString();
				info_desc=row["info_desc"].ToString();
				infoid=row["id"].ToString();
                TreeNode myNode = new TreeNode();   
                // Text is rendered as markup, so the description is JavaScript-encoded and then
                // attribute-encoded, and the name is HTML-encoded.
                myNode.Text = "<span onmouseover=\"javascript:title='" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(info_desc)) + "'\">" + HttpUtility.HtmlEncode(infoname) + "</span>";
				myNode.NodeData=infoname;
					if (pNode==null)
				{
					tvNew.Nodes.Add(myNode);
					myNode.Expanded=true;
				}
				else
				{
					pNode.Nodes.Add(myNode);
					myNode.Expanded=false;
				}
				if(type=="user")
				{
                    // Only the name is URL-encoded; the id is appended as read.
                    myNode.NavigateUrl = "roleusers.aspx?id=" + infoid + "&name=" + HttpUtility.UrlEncode(infoname);
				}
                
            }
		}//end buildtree
		#endregion		
		#region 私有变量
		public string sid="";
		
		public string id="";
		public string msg;
		public string url;
		public string sql="";
		private csqlcon con=new csqlcon();
		#endregion

		#region SessionContextValue类型的私有成员和公共属性
		protected HtmlForm Form1;
		protected Microsoft.Web.UI.WebControls.TreeView tvMenu;
		public string type
		{
			get
			{
				// Returns "" when unset, so the "user" test fails and no links are made.
				if(ViewState["type"]==null)
					return "";
				else
					return this.ViewState["type"].ToString();
			}
			set{ViewState["type"] = value;}
		}
		#endregion	
		
	}
}
