namespace galdevio.aspx.sys
{
    using System;
    using Portal;
    using System.Data;
    using System.Data.OleDb;
    using System.Management;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    /// <summary>
    /// system_set 的摘要说明。
    /// </summary>
    public class system_set : pagebase
    {
        csqlcon con = new csqlcon();
        DES des = new DES();
        protected HtmlForm form1;
        protected LinkButton lk_info;
        protected HtmlTable table_info;
        protected HtmlTextArea content;
        protected Button Button1;

        /// <summary>
        /// Kept in ViewState so it survives postbacks, and read as false when never set. It decides
        /// whether Button1_Click inserts or updates.
        /// </summary>
        public bool isnew
        {
            set { this.ViewState["isnew"] = value; }
            get
            {
                if (this.ViewState["isnew"] == null)
                    return false;
                return (bool)this.ViewState["isnew"];
            }
        }
        protected HtmlInputHidden content2;
        protected LinkButton lk_reg;
        protected HtmlTable table_reg;
        protected Label Label4;
        protected Label Label1;
        protected TextBox tb_custom;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected Label Label3;
        protected TextBox tb_jq;
        protected Button btn_jq;
        protected Label Label5;
        protected Label Label2;
        protected TextBox tb_sn;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected Button btn_register;
        protected LinkButton lk_email;
        protected HtmlTable table_email;
        protected Label Label14;
        protected Label Label6;
        protected TextBox tb_email;
        protected RequiredFieldValidator RequiredFieldValidator7;
        protected RegularExpressionValidator RegularExpressionValidator1;
        protected Label Label15;
        protected TextBox tb_user;
        protected RequiredFieldValidator RequiredFieldValidator3;
        protected Label Label7;
        protected TextBox tb_pwd;
        protected RequiredFieldValidator RequiredFieldValidator4;
        protected Label Label8;
        protected TextBox tb_smtp;
        protected RequiredFieldValidator RequiredFieldValidator5;
        protected Label Label9;
        protected TextBox tb_port;
        protected RequiredFieldValidator RequiredFieldValidator6;
        protected CheckBox ck;
        protected ValidationSummary ValidationSummary1;
        protected Button btn_save_eamil;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                string strSql = "select * from t_system_info ";
                DataTable dt = con.getdatatable(strSql,"a");
                if (dt.Rows.Count > 0)
                {
                    // Only the first row is shown, matching the single row the UPDATE statements
                    // assume.
                    this.content.Value = dt.Rows[0]["content"].ToString();//系统版权
                    tb_custom.Text = dt.Rows[0]["custom"].ToString();//用户
                    tb_sn.Text = dt.Rows[0]["sn"].ToString();//sn
                    tb_email.Text = dt.Rows[0]["email"].ToString();//邮箱地址
                    tb_user.Text = dt.Rows[0]["email_user"].ToString();//邮箱名称
                    tb_pwd.Attributes.Add("value", dt.Rows[0]["email_pwd"].ToString());//邮箱密码
                    tb_smtp.Text = dt.Rows[0]["email_smtp"].ToString();//邮箱SMTP服务器
                    tb_port.Text = dt.Rows[0]["email_port"].ToString();//邮箱端口号
                    // A stored "1" checks the box. Any other value, including empty, leaves it
                    // unchecked.
                    this.ck.Checked = dt.Rows[0]["if_use"].ToString() == "1" ? true : false;//是否通知邮箱
                    isnew = false;
                }
                else
                    isnew = true;
            }
        }

        protected void Button1_Click(object sender, System.EventArgs e)
        {
            string cont = this.content.Value;
            string sql = "";
            // The insert sets only content, so every other column gets the table's default.
            if (isnew)
                sql = "insert into t_system_info(content) values('" + cont.Replace("'", "''") + "')";
            else
                sql = "update t_system_info set content='" + cont.Replace("'", "''") + "'";
            try
            {
                con.executesql(sql);
                // Clearing the flag after a successful insert makes a second click update that row
                // instead of inserting another.
                isnew = false;
                ShowMessage("保存成功!");
            }
            catch
            {
                ShowMessage("保存失败,请联系管理员!");
            }
        }

        protected void btn_register_Click(object sender, EventArgs e)
        {
            if (!this.Page.IsValid) 
                return;

            string custom = tb_custom.Text;
            string sn = tb_sn.Text;
            string jqh = getmac();

            //解密
            string sn2 = sn;
            try
            {
                // Decryption uses a fixed key. Any exception, such as bad input format, is treated
                // as a wrong serial and clears the box.
                sn2 = des.DesDecrypt(sn2, "87654321");
            }
            catch
            {
                sn2 = "";
                tb_sn.Text = "";
                ShowMessage("注册号不正确!");
                return;
            }

            // Only the MAC side is trimmed. For example, adapter MAC "00:1A:2B:3C:4D:5E" becomes
            // "001A2B3C4D5E", and the serial must decrypt to exactly that string.
            if (jqh.Trim() != sn2)
            {
                tb_sn.Text = "";
                ShowMessage("注册号不正确!");
                return;
            }

            // The serial is stored as entered, still encrypted, not as its decrypted value.
            string sql = "update t_system_info set custom='" + custom.Replace("'", "''") + "',sn='" + sn.Replace("'", "''") + "'";
            try
            {
                con.executesql(sql);
                ShowMessage("注册成功!");
            }
            catch
            {
                ShowMessage("注册失败!");
            }
        }
        /// <summary>     
        /// 获取MAC地址     
        /// </summary>  
        public string getmac()
        {
            // Stays null if no adapter reports IPEnabled. In that case the Replace call below
            // throws.
            string macAddress = null;

            ManagementClass mc;
            mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();
            // The first IP-enabled adapter in WMI enumeration order wins; later adapters are
            // ignored.
            foreach (ManagementObject mo in moc)
            {
                if ((bool)mo["IPEnabled"] == true)
                {
                    macAddress = mo["MacAddress"].ToString();
                    break;
                }
            }
            mc.Dispose();
            moc.Dispose();
            // WMI returns colon-separated hex pairs. Stripping the colons gives the form the
            // decrypted serial is compared against.
            macAddress = macAddress.Replace(":", "");

            return macAddress;
        }
        //获取机器码
        protected void btn_jq_Click(object sender, EventArgs e)
        {
            // Shows the same colon-free value that btn_register_Click compares the decrypted
            // serial with.
            tb_jq.Text = getmac();
        }
       
        //保存系统邮箱
        protected void btn_save_eamil_Click(object sender, EventArgs e)
        {
            string sql = "";
            string if_use = "";
            if (!IsValid)
                return;
            // Uses the same "1"/"0" encoding that Page_Load reads back into the checkbox.
            if (ck.Checked == true)
                if_use = "1";
            else
                if_use = "0";

            // Every text field has its single quotes doubled. The port is saved as text, and
            // password.aspx later parses it with int.TryParse, keeping the SMTP client's default
            // if parsing fails.
            sql = "update t_system_info set email='" + tb_email.Text.Replace("'", "''") + "',email_user='" + tb_user.Text.Replace("'", "''") + "',email_pwd='" + tb_pwd.Text.Replace("'", "''") + "',email_smtp='" + tb_smtp.Text.Replace("'", "''") + "',email_port='" + tb_port.Text.Replace("'", "''") + "',if_use='" + if_use + "'";
            // With no WHERE clause this rewrites every row. If the table has no row yet, nothing
            // is stored.
            con.executesql(sql);
            ShowMessage("系统邮箱保存成功!");
        }
        protected void lk_info_Click(object sender, EventArgs e)
        {
            // The panel's Visible state is kept in view state, so each click flips it relative to
            // the last postback.
            this.table_info.Visible = !this.table_info.Visible;
        }
        protected void lk_reg_Click(object sender, EventArgs e)
        {
            this.table_reg.Visible = !this.table_reg.Visible;
        }
        //系统邮箱
        protected void lk_email_Click(object sender, EventArgs e)
        {
            this.table_email.Visible = !this.table_email.Visible;
        }
      

    }
}
