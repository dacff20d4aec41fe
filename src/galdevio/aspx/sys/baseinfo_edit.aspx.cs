/*
 * Edits one row of field_define: an item text, a sort key, a sum flag and a template. The
 * templates are the t_system_baseinfo rows of one fixed info_type. The first request fills the
 * template list, selects the template passed in the request, and then either marks a new record
 * with id "0" or loads the existing row through show(). The save button checks that item text and
 * a template are present, then saveInfo inserts a row with a generated field_name or updates the
 * row by id. The id, model and isnew values live in ViewState, so the save postback knows which
 * case applies.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace galdevio.aspx.sys
{
    public class baseinfo_edit : pagebase
    {
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button bnt_Save;
        protected System.Web.UI.WebControls.Button bnt_Col;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox tb_field_value;
        protected System.Web.UI.WebControls.RadioButton rad_yes1;
        protected System.Web.UI.WebControls.RadioButton rad_no1;
        protected System.Web.UI.WebControls.Label Label12;
        protected System.Web.UI.WebControls.Label Label11;
        protected System.Web.UI.WebControls.DropDownList ddl_model;
        protected System.Web.UI.WebControls.TextBox tb_sort_id;
        /// <summary>
        /// One connection helper per page instance; show() closes its connection by hand because
        /// getdatareader returns with it still open.
        /// </summary>
        csqlcon con = new csqlcon();
        public string msg = "";
        public string sql = "";
        /// <summary>
        /// Record key from the query string; an empty string until set, and "0" for a new record.
        /// </summary>
        public string id
        {
            get
            {
                object obj = ViewState["id"];
                if (obj == null)
                    return "";
                else
                    return ViewState["id"].ToString();
            }
            set { ViewState["id"] = value; }
        }
        public string model
        {
            get
            {
                object obj = ViewState["model"];
                if (obj == null)
                    return "";
                else
                    return ViewState["model"].ToString();
            }
            set { ViewState["model"] = value; }
        }

        /// <summary>
        /// Chooses insert or update in saveInfo. It reads false when ViewState holds no value yet,
        /// which decides what show() does on the first request.
        /// </summary>
        public bool isnew
        {
            get
            {
                object obj = ViewState["isnew"];
                if (obj == null)
                    return false;
                else
                    return (bool)obj;
            }
            set
            {
                ViewState["isnew"] = value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {            
            if (!IsPostBack)
            {                
                init_model();
                // Request.Params searches the query string, form, cookies and server variables, so
                // the template may come from any of them.
                model = Request.Params["model"];
                ddl_model.SelectedValue = model;
                tb_field_value.Focus();
                // A missing or empty id means a new record; the stored id "0" is not used by the
                // insert statement.
                if (Request.QueryString["id"] == null || Request.QueryString["id"] == "")
                {
                    id = "0";
                    isnew = true;
                }
                else
                {
                    id = Request.QueryString["id"];
                    // show() runs before isnew is assigned. On this first request isnew still
                    // reads false from the empty ViewState, so show() takes its loading branch;
                    // isnew is then set for later postbacks.
                    show();
                    isnew = false;
                }
            }
        }
        private void init_model()
        {
            // Each list item's text is info_name and its value is the row id, the same value
            // saveInfo writes into field_define.model_type and show() selects back.
            string sql = "select id,info_name from t_system_baseinfo where info_type='工资模版' order by sort_id";
            DataView dv = con.getdataview(sql, "a");
            ddl_model.DataSource = dv;
            ddl_model.DataTextField = "info_name";
            ddl_model.DataValueField = "id";
            ddl_model.DataBind();
            // The blank first entry has value "", which bnt_Save_Click and saveInfo treat as no
            // template chosen.
            ddl_model.Items.Insert(0, new ListItem("=选择工资模版=", ""));
        }
        protected override void OnInit(EventArgs e)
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
        public void show()
        {
            if (!isnew)
            {
                isnew = false;
                // Single quotes in the id are doubled so the value stays inside the SQL string
                // literal.
                sql = "select * from field_define where id='" + id.Replace("'", "''") + "'";
                SqlDataReader dr = con.getdatareader(sql);
                if (dr.Read())
                {
                    tb_field_value.Text = dr["field_value"].ToString();
                    tb_sort_id.Text = dr["sort_id"].ToString();
                    // if_sum is compared as text: only "1" checks the yes button; any other value,
                    // including DBNull, which gives "", checks no.
                    if (dr["if_sum"].ToString() == "1")
                    {
                        rad_yes1.Checked = true;
                        rad_no1.Checked = false;
                    }
                    else
                    {
                        rad_no1.Checked = true;
                        rad_yes1.Checked = false;
                    }
                    // The stored template is selected only if it is still in the list; otherwise
                    // the selection made in Page_Load from the request stays.
                    if (ddl_model.Items.FindByValue(dr["model_type"].ToString()) != null)
                        ddl_model.SelectedValue = dr["model_type"].ToString();
                }
                // The reader and the shared connection are both closed here; a Read() that finds
                // no row leaves the controls unchanged and still closes them.
                dr.Close();
                con.sqlcon.Close();
            }
            else
            {
                isnew = true;
            }
        }
        protected void bnt_Save_Click(object sender, EventArgs e)
        {
            if (tb_field_value.Text.Trim() == "")
            {
                ShowMessage("工资项目不能为空!");
                return;
            }
            // SelectedValue is "" for the placeholder entry inserted by init_model.
            if (ddl_model.SelectedValue.Trim() == "")
            {
                ShowMessage("请选择一个模版!");
                return;
            }
            saveInfo();
        }
        public void saveInfo()
        {            
            string name = tb_field_value.Text;
            string sumid;
            string sortid = tb_sort_id.Text;
            // An empty sort box is stored as 0, and the sum flag becomes "1" or "0" from the yes
            // radio button.
            if (sortid == "" || sortid == null) sortid = "0";
            if (rad_yes1.Checked == true)
                sumid = "1";
            else sumid = "0";
            string field_type = ddl_model.SelectedValue;
            if(field_type=="")
            {
                ShowMessage("请先选择模版!");
                return;
            }
            if (isnew == true)
            {
                // One batch computes the next field_name within the chosen template: it takes up
                // to three characters after the first character of each existing name, casts them
                // to int, adds 1 to the maximum and prefixes r. Example: names r1, r7 and r12 give
                // 12+1, so the new row gets r13; a template with no rows gives isnull(...,0)+1, so
                // r1. User text is embedded with its quotes doubled.
                sql = "declare @num int, @fieldname varchar(10) set @num=(select isnull(max(cast(substring(field_name,2,3) as int)),0)+1 from field_define where model_type='" + field_type.Replace("'", "''") + "')  " +
                    "set @fieldname='r'+cast(@num as varchar(10))  " +
                  "insert into field_define(field_name,field_value,sort_id,if_sum,model_type) values(@fieldname,'" + name.Replace("'", "''") + "','" + sortid.Replace("'", "''") + "','" + sumid + "','" + field_type.Replace("'", "''") + "')";
                try
                {
                    con.executesql(sql);
                    // On success JavaScript_msg is given script that alerts and closes the window;
                    // any exception from executesql is caught and reported as a generic failure
                    // message.
                    JavaScript_msg("alert('增加成功!');window.close();");
                    isnew = false;
                }
                catch (Exception ex)
                { ShowMessage("增加失败!"); }
            }
            else
            {
                // Only the row whose id came from the query string is changed; field_name keeps
                // the value generated at insert time.
                sql = "Update field_define set field_value='" + name.Replace("'", "''") + "',if_sum='" + sumid + "',sort_id='" + sortid.Replace("'", "''") + "',model_type='" + field_type.Replace("'", "''") + "'  where id='" + id.Replace("'", "''") + "'";
                try
                {
                    con.executesql(sql);
                    ShowMessage("修改成功!");
                }
                catch (Exception ex)
                { ShowMessage("修改失败!"); }
            }
        }
    }
}
