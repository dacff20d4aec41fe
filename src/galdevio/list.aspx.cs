/*
 * Builds the side-menu HTML for the logged-in user into strHtml, with a salutation in s_name and
 * s_sex and any error script in msg for the page markup. Page_Load does nothing when per.Userid is
 * empty; otherwise getRole runs before createhtml, which reads role_id. createhtml gathers the
 * menu ids granted with if_query=1, both through the user's roles and directly to the user. Then,
 * for each top-level menu, it lists the permitted children as links, leaving out top-level menus
 * that have none.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace galdevio
{
	/// <summary>
	/// List 的摘要说明。
	/// </summary>
	public class list : pagebase
	{
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        private csqlcon con = new csqlcon();
        public string strHtml = "";
        public string msg = "";
        public string userid = "";
        public string s_sex = "";
        public string s_name = "";
        public string menuId = "";
        public int num = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
           
                userid = per.Userid;
                if ((userid == null) || (userid == ""))
                {
                }
                else
                {
                    getRole(userid); //得到以，分隔的角色ID
                    try
                    {
                        // Any exception while building the menu is turned into an alert script in
                        // msg instead of failing the page.
                        createhtml();
                    }
                    catch { msg = "alert('菜单加载失败!')"; }
                }

        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        #endregion
        private void InitializeComponent()
        {

        }

        private void createhtml()
        {

            string strR = "";

            string s_parentname;
            string s_parentID;

            string s_Menu = "";

            string username = per.Username;
            if ((username == null) || (username == ""))
            {
          
            }
            else
            {
                s_sex = per.Sex;
                s_name = username;

                // The salutation depends only on whether per.Sex equals this one literal; any
                // other value, including empty, gets the other form.
                if (s_sex == "男")
                {
                    s_sex = "先生";
                }
                else
                {
                    s_sex = "女士";
                }
            }
            #region


            string sqltext = "select * from t_system_menu where farther_id=0 order by sort_id";
            DataSet ds = con.getdataset(sqltext);

            string S_RoleID = role_id;
            // With no roles the IN list becomes '', so the query stays valid and matches nothing.
            if (S_RoleID == "" || S_RoleID == null)
            {
                S_RoleID = "''";
            }
            string sqlstr = "select menu_id from t_system_role_right where role_id in (" + S_RoleID + ") and if_query=1";
            DataSet myds = con.getdataset(sqlstr);
            // menuId collects ids from both queries, each followed by a comma; duplicates are
            // kept, which IN tolerates.
            for (int i = 0; i < myds.Tables[0].Rows.Count; i++)
            {
                menuId = menuId + myds.Tables[0].Rows[i]["menu_id"].ToString() + ",";
            }
            string sqlstr2 = "select menu_id from t_system_user_right where user_id='" + userid.Replace("'", "''") + "' and if_query=1";
            DataSet myds2 = con.getdataset(sqlstr2);
            for (int i = 0; i < myds2.Tables[0].Rows.Count; i++)
            {
                menuId = menuId + myds2.Tables[0].Rows[i]["menu_id"].ToString() + ",";
            }
            // The trailing comma is cut: role ids 3,5 and user id 7 give "3,5,7," and then
            // "3,5,7". With no rights it becomes "0", so the IN lists below stay valid.
            if (menuId == "")
                menuId = "0";
            else if (myds2.Tables[0].Rows.Count > 0)
                menuId = menuId.Substring(0, menuId.LastIndexOf(','));
            else
                menuId = menuId.Substring(0, menuId.LastIndexOf(','));

            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                s_parentname = ds.Tables[0].Rows[i]["MENU_NAME"].ToString();
                s_parentID = ds.Tables[0].Rows[i]["ID"].ToString();

                // Fetches only permitted children of this parent, in sort_id order.
                string sql = "select * from t_system_menu where id in (" + menuId + ") and farther_id=" + s_parentID + "  order by sort_id";
                DataSet ds2 = con.getdataset(sql);
                s_Menu = "";
                if (ds2.Tables[0].Rows.Count > 0)
                {
                    //样式一

                    strR = strR + "<table width='164' border='0' cellspacing='0' cellpadding='0'><tr><td width='2'></td><td width='161'><table width='161' border='0' cellspacing='0' cellpadding='0'><tr><td width='161' height='28' background='../Image/titlelift.jpg' onclick=menu(" + num
                        + ") style='CURSOR:hand'><table width='161' border='0' cellspacing='0' cellpadding='0'><tr><td colspan='2' height='5'></td></tr><tr><td width='25'></td><td width='136' class='Menu_Title'>&nbsp;&nbsp;" + s_parentname + "</td></tr></table></td></tr>";
                    // num counts only groups that are rendered, and the same value links the
                    // title's menu(num) click to its submenu_num row; the first rendered group
                    // gets 0.
                    s_Menu = "<tr><td height='68' bgcolor='#E0ECFC' id='submenu_" + num + "' style='DISPLAY: block;'><table width='90%' align='center'> ";
                    num = num + 1;
                    for (int j = 0; j < ds2.Tables[0].Rows.Count; j++)
                    {


                        string s_menuURL = ds2.Tables[0].Rows[j]["url"].ToString();
                        string s_menuname = ds2.Tables[0].Rows[j]["MENU_NAME"].ToString();
                        string s_MenuID = ds2.Tables[0].Rows[j]["id"].ToString();


                        // Children without a url are skipped, but the group title is still shown
                        // because permitted children exist.
                        if ((s_menuURL != "") && (s_menuURL != null))
                        {
                            // Children of the top-level menu with this exact name open in a new
                            // window without a menuId; all others open in the 'main' frame with
                            // ?menuId= and the child's id appended.
                            if (s_parentname == "应用系统")
                            {
                                s_Menu = s_Menu + "<tr><td height='22'>&nbsp;&nbsp;&nbsp;&nbsp;<img src='../Image/icon.gif' width='8' height='9'>&nbsp;<a href=" + s_menuURL + " target='_blank' onclick=ShowSession(\"" + s_parentname + "," + s_menuname + "\") >" + s_menuname + "</a></td></tr>";
                            }
                            else
                            {
                                s_Menu = s_Menu + "<tr><td height='22'>&nbsp;&nbsp;&nbsp;&nbsp;<img src='../Image/icon.gif' width='8' height='9'>&nbsp;<a href=" + s_menuURL
                                    + "?menuId=" + s_MenuID + " target='main' onclick=ShowSession(\"" + s_parentname + "," + s_menuname + "\") >" + s_menuname + "</a></td></tr>";
                            }
                        }

                    }
                    // Closes the submenu table and the outer tables opened with the group title.
                    s_Menu = s_Menu + " </table></td></tr></table></td></tr></table>";

                }
                strR = strR + s_Menu;

            }

            strHtml = strR;
            #endregion


        }

    }
}
