/*
 * Runs SQL for the site against SQL Server or an Access file. The conn_type app setting decides on
 * each call: "1" uses sql_conn, and any other value uses the access_conn file under the
 * application folder. GetTable returns the rows of a query, genxin runs a statement with no
 * result, and read_xml loads one table from an XML file of the site.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Data.SqlClient;
using System.Data.OleDb;

/// <summary>
/// 数据库操作：conn_type 为 1 时用 SQL Server（sql_conn），为 0 时用 Access（access_conn）
/// </summary>
public class my_conn
{
    public DataTable GetTable(string sql)
    {
        DataTable dt = new DataTable();
        if (ConfigurationSettings.AppSettings["conn_type"].ToString() == "1")
        {
            // The adapter opens and closes the connection itself.
            new SqlDataAdapter(sql, ConfigurationSettings.AppSettings["sql_conn"].ToString()).Fill(dt);
        }
        else
        {
            new OleDbDataAdapter(sql, access_conn()).Fill(dt);
        }
        return dt;
    }
    public void genxin(string sql)
    {
        if (ConfigurationSettings.AppSettings["conn_type"].ToString() == "1")
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationSettings.AppSettings["sql_conn"].ToString()))
            {
                conn.Open();
                new SqlCommand(sql, conn).ExecuteNonQuery();
            }
        }
        else
        {
            using (OleDbConnection conn = new OleDbConnection(access_conn()))
            {
                conn.Open();
                new OleDbCommand(sql, conn).ExecuteNonQuery();
            }
        }
    }
    string access_conn()
    {
        // The access_conn setting is a path relative to the application folder and is appended to
        // it.
        return "provider=microsoft.jet.oledb.4.0;data source=" + HttpContext.Current.Request.PhysicalApplicationPath + ConfigurationSettings.AppSettings["access_conn"].ToString();
    }
    //读取网站中的xml文件
    public DataTable read_xml(string path, string table)
    {
        DataSet ds = new DataSet();
        ds.ReadXml(HttpContext.Current.Server.MapPath(path));
        // The result is null when the file has no table of that name.
        return ds.Tables[table];
    }
}
