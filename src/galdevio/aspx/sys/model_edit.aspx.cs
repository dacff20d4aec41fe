/*
 * Edits one t_model template record with a name, department, sort order, validity flag and type.
 * Page_Load uses the id query value to decide whether the record is new, stores id and isnew in
 * ViewState, and calls showinfo to fill the controls from the matching row. bnt_Save_Click
 * validates the name and forces global templates to dept_id -1. It then either inserts after a
 * duplicate-name check and reads the new id back, or updates the row by id. After the first
 * successful insert isnew turns false, so later saves on the same page update that row.
 */
using System;
using System.Data.SqlClient;
namespace galdevio.aspx.sys
{
	/// <summary>
	/// model_edit 的摘要说明。
	/// </summary>
	public class model_edit : pagebase
	{
		

       
        /// <summary>
        /// showinfo and the duplicate-name check close con.sqlcon after each read.
        /// </summary>
        csqlcon con = new csqlcon();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            if (!IsPostBack)
            {
                // A missing or empty id means a new record: id is set to "0" for showinfo's lookup
                // and the department row is hidden.
                if (Request.QueryString["id"] == null || Request.QueryString["id"] == "")
                {
                    id = "0";
                    this.isnew = true;
                    this.tb_model_name.Focus();
                    dept.Style.Add("display", "none");
                }
                else
                {
                    id = Request.QueryString["id"];
                    isnew = false;
                }
                showinfo();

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
        /// <summary>
        /// The record key as text; it is empty when unset and is kept across postbacks in
        /// ViewState.
        /// </summary>
        public string id
        {
            get
            {
                object o = (this.ViewState["id"]);
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                this.ViewState["id"] = value;
            }
        }
        /// <summary>
        /// Defaults to true when ViewState has no entry.
        /// </summary>
        public bool isnew
        {
            get
            {
                object o = (this.ViewState["isnew"]);
                return o == null ? true : (bool)o;
            }
            set
            {
                this.ViewState["isnew"] = value;
            }
        }
        /// <summary>
        /// A department id backed by ViewState; it is empty when unset.
        /// </summary>
        public string deptid
        {
            get
            {
                object o = (this.ViewState["deptid"]);
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                this.ViewState["deptid"] = value;
            }
        }
        /// <summary>
        /// Loads the row whose id equals the id property, with single quotes doubled, and maps its
        /// columns onto the controls; when no row exists the controls are left unchanged and only
        /// the reader and connection are closed.
        /// </summary>
        public void showinfo()
        {
            string sql = "select * from t_model where id='" + id.Replace("'", "''") + "'";
            SqlDataReader dr = con.getdatareader(sql);
            if (dr.Read())
            {
                this.tb_model_name.Text = dr["model_name"].ToString();
                this.tb_dept_name.Text = dr["dept_name"].ToString();
                this.hd_dept_id.Value =dr["dept_id"].ToString();
                this.tb_sort_id.Text = dr["sort_id"].ToString();
                // if_valid is stored as the text "1" or "0".
                this.ck_if_valid.Checked = dr["if_valid"].ToString() == "1" ? true : false;
                string model_type = dr["model_type"].ToString();
                // A model_type of "0" selects the global radio button and hides the department
                // row; any other value selects the dedicated one and shows it.
                if (model_type == "0")//全局模版
                {
                    this.rdbtn1.Checked = true;
                    this.dept.Style.Add("display", "none");
                }
                else//专用模版
                {
                    this.rdbtn2.Checked = true ;
                    this.dept.Style.Add("display", "inline");
                }
            }
            dr.Close();
            con.sqlcon.Close();
        }

        protected System.Web.UI.WebControls.Button bnt_Save;
   
        public string sql;
        protected void bnt_Save_Click(object sender, System.EventArgs e)
        {
            // Quotes are doubled up front because these values are concatenated into SQL text
            // below.
            string model_name = this.tb_model_name.Text.Trim().Replace("'", "''");
            // A name that is empty after trimming stops the save.
            if (model_name == "" || model_name == null)
            {
                this.ShowMessage("请输入模板名称!");
                return;
            }
            string dept_id =this.hd_dept_id.Value.Replace("'", "''");
            string dept_name =this.tb_dept_name.Text.Replace("'", "''");
            string sort_id = this.tb_sort_id.Text.Replace("'", "''");

            string if_valid;
            if (this.ck_if_valid.Checked)
                if_valid = "1";
            else if_valid = "0";
            // A checked rdbtn1 (global) forces dept_id "-1" and an empty department name whatever
            // the fields hold, and a checked rdbtn2 sets type "1"; if neither is checked, type
            // stays "0" and the department fields are kept.
            string type = "0";
            if (this.rdbtn1.Checked)//如果是公共模版
            {
                type = "0";
                dept_id = "-1";
                dept_name = "";
            }
            if (this.rdbtn2.Checked)
                type = "1";
            if (this.isnew)//如果是新增记录
            {
                // Any existing row with the same name blocks the insert; the comparison uses the
                // name with its quotes doubled.
                SqlDataReader dr2 = con.getdatareader("select * from t_model where model_name='" + model_name + "' ");
                if (dr2.Read())
                    {
                    this.ShowMessage("该名称已存在！");
                    this.tb_model_name.Focus();
                    dr2.Close();
                    con.sqlcon.Close();
                    return;
                    }
                dr2.Close();
                con.sqlcon.Close();
                // sort_id is inserted as quoted text, like every other value.
                sql = "insert into t_model(model_name,dept_id,dept_name,sort_id,if_valid,model_type) values ('" + model_name + "','" + dept_id + "','" + dept_name +
                                        "','" + sort_id + "','" + if_valid + "','" + type + "')";
                try
                {
                    con.executesql(sql);
                    this.ShowMessage("保存成功!");
                    this.isnew = false;
                    // The new id is read back as the highest id with this name, passing the raw
                    // trimmed name as a parameter, so later saves on this page update that row.
                    SqlCommand cmd = new SqlCommand("select max(id) from t_model where model_name=@model_name", con.sqlcon);
                    cmd.Parameters.AddWithValue("@model_name", this.tb_model_name.Text.Trim());
                    con.sqlcon.Open();
                    this.id = cmd.ExecuteScalar().ToString();
                    con.sqlcon.Close();
                }
                catch(Exception)
                {
                    this.ShowMessage("保存失败!");
                }
            }            
            else //更新记录 
                {
                    // Update path: every column is rewritten from the form, and the row is matched
                    // by the id with its quotes doubled.
                    this.sql = "update t_model set model_name='" + model_name + "',dept_id='" +dept_id +
                        "',dept_name='" + dept_name + "',sort_id='" + sort_id +
                        "',if_valid='" + if_valid + "',model_type='" + type + "' where id='" + id.Replace("'", "''") + "'";
                    try
                    {
                        con.executesql(sql);
                        this.ShowMessage("保存成功!");
                    }
                    catch
                    {
                        this.ShowMessage("保存失败!");
                    }
                }
        }

        protected System.Web.UI.WebControls.Button bnt_return;
        public string msg;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox tb_model_name;
        protected System.Web.UI.WebControls.TextBox tb_dept_name;
        protected System.Web.UI.WebControls.RadioButton rdbtn1;
        protected System.Web.UI.WebControls.RadioButton rdbtn2;
        protected System.Web.UI.HtmlControls.HtmlTableRow dept;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_dept_id;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox tb_sort_id;
        protected System.Web.UI.WebControls.CheckBox ck_if_valid;
	}
}
