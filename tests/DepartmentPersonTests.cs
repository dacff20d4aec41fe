/*
 * Drives the department and person admin pages through a signed-in Web session, then checks each
 * outcome in the returned HTML or alerts and directly in the database through Db. Tests seed their
 * own departments and persons with SQL. They find tree nodes by parsing the TreeView markup for a
 * node's index, then post that index as the tree's value together with a button name. The one test
 * that moves the admin row into a seeded department puts it back in department 1 in a finally
 * block, so later tests still find admin where they expect it.
 */
using System.Text.RegularExpressions;

/// <summary>Departments (frm_dept_person: sys/department + department_edit), persons (person_list, person_edit)
/// and the pickers (department_tree, frm_dept_per: department + selectper, selectpers, select_user_group).</summary>
public class DepartmentPersonTests
{
    static readonly string Sys = Web.Root + "aspx/sys/", Aspx = Web.Root + "aspx/";
    static Web Admin() => Web.SignIn("admin", "admin");

    /// <summary>
    /// Inserts a department under parent with sort_id 1 and reads its id back by name alone. The
    /// name should be one no other row has, or the lookup may return a different department.
    /// </summary>
    static long NewDept(string name, long parent)
    {
        Db.Exec("insert into t_system_department(parent_id,dept_name,sort_id) values($1,$2,1)", parent, name);
        return Db.Long("select id from t_system_department where dept_name=$1", name);
    }

    /// <summary>The tree's index ("0.2") of the node showing <paramref name="text"/>.</summary>
    static string NodeIndex(string html, string text) =>
        Regex.Match(html, @"iewcTvSelect\(this,(?:'|&#39;)\w+(?:'|&#39;),(?:'|&#39;)([\d.]+)(?:'|&#39;)\);[^>]*>" + Regex.Escape(text) + "<").Groups[1].Value;

    [Fact]
    public void Departments_TreeAddRenameDeleteSubtree()
    {
        var w = Admin();
        // a becomes a child of the root, and b becomes a child of a. Deleting a later covers a
        // two-level subtree.
        string t = Db.Tag(), a = "部门" + t, b = "子部门" + t;
        // The frameset must hold the department tree and a frame named person.
        w.Get(Sys + "frm_dept_person.aspx");
        Assert.Contains("department.aspx", w.Html);
        Assert.Contains("name=\"person\"", w.Html);

        // the tree; 增加 on the root opens department_edit for a child of it
        w.Get(Sys + "department.aspx");
        Assert.Contains("本单位", w.Html);
        // Posting the root's index as tvDept together with btnAdd selects the root and presses
        // add. The reply's script link separates its parameters with ~ rather than &.
        w.Post("tvDept=" + NodeIndex(w.Html, "本单位"), "btnAdd");
        Assert.Contains("department_edit.aspx?action=add~id=1~", w.Html);
        // id=1 is the root's id, which is why the new row is looked up under parent_id=1.
        w.Get(Sys + "department_edit.aspx?action=add&id=1&title=部门信息").Post("tb_dept_name=" + a, "bnt_Save");
        Assert.Contains("保存成功!", w.Alerts);
        long ida = Db.Long("select id from t_system_department where dept_name=$1 and parent_id=1", a);
        // Adding with id=ida makes b a child of a, so idb is found under parent ida.
        w.Get(Sys + "department_edit.aspx?action=add&id=" + ida).Post("tb_dept_name=" + b, "bnt_Save");
        long idb = Db.Long("select id from t_system_department where dept_name=$1 and parent_id=$2", b, ida);

        // rename: 修改 on the node opens the dialog, which shows and saves the name
        w.Get(Sys + "department.aspx");
        w.Post("tvDept=" + NodeIndex(w.Html, b), "btnModify");
        // Modify opens the dialog in modi mode for the selected node's id.
        Assert.Contains("department_edit.aspx?action=modi~id=" + idb, w.Html);
        w.Get(Sys + "department_edit.aspx?action=modi&id=" + idb);
        Assert.Contains("value=\"" + b + "\"", w.Html);
        // After this rename only a keeps its original name, which is why the delete below looks up
        // a's node.
        w.Post("tb_dept_name=" + b + "x", "bnt_Save");
        Assert.Contains("保存成功!", w.Alerts);
        Assert.Equal(b + "x", Db.Scalar("select dept_name from t_system_department where id=$1", idb));

        // delete the top one: its subtree, their persons and the persons' salary rows go; never admin
        string per = Db.NewPerson("DA", dept: idb);
        Db.Exec("insert into gz(per_id,nian,yue) values($1,'2024','1')", per);
        Db.Exec("update t_system_person set dept_id=$1 where per_id='admin'", idb);
        // The finally block runs even when an assertion fails, so admin never stays pointing at a
        // department this test deleted.
        try
        {
            w.Get(Sys + "department.aspx");
            w.Post("tvDept=" + NodeIndex(w.Html, a), "btnDelete");
            Assert.Contains("删除成功！", w.Alerts);
            // Both a and its child b must be gone after deleting only a.
            Assert.Equal(0, Db.Long("select count(*) from t_system_department where id in ($1,$2)", ida, idb));
            Assert.Equal(0, Db.Long("select count(*) from t_system_person where per_id=$1", per));
            Assert.Equal(0, Db.Long("select count(*) from gz where per_id=$1", per));
            Assert.Equal(1, Db.Long("select count(*) from t_system_person where per_id='admin'"));
        }
        finally { Db.Exec("update t_system_person set dept_id=1 where per_id='admin'"); }
    }

