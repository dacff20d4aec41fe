/*
 * Exercises password change, password recovery by mail and the message board, reading results from
 * alerts, redirects, grid rows parsed with HtmlAgilityPack, and the database. Captcha-protected
 * forms are passed by scraping the code the page renders as text with Code and posting it back in
 * the same session. The recovery test points the system's mail settings at a local SMTP listener
 * and reads the mail from that listener's log file. Its finally block restores the five mail
 * settings.
 */
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

/// <summary>Change password, forgot password by mail, and the message board (employee log_ly; admin ly_list, ly_edit).</summary>
public class PasswordMessageTests
{

    /// <summary>The captcha code the page shows as text.</summary>
    static string Code(Web w) => Regex.Match(w.Html, @"class=""authcode-code""[^>]*>(\w+)<").Groups[1].Value;

    /// <summary>The text of the data rows of grid <paramref name="id"/>.</summary>
    static List<string> Rows(Web w, string id)
    {
        // tr[td] skips header rows that only hold th cells. SelectNodes returns null when nothing
        // matches, hence the empty fallback.
        var doc = new HtmlDocument(); doc.LoadHtml(w.Html);
        return (doc.DocumentNode.SelectNodes($"//table[@id='{id}']//tr[td]") ?? Enumerable.Empty<HtmlNode>()).Select(r => r.InnerText).ToList();
    }

    /// <summary>
    /// Returns password and flag as one string, for example new1/2.
    /// </summary>
    static object Pwd(string id) => Db.Scalar("select pwd||'/'||flag from t_system_person where per_id=$1", id);

    [Fact]
    public void ChangePassword_FirstTime_StoresTheNewOne_SetsFlag2_AndGoesToSalaryQuery()
    {
        // The sign-in below expects this person to be sent to the change-password page with
        // flag=1.
        string id = Db.NewPerson("P", "1");
        var w = Web.SignIn(id, "pw");
        Assert.EndsWith("aspx/gz/changepassword.aspx?flag=1", w.Location);
        // Following the redirect shows the first-use alert.
        w.Get(w.Location);
        Assert.Contains("初次使用请修改密码!", w.Alerts);
        w.Post("TextBox1=pw", "TextBox2=new1", "TextBox3=new1", "Button1");
        Assert.EndsWith("/galdevio/aspx/gz/data_query_grid.aspx", w.Location);
        // After the change the new password is stored and the flag is 2, and the person can then
        // sign in to the employee frame.
        Assert.Equal("new1/2", Pwd(id));
        Assert.EndsWith("frame/client.aspx", Web.SignIn(id, "new1").Location);
    }

    [Fact]
    public void ChangePassword_RefusesWrongOldSameAsOldAndDifferingNew()
    {
        string id = Db.NewPerson("P");
        var w = Web.SignIn(id, "pw").Get(Web.Root + "aspx/gz/changepassword.aspx");
        // Three refusals follow in order: a wrong old password, a new password equal to the old
        // one, and two new entries that differ.
        Assert.Contains("旧密码输入错误!", w.Post("TextBox1=bad", "TextBox2=n1", "TextBox3=n1", "Button1").Alerts);
        Assert.Contains("新密码不能和旧密码相同!", w.Post("TextBox1=pw", "TextBox2=pw", "TextBox3=pw", "Button1").Alerts);
        Assert.Contains("重复输入密码必须一致!", w.Post("TextBox1=pw", "TextBox2=n1", "TextBox3=n2", "Button1").Alerts);
        // After the three refusals the password is still pw and the flag is 2.
        Assert.Equal("pw/2", Pwd(id));
    }

    [Fact]
    public void ForgotPassword_MailsThePasswordThroughSmtp_AndUnknownIdGetsAlert()
    {
        string[] cols = { "email", "email_user", "email_pwd", "email_smtp", "email_port" };
        // Saves the current mail settings column by column so the finally block can write them
        // back.
        var old = cols.Select(c => Db.Scalar($"select {c} from t_system_info")).ToArray();
        // Uses the smtp.log in RUN_DIR, or else in the run folder four levels above the test
        // binaries.
        string log = Path.Combine(Environment.GetEnvironmentVariable("RUN_DIR") ?? Path.Combine(AppContext.BaseDirectory, "../../../../run"), "smtp.log");
        try
        {
            // Empty user and password with host 127.0.0.1. The port defaults to 2525 when
            // SMTP_PORT is unset.
            Db.Exec("update t_system_info set email='gz@example.com',email_user='',email_pwd='',email_smtp='127.0.0.1',email_port=$1",
                Environment.GetEnvironmentVariable("SMTP_PORT") ?? "2525");
            string id = Db.NewPerson("P"), to = id.ToLower() + "@example.com";
            var w = new Web().Get("aspx/sys/password.aspx");
            w.Post("tb_perid=" + id, "tb_email=" + to, "AuthCode1=" + Code(w), "btn_pwd");
            Assert.Contains("发送成功!", w.Alerts);
            string mail = File.ReadAllText(log);
            Assert.Contains(to, mail);
            // Slicing from the last occurrence of the address skips earlier mails in the log.
            // Decoded adds the text of any base64 lines, so the password line can be found either
            // way.
            Assert.Contains(id + " 登录密码：pw", Decoded(mail[mail.LastIndexOf(to)..]));

            w = new Web().Get("aspx/sys/password.aspx");
            // An id no person has gets the not-found alert.
            w.Post("tb_perid=nobody" + Db.Tag(), "tb_email=a@example.com", "AuthCode1=" + Code(w), "btn_pwd");
            Assert.Contains("该用户不存在,请重输!", w.Alerts);
        }
        finally
        {
            // Restores the saved values, even when an assertion above failed.
            for (int i = 0; i < cols.Length; i++) Db.Exec($"update t_system_info set {cols[i]}=$1", old[i]);
        }
    }

