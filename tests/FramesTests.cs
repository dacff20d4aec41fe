/*
 * Checks the framesets and menus the app renders after sign-in, for admin and for an employee.
 * Menu links are parsed from list.aspx and list1.aspx into name-to-href dictionaries, so the two
 * menus can be compared and their hrefs checked against ids read from t_system_menu. The rights
 * test seeds a role, a role membership and per-user rights, then signs in as the employee and
 * expects exactly the granted items. Its finally block removes the role rows it added.
 */
using System.Text.RegularExpressions;

/// <summary>Admin frame and menus (main, title, list, list1, Navigation, content, bottom), employee frame (client, client_nav).</summary>
public class FramesTests
{
    static readonly string Frame = Web.Root + "frame/";

    /// <summary>
    /// These are the menu items the admin's list must all contain.
    /// </summary>
    static readonly string[] SeededItems = { "部门人员", "人员导入", "角色管理", "角色人员", "角色菜单", "用户权限", "基础信息",
        "工资模版", "部门模版", "工资导入", "扩展项目", "留言管理", "登录日志", "系统设置", "系统公告", "备份恢复", "短信设置" };

    /// <summary>
    /// farther_id&lt;&gt;0 restricts the lookup to items, not group rows. The cast throws if no
    /// item has that name, because unboxing a null result fails.
    /// </summary>
    static long MenuId(string name) => (long)Db.Scalar("select id from t_system_menu where menu_name=$1 and farther_id<>0", name);

    /// <summary>The menu item links of the list.aspx or list1.aspx html: name → href.</summary>
    static Dictionary<string, string> Items(string html) => Regex.Matches(html, @"<a[^>]*href=[""']?([^""' >]+\?menuId=\d+)[^>]*>([^<]+)</a>")
        .ToDictionary(m => m.Groups[2].Value.Trim(), m => m.Groups[1].Value);

    [Fact]
    public void AdminFrame_ShowsGreetingMenuPlaceAndDaysLeft_AndTheTreeHoldsTheSameMenu()
    {
        var w = Web.SignIn("admin", "admin");
        string main = w.Get(Web.Root + "frame/main.aspx").Html;
        // The admin frameset must load each of the five frame pages.
        foreach (var f in new[] { "title.aspx", "list.aspx", "Navigation.aspx", "content.aspx", "bottom.aspx" })
            Assert.Contains("src=\"" + f + "\"", main);
        Assert.Contains("name=\"main\" src=\"content.aspx\"", main);

        Assert.Contains("系统管理员", w.Get(Frame + "title.aspx").Html);
        Assert.Contains("您好", w.Html);
        Assert.Contains("欢迎使用工资条查询系统", w.Get(Frame + "content.aspx").Html);
        // The day count can be any number, so only the pattern is matched.
        Assert.Matches("试用期还剩 \\d+ 天!", w.Get(Frame + "bottom.aspx").Html);

        // Items throws if two links share a name, since ToDictionary rejects duplicate keys.
        var menu = Items(w.Get(Frame + "list.aspx").Html);
        Assert.All(SeededItems, n => Assert.True(menu.ContainsKey(n), n));
        Assert.Equal("../aspx/sys/log.aspx?menuId=" + MenuId("登录日志"), menu["登录日志"]);
        // Each item targets the main frame and calls ShowSession with its group and item names.
        Assert.Contains("target='main' onclick=ShowSession(\"系统维护,登录日志\")", w.Html);

        // the place the menu's ShowSession writes
        Assert.Contains("系统维护->登录日志", w.Get(Frame + "Navigation.aspx?sTitle=系统维护&sDetail=登录日志").Html);

        var tree = Items(w.Get(Frame + "list1.aspx").Html);
        // Both dictionaries are sorted by key, so the two menus must hold the same name-to-href
        // pairs whatever order they render in.
        Assert.Equal(menu.OrderBy(p => p.Key), tree.OrderBy(p => p.Key));
        Assert.Contains("系统维护", w.Html);
    }

