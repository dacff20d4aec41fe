/*
 * Saves a new t_model row from a pop-up form after checking that no row already uses the same
 * model name. The department row is hidden on first load. Choosing rdbtn1 saves -1 as the
 * department id; otherwise the id in the hidden field and the typed department name are saved.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using galdevio.aspx;
using System.Data.SqlClient;

namespace galdevio.aspx.gz
{
    public class add_model : pagebase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected System.Web.UI.WebControls.Button btn_save;
        protected System.Web.UI.WebControls.Button btn_close;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox tb_model_name;
        protected System.Web.UI.WebControls.RadioButton rdbtn1;
        protected System.Web.UI.WebControls.RadioButton rdbtn2;
        protected System.Web.UI.HtmlControls.HtmlTableRow dept;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox tb_dept_name;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_dept_id;

        csqlcon con = new csqlcon();
        string sql = "";

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                dept.Style.Add("display", "none");
            }
            
        }

        protected void btn_save_Click(object sender, System.EventArgs e)
        {
            // An empty model name makes the click do nothing.
            if (tb_model_name.Text == "") return;
            // rdbtn1 stands for no particular department, which is recorded as -1.
            if (rdbtn1.Checked) hd_dept_id.Value = "-1";
            string deptid = hd_dept_id.Value;
            string deptname = tb_dept_name.Text;

            // Quotes are doubled so names containing apostrophes stay valid SQL literals. Any row
            // returned means the name is already taken.
            SqlDataReader dr = con.getdatareader("select * from t_model where model_name='" + tb_model_name.Text.Replace("'", "''") + "' ");
            if (dr.Read())
            {
                ShowMessage("该名称已存在！");
                tb_model_name.Focus();
                dr.Close();
                // The reader and the shared connection are closed on both branches, before
                // returning here or before the insert below.
                con.sqlcon.Close();
                return;
            }
            dr.Close();
            con.sqlcon.Close();

            // Every new model is stored with if_valid set to 1.
            sql = "insert into t_model(model_name,dept_id,dept_name,if_valid) values ('" + tb_model_name.Text.Replace("'", "''") + "','"+deptid.Replace("'", "''")+"','"+deptname.Replace("'", "''")+"','1')";
           
            try
            {
                con.executesql(sql);
                // On success the client shows an alert and closes the pop-up window.
                JavaScript_msg("alert('保存成功!');window.close();");
            }
            catch (Exception)
            {
                ShowMessage("保存失败!");
            }              
        }     
    }
}