    [Fact]
    public void DepartmentEdit_EmptyName_And_DeleteWithoutNode_Refused()
    {
        var w = Admin();
        long before = Db.Long("select count(*) from t_system_department");
        // A name of a single space is refused like an empty one.
        w.Get(Sys + "department_edit.aspx?action=add&id=1").Post("tb_dept_name= ", "bnt_Save");
        Assert.Contains("请输入部门名称!", w.Alerts);
        // Delete and modify with no tvDept posted must both be refused.
        w.Get(Sys + "department.aspx").Post("btnDelete");
        Assert.Contains("请选择一个部门！", w.Alerts);
        Assert.Contains("请选择一个部门！", w.Get(Sys + "department.aspx").Post("btnModify").Alerts);
        // The unchanged count shows that none of the refused posts wrote a row.
        Assert.Equal(before, Db.Long("select count(*) from t_system_department"));
    }

    [Fact]
    public void PersonList_SubtreeSearchSortPageExport()
    {
        string t = Db.Tag();
        // d2 is a child of d, so listing d covers persons in both.
        long d = NewDept("人事" + t, 1), d2 = NewDept("人事子" + t, d);
        // per[0] goes into d and per[1] to per[5] into d2, giving six persons across the subtree.
        var per = Enumerable.Range(0, 6).Select(i => Db.NewPerson("L" + i + t, dept: i == 0 ? d : d2)).ToArray();
        var w = Admin();
        w.Get(Sys + "person_list.aspx?deptid=" + d + "&deptname=人事" + t);
        Assert.Contains("人事" + t, w.Html);
        Assert.Contains(per[0], w.Html);
        Assert.Contains(per[4], w.Html);          // sub-department's persons, first page of 10
        // admin is outside the subtree and must not be listed.
        Assert.DoesNotContain(">admin<", w.Html);

        // Persons are named 员工 plus their id, so this name search should leave only per[3].
        w.Post("ddl_tj=p.per_name", "tb_value=员工" + per[3], "bntQuery");
        Assert.Contains(">" + per[3] + "<", w.Html);
        Assert.DoesNotContain(per[2], w.Html);

        // Clearing the search brings all six rows back before sorting.
        w.Post("tb_value=", "bntQuery");
        w.Post("__EVENTTARGET=gdv", "__EVENTARGUMENT=Sort$工号");   // by 工号, ascending
        w.Post("__EVENTTARGET=gdv", "__EVENTARGUMENT=Sort$工号");   // again: descending
        // After the second sort, per[5] must appear before per[0] in the HTML.
        Assert.True(w.Html.IndexOf(per[5]) < w.Html.IndexOf(per[0]));

        // Changing the pager's row count to 5 posts back through its own event target. Six rows
        // sorted descending put per[0] sixth, so it moves to page 2.
        w.Post("Pager1$listRowNum=5", "__EVENTTARGET=Pager1$listRowNum");
        Assert.DoesNotContain(per[0], w.Html);
        w.Post("Pager1$btnNextPage");
        Assert.Contains(per[0], w.Html);
    }

