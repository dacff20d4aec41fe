/*
 * Serves as the base page for the signed-in pages. When Session["per"] is missing, OnInit ends the
 * request with a script that sends the browser to the login page; otherwise it registers common.js
 * and continues initialisation. Derived pages use its helpers to register alert scripts, evaluate
 * DataTable expressions, and build comma-separated lists of roles and department ids, which
 * getRole and getalldeptid accumulate in role_id and sid.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web;
using System.Collections;
namespace galdevio
{
	/// <summary>
	/// pagebase 的摘要说明。
	/// </summary>
	/// 
	[Serializable]
	public class pagebase:Page
	{
         csqlcon con=new csqlcon();
		 /// <summary>
		 /// Accumulates department ids from getalldeptid and is kept in ViewState, so the list
		 /// survives postbacks; nothing here clears it, so repeated calls keep appending.
		 /// </summary>
		 public string sid
			{
				get
				{ 
					object o=(this.ViewState["sid"]);
					return o==null?"":(string)o;
				}
				set
				{
					this.ViewState["sid"]=value;
				}

			}
			public string sid1
			{
				get
				{ 
					object o=(this.ViewState["sid1"]);
					return o==null?"":(string)o;
				}
				set
				{
					this.ViewState["sid1"]=value;
				}

			}
			/// <summary>
			/// Comma-separated role ids filled by getRole; as a plain field it starts empty on each
			/// request.
			/// </summary>
			public string role_id="";
		
         protected perinfo per=new perinfo();
			public pagebase()
			{
			}
			protected override void OnInit(EventArgs e)
		 {
			 // Read before the null check; with no session entry, per is null and the request is
			 // ended below.
			 per=(perinfo)Session["per"];
             //获取当前虚拟目录
             string appName=Request.ApplicationPath;
             string appName1=appName.TrimStart('/');
             if (Session["per"]==null)//如果没有选择，跳回页面
             {
				 // The script sends the whole window, frames included, to default.aspx under the
				 // application's virtual directory; for a root application appName is "/",
				 // appName1 is empty, and the path becomes //default.aspx. base.OnInit runs only
				 // on the signed-in path.
				 this.Page.Response.Write("<script language=javascript>alert('您长时间没有操作本系统或者没有登录系统,请重新登录。');window.top.location ='/"+appName1+"/default.aspx';</script>");
				 this.Page.Response.End();
             }
			 else
			 {
				 InitJavaScript();
				 base.OnInit(e);
			 }
            
		 }
		 private void InitJavaScript()
		 {
			 string javaString="<script language=javascript src='../../js/common.js'></script>";
			 ClientScript.RegisterStartupScript(this.Page.GetType(),"common",javaString);
		 }

		 /// <summary>
		 /// ShowMessage and JavaScript_msg register under the same "Alert" key, so within one
		 /// request only the first registered script is emitted.
		 /// </summary>
		 public void ShowMessage(string Msg)
		 {
			 string msg="<script language=javascript>alert('"+Msg+"');</script>";
			 ClientScript.RegisterStartupScript(this.Page.GetType(),"Alert",msg);
		 }
		 public void JavaScript_msg(string Msg)
		 {
			 string msg="<script language=javascript>"+Msg+"</script>";
			 ClientScript.RegisterStartupScript(this.Page.GetType(),"Alert",msg);
		 }
		
		 /// <summary>
		 /// Appends each of the user's role_id values to role_id, so roles 3 and 7 give "3,7"; a
		 /// null per_id becomes empty text in the query.
		 /// </summary>
		 public void getRole(string per_id)//产生所有该用户的ROLE
		 {
             DataSet ds_role=null;
             try
             {
                 ds_role = con.getdataset("select * from t_system_role_user where per_id='" + (per_id == null ? per_id : per_id.Replace("'", "''")) + "'");
             }
             catch(Exception e)
             {
                 throw e;
             }
             for (int i = 0; i < ds_role.Tables[0].Rows.Count; i++)
             {
                 if(role_id=="")
                    role_id=ds_role.Tables[0].Rows[i]["role_id"].ToString();
                 else
                    role_id=role_id+","+ds_role.Tables[0].Rows[i]["role_id"].ToString();
             }
		 }
         /// <summary>
         /// Evaluates expression by making it the computed expression of a string column in a
         /// one-row table, so "1+2" yields the string "3".
         /// </summary>
         public object Eval(string expression)
         {
             DataTable dt = new DataTable();
             DataColumn dc = new DataColumn("col1", typeof(String), expression);
             dt.Columns.Add(dc);
             dt.Rows.Add(new object[] { "" });
             return dt.Rows[0][0];
         }
         /// <summary>
         /// Quotes each of the signed-in user's role codes and joins them with commas, so system
         /// and hr give 'system','hr'; an empty list gives an empty string.
         /// </summary>
         public string get_role_list()
         {
             ArrayList rlist = per.Rolelst;
             string role_list = "";
             if (rlist.Count == 1)
             {
                 role_list = "'" + rlist[0].ToString() + "'";
             }
             if (rlist.Count > 1)
             {
                 for (int i = 0; i < rlist.Count; i++)
                 {
                     if (role_list == "")
                         role_list = "'" + rlist[i] + "'";
                     else
                         role_list = role_list + ",'" + rlist[i] + "'";
                 }
             }
             return role_list;
         }
         /// <summary>
         /// Walks t_system_department depth first from the given parent id and appends every
         /// descendant id, but not id itself, to sid in visit order; if 1 has children 2 and 5 and
         /// 2 has child 3, the result is "2,3,5".
         /// </summary>
         public  void getalldeptid(string id)
         {
             string sql = "select * from t_system_department where parent_id=" + id;
             DataSet ds = con.getdataset(sql);
             for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
             {
                 string id1 = ds.Tables[0].Rows[i]["id"].ToString();
                 if (sid == "")
                 {
                     sid = id1;
                 }
                 else
                 {
                     sid = sid + "," + id1;

                 }
                 getalldeptid(id1);
             }
            
         }
	}
}
