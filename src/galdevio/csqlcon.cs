/*
 * Wraps one SqlConnection per instance, built from the SqlConn app setting, and runs text SQL on
 * it for the pages. The adapter methods let Fill open the connection and close it again in
 * finally, and executesql opens, runs and closes. getdatareader opens and returns with the
 * connection still open, so its caller has to close both the reader and sqlcon before the same
 * instance is used again. md5 returns a lowercase hex MD5 digest in full or shortened form.
 */
using System;
using System.Configuration;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Web.Security;

namespace galdevio
{
    public class csqlcon
    {
        //数据库对象
        public SqlConnection sqlcon = new SqlConnection(ConfigurationSettings.AppSettings["SqlConn"]);

        public csqlcon()
        {
        }

        //返回dataset
        public DataSet getdataset(string sql)
        {
            try
            {
                SqlDataAdapter adp = new SqlDataAdapter(sql, sqlcon);
                DataSet ds = new DataSet();
                adp.Fill(ds);
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                sqlcon.Close();
            }
        }

        //返回datatable
        public DataTable getdatatable(string sql, string strtable)
        {
            try
            {
                SqlDataAdapter adp = new SqlDataAdapter(sql, sqlcon);
                DataSet ds = new DataSet();
                adp.Fill(ds, strtable);
                // Returns the table filled under the given name; a query with no rows gives an
                // empty table, not null.
                return ds.Tables[strtable];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                sqlcon.Close();
            }
        }

        //返回dataview
        public DataView getdataview(string sql, string strtable)
        {
            try
            {
                SqlDataAdapter adp = new SqlDataAdapter(sql, sqlcon);
                DataSet ds = new DataSet();
                adp.Fill(ds, strtable);
                // Returns the DefaultView of the filled table, so sorting or filtering by callers
                // acts on that table.
                return ds.Tables[strtable].DefaultView;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                sqlcon.Close();
            }
        }

        //执行SQL语句
        public void executesql(string sql)
        {
            try
            {
                SqlCommand cmd = new SqlCommand(sql, sqlcon);
                sqlcon.Open();
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                sqlcon.Close();
            }
        }

        //执行SQL语句返回sqldatareader
        public SqlDataReader getdatareader(string sql)
        {
            try
            {
                SqlCommand cmd = new SqlCommand(sql, sqlcon);
                sqlcon.Open();
                // There is no finally here because closing the connection would end the reader, so
                // cleanup falls to the caller.
                return cmd.ExecuteReader();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        //MD5加密函数
        public string md5(string str, int code)
        {
            // Code 16 keeps hex characters 8 to 23 of the 32-character digest, the middle 16, and
            // code 32 returns all of it.
            if (code == 16)
            { return FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower().Substring(8, 16); }
            else if (code == 32)
            { return FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower(); }
            // Any code other than 16 or 32 returns this fixed 32-character constant instead of a
            // digest.
            return "00000000000000000000000000000000";
        }
    }


}
