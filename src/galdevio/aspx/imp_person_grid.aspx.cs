/*
 * Imports people from an uploaded .xls workbook into t_system_person. btn_imp_Click first saves
 * the upload under ../upfile/ with a timestamp prefix. It then reads Sheet1 through the Jet OLE DB
 * provider and turns each sheet row into one INSERT, looking up or creating the department along
 * the way. A failed insert only fails its own row, and the row numbers of all failures are
 * gathered into one summary message.
 */
using System; using System.Collections; using System.ComponentModel; using System.Data; using System.Drawing; using System.Web; using System.Web.SessionState; using System.Web.UI; using System.Web.UI.WebControls; using System.Web.UI.HtmlControls; using System.Data.OleDb; using System.IO; using System.Configuration; using System.Data.SqlClient; using galdevio.modules; namespace galdevio.aspx {

/// <summary>
///excel数据导入到人员数据库
/// </summary>
public   class   imp_person_grid:pagebase 
{   
	csqlcon con=new csqlcon();
	public   string  msg="";
 
	protected System.Web.UI.HtmlControls.HtmlForm form1;
	protected System.Web.UI.WebControls.HyperLink HyperLink1;
	protected System.Web.UI.WebControls.Label Label1;
	protected System.Web.UI.HtmlControls.HtmlInputFile fileup;
	protected System.Web.UI.WebControls.Button btn_imp;
	protected System.Web.UI.WebControls.Button Button1;
	protected System.Web.UI.WebControls.Label Label2;

	protected void Page_Load(object sender, System.EventArgs e)
	{
		// Cleared on every request so that exception text from an earlier failed import does not
		// stay on the page.
		Label2.Text="";

	}
	protected void btn_imp_Click(object sender, System.EventArgs e)
	{
		try
		{//保存到服务器上
			string path=fileup.PostedFile.FileName;
			path=Path.GetFileName(path);
			// The extension is compared as an exact string, so a file whose name ends in uppercase
			// ".XLS" is rejected.
			if(Path.GetExtension(path)!=".xls")
			{
				ShowMessage("上传文件扩展名必须是xls!");
				return;
			}
			// The yyyyMMddHHmmss prefix keeps two uploads with the same file name from overwriting
			// each other unless they arrive within the same second.
			string s=System.DateTime.Now.ToString("yyyyMMddHHmmss");//得到当前日期
			string filepath=Server.MapPath("../upfile/")+s+path;
			fileup.PostedFile.SaveAs(filepath);
			// HDR=Yes makes the first sheet row the column headers, so data starts on the second
			// sheet row; IMEX=1 reads mixed-type columns as text.
			string connstr="Provider = Microsoft.Jet.OLEDB.4.0 ; Data Source = '"+filepath+"';Extended Properties='Excel 8.0;HDR=Yes;IMEX=1;'";
			OleDbConnection connection=new OleDbConnection(connstr);  
			OleDbDataAdapter da=new OleDbDataAdapter("select * from [Sheet1$]",connection);
			//定义存放rows的数据集 
			DataSet  d=new  DataSet ();
			da.Fill(d);
			//读到数据库
			if(d.Tables[0].Rows.Count>0)
			{
				// Reached only when Sheet1 has at least one data row; an empty sheet ends the
				// click with no message at all.
				string sql="";
				SqlConnection Sqlconnection1 = new SqlConnection(ConfigurationSettings.AppSettings["SqlConn"]);
				Sqlconnection1.Open();
				SqlCommand Sqlcmd1=null;
				//创建查询指令
				int length=d.Tables[0].Columns.Count;
				string str="";
				try
				{
					int failCount = 0;
					int n=0;
					string failRows="";
					// Cells are taken by position, so the sheet's columns must be per_id,
					// per_name, department name, tel, mobile and pwd in that order; any other
					// column count gives an INSERT whose values do not match its six columns.
					for(int k = 0; k < d.Tables[0].Rows.Count; k++) 
					{
						
							 sql="insert into t_system_person(per_id,per_name,dept_id,tel,mobile,pwd) values(";
							for(int j=0;j<length;j++)
							{
								// Empty cells come back as DBNull, whose ToString is an empty
								// string, so they are written as SQL null.
								str=d.Tables[0].Rows[k].ItemArray[j].ToString();	
								str=str.Trim();		
								str=str.Replace("'","''");
					
								if(j==0)
								{
									if(str==""||str==null)
										sql+="null";
									else
										sql=sql+"'"+str+"'";
								}
								else if(j==2)//单位
								{
									// Column 2 holds a department name. An unknown name is first
									// added as a top-level department (parent_id 0), and its id is
									// read back as the largest id in the table.
									int dept_id=0;
									string dept_sql=string.Format("select id from t_system_department where dept_name='{0}'",str);
									DataTable dept_dt=con.getdatatable(dept_sql,"a");
									if(dept_dt.Rows.Count>0)
									{
										dept_id=int.Parse(dept_dt.Rows[0]["id"].ToString());
									}
									else
									{
										con.executesql("insert into t_system_department(parent_id,dept_name) values(0,'"+str+"')");
										dept_dt=con.getdatatable("select max(id) id from t_system_department","b");
										dept_id=int.Parse(dept_dt.Rows[0]["id"].ToString());
									}
									sql=sql+","+dept_id;
								}
								else
								{
									if(str==""||str==null)
										sql+=",null";
									else
										sql=sql+",'"+str+"'";
								}
							}	
							sql=sql+")";
							// n is the 1-based position among data rows, with the header not
							// counted, so a failure on the third data row is reported as 3.
							n++;
							try
							{
								
								Sqlcmd1=new SqlCommand(sql,Sqlconnection1);
								Sqlcmd1.ExecuteNonQuery();
							}
							catch
							{
								
								// A failed row is only counted and the loop moves on; any
								// department created for that row stays in place.
								failCount++;
								failRows=failRows+","+n.ToString();
							}
					}
					string msg="";
					// Example: 10 rows with rows 2 and 5 failing give failCount 2 and failRows
					// ",2,5", reported as 8 uploaded and 2 failed.
					if(failCount==0)
					{
						msg="数据成功上传"+n+"条,成功率为100%！";
					}
					else if(n==failCount)
					{
						msg="全部数据导入失败，请检查是否导入的数据在系统中是否存在！";
					}
					else
					{
						msg="数据成功上传"+(n-failCount)+"条,有"+failCount+"条失败！分别在第"+failRows+"行,请整理出失败的数据重新导入！";
					}
					ShowMessage(msg);
				}
				catch
				{
					ShowMessage("上传失败，请检验Execl文件是否正确或数据是否正确！");
				}
				finally
				{
					
					// Closed in finally so that the SQL connection is released whether or not the
					// loop threw.
					Sqlconnection1.Close(); 
					Sqlconnection1.Dispose();
				}
				
			
			}
		}
		catch(Exception err)
		{
			// Label2 shows the full exception text next to the generic message.
			ShowMessage("Excel文件格式不正确或Excel文件占用,请检查!");
			Label2.Text=err.ToString();
		}
	}
}
}
