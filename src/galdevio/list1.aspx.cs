/*
 * Builds the navigation tree for the logged-in user from t_system_menu. On first load it sets the
 * greeting fields and loads roles; getmenu then collects into menuId the menu ids that the user's
 * roles and the user may query, and BuildTree adds nodes recursively, filtering child menus by
 * that list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using galdevio;
using System.Data.SqlClient;
using System.Management;
using Microsoft.Win32;
using Microsoft.Web.UI.WebControls;

namespace galdevio
{
	/// <summary>
	/// Summary description for list1.
	/// </summary>
	public class list1 : galdevio.pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Microsoft.Web.UI.WebControls.TreeView tvmenu;
        private csqlcon con = new csqlcon();
        public string s_name = "";
        public string s_sex = "";
        public string menuId = "";
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				if(per.Userid!=null && per.Userid!="")
				{
					s_sex = per.Sex;
					s_name=per.Username;
					// Any value other than 男 gives 女士, including an empty sex.
					if(s_sex=="男")
					{s_sex="先生";}
					else
					{s_sex="女士";}
					getRole(per.Userid);//根据用户得到角色				
				}
				getmenu();

				tvmenu.Nodes.Clear();
				BuildTree(0,null);
			} 
		}
		private static string sqlstr(string s)
		{
			return s==null ? null : s.Replace("'","''");
		}
		private void getmenu()
		{
			string s=role_id;
			// With no role ids, '' keeps the IN list valid SQL and matches no role.
			if(s=="" || s==null)
			{s="''";}
			string sql="select menu_id from t_system_role_right where role_id in ("+s+") and if_query=1";
			DataSet ds=con.getdataset(sql);
			for(int i=0;i<ds.Tables[0].Rows.Count;i++)
			{
				menuId= menuId +ds.Tables[0].Rows[i]["menu_id"].ToString()+",";
			}
			string userSql= "select menu_id from t_system_user_right where user_id='"+sqlstr(per.Userid)+"' and if_query=1";
			DataSet ds1=con.getdataset(userSql);
			for(int i=0;i<ds1.Tables[0].Rows.Count;i++)
			{
				menuId= menuId +ds1.Tables[0].Rows[i]["menu_id"].ToString()+",";
			}
			// Ids are joined with commas and the trailing comma is cut, e.g. role rows 3 and 5
			// plus user row 7 give "3,5,7"; no ids at all give "0" so the IN list stays valid, and
			// a repeated id does no harm inside IN.
			if(menuId=="")
				menuId="0";//没有菜单权限
			else if(ds1.Tables[0].Rows.Count>0)
				menuId= menuId.Substring(0,menuId.LastIndexOf(','));//删除最后一个逗号
			else
				menuId= menuId.Substring(0,menuId.LastIndexOf(','));//删除最后一个逗号
		}
		private void BuildTree(int intFather, Microsoft.Web.UI.WebControls.TreeNode pNode)
		{
			string  where;
			// Top-level menus are not filtered by menuId, so every top-level entry shows; only
			// deeper levels are limited to permitted ids.
			if (intFather==0)
			{
				where = "farther_id = " + intFather;
			}
			else{
				where = "id in ("+menuId+") and farther_id = " + intFather;
			}

			string sortby = "sort_id";
			string sql="select * from t_system_menu ";
			// The whole menu table is queried again on every call, once per node visited, and
			// filtered in memory by where and sort_id.
			DataSet ds=con.getdataset(sql);
			DataRow[] rows = ds.Tables[0].Select(where, sortby);//取出符合条件的行
			string cur_id="";
			string tag="";
			foreach (DataRow row in rows)
			{
				Microsoft.Web.UI.WebControls.TreeNode oNode=new Microsoft.Web.UI.WebControls.TreeNode();
				oNode.Text=row["menu_name"].ToString(); 
				cur_id=row["id"].ToString();
				oNode.NodeData=cur_id;  
				// Root nodes start expanded with an icon; child nodes start collapsed without one.
				if (pNode==null)
				{
					tvmenu.Nodes.Add(oNode);
					oNode.Expanded=true; 
				}
				else
				{
					pNode.Nodes.Add(oNode);
					oNode.Expanded=false;
				}
				if(intFather==0)
				{oNode.ImageUrl="../Image/019.GIF";}
				else
				{oNode.ImageUrl="";}
				// A non-empty url gets this menu's id appended, e.g. x.aspx with id 12 gives
				// x.aspx?menuId=12.
				tag= row["url"].ToString();
				if(tag=="" || tag==null)
					oNode.NavigateUrl="";
				else				
					oNode.NavigateUrl=row["url"].ToString()+"?menuId="+cur_id;

				// Recursion stops at menus with no permitted child rows.
				BuildTree(int.Parse(row["id"].ToString()), oNode);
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
