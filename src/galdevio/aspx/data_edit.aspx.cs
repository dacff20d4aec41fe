/*
 * Edits one record in table gz, whose extra columns are defined per model in field_define. On
 * first load, Page_Load reads model and id from the request. With no id it starts a new record;
 * otherwise show loads the existing row. Either way a one-row DataTable goes to iniform2, which
 * renders two label/input pairs per HTML table row into rows2 and the comma-terminated field list
 * into allfield2. Values that must survive postbacks (isnew, sid, model, rows2, allfield2) live in
 * ViewState. On save, the ';'-separated values posted in hd2 are paired by position with the
 * field_define rows and written with an insert or an update.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace galdevio.aspx
{
	/// <summary>
	/// data_edit 的摘要说明。
	/// </summary>
	public class data_edit : pagebase
	{
		public string fname;
		public string pfname;
		public string url;
		protected System.Web.UI.HtmlControls.HtmlInputText Text2;
		protected System.Web.UI.HtmlControls.HtmlInputText Text3;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button btn_save;
		protected System.Web.UI.WebControls.Button btn_print;
		protected System.Web.UI.WebControls.Button btn_close;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd_perid;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox tb_per_name;
		protected System.Web.UI.WebControls.Button btnSelect;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.DropDownList ddl_nian;
		protected System.Web.UI.WebControls.Label Label9;
		protected System.Web.UI.WebControls.DropDownList ddl_yue;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.TextBox tb_memo;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd2;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd;

        /// <summary>
        /// ViewState-backed flag that picks insert or update on save; it reads as false until first
        /// load sets it.
        /// </summary>
        public bool isnew
        {
            get
            {
                object state = this.ViewState["isnew"];
                if (state == null) return false;
                else
                    return (bool)state;
            }
            set
            {
                this.ViewState["isnew"] = value;
            }
        }
      
        /// <summary>
        /// Key of the gz row being edited, kept in ViewState; it is empty for a new record and when
        /// never set.
        /// </summary>
        public string sid
        {
            get
            {
                object state = this.ViewState["sid"];
                if (state == null) return "";
                else
                    return (string)state;
            }
            set
            {
                this.ViewState["sid"] = value;
            }
        }

        public string allfield
        {
            get
            {
                object state = this.ViewState["allfield"];
                if (state == null) return "";
                else
                    return (string)state;
            }
            set
            {
                this.ViewState["allfield"] = value;
            }
        }

        public string allfield2
        {
            get
            {
                object state = this.ViewState["allfield2"];
                if (state == null) return "";
                else
                    return (string)state;
            }
            set
            {
                this.ViewState["allfield2"] = value;
            }
        }

        public string rows
        {
            get
            {
                object state = this.ViewState["rows"];
                if (state == null) return "";
                else
                    return (string)state;
            }
            set
            {
                this.ViewState["rows"] = value;
            }
        }

        /// <summary>
        /// Holds the HTML table rows built by iniform2, kept in ViewState across postbacks.
        /// </summary>
        public string rows2
        {
            get
            {
                object state = this.ViewState["rows2"];
                if (state == null) return "";
                else
                    return (string)state;
            }
            set
            {
                this.ViewState["rows2"] = value;
            }
        }

        /// <summary>
        /// Model type taken from the request on first load with single quotes already doubled, so
        /// it is concatenated into SQL as it stands.
        /// </summary>
        public string model
        {
            get
            {
                object state = this.ViewState["model"];
                if (state == null) return "";
                else
                    return (string)state;
            }
            set
            {
                this.ViewState["model"] = value;
            }
        }

		protected void Page_Load(object sender, System.EventArgs e)
		{
            Session["title"]="工资信息";
            // Only users whose role list contains "system" see the save button; this check runs on
            // every request, not just the first.
            if (!per.Rolelst.Contains("system"))
            {
                btn_save.Visible = false;
            }
            if (!IsPostBack)
            {
                // Years must be filled before either branch below sets ddl_nian.SelectedValue,
                // which has to match an existing item.
                ini_nian();
                model = Request.Params["model"].ToString().Replace("'", "''");
                string primaryKey = this.Page.Request.QueryString["id"].ToString();

                if ((primaryKey == "" )||(primaryKey==null))
                {
                    isnew = true;
                    sid = "";
                    ddl_nian.SelectedValue = DateTime.Now.Year.ToString();
                    // The month is set unpadded (for example "3"), so ddl_yue's items must use the
                    // same form.
                    ddl_yue.SelectedValue = DateTime.Now.Month.ToString();
                    string sql = "select * from field_define where  model_type='" + model + "' order by sort_id";
                    DataSet ds = con.getdataset(sql);
                    // Builds a comma-prefixed column list so it can follow the literal 1 in the
                    // select below: fields a and b give ",a,b".
                    int rows = ds.Tables[0].Rows.Count;
                    string newfield = "";
                    if (rows > 0)
                    {
                        for (int i = 0; i < rows; i++)
                        {
                            newfield = newfield + "," + ds.Tables[0].Rows[i]["field_name"].ToString();
                        }
                    }

                    // Selects the model's columns from gz rows with no per_id, giving a table
                    // whose Rows[0] supplies the initial input values; iniform2 indexes Rows[0],
                    // so this must return at least one row.
                    DataTable dt = con.getdatatable("select 1" + newfield + " from gz where per_id is null", "a");
                    
                    iniform2(dt);

                }
                else
                {

                    isnew = false;
                    sid = primaryKey;
                    show(primaryKey);

                }
                // Printing runs client-side only and never posts back.
                btn_print.Attributes.Add("onclick", "document.execCommand('Print');");
			}
		}
        private void ini_nian()
        {
            // Adds six years, from two before to three after the current one: for current year Y
            // the items are Y-2 through Y+3.
            for (int i = -2; i < 4; i++)
            {
                ddl_nian.Items.Add((DateTime.Now.Year + i).ToString());
            }

        }
        private void show(string id)
        {
            // Loads the row, looking up the person's name by per_id in t_system_person; when no
            // row matches, the controls and rows2 are left unchanged.
            DataTable dt = con.getdatatable("select *,(select per_name from t_system_person where per_id=gz.per_id) per_name,memo from gz where id='" + id.Replace("'", "''") + "'", "a");
            if (dt.Rows.Count > 0)
            {
                tb_per_name.Text = dt.Rows[0]["per_name"].ToString();
                hd_perid.Value = dt.Rows[0]["per_id"].ToString();
                ddl_nian.SelectedValue = dt.Rows[0]["nian"].ToString();
                ddl_yue.SelectedValue = dt.Rows[0]["yue"].ToString();
                tb_memo.Text = dt.Rows[0]["memo"].ToString();
                // Passes the loaded row so each generated input shows that record's stored value.
                iniform2(dt);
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
		}
		#endregion

        private csqlcon con = new csqlcon();

        /// <summary>
        /// Renders the model's fields as input boxes filled from the first row of dtable, which
        /// must have a column for every field_name.
        /// </summary>
        private void iniform2(DataTable dtable)
        {
            string sqltext = "select * from field_define where  model_type='" + model + "' order by sort_id";
            DataTable dt = con.getdatatable(sqltext, "a");
            int rows = dt.Rows.Count;

            int j;
            // j is the number of table rows, half the field count rounded up: 5 fields give j=3,
            // laid out as fields 1-2, then 3-4, then 5 with an empty pair.
            if (rows % 2 != 0)
            {
                j = rows / 2 + 1;
            }
            else
            {
                j = rows / 2;
            }
            // The reader walks the same ordered query as dt, so fields appear in sort_id order.
            SqlDataReader myreader = con.getdatareader(sqltext);
            string srow = "";
            for (int i = 0; i < j; i++)
            {
                // The first pair opens the table row; the stored value is attribute-encoded before
                // going into the single-quoted value attribute.
                if (myreader.Read())
                {
                    string field_name = myreader["field_name"].ToString();
                    string field_value = myreader["field_value"].ToString();
                    string tf_value = HttpUtility.HtmlAttributeEncode(dtable.Rows[0][field_name].ToString());
                    srow = srow + "<TR height='25'><TD class='sys_grid_cell_label' style=\"width: 15%;\" height='25' align='right'>&nbsp;&nbsp;"
                                           + field_value + ":</TD><TD class='sys_grid_cell' style=\"width:'30%';\" height='25'><INPUT class='sys_editbox' id='"
                                           + field_name + "' style=\"width:'100%';\" type='text' name='tb2' runat='server' value='" + tf_value + "'></TD>";
                }
                // The second pair closes the row; when the reader is exhausted, empty padding
                // cells close it instead, so every row has four cells.
                if (myreader.Read())
                {
                    string field_name = myreader["field_name"].ToString();
                    string field_value = myreader["field_value"].ToString();
                    string tf_value = HttpUtility.HtmlAttributeEncode(dtable.Rows[0][field_name].ToString());
                    srow = srow + "<TD class='sys_grid_cell_label' style=\"width:15%;\" align='right' >&nbsp;&nbsp;"
                                           + field_value + ":</TD><TD class='sys_grid_cell' width='30%'><INPUT class='sys_editbox' id='"
                                           + field_name + "' style=\"width:'100%';\" type='text' name='tb2' runat='server' value='" + tf_value + "' ></TD></TR>";
                }
                else
                {
                    srow = srow + "<TD class='sys_grid_cell_label' style=\"width:15%;\" ></TD><TD class='sys_grid_cell' style=\"width:'30%';\"></TD></TR>";
                }
            }
            rows2 = srow;
            // Reader and shared connection are closed before the second pass opens another reader
            // on the same query.
            myreader.Close();
            con.sqlcon.Close();
            srow = "";
            myreader = con.getdatareader(sqltext);
            // Builds the insert column list with a trailing comma, e.g. "a,b,", so the fixed
            // columns can follow it directly.
            while (myreader.Read())
            {
                string tf_name = myreader["field_name"].ToString();
                srow = srow + tf_name + ",";
            }
            allfield2 = srow;
            myreader.Close();
            con.sqlcon.Close(); 

        }

        protected void btn_save_ServerClick(object sender, EventArgs e)
        {

            string sql = "";
            string perid = hd_perid.Value;
            // A person must be chosen, that is hd_perid filled, before anything is written.
            if ((perid == null) || perid == "")
            {
                ShowMessage("工号不能为空!");
                return;
            }
            perid = perid.Replace("'", "''");
            string nian = ddl_nian.SelectedValue;
            string yue = ddl_yue.SelectedValue; 
            string memo=tb_memo.Text.Replace("'", "''");

            sql="select * from field_define where  model_type='"+model+"' order by sort_id";
            DataSet ds = con.getdataset(sql);

            string sd = hd2.Value;
            string insertword="";
            string updateword="";
            if ((sd == null) || (sd == ""))
            {
                // With no posted values the insert writes only the fixed columns, so the field
                // list is cleared too.
                allfield2 = "";
                insertword="";
                updateword= "";
            }
            else
            {
                // The i-th value is paired with the i-th field_define row, so hd2 must hold values
                // in sort_id order with no more parts than there are fields; an insert needs
                // exactly one value per field to line up with allfield2.
                string[] ls = sd.Split(';');
                for (int i = 0; i < ls.Length; i++)
                {
                    string name = ds.Tables[0].Rows[i]["field_name"].ToString();
                    string value = ls[i].Replace("'", "''");
                    insertword=insertword+"'"+value+"',";
                    updateword = updateword + name + "='" + value + "',";
               
                }
            }

            // Both trailing commas let the fixed columns follow: allfield2 "a,b," with posted
            // "1;2" gives insert into gz(a,b,nian,yue,per_id,memo,model_type) values('1','2',...).
            if (isnew == true)
            {

               //--新增记录

                sql = " insert into gz(" + allfield2 + "nian,yue,per_id,memo,model_type) values(" + insertword + "'"
                    + nian + "','" + yue + "','" + perid + "','" + memo + "','" + model + "')";
                try
                {
                    con.executesql(sql);
                    JavaScript_msg("alert('保存成功!');window.close();");
                    // After a successful insert, isnew is cleared, so a later save on the same
                    // page takes the update branch.
                    isnew = false;
                }
                catch (Exception ex)
                {
                    ShowMessage("保存失败!"+ex.Message); }
            }
            else
            {
                // Sets each field pair plus the fixed columns on the row keyed by sid; a failure
                // here shows only a generic message, while insert failures include the exception
                // text.
                sql = " update gz set " + updateword + "nian='"
                    + nian + "',yue='" + yue + "',per_id='" + perid + "',memo='" + memo + "'  where id='" + sid.Replace("'", "''") + "'";
                try
                {
                    con.executesql(sql);
                    JavaScript_msg("alert('保存成功!');window.close();");

                }
                catch
                { JavaScript_msg("alert('保存失败!');"); }

            }

        }


	}
}
