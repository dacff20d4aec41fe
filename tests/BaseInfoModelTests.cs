/*
 * Drives the system pages under aspx/sys, plus gz/add_model.aspx, as admin through Web, posting
 * form fields and button names, then checks the alert texts returned and the rows Db reads back
 * from t_system_baseinfo, t_model, field_define, t_system_department and t_info. Each test signs
 * in afresh through Admin and chains Get and Post on one Web object, relying on a Post going to
 * the page that object last loaded. Cell and Node read control names and tree indexes out of the
 * current HTML, so the page holding that row or node must be loaded first. Template makes a 工资模版
 * entry that the item and department tests attach their rows to.
 */
using System.Text.RegularExpressions;

/// <summary>Base info, salary templates and items, extension items.</summary>
public class BaseInfoModelTests
{
    static readonly string Sys = Web.Root + "aspx/sys/";
    static Web Admin() => Web.SignIn("admin", "admin");

    // a grid row's field name, the row found by its hidden key hdid
    static string Cell(Web w, long id, string field)
    {
        // The grid row is found by its hidden input ending in $hdid whose value is the id; e.g. an
        // input named P$hdid with value 42 gives "P$tb_sort_id" for field tb_sort_id. If no row
        // has that id the group is empty and only "$" plus the field comes back.
        return Regex.Match(w.Html, "name=\"([^\"]+)\\$hdid\"[^>]*value=\"" + id + "\"").Groups[1].Value + "$" + field;
    }

    // tree index of the info_type node with this text
    static string Node(Web w, string text) =>
        Regex.Match(w.Html, @"tvBase&#39;,&#39;([\d.]+)[^>]*>" + Regex.Escape(text) + "<").Groups[1].Value;

    // a 工资模版 base info entry (the templates baseinfo_edit and gz_model offer)
    static long Template(Web w, string name)
    {
        // The alert is not checked here; the new row's id is read back by type and name instead.
        w.Get(Sys + "baseinfo_modify.aspx?typeid=" + Uri.EscapeDataString("工资模版")).Post("tb_info_name=" + name, "tb_sort_id=99", "bnt_Save");
        return Db.Long("select id from t_system_baseinfo where info_type='工资模版' and info_name=$1", name);
    }

    [Fact]
    public void InfoType_AddRenameDelete()
    {
        // The type name is built with Db.Tag(); t2 is the name it is renamed to.
        string t = "类型" + Db.Tag(), t2 = t + "改";
        var w = Admin().Get(Sys + "info_type.aspx").Post("tb_info_type=" + t, "btn_add");
        Assert.Contains("保存成功!", w.Alerts);
        // After saving, the page's HTML links to the list of the new type.
        Assert.Contains("baseinfo.aspx?typeId=" + t, w.Html);
        Assert.Contains("该类型已经存在!", w.Post("tb_info_type=" + t, "btn_add").Alerts);
        // Pressing save with no tree node chosen is refused before anything is renamed.
        Assert.Contains("请选择一个类型!", w.Get(Sys + "info_type.aspx").Post("tb_info_type=" + t2, "btn_save").Alerts);

        // Node reads the index from the page just fetched, so the Get must come first; renaming
        // moves every row of type t to t2, hence zero rows left under t.
        w.Get(Sys + "info_type.aspx").Post("tvBase=" + Node(w, t), "tb_info_type=" + t2, "btn_save");
        Assert.Contains("修改成功!", w.Alerts);
        Assert.Equal(0, Db.Long("select count(*) from t_system_baseinfo where info_type=$1", t));

        // Deleting the renamed node removes all of its rows, checked by the count of 0 for t2.
        w.Get(Sys + "info_type.aspx").Post("tvBase=" + Node(w, t2), "btnDelete");
        Assert.Contains("删除成功!", w.Alerts);
        Assert.Equal(0, Db.Long("select count(*) from t_system_baseinfo where info_type=$1", t2));
    }

