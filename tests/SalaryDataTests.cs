/*
 * Drives the salary pages through the Web helper and checks what they do by reading and writing
 * the database file through Db. Each test builds its names from Db.Tag, so rows left by other
 * tests or earlier runs do not match its queries. Xls builds upload sheets in memory, Model
 * creates a template with its items in field_define, and Gz seeds salary rows directly. Updata
 * opens the import page and selects a template with the dropdown's postback, and the page's column
 * list and its download, check and save buttons depend on that selection.
 */
using NPOI.HSSF.UserModel;

/// <summary>Salary import (updata), person import (imp_person_grid), the salary query and slip (data_query_grid, data_edit), file download (xmfjxz).</summary>
public class SalaryDataTests
{

    /// <summary>An .xls with Sheet1 holding the rows given (cells split on ',').</summary>
    static byte[] Xls(params string[] rows)
    {
        // HSSFWorkbook writes the binary .xls format, and every cell is set as a string, so
        // numbers such as 3000 reach the page as text.
        var wb = new HSSFWorkbook();
        var sh = wb.CreateSheet("Sheet1");
        for (int r = 0; r < rows.Length; r++)
        {
            var row = sh.CreateRow(r);
            // Split keeps empty fields, so a row ending in "2800," still gets an empty last cell;
            // that empty 奖金 cell is later stored as a null r2.
            var cells = rows[r].Split(',');
            for (int c = 0; c < cells.Length; c++) row.CreateCell(c).SetCellValue(cells[c]);
        }
        // Write serialises the whole workbook into the stream, and ToArray returns every written
        // byte whatever the stream's position.
        var ms = new MemoryStream(); wb.Write(ms); return ms.ToArray();
    }

    /// <summary>A template (t_model) with items r1.. named as given.</summary>
    static int Model(string name, params string[] items)
    {
        // The database assigns the id, so the next line reads it back by name.
        Db.Exec("insert into t_model(model_name,dept_id,dept_name,sort_id,if_valid,model_type) values($1,'-1','',99,'1',0)", name);
        // max(id) for the name picks the row just inserted because the name carries the test's
        // tag; the cast assumes the id fits an int.
        int id = (int)Db.Long("select max(id) from t_model where model_name=$1", name);
        Db.Exec("delete from field_define where model_type=$1", id); // items another test put under a 工资模版 base info id of the same number
        for (int i = 0; i < items.Length; i++)
            Db.Exec("insert into field_define(field_name,field_value,sort_id,if_sum,model_type) values($1,$2,$3,'1',$4)", "r" + (i + 1), items[i], i + 1, id);
        return id;
    }

    /// <summary>
    /// Seeds one gz row in year 2024 for the given person, month and template, and returns that
    /// person's highest id, which is the row just added.
    /// </summary>
    static int Gz(string perId, int model, string yue, string r1, string r2)
    {
        Db.Exec("insert into gz(per_id,nian,yue,model_type,r1,r2) values($1,'2024',$2,$3,$4,$5)", perId, yue, model, r1, r2);
        return (int)Db.Long("select max(id) from gz where per_id=$1", perId);
    }

    /// <summary>
    /// TryGetValues avoids the exception that GetValues raises for a missing header, so an absent
    /// header yields empty text and a plain assertion failure.
    /// </summary>
    static string Header(Web w, string name) => w.Response.Content.Headers.TryGetValues(name, out var v) ? string.Join(",", v) : "";

    static Web Updata(int model)
    {
        // Each call signs in again, so each returned Web is a separate session with its own
        // cookie.
        var w = Web.SignIn("admin", "admin").Get("aspx/gz/updata.aspx");
        // Posting __EVENTTARGET=ddl_model with the chosen value stands in for the dropdown's
        // autopostback, which loads that template's columns.
        return w.Post("__EVENTTARGET=ddl_model", "ddl_model=" + model);
    }

