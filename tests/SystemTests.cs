/*
 * Exercises the admin system pages through Web and checks t_system_info, t_log, gz and the
 * returned HTML. Val pulls an input's value by id whichever order id and value take in the tag,
 * and Col reads one column of a grid's data rows with HtmlAgilityPack. Tests that change the
 * shared t_system_info row or add rows read the old values first and write them back or delete in
 * finally. The backup test instead relies on the restore to bring content back.
 */
using System.Text.RegularExpressions;
using HtmlAgilityPack;

/// <summary>System pages: settings and registration, notice and clean-up, login log, backup and restore, SMS.</summary>
public class SystemTests
{
    /// <summary>
    /// Each call signs in a new session.
    /// </summary>
    static Web Admin() => Web.SignIn("admin", "admin");

    /// <summary>
    /// One group matches each attribute order and only one of them can succeed, so joining both
    /// groups gives the value; null means no such input.
    /// </summary>
    static string Val(Web w, string id) =>
        new Regex($"id=\"{id}\"[^>]*value=\"([^\"]*)\"|value=\"([^\"]*)\"[^>]*id=\"{id}\"").Match(w.Html) is var m && m.Success ? System.Net.WebUtility.HtmlDecode(m.Groups[1].Value + m.Groups[2].Value) : null;

    /// <summary>The cells of column <paramref name="col"/> in the data rows of grid <paramref name="id"/>.</summary>
    static List<string> Col(Web w, string id, int col)
    {
        var doc = new HtmlDocument(); doc.LoadHtml(w.Html);
        // tr[td] keeps only rows that have td cells, rows with too few cells for col are dropped,
        // and a missing grid gives an empty list.
        return (doc.DocumentNode.SelectNodes($"//table[@id='{id}']//tr[td]") ?? Enumerable.Empty<HtmlNode>())
            .Select(r => r.SelectNodes("td")).Where(t => t.Count > col).Select(t => t[col].InnerText.Trim()).ToList();
    }

    [Fact]
    public void SystemSet_NoticeShowsOnSignInPage_MailSettingsSavedAndShown()
    {
        // The notice and the six mail columns are read first so finally can write them back.
        var old = Db.Scalar("select content from t_system_info")?.ToString();
        var mail = new[] { "email", "email_user", "email_pwd", "email_smtp", "email_port", "if_use" }
            .Select(c => Db.Scalar($"select {c} from t_system_info")).ToArray();
        string s = Db.Tag(), text = "公告" + s;
        try
        {
            // The lk_info postback opens the notice panel, and Button1 then saves content.
            var w = Admin().Get("aspx/sys/system_set.aspx").Post("__EVENTTARGET=lk_info");
            Assert.Contains("保存成功!", w.Post("content=" + text, "Button1").Alerts);
            // A signed-out visitor sees the saved notice on the sign-in page.
            Assert.Contains(text, new Web().Get("default.aspx").Html);

            w = Admin().Get("aspx/sys/system_set.aspx").Post("__EVENTTARGET=lk_email");
            w.Post("tb_email=m" + s + "@example.com", "tb_user=u" + s, "tb_pwd=p" + s, "tb_smtp=127.0.0.1", "tb_port=2525", "ck=on", "btn_save_eamil");
            Assert.Contains("系统邮箱保存成功!", w.Alerts);
            // A new session reloads the page, so the values shown come from the database rather
            // than from the posted form.
            w = Admin().Get("aspx/sys/system_set.aspx").Post("__EVENTTARGET=lk_email");
            Assert.Equal("m" + s + "@example.com", Val(w, "tb_email"));
            Assert.Equal("u" + s, Val(w, "tb_user"));
            Assert.Equal("p" + s, Val(w, "tb_pwd"));
            Assert.Equal("2525", Val(w, "tb_port"));
            // The checkbox is rendered checked once if_use has been saved on.
            Assert.Matches("id=\"ck\"[^>]*checked", w.Html);
        }
        finally
        {
            // content fills $1 and the mail columns fill $2 to $7 in the order they were read.
            Db.Exec("update t_system_info set content=$1,email=$2,email_user=$3,email_pwd=$4,email_smtp=$5,email_port=$6,if_use=$7",
                new object[] { old }.Concat(mail).ToArray());
        }
    }

