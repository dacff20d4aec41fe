// Stand-in for the SMS gateway that src/galdevio/aspx/sys/send_dx.aspx.cs posts to: a small HTTP service on
// 127.0.0.1 (any path) taking the form send_dx sends, action=overage|send, account, password, mobile,
// content (UTF-8, url-encoded), and answering in the XML it reads: <returnstatus> ("Sucess", spelt as send_dx
// checks it, or "Faild"), <message> ("ok" when sent), <overage> (the balance). The account and password are the
// ones it was started with; the balance is real, kept in memory: each message lowers it by one per mobile number
// (and per 70-character part). Usage: SmsGateway [--port N] [--account A] [--password P]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

static class Program
{
    static string account = "test", password = "test";
    static long balance = 100;
    static readonly object gate = new object();

    static int Main(string[] args)
    {
        int port = 8098;
        for (int i = 0; i < args.Length; i++)
        {
            string next = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--port": port = int.Parse(next); i++; break;
                case "--account": account = next; i++; break;
                case "--password": password = next; i++; break;
                default: Console.Error.WriteLine("unknown argument " + args[i]); return 2;
            }
        }
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("SMS gateway stand-in on http://127.0.0.1:" + port + "/ account=" + account + " balance=" + balance);
        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            try { Handle(ctx); }
            catch (Exception e) { Console.Error.WriteLine(e); try { ctx.Response.Abort(); } catch { } }
        }
    }

    static void Handle(HttpListenerContext ctx)
    {
        NameValueCollection form = HttpUtility.ParseQueryString(ctx.Request.Url.Query, Encoding.UTF8);
        if (ctx.Request.HasEntityBody)
        {
            string body;
            using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
            form.Add(HttpUtility.ParseQueryString(body, Encoding.UTF8));
        }
        string action = (form["action"] ?? "").Trim().ToLowerInvariant();
        string xml;
        lock (gate)
        {
            if (action != "overage" && action != "send") xml = Answer(false, "未知的操作: " + action);
            else if (form["account"] != account || form["password"] != password) xml = Answer(false, "用户名或密码错误");
            else if (action == "overage") xml = Answer(true, "");
            else xml = Send(form["mobile"] ?? "", form["content"] ?? "");
        }
        Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + ctx.Request.HttpMethod + " action=" + action +
                          " account=" + form["account"] + " mobile=" + form["mobile"] + " -> " + Regex.Replace(xml, @"\s+", " "));
        byte[] bytes = Encoding.UTF8.GetBytes(xml);
        ctx.Response.ContentType = "text/xml; charset=utf-8";
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.Close();
    }

    static string Send(string mobiles, string content)
    {
        List<string> numbers = new List<string>();
        foreach (string m in mobiles.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
        {
            if (!Regex.IsMatch(m, @"^1\d{10}$")) return Answer(false, "手机号码格式错误: " + m);
            numbers.Add(m);
        }
        if (numbers.Count == 0) return Answer(false, "手机号码不能为空");
        if (content.Trim().Length == 0) return Answer(false, "短信内容不能为空");
        long parts = (content.Length + 69) / 70, cost = parts * numbers.Count;
        if (cost > balance) return Answer(false, "余额不足");
        balance -= cost;
        Console.WriteLine("  SMS to " + string.Join(",", numbers) + ": " + content);
        return Answer(true, "ok");
    }

    static string Answer(bool ok, string message)
    {
        return "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n<returnsms>\n" +
               " <returnstatus>" + (ok ? "Sucess" : "Faild") + "</returnstatus>\n" +
               " <message>" + SecurityElement.Escape(message) + "</message>\n" +
               " <overage>" + balance + "</overage>\n</returnsms>\n";
    }
}