    [Fact]
    public void SalaryImport_ShowsColumnsDownloadsHeaderChecksAndSaves()
    {
        // p1 and p2 exist only in this sheet, and the saved rows are found by them later.
        string u = Db.Tag(), p1 = "g" + u, p2 = "h" + u;
        int m = Model("导入" + u, "基本", "奖金");
        var w = Updata(m);
        // The five fixed columns come first, then the template's items in sort order.
        Assert.Contains("工号,员工姓名,部门,年,月,基本,奖金", w.Html);

        // A separate session keeps the download response from replacing w's page, which later
        // posts reuse.
        var head = Updata(m).Post("btn_download");
        Assert.Contains("attachment", Header(head, "Content-Disposition"));
        // The download is tab-separated text with a trailing tab, in the same column order the
        // page shows.
        Assert.Equal("工号\t员工姓名\t部门\t年\t月\t基本\t奖金\t", head.Html);

        var xls = Xls("工号,员工姓名,部门,年,月,基本,奖金", $"{p1},甲,本单位,2024,3,3000,500", $"{p2},乙,本单位,2024,3,2800,");
        // Limiting the read to columns A to F drops 奖金 in column G, so the header no longer
        // matches the template.
        var part = Updata(m).Upload("fileup", "a.xls", xls, "btn_test", "ddl_model=" + m, "tb_ls=F", "tb_hs=3"); // the range Sheet1$a1:F3
        // lb_excel shows the header as the page read it, ending at 基本.
        Assert.Contains("<span id=\"lb_excel\">工号,员工姓名,部门,年,月,基本</span>", part.Html);
        Assert.Contains("项目不一致", part.Html);

        // No tb_ls or tb_hs is overridden here, so the form's current values are sent and the full
        // header matches.
        w.Upload("fileup", "gz.xls", xls, "btn_test", "ddl_model=" + m);
        Assert.Contains("系统项目和Excel表格项目一致,可以导入!", w.Html);
        Assert.Contains("工号,员工姓名,部门,年,月,基本,奖金", w.Html);

        // The save relies on the check already made on this same session; 100% means 2 of 2 rows.
        w.Post("btn_save");
        Assert.Contains("数据成功上传2条,成功率为100%！", w.Alerts);
        // nian and yue come from the sheet's 年 and 月 columns, and the values are stored as the
        // text the sheet held.
        Assert.Equal("3000|500|2024|3", Db.Scalar("select r1||'|'||r2||'|'||nian||'|'||yue from gz where per_id=$1 and model_type=$2", p1, m));
        // The empty 奖金 cell of the second row is stored as null, not as empty text.
        Assert.Equal(1L, Db.Scalar("select count(*) from gz where per_id=$1 and r2 is null", p2));
    }

    [Fact]
    public void SalaryImport_NewTemplateTakesItsItemsFromTheSheet_FailedRowsNamed()
    {
        string u = Db.Tag(), p = "n" + u;
        // The template is created with no items, so field_define holds none for it.
        int m = Model("新模版" + u);
        var w = Updata(m);
        // All three rows share one per_id; the middle one puts bad<u> under 应发 and is the second
        // data row.
        var xls = Xls("工号,员工姓名,部门,年,月,应发,实发", $"{p},甲,本单位,2024,5,900,800",
            $"{p},乙,本单位,2024,5,bad{u},1", $"{p},丙,本单位,2024,6,700,600");
        w.Upload("fileup", "new.xls", xls, "btn_test", "ddl_model=" + m);
        // With no items of its own, the template takes the sheet's extra columns as items instead
        // of reporting a mismatch.
        Assert.Contains("新增模板,继续导入!", w.Html);
        // the database refuses the row holding bad<u> (as SQL Server refuses a value its column can't take)
        Db.Exec($"create trigger refuse_{u} before insert on gz when new.r1='bad{u}' begin select raise(abort,'refused'); end");
        // The trigger is dropped in finally so that a failing save leaves no trigger behind for
        // later tests.
        try { w.Post("btn_save"); } finally { Db.Exec($"drop trigger refuse_{u}"); }
        // 应发 and 实发 become r1 and r2 in sheet order; ordering by field_name keeps the
        // concatenation stable.
        Assert.Equal("r1=应发,r2=实发", Db.Scalar("select group_concat(field_name||'='||field_value,',') from (select * from field_define where model_type=$1 order by field_name)", m));
        // Rows are counted from the first data row: the refused row is the third sheet row but is
        // reported as 2.
        Assert.Contains("数据成功上传2条,有1条失败！分别在第,2行,请整理出失败的数据重新导入！", w.Alerts);
        // The two good rows are saved despite the refused one, so failures are counted per row.
        Assert.Equal(2L, Db.Scalar("select count(*) from gz where per_id=$1 and model_type=$2", p, m));
    }