    [Fact]
    public void InfoType_SystemTypesRefused()
    {
        var w = Admin().Get(Sys + "info_type.aspx");
        // 角色类型 is a type the page treats as system-defined: both delete and rename are refused,
        // and its rows must still be there afterwards.
        string node = Node(w, "角色类型");
        Assert.Contains("该类型由系统定义，不能删除!", w.Post("tvBase=" + node, "btnDelete").Alerts);
        Assert.Contains("该类型由系统定义，不能修改!", w.Get(Sys + "info_type.aspx").Post("tvBase=" + node, "tb_info_type=x" + Db.Tag(), "btn_save").Alerts);
        Assert.True(Db.Long("select count(*) from t_system_baseinfo where info_type='角色类型'") > 0);
    }

    [Fact]
    public void BaseInfo_AddEditListSearchSaveDelete()
    {
        string t = "类型" + Db.Tag(), n = "值" + Db.Tag();
        var w = Admin().Get(Sys + "baseinfo_modify.aspx?typeid=" + Uri.EscapeDataString(t));
        Assert.Contains("保存成功!", w.Post("tb_info_name=" + n, "tb_info_code=c0", "tb_sort_id=3", "bnt_Save").Alerts);
        Assert.Contains("保存成功!", w.Post("tb_info_code=c1", "bnt_Save").Alerts);   // saved again on the same page: the new row changes
        long id = Db.Long("select id from t_system_baseinfo where info_type=$1 and info_name=$2", t, n);

        // Reopening by id must show the code c1 from the second save, not c0.
        w.Get(Sys + "baseinfo_modify.aspx?id=" + id);
        Assert.Contains("value=\"c1\"", w.Html);
        Assert.Contains("保存成功!", w.Post("tb_info_desc=描述", "bnt_Save").Alerts);
        Assert.Equal("描述", Db.Scalar("select info_desc from t_system_baseinfo where id=$1", id));

        w.Get(Sys + "baseinfo.aspx?typeId=" + Uri.EscapeDataString(t));
        Assert.Contains(n, w.Html);

        // The grid's row text boxes are named through Cell, so both fields post for this row only;
        // sort 7 proves the update reached the table.
        Assert.Contains("更新成功!", w.Post(Cell(w, id, "tb_info_name") + "=" + n + "b", Cell(w, id, "tb_sort_id") + "=7", "btn_save").Alerts);
        Assert.Equal(7L, Db.Long("select sort_id from t_system_baseinfo where id=$1", id));

        // The row's code is c1, so a search of info_code for zz must leave the name out of the
        // result page.
        Assert.DoesNotContain(n, w.Post("ddl_tj=info_code", "tb_value=zz", "btnSearch").Html);
        // Deletion posts the id in the hidden hd field with the pager's delete button.
        Assert.Contains("删除成功!", w.Post("hd=" + id, "Pager1$btn_del").Alerts);
        Assert.Equal(0, Db.Long("select count(*) from t_system_baseinfo where id=$1", id));
    }

    [Fact]
    public void BaseInfo_Refusals()
    {
        string t = "类型" + Db.Tag(), n = "值" + Db.Tag();
        var w = Admin().Get(Sys + "baseinfo_modify.aspx");
        // The checks come in order: no type, then an empty value, then a good save, then the same
        // type and name on a fresh page refused as a duplicate.
        Assert.Contains("请输入信息类型!", w.Post("tb_info_name=" + n, "bnt_Save").Alerts);
        Assert.Contains("请输入信息值!", w.Post("tb_info_type=" + t, "tb_info_name=", "bnt_Save").Alerts);
        Assert.Contains("保存成功!", w.Post("tb_info_type=" + t, "tb_info_name=" + n, "bnt_Save").Alerts);
        Assert.Contains("该名称已存在！", w.Get(Sys + "baseinfo_modify.aspx").Post("tb_info_type=" + t, "tb_info_name=" + n, "bnt_Save").Alerts);

        long id = Db.Long("select id from t_system_baseinfo where info_type=$1 and info_name=$2", t, n);
        w.Get(Sys + "baseinfo.aspx?typeId=" + Uri.EscapeDataString(t));
        // A non-numeric sort id gives the input error; the count of 1 also shows the duplicate
        // save above added no row.
        Assert.Contains("输入错误...!", w.Post(Cell(w, id, "tb_sort_id") + "=abc", "btn_save").Alerts);
        Assert.Equal(1, Db.Long("select count(*) from t_system_baseinfo where info_type=$1", t));
    }