    [Fact]
    public void Person_AddEditDelete()
    {
        string t = Db.Tag(), id = "N" + t;
        long d = NewDept("新" + t, 1), g = NewDept("管" + t, 1);
        var w = Admin();
        // The add button answers with a link to person_edit that carries the department, again
        // with ~ between parameters.
        w.Get(Sys + "person_list.aspx?deptid=" + d + "&deptname=x").Post("Pager1$btn_add");
        Assert.Contains("person_edit.aspx?id=~deptid=" + d, w.Html);

        w.Get(Sys + "person_edit.aspx?id=&deptid=" + d);
        // The department dropdown opens with d preselected, taken from the deptid parameter.
        Assert.Matches("<option selected=\"selected\" value=\"" + d + "\">", w.Html);
        w.Post("txtUserid=" + id, "txtUserName=丙" + t, "txtPwd=pw", "bnt_Save");
        Assert.Contains("保存成功!", w.Alerts);
        // The new person is stored in department d.
        Assert.Equal(d, Db.Long("select dept_id from t_system_person where per_id=$1", id));

        // edit: 管理部门 as department_tree hands it back into tb_dept / hd_dept
        w.Get(Sys + "person_edit.aspx?id=" + id);
        Assert.Contains("丙" + t, w.Html);
        // Instead of opening the picker, the test posts the id and name that department_tree would
        // write into hd_dept and tb_dept.
        w.Post("txtUserName=丁" + t, "hd_dept=" + g, "tb_dept=管" + t, "bnt_Save");
        Assert.Contains("保存成功!", w.Alerts);
        Assert.Equal("丁" + t, Db.Scalar("select per_name from t_system_person where per_id=$1", id));
        // The managed department is stored as both a name and an id, separate from dept_id.
        Assert.Equal("管" + t, Db.Scalar("select gl_dept_name from t_system_person where per_id=$1", id));
        Assert.Equal(g.ToString(), Db.Scalar("select gl_dept_id from t_system_person where per_id=$1", id));

        // delete the checked person with the salary rows
        Db.Exec("insert into gz(per_id,nian,yue) values($1,'2024','1')", id);
        // tbhSelectID holds the checked person ids for the delete button.
        w.Get(Sys + "person_list.aspx?deptid=" + d + "&deptname=x").Post("tbhSelectID=" + id, "Pager1$btn_del");
        Assert.Contains("删除成功!", w.Alerts);
        Assert.Equal(0, Db.Long("select count(*) from t_system_person where per_id=$1", id));
        // Deleting a person also removes that person's gz rows.
        Assert.Equal(0, Db.Long("select count(*) from gz where per_id=$1", id));
    }

