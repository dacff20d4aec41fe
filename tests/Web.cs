global using Xunit;
using System.Net;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using Microsoft.Data.Sqlite;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A browser for Web Forms over HTTP: keeps the session cookie, posts a page's form with its hidden fields.</summary>
public class Web
{
    public static readonly string Root = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("SITE_PORT") ?? "8080") + "/galdevio/";
    readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false });
    public string Url, Html, Location;
    public HttpResponseMessage Response;

    public Web Get(string path) => Send(new HttpRequestMessage(HttpMethod.Get, new Uri(new Uri(Url ?? Root), path)));

    /// <summary>Posts the page's first form: its inputs as they stand, changed by <paramref name="set"/>; a name alone (no '=') is the button pressed,
    /// "__EVENTTARGET=x" a postback link.</summary>
    public Web Post(params string[] set)
    {
        var doc = new HtmlDocument(); doc.LoadHtml(Html);
        var form = doc.DocumentNode.SelectSingleNode("//form");
        var fields = new List<KeyValuePair<string, string>>();
        foreach (var n in form.SelectNodes(".//input|.//select|.//textarea") ?? Enumerable.Empty<HtmlNode>())
        {
            string name = n.GetAttributeValue("name", null), type = n.GetAttributeValue("type", "text").ToLower();
            if (name == null || type is "submit" or "button" or "image" or "file") continue;
            if (type is "checkbox" or "radio") { if (n.Attributes["checked"] != null) fields.Add(new(name, n.GetAttributeValue("value", "on"))); continue; }
            string v = n.Name == "select" ? (n.SelectSingleNode(".//option[@selected]") ?? n.SelectSingleNode(".//option"))?.GetAttributeValue("value", "") ?? ""
                : n.Name == "textarea" ? WebUtility.HtmlDecode(n.InnerText) : WebUtility.HtmlDecode(n.GetAttributeValue("value", ""));
            fields.Add(new(name, v));
        }
        foreach (var s in set)
        {
            int i = s.IndexOf('=');
            string name = i < 0 ? s : s[..i], v = i < 0 ? (form.SelectSingleNode($".//input[@name='{s}']")?.GetAttributeValue("value", "") ?? "") : s[(i + 1)..];
            fields.RemoveAll(f => f.Key == name && !name.EndsWith("[]"));
            if (v != null && !(i >= 0 && v == "\0")) fields.Add(new(name.TrimEnd('[', ']'), WebUtility.HtmlDecode(v)));
        }
        var action = WebUtility.HtmlDecode(form.GetAttributeValue("action", Url));
        return Send(new HttpRequestMessage(HttpMethod.Post, new Uri(new Uri(Url), action)) { Content = new FormUrlEncodedContent(fields) });
    }

    /// <summary>Posts a file with the form's fields as multipart, pressing <paramref name="button"/>.</summary>
    public Web Upload(string fileField, string fileName, byte[] data, string button, params string[] set)
    {
        var doc = new HtmlDocument(); doc.LoadHtml(Html);
        var content = new MultipartFormDataContent();
        var skip = set.Select(s => s.Split('=')[0]).ToHashSet();
        foreach (var n in doc.DocumentNode.SelectNodes("//form//input[@type='hidden' or @type='text' or not(@type)]") ?? Enumerable.Empty<HtmlNode>())
            if (n.GetAttributeValue("name", null) is string name && !skip.Contains(name)) content.Add(new StringContent(WebUtility.HtmlDecode(n.GetAttributeValue("value", ""))), name);
        foreach (var s in set) content.Add(new StringContent(s[(s.IndexOf('=') + 1)..]), s.Split('=')[0]);
        content.Add(new StringContent(""), button);
        content.Add(new ByteArrayContent(data), fileField, fileName);
        var action = WebUtility.HtmlDecode(doc.DocumentNode.SelectSingleNode("//form").GetAttributeValue("action", Url));
        return Send(new HttpRequestMessage(HttpMethod.Post, new Uri(new Uri(Url), action)) { Content = content });
    }

    Web Send(HttpRequestMessage req)
    {
        Response = http.Send(req);
        Url = req.RequestUri.ToString();
        Location = Response.Headers.Location?.ToString();
        Html = Response.Content.ReadAsStringAsync().Result;
        return this;
    }

    public byte[] Bytes => Response.Content.ReadAsByteArrayAsync().Result;

    /// <summary>The text of the alerts the page runs.</summary>
    public List<string> Alerts => Regex.Matches(Html, @"alert\(['""](.*?)['""]\)").Select(m => m.Groups[1].Value).ToList();

    /// <summary>Signs in through default.aspx (the captcha-free sign-in form).</summary>
    public static Web SignIn(string user, string password)
    {
        var w = new Web().Get("default.aspx");
        return w.Post("tb_user=" + user, "tb_password=" + password, "btn_ok");
    }
}

/// <summary>The database the stand-in keeps for the site, read and written directly.</summary>
public static class Db
{
    static string File => Path.Combine(Environment.GetEnvironmentVariable("RUN_DIR") ?? Path.Combine(AppContext.BaseDirectory, "../../../../run"), "db/gzdb.db");
    static SqliteConnection Open() { var c = new SqliteConnection("Data Source=" + Path.GetFullPath(File) + ";Mode=ReadWrite;Pooling=false"); c.Open();
        // the stand-in's column triggers and text columns call its conversion functions and collation: values written here are already in their stored form
        foreach (var f in new[] { "tsint", "tsdt" }) c.CreateFunction(f, (object v) => v);
        c.CreateCollation("CI", (a, b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), StringComparison.OrdinalIgnoreCase));
        return c; }
    /// <summary>A fresh suffix for names a test makes.</summary>
    public static string Tag() => Guid.NewGuid().ToString("N")[..8];

    /// <summary>A new person, named 员工 + its id, in the first department (or <paramref name="dept"/>) with password pw (flag 1: must change the password first).</summary>
    public static string NewPerson(string prefix, string flag = "2", long dept = 1)
    {
        string id = prefix + Tag();
        Exec("insert into t_system_person(per_id,per_name,pwd,flag,dept_id) values($1,$2,'pw',$3,$4)", id, "员工" + id, flag, dept);
        return id;
    }

    public static int Exec(string sql, params object[] args) { using var c = Open(); return Cmd(c, sql, args).ExecuteNonQuery(); }
    public static object Scalar(string sql, params object[] args) { using var c = Open(); return Cmd(c, sql, args).ExecuteScalar(); }
    /// <summary>The scalar as a long (an id, a count, a number column).</summary>
    public static long Long(string sql, params object[] args) => Convert.ToInt64(Scalar(sql, args));
    static SqliteCommand Cmd(SqliteConnection c, string sql, object[] args)
    {
        var cmd = c.CreateCommand(); cmd.CommandText = sql;
        for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("$" + (i + 1), args[i] ?? DBNull.Value);
        return cmd;
    }
}
