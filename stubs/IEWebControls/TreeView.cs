// Stand-in for the TreeView of Microsoft's IE WebControls (Microsoft.Web.UI.WebControls), written from what the
// pages in src/ call: TreeView (Nodes, Target, SelectedNodeIndex, GetNodeFromIndex, SelectedIndexChange),
// TreeNode (Text, NodeData, NavigateUrl, ImageUrl, Expanded, Nodes, GetNodeIndex), TreeNodeCollection,
// SelectEventHandler, TreeViewSelectEventArgs. Renders nested <ul> lists with +/- toggles in plain JS.
// A click on a node's text selects it in the browser (kept in a hidden field named after the control) and,
// as the original did by default, the change reaches the server with the page's next postback, which raises
// SelectedIndexChange before the button's Click.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Web.UI.WebControls
{
    public delegate void SelectEventHandler(object sender, TreeViewSelectEventArgs e);

    public class TreeViewSelectEventArgs : EventArgs
    {
        public TreeViewSelectEventArgs(string oldNode, string newNode) { OldNode = oldNode; NewNode = newNode; }
        public string OldNode { get; private set; }
        public string NewNode { get; private set; }
    }

    public class TreeNode
    {
        private TreeNodeCollection nodes;
        internal TreeNodeCollection Owner;

        public TreeNode() { Text = ""; NodeData = ""; NavigateUrl = ""; ImageUrl = ""; }
        public string Text { get; set; }
        public string NodeData { get; set; }
        public string NavigateUrl { get; set; }
        public string ImageUrl { get; set; }
        public bool Expanded { get; set; }
        public TreeNodeCollection Nodes { get { return nodes ?? (nodes = new TreeNodeCollection(this)); } }
        internal bool HasChildren { get { return nodes != null && nodes.Count > 0; } }

        /// <summary>"0.1"-style: the index in each collection from the root down, joined with '.'.</summary>
        public string GetNodeIndex()
        {
            if (Owner == null) return "";
            string mine = Owner.IndexOf(this).ToString();
            return Owner.OwnerNode == null ? mine : Owner.OwnerNode.GetNodeIndex() + "." + mine;
        }

        internal object Save()
        {
            object[] kids = new object[HasChildren ? nodes.Count : 0];
            for (int i = 0; i < kids.Length; i++) kids[i] = nodes[i].Save();
            return new object[] { Text, NodeData, NavigateUrl, ImageUrl, Expanded, kids };
        }

        internal static TreeNode Load(object state)
        {
            object[] s = (object[])state;
            TreeNode n = new TreeNode { Text = (string)s[0], NodeData = (string)s[1], NavigateUrl = (string)s[2],
                                        ImageUrl = (string)s[3], Expanded = (bool)s[4] };
            foreach (object k in (object[])s[5]) n.Nodes.Add(Load(k));
            return n;
        }
    }

    public class TreeNodeCollection : IEnumerable
    {
        private readonly List<TreeNode> list = new List<TreeNode>();
        internal readonly TreeNode OwnerNode;
        public TreeNodeCollection() { }
        internal TreeNodeCollection(TreeNode owner) { OwnerNode = owner; }

        public void Add(TreeNode node) { node.Owner = this; list.Add(node); }
        public void Clear() { foreach (TreeNode n in list) n.Owner = null; list.Clear(); }
        public int Count { get { return list.Count; } }
        public TreeNode this[int index] { get { return list[index]; } }
        public int IndexOf(TreeNode node) { return list.IndexOf(node); }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    public class TreeView : WebControl, IPostBackDataHandler
    {
        private readonly TreeNodeCollection nodes = new TreeNodeCollection();
        private string previousIndex;

        public TreeView() : base(HtmlTextWriterTag.Div) { }

        public event SelectEventHandler SelectedIndexChange;

        public TreeNodeCollection Nodes { get { return nodes; } }

        /// <summary>Frame or window the node links open in.</summary>
        public string Target
        {
            get { return (string)ViewState["Target"] ?? ""; }
            set { ViewState["Target"] = value; }
        }

        /// <summary>"" when no node is selected.</summary>
        public string SelectedNodeIndex
        {
            get { return (string)ViewState["SelectedNodeIndex"] ?? ""; }
            set { ViewState["SelectedNodeIndex"] = value ?? ""; }
        }

        public TreeNode GetNodeFromIndex(string index)
        {
            if (string.IsNullOrEmpty(index)) return null;
            TreeNodeCollection coll = nodes;
            TreeNode node = null;
            foreach (string part in index.Split('.'))
            {
                int i;
                if (coll == null || !int.TryParse(part, out i) || i < 0 || i >= coll.Count) return null;
                node = coll[i];
                coll = node.HasChildren ? node.Nodes : null;
            }
            return node;
        }

        protected virtual void OnSelectedIndexChange(TreeViewSelectEventArgs e)
        {
            if (SelectedIndexChange != null) SelectedIndexChange(this, e);
        }

        // ---- state: the nodes travel in ViewState, so pages that build the tree only when !IsPostBack keep it.
        protected override object SaveViewState()
        {
            object[] list = new object[nodes.Count];
            for (int i = 0; i < list.Length; i++) list[i] = nodes[i].Save();
            return new object[] { base.SaveViewState(), list };
        }

        protected override void LoadViewState(object savedState)
        {
            object[] s = savedState as object[];
            if (s == null) { base.LoadViewState(savedState); return; }
            base.LoadViewState(s[0]);
            nodes.Clear();
            foreach (object n in (object[])s[1]) nodes.Add(TreeNode.Load(n));
        }

        // ---- postback: the hidden field named UniqueID carries the selected node's index.
        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string open = postCollection[ClientID + "_open"]; // nodes the user unfolded or folded stay so
            if (open != null)
            {
                List<string> openList = new List<string>(open.Split(','));
                SetExpanded(nodes, openList);
            }
            string posted = postCollection[postDataKey] ?? "";
            return posted != "" && Select(posted); // the browser only ever selects; "" never clears a selection
        }

        public void RaisePostDataChangedEvent()
        {
            OnSelectedIndexChange(new TreeViewSelectEventArgs(previousIndex, SelectedNodeIndex));
        }

        private static void SetExpanded(TreeNodeCollection list, List<string> open)
        {
            foreach (TreeNode n in list)
                if (n.HasChildren) { n.Expanded = open.Contains(n.GetNodeIndex()); SetExpanded(n.Nodes, open); }
        }

        private bool Select(string index)
        {
            if (index == SelectedNodeIndex || GetNodeFromIndex(index) == null) return false;
            previousIndex = SelectedNodeIndex;
            SelectedNodeIndex = index;
            return true;
        }

        // ---- rendering
        private const string Script =
@"function iewcTvToggle(t){var u=t.parentNode.getElementsByTagName('ul')[0];if(!u)return;
var open=u.style.display=='none';u.style.display=open?'':'none';t.innerHTML=open?'-':'+';
var tree=t.parentNode;while(tree&&tree.className.indexOf('iewc-tv')<0)tree=tree.parentNode;if(!tree)return;
var lis=tree.getElementsByTagName('li'),o=[];for(var i=0;i<lis.length;i++){var c=lis[i].getElementsByTagName('ul')[0];
if(c&&c.parentNode==lis[i]&&c.style.display!='none')o.push(lis[i].getAttribute('data-idx'));}
document.getElementById(tree.id+'_open').value=o.join(',');}
function iewcTvSelect(a,treeId,idx){try{var tree=document.getElementById(treeId);
if(!tree.queueEvent)tree.queueEvent=function(){};
document.getElementById(treeId+'_sel').value=idx;
var links=tree.getElementsByTagName('a');for(var i=0;i<links.length;i++){
if((' '+links[i].className+' ').indexOf(' iewc-node ')>=0)links[i].className='iewc-node';}
a.className='iewc-node iewc-sel';}catch(e){}}
";
        private const string Css =
            ".iewc-tv ul{list-style:none;margin:0;padding-left:18px}.iewc-tv>ul{padding-left:0}" +
            ".iewc-tv li{white-space:nowrap;line-height:1.6em}" +
            ".iewc-tg{display:inline-block;width:12px;font-family:monospace;cursor:pointer;color:#555}" +
            ".iewc-node{color:#000;text-decoration:none;padding:0 2px}.iewc-node:hover{text-decoration:underline}" +
            ".iewc-sel{background:#316ac5;color:#fff}.iewc-tv img{vertical-align:middle;border:0;margin-right:2px}";

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page == null) return;
            Page.ClientScript.RegisterClientScriptBlock(typeof(TreeView), "iewc-tv", Script, true);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // CssClass first, then Attributes: the page's own onclick (legacy IE script) lands on this outer <div>,
            // away from the node links, whose own handlers have already run when it bubbles up.
            writer.AddAttribute(HtmlTextWriterAttribute.Class, string.IsNullOrEmpty(CssClass) ? "iewc-tv" : "iewc-tv " + CssClass);
            string cls = CssClass;
            CssClass = "";
            base.AddAttributesToRender(writer);
            CssClass = cls;
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (Context != null && Context.Items["iewc-tv-css"] == null)
            {
                Context.Items["iewc-tv-css"] = true;
                writer.Write("<style type=\"text/css\">" + Css + "</style>");
            }
            writer.Write("<input type=\"hidden\" name=\"{0}\" id=\"{1}_sel\" value=\"{2}\" />",
                UniqueID, ClientID, HttpUtility.HtmlAttributeEncode(SelectedNodeIndex));
            List<string> open = new List<string>();
            CollectExpanded(nodes, open);
            writer.Write("<input type=\"hidden\" name=\"{0}_open\" id=\"{0}_open\" value=\"{1}\" />", ClientID, string.Join(",", open.ToArray()));
            RenderNodes(writer, nodes, true);
        }

        private void CollectExpanded(TreeNodeCollection list, List<string> open)
        {
            foreach (TreeNode n in list)
                if (n.HasChildren)
                {
                    string idx = n.GetNodeIndex();
                    if (n.Expanded || SelectedNodeIndex.StartsWith(idx + ".", StringComparison.Ordinal)) open.Add(idx);
                    CollectExpanded(n.Nodes, open);
                }
        }

        private void RenderNodes(HtmlTextWriter w, TreeNodeCollection list, bool open)
        {
            w.Write(open ? "<ul>" : "<ul style=\"display:none\">");
            string selected = SelectedNodeIndex;
            foreach (TreeNode n in list)
            {
                string idx = n.GetNodeIndex();
                bool onSelectedPath = selected.StartsWith(idx + ".", StringComparison.Ordinal);
                bool expanded = n.Expanded || onSelectedPath;
                w.Write("<li data-idx=\"{0}\">", idx);
                if (n.HasChildren)
                    w.Write("<span class=\"iewc-tg\" onclick=\"iewcTvToggle(this)\">{0}</span>", expanded ? "-" : "+");
                else
                    w.Write("<span class=\"iewc-tg\"></span>");
                if (!string.IsNullOrEmpty(n.ImageUrl))
                    w.Write("<img src=\"{0}\" alt=\"\" />", HttpUtility.HtmlAttributeEncode(n.ImageUrl));

                bool link = !string.IsNullOrEmpty(n.NavigateUrl);
                StringBuilder click = new StringBuilder();
                click.AppendFormat("iewcTvSelect(this,'{0}','{1}');", ClientID, idx);
                if (!link) click.Append("return false;");
                w.Write("<a class=\"{0}\" href=\"{1}\"", idx == selected ? "iewc-node iewc-sel" : "iewc-node",
                    link ? HttpUtility.HtmlAttributeEncode(n.NavigateUrl) : "#");
                if (link && Target != "") w.Write(" target=\"{0}\"", HttpUtility.HtmlAttributeEncode(Target));
                w.Write(" onclick=\"{0}\">{1}</a>", HttpUtility.HtmlAttributeEncode(click.ToString()), n.Text);
                if (n.HasChildren) RenderNodes(w, n.Nodes, expanded);
                w.Write("</li>");
            }
            w.Write("</ul>");
        }
    }
}
