/*
 * Maintains the SMS gateway settings held in t_system_info and tries them against the gateway. The
 * first request loads the url, account, password and enterprise id from the first row, and saving
 * writes the text boxes back with a parameterized update. The balance and test-send buttons post
 * form-encoded data to the configured url, read the XML reply and report through msg, which holds
 * alert script text. sendOnce and doPostRequest use a different field set and parse the reply text
 * with a regex instead of XML.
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
using System.Net;
using System.Text;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;

namespace galdevio.aspx.sys
{
    public class send_dx : System.Web.UI.Page
    {
        public string msg = "";
        csqlcon con = new csqlcon();


        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.TextBox tb_url;
        protected System.Web.UI.WebControls.HyperLink HyperLink1;
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox tb_ac;
        protected System.Web.UI.WebControls.Label Label10;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox tb_mm;
        protected System.Web.UI.WebControls.Label Label11;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox tb_td;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.TextBox tb_left;
        protected System.Web.UI.WebControls.Button btn_return;

        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.TextBox tb_mobile;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.TextBox tb_test;
        protected System.Web.UI.WebControls.Button btn_save;
        protected System.Web.UI.WebControls.Button btn_test;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                // Only row 0 is used; with no rows the boxes stay empty.
                DataTable dt = con.getdatatable("select * from t_system_info ", "a");
                if (dt.Rows.Count > 0)
                {
                    tb_url.Text = dt.Rows[0]["sms_url"].ToString();//短信网关地址
                    tb_ac.Text = dt.Rows[0]["sms_account"].ToString();//帐号
                    tb_mm.Text = dt.Rows[0]["sms_pwd"].ToString();//密码
                    tb_td.Text = dt.Rows[0]["sms_userid"].ToString();//企业ID
                }
            }
        }
        /// <summary>
        /// 查询余额点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btn_return_Click(object sender, EventArgs e)
        {
            string url = tb_url.Text;
            string td = tb_td.Text;
            string ac = tb_ac.Text;
            string mm = tb_mm.Text;
            try
            {
                Encoding myenc = Encoding.GetEncoding("UTF-8");
                // Account and password are URL-encoded as UTF-8, while userid is inserted as
                // typed. The percent-encoded parts are plain ASCII, so encoding the whole string
                // as ASCII keeps them intact.
                string postData = "action=overage&userid=" + td + "&account=" + HttpUtility.UrlEncode(ac, myenc) + "&password=" + HttpUtility.UrlEncode(mm, myenc);
                byte[] bData = Encoding.ASCII.GetBytes(postData);
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
                // ContentLength has to match the bytes written below, or the request fails.
                req.ContentLength = bData.Length;
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(bData, 0, bData.Length);
                }
                XmlDocument doc = new XmlDocument();
                // With no resolver, Load does not fetch external DTDs or entities named in the
                // reply.
                doc.XmlResolver = null;
                using (WebResponse response = req.GetResponse())
                {
                    StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    doc.Load(sr);
                }
                if (doc == null)
                {
                    msg = "alert('请求发生异常')";
                }
                else
                {
                    // Reads the first returnstatus, message and overage elements. If any of them
                    // is missing, Item(0) returns null, and the resulting NullReferenceException
                    // is not one of the two caught types.
                    string result = doc.GetElementsByTagName("returnstatus").Item(0).InnerText;
                    string response_msg = doc.GetElementsByTagName("message").Item(0).InnerText;
                    string left = doc.GetElementsByTagName("overage").Item(0).InnerText;
                    // Success requires an exact match with the literal written here; any other
                    // status shows the gateway's message.
                    if (result == "Sucess")
                    {
                        tb_left.Text = left;
                    }
                    else
                    {
                        msg = "alert('" + response_msg + "')";
                    }
                }
            }
            catch (WebException)
            {
                //网络错误
                msg = "alert('网络错误，无法连接到服务器')";
            }
            catch (XmlException)
            {
                // Reached when the reply is not well-formed XML; connection failures and error
                // HTTP statuses from GetResponse arrive as the WebException above.
                msg = "alert('请求发生异常')";
            }
        }
        /// <summary>
        /// 短信试发点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btn_test_Click(object sender, EventArgs e)
        {
            string url = tb_url.Text;
            string td = tb_td.Text;
            string ac = tb_ac.Text;
            string mm = tb_mm.Text;
            string mobile = tb_mobile.Text;
            string test = tb_test.Text;
            try
            {
                Encoding myenc = System.Text.Encoding.GetEncoding("UTF-8");
                // Same request as the balance query but with action send, plus the mobile number
                // as typed and the URL-encoded message text.
                string postData = "action=send&userid=" + td + "&account=" + HttpUtility.UrlEncode(ac, myenc) + "&password=" + HttpUtility.UrlEncode(mm, myenc)
                    + "&mobile=" + mobile + "&content="+HttpUtility.UrlEncode(test, myenc);
                byte[] bData = System.Text.Encoding.ASCII.GetBytes(postData);
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
                req.ContentLength = bData.Length;
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(bData, 0, bData.Length);
                }
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                using (WebResponse response = req.GetResponse())
                {
                    StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    doc.Load(sr);
                }
                if (doc == null)
                {
                    msg = "alert('请求发生异常')";
                }
                else
                {
                    string response_msg = doc.GetElementsByTagName("message").Item(0).InnerText;
                    // Only the message element is checked, and success is the exact text ok;
                    // anything else is shown as the gateway's message.
                    if (response_msg == "ok")
                    {
                        msg = "alert('发送成功')";
                    }
                    else
                    {
                        msg = "alert('" + response_msg + "')";
                    }
                }
            }
            catch (WebException)
            {
                //网络错误
                msg = "alert('网络错误，无法连接到服务器')";
            }
            catch (XmlException)
            {
                msg = "alert('请求发生异常')";
            }
        }
        /// <summary>
        /// Sends one message with another parameter set: the account, the password as authkey, the
        /// enterprise id as cgid and a fixed csid of 1, all inserted without URL encoding.
        /// </summary>
        private void sendOnce(string m, string c)
        {
            string wbsUrl = tb_url.Text;
            string ac = tb_ac.Text;
            string mm = tb_mm.Text;
            string td = tb_td.Text;
            string csid = "1";
            string action = "sendOnce";

            StringBuilder str1 = new StringBuilder();
            str1.Append("action=" + action
                + "&ac=" + ac
                + "&authkey=" + mm
                + "&m=" + m
                + "&cgid=" + td
                + "&csid=" + csid
                + "&c=" + c);

            // The body is encoded as UTF-8 here, while doPostRequest declares no charset and reads
            // the reply as ASCII.
            byte[] bData = Encoding.GetEncoding("utf-8").GetBytes(str1.ToString());
            string result = doPostRequest(wbsUrl, bData);
            // The capture is greedy, from result= up to the last />, and then > and double quotes
            // are stripped. Example: a reply containing result="1"/> yields "1" and then 1, which
            // counts as success. mc[0] throws if nothing matched, as with the empty string
            // returned after a failed post.
            Regex regex = new Regex("result=(.+)/>");
            MatchCollection mc = regex.Matches(result);
            string strResult = mc[0].Groups[1].Value;
            strResult = strResult.Replace(">", "");
            // Any other result leaves msg unchanged.
            if (strResult.Replace("\"", "") == "1")
                msg = "alert('成功!')";
             

        }


        /// <summary>
        /// Posts bData and returns the reply text, or an empty string when the request could not be
        /// written. Errors are reported only through msg, as alert text carrying the exception's
        /// ToString().
        /// </summary>
        private string doPostRequest(string url, byte[] bData)
        {
            HttpWebRequest hwRequest;
            HttpWebResponse hwResponse;

            string strResult = string.Empty;
            try
            {
                hwRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                // The 5000 ms timeout applies to both GetRequestStream and GetResponse.
                hwRequest.Timeout = 5000;
                hwRequest.Method = "POST";
                hwRequest.ContentType = "application/x-www-form-urlencoded";
                hwRequest.ContentLength = bData.Length;
                Stream smWrite = hwRequest.GetRequestStream();
                smWrite.Write(bData, 0, bData.Length);
                smWrite.Close();

            }
            catch (System.Exception e)
            {
                msg = "alert(" + e.ToString() + ")";
                return strResult;
            }

            //get response
            try
            {
                // A failure while reading sets msg but still returns whatever strResult holds,
                // normally the empty string.
                hwResponse = (HttpWebResponse)hwRequest.GetResponse();
                StreamReader srReader = new StreamReader(hwResponse.GetResponseStream(), Encoding.ASCII);
                strResult = srReader.ReadToEnd();
                srReader.Close();
                hwResponse.Close();

            }
            catch (System.Exception e)
            {
                msg = "alert(" + e.ToString() + ")";
            }
            return strResult;
        }
        protected void btn_save_Click(object sender, EventArgs e)
        {
            // The update has no WHERE clause, so every row of t_system_info gets these values;
            // Page_Load reads back row 0.
            SqlCommand cmd = new SqlCommand("update t_system_info set sms_url=@url,sms_account=@ac,sms_pwd=@mm,sms_userid=@td", con.sqlcon);
            cmd.Parameters.AddWithValue("@url", tb_url.Text);
            cmd.Parameters.AddWithValue("@ac", tb_ac.Text);
            cmd.Parameters.AddWithValue("@mm", tb_mm.Text);
            cmd.Parameters.AddWithValue("@td", tb_td.Text);
            // The command uses the helper's shared connection directly, so it is opened and closed
            // here. An exception from ExecuteNonQuery skips both the close and the message.
            con.sqlcon.Open();
            cmd.ExecuteNonQuery();
            con.sqlcon.Close();
            msg = "alert('保存成功!')";
        }
    }
}
