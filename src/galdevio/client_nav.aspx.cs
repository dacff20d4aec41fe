/*
 * Marks the btn_ly link red when the current user has any t_topic row with a non-empty fk_content,
 * and black otherwise, checking again on every request, postbacks included.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;

namespace galdevio
{
    public class client_nav : pagebase
    {
        csqlcon con = new csqlcon();
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.LinkButton LinkButton1;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.LinkButton btn_ly;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.LinkButton btnRePwd;
        protected System.Web.UI.WebControls.Label Label4;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The user id from per is embedded with its single quotes doubled. Rows whose
            // fk_content is NULL do not satisfy <>'' and so are not counted.
            string sql = "select * from t_topic where per_id='" + per.Userid.Replace("'", "''") + "' and fk_content<>'' ";
            DataTable dt = con.getdatatable(sql, "b");
            if (dt.Rows.Count > 0)
            {
                btn_ly.ForeColor = Color.Red;
            }
            else
            {
                btn_ly.ForeColor = Color.Black;
            }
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
    }
}
