/*
 * Manages the t_system_info settings row. It edits the notice text that the login page shows,
 * registers the site with a customer name and registration number, deletes gz rows up to a chosen
 * month, and displays this server's MAC value. Page_Load records in ViewState whether the row
 * exists, so the first notice save inserts and later ones update. Registration applies the same
 * rule the login page enforces: the number must decrypt to the colon-free MAC of the first
 * IP-enabled adapter.
 */
using System;
using Portal;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Management;
namespace galdevio.aspx.sys
{
    public class notice : pagebase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlTextArea content;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden content2;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox tb_date1;
        protected System.Web.UI.WebControls.Button btn_del;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox tb_custom;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.TextBox tb_jq;
        protected System.Web.UI.WebControls.Button btn_jq;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox tb_sn;
        protected System.Web.UI.WebControls.Button btn_register;

        csqlcon con = new csqlcon();
        /// <summary>
        /// Decrypts the registration number with the same key string the login page uses.
        /// </summary>
        DES des = new DES();

        /// <summary>
        /// Defaults to false, so when ViewState has no entry the notice is updated rather than
        /// inserted.
        /// </summary>
        public bool isnew
        {
            get
            {
                object o = (this.ViewState["isnew"]);
                return o == null ? false : (bool)o;
            }
            set
            {
                this.ViewState["isnew"] = value;
            }
        }
        /// <summary>
        /// Holds the last delete statement built by btn_del_Click; Page_Load and btn_register_Click
        /// use local variables of the same name instead.
        /// </summary>
        public string sql = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first load reads the row; on postbacks the controls keep their posted
            // values.
            if (!IsPostBack)
            {
                string sql = "select * from t_system_info ";
                DataTable dt = con.getdatatable(sql, "a");
                if (dt.Rows.Count > 0)
                {
                    content.Value = dt.Rows[0]["content"].ToString();
                    tb_custom.Text = dt.Rows[0]["custom"].ToString();
                    tb_sn.Text = dt.Rows[0]["sn"].ToString();
                    isnew = false;
                }
                else
                {
                    isnew = true;
                }
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            string text=content.Value.Replace("'", "''");
            string sql2 = "";
            // Inserts when no row existed at load and updates otherwise; the update has no WHERE
            // clause, so it applies to every row.
            if (isnew)
                sql2 = "insert into t_system_info(content) values('" + text + "')";
            else
                sql2 = "update t_system_info set content='" + text + "'";
            try
            {
                con.executesql(sql2);
                // Once the first insert succeeds, later saves update the same row.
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
            if (tb_custom.Text == "")
            {
                ShowMessage("请输入单位名称!");
            }
            else
                if (tb_sn.Text == "")
                {
                    ShowMessage("请输入注册号!");
                }
                else
                {
                    string custom = tb_custom.Text;
                    // Only the number is trimmed; the customer name is saved as typed.
                    string sn = tb_sn.Text.Trim();
                    string mac = getmac();
                    string sn1 = sn;
                    // A number that cannot be decrypted is rejected like a wrong one, and the box
                    // is cleared.
                    try
                    {
                        sn1 = des.DesDecrypt(sn1, "YOUR_KEY");
                    }
                    catch
                    {
                        sn1 = "";
                        tb_sn.Text = "";
                        ShowMessage("注册号不正确!");
                        return;
                    }
                    // The number is accepted only when it decrypts to this server's getmac value,
                    // so a number issued for another machine is rejected here and would also fail
                    // verify on the login page.
                    if (mac.Trim() != sn1)
                    {
                        tb_sn.Text = "";
                        ShowMessage("注册号不正确!");
                    }
                    else
                    {
                        // Quotes are doubled, and the update has no WHERE clause; if no row
                        // exists, nothing is stored even though success is reported.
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

                }
        }

        protected void btn_del_Click(object sender, EventArgs e)
        {
            string date1 =this.tb_date1.Text ;
            if (date1 != "")
            {
                // tb_date1 is taken as a year-month value, so Y-M becomes Y-M-1, the first day of
                // that month.
                date1 = date1 + "-1";
                // Each gz row's nian and yue are joined into the first day of its month, and every
                // row on or before the chosen month is deleted, the chosen month included; an
                // empty box deletes nothing.
                sql = " delete from gz where convert(datetime,nian+'-'+yue+'-1')<= convert(datetime,'" + date1.Replace("'", "''") + "')";
                try
                {
                    con.executesql(sql);
                    ShowMessage("删除成功!");
                }
                catch
                {
                    ShowMessage("删除失败!");
                }
               
            }
        }
        /// <summary>
        /// Returns the Processorid of the first processor WMI lists, or null when it lists none.
        /// </summary>
        public string getCpu()
        {
            string strCpu = null;
            ManagementClass myCpu = new ManagementClass("win32_Processor");
            ManagementObjectCollection myCpuConnection = myCpu.GetInstances();
            foreach (ManagementObject myObject in myCpuConnection)
            {
                strCpu = myObject.Properties["Processorid"].Value.ToString();
                myObject.Dispose();
                break;
            }
            myCpu.Dispose();
            myCpuConnection.Dispose();
            return strCpu;
        }
        /// <summary>
        /// Works like getmac on the login page, except st starts as null, so with no IP-enabled
        /// adapter the Replace call throws a NullReferenceException instead of returning an empty
        /// string.
        /// </summary>
        public string getmac()
        {
            string st = null;

            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                if ((bool)mo["IPEnabled"] == true)
                {
                    st = mo["MacAddress"].ToString();
                    mo.Dispose();
                    break;
                }

            }
            mc.Dispose();
            moc.Dispose();
            st = st.Replace(":", "");
            return st;

        }
        



      
        /// <summary>
        /// Shows the value a registration number must decrypt to on this server.
        /// </summary>
        protected void btn_jq_Click(object sender, EventArgs e)
        {
            string mac = getmac();
            tb_jq.Text = mac;
        }
    }
}
