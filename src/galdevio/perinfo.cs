/*
 * Holds one user's details in memory: name, id, sex, department id and name, the Kqdeptid and
 * Managerdeptid department ids, a role list, and the model, sn and start strings. Each property
 * reads or writes its field with no checks, so every value is null until set. Rolelst hands out
 * the stored ArrayList itself, so changes made through it change this object.
 */
using System.Web;
using System.Collections;
namespace galdevio
{
	/// <summary>
	/// perinfo 的摘要说明。
	/// </summary>
	public class perinfo
	{
		private string sex;			//性别
		private string username;	//用户姓名
		private string userid;		//用户ID
		private string deptname;	//部门名称
		private string deptid;		//部门ID
		private string kqdeptid;	//考勤部门
		private string managerdeptid;//管理部门
		private ArrayList rolelst;	//用户角色列表

		private string model;
		private string sn;

		private string start;

		public string Sex
		{
			get{return sex;}
			set{sex=value;}
		}
		public string Username
		{
			get{return username;}
			set{username=value;}
		}
		public string Userid
		{
			get{return userid;}
			set{userid=value;}
		}
		public string Deptname
		{
			get{return deptname;}
			set{deptname=value;}
		}
		public string Deptid
		{
			get{return deptid;}
			set{deptid=value;}
		}
		public string Kqdeptid
		{
			get{return kqdeptid;}
			set{kqdeptid=value;}
		}
		public string Managerdeptid
		{
			get{return managerdeptid;}
			set{managerdeptid=value;}
		}
		public ArrayList Rolelst
		{
			get{return rolelst;}
			set{rolelst=value;}
		}

		public string Model
		{
			get{return model;}
			set{model=value;}

		}
		public string Sn
		{
			get{return sn;}
			set{sn=value;}
		}
		
		
		public string Start
		{
			get{return start;}
			set{start=value;}
		}




	}
}