    [Fact]
    public void SystemSet_MachineCodeIsThisMachinesMac_WrongSerialRefused()
    {
        // btn_jq fills tb_jq with the machine code.
        var w = Admin().Get("aspx/sys/system_set.aspx").Post("__EVENTTARGET=lk_reg").Post("btn_jq");
        var code = Val(w, "tb_jq");
        // Twelve hex digits, the length of a MAC address written without separators.
        Assert.Matches("^[0-9A-Fa-f]{12}$", code);

        var sn = Db.Scalar("select sn from t_system_info")?.ToString();
        // The machine code itself, used as a serial, is refused, and sn stays unchanged.
        w.Post("tb_custom=单位" + Db.Tag(), "tb_sn=" + code, "btn_register");
        Assert.Contains("注册号不正确!", w.Alerts);
        Assert.Equal(sn, Db.Scalar("select sn from t_system_info")?.ToString());
    }

    [Fact]
    public void Notice_SavesNotice_DeletesSalaryRowsUpToMonth()
    {
        var old = Db.Scalar("select content from t_system_info")?.ToString();
        string s = Db.Tag(), p = "nt" + s;
        try
        {
            var w = Admin().Get("aspx/sys/notice.aspx").Post("content=公告" + s, "Button1");
            Assert.Contains("保存成功!", w.Alerts);
            Assert.Equal("公告" + s, Db.Scalar("select content from t_system_info"));

            // Three rows in year 1990, for months 9, 10 and 11.
            foreach (var m in new[] { "9", "10", "11" }) Db.Exec("insert into gz(per_id,nian,yue) values($1,'1990',$2)", p, m);
            // Deleting up to 1990-10 removes months 9 and 10 and keeps 11.
            w.Post("tb_date1=1990-10", "btn_del");
            Assert.Contains("删除成功!", w.Alerts);
            Assert.Equal("11", Db.Scalar("select group_concat(yue) from gz where per_id=$1", p));

            // A registration with no serial is refused with its own message.
            w.Post("tb_custom=单位", "tb_sn=", "btn_register");
            Assert.Contains("请输入注册号!", w.Alerts);
        }
        finally
        {
            Db.Exec("delete from gz where per_id=$1", p);
            Db.Exec("update t_system_info set content=$1", old);
        }
    }

    [Fact]
    public void Log_AdminSeesEverySignIn_OtherUserOnlyOwn()
    {
        string u = "lg" + Db.Tag();
        // The person is inserted directly so that finally can delete them by id.
        Db.Exec("insert into t_system_person(per_id,per_name,pwd,flag,dept_id) values($1,$1,'pw','2',1)", u);
        try
        {
            // One successful and one refused sign-in give this person two t_log rows.
            var user = Web.SignIn(u, "pw");
            Web.SignIn(u, "bad");
            var w = Admin().Get("aspx/sys/log.aspx").Post("ddl_tj=per_id", "tb_value=" + u, "bntQuery");
            // Column 1 is the person and column 4 the result; the newest row, the refused one,
            // comes first.
            Assert.Equal(new[] { u, u }, Col(w, "gdv", 1));
            Assert.Equal(new[] { "失败", "成功" }, Col(w, "gdv", 4));

            // A non-admin sees only their own rows, and a search for admin returns none.
            w = user.Get("aspx/sys/log.aspx");
            Assert.NotEmpty(Col(w, "gdv", 1));
            Assert.All(Col(w, "gdv", 1), c => Assert.Equal(u, c));
            Assert.Empty(Col(w.Post("ddl_tj=per_id", "tb_value=admin", "bntQuery"), "gdv", 1));
        }
        finally { Db.Exec("delete from t_system_person where per_id=$1", u); }
    }