    [Fact]
    public void Person_Refusals_ExistingIdNoDeptAdmin()
    {
        var w = Admin();
        // Adding an id that already exists, here admin, is refused.
        w.Get(Sys + "person_edit.aspx?id=&deptid=1").Post("txtUserid=admin", "txtUserName=x", "bnt_Save");
        Assert.Contains("用户工号已存在！", w.Alerts);
        string id = "R" + Db.Tag();
        // A department value of -1 counts as no department, and the refused save must not create
        // the person.
        w.Get(Sys + "person_edit.aspx?id=").Post("txtUserid=" + id, "ddl_dept=-1", "bnt_Save");
        Assert.Contains("请输入部门!", w.Alerts);
        Assert.Equal(0, Db.Long("select count(*) from t_system_person where per_id=$1", id));
        // admin is refused even when it is checked for deletion.
        w.Get(Sys + "person_list.aspx?deptid=1&deptname=x").Post("tbhSelectID=admin", "Pager1$btn_del");
        Assert.Contains("系统管理员不能删除!", w.Alerts);
        Assert.Equal(1, Db.Long("select count(*) from t_system_person where per_id='admin'"));
    }

    [Fact]
    public void Pickers_DepartmentTree_SelectPer()
    {
        string t = Db.Tag();
        long d = NewDept("选'" + t, 1);
        string per = Db.NewPerson("S", dept: d);
        Db.Exec("update t_system_person set per_name=$1 where per_id=$2", "O'员工" + per, per);
        var w = Admin();
        w.Get(Aspx + "department_tree.aspx");
        // Button1 returns the selected node through a ret object as its ID and Name.
        w.Post("tvDepart=" + NodeIndex(w.Html, "选'" + t), "Button1");
        Assert.Contains("ret.ID='" + d + "';ret.Name='选\\u0027" + t + "'", w.Html);

        // ispwd=0 is passed on from the frameset to the department tree, and from there the tree
        // links to selectper for each department.
        w.Get(Sys + "frm_dept_per.aspx?ispwd=0");
        Assert.Contains("../department.aspx?ispwd=0", w.Html);
        w.Get(Aspx + "department.aspx?ispwd=0");
        Assert.Contains("selectper.aspx?deptid=" + d, w.Html);
        w.Get(Aspx + "selectper.aspx?deptid=" + d);
        // The markup is HTML-decoded first, so the check holds whether or not the script text is
        // entity-encoded.
        Assert.Contains("ret.ID='" + per + "';ret.Name='O\\u0027员工" + per + "'", System.Net.WebUtility.HtmlDecode(w.Html));
    }

    [Fact]
    public void Pickers_SelectPersAndUserGroup_Search()
    {
        string per = Db.NewPerson("Q");
        var w = Admin();
        // Searching by name finds the seeded person but not admin.
        w.Get(Aspx + "selectpers.aspx").Post("ddl_tj=per_name", "tb_value=员工" + per, "bntQuery");
        Assert.Contains(">" + per + "<", w.Html);
        Assert.DoesNotContain(">admin<", w.Html);
        string per2 = Db.NewPerson(per);   // its id starts with per's: the search finds both
        w.Post("ddl_tj=per_id", "tb_value=" + per, "bntQuery");
        // Searching by id finds both persons in ascending order, so per comes before per2.
        Assert.True(w.Html.IndexOf(">" + per + "<") < w.Html.IndexOf(">" + per2 + "<"));
        // The regex takes the postback target of the 工号 header link in grid dg. Firing it again
        // flips the sort to descending.
        w.Post("__EVENTTARGET=" + Regex.Match(w.Html, @"__doPostBack\(&#39;(dg\$[^&]+)&#39;,&#39;&#39;\)"">工号").Groups[1].Value);   // 工号 again: descending
        // The header then shows ▼, and per2 comes before per.
        Assert.Contains("工号▼", w.Html);
        Assert.True(w.Html.IndexOf(">" + per2 + "<") < w.Html.IndexOf(">" + per + "<"));
        // select_user_group uses its own field names, p.per_id and btnSearch, and also leaves
        // admin out.
        w.Get(Aspx + "select_user_group.aspx").Post("ddl_tj=p.per_id", "tb_value=" + per, "btnSearch");
        Assert.Contains("员工" + per, w.Html);
        Assert.DoesNotContain(">admin<", w.Html);
    }
}
