/*
 * Covers role administration, role membership and per-user menu rights by posting ASP.NET forms
 * and checking alerts, markup and tables. Grid rows render inputs with generated names, so
 * FieldInRow and FirstField recover those names from the HTML before a post uses them. Persons
 * created in some tests are removed at the end with Drop. Drop deletes their user rights and role
 * memberships before the person row.
 */
using System.Text.RegularExpressions;
using HtmlAgilityPack;

/// <summary>Roles (role, role_edit), role members (frm_role_user: rolelist + roleusers), user rights (frm_user_right: userlist + userright).</summary>
public class RoleRightTests
{
    static readonly string Sys = Web.Root + "aspx/sys/";
    static Web Admin() => Web.SignIn("admin", "admin");

    static void Drop(string per)
    {
        Db.Exec("delete from t_system_user_right where user_id=$1", per);
        Db.Exec("delete from t_system_role_user where per_id=$1", per);
        Db.Exec("delete from t_system_person where per_id=$1", per);
    }

    /// <summary>The name of the input whose name ends with <paramref name="idEnd"/>, in the grid row showing <paramref name="cellText"/>.</summary>
    static string FieldInRow(string html, string cellText, string idEnd)
    {
        var doc = new HtmlDocument(); doc.LoadHtml(html);
        // XPath 1.0 has no ends-with, so the name's tail is compared with substring. For idEnd
        // "hdnChanged" (10 characters), the substring starts at string-length minus 9 and covers
        // the last 10 characters.
        var n = doc.DocumentNode.SelectSingleNode($"//tr[td[normalize-space(.)='{cellText}']]//input[substring(@name,string-length(@name)-{idEnd.Length - 1})='{idEnd}']");
        Assert.NotNull(n);
        return n.GetAttributeValue("name", "");
    }

    /// <summary>
    /// Returns the first matching field on the page, that is, the first grid row's. It is used only
    /// after a search leaves one row.
    /// </summary>
    static string FirstField(string html, string idEnd) => Regex.Match(html, "name=\"([^\"]*\\$" + idEnd + ")\"").Groups[1].Value;

    [Fact]
    public void Roles_AddSearchEditSaveInGridDelete()
    {
        var w = Admin();
        string name = "角色" + Db.Tag();
        // A new role is saved with code c0 and sort 7.
        w.Get(Sys + "role_edit.aspx").Post("tb_role_name=" + name, "tb_role_code=c0", "tb_sort_id=7", "bnt_Save");
        Assert.Contains("保存成功!", w.Alerts);
        Assert.Contains("保存成功!", w.Post("tb_role_code=c1", "bnt_Save").Alerts);   // saved again on the same page: the new row changes
        // The role's id is read by name so the dialog and the grid can address it.
        string id = Db.Scalar("select id from t_role where role_name=$1", name).ToString();
        Assert.Equal("c1", Db.Scalar("select role_code from t_role where id=$1", id));

        // edit in the dialog
        w.Get(Sys + "role_edit.aspx?id=" + id);
        Assert.Contains("value=\"c1\"", w.Html);
        w.Post("tb_role_code=c2", "bnt_Save");
        Assert.Contains("保存成功!", w.Alerts);
        Assert.Equal("c2", Db.Scalar("select role_code from t_role where id=$1", id));

        // list, search, then save an edit made in the grid
        w.Get(Sys + "role.aspx");
        Assert.Contains("系统管理员", w.Html);
        // Searching by the new name hides the built-in system role.
        w.Post("ddl_tj=role_name", "tb_value=" + name, "btnSearch");
        Assert.Contains(name, w.Html);
        Assert.DoesNotContain("系统管理员", w.Html);
        // The grid's code and sort fields for the single remaining row are edited and saved
        // together with btn_save.
        w.Post(FirstField(w.Html, "tb_role_code") + "=c3", FirstField(w.Html, "tb_sort_id") + "=9", "btn_save");
        Assert.Contains("更新成功!", w.Alerts);
        Assert.Equal("c3", Db.Scalar("select role_code from t_role where id=$1", id));
        Assert.Equal(9L, Db.Long("select sort_id from t_role where id=$1", id));

        // the modify button opens the dialog for the chosen row
        w.Post("hd=" + id, "Pager1$btn_modify");
        Assert.Contains("showModal.aspx?url=sys/role_edit.aspx?id=" + id, w.Html);

        w.Get(Sys + "role.aspx").Post("hd=" + id, "Pager1$btn_del");
        Assert.Contains("删除成功!", w.Alerts);
        Assert.Equal(0L, Db.Scalar("select count(*) from t_role where id=$1", id));
    }