    [Fact]
    public void SalaryImport_RefusesNoTemplateNoFileAndNotXls()
    {
        int m = Model("拒绝" + Db.Tag(), "基本");
        // Alerts reads only the latest response, because each call replaces Html.
        var w = Web.SignIn("admin", "admin").Get("aspx/gz/updata.aspx");
        // The freshly loaded page has no template selected, so the download is refused.
        Assert.Contains("请选择模板!", w.Post("btn_download").Alerts);
        // The relative path resolves under aspx/gz, and the upload sends no ddl_model, so no
        // template is chosen.
        Assert.Contains("先选择模版类型!", w.Get("updata.aspx").Upload("fileup", "a.xls", Xls("a"), "btn_test").Alerts);
        Assert.Contains("请选择上传文件!", Updata(m).Post("btn_test").Alerts);
        // The content is a valid workbook; only the .csv name is refused.
        Assert.Contains("上传文件扩展名必须是xls!", Updata(m).Upload("fileup", "a.csv", Xls("a"), "btn_test", "ddl_model=" + m).Alerts);
        // A header row with no data rows counts as no records.
        Assert.Contains("上传文件无记录!", Updata(m).Upload("fileup", "e.xls", Xls("工号,员工姓名"), "btn_test", "ddl_model=" + m).Alerts);
    }

    [Fact]
    public void PersonImport_AddsPersonsAndNewDepartment_CountsFailedRows()
    {
        string u = Db.Tag(), dept = "导入部门" + u;
        var w = Web.SignIn("admin", "admin").Get("aspx/imp_person_grid.aspx");
        // The first two rows place persons in a department that does not exist yet; the third
        // reuses the per_id admin and is the row reported as failed.
        var xls = Xls("工号,姓名,部门,电话,手机,密码", $"a{u},张三,{dept},123,,pa", $"b{u},李四,{dept},,139,pb", "admin,重复,本单位,,,x");
        w.Upload("fileup", "per.xls", xls, "btn_imp");
        Assert.Contains("数据成功上传2条,有1条失败！分别在第,3行,请整理出失败的数据重新导入！", w.Alerts);
        // The department is created by the import under the name the sheet gives.
        var deptId = Db.Scalar("select id from t_system_department where dept_name=$1", dept);
        Assert.NotNull(deptId);
        Assert.Equal("张三|123|pa", Db.Scalar("select per_name||'|'||tel||'|'||pwd from t_system_person where per_id=$1 and dept_id=$2", "a" + u, deptId));
        Assert.Equal(1L, Db.Scalar("select count(*) from t_system_person where per_id=$1 and mobile='139'", "b" + u));
        // Three bytes under an .xls name pass the extension check but cannot be opened as a
        // workbook.
        Assert.Contains("Excel文件格式不正确或Excel文件占用,请检查!", w.Get("imp_person_grid.aspx").Upload("fileup", "bad.xls", new byte[] { 1, 2, 3 }, "btn_imp").Alerts);
        // The sheet is valid; only the .txt name is refused.
        Assert.Contains("上传文件扩展名必须是xls!", w.Get("imp_person_grid.aspx").Upload("fileup", "per.txt", xls, "btn_imp").Alerts);
    }

