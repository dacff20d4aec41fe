/*
 * Imports rows from an uploaded .xls sheet into gz for a chosen template. On the first request the
 * template list is filled and saving is disabled. Choosing a template loads its field_define rows
 * into field_name, field_value and the expected header shown in lb_sys. Download writes that
 * header as a blank sheet. Test saves the upload, reads it through Jet OLEDB into myDs, compares
 * its columns with lb_sys and enables save. Save creates field_define rows if the template has
 * none, then inserts one gz row per sheet row. Save depends on the data that test left in
 * ViewState.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace galdevio.aspx
{
	/// <summary>
	///updata 的摘要说明。
	/// </summary>
	public class updata : pagebase
    {
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
       
        #region 私有变量
        private string sql="";
        private csqlcon con = new csqlcon();
        #endregion

        #region  私有属性
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.DropDownList ddl_model;
        protected System.Web.UI.WebControls.Button btn_add;
        protected System.Web.UI.WebControls.Button btn_download;
        protected System.Web.UI.WebControls.LinkButton LinkButton1;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.HtmlControls.HtmlInputFile fileup;
        protected System.Web.UI.WebControls.CheckBox ck;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.TextBox tb_hs;
        protected System.Web.UI.WebControls.Label Label11;
        protected System.Web.UI.WebControls.TextBox tb_ls;
        protected System.Web.UI.WebControls.Button btn_test;
        protected System.Web.UI.WebControls.Button btn_save;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label Label14;
        protected System.Web.UI.WebControls.Label lb_sys;
        protected System.Web.UI.WebControls.Label Label16;
        protected System.Web.UI.WebControls.Label lb_excel;
        protected System.Web.UI.WebControls.Label lb_ts;
        protected System.Web.UI.WebControls.Label Label2;
       
        /// <summary>
        /// 每页显示的行数
        /// </summary>
        public string rownum
        {
            get
            {
                if (Session["page"] == null)
                    return "10";
                else
                    return (string)Session["page"];
            }
            set{Session["page"]=value;}
        }
        /// <summary>
        /// 当前页码
        /// </summary>
        public int currentPage
        {
            get
            {
                if (Session["CurrentPageIndex"] == null)
                    return 1;
                else
                    return (int)Session["CurrentPageIndex"];
            }
            set { Session["CurrentPageIndex"] = value; }
        }

        public string field_name
        {
            get
            {
                if (ViewState["field_name"] == null)
                    return string.Empty;
                else
                    return (string)ViewState["field_name"];
            }
            set { ViewState["field_name"] = value; }
        }
        public string field_value
        {
            get
            {
                if (ViewState["field_value"] == null)
                    return string.Empty;
                else
                    return (string)ViewState["field_value"];
            }
            set { ViewState["field_value"] = value; }
        }
        /// <summary>
        /// The DataSet is kept in ViewState, so the sheet read by btn_test_Click is still there on
        /// the later postback that saves it.
        /// </summary>
        public DataSet myDs
        {
            get
            {
                if (ViewState["ds"] == null)
                    return null;
                else
                    return (DataSet)ViewState["ds"];
            }
            set { ViewState["ds"] = value; }
        }
        #endregion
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

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用于初始化页面的用户代码
            if (!IsPostBack)
            {
                init_model();
                // Save stays disabled until btn_test_Click has read a sheet.
                btn_save.Enabled = false;
            }
        }

        #region 初始化模板变量
        /// <summary>
        /// Rebuilds the template list from valid t_model rows, in sort_id order.
        /// </summary>
        private void init_model()
        {
            string str = "select id,model_name from t_model where if_valid='1' order by sort_id";
            DataView d = con.getdataview(str, "a");
            //从数据集中取得数据
            ddl_model.DataSource = d;
            ddl_model.DataTextField = "model_name";//数据集中的字段
            ddl_model.DataValueField = "id";
            ddl_model.DataBind();
            // The placeholder has an empty value, which the download and test handlers check for.
            ddl_model.Items.Insert(0, new ListItem("=选择工资模版=", ""));
        }
        #endregion

        protected void btn_add_Click(object sender, System.EventArgs e)
        {

            init_model();

        }

       
        #region 保存数据
        protected void btn_save_Click(object sender, System.EventArgs e)
        {
            // Disabled at once, so another save needs a new test first.
            btn_save.Enabled = false;
            string str = "";
            sql = "select * from field_define where model_type='" + ddl_model.SelectedValue.Replace("'", "''") + "'";
            // No definition rows means the template is new, and its fields are created from the
            // sheet's own columns.
            DataTable dt = con.getdatatable(sql, "b");
            string fieldName = "";//插入字段定义列 
            string fieldValue = "";//数据列 
            if (dt.Rows.Count == 0)//是一个新模板
            {

                // Columns 0 to 4 are the fixed ones in the header that download writes, so sheet
                // column 5 becomes r1, column 6 becomes r2, and so on. Each header text is stored
                // as field_value.
                for (int i = 5; i < myDs.Tables[0].Columns.Count; i++)
                {
                    fieldName = "r" + Convert.ToString((i - 4));
                    fieldValue = myDs.Tables[0].Columns[i].ToString();

                    sql = "insert into field_define(field_name,field_value,model_type) values('" + fieldName + "','" + fieldValue.Replace("'", "''") + "','" + ddl_model.SelectedValue.Replace("'", "''") + "')";
                    con.executesql(sql);

                    str = str + "," + fieldName;
                }
                // Stored as ",r1,r2,...", with the same leading comma that
                // ddl_model_SelectedIndexChanged produces. For an existing template, field_name
                // comes from that handler's earlier run.
                field_name = str;//存定义字段，以备后面使用
            }
            if (myDs.Tables[0].Rows.Count > 0)
            {
                //------------执行正常导入------------------
                string cd = "";
                // A separate connection from the AppSettings "SqlConn" value is opened for the row
                // inserts and is closed in the finally block.
                SqlConnection myconn = new SqlConnection(ConfigurationSettings.AppSettings["SqlConn"]);
                myconn.Open();
                SqlCommand myCommand = null;
                int s = myDs.Tables[0].Columns.Count;
                int x = myDs.Tables[0].Rows.Count;
                string cell = "";
                try
                {
                    int i = 0;
                    int shibai = 0;
                    string shibai_lines = "";
                    string hintmsg = "";//导入结果消息
                    //写入数据
                    for (int j = 0; j < x; j++)//表行数循环
                    {
                        // For example, with field_name ",r1,r2" the statement starts "Insert Into
                        // gz(per_id,nian,yue,r1,r2,model_type) values (".
                        cd = "Insert Into gz(per_id,nian,yue" + field_name + ",model_type) values (";
                        //往一行数据里插入列
                        for (int k = 0; k < s; k++)
                        {
                            // Cells are trimmed, and an empty cell becomes SQL null.
                            cell = myDs.Tables[0].Rows[j].ItemArray[k].ToString();
                            cell = cell.Trim();

                            if (k == 0)
                            {
                                if (cell == "" || cell == null)
                                    cd = cd + "null";   
                                else
                                   cd = cd + "'" + cell.Replace("'", "''") + "'";
                            }
                            else if (k == 1 || k == 2)
                            {
                                // Sheet columns 1 and 2 are skipped. Columns 0, 3, 4 and 5 onward
                                // supply per_id, nian, yue and the template fields, in the order
                                // of the column list.
                                continue;
                            }
                            else
                            {
                                if (cell == "" || cell == null)
                                    cd = cd + ",null";
                                else
                                    cd = cd + ",'" + cell.Replace("'", "''") + "'";
                            }
                            

                        }
                        cd = cd + ",'" + ddl_model.SelectedValue.Replace("'", "''") + "')";
                        // i counts data rows from 1 and is the row number reported for failures.
                        i = i + 1;
                        
                        // A failing row is counted and its number recorded, and the loop moves on
                        // to the next row.
                        try
                        {                       
                            myCommand = new SqlCommand(cd, myconn);
                            myCommand.ExecuteNonQuery();                            
                        }
                        catch
                        {
                            shibai = shibai + 1;
                            // The list starts with a comma, for example ",2,5" when rows 2 and 5
                            // failed.
                            shibai_lines = shibai_lines + "," + i.ToString();
                        }                       
                    }
                    // 输出信息
                    if (shibai == 0)
                    {
                        // All rows inserted.
                        hintmsg = "数据成功上传" + i + "条,成功率为100%！";
                    }
                    else if (i == shibai)
                    {
                        // Every row failed.
                        hintmsg = "全部数据导入失败，请检查模板数据或联系管理员！";
                    }
                    else
                    {
                        // Some rows failed. For example, with 10 rows and failures at 2 and 5, the
                        // message reports 8 successes and 2 failures.
                        hintmsg = "数据成功上传" + (i-shibai) + "条,有" + shibai + "条失败！分别在第" + shibai_lines + "行,请整理出失败的数据重新导入！";
                    }
                    ShowMessage(hintmsg);
                }
                catch (Exception ex)
                {
                    // Errors outside the per-row inserts are shown in Label2 as well as in a
                    // message.
                    Label2.Text = "错误信息:" + ex.Message;
                    ShowMessage("上传失败，请检验Execl文件是否正确或数据是否正确！");
                    return;
                }
               
                finally
                {
                    myconn.Close();
                    myconn.Dispose();
                }
            }
        }
        #endregion

        /// <summary>
        /// Sends a tab-separated header row, with five fixed columns followed by the template's
        /// field_value texts, as Sheet1.xls for the user to fill in.
        /// </summary>
        protected void btn_download_Click(object sender, System.EventArgs e)
        {
            if (ddl_model.SelectedValue == "")
            {
                ShowMessage("请选择模板!");
                return;
            }
            sql = "select * from field_define where  model_type='" + ddl_model.SelectedValue.Replace("'", "''") + "' order by sort_id";
            
            DataTable dt = con.getdatatable(sql, "a");
            int n = dt.Rows.Count;
            string str2 = "";
            if (n > 0)
            {
                for (int i = 0; i < n; i++)
                {
                   
                    str2 = str2 + dt.Rows[i]["field_value"].ToString() + "\t";
                   
                }
            }
            
            // sql is reused here to hold the file text, not a query.
            sql = "工号\t员工姓名\t部门\t年\t月\t" + str2;
            
            
            //输出到excel文件
            System.Web.HttpResponse Response = this.Page.Response;
            Response.ClearHeaders();
            Response.AppendHeader("Content-Disposition", "attachment;filename=Sheet1.xls");
            Response.ContentType = "application/ms-excel";
            Response.Write(sql);
            // Response.End stops the page, so only this text is sent.
            Response.End();
        }

        /// <summary>
        /// Caches the template's field codes and names for save, and shows the header the sheet is
        /// expected to have.
        /// </summary>
        protected void ddl_model_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string str1 = "";
            string str2 = "";
            sql = "select * from field_define where  model_type='" + ddl_model.SelectedValue.Replace("'", "''") + "' order by sort_id";
          
            DataTable dt = con.getdatatable(sql, "a");
            int n = dt.Rows.Count;
            if (n > 0)
            {
                for (int i = 0; i < n; i++)
                {
                    str1 = str1 + "," + dt.Rows[i]["field_name"].ToString();
                    str2 = str2 + "," + dt.Rows[i]["field_value"].ToString();
                }
                // The value has a leading comma, such as ",r1,r2", so it can be appended straight
                // after the fixed columns in the insert.
                field_name = str1;//存定义字段，以备后面使用
                field_value = str2;
                lb_sys.Text="工号,员工姓名,部门,年,月"+str2;
            }
            else
            {
                // An empty lb_sys later marks the template as new in btn_test_Click.
                lb_sys.Text = "";
            }
        }

        //读取Excel表检查数据
        protected void btn_test_Click(object sender, System.EventArgs e)
        {
            string model = ddl_model.SelectedValue;
            if (model == "")
            {
                ShowMessage("先选择模版类型!");

                return;
            }
            if (fileup.Value == "")
            {
                ShowMessage("请选择上传文件!");
                return;
            }
            // The column letters and row number form the range's end cell. For example, "H" and
            // "200" give "H200", which is read as a1:H200. Both may be empty, and then the whole
            // sheet is read.
            string sheet_name = tb_ls.Text + tb_hs.Text;
            if (!System.Text.RegularExpressions.Regex.IsMatch(sheet_name, "^[A-Za-z]*[0-9]*$"))
            {
                ShowMessage("到列请输入字母，行请输入数字!");
                return;
            }
            // Only the file name part is kept from the client's path.
            string filename = this.fileup.PostedFile.FileName;
            filename = System.IO.Path.GetFileName(filename);
            string fileExtension = System.IO.Path.GetExtension(filename);
            if (fileExtension != ".xls")
            {
                ShowMessage("上传文件扩展名必须是xls!");
                return;
            }
            // A yyyyMMddHHmmss prefix keeps repeated uploads of the same file name from
            // overwriting each other.
            string adddate = System.DateTime.Now.ToString("yyyyMMddHHmmss");//文件名重命名
            string path = adddate + filename;
            
            string filepath = Server.MapPath("../../upfile/") + path;
            try
            {
                fileup.PostedFile.SaveAs(filepath);
            }
            catch
            {
                ShowMessage("文件上传失败，请检查服务器中upfile目录的访问权限或Excel文件是否占用!");
                return;
            }
            // HDR=Yes turns the first sheet row into column names; IMEX=1 makes the driver read
            // mixed-type columns as text.
            string strConn = "Provider = Microsoft.Jet.OLEDB.4.0 ; Data Source = '" + filepath + "';Extended Properties='Excel 8.0;HDR=Yes;IMEX=1;'";
            OleDbConnection myconn = new OleDbConnection(strConn);
            if (sheet_name != "")
                sql = "select * from [Sheet1$a1:" + sheet_name + "]";//从Excel中选出你想要的那些行来。
            else
                sql = "select * from [Sheet1$]";
            OleDbDataAdapter myOleDbDataAdapter = new OleDbDataAdapter(sql, myconn);
            myDs = new DataSet();//注意在这里如果没有虚拟化Dataset，那么sqlDataAdapter会自动帮我们虚拟化。但是为确保我们的Dataset数据是正确的，还是手动虚拟话我们的Dataset比较好
            try
            {
                myOleDbDataAdapter.Fill(myDs);
            }
            catch (Exception)
            {
                ShowMessage("无法读取excel表数据，请确保Excel工作表名称为‘sheet1’或检查有效数据区域!");
                return;
            }
            if (myDs.Tables[0].Rows.Count == 0)
            {
                ShowMessage("上传文件无记录!");
                return;
            }
            else
            {
                // The sheet's column names are joined with commas into the same shape as lb_sys.
                string str = "";
                if (myDs.Tables[0].Columns.Count > 0)
                {
                    for (int i = 0; i < myDs.Tables[0].Columns.Count; i++)
                    {
                        if (str == "")
                            str = myDs.Tables[0].Columns[i].ToString();
                        else
                            str = str + "," + myDs.Tables[0].Columns[i].ToString();
                    }
                    lb_excel.Text = str;
                }
                else
                {
                    ShowMessage("上传表格列为空!");
                    return;
                }
               
                // Save is enabled whether or not the headers match. The comparison below only sets
                // a hint.
                btn_save.Enabled = true;

                //验证表格规则
                if (lb_sys.Text != "")
                {
                    // This is an exact string match, so order, spelling and the number of columns
                    // must all agree.
                    if (lb_sys.Text == lb_excel.Text)
                    {
                        lb_ts.Text = "系统项目和Excel表格项目一致,可以导入!";
                    }
                    else
                    {
                        lb_ts.Text = "项目不一致,请修改Excel导入表和系统项目一致或者新增加一个模板导入!";
                    }
                }
                else
                {
                    lb_ts.Text = "新增模板,继续导入!";
                }//end if/else验证表格规则
            }//end if/elseis 判断有无记录
           
          }
    }
}
