/*
 * Builds a department tree from t_system_department. On first load it stores ispwd from the
 * request in view state and calls BuildTree from parent 0. BuildTree adds a node for each child
 * row and calls itself for that child, and each node links to selectper_pwd.aspx when ispwd is "1"
 * and to selectper.aspx otherwise.
 */
using System;
using galdevio;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Portal.aspx
{
	public class department : pagebase
	{
		private csqlcon con=new csqlcon();
        protected System.Web.UI.HtmlControls.HtmlForm form1;
		public string ispwd
		{
			get 
			{
				// Returns "0" when no ispwd was passed, so the default is the plain selectper.aspx
				// link.
				if(ViewState["ispwd"]==null)return "0";
				return (string)ViewState["ispwd"];
			}
			set
			{
				ViewState["ispwd"]=value;
			}
		}
        public string msg;
        protected System.Web.UI.WebControls.Label lblDepartment;
        protected System.Web.UI.WebControls.Label lblSelectDepartment;
        protected System.Web.UI.WebControls.Panel Panel1;
        protected Microsoft.Web.UI.WebControls.TreeView tvDepartment;
        protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				ispwd=Request.Params["ispwd"];
                tvDepartment.Nodes.Clear();
                BuildTree(0, null);
			}
		}

        private void BuildTree(int intFather, Microsoft.Web.UI.WebControls.TreeNode pNode)
        {
            string filter="parent_id = " + intFather.ToString();
            string sort="sort_id";

            string sql="select * from t_system_department";
            // The whole table is queried again on every call, once per node plus the first call,
            // and then filtered in memory by parent_id and ordered by sort_id.
            DataSet ds=con.getdataset(sql);

            DataRow[] drs = ds.Tables[0].Select(filter,sort);
            foreach (DataRow dr in drs)
            {
                Microsoft.Web.UI.WebControls.TreeNode tn = new Microsoft.Web.UI.WebControls.TreeNode(); //新建树节点对象 

                tn.Text = dr["dept_Name"].ToString();
                tn.NodeData=dr["ID"].ToString();
                //如果父节点为null，则该节点为根节点，直接添加到根节点集合中即可 
                if (pNode == null)
                {
                    this.tvDepartment.Nodes.Add(tn);
                    // Top-level departments start expanded and all deeper levels start collapsed.
                    tn.Expanded = true; //指示该节点是展开的 
                }
                else //否则该节点为子节点 
                {
                    pNode.Nodes.Add(tn);
                    tn.Expanded = false; //指示该节点不是展开的 
                }
				if(ispwd=="1")
				{
					tn.NavigateUrl="selectper_pwd.aspx?deptid=" + dr["ID"].ToString();
				}
				else
				{
					tn.NavigateUrl="selectper.aspx?deptid=" + dr["ID"].ToString();
				}
                // Recursion ends at rows that have no children; ID must parse as an int or
                // int.Parse throws.
                BuildTree(int.Parse(dr["ID"].ToString()), tn); //递归构件树的枝条 
                //递归构建当前父节点的子节点树 

            }
        }

        protected void tvDepartment_SelectedNodeChanged(object sender, System.EventArgs e)
        {

        }
	}
}
