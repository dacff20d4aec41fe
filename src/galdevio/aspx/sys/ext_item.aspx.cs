/*
 * Lists the rows of the t_info table in a paged, sortable GridView, and lets the user add, edit or
 * delete them. Page_Load and the search, sort and pager handlers all end in DataGridDataBind. It
 * rebuilds the query from the chosen field and search text, and sorts it by the column and
 * direction kept in ViewState. It then gives Pager1 the page size and page index, which are kept
 * in Session, before binding. Each row's click script passes its key along, and the pager's delete
 * and modify actions read the selection from the hidden field hd. The add and modify actions and a
 * double-click open ext_item_edit in a modal dialog.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using galdevio.modules;

namespace galdevio.aspx.sys
{
public class ext_item : pagebase
{
    protected System.Web.UI.HtmlControls.HtmlForm Form1;
    protected System.Web.UI.WebControls.DropDownList ddl_tj;
    protected System.Web.UI.WebControls.TextBox tb_value;
    protected System.Web.UI.WebControls.Button bntQuery;
    protected System.Web.UI.WebControls.GridView gdv;
    protected galdevio.modules.Pager Pager1;
    protected System.Web.UI.HtmlControls.HtmlInputHidden hd;
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.WebControls.DropDownList DDLDEPT;
    protected System.Web.UI.WebControls.Label Label2;
    protected System.Web.UI.WebControls.DropDownList DDLSEX;

    #region 页面全局变量

    //消息
    public string msg;

    public string url;

    //sqlcon类
    csqlcon con = new csqlcon();

    //sql语句
    public string sql;

    /// <summary>
    /// Reading sid before it is assigned throws, because ToString is called on a missing ViewState
    /// entry.
    /// </summary>
    public string sid
    {
        get
        {
            return this.ViewState["sid"].ToString();
        }
        set
        {
            this.ViewState["sid"] = value;
        }
    }

    //查询条件
    public string swhere;

    #region query

    //查询条件
    public string tj
    {
        // Like sid, this getter throws if it is read before bntQuery_Click has stored a value;
        // only txtvalue and deptid fall back to an empty string.
        get
        {
            return this.ViewState["tj"].ToString();
        }
        set
        {
            this.ViewState["tj"] = value;
        }
    }

    //查询文本
    public string txtvalue
    {
        get
        {
            object str = this.ViewState["txtvalue"];
            if (str == null)
            {
                return "";
            }
            return this.ViewState["txtvalue"].ToString();
        }
        set
        {
            this.ViewState["txtvalue"] = value;
        }
    }

    #endregion

    public string deptid
    {
        get
        {
            object obj1 = this.ViewState["DEPTID"];
            if (obj1 == null)
            {
                return string.Empty;
            }
            else
            {
                // A non-string value stored under "DEPTID" would make this cast throw.
                return (String)obj1;
            }
        }
        set
        {
            this.ViewState["DEPTID"] = value;
        }
    }

    /// <summary>
    /// The page size is kept in Session rather than ViewState, so it lasts beyond this page's
    /// postbacks within the session. It defaults to "10" and is parsed with Int32.Parse wherever it
    /// is used.
    /// </summary>
    private string rownum
    {
        get
        {
            object obj1 = Session["page"];
            if (obj1 == null)
                return "10";
            else
                return (String)obj1;
        }
        set
        {
            Session["page"] = value;
        }
    }

    /// <summary>
    /// One-based page index, also kept in Session; it defaults to 1 and feeds the row numbering in
    /// gdv_RowDataBound.
    /// </summary>
    private int currentPage
    {
        get
        {
            object obj1 = Session["CurrentPageIndex"];
            if (obj1 == null)
                return 1;
            else
                return (int)obj1;
        }
        set
        {
            Session["CurrentPageIndex"] = value;
        }
    }

    #endregion

    #region Web 窗体设计器生成的代码
    protected override void OnInit(EventArgs e)
    {
        //
        // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
        //
        InitializeComponent();
        base.OnInit(e);
    }

    /// <summary>
    /// 设计器支持所需的方法 - 不要使用代码编辑器修改
    /// 此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {

    }
    #endregion


    protected void Page_Load(object sender, System.EventArgs e)
    {
        // This is attached on every request, postbacks included, because event wiring is not kept
        // between requests; without it the pager buttons would do nothing after the first load.
        this.Pager1.NavigationClick += new System.EventHandler(this.Pager1_NavigationClick);

        if (!Page.IsPostBack)
        {
          
            msg = "";
            url = "";
            // The initial sort is ID ascending. These ViewState entries are set only on first
            // load, then carried across postbacks, where gdv_Sorting changes them.
            this.ViewState["SortOrder"] = "ID";
            this.ViewState["OrderDire"] = "asc";
            DataGridDataBind();
                      
        }

    }

  
    //分页三个功能按钮响应函数
    private void Pager1_NavigationClick(object sender, System.EventArgs e)
    {
        // Pager1.msg names the pressed button; any value other than add, del or modify is treated
        // as a change of page or page size.
        if (Pager1.msg == "add")
        {

            string gzid = "";
            // The empty id makes ext_item_edit treat the dialog as a new record.
            url = "../showModal.aspx?url=sys/ext_item_edit.aspx?id=" + gzid + "";
        }
        else if (Pager1.msg == "del")
        {
            // hd is read as the key of the selected row; an empty value means nothing was
            // selected.
            string id = hd.Value;
            if (id == "")
            {
                this.ShowMessage("请选择一条记录!");
            }
            else
            {
                //执行数据库操作
                delrecord(id);
                
            }
            // The grid is rebound and the selection cleared even when nothing was deleted.
            DataGridDataBind();
            hd.Value = "";
        }
        else if (Pager1.msg == "modify")
        {
            Pagemsg = "modify";
            string gzid = hd.Value;
            if (gzid == "")
            {
                this.ShowMessage("请选择一条记录!");
            }
            else
            {
                url = "../showModal.aspx?url=sys/ext_item_edit.aspx?id=" + gzid + "";
            }
            hd.Value = "";
        }
        else
        {
            //显示行数
            rownum = Pager1.listRowNum.SelectedValue;
            
            //显示的页数
            currentPage = int.Parse(Pager1.ddl_page.SelectedValue);

            // Both values come from the pager's dropdowns and are saved to Session first, so
            // DataGridDataBind sees the same page size and page.
            Pager1.PageSize = Int32.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;

            DataGridDataBind();
        }
    }

    //删除记录
    private void delrecord(string str)
    {
        try
        {
            long recordId;
            // A key that is not a whole number is reported as a failed delete and no SQL runs;
            // database errors are caught and reported the same way.
            if (!long.TryParse(str, out recordId))
            {
                ShowMessage("删除失败!");
                return;
            }
            con.executesql("delete from t_info where id=" + recordId + "");
            ShowMessage("删除成功!");
        }
        catch
        {
            ShowMessage("删除失败!");
        }
    }

    //DataGrid数据源绑定
    private void DataGridDataBind()
    {
        #region 拼凑查询字符串
        string field = ddl_tj.SelectedValue;
        // The filter applies only when search text has been stored and the selected field is one
        // of the dropdown's own items; otherwise every row is listed. The pattern comes from the
        // text box with single quotes doubled, so it's becomes '%it''s%'.
        if (txtvalue == "" || field == "" || ddl_tj.Items.FindByValue(field) == null)
        {
            swhere = "";

        }
        else
            this.swhere = "" + " and " + field + " like '%" + tb_value.Text.Replace("'", "''") + "%'";

      

        //完整查询语句
        sql = "SELECT * from t_info where 2>1 " + swhere;
        #endregion

        con.getdataset(sql);

        DataView DataViewSource = new DataView();
        try
        {
            // sql ends in the always-true condition 2>1 so that swhere can be appended starting
            // with "and". A failing query shows an error and returns without rebinding.
            DataViewSource = con.getdataview(sql, "a");
        }
        catch
        {
            ShowMessage("查询错误!");
            return;
        }

        // This builds a key such as "ID asc" or "ID Desc"; DataView.Sort accepts the direction
        // word in either case.
        string sortKey = (string)this.ViewState["SortOrder"] + " " + (string)this.ViewState["OrderDire"];

        #region 排序
        //对每一列添加排序功能,存储到ViewState["SortOrder"]
        //点击的排序进行切换,用的时候进行排序切换
        DataViewSource.Sort = sortKey;
        #endregion

        // Pager1 gets the record count, page size and page index before SetPageGridView is applied
        // to gdv and the data is bound.
        Pager1.RecordCount = DataViewSource.Count;

        Pager1.PageSize = Int32.Parse(rownum);
        Pager1.CurrentPageIndex = currentPage;
        Pager1.SetPageGridView(gdv);

        gdv.DataSource = DataViewSource;
        // gdv_RowDataBound reads this id key through DataKeys to build each row's click script.
        gdv.DataKeyNames = new string[] { "id" };
        gdv.DataBind();
    }

    private void grdSQ_ItemDataBound(object sender, DataGridItemEventArgs e)
    {

    }

    protected void bntQuery_Click(object sender, EventArgs e)
    {
        tj = ddl_tj.SelectedValue;

        txtvalue = tb_value.Text;
      
        DataGridDataBind();
    }

    protected void gdv_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
    {
        // Only data rows get numbering and click script. A double-click opens the edit dialog for
        // that row's key, then reloads the page once the modal dialog closes.
        if (e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow)
        {
            
            // This gives a running row number across pages: on page 3 with 10 rows per page, the
            // first row gets 1 + (3 - 1) * 10 = 21.
            int j = e.Row.RowIndex + 1 + (Pager1.CurrentPageIndex - 1) * Pager1.PageSize;
            e.Row.Cells[0].Text = j.ToString();

            string dataKeyValue = gdv.DataKeys[e.Row.RowIndex].Value.ToString();
            // A single click passes the grid id, the hidden field id hd and this row's key to the
            // client OnRowClick function.
            e.Row.Attributes.Add("onclick", "OnRowClick('gdv','hd','" + dataKeyValue + "')");
            //给行添加正确双击事件
            e.Row.Attributes.Add("ondblclick", "window.showModalDialog('../showModal.aspx?url=sys/ext_item_edit.aspx?ID=" + dataKeyValue + "','','dialogWidth:400px;dialogHeight:250px;help:no;status:no;dialogHide:yes;scrollbars:no');window.location=window.location.href;");
            
        }
    }
    protected void gdv_Sorting(object sender, System.Web.UI.WebControls.GridViewSortEventArgs e)
    {
        string sortStr = e.SortExpression;

        //设置列名排序，显示"列名▼ 列名▲"
        if (this.ViewState["SortOrder"].ToString() == sortStr)
        {
            // Clicking the current sort column toggles between Desc and ASC. Anything other than
            // Desc flips to Desc, so the first click on ID after the initial "asc" gives Desc.
            if ((string)this.ViewState["OrderDire"] == "Desc")
            {
                this.ViewState["OrderDire"] = "ASC";
            }
            else
            {
                this.ViewState["OrderDire"] = "Desc";
            }
        }
        else
        {
            // A new column keeps the previous direction: after ID Desc, clicking another column
            // sorts that column Desc as well.
            this.ViewState["SortOrder"] = e.SortExpression.ToString();
        }


        foreach (DataControlField dataControl in this.gdv.Columns)
        {
            // Arrows are stripped from every header first, so only the sorted column carries one:
            // ▼ for Desc and ▲ otherwise.
            dataControl.HeaderText = dataControl.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
            if (dataControl.SortExpression == e.SortExpression)
            {
                if (this.ViewState["OrderDire"].ToString() == "Desc")
                {
                    dataControl.HeaderText =
                        dataControl.HeaderText + "▼";
                }
                else
                {
                    dataControl.HeaderText =
                        dataControl.HeaderText + "▲";
                }
            }
        }


        //执行数据绑定
        DataGridDataBind();

    }
    public string Pagemsg = "";
}
}
