/*
 * Edits one t_role record in a dialog, or creates one when the query string has no id. On the
 * first request Page_Load stores the id and an isnew flag in ViewState, and showinfo fills the
 * name, code and sort boxes from the record. Saving either inserts after a duplicate-name check or
 * updates by id. After an insert the page switches to update mode with the new id, so a second
 * save on the same page updates that row instead of inserting again.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace galdevio.aspx.sys
{
	/// <summary>
	///role_edit 的摘要说明。
	/// </summary>
    public class role_edit : pagebase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Button bnt_Save;
        protected System.Web.UI.WebControls.Button bnt_return;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.TextBox tb_role_name;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label lbl_info_code;
        protected System.Web.UI.WebControls.TextBox tb_role_code;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox tb_sort_id;

        #region 私有变量
        public string msg;
        
        public string sql;
        /// <summary>
        /// Its sqlcon is also opened and closed directly by this page around readers and the id
        /// lookup.
        /// </summary>
        private csqlcon con = new csqlcon();
        #endregion

        #region 共有变量
        /// <summary>
        /// Defaults to true when nothing is stored, so a page without state is treated as new.
        /// </summary>
        public bool isnew
        {
            get
            {
                if (ViewState["isnew"] == null)
                    return true;
                else
                    return (bool)ViewState["isnew"];
            }
            set { ViewState["isnew"] = value; }
        }
        public string deptid
        {
            get
            {
                if (ViewState["deptid"] == null)
                    return string.Empty;
                else
                    return (string)ViewState["deptid"];
            }
            set { ViewState["deptid"] = value; }
        }
        public string id
        {
            get
            {
                if (ViewState["id"] == null)
                    return string.Empty;
                else
                    return (string)ViewState["id"];
            }
            set { ViewState["id"] = value; }
        }
        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用于初始化页面的用户代码
            if (!IsPostBack)
            {
                if (Request.QueryString["id"] == null || Request.QueryString["id"] == "")
                {
                    // "0" is stored for a new record. showinfo still queries with it, and the
                    // boxes stay as they are when no row comes back.
                    id = "0";
                    isnew = true;
                }
                else
                {
                    id = Request.QueryString["id"];
                    isnew = false;
                }

                //从页面参数中读取参数值
                showinfo();
            }
          
        }
        //为控件赋值
        #region
        public void showinfo()
        {
            int num;
            // The id must parse as an integer before it is concatenated into the query; otherwise
            // the boxes are left empty.
            if (!int.TryParse(id, out num))
                return;
            string str = "select * from t_role where id="+id;
            SqlDataReader dr = con.getdatareader(str);
            if (dr.Read())
            {
                tb_role_name.Text = dr["role_name"].ToString();
                tb_role_code.Text = dr["role_code"].ToString();
                tb_sort_id.Text = dr["sort_id"].ToString();
            }
            // Both the reader and the helper's connection are closed here, as every reader use on
            // this page does.
            dr.Close();
            con.sqlcon.Close();
        }
        #endregion

        protected void bnt_Save_Click(object sender, System.EventArgs e)
        {
            string role_name = tb_role_name.Text.Trim();
            string role_code = tb_role_code.Text;
            string sort_id = tb_sort_id.Text;
            // Only the name is required, and it is trimmed first, so an all-space name is
            // rejected. Code and sort id are not checked.
            if (role_name == "" || role_name == null)
            {
                ShowMessage("请输入角色名称!");
                return;
            }
            if (isnew)
            {
                // Duplicate names are looked for only when inserting.
                SqlDataReader dr = con.getdatareader("select * from t_role where role_name='" + role_name.Replace("'", "''") + "'");
                if (dr.Read())
                {
                    ShowMessage("该名称已存在！");
                    dr.Close();
                    con.sqlcon.Close();
                    return;
                }
                else
                {
                    // The reader and connection are closed before executesql runs the insert.
                    dr.Close();
                    con.sqlcon.Close();
                    // sort_id is stored as a quoted string, so a non-numeric entry is left for the
                    // database to reject.
                    sql = "insert into t_role(role_name,role_code,sort_id) values ('" + role_name.Replace("'", "''") + "','" + role_code.Replace("'", "''") + "','" + sort_id.Replace("'", "''") + "')";
                    try
                    {
                        con.executesql(sql);

                        ShowMessage("保存成功!");
                        // After the insert, the newest id with this name is read back. The
                        // connection is opened by hand because ExecuteScalar needs it open.
                        isnew = false;
                        SqlCommand cmd = new SqlCommand("select max(id) from t_role where role_name=@role_name", con.sqlcon);
                        cmd.Parameters.AddWithValue("@role_name", role_name);
                        con.sqlcon.Open();
                        id = cmd.ExecuteScalar().ToString();
                        con.sqlcon.Close();
                    }
                    catch (Exception)
                    {
                        ShowMessage("保存失败!");

                    }
                }
            }
            else
            {
                int num;
                // In update mode the stored id must be an integer before it is concatenated into
                // the statement.
                if (!int.TryParse(id, out num))
                {
                    ShowMessage("保存失败!");
                    return;
                }
                // sort_id is quoted here, unlike the inline save on the role list page.
                sql= " update t_role set role_name='" + role_name.Replace("'", "''") + "',role_code='" + role_code.Replace("'", "''") + "',sort_id='"+sort_id.Replace("'", "''")+"'  where id=" + id;
                try
                {
                    con.executesql(sql);
                   
                    ShowMessage("保存成功!");
                   
                }
                catch
                {
                    ShowMessage("保存失败!");
                    return;
                }
               
            }
           
        }
    }
}
