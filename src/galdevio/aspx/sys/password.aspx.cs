/*
 * Recovers a forgotten password by email. On a valid postback it reads the sender mailbox settings
 * from the first row of t_system_info, looks up the stored password for the entered per_id in
 * t_system_person, and mails that password to the address the user typed. The outcome is left in
 * the public msg field as a JavaScript statement rather than shown through a control.
 */
namespace galdevio.aspx.sys
{
    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Net;
    using System.Net.Mail;
    using System.Text;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Xml.Serialization;
    using Vincent.AutoAuthCode;

    /// <summary>
    /// password 的摘要说明。
    /// </summary>
    public class password : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Label Label1;
        protected TextBox tb_perid;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected Label Label2;
        protected TextBox tb_email;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected RegularExpressionValidator RegularExpressionValidator1;
        protected Label Label3;
        protected AuthCode AuthCode1;
        protected Button btn_pwd;
        protected Button btn_close;

        csqlcon con = new csqlcon();
        /// <summary>
        /// Holds the JavaScript to run after the click: an alert, plus window.close() on success.
        /// It stays empty if validation stops the handler.
        /// </summary>
        public string msg = "";
        
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }

        protected void btn_pwd_Click(object sender, EventArgs e)
        {
            // If any validator on the page fails, nothing is read or sent.
            if (!this.IsValid) return;
            
            string pwd = "";
            string yxdz = "", host = "", user = "", passwordUser = "", port = "";
            string topic = "", content = "";

            #region 系统设置 读取
            // Only the first row is used. If the table is empty, every mailbox setting stays an
            // empty string.
            System.Data.SqlClient.SqlDataReader dr = con.getdatareader("select * from t_system_info");
            if (dr.Read())
            {
                yxdz = dr["email"].ToString();//邮箱地址
                user = dr["email_user"].ToString();//邮箱名称
                host = dr["email_smtp"].ToString();//邮箱SMTP服务器
                passwordUser = dr["email_pwd"].ToString();//邮箱密码
                port = dr["email_port"].ToString();//邮箱端口号               
            }
            dr.Close();
            // The reader and the shared connection are closed before the next query runs on the
            // same csqlcon.
            con.sqlcon.Close();
            #endregion

            SmtpClient sc = new SmtpClient();
            // Doubling single quotes keeps an apostrophe in the id as literal text. An unknown id
            // sets an alert and returns before any mail object is built.
            DataTable dt = con.getdatatable("select pwd from t_system_person where per_id='" + tb_perid.Text.Replace("'", "''") + "'", "a");
            if (dt.Rows.Count > 0)
                pwd = dt.Rows[0]["pwd"].ToString();
            else
            {
                msg = "alert('该用户不存在,请重输!')";
                return;
            }

            SmtpClient client = new SmtpClient();
            client.DeliveryMethod = SmtpDeliveryMethod.Network;

            //设置smtp主机
            client.Host = host;
            //设置smtp端口
            int portNumber;
            // A stored port that is not a whole number leaves Port at the client's default.
            if (int.TryParse(port, out portNumber))
                client.Port = portNumber;
            //设置发件人身份的票据
            client.Credentials = new NetworkCredential(user, passwordUser);

            topic = "找回密码";
            // For example, per_id "admin" with stored password "abc" gives the body "admin
            // 登录密码：abc".
            content = tb_perid.Text + " 登录密码：" + pwd;
            MailMessage mm = new MailMessage(yxdz, tb_email.Text);
            mm.Subject = topic;
            mm.Body = content;
            //邮件正文编码           
            mm.BodyEncoding = System.Text.Encoding.UTF8;
            //发送HTML格式的邮件体 
            mm.IsBodyHtml = true;
            //设置优先级
            mm.Priority = MailPriority.High;
            // Any exception from Send becomes the failure alert. The window is only closed on
            // success.
            try
            {
                client.Send(mm);
                msg = "alert('发送成功!');window.close();";
            }
            catch
            {
                msg = "alert('发送失败,请联系管理员!')";
            }

        }
    }
}