    [Fact]
    public void SalaryQuery_ShowsOnlyOwnRows_SlipShowsItemsWithoutSave()
    {
        // NewPerson gives both persons the password pw and flag 2, so both land in the employee
        // frame.
        string u = Db.Tag(), me = Db.NewPerson("q"), other = Db.NewPerson("o");
        int m = Model("查询" + u, "基本", "奖金");
        // r2 holds a single quote so the slip's escaping of it can be checked.
        int id = Gz(me, m, "7", "4100", "3'21");
        int otherId = Gz(other, m, "7", "9999", "8888");
        var w = Web.SignIn(me, "pw");
        Assert.EndsWith("frame/client.aspx", w.Location);
        w.Get("aspx/gz/data_query_grid.aspx");
        // The grid writes its Ondbclk calls inside attributes, so the HTML is decoded before
        // searching; the other person's row id must not appear.
        Assert.DoesNotContain($"Ondbclk('data_edit.aspx?model={m}','{otherId}'", System.Net.WebUtility.HtmlDecode(w.Html));
        Assert.Contains($"Ondbclk('data_edit.aspx?model={m}','{id}'", System.Net.WebUtility.HtmlDecode(w.Html));

        // The path is relative to aspx/gz/, so ../ reaches aspx/data_edit.aspx.
        w.Get($"../data_edit.aspx?model={m}&id={id}");
        Assert.Contains("value='4100'", w.Html);
        // Parsing the value attribute, rather than searching the text, reads 3'21 back correctly
        // however the quote is escaped.
        var doc = new HtmlAgilityPack.HtmlDocument(); doc.LoadHtml(w.Html);
        Assert.Equal("3'21", System.Net.WebUtility.HtmlDecode(doc.GetElementbyId("r2").GetAttributeValue("value", "")));
        Assert.Contains("基本:", w.Html);
        // For an employee the slip offers printing but no save button.
        Assert.Contains("btn_print", w.Html);
        Assert.DoesNotContain("btn_save", w.Html);
    }

    [Fact]
    public void Slip_SystemUserSavesAndAddsRows_RefusesNoPerson()
    {
        string u = Db.Tag(), p = Db.NewPerson("e");
        int m = Model("工资条" + u, "基本", "奖金");
        int id = Gz(p, m, "8", "1", "2");
        // As admin the slip shows the person's name, 员工 plus the id NewPerson gave.
        var w = Web.SignIn("admin", "admin").Get($"aspx/data_edit.aspx?model={m}&id={id}");
        Assert.Contains("员工" + p, w.Html);
        // hd2 carries the item values split by ';' in item order, so 5000 goes to r1 and 60 to r2.
        w.Post("hd2=5000;60", "tb_memo=备注" + u, "btn_save");
        Assert.Contains("保存成功!", w.Alerts);
        Assert.Equal("5000|60|备注" + u, Db.Scalar("select r1||'|'||r2||'|'||memo from gz where id=$1", id));

        // An empty id opens a blank slip for a new row with editable tb inputs.
        w.Get($"data_edit.aspx?model={m}&id=");
        Assert.Contains("name='tb2'", w.Html);
        // Without hd_perid the save is refused.
        Assert.Contains("工号不能为空!", w.Post("hd2=1;2", "btn_save").Alerts);
        // The new row takes its person from hd_perid, its month from ddl_yue and its values from
        // hd2.
        w.Get($"data_edit.aspx?model={m}&id=").Post("hd_perid=" + p, "tb_per_name=员工" + p, "ddl_yue=11", "hd2=7000;80", "btn_save");
        Assert.Contains("保存成功!", w.Alerts);
        // Matching on per_id, month 11 and template picks out the row just added.
        Assert.Equal("7000|80", Db.Scalar("select r1||'|'||r2 from gz where per_id=$1 and yue='11' and model_type=$2", p, m));
    }

    [Fact]
    public void FileDownload_ReturnsTheFile()
    {
        var w = Web.SignIn("admin", "admin").Get("aspx/imp_person_grid.aspx");
        // The link passes a relative file path to xmfjxz.aspx.
        Assert.Contains("xmfjxz.aspx?file=../upfile/person.xls", w.Html);
        w.Get("xmfjxz.aspx?file=../upfile/person.xls");
        Assert.Equal("application/octet-stream", w.Response.Content.Headers.ContentType?.MediaType);
        Assert.Contains("attachment", Header(w, "Content-Disposition"));
        // The filename given is the last segment of the file path.
        Assert.EndsWith("filename=person.xls", Header(w, "Content-Disposition"));
        // The bytes must equal the file under web/upfile, four folders above the test output.
        Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "../../../../web/upfile/person.xls")), w.Bytes);
    }
}