    /// <summary>The text of a mail as printed by the SMTP server: the body, base64 parts decoded.</summary>
    static string Decoded(string mail) =>
        mail + string.Concat(Regex.Matches(mail, @"^([A-Za-z0-9+/=]{8,})\r?$", RegexOptions.Multiline)
            .Select(m => { try { return Encoding.UTF8.GetString(Convert.FromBase64String(m.Groups[1].Value)); } catch { return ""; } }));

    [Fact]
    public void MessageBoard_EmployeePostsWithCaptcha_SeesAndDeletesOwn()
    {
        string id = Db.NewPerson("P"), text = "留言" + Db.Tag();
        var w = Web.SignIn(id, "pw").Get(Web.Root + "aspx/gz/log_ly.aspx");
        // A wrong captcha code must not store the message.
        w.Post("tb_ly_content=" + text, "AuthCode1=abcd", "btn_save");
        Assert.Equal(0L, Db.Scalar("select count(*) from t_topic where per_id=$1", id));

        w.Post("tb_ly_content=" + text, "AuthCode1=" + Code(w), "btn_save");
        Assert.Contains("保存成功!", w.Alerts);
        Assert.Contains(Rows(w, "MessageGrid"), r => r.Contains(text));
        // The employee now has exactly one topic, whose id is used to delete it.
        long tid = (long)Db.Scalar("select id from t_topic where per_id=$1", id);

        w = w.Get("log_ly.aspx");
        // The regex accepts the postback target quoted either as &#39; or as plain '. Only one
        // group captures, so joining both gives the target.
        string link = Regex.Match(w.Html, @"__doPostBack\(&#39;(MessageGrid\$[^&]+)&#39;|__doPostBack\('(MessageGrid\$[^']+)'").Groups is var g ? g[1].Value + g[2].Value : "";
        // SelectedIdField names the row that the grid's delete postback removes.
        w.Post("__EVENTTARGET=" + link, "SelectedIdField=" + tid);
        Assert.Contains("删除成功!", w.Alerts);
        Assert.Equal(0L, Db.Scalar("select count(*) from t_topic where per_id=$1", id));
        Assert.DoesNotContain(Rows(w, "MessageGrid"), r => r.Contains(text));
    }

    [Fact]
    public void MessageList_AdminSearchesAnswersExportsAndDeletes()
    {
        string id = Db.NewPerson("P"), text = "请问工资" + Db.Tag();
        var e = Web.SignIn(id, "pw").Get(Web.Root + "aspx/gz/log_ly.aspx");
        // The message starts with <i> markup, to check that it is later shown as text.
        e.Post("tb_ly_content=<i>" + text, "AuthCode1=" + Code(e), "btn_save");
        long tid = (long)Db.Scalar("select id from t_topic where per_id=$1", id);

        var w = Web.SignIn("admin", "admin").Get(Web.Root + "aspx/sys/ly_list.aspx");
        // InnerText keeps entities undecoded, so &lt;i&gt; shows the markup was encoded rather
        // than rendered.
        Assert.Contains(Rows(w, "gdv"), r => r.Contains("&lt;i&gt;" + text));   // shown as text
        // Searching by t.per_id leaves exactly one row, showing the employee's name.
        w.Post("ddl_tj=t.per_id", "tb_value=" + id, "bntQuery");
        var rows = Rows(w, "gdv");
        Assert.Single(rows);
        Assert.Contains("员工" + id, rows[0]);

        // hd holds the selected topic. Modify answers with a modal link to ly_edit for that id.
        w.Post("hd=" + tid, "Pager1$btn_modify");
        Assert.Contains("showModal.aspx?url=sys/ly_edit.aspx?id=" + tid, w.Html);
        var ed = w.Get("ly_edit.aspx?id=" + tid);
        Assert.Contains(text, ed.Html);
        ed.Post("tb_fk_date=2024-05-06 07:08:09", "tb_fk_content=已回复", "btn_save");
        Assert.Contains("保存成功!", ed.Alerts);
        Assert.Equal("已回复", Db.Scalar("select fk_content from t_topic where id=$1", tid));
        // StartsWith allows the stored date to carry more text after the seconds.
        Assert.StartsWith("2024-05-06 07:08:09", Db.Scalar("select fk_date from t_topic where id=$1", tid).ToString());
        // The answer then appears in the employee's own message grid.
        Assert.Contains("已回复", Rows(e.Get("log_ly.aspx"), "MessageGrid").First(r => r.Contains(text)));

        w = w.Get(Web.Root + "aspx/sys/ly_list.aspx");
        Assert.Contains("删除成功!", w.Post("tbhSelectID=" + tid, "Pager1$btn_del").Alerts);
        Assert.Equal(0L, Db.Scalar("select count(*) from t_topic where id=$1", tid));
    }
}
