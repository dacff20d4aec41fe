/*
 * Adds a child department or renames one, chosen by the query string. Page_Load reads id, action
 * and title once and keeps id and the add flag in ViewState, so the Save postback still has them.
 * In rename mode, showinfo fills the name box. bnt_Save_Click checks the name and the id, then
 * either inserts a row under id with sort_id one past its siblings' largest, or updates dept_name
 * of row id. After a successful write it alerts and closes the window.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace galdevio.aspx.sys
{
	/// <summary>
	/// department_edit 的摘要说明：action=add 在 id 下新增子部门（id=0 为顶级），action=modi 修改部门 id 的名称。
	/// </summary>
    public class department_edit : pagebase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label lbl_title;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox tb_dept_name;
        protected System.Web.UI.WebControls.Button bnt_Save;
        protected System.Web.UI.WebControls.Button bnt_return;

        #region 私有变量
        public string msg;
        private csqlcon con = new csqlcon();
        #endregion

        #region 共有变量
        /// <summary>
        /// True when ViewState holds nothing, so a page whose first load never set it treats Save
        /// as an add.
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
        /// <summary>
        /// Numeric text from the query string; Page_Load always sets at least "0" on the first
        /// request.
        /// </summary>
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
            if (!IsPostBack)
            {
                //从页面参数中读取参数值
                id = Request.QueryString["id"] == null || Request.QueryString["id"] == "" ? "0" : Request.QueryString["id"];
                // Any action other than "modi", none included, means add.
                isnew = Request.QueryString["action"] != "modi";
                // Encoded because the title comes from the query string, so markup in it shows as
                // text.
                lbl_title.Text = Request.QueryString["title"] == null ? "部门信息" : Server.HtmlEncode(Request.QueryString["title"]);
                if (!isnew)
                    showinfo();
            }
        }

        //为控件赋值
        public void showinfo()
        {
            int num;
            // A non-numeric id leaves the name box empty without querying.
            if (!int.TryParse(id, out num))
                return;
            SqlCommand cmd = new SqlCommand("select dept_name from t_system_department where id=@id", con.sqlcon);
            cmd.Parameters.AddWithValue("@id", num);
            try
            {
                con.sqlcon.Open();
                SqlDataReader dr = cmd.ExecuteReader();
                // When no department has this id, the box stays empty and Save would update no
                // row.
                if (dr.Read())
                    tb_dept_name.Text = dr["dept_name"].ToString();
                dr.Close();
            }
            finally
            {
                con.sqlcon.Close();
            }
        }

        protected void bnt_Save_Click(object sender, System.EventArgs e)
        {
            string name = tb_dept_name.Text.Trim();
            // Trimmed first, so a name of only spaces is rejected too.
            if (name == "")
            {
                ShowMessage("请输入部门名称!");
                return;
            }
            int num;
            // Checked again here because id can be any query-string text; for example, "abc"
            // reports failure before any database call.
            if (!int.TryParse(id, out num))
            {
                ShowMessage("保存失败!");
                return;
            }
            SqlCommand cmd;
            if (isnew)
            {
                //新部门排在同级部门之后
                cmd = new SqlCommand("select max(sort_id) from t_system_department where parent_id=@parent_id", con.sqlcon);
                cmd.Parameters.AddWithValue("@parent_id", num);
                int sort = 1;
                try
                {
                    con.sqlcon.Open();
                    object o = cmd.ExecuteScalar();
                    // MAX over no siblings gives NULL, read back as DBNull, so the first child
                    // gets sort 1; if the largest sibling sort_id is 3, the new one gets 4.
                    if (o != null && o != DBNull.Value)
                        sort = Convert.ToInt32(o) + 1;
                }
                catch
                {
                    ShowMessage("保存失败!");
                    return;
                }
                finally
                {
                    con.sqlcon.Close();
                }
                cmd = new SqlCommand("insert into t_system_department(parent_id,dept_name,sort_id) values (@parent_id,@dept_name,@sort_id)", con.sqlcon);
                cmd.Parameters.AddWithValue("@parent_id", num);
                cmd.Parameters.AddWithValue("@dept_name", name);
                cmd.Parameters.AddWithValue("@sort_id", sort);
            }
            else
            {
                // Renaming changes only dept_name; parent_id and sort_id stay as they are.
                cmd = new SqlCommand("update t_system_department set dept_name=@dept_name where id=@id", con.sqlcon);
                cmd.Parameters.AddWithValue("@dept_name", name);
                cmd.Parameters.AddWithValue("@id", num);
            }
            try
            {
                con.sqlcon.Open();
                cmd.ExecuteNonQuery();
                JavaScript_msg("alert('保存成功!');window.close();");
            }
            catch
            {
                // Any insert or update failure shows the same message and leaves the window open.
                ShowMessage("保存失败!");
            }
            finally
            {
                con.sqlcon.Close();
            }
        }
    }
}