    [Fact]
    public void Menu_HoldsWhatTheUsersRolesAndOwnRightsGrant_AndNothingElse()
    {
        string emp = Db.NewPerson("F"), code = "r" + Db.Tag();
        // The role is a 角色类型 row in t_system_baseinfo, and its id serves as the role id.
        Db.Exec("insert into t_system_baseinfo(info_type,info_name,info_code,sort_id,if_valid) values('角色类型',$1,$1,99,'1')", code);
        long role = (long)Db.Scalar("select id from t_system_baseinfo where info_code=$1", code);
        try
        {
            Db.Exec("insert into t_system_role_user(role_id,per_id) values($1,$2)", role, emp);
            // The role grants query on 工资导入, and a user right grants query on 登录日志.
            Db.Exec("insert into t_system_role_right(role_id,menu_id,if_query,if_modify) values($1,$2,1,0)", role, MenuId("工资导入"));
            Db.Exec("insert into t_system_user_right(user_id,menu_id,if_query,if_modify) values($1,$2,1,0)", emp, MenuId("登录日志"));
            // A user right with if_query=0 must keep 系统设置 out of the menu.
            Db.Exec("insert into t_system_user_right(user_id,menu_id,if_query,if_modify) values($1,$2,0,0)", emp, MenuId("系统设置"));

            var w = Web.SignIn(emp, "pw");
            // Sorting by k == "登录日志" puts false before true, so the expected order is 工资导入 then
            // 登录日志 whatever order the page uses. The exact array also rules out any extra item.
            Assert.Equal(new[] { "工资导入", "登录日志" }, Items(w.Get(Frame + "list.aspx").Html).Keys.OrderBy(k => k == "登录日志"));
            Assert.DoesNotContain("人员权限", w.Html); // a group with nothing granted stays out
            Assert.Equal(new[] { "工资导入", "登录日志" }, Items(w.Get(Frame + "list1.aspx").Html).Keys.OrderBy(k => k == "登录日志"));

            // a user granted nothing gets the tree's groups with no items
            w = Web.SignIn(Db.NewPerson("F"), "pw").Get(Frame + "list1.aspx");
            // The tree still shows its groups when no item is granted.
            Assert.Contains("系统维护", w.Html);
            Assert.Empty(Items(w.Html));
        }
        finally
        {
            Db.Exec("delete from t_system_role_right where role_id=$1", role);
            Db.Exec("delete from t_system_role_user where role_id=$1", role);
            Db.Exec("delete from t_system_baseinfo where id=$1", role);
        }
    }

    [Fact]
    public void EmployeeFrame_HasItsThreeLinks_AndMessagesTurnRedWhenAnswered()
    {
        string emp = Db.NewPerson("F");
        var w = Web.SignIn(emp, "pw");
        // An employee's sign-in redirects to the employee frame, not the admin one.
        Assert.EndsWith("frame/client.aspx", w.Location);
        string client = w.Get(Frame + "client.aspx").Html;
        Assert.Contains("src=\"client_nav.aspx\"", client);
        Assert.Contains("name=\"main\" src=\"../aspx/gz/data_query_grid.aspx\"", client);

        // The message has no answer yet, so the message link must not be red.
        Db.Exec("insert into t_topic(per_id,ly_date,ly_content) values($1,datetime('now'),'问题')", emp);
        string nav = System.Net.WebUtility.HtmlDecode(w.Get(Frame + "client_nav.aspx").Html);
        foreach (var link in new[] { "../aspx/gz/data_query_grid.aspx", "../aspx/gz/log_ly.aspx", "../aspx/gz/changepassword.aspx" })
            Assert.Contains("parent.frames['main'].location='" + link + "'", nav);
        Assert.DoesNotContain("color:Red", Regex.Match(nav, "<a[^>]*id=\"btn_ly\"[^>]*>").Value);

        // Setting fk_content and fk_date marks the message as answered, and the next nav page
        // colours the link red.
        Db.Exec("update t_topic set fk_content='答复', fk_date=datetime('now') where per_id=$1", emp);
        nav = w.Get(Frame + "client_nav.aspx").Html;
        Assert.Contains("color:Red", Regex.Match(nav, "<a[^>]*id=\"btn_ly\"[^>]*>").Value);
    }
}
