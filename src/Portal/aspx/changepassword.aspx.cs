/*
 * Lets the signed-in user change their password. Page_Load looks for flag=1, meaning first use,
 * and puts an alert script in msg. Button1_Click compares the typed old password with the user's
 * t_system_person row, checks that the new password differs from the old one and matches its
 * confirmation, then updates pwd and sets flag to '2'. Button2_Click clears the three boxes.
 * Md5Hash is a standalone hashing helper.
 */
using System;
using galdevio;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;

namespace Portal.aspx
{
    public class changepassword : pagebase
    {
        private csqlcon con = new csqlcon();
        public string msg;
        private string sflag;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Image Image1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox TextBox1;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox TextBox2;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox TextBox3;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Button Button2;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            string sRawUrl = this.Page.Request.RawUrl;
            // Only a RawUrl containing "?flag" is checked, so a flag passed after another
            // parameter, as in &flag=1, is not seen and sflag stays null.
            if (sRawUrl.IndexOf("?flag") > 0)
            {
                // sflag is a plain field, not view state; Button1_Click sees it only because
                // Page_Load runs first on the same postback and reads the flag again.
                sflag = this.Page.Request.Params["flag"].ToString();
                if (sflag == "1")
                {
                    msg = "alert('初次使用请修改密码!')";
                }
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

        protected void Button1_Click(object sender, System.EventArgs e)
        {
            string oldpassword = TextBox1.Text;
            string newpassword = TextBox2.Text;
            string newpassword1 = TextBox3.Text;
            string sql = "select * from t_system_person where per_id='" + per.Userid.ToString() + "'";
            DataSet ds = con.getdataset(sql);
            // Assumes the query returns a row for the current user; the stored pwd value is
            // compared directly with the typed old password.
            if (oldpassword == ds.Tables[0].Rows[0]["pwd"].ToString())
            {
                if (oldpassword == newpassword)
                {
                    msg = "alert('新密码不能和旧密码相同!')";
                }
                else
                {
                    if (newpassword != newpassword1)
                    {
                        // A mismatched confirmation is reported with a script written straight
                        // into the response, while the same-password case goes through msg.
                        Response.Write("<script language=javascript>window.alert('重复输入密码必须一致!');</script>");
                    }
                    else
                    {
                        // The WHERE clause also requires the old password to match, and flag
                        // becomes '2'; single quotes in both passwords are doubled so they stay
                        // inside the SQL literals.
                        string updateSql = "update t_system_person set pwd='" + newpassword.Replace("'", "''") + "',flag='2' where per_id='" + per.Userid.ToString() + "' and pwd='" + oldpassword.Replace("'", "''") + "'";
                        try
                        {
                            con.executesql(updateSql);
                            Response.Write("<script language=javascript>window.alert('密码修改成功!');</script>");
                        }
                        catch
                        {
                            Response.Write("<script language=javascript>window.alert('密码修改失败!');</script>");
                            // Returning here means a failed update never leads to the first-use
                            // redirect.
                            return;
                        }

                        if (sflag == "1")
                        {
                            // Only a first-use change moves the user on to the query page;
                            // otherwise they stay on this page.
                            this.Page.Response.Redirect("../gz/data_query_grid.aspx");
                        }
                    }
                }
            }
            else
                Response.Write("<script language=javascript>window.alert('旧密码输入错误!');</script>");
        }

        protected void Button2_Click(object sender, System.EventArgs e)
        {
            TextBox1.Text = "";
            TextBox2.Text = "";
            TextBox3.Text = "";

        }
        public string Md5Hash(string str, int code)
        {
            // Code 16 keeps the 16 hex characters from index 8 to index 23 of the 32-character
            // lowercase MD5 digest.
            if (code == 16) //16位MD5加密（取32位加密的9~24字符） 
            {
                return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower().Substring(8, 16);
            }
            if (code == 32) //32位加密 
            {
                return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower();
            }
            // Any code other than 16 or 32 returns 32 zeros instead of a hash.
            return "00000000000000000000000000000000";
        }

    }
}
