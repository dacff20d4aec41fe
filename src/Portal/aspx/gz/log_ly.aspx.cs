/*
 * Shows the signed-in user's messages and replies from t_topic in MessageGrid, highest id first,
 * lets the user post a message when AuthCode1.IsMatch holds, and lets them delete their own
 * messages. Each row's client onclick calls OnRowClick, which stores the row id in
 * SelectedIdField, and lkbtn_Click reads that hidden field on postback. After an insert or a
 * delete, DataGridDataBind runs the query again so the grid matches the table.
 */
using System;
using galdevio;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using galdevio.modules;
using System.Data.SqlClient;
using Vincent.AutoAuthCode;


namespace Portal.aspx.gz
{
    public class MessageBoardPage : pagebase
    {
        public string sql;
        public string msg;
        public string id
        {
            get
            {
                if (ViewState["id"] == null) return "";
                return (string)ViewState["id"];
            }
            set
            {
                ViewState["id"] = value;
            }
        }
        private csqlcon con = new csqlcon();
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                DataGridDataBind();
            }
        }
        private void DataGridDataBind()
        {
            // Rows are limited to the current per.Userid and ordered by id descending.
            sql = "select id,per_id,ly_date,ly_content,fk_date,fk_content from t_topic  where per_id='" + per.Userid.ToString() + "' order by id desc";
            DataView dv = new DataView();
            try
            {
                dv = con.getdataview(sql, "a");
            }
            catch
            {
                // If the query fails, the grid keeps its earlier binding and only a message is
                // shown.
                this.ShowMessage("没有相关数据!");
                return;
            }
            
            MessageGrid.DataSource = dv;
            // Declaring id as the data key lets gdv_RowDataBound read each row's id from DataKeys.
            MessageGrid.DataKeyNames = new string[] { "id" };
            MessageGrid.DataBind();

        }
        #region Web 窗体设计器生成的代码
        protected System.Web.UI.WebControls.Button btn_save;
        protected System.Web.UI.WebControls.Label Label13;
        protected System.Web.UI.WebControls.TextBox tb_ly_content;
        protected System.Web.UI.WebControls.Label Label1;
        protected Vincent.AutoAuthCode.AuthCode AuthCode1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
        protected System.Web.UI.WebControls.GridView MessageGrid;
        protected System.Web.UI.HtmlControls.HtmlInputHidden SelectedIdField;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;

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

        protected void bnt_Save_Click(object sender, System.EventArgs e)
        {
            // Empty content is ignored without a message; text made only of spaces still passes.
            if (tb_ly_content.Text == "") return;
            if (!AuthCode1.IsMatch)
            {
            }
            else
            {
                //	添加修改记录
                sql = "insert into t_topic(per_id,ly_date,ly_content) values('" + per.Userid.ToString() + "','"
                    + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "','" + tb_ly_content.Text.Replace("'", "''") + "')";
                // fk_date and fk_content are left unset, ly_date is the server's local time as
                // text, and quotes in the content are doubled.
                try
                {
                    con.executesql(sql);
                    this.ShowMessage("保存成功!");
                    tb_ly_content.Text = "";
                    // Clearing the box and rebinding shows the new message at the top of the grid.
                    DataGridDataBind();

                }
                catch
                {
                    this.ShowMessage("保存失败!");
                }
            }

        }

        protected void gdv_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The grid keeps no data between postbacks, so it has to be bound again after the page
            // index changes.
            MessageGrid.PageIndex = e.NewPageIndex;
            DataGridDataBind();
        }
        protected void lkbtn_Click(object sender, EventArgs e)
        {
            string id = SelectedIdField.Value;
            int idValue;
            // TryParse means only an integer reaches the SQL text, and the @per_id parameter
            // limits deletion to the user's own rows; an id belonging to someone else deletes
            // nothing but still reports success.
            if (id != "" && id != null && int.TryParse(id, out idValue))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("delete from t_topic where id=" + idValue + " and per_id=@per_id", con.sqlcon);
                    cmd.Parameters.AddWithValue("@per_id", per.Userid);
                    con.sqlcon.Open();
                    cmd.ExecuteNonQuery();
                    con.sqlcon.Close();
                    this.ShowMessage("删除成功!");
                    DataGridDataBind();
                }
                catch
                {
                    this.ShowMessage("删除失败!");
                }
            }
        }
        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // RowIndex indexes the DataKeys of the current page, so id_v is this row's id.
                string id_v = MessageGrid.DataKeys[e.Row.RowIndex].Value.ToString();
                e.Row.Attributes.Add("onclick", "OnRowClick('MessageGrid','SelectedIdField','" + id_v + "')");
            }
        }

    }
}
