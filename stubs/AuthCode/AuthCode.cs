// Stand-in for the Vincent.AutoAuthCode captcha control (AuthCode), written from what the pages in src/ use:
// markup <cc1:AuthCode id="AuthCode1" runat="server"/> and IsMatch. A plain control: it shows a random 4-digit
// code as text beside an input box, keeps the issued code in the session, and IsMatch compares what was posted
// in its box with the code issued on the previous response (case-insensitive). Each render issues a new code.
using System;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Vincent.AutoAuthCode
{
    public class AuthCode : WebControl
    {
        public AuthCode() : base(HtmlTextWriterTag.Span) { }

        private string SessionKey
        {
            get { return "Vincent.AutoAuthCode:" + (Page != null ? Page.AppRelativeVirtualPath : "") + ":" + UniqueID; }
        }

        // The code shown last time, kept in the session.
        private string IssuedCode
        {
            get { return HttpContext.Current.Session[SessionKey] as string; }
            set { HttpContext.Current.Session[SessionKey] = value; }
        }

        /// <summary>True when the text posted in the box equals the code that was shown.</summary>
        public bool IsMatch
        {
            get
            {
                if (Page == null || !Page.IsPostBack) return false;
                string posted = (Page.Request.Form[UniqueID] ?? "").Trim();
                string issued = IssuedCode;
                return issued != null && posted.Length > 0 && string.Equals(posted, issued, StringComparison.OrdinalIgnoreCase);
            }
        }

        private static string NewCode()
        {
            byte[] b = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) rng.GetBytes(b);
            return (BitConverter.ToUInt32(b, 0) % 10000).ToString("0000");
        }

        private string code;

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            code = NewCode(); // issued before the state is saved; clicks earlier in the request still see the old one
            IssuedCode = code;
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<input type=\"text\" name=\"{0}\" id=\"{1}_input\" size=\"6\" maxlength=\"4\" autocomplete=\"off\" /> ",
                UniqueID, ClientID);
            writer.Write("<span class=\"authcode-code\" style=\"font-family:monospace;font-weight:bold;letter-spacing:2px;" +
                         "background:#eee;border:1px solid #ccc;padding:0 4px\">{0}</span>", code);
        }
    }
}
