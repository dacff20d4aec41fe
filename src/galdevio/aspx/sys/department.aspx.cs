/*
 * Shows the department hierarchy from t_system_department as a tree and handles add, modify and
 * delete for it. On first load BuildTree fills the tree recursively through parent_id links,
 * starting from 0. Each node keeps the department ID in NodeData and links to the person list for
 * that department. Add and modify only set url to a modal edit page. Delete gathers the selected
 * department and all its descendants into the comma list sid, then removes them along with their
 * people and those people's gz rows. Results are left in the public msg and url fields.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using galdevio.aspx;
using System.Data.SqlClient;
using TreeNode = Microsoft.Web.UI.WebControls.TreeNode;

namespace galdevio.aspx.sys
{
    public class department : pagebase
    {
        #region Web 窗体设计器生成的代码
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btnAdd;
        protected System.Web.UI.WebControls.Button btnModify;
        protected System.Web.UI.WebControls.Button btnDelete;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
        protected Microsoft.Web.UI.WebControls.TreeView tvDept;

        #endregion

        csqlcon con = new csqlcon();
        public string msg;
        public string url;
        string sql="";
        /// <summary>
        /// Kept in ViewState so it survives postbacks; an unset value reads as an empty string.
        /// </summary>
        public string sid 
        {
            get
            {
                object obj = ViewState["sid"];
                if (obj == null) return "";
                else
                    return (string)ViewState["sid"];
            }
            set
            {
                ViewState["sid"] = value;
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                tvDept.Nodes.Clear();
                BuildTree(0, null);
                btnDelete.Attributes.Add("onClick","javascript:return confirm('操作会同时删除子部门和此部门人员,且不可恢复。确定要删除吗？');");
            }
        }

        private void BuildTree(int intFather, TreeNode pNode)
        {
            // Filtering and sorting happen in memory through DataTable.Select. For example,
            // intFather 0 picks the top-level rows ordered by sort_id.
            string fn = "parent_id = " + intFather.ToString();
            string sortname = "sort_id";
            string sqlstr = "select * from t_system_department";
            // The whole table is queried again on each recursive call, which means once for the
            // root level plus once per node.
            DataSet ds = con.getdataset(sqlstr);
            DataRow[] drs = ds.Tables[0].Select(fn, sortname);
            foreach (DataRow dr in drs)
            {
                TreeNode aNode = new TreeNode();
                aNode.Text = dr["dept_Name"].ToString();
                aNode.NodeData = dr["ID"].ToString();
                // Top-level nodes start expanded and child nodes start collapsed.
                if (pNode == null)
                {
                    tvDept.Nodes.Add(aNode);
                    aNode.Expanded=true; 	
                }
                else
                {
                    pNode.Nodes.Add(aNode);
                    aNode.Expanded = false;
                }
                aNode.NavigateUrl = "person_list.aspx?deptid=" + dr["ID"].ToString() + "&deptname=" + dr["dept_Name"].ToString();  
                // Recursing with this row's ID adds its children under aNode, depth first.
                BuildTree(int.Parse(dr["ID"].ToString()), aNode);  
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
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    

        }
        #endregion


        protected void btnAdd_Click(object sender, System.EventArgs e)
        {
            string id="";
            // With no node selected, the new department goes at the top level under parent id 0.
            if (tvDept.SelectedNodeIndex == "")
                id = "0";
            else
                id = tvDept.GetNodeFromIndex(tvDept.SelectedNodeIndex).NodeData;
              
            Session["title"] = "部门信息";
            // The inner page's parameters are joined with ~ because an & would end the url
            // parameter of showModal.aspx.
            url = "../showModal.aspx?url=sys/department_edit.aspx?action=add~id=" + id + "~title=部门信息";
        }

        private void sqlDeleteID(string id)
        {
            string strSql = "delete t_system_department where id=" + id;
            con.executesql(strSql);
        }
        
        /// <summary>
        /// Appends the id of every descendant of id to sid, depth first, each child before its own
        /// children. sid must be cleared beforehand. Example: department 1 with children 2 and 3,
        /// where 2 has child 4, leaves sid as 2,4,3.
        /// </summary>
        private void allid(string id)
        {        
            string strSql = "select * from t_system_department where parent_id=" + id;
            DataSet ds = con.getdataset(strSql);
            for(int i=0;i<ds.Tables[0].Rows.Count;i++)
            {
                string tempid=ds.Tables[0].Rows[i]["id"].ToString();
                if(sid=="")
                {
                    sid=tempid;
                }
                else
                {
                    sid=sid+","+tempid;  
                }
                allid(tempid);
            }
        }

        protected void btnDelete_Click(object sender, System.EventArgs e)
        {
            if (tvDept.SelectedNodeIndex == string.Empty)
            {
                msg = "alert('请选择一个部门！')";
            }
            else
            {
                string id = tvDept.GetNodeFromIndex(tvDept.SelectedNodeIndex).NodeData;
                try
                {
                    // Cleared first because ViewState would otherwise keep the list from an
                    // earlier postback.
                    sid = "";
                    allid(id); 
                    // The selected id goes last, so the example in allid gives 2,4,3,1.
                    if (sid == "")
                    {
                        sid = id;
                    }
                    else
                    {
                        sid = sid + ","+id;
                    }
                    // One batch deletes the departments, then the gz rows of their people, then
                    // those people except per_id admin. The gz delete runs before the person
                    // delete because its subquery finds people by department.
                    sql = "delete from t_system_department where id in ("+sid+ ") delete from gz where (gz.per_id in (select per_id from t_system_person where dept_id in ("+sid+")))" +
                       " delete from t_system_person where per_id<>'admin' and dept_id in (" + sid + ")";
                    con.executesql(sql);
                    // On success the script reloads this page and points the person frame back to
                    // the unfiltered list.
                    msg = "alert('删除成功！');window.location=window.location.href;window.parent.person.location.href='person_list.aspx';";
                }
                catch
                {
                    msg = "alert('删除失败！')";
                }
            }
        }
        protected void btnModify_Click(object sender, System.EventArgs e)
        {
            if (tvDept.SelectedNodeIndex == string.Empty)
            {
                msg = "alert('请选择一个部门！')";
                return;
            }
            string id = tvDept.GetNodeFromIndex(tvDept.SelectedNodeIndex).NodeData;
            url = "../showModal.aspx?url=sys/department_edit.aspx?action=modi~id=" + id + "~title=部门信息";
        }  
    }
}
