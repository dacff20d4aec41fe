/*
 * Signs in through default.aspx and checks the redirect target, the alerts and the rows added to
 * t_log. WithInfo swaps t_system_info's sn and start around a body and restores both in finally,
 * so the trial and serial tests leave that shared row as they found it. TrialDate produces the
 * encrypted start value that the site writes and that the tests compare against.
 */
using System.Security.Cryptography;
using System.Text;

/// <summary>Sign-in (default.aspx): where each user lands, the refusals, t_log, the trial and the serial; the session guard.</summary>
public class SignInTests
{

    /// <summary>
    /// In these tests a successful sign-in adds a row with if_ok '1' and a refused one adds a row
    /// with '0'.
    /// </summary>
    static long LogRows(string per, string ok) => (long)Db.Scalar("select count(*) from t_log where per_id=$1 and if_ok=$2", per, ok);

    [Fact]
    public void SignIn_SendsAdminEmployeeAndFirstTimeUserToTheirPages_AndLogs()
    {
        // admin signs in throughout the tests, so its count is compared before and after rather
        // than checked outright.
        long before = LogRows("admin", "1");
        Assert.EndsWith("/galdevio/frame/main.aspx", Web.SignIn("admin", "admin").Location);
        Assert.Equal(before + 1, LogRows("admin", "1"));

        string emp = Db.NewPerson("S");
        // A fresh person has no earlier t_log rows, so the count is exactly 1.
        Assert.EndsWith("/galdevio/frame/client.aspx", Web.SignIn(emp, "pw").Location);
        Assert.Equal(1, LogRows(emp, "1"));

        // Flag '1' marks a person who must change the password, and sign-in sends them to the
        // change page with flag=1.
        string first = Db.NewPerson("S", "1");
        Assert.EndsWith("/galdevio/aspx/gz/changepassword.aspx?flag=1", Web.SignIn(first, "pw").Location);
    }

    [Fact]
    public void SignIn_RefusesEmptyNameAndWrongPassword()
    {
        var w = Web.SignIn("", "x");
        // A refused sign-in returns the page without a redirect, so Location is null.
        Assert.Null(w.Location);
        Assert.Contains("请输入用户名!", w.Alerts);

        string emp = Db.NewPerson("S");
        w = Web.SignIn(emp, "wrong");
        Assert.Null(w.Location);
        Assert.Contains("用户名或密码输入错误，请重输入!", w.Alerts);
        Assert.Equal(1, LogRows(emp, "0"));
    }

    /// <summary>Runs <paramref name="body"/> with t_system_info's sn and start set as given, then puts them back.</summary>
    static void WithInfo(string sn, string start, Action body)
    {
        // Both values are read before the change so that finally can write them back even if body
        // throws.
        string oldSn = Db.Scalar("select sn from t_system_info") as string, oldStart = Db.Scalar("select start from t_system_info") as string;
        try { Db.Exec("update t_system_info set sn=$1, start=$2", sn, start); body(); }
        finally { Db.Exec("update t_system_info set sn=$1, start=$2", oldSn, oldStart); }
    }

    /// <summary>The trial start as the site stores it (DES over the date text, in hex).</summary>
    static string TrialDate(DateTime d)
    {
        var des = DES.Create();
        des.Key = des.IV = Encoding.ASCII.GetBytes("YOUR_KEY");
        // The date text is encrypted with DES using the key as the IV too; TransformFinalBlock
        // pads the 10 bytes to 16, which gives 32 hex digits.
        return Convert.ToHexString(des.CreateEncryptor().TransformFinalBlock(Encoding.UTF8.GetBytes(d.ToString("yyyy-MM-dd")), 0, 10));
    }

    [Fact]
    public void Trial_StartsAtFirstSignIn_ShowsDaysLeft_AndEndsAfter60Days()
    {
        WithInfo("", "", () =>
        {
            var w = Web.SignIn("admin", "admin");
            Assert.EndsWith("frame/main.aspx", w.Location);
            // The first sign-in stores today's encrypted date as start, and the bottom frame
            // counts 60 days left from it.
            Assert.Equal(TrialDate(DateTime.Today), Db.Scalar("select start from t_system_info"));
            Assert.Contains("试用期还剩 60 天!", w.Get(Web.Root + "frame/bottom.aspx").Html);
        });
        // A start 61 days back is past the 60-day trial, so sign-in gives no redirect and shows
        // the expiry text.
        WithInfo("", TrialDate(DateTime.Today.AddDays(-61)), () =>
        {
            var w = Web.SignIn("admin", "admin");
            Assert.Null(w.Location);
            Assert.Contains("试用到期!", w.Html);
        });
    }

    [Fact]
    public void Serial_ThatDoesNotFitThisMachine_IsRefused()
    {
        // A serial that does not fit this machine's code is refused at sign-in.
        WithInfo("0123456789ABCDEF", "", () =>
        {
            var w = Web.SignIn("admin", "admin");
            Assert.Null(w.Location);
            Assert.Contains("非授权软件!", w.Html);
        });
    }

    [Fact]
    public void SessionGuard_SendsASignedOutVisitorToTheSignInPage()
    {
        // A new Web has no session cookie; each page, including one opened through showModal,
        // answers with an alert and a script that sends the top window to default.aspx.
        foreach (var page in new[] { "frame/list.aspx", "frame/title.aspx", "aspx/showModal.aspx?url=sys/role_edit.aspx" })
        {
            var w = new Web().Get(Web.Root + page);
            Assert.Contains("您长时间没有操作本系统或者没有登录系统,请重新登录。", w.Alerts);
            Assert.Contains("window.top.location ='/galdevio/default.aspx'", w.Html);
        }
    }
}
