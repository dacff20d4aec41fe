/*
 * Sets s_name to the logged-in user's per.Username and s_sex to a form of address picked from
 * per.Sex. Both fields stay empty when the name is null or empty.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace galdevio.frame
{
	/// <summary>
	/// title 的摘要说明。
	/// </summary>
	public class title : pagebase
	{
		public string s_sex="";
		public string s_name="";
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
            string name = per.Username;
            if (name != null && name != "")
            {
                s_sex = per.Sex;
                s_name = name;
                // Any value other than "男" gets "女士", including an empty Sex.
                if (s_sex == "男")
                {
                    s_sex = "先生";
                }
                else
                {
                    s_sex = "女士";
                }
            }
		}
        #region Web 窗体设计器生成的代码
        protected System.Web.UI.WebControls.Label Label1;

        
		#endregion
	}
}