    [Fact]
    public void Roles_RefuseTakenName_BadSortNumber_SystemRoles_NoSelection()
    {
        var w = Admin();
        // A taken name and an empty name are both refused in the dialog.
        w.Get(Sys + "role_edit.aspx").Post("tb_role_name=系统管理员", "bnt_Save");
        Assert.Contains("该名称已存在！", w.Alerts);
        w.Get(Sys + "role_edit.aspx").Post("tb_role_name=", "bnt_Save");
        Assert.Contains("请输入角色名称!", w.Alerts);

        w.Get(Sys + "role.aspx").Post("ddl_tj=role_name", "tb_value=部门管理员", "btnSearch");
        // A non-numeric sort value is refused, and role 2 keeps sort_id 2.
        w.Post(FirstField(w.Html, "tb_sort_id") + "=abc", "btn_save");
        Assert.Contains("输入错误...!", w.Alerts);
        Assert.Equal(2L, Db.Long("select sort_id from t_role where id=2"));

        // Role 1 cannot be deleted, and modify with an empty hd asks for a selection.
        w.Get(Sys + "role.aspx").Post("hd=1", "Pager1$btn_del");
        Assert.Contains("系统定义，不能删除!", w.Alerts);
        Assert.Equal(1L, Db.Scalar("select count(*) from t_role where id=1"));
        w.Get(Sys + "role.aspx").Post("hd=", "Pager1$btn_modify");
        Assert.Contains("请选择一条记录!", w.Alerts);
    }

    [Fact]
    public void RoleMembers_PickRole_SearchAddRemove()
    {
        string per = Db.NewPerson("P");
        // Roles used for membership are 角色类型 rows in t_system_baseinfo, not rows in t_role.
        string role = Db.Scalar("select id from t_system_baseinfo where info_type='角色类型' and info_name='普通员工'").ToString();
        var w = Admin();
        w.Get(Sys + "frm_role_user.aspx");
        Assert.Contains("name=\"user\"", w.Html);
        w.Get(Sys + "rolelist.aspx?type=user");
        Assert.Contains("roleusers.aspx?id=" + role, w.Html);
        Assert.Contains("普通员工", w.Html);

        // a role named with markup and URL characters: shown as text in the tree, handed whole to roleusers
        string rn = "R&D <b>" + Db.Tag();
        Db.Exec("insert into t_system_baseinfo(info_type,info_name,info_desc,sort_id) values('角色类型',$1,'说明 \"a\"',99)", rn);
        var doc = new HtmlDocument(); doc.LoadHtml(w.Get(Sys + "rolelist.aspx?type=user").Html);
        // The href is matched on R&amp;D because InnerText keeps the entity encoded.
        var node = doc.DocumentNode.SelectSingleNode("//a[contains(@href,'roleusers.aspx')][contains(.,'R&amp;D')]");
        // The row is deleted right after the tree is read, so a failing assertion below cannot
        // leave it behind.
        Db.Exec("delete from t_system_baseinfo where info_name=$1", rn);
        Assert.Equal(rn, System.Net.WebUtility.HtmlDecode(node.InnerText));
        // The href is decoded from &amp; to & and followed. lblGroupName must then show the full
        // name, not one cut at & or <.
        doc.LoadHtml(w.Get(System.Net.WebUtility.HtmlDecode(node.GetAttributeValue("href", ""))).Html);
        Assert.Equal(rn, System.Net.WebUtility.HtmlDecode(doc.GetElementbyId("lblGroupName").InnerText));

        w.Get(Sys + "roleusers.aspx?id=" + role + "&name=普通员工");
        // Searching by id lists the person as a checkbox value that can then be added.
        w.Post("dropListChoosing=p.per_id", "txtChoosing=" + per, "btnQuery");
        Assert.Contains("value=\"" + per + "\"", w.Html);
        w.Post("tbhSelectID=" + per, "btnAdd");
        Assert.Contains("操作成功!", w.Alerts);
        Assert.Equal(1L, Db.Scalar("select count(*) from t_system_role_user where role_id=$1 and per_id=$2", role, per));

        // Searching the chosen list by name shows the member with the chk_gv_groupuser checkbox.
        w.Post("dropListChosen=p.per_name", "txtChosen=员工" + per, "btnSearch");
        Assert.Contains("name=\"chk_gv_groupuser\" value=\"" + per + "\"", w.Html);
        // hdnRecentKey names the member to remove.
        w.Post("hdnRecentKey=" + per, "btnDelete");
        Assert.Contains("删除成功!", w.Alerts);
        Assert.Equal(0L, Db.Scalar("select count(*) from t_system_role_user where per_id=$1", per));
        Drop(per);
    }