    [Fact]
    public void Model_AddEditListSaveDeleteWithItems()
    {
        string m = "模版" + Db.Tag();
        var w = Admin().Get(Sys + "model_edit.aspx");
        // rdbtn1 is the common template choice, stored with dept_id "-1" as checked below.
        Assert.Contains("保存成功!", w.Post("tb_model_name=" + m, "model_type=rdbtn1", "tb_sort_id=1", "bnt_Save").Alerts);
        Assert.Contains("保存成功!", w.Post("tb_sort_id=2", "bnt_Save").Alerts);   // saved again on the same page: the new row changes
        long id = Db.Long("select id from t_model where model_name=$1", m);
        Assert.Equal(2L, Db.Long("select sort_id from t_model where id=$1", id));
        Assert.Equal("-1", Db.Scalar("select dept_id from t_model where id=$1", id));
        Assert.Contains("该名称已存在！", w.Get(Sys + "model_edit.aspx").Post("tb_model_name=" + m, "bnt_Save").Alerts);

        // a department's own template, then common again
        w.Get(Sys + "model_edit.aspx?id=" + id);
        // rdbtn2 with a department id ties the template to department 1 and sets model_type to 1.
        Assert.Contains("保存成功!", w.Post("model_type=rdbtn2", "hd_dept_id=1", "tb_dept_name=本单位", "bnt_Save").Alerts);
        Assert.Equal("1", Db.Scalar("select dept_id from t_model where id=$1", id));
        Assert.Equal(1L, Db.Scalar("select model_type from t_model where id=$1", id));
        w.Get(Sys + "model_edit.aspx?id=" + id);
        // Reopening a department template must show the dept block inline.
        Assert.Matches("id=\"dept\"[^>]*display:\\s*inline", w.Html);
        // Switching back to rdbtn1 must reset dept_id to "-1".
        w.Post("model_type=rdbtn1", "bnt_Save");
        Assert.Equal("-1", Db.Scalar("select dept_id from t_model where id=$1", id));

        w.Get(Sys + "model_grid.aspx");
        Assert.Contains(m, w.Html);
        // The grid is filtered to this template first so its row, and the controls Cell looks for,
        // are on the page.
        w.Post("FilterDropDown=model_name", "tb_value=" + m, "btnSearch");
        // A non-numeric sort id is refused before the valid update that follows.
        Assert.Contains("输入错误...!", w.Post(Cell(w, id, "tb_sort_id") + "=x", "btn_save").Alerts);
        Assert.Contains("更新成功!", w.Post(Cell(w, id, "tb_model_name") + "=" + m + "b", Cell(w, id, "tb_sort_id") + "=5", "btn_save").Alerts);
        Assert.Equal(m + "b", Db.Scalar("select model_name from t_model where id=$1", id));

        // An item row is attached to the template so the delete can be shown to remove items too:
        // both counts must add up to 0.
        Db.Exec("insert into field_define(field_name,field_value,sort_id,if_sum,model_type) values ('r1','x',1,'1',$1)", id);
        Assert.Contains("删除成功!", w.Post("SelectedIdField=" + id, "Pager1$btn_del").Alerts);
        Assert.Equal(0, Db.Long("select count(*) from t_model where id=$1", id) + Db.Long("select count(*) from field_define where model_type=$1", id));
    }

    [Fact]
    public void AddModel_AddsOne()
    {
        string m = "模版" + Db.Tag();
        // add_model.aspx offers the same save from the salary pages; common templates again get
        // dept_id "-1".
        var w = Admin().Get(Web.Root + "aspx/gz/add_model.aspx").Post("tb_model_name=" + m, "model_type=rdbtn1", "btn_save");
        Assert.Contains("保存成功!", w.Alerts);
        Assert.Equal("-1", Db.Scalar("select dept_id from t_model where model_name=$1", m));
        Assert.Contains("该名称已存在！", w.Get(Web.Root + "aspx/gz/add_model.aspx").Post("tb_model_name=" + m, "btn_save").Alerts);
    }

