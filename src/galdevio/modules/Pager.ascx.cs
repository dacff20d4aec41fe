/*
 * A reusable paging toolbar that keeps the total record count and the current page in its
 * ViewState, takes the page size from the listRowNum drop-down and derives the page count from
 * both. The page buttons, the page drop-down and the rows-per-page drop-down update that state and
 * then raise NavigationClick. The add, delete, modify and other command buttons raise the same
 * event after copying their CommandArgument into msg. A host page sets RecordCount, PageSize and
 * CurrentPageIndex, then calls SetPageGridView or SetPageGrid to copy the page onto its grid
 * before binding.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace galdevio.modules
{
	/// <summary>
	/// Pager 的摘要说明。
	/// </summary>
	public class Pager : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label lbrec;
		protected System.Web.UI.WebControls.Label rec;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label LABEL2;
		protected System.Web.UI.WebControls.Label lblTotal;
		protected System.Web.UI.WebControls.Label labOf;
		public System.Web.UI.WebControls.Label lb_num;
		public Button btn_add;
		public Button btn_modify;
		public Button btn_Save;
		public Button btn_Cancel;
		public Button btnFirstPage;
		public Button btnPrevPage;
		public Button btnNextPage;
		public Button btnLastPage;
		public DropDownList ddl_page;
		public DropDownList listRowNum;//下拉列表
		public Button btn_del;
		/// <summary>
		/// Not kept between requests, so it is empty unless btn_Click ran in the current request.
		/// </summary>
		public string msg="";
		public Button btn_print;

		/// <summary>
		/// The private delegate behind NavigationClick, so handlers are invoked only from inside
		/// this control.
		/// </summary>
		private EventHandler NavigationHandler;
		public event EventHandler NavigationClick 
		{
			add
			{
				NavigationHandler += value; 
			}
			remove 
			{
				NavigationHandler -= value; 
			}
		}


		protected void btnGo_Click(object sender, System.EventArgs e)
		{
			Button btn=sender as Button;
			if(null!=btn)
			{
				string cmdName=btn.CommandArgument.Trim();
				switch(cmdName)
				{
					case "First":
						// These cases write ViewState directly; the getter still clamps the stored
						// value into 1..PageCount.
						this.ViewState["CurrentPageIndex"]=1;
						break;
					case "Prev":
						// Prev stops at 1 and Next stops at PageCount; for example, Next on page 3
						// of 3 stays at 3.
						this.ViewState["CurrentPageIndex"]=CurrentPageIndex>1?CurrentPageIndex-1:1;
						break;
					case "Next":
						this.ViewState["CurrentPageIndex"]=PageCount>CurrentPageIndex?CurrentPageIndex+1:PageCount;
						break;
					case "Last":
						this.ViewState["CurrentPageIndex"]=PageCount;
						break;
				}	
			}
			// Any other CommandArgument leaves the page unchanged, but the toolbar is still
			// refreshed and the event is still raised.
			SetEnable();
			if(NavigationHandler!=null)
				NavigationHandler(sender,e);
		}	
	
		protected void listRowNum_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The setter stores 0 as 1, so changing rows per page returns to the first page.
			this.CurrentPageIndex = 0;
			if(NavigationHandler!=null)
				NavigationHandler(sender,e);
		}

		private void listWidth_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(NavigationHandler!=null)
				NavigationHandler(sender,e);
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(!IsPostBack)
			{
				
				this.SetStyle();     //设置翻页控件的显示
				this.SetEnable();

				 // When window.confirm returns false, the delete postback is cancelled.
				 this.btn_del.Attributes.Add("onclick", "javascript:return window.confirm('确定要删除吗?');");

				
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
		/// <summary>
		/// 设置翻页控件的显示状态
		/// </summary>
		private void SetStyle()
		{
			this.btnFirstPage.Attributes["style"]   ="CURSOR: hand";
			this.btnLastPage.Attributes["style"]    ="CURSOR: hand";
			this.btnNextPage.Attributes["style"]    ="CURSOR: hand";
			this.btnPrevPage.Attributes["style"]    ="CURSOR: hand";
		}
		/// <summary>
		/// 控制设置不能用翻页控件
		/// </summary>
		private void SetEnable()
		{
			this.lblTotal.Text=this.PageCount.ToString();

			// The page drop-down is rebuilt with 1..PageCount each time, and the current page is
			// selected in it.
			ddl_page.Items.Clear();
			for(int i=1;i<=PageCount;i++)
			{
				ddl_page.Items.Add(Convert.ToString(i));
			}
			//选择当前页
			ddl_page.SelectedValue=this.CurrentPageIndex.ToString();
				
			this.btnPrevPage.Enabled=false;
			this.btnNextPage.Enabled=false;

			if(PageCount>1)
			{
				// The buttons are enabled only when there is more than one page and the current
				// page is not already at that end.
				this.btnFirstPage.Enabled=this.btnPrevPage.Enabled=this.CurrentPageIndex>1;
				this.btnLastPage.Enabled=this.btnNextPage.Enabled=this.CurrentPageIndex<PageCount;
			}
			else
			{
				this.btnFirstPage.Enabled=false;
				this.btnLastPage.Enabled=false;
				this.btnPrevPage.Enabled=false;
				this.btnNextPage.Enabled=false;
			}
		}
		/// <summary>
		/// 获取翻页控件显示数据的当前页码！
		/// </summary>
		public int CurrentPageIndex
		{
			get
			{
				object curPageIndex = this.ViewState["CurrentPageIndex"];
					int helpCurIndex = (null == curPageIndex) ? 1 : (int)curPageIndex;
					// A missing value reads as 1, and stored values above PageCount or below 1 are
					// pulled back into range.
					if( helpCurIndex > PageCount && PageCount > 0)
					{
						return PageCount;
					}
					else if( helpCurIndex < 1 )
					{
						return 1;
					}
					else
						return helpCurIndex;
			}
			set
			{
				int index = value;
		
				// Example: with PageCount 3, assigning 5 stores 3 and assigning 0 stores 1.
				if( index < 1 )
					index = 1;
				else if( index > PageCount )
					index = PageCount;
				this.ViewState[ "CurrentPageIndex" ] = index;
			}
		}

		/// <summary>
		/// 写入总记录数
		/// </summary>
		public int RecordCount
		{
			get
			{
				object obj=this.ViewState["Recordcount"];
				return (null==obj)? 0: (int) obj;
			}
			set
			{
				this.ViewState["Recordcount"]=value;
				// Rebuilds the page list and button states for the new total, using whatever page
				// size is selected at that moment.
				this.SetEnable();
			}
		}
		/// <summary>
		/// 获取显示时剩余的没显示的页数！
		/// </summary>
		public int PagesRemain
		{
			get
			{
				return PageCount - CurrentPageIndex;
			}
		}
		/// <summary>
		/// 获得设定的显示记录的数的大小
		/// </summary>
		public int PageSize
		{
			get
			{
				// Read from the drop-down's selected item each time; the size is not stored
				// anywhere else.
				return int.Parse(this.listRowNum.SelectedItem.Value);
			}
			set
			{
				// value must already be one of listRowNum's item values; the matching item's text
				// is then rewritten to the same number.
				listRowNum.SelectedValue=Convert.ToString(value);
				listRowNum.SelectedItem.Text=Convert.ToString(value);
			}
		}
		/// <summary>
		/// 获得还剩下多少条记录没显示
		/// </summary>
		public int RecordsRemain
		{
			get
			{
				if(CurrentPageIndex<PageCount)
				{
					// Example: 25 records at 10 per page on page 1 give 25 - 10 = 15; the last
					// page gives 0.
					return RecordCount-CurrentPageIndex*PageSize;
				}
				else//最后页
				{
					return 0;
				}
			}
		}
		/// <summary>
		/// 获取当前显示数据的总页数
		/// </summary>
		public int PageCount
		{
			get
			{
				// Example: 25 records at 10 per page give ceil(2.5) = 3, and zero records still
				// count as one page.
				return (this.RecordCount>0)?(int)Math.Ceiling((double)RecordCount/(double)PageSize):1;
			}
		}
		
		/// <summary>
		/// 设置换页下拉列表,并且能设定当前的项
		/// </summary>
		/// <param name="v"></param>
		/// <param name="index"></param>
		public void SetPageSizeList(int[] v,int index)
		{
			// An empty array, or an index past its end, leaves the list unchanged.
			if(v.Length<1)
				return ;
			if(index>=v.Length)
				return ;
			this.listRowNum.Items.Clear();
			for(int i=0;i<v.Length;i++)
			{
				listRowNum.Items.Add(new ListItem(v[i].ToString(),v[i].ToString()));
			}
			listRowNum.Items[index].Selected=true;	
		}
		/// <summary>
		/// 绑定到数据集
		/// </summary>
		/// <param name="dg"></param>
		public void SetPageGrid(DataGrid dg)
		{
			dg.CurrentPageIndex=this.CurrentPageIndex-1;
			dg.PageSize=this.PageSize;
			rec.Text=Convert.ToString(this.RecordCount);
		}
		/// <summary>
		/// 绑定GridView
		/// </summary>
		/// <param name="gv"></param>
		public void SetPageGridView(GridView gv)
		{
			// The toolbar's page number is 1-based and the grid's index is 0-based, so page 1 maps
			// to index 0.
			gv.PageIndex=this.CurrentPageIndex-1;
			gv.PageSize=PageSize;
			rec.Text=Convert.ToString(this.RecordCount);
		}


		protected void btn_Click(object sender, System.EventArgs e)
		{
			Button btn=sender as Button;
			msg=btn.CommandArgument.Trim();
			
			if(NavigationHandler!=null)
				NavigationHandler(sender,e);
		}

		protected void ddl_page_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int tmpPage=-1;
			try
			{
				tmpPage=int.Parse(ddl_page.SelectedValue);
			}
			catch
			{
				tmpPage=-1;
			}

			// A non-numeric or out-of-range value returns without refreshing the toolbar or
			// raising the event.
			if(tmpPage>0 && tmpPage<=PageCount )
			{
				ViewState["CurrentPageIndex"]=tmpPage;
			}
			else
				return;

			SetEnable();
			if(NavigationHandler!=null)
				NavigationHandler(sender,e);
		}
	}
}
