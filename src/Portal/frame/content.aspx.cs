/*
 * Backs a frame content page whose Page_Load does nothing, so the page shows its markup with form1
 * and Image1 unchanged.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Portal.frame
{
    public class content : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Image Image1;

        protected void Page_Load(object sender, System.EventArgs e)
        {

        }
    }
}
