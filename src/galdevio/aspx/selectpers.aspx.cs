/*
 * Shows a paged, sortable, searchable list of all people in t_system_person. DataGridDataBind runs
 * the query and applies the optional filter from ddl_tj and tb_value. It then hands the record
 * count and grid to Pager1 and binds with the sort kept in ViewState. First load, the query
 * button, pager navigation and column sorting all rebind through it. The OK button only runs
 * client script Win_OK.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using galdevio.modules;


namespace galdevio.aspx{
	/// <summary>
	/// selectpers 的摘要说明。
	/// </summary>
	public class selectpers : System.Web.UI.Page
	{
		protected galdevio.modules.Pager Pager1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectName;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;
		protected System.Web.UI.WebControls.Image Image1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.DropDownList ddl_tj;
		protected System.Web.UI.WebControls.TextBox tb_value;
		protected System.Web.UI.WebControls.Button bntQuery;
		protected System.Web.UI.WebControls.Button btnOK;
		protected System.Web.UI.WebControls.DataGrid dg;
        private csqlcon con = new csqlcon();

		protected void Page_Load(object sender, System.EventArgs e)
		{
            // The pager handler is attached on every request because event wiring is not kept
            // between postbacks; the pager's add, delete and modify buttons are hidden.
            Pager1.NavigationClick += new System.EventHandler(Pager1_NavigationClick);
            Pager1.btn_add.Visible = false;
            Pager1.btn_del.Visible = false;
            Pager1.btn_modify.Visible = false;
            if (!IsPostBack)
            {

                this.ViewState["SortOrder"] = "per_id";
                // A blank direction leaves the DataView sort ascending; the first click on per_id
                // makes it "Desc".
                this.ViewState["OrderDire"] = " ";
                DataGridDataBind();
                btnOK.Attributes.Add("onclick", "Win_OK()");
            }
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
            this.dg.SortCommand += new System.Web.UI.WebControls.DataGridSortCommandEventHandler(this.dg_SortCommand);
            this.bntQuery.Click += new System.EventHandler(this.bntQuery_Click);

		}
		#endregion
        private void Pager1_NavigationClick(object sender, System.EventArgs e)
        {
            DataGridDataBind();
        }
        private void DataGridDataBind()
        {
            string strWhere = "";
            //超级查询／／

            if (tb_value.Text == "")
                strWhere = "";
            else
            {
                // ddl_tj's value is used as the column name and the text as a contains match:
                // column per_name with text li adds and per_name like '%li%'.
                strWhere = " and " + ddl_tj.SelectedValue + " like '%" + tb_value.Text.Replace("'", "''") + "%'";
            }
            // 2>1 is always true, so the filter can always begin with and.
            string strSQL = "SELECT * from t_system_person where 2>1 " + strWhere;
            DataSet ds=con.getdataset(strSQL);
            // RecordCount is the total of all matching rows, not of one page.
            Pager1.RecordCount = ds.Tables[0].Rows.Count;
            Pager1.SetPageGrid(this.dg);
            ds.Tables[0].DefaultView.Sort = this.ViewState["SortOrder"] + " " + this.ViewState["OrderDire"];
            dg.DataSource = ds.Tables[0].DefaultView;
            dg.DataKeyField = "per_id";
            dg.DataBind();
        }
        private void bntQuery_Click(object sender, System.EventArgs e)
        {
            DataGridDataBind();
           
        }

       #region 方法2
        private void dg_SortCommand(object source, System.Web.UI.WebControls.DataGridSortCommandEventArgs e)
        {
            string sortExp = e.SortExpression;
            // Same toggle as the sort handler in selectper: the same column flips between "Desc"
            // and "ASC", while another column keeps the direction.
            if (this.ViewState["SortOrder"].ToString() == sortExp)
            {
                if ((string)this.ViewState["OrderDire"] == "Desc")
                    this.ViewState["OrderDire"] = "ASC";
                else
                    this.ViewState["OrderDire"] = "Desc";
            }
            else
            {
                this.ViewState["SortOrder"] = e.SortExpression;
            }
            foreach (DataGridColumn dc in dg.Columns) //清除列表头中的排序标记 (▲或▼)
            {
                dc.HeaderText = dc.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (dc.SortExpression == e.SortExpression)
                {
                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                        dc.HeaderText = dc.HeaderText + "▼";
                    else
                        dc.HeaderText = dc.HeaderText + "▲";
                }
            }
            DataGridDataBind();
        }



     #endregion
	}
}