    [Fact]
    public void Items_AddNamedPerTemplate_Edit_Refusals()
    {
        var w = Admin();
        long t = Template(w, "工资模版" + Db.Tag());
        // The next expected item name: if the highest existing is r12, substr(field_name,2,3)
        // gives 12, so the first new item must be r13 and the second r14; with no items coalesce
        // gives 0 and r1.
        long next = Db.Long("select coalesce(max(cast(substr(field_name,2,3) as integer)),0)+1 from field_define where model_type=$1", t);
        long before = Db.Long("select count(*) from field_define where model_type=$1", t);
        foreach (var item in new[] { "甲", "乙" })
            Assert.Contains("增加成功!", w.Get(Sys + "baseinfo_edit.aspx?model=" + t).Post("tb_field_value=" + item, "bnt_Save").Alerts);
        Assert.Equal("r" + next, Db.Scalar("select field_name from field_define where model_type=$1 and field_value='甲'", t));
        Assert.Equal("r" + (next + 1), Db.Scalar("select field_name from field_define where model_type=$1 and field_value='乙'", t));

        long id = Db.Long("select id from field_define where model_type=$1 and field_value='乙'", t);
        w.Get(Sys + "baseinfo_edit.aspx?id=" + id);
        // The second item is renamed to 丙 and its sum flag set through rad_no1.
        Assert.Contains("修改成功!", w.Post("tb_field_value=丙", "if_sum=rad_no1", "bnt_Save").Alerts);
        Assert.Equal("丙", Db.Scalar("select field_value from field_define where id=$1", id));

        // An empty item value is refused, then a value with no template chosen.
        Assert.Contains("工资项目不能为空!", w.Get(Sys + "baseinfo_edit.aspx?model=" + t).Post("tb_field_value=", "bnt_Save").Alerts);
        Assert.Contains("请选择一个模版!", w.Post("tb_field_value=丁", "ddl_model=", "bnt_Save").Alerts);
        // Only the two added items are counted, so neither refusal saved a row.
        Assert.Equal(before + 2, Db.Long("select count(*) from field_define where model_type=$1", t));
    }

    [Fact]
    public void DeptModel_SubtreeOrChecked()
    {
        // The first department's name holds &, <b> and a space to check it survives links and page
        // text unchanged.
        string u = Db.Tag(), tpl = "工资模版" + u, an = "甲 R&D <b>" + u;
        var w = Admin();
        long t = Template(w, tpl);
        // Department a sits under 1, b under a, and c under 1 beside a.
        Db.Exec("insert into t_system_department(parent_id,dept_name,sort_id) values (1,$1,99)", an);
        long a = Db.Long("select id from t_system_department where dept_name=$1", an);
        Db.Exec("insert into t_system_department(parent_id,dept_name,sort_id) values ($1,$2,1)", a, "乙" + u);
        Db.Exec("insert into t_system_department(parent_id,dept_name,sort_id) values (1,$1,99)", "丙" + u);
        long b = Db.Long("select id from t_system_department where dept_name=$1", "乙" + u), c = Db.Long("select id from t_system_department where dept_name=$1", "丙" + u);

        // Saving for a covers its subtree, a and b, so 2 rows carry the template while c does not.
        w.Get(Sys + "gz_model.aspx?deptid=" + a + "&deptname=x").Post("ddl_model=" + t, "btn_save");
        Assert.Contains("保存成功!", w.Alerts);
        Assert.Contains("select_department.aspx", w.Html);
        Assert.Equal(2, Db.Long("select count(*) from t_system_department where model_type=$1", t));
        // The department picker lists each name, two spaces, then the template in parentheses.
        Assert.Contains("乙" + u + "  (" + tpl + ")", w.Get(Sys + "select_department.aspx").Html);
        // a department's link hands its whole name to gz_model, which shows it as text
        string link = System.Net.WebUtility.HtmlDecode(Regex.Match(w.Html, "href=\"(gz_model.aspx\\?deptid=" + a + "&[^\"]+)\"").Groups[1].Value);
        // The label is parsed with HtmlAgilityPack and decoded so the comparison is against the
        // raw name.
        var doc = new HtmlAgilityPack.HtmlDocument(); doc.LoadHtml(w.Get(link).Html);
        Assert.Equal(an, System.Net.WebUtility.HtmlDecode(doc.GetElementbyId("lblShowMsg").InnerText));
        w.Get(Sys + "select_department.aspx");

        // checked departments only: select_department hands their ids to gz_model with flag=1
        var box = Regex.Match(w.Html, "name=\"(tvDept_cs_[\\d_]+)\" type=\"checkbox\" /><a [^>]*>丙" + u).Groups[1].Value;
        // Only c's tree checkbox is ticked before pressing btn_chk.
        w.Post(box + "=on", "btn_chk");
        // The id list handed on starts with -1, followed by the checked department ids.
        var target = Regex.Match(w.Html, "gz_model.aspx\\?deptid=(-1,[\\d,]+)&deptname=所选部门&flag=1").Groups[1].Value;
        // Only c was checked, so the list is exactly "-1," and c's id.
        Assert.Equal("-1," + c, target);
        w.Get(Sys + "gz_model.aspx?deptid=" + target + "&deptname=x&flag=1").Post("ddl_model=" + t, "btn_save");
        // With flag=1 only the listed ids change: c joins a and b, giving 3.
        Assert.Equal((long)t, Db.Scalar("select model_type from t_system_department where id=$1", c));
        Assert.Equal(3, Db.Long("select count(*) from t_system_department where model_type=$1", t));
        // The three test departments are removed so later runs start without them.
        Db.Exec("delete from t_system_department where id in ($1,$2,$3)", a, b, c);
    }

