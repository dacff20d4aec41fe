/*
 * Assigns a pay template (工资模版) to departments. On first load it fills the template dropdown and
 * stores the department id, mode flag and name from the request. On save it builds a comma list of
 * target ids, which is either the given list in multi-department mode or the department plus all
 * its descendants. It then keeps only the integer ids and updates model_type on every listed row.
 * The result is reported through ShowMessage, and msg holds a script that reloads the department
 * tree frame.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
namespace galdevio.aspx.sys
{
	public class gz_model : pagebase
	{
		private csqlcon con = new csqlcon();

		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lblShowMsg;
		

		/// <summary>
		/// Kept in ViewState so the value read on first load survives to the save postback; "1"
		/// means deptid already holds a comma list of several departments.
		/// </summary>
		public string flag
		{
			get
			{
				object o = ViewState["flag"];
				return (o == null) ? "0" : (string)o;
			}
			set
			{
				ViewState["flag"] = value;
			}
		}
		public string deptid
		{
			get
			{
				object o = ViewState["deptid"];
				return (o == null) ? "0" : (string)o;
			}
			set
			{
				ViewState["deptid"] = value;
			}
		}
		
		public string deptname
		{
			get
			{
				object o = ViewState["deptname"];
				return (o == null) ? "" : (string)o;
			}
			set
			{
				ViewState["deptname"] = value;
			}
		}

		/// <summary>
		/// Comma-separated id list built during btn_save_ServerClick; getAllDeptId appends to it
		/// recursively.
		/// </summary>
		public string sid ="";
		public string sql = "";
		public string msg = "";
		protected System.Web.UI.WebControls.Button btn_save;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.DropDownList ddl_model;
		protected System.Web.UI.WebControls.Label Label2;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if (!Page.IsPostBack)
			{	
				init_model();
				deptid=Request.Params["deptid"];
				flag=Request.Params["flag"];
				lblShowMsg.Text=Server.HtmlEncode(Request.Params["deptname"]);
			}
		}

		private void init_model()
		{
			sql = "select id,info_name from t_system_baseinfo where info_type='工资模版' order by sort_id";
			DataView dv = con.getdataview(sql,"a");
			ddl_model.DataSource =dv;
			ddl_model.DataTextField="info_name";
			ddl_model.DataValueField="id";
			ddl_model.DataBind();
			// The placeholder has an empty value, so saving without a choice writes an empty
			// model_type.
			ddl_model.Items.Insert(0, new ListItem("=选择工资模版=", ""));
		}

		/// <summary>
		/// Walks the tree depth-first and appends each child id before that child's own children.
		/// For example, dept 1 with children 2 and 3, where 2 has child 4, gives sid "2,4,3". A
		/// non-integer id stops the walk.
		/// </summary>
		private void getAllDeptId(string id)
		{	// 找出所有的子节点
			int parentId;
			if (!int.TryParse(id, out parentId))
				return;
			sql = "select * from t_system_department where parent_id="+parentId.ToString();
			DataSet ds = con.getdataset(sql);
			for (int i=0;i<ds.Tables[0].Rows.Count;i++)
			{
				string strid = ds.Tables[0].Rows[i]["id"].ToString();
				if(sid=="")
				{
					sid=strid;
				}
				else
				{
					sid = sid+","+strid;
				}
				getAllDeptId(strid);
			}
		}

		// 只保留整数部门编号
		private string ToIdList(string ids)
		{
			string result = "";
			if (ids == null)
				return result;
			foreach (string part in ids.Split(','))
			{
				int n;
				if (int.TryParse(part.Trim(), out n))
				{
					if (result == "")
						result = n.ToString();
					else
						result = result + "," + n.ToString();
				}
			}
			return result;
		}

		protected void btn_save_ServerClick(object sender, System.EventArgs e)
		{	//flag为1 为多部门设置，否则为单个部门设置
			if (flag=="1")
			{
				sid=deptid;
			}
			else
			{
				getAllDeptId(deptid);
				if (sid=="")
					sid=deptid;
				else
					sid = sid +","+deptid;
			}
			//执行保存
			sql = "update t_system_department set model_type='"+ddl_model.SelectedValue.Replace("'","''")+"' where id in ("+ToIdList(sid)+") ";
			try
			{
				// ToIdList drops non-integer parts, so "-1, 3,x" becomes "-1,3" and only numbers
				// reach the IN list.
				con.executesql(sql);
				ShowMessage("保存成功!");
			}
			catch
			{
				ShowMessage("保存失败!");
			}
			msg= "parent.frames.dept.location='select_department.aspx'";
		}
	}
}
