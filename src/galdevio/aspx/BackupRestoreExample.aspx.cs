/*
 * Backs up and restores the configured SQL Server database to .bak files in a BAK folder two
 * levels above the page, and lists those files in a paged grid. Page_Load wires the pager, seeds a
 * default file name on first load and rebinds the grid through MyFileBind on every request. The
 * backup, restore and pager-delete handlers each rebind the grid again when they finish. The name
 * in pathTextBox is the shared state: each handler reduces it to a bare name with Path.GetFileName
 * and appends .bak. Restore first calls KillSPID to end sessions on the target database, then runs
 * RESTORE over its own connection.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using galdevio.aspx;
using System.Data.SqlClient;
using System.IO;

namespace galdevio.aspx
{
    public class BackupRestoreExample : System.Web.UI.Page
    {
        public string msg = "";
        /// <summary>
        /// Connection string for the BACKUP and RESTORE commands. The SqlConn string in conn is
        /// only opened and closed in Page_Load, and the Sqlconn2 string in tmpConnectionString
        /// feeds KillSPID's two connections.
        /// </summary>
        private string ConnStr = System.Configuration.ConfigurationSettings.AppSettings["Sqlconn1"]; 
        private string conn = System.Configuration.ConfigurationSettings.AppSettings["SqlConn"];
        /// <summary>
        /// Database that both backup and restore target; it also starts the default file name.
        /// </summary>
        private string DBname = System.Configuration.ConfigurationSettings.AppSettings["DBname"];
        private string tmpConnectionString = System.Configuration.ConfigurationSettings.AppSettings["Sqlconn2"]; 
        #region Web 窗体设计器生成的代码
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.HtmlControls.HtmlInputText pathTextBox;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Button backupButton;
        protected System.Web.UI.WebControls.Button restoreButton;
        protected System.Web.UI.WebControls.DataGrid grdSQ;
        protected System.Web.UI.WebControls.Label infoLabel;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd;
        protected galdevio.modules.Pager Pager1;

        /// <summary>
        /// Set by grdSQ_ItemDataBound to the running row number of the last bound row.
        /// </summary>
        private int CurrentPage;
        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
            Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);
            Pager1.btn_add.Visible = false; //显示或隐藏增加信息按钮
            Pager1.btn_modify.Visible = false;

            // Returning false from the client confirm cancels the postback, so a backup runs only
            // after the user accepts the warning that a file with the same name is overwritten.
            backupButton.Attributes.Add("onclick", "javascript:return confirm('如果有相同文件名，将会覆盖，是否确认用此文件名？');");            
            
            if (!IsPostBack)
                pathTextBox.Value = DBname + DateTime.Now.ToString("yyMMdd");
            
            // Opening this connection makes the page throw before the grid is bound if the SqlConn
            // database can't be reached; nothing is queried on it.
            SqlConnection myConnection = new SqlConnection(conn);
            myConnection.Open();
            myConnection.Close();
            // The grid is rebound on every request, postbacks included, before any click handler
            // runs.
            MyFileBind();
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
            this.grdSQ.ItemDataBound += new DataGridItemEventHandler(this.grdSQ_ItemDataBound);
        }
        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            // Only the pager's delete action removes a file; every other pager action just rebinds
            // the grid.
            if (Pager1.msg == "del")
            {
                string filename = pathTextBox.Value;
                if (filename == "")
                    infoLabel.Text = "请选择一条记录!";
                else
                {
                    // GetFileName drops any directory part typed into the box, so the path points
                    // into the BAK folder. The extension is appended because the row click stores
                    // the name without .bak.
                    string fname = Server.MapPath("../../BAK/" + Path.GetFileName(pathTextBox.Value) + ".bak");
                    if (File.Exists(fname))
                    {
                        try
                        {
                            File.Delete(fname);
                        }
                        catch
                        {
                            // A failed delete only reports a permission message; the grid is still
                            // rebound below.
                            infoLabel.Text = "文件删除权限不够，请设置bak目录的完全访问权限。";
                        }
                    }
                }
                MyFileBind();
                hd.Value = "";
            }
            else
                MyFileBind();    
        
        }

  
        #endregion
        public void MyFileBind()
        {
            DirectoryInfo thedirInfo = new DirectoryInfo(Server.MapPath("../../BAK/"));//建立一个文件信息对象
            // The folder is listed twice, once for the grid's data and once for the count the
            // pager uses to size its pages.
            grdSQ.DataSource = thedirInfo.GetFiles("*.bak");
            Pager1.RecordCount = thedirInfo.GetFiles("*.bak").Length;
            Pager1.SetPageGrid(grdSQ);
            grdSQ.DataBind();
        }

        protected void backupButton_Click(object sender, System.EventArgs e)
        {
            // Built the same way as in the delete path: bare file name plus .bak inside the mapped
            // BAK folder.
            string path = this.Page.MapPath("../../BAK/" + Path.GetFileName(pathTextBox.Value) + ".bak");
            string theDBname = DBname;

            // The batch runs in master, and the database name and file path go in as parameters,
            // which BACKUP DATABASE accepts as variables.
            string sqlstr = "use master;";
            sqlstr += "backup database @dbname to disk = @path;";
            SqlCommand myCommand = new SqlCommand(sqlstr, new SqlConnection(ConnStr));

            myCommand.Parameters.Add("@dbname", SqlDbType.Char);
            myCommand.Parameters["@dbname"].Value = theDBname;
            myCommand.Parameters.Add("@path", SqlDbType.Char);
            myCommand.Parameters["@path"].Value = path;
            try
            {
                myCommand.Connection.Open();
                myCommand.ExecuteNonQuery();
                // The message shows the name as typed, while the file on disk uses only its
                // GetFileName part.
                infoLabel.Text = "备份成功! 您备份的文件名是:" + pathTextBox.Value + ".bak";
            }
            catch (Exception Err)
            {
                infoLabel.Text = "备份失败<br>" + Err.ToString();
            }
            finally
            {
                // The connection is closed and the list refreshed whether or not the backup
                // succeeded, so a new file appears at once.
                myCommand.Connection.Close();
                MyFileBind();
            }        
        }

        protected void restoreButton_Click(object sender, System.EventArgs e)
        {
            string path = this.Page.MapPath("../../BAK/" + Path.GetFileName(pathTextBox.Value) + ".bak");
            string theDBname = DBname;
            // Switching to master keeps this connection from using the database that RESTORE is
            // about to overwrite.
            string sqlstr = "use master;";
            sqlstr += "restore database @dbname from disk = @path;";
            SqlCommand myCommand = new SqlCommand(sqlstr, new SqlConnection(ConnStr));


            myCommand.Parameters.Add("@dbname", SqlDbType.Char);
            myCommand.Parameters["@dbname"].Value = theDBname;
            myCommand.Parameters.Add("@path", SqlDbType.Char);
            myCommand.Parameters["@path"].Value = path;


            try
            {
                // Sessions on the target database are ended first so the restore can get exclusive
                // use. KillSPID catches its own errors, so the restore is still attempted if that
                // step fails.
                KillSPID(theDBname);
                myCommand.Connection.Open();
                myCommand.ExecuteNonQuery();
                infoLabel.Text = "恢复成功!因数据库已经关闭,请重新登陆";
            }
            catch (Exception Err)
            {
                infoLabel.Text = "恢复失败<br>" + Err.ToString();

            }
            finally
            {
                myCommand.Connection.Close();
                MyFileBind();
            }
        }

        /// <summary>
        /// Reads the session ids connected to the named database from master..sysprocesses and
        /// sends KILL for each one. The KILL commands go over a second connection because the first
        /// stays busy with the open reader. Errors go to infoLabel instead of being thrown, and
        /// restoreButton_Click then overwrites that label with its own result.
        /// </summary>
        private void KillSPID(string DBName)
        {
            string strDBname = DBName;
            string strSPID = string.Empty;
            string strSQL = string.Empty;

            try
            {
                SqlConnection conn = new SqlConnection();
                SqlConnection conn2 = new SqlConnection();

                conn.ConnectionString = tmpConnectionString;
                conn2.ConnectionString = tmpConnectionString;

                conn.Open();
                conn2.Open();

                strSQL = "select spid from master..sysprocesses where dbid=db_id('" +
                    strDBname + "')";
                SqlCommand comm = new SqlCommand(strSQL, conn);
                SqlDataReader Reader = comm.ExecuteReader();

                SqlCommand comm2 = new SqlCommand();
                comm2.Connection = conn2;
                while (Reader.Read())
                {
                    strSPID = "kill " + Reader["spid"].ToString();
                    comm2.CommandText = strSPID;
                    comm2.CommandType = System.Data.CommandType.Text;
                    comm2.ExecuteNonQuery();
                }
                Reader.Close();
                conn.Close();
                conn2.Close();
            }
            catch (Exception err)
            {
                infoLabel.Text = err.ToString();
            }
        }
        
        private void grdSQ_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Header and footer items have ItemIndex -1 and keep their text. The number continues
            // across pages: item 0 on page 3 with PageSize 10 gets 0 + 1 + 2 * 10 = 21.
            if (e.Item.ItemIndex != -1)
            {
                int RowIndex = e.Item.ItemIndex + 1 + (Pager1.CurrentPageIndex - 1) * Pager1.PageSize;
                CurrentPage = RowIndex;
                e.Item.Cells[0].Text = RowIndex.ToString();
            }

            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                //合成列表
                string id = e.Item.Cells[1].Text.Substring(0, e.Item.Cells[1].Text.Length - 4);
                // Cell 1 holds the file name, and cutting its last four characters removes .bak. A
                // row for mydb1.bak therefore puts mydb1 into pathTextBox when clicked.
                e.Item.Attributes.Add("onclick", "OnRowClick('grdSQ','pathTextBox','" + id + "')");
            }
        }
    }
}
