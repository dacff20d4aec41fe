/*
 * Manages the distinct info_type values of t_system_baseinfo as a flat tree. First load lists them
 * through BuildTree0, and add, rename and delete act on every row that shares the selected type.
 * Each node carries the type in both Text and NodeData and links to baseinfo.aspx for that type.
 * Two types, matched by fixed names, can't be renamed or deleted. Results are reported through
 * msg, or through ShowMessage for the protected types.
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
    public class info_type : pagebase
    {
        #region Web 窗体设计器生成的代码
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btn_add;
        protected System.Web.UI.WebControls.Button btnDelete;
        protected System.Web.UI.WebControls.Button btn_save;
        protected System.Web.UI.WebControls.Label lbl_base_type;
        protected System.Web.UI.WebControls.TextBox tb_info_type;
        protected Microsoft.Web.UI.WebControls.TreeView tvBase;
        #endregion
        public string msg;
        public string url;
        csqlcon con = new csqlcon();
        /// <summary>
        /// A plain field, unlike a ViewState-backed property, so it starts empty on every request.
        /// </summary>
        public string sid = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                tvBase.Nodes.Clear();
                BuildTree0();
                btnDelete.Attributes.Add("onClick", "javascript:return confirm('操作会同时删除子类型和此基础类型,且不可恢复。确定要删除吗？');");
            }
        }

        /// <summary>
        /// Adds a node named name under pNode, or at the root when pNode is null. It then adds one
        /// child per distinct info_type, each linking to fieldinfo.aspx for that type.
        /// </summary>
        private void BuildTree(string name, TreeNode pNode)
        {

            TreeNode aNode = new TreeNode();
            aNode.Text = name;
            aNode.NodeData = name;
            if (pNode == null) tvBase.Nodes.Add(aNode); else pNode.Nodes.Add(aNode);
            aNode.Expanded = true;

            string sqlstr = "select distinct info_type from t_system_baseinfo ";
            DataSet ds = con.getdataset(sqlstr);
            DataRow[] drs = ds.Tables[0].Select();
            foreach (DataRow dr in drs)
            {
                 string info_type = dr["info_type"].ToString();
                 TreeNode bNode = new TreeNode();
                 bNode.Text = dr["menu_name"].ToString();
                 bNode.NodeData = info_type;
                 aNode.Nodes.Add(bNode);
                 bNode.Expanded = true;
                 bNode.NavigateUrl = "fieldinfo.aspx?typeId="+info_type ;

            }    
        }
        private void BuildTree0()
        {
            string info_type;
            // Distinct plus order by gives one root node per type, sorted by info_type.
            string sqlstr = "select distinct info_type from t_system_baseinfo order by info_type";
            DataSet ds = con.getdataset(sqlstr);
            DataRow[] drs = ds.Tables[0].Select();
            foreach (DataRow dr in drs)
            {
                info_type = dr["info_type"].ToString();
                TreeNode aNode = new TreeNode();
                aNode.Text = info_type;
                aNode.NodeData = info_type;
                tvBase.Nodes.Add(aNode);
                aNode.Expanded = true;
                aNode.NavigateUrl = "baseinfo.aspx?typeId=" + info_type;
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
            string info_type1 = tb_info_type.Text.Trim();
            // Blank or whitespace-only input does nothing.
            if (info_type1.Length == 0) return;

            // The existence check uses the trimmed text; any row found means the type already
            // exists.
            string strSql = "select * from t_system_baseinfo where info_type='" + info_type1.Replace("'", "''") + "'";
            DataTable dt = con.getdatatable(strSql, "a");
            if (dt.Rows.Count > 0)
            {
                msg = "alert('该类型已经存在!')";
            }
            else
            {
                // Only info_type is set on the new row.
                strSql = " insert into t_system_baseinfo(info_type) values('" + tb_info_type.Text.Replace("'", "''") + "')";
                try
                {
                    con.executesql(strSql);
                    msg = "alert('保存成功!')";
                }
                catch
                {
                    msg = "alert('保存失败!')";
                    // On failure the handler returns before touching the tree.
                    return;
                }
                // The new node is appended to the tree directly, without reloading it, and then
                // made the selected node.
                TreeNode aNode = new TreeNode();
                aNode.Text = info_type1;
                aNode.NodeData = info_type1;
                aNode.NavigateUrl = "baseinfo.aspx?typeId=" + info_type1;
                tvBase.Nodes.Add(aNode);
                tvBase.SelectedNodeIndex = aNode.GetNodeIndex(); 
            }
        }

        private void sqlDeleteID(string id)
        {
            string strSql = "delete t_system_department where id='" + id.Replace("'", "''") + "'";
            con.executesql(strSql);
        }
        
        /// <summary>
        /// Appends descendant ids to the sid field in the same depth-first order as in department,
        /// but compares parent_id as a quoted string.
        /// </summary>
        private void allid(string id)
        {        
            string strSql = "select * from t_system_department where parent_id='" + id.Replace("'", "''") + "'";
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
            if (tvBase.SelectedNodeIndex == string.Empty)
            {
                msg = "alert('请选择一个类型!')";
            }
            else
            {
                // The node text is the info_type value itself, because BuildTree0 and btnAdd_Click
                // set Text to the type.
                string id = tvBase.GetNodeFromIndex(tvBase.SelectedNodeIndex).Text;
                // These two names are fixed system types; both delete and modify refuse them.
                if(id=="角色类型" || id=="工资模版")
                {
                    ShowMessage("该类型由系统定义，不能删除!");
                }
                else
                {
                    try
                    {
                        // Deleting by info_type removes every base-info row of that type, not just
                        // one.
                        con.executesql("delete from t_system_baseinfo where info_type ='" + id.Replace("'", "''") + "'");
                        // The script reloads this page and resets the baseinfo frame to its
                        // unfiltered page.
                        msg = "alert('删除成功!'); window.location=window.location.href;parent.frames.baseinfo.location='baseinfo.aspx'";
                    }
                    catch
                    {
                        msg = "alert('删除失败!')";
                    }
                }
            }
        }
        protected void btnModify_Click(object sender, System.EventArgs e)
        {
            if (tvBase.SelectedNodeIndex == string.Empty)
            {
                msg = "alert('请选择一个类型!')";
                return;
            }
            string id = tvBase.GetNodeFromIndex(tvBase.SelectedNodeIndex).Text;
            if (id == "角色类型" || id == "工资模版")
            {
                ShowMessage("该类型由系统定义，不能修改!");
            }
            else
            {
                string info_type1 = tb_info_type.Text.Trim();
                // A blank new name leaves the type unchanged.
                if (info_type1.Length == 0) return;
                try
                {
                    // Renames the type on every row that has it.
                    con.executesql("update t_system_baseinfo set info_type='" + info_type1.Replace("'", "''") + "' where info_type ='" + id.Replace("'", "''") + "'");
                    msg = "alert('修改成功!');window.location=window.location.href;";
                }
                catch
                {
                    msg = "alert('修改失败!')";
                }
            }
        }
    }
}
