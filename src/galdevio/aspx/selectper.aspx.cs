/*
 * Lists the people of one department in a sortable grid and lets the user pick one. The department
 * comes from the deptid request parameter on first load and stays in ViewState, as do the sort
 * column and direction. bindgv queries and binds with that sort, and gv_Sorting updates the sort
 * state before rebinding. Each data row gets client script that puts the person's ID and name into
 * window.returnValue; a double-click also closes the window.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace galdevio.aspx
{
    public class selectper : pagebase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.Panel Panel2;
        protected System.Web.UI.WebControls.GridView gv;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectName;
        protected System.Web.UI.WebControls.Label lblDepartmentNumber;
        protected System.Web.UI.WebControls.Label lblNumber;
        private csqlcon con = new csqlcon();
        public string pwdnew = "";
        /// <summary>
        /// Defaults to "-1" when no deptid was given, so the query then matches department id '-1'.
        /// </summary>
        public string deptid
        {
            get
            {
                object state = this.ViewState["id"];
                if (state == null) return "-1";
                else
                    return (string)state;
            }
            set
            {
                this.ViewState["id"] = value;
            }
        }
        public string ispwd
        {
            get
            {
                object state = this.ViewState["ispwd"];
                if (state == null) return "0";
                else
                    return (string)state;
            }
            set
            {
                this.ViewState["ispwd"] = value;
            }
        }
        public string perid = "";
        public string pername = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if ((Request.Params["deptid"] != null) && (Request.Params["deptid"] != ""))
                {
                    deptid = Request.Params["deptid"];

                }
                // The initial sort is per_id ascending; the first click on that column switches it
                // to descending.
                this.ViewState["SortOrder"] = "per_id";
                this.ViewState["OrderDire"] = "asc";
                bindgv();
            }

        }

        private void bindgv()
        {

            string sql = "select p.id,p.per_id,p.per_name,p.dept_id,d.dept_name  from t_system_person p,t_system_department d where p.dept_id=d.id and d.id='" + deptid.Replace("'", "''") + "'";
            DataView dv = new DataView();
            // A failed query shows a message and leaves the grid unbound and the count label
            // unchanged.
            try
            {
                dv = con.getdataview(sql, "a");
            }
            catch
            {
                ShowMessage("没有相关数据!");
                return;
            }
            lblNumber.Text = dv.Count.ToString();

            // Combined into a DataView sort string such as "per_name Desc".
            string sr = this.ViewState["SortOrder"] + " " + this.ViewState["OrderDire"];

            dv.Sort = sr;

            gv.DataSource = dv;
            gv.DataKeyNames = new string[] { "id" };
            gv.DataBind();
        }

        protected void gv_Sorting(object sender, GridViewSortEventArgs e)
        {
            string sortExp = e.SortExpression;
            // Clicking the current sort column toggles between "Desc" and "ASC"; clicking another
            // column keeps the current direction.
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
            foreach (DataControlField dc in gv.Columns) //清除列表头中的排序标记 (▲或▼)
            {
                dc.HeaderText = dc.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                // Every header loses its marker, and only the clicked column gets ▼ for descending
                // or ▲ otherwise.
                if (dc.SortExpression == e.SortExpression)
                {
                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                        dc.HeaderText = dc.HeaderText + "▼";
                    else
                        dc.HeaderText = dc.HeaderText + "▲";
                }
            }
            bindgv();
        }

        protected void gv_RowDataBound(Object sender, GridViewRowEventArgs e)
        {

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The row's id from DataKeys goes to OnRowClick, while ID and Name come from cells
                // 0 and 1.
                string id = gv.DataKeys[e.Row.RowIndex].Value.ToString();
                // Cell text is rendered HTML-encoded, so it is decoded first and then encoded for
                // a single-quoted JavaScript literal, keeping any quote in a name inside the
                // literal.
                perid = HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlDecode(e.Row.Cells[0].Text));
                pername = HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlDecode(e.Row.Cells[1].Text));
                // perid and pername are overwritten for each row, so after binding they hold the
                // last row's values.
                string ss = "var ret = new Object();ret.ID='" + perid + "';ret.Name='" + pername + "'; window.returnValue =ret;";

                e.Row.Attributes.Add("onclick", "javascript:" + ss + ";OnRowClick('gv','hd','" + id + "')");
                e.Row.Attributes.Add("ondblclick", "javascript:" + ss + ";window.close();");
                            
            }
        }
    }
}