    [Fact]
    public void Log_SearchSortPageExport()
    {
        string s = Db.Tag();
        // Twelve refused sign-ins alternate b and a, starting with b, so the last one (i=11) is a.
        for (int i = 0; i < 12; i++) Web.SignIn((i % 2 == 0 ? "b" : "a") + s, "x");
        try
        {
            var w = Admin().Get("aspx/sys/log.aspx").Post("ddl_tj=per_id", "tb_value=" + s, "bntQuery");
            var ids = Col(w, "gdv", 1);
            // The grid shows 10 of the 12 rows per page.
            Assert.Equal(10, ids.Count);
            Assert.Equal("a" + s, ids[0]);   // newest first

            // The Sort$per_id argument sorts by person with b before a, so page one holds all six
            // b rows and then four a rows.
            w.Post("__EVENTTARGET=gdv", "__EVENTARGUMENT=Sort$per_id");
            Assert.Equal(Enumerable.Repeat("b" + s, 6).Concat(Enumerable.Repeat("a" + s, 4)), Col(w, "gdv", 1));
            // The next page holds the remaining two a rows, and column 0 goes on counting at 11
            // and 12 across pages.
            Assert.Equal(new[] { "a" + s, "a" + s }, Col(w.Post("Pager1$btnNextPage"), "gdv", 1));
            Assert.Equal(new[] { "11", "12" }, Col(w, "gdv", 0));

            // btn_out redirects to ExpExcel.aspx, and the export holds all 12 rows rather than one
            // page.
            w.Post("btn_out");
            Assert.Contains("ExpExcel.aspx", w.Location);
            w.Get(w.Location);
            Assert.Contains("excel", w.Response.Content.Headers.ContentType?.ToString() ?? "");
            Assert.Equal(12, Regex.Matches(w.Html, "[ab]" + s).Count);
        }
        finally { Db.Exec("delete from t_log where per_id like $1", "%" + s); }
    }

    [Fact]
    public void Backup_ListRestoreDelete()
    {
        string name = "bk" + Db.Tag(), mark = "mk" + Db.Tag();
        // backupButton writes <name>.bak, which then appears in column 1 of grdSQ.
        var w = Admin().Get("aspx/sys/BackupRestoreExample.aspx").Post("pathTextBox=" + name, "backupButton");
        Assert.Contains("备份成功", w.Html);
        Assert.Contains(name + ".bak", Col(w, "grdSQ", 1));

        var old = Db.Scalar("select content from t_system_info");
        // Changing content after the backup gives the restore something to undo.
        Admin().Get("aspx/sys/notice.aspx").Post("content=" + mark, "Button1");
        Assert.Equal(mark, Db.Scalar("select content from t_system_info"));
        w.Post("pathTextBox=" + name, "restoreButton");
        Assert.Contains("恢复成功!因数据库已经关闭,请重新登陆", w.Html);
        // The restore puts content back to its value at backup time.
        Assert.Equal(old, Db.Scalar("select content from t_system_info"));

        // The restore message asks for a new sign-in, so a new session opens the page before
        // deleting.
        w = Admin().Get("aspx/sys/BackupRestoreExample.aspx").Post("pathTextBox=" + name, "Pager1$btn_del");
        Assert.DoesNotContain(name + ".bak", Col(w, "grdSQ", 1));
    }

    [Fact]
    public void Sms_SaveSettings_QueryBalance_Send_WrongPasswordRefused()
    {
        // The gateway is a local HTTP service on SMS_PORT or 8098; td is tagged so its saved value
        // is recognisable.
        string gw = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("SMS_PORT") ?? "8098") + "/", td = "id" + Db.Tag();
        var w = Admin().Get("aspx/sys/send_dx.aspx").Post("tb_url=" + gw, "tb_ac=test", "tb_mm=test", "tb_td=" + td, "btn_save");
        Assert.Contains("保存成功!", w.Alerts);
        w = Admin().Get("aspx/sys/send_dx.aspx");
        // A fresh GET shows the four saved settings in their inputs.
        Assert.Equal(new[] { gw, "test", "test", td }, new[] { "tb_url", "tb_ac", "tb_mm", "tb_td" }.Select(f => Val(w, f)));

        // btn_return fills tb_left with the balance, expected to be digits only.
        Assert.Matches("^\\d+$", Val(w.Post("btn_return"), "tb_left"));
        Assert.Contains("发送成功", w.Post("tb_mobile=13800000000", "tb_test=测试短信", "btn_test").Alerts);

        // With a wrong password the page shows exactly one alert, and it is not the success text.
        var a = w.Post("tb_mm=wrong", "btn_test").Alerts;
        Assert.Single(a);
        Assert.NotEqual("发送成功", a[0]);
    }
}
