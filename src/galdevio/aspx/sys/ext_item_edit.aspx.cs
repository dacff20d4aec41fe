/*
 * Edit dialog for a single t_info row, which ext_item opens with an id in the query string. On
 * first load a missing or empty id marks the page as new with id "0"; otherwise show fills the
 * four text boxes from the stored row. id and isnew then persist in ViewState across postbacks.
 * bnt_Save_Click checks that all four fields are filled, then inserts a row or updates the row
 * with that id, and closes the window through script on success.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

namespace galdevio.aspx.sys
{
public class ext_item_edit : pagebase
{
    public string msg;

    protected System.Web.UI.HtmlControls.HtmlForm Form1;
    protected System.Web.UI.WebControls.Button bnt_Save;
    protected System.Web.UI.WebControls.Button bnt_Col;
    protected System.Web.UI.WebControls.Label Label2;
    protected System.Web.UI.WebControls.TextBox tb_nian;
    protected System.Web.UI.WebControls.Label Label3;
    protected System.Web.UI.WebControls.TextBox tb_yue;
    protected System.Web.UI.WebControls.Label Label4;
    protected System.Web.UI.WebControls.TextBox tb_item;
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.WebControls.TextBox tb_item_name;

    public bool isnew
    {
        get
        {
            // With no stored value this returns false, so a save would take the update path;
            // Page_Load sets it on every first load.
            object b = this.ViewState["isnew"];
            if (b == null)
            {
                return false;
            }
            return (bool)b;
        }
        set
        {
            this.ViewState["isnew"] = value;
        }
    }    
    /// <summary>
    /// This is empty when unset and otherwise holds the raw query-string value, which show and the
    /// update path parse as a whole number.
    /// </summary>
    public string id
    {
        get
        {
            object b = this.ViewState["id"];
            if (b == null)
            {
                return "";
            }
            return this.ViewState["id"].ToString();
        }
        set
        {
            this.ViewState["id"] = value;
        }
    }
    public string deptid
    {
        get
        {
            object b = this.ViewState["deptid"];
            if (b == null)
            {
                return "";
            }
            return this.ViewState["deptid"].ToString();
        }
        set
        {
            this.ViewState["deptid"] = value;
        }
    }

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
        if (!IsPostBack)
        {

            #region 准备加载数据到页面

            if (Request.QueryString["id"] == null || Request.QueryString["id"] == "")
            {
                id = "0";
                isnew = true;

            }
            else
            {
                // show runs before isnew is set to false, so an empty lookup still leaves the page
                // in edit mode for this id.
                id = Request.QueryString["id"];
                show();
                isnew = false;
            }
            #endregion
        }
    }

   

    public void show()
    {
        #region 赋值
        long recordId;
        // A non-numeric id leaves the text boxes empty without querying; if no row matches, Read
        // returns false and the boxes also stay empty.
        if (!long.TryParse(id, out recordId))
        {
            return;
        }
        sql = "select * from t_info where id=" + recordId + "";
        SqlDataReader myreader = con.getdatareader(sql);
        if (myreader.Read())
        {
            this.tb_nian.Text = myreader["nian"].ToString();
            this.tb_yue.Text = myreader["yue"].ToString();
            this.tb_item.Text = myreader["item"].ToString();
            this.tb_item_name.Text = myreader["item_name"].ToString();      
            

        }
        // The reader and the connection of con are both closed after the single row is read.
        myreader.Close();
        this.con.sqlcon.Close();
        #endregion

    }

    #region 保存

    public string sql = "";
    /// <summary>
    /// Field initializers run before Page_Load, so con exists when show uses it even though it is
    /// declared below.
    /// </summary>
    csqlcon con = new csqlcon();
    
    //保存按钮
    protected void bnt_Save_Click(object sender, System.EventArgs e)
    {
        //字段验证
        if (tb_nian.Text.Trim() == "")
        { this.ShowMessage("请输入年度!"); return; }
        // Each field is trimmed and checked in order. The first empty one is reported and the save
        // stops, so a blank or spaces-only entry never reaches the database.
        if (tb_yue.Text.Trim() == "")
        { this.ShowMessage("请输入月份!"); return; }
        if (tb_item.Text.Trim() == "")
        { this.ShowMessage("请输入数据库字段名!"); return; }

        if (tb_item_name.Text.Trim() == "")
        { this.ShowMessage("请输入扩展工资项目"); return; }
      

        //执行保存，新建或修改
        if (isnew)
        { 
            // Single quotes in each value are doubled so they stay inside their SQL string
            // literals.
            sql = "insert into t_info(nian,yue,item,item_name) values ('" + tb_nian.Text.Replace("'", "''") + "','" + tb_yue.Text.Replace("'", "''") + "','" + tb_item.Text.Replace("'", "''") + "','" + tb_item_name.Text.Replace("'", "''") + "')";
            try
            {
                con.executesql(sql);
                // The page is marked as no longer new only after the insert succeeds; the script
                // then alerts and closes the dialog.
                isnew = false;

                JavaScript_msg("alert('保存成功!');window.close();");
            }
            catch (Exception)
            {
                ShowMessage("保存失败!");
            }
        }
        else
        {
            long recordId;
            // An id that does not parse as a whole number is reported as a failed update and
            // nothing is run.
            if (!long.TryParse(id, out recordId))
            {
                ShowMessage("修改失败!");
                return;
            }
            sql = "Update t_info set nian='" + tb_nian.Text.Replace("'", "''") + "',yue='" + tb_yue.Text.Replace("'", "''") + "',item='" + tb_item.Text.Replace("'", "''") + "',item_name='" + tb_item_name.Text.Replace("'", "''") + "' where id=" + recordId + "";
            try
            {
                con.executesql(sql);

                JavaScript_msg("alert('修改成功!');window.close();");
            }
            catch (Exception)
            {
                ShowMessage("修改失败!");
                
            }
        }           
    }

    #endregion
}
}