    [Fact]
    public void ExtItem_AddEditListSearchSortDelete()
    {
        string n = "扩展" + Db.Tag();
        var w = Admin().Get(Sys + "ext_item_edit.aspx");
        // Year, month, field name r9 and item name are the four fields the edit page requires.
        Assert.Contains("保存成功!", w.Post("tb_nian=2024", "tb_yue=5", "tb_item=r9", "tb_item_name=" + n, "bnt_Save").Alerts);
        long id = Db.Long("select id from t_info where item_name=$1", n);
        w.Get(Sys + "ext_item_edit.aspx?id=" + id);
        Assert.Contains("修改成功!", w.Post("tb_yue=6", "bnt_Save").Alerts);
        // Reopening by id and saving again must change the month, read back as text.
        Assert.Equal("6", Db.Scalar("select yue from t_info where id=$1", id));

        w.Get(Sys + "ext_item.aspx");
        // A search value that matches nothing must leave the item out of the page.
        Assert.DoesNotContain(n, w.Post("ddl_tj=item_name", "tb_value=zz" + Db.Tag(), "bntQuery").Html);
        w.Post("ddl_tj=item_name", "tb_value=" + n, "bntQuery");
        // Sorting is posted as the grid's own postback; the page after it must contain ▲.
        Assert.Contains("▲", w.Post("__EVENTTARGET=gdv", "__EVENTARGUMENT=Sort$item_name").Html);
        Assert.Contains("删除成功!", w.Post("hd=" + id, "Pager1$btn_del").Alerts);
        Assert.Equal(0, Db.Long("select count(*) from t_info where id=$1", id));
    }

    [Fact]
    public void ExtItem_EmptyFieldsRefused()
    {
        var w = Admin().Get(Sys + "ext_item_edit.aspx");
        string[] f = { "tb_nian=2024", "tb_yue=5", "tb_item=r9", "tb_item_name=x" + Db.Tag() };
        string[] msg = { "请输入年度!", "请输入月份!", "请输入数据库字段名!", "请输入扩展工资项目" };
        for (int i = 0; i < 4; i++)
        {
            // Blanks the i-th field but keeps its "name=", e.g. i=1 turns "tb_yue=5" into
            // "tb_yue=", so each message is expected for the one empty field.
            var set = f.Select((s, j) => j == i ? s[..(s.IndexOf('=') + 1)] : s).Append("bnt_Save").ToArray();
            Assert.Contains(msg[i], w.Post(set).Alerts);
        }
        // f[3][13..] drops the 13 characters of "tb_item_name=", leaving the item name; none of
        // the four posts may have saved it.
        Assert.Equal(0, Db.Long("select count(*) from t_info where item_name=$1", f[3][13..]));
    }
}