    [Fact]
    public void RoleMembers_RefuseNoRole_NothingChecked()
    {
        var w = Admin();
        // Without a role id the page only prompts for a role.
        w.Get(Sys + "roleusers.aspx");
        Assert.Contains("请从左边列表选择角色", w.Html);
        w.Get(Sys + "roleusers.aspx?id=1&name=系统管理员").Post("tbhSelectID=", "btnAdd");
        Assert.Contains("请选择人员!", w.Alerts);
        w.Post("hdnRecentKey=", "btnDelete");
        Assert.Contains("请选择人员!", w.Alerts);
    }

    [Fact]
    public void UserRights_TickSaveInsertThenUpdate_ShowsInMenu()
    {
        string per = Db.NewPerson("P");
        var w = Admin();
        w.Get(Sys + "frm_user_right.aspx");
        Assert.Contains("name=\"rightFrame\"", w.Html);
        w.Get(Sys + "userlist.aspx").Post("dropListCondition=p.per_id", "txtCondition=" + per, "btnSearch");
        // The link is checked in its encoded form, with &amp; and &#39;.
        Assert.Contains("userright.aspx?FromPage=frm_user_right.aspx&amp;USERID=" + per + "&#39;", w.Html);

        string menu = Db.Scalar("select id from t_system_menu where menu_name='角色管理'").ToString();
        string group = Db.Scalar("select farther_id from t_system_menu where id=$1", menu).ToString();
        w.Get(Sys + "userright.aspx?USERID=" + per);
        Assert.Contains("当前人员： 员工" + per, w.Html);
        // Choosing the group through ddlApp's postback lists only that group's menus, so 工资导入 from
        // another group is absent.
        w.Post("ddlApp=" + group, "__EVENTTARGET=ddlApp");
        Assert.Contains("角色管理", w.Html);
        Assert.DoesNotContain("工资导入", w.Html);
        // Both hdnDgChanged and the row's hdnChanged must be set for the tick to be saved. The
        // test without them stores nothing.
        w.Post("hdnDgChanged=1", FieldInRow(w.Html, "角色管理", "hdnChanged") + "=1", FieldInRow(w.Html, "角色管理", "chkIsQuery") + "=on", "btnSave");
        Assert.Contains("保存成功!", w.Alerts);
        // The first save inserts one row with query only.
        Assert.Equal(1L, Db.Scalar("select count(*) from t_system_user_right where user_id=$1 and menu_id=$2 and if_query=1 and if_modify=0", per, menu));

        // the second save updates the same row
        w.Post("hdnDgChanged=1", FieldInRow(w.Html, "角色管理", "hdnChanged") + "=1", FieldInRow(w.Html, "角色管理", "chkIsModify") + "=on", "btnSave");
        Assert.Contains("保存成功!", w.Alerts);
        Assert.Equal(1L, Db.Scalar("select count(*) from t_system_user_right where user_id=$1", per));
        Assert.Equal(1L, Db.Scalar("select count(*) from t_system_user_right where user_id=$1 and if_query=1 and if_modify=1", per));

        // The granted menu then appears in the person's own menu.
        Assert.Contains("角色管理", Web.SignIn(per, "pw").Get(Web.Root + "frame/list.aspx").Html);
        Drop(per);
    }

    [Fact]
    public void UserRights_NoPerson_NoChangeSavesNothing()
    {
        var w = Admin();
        w.Get(Sys + "userright.aspx");
        Assert.Contains("请从左边列表选择人员", w.Html);
        string per = Db.NewPerson("P");
        // Ticking query without setting the change flags gives no alert and writes no row.
        w.Get(Sys + "userright.aspx?USERID=" + per).Post(FieldInRow(w.Html, "角色管理", "chkIsQuery") + "=on", "btnSave");
        Assert.Empty(w.Alerts);
        Assert.Equal(0L, Db.Scalar("select count(*) from t_system_user_right where user_id=$1", per));
        Drop(per);
    }
}
