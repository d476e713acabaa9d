/*
 * Runs the installer step that saves the site name, URL, database type, connection details and
 * table prefix from the form into web.config appSettings. It then checks that the chosen database
 * can be reached; for Access it first creates the database file. Next it runs a script of
 * statements, separated by "sqlnextsql" and with "$Prefix$" replaced by the prefix, and redirects
 * to setup3.aspx. Page_Load sends the visitor to an error page unless the install setting is "0".
 * Each helper opens its own connection for a single call and closes it.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.IO;
using System.Xml;
using ADOX;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using System.Text;


public partial class install_setup2 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    my_basic my_b = new my_basic();
    my_conn my_c = new my_conn();

    //写入配置文件
    public void set_xml(string key, string value)
    {
        // Loads web.config from the application root, finds the add element whose key attribute
        // equals key, and saves the whole file. No element is created, so a key that is not
        // already there gives null and the next line throws. Saving web.config makes ASP.NET
        // restart the application.
        XmlDocument xDoc = new XmlDocument();
        string fn = HttpContext.Current.Request.PhysicalApplicationPath + "web.config";
        string x = "/configuration/appSettings/add[@key='?']";
        xDoc.Load(fn);

        XmlNode find_xml = xDoc.SelectSingleNode(x.Replace("?", key));
        find_xml.Attributes["value"].InnerText = value;

        xDoc.Save(fn);
    }

    //数据库操作
    public void genxin(string strsql, string str_conn)
    {
        // Uses a new connection for each statement; if Open or ExecuteNonQuery throws, the
        // exception goes to the caller before Close runs.
        SqlConnection conn = new SqlConnection();
        conn.ConnectionString = str_conn;
        conn.Open();
        SqlCommand comm = new SqlCommand(strsql, conn);
        comm.ExecuteNonQuery();
        conn.Close();
    }
    //测试数据库能否连接
    public void set_conn(string str_conn)
    {
        // Only opens and closes a connection, so a bad server, database or login shows up as an
        // exception for the caller to catch.
        SqlConnection my_conn = new SqlConnection();
        my_conn.ConnectionString = str_conn;
        my_conn.Open();
        my_conn.Close();
    }
    //access数据库操作
    public void access_genxin(string strsql, string path)
    {
        OleDbConnection my_conn = new OleDbConnection();
        // path is relative and is appended directly to the physical application root, so it must
        // not start with a separator.
        string str_conn = "provider=microsoft.jet.oledb.4.0;data source=" + HttpContext.Current.Request.PhysicalApplicationPath + path;
        my_conn.ConnectionString = str_conn;
        my_conn.Open();
        OleDbCommand comm = new OleDbCommand(strsql, my_conn);
        comm.ExecuteNonQuery();
        my_conn.Close();
    }
    //测试access数据库能否连接
    public void access_set_conn(string path)
    {
        OleDbConnection my_conn = new OleDbConnection();
        string str_conn = "provider=microsoft.jet.oledb.4.0;data source=" + HttpContext.Current.Request.PhysicalApplicationPath + path;
        my_conn.ConnectionString = str_conn;
        my_conn.Open();

        my_conn.Close();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.Page.IsPostBack)
        {
            // Runs on the first GET only; CreateDirectory does nothing if the folder already
            // exists.
            Directory.CreateDirectory(HttpContext.Current.Request.PhysicalApplicationPath + "template/");
        }
        // Any value other than "0" counts as already installed; a missing install key makes
        // ToString throw.
        if (System.Configuration.ConfigurationSettings.AppSettings["install"].ToString() != "0")
        {
            Response.Redirect("/admin/err.aspx?err=你已经安装过本系统，要重新安装请手动装修根目录下Web.config中install的值设为0！&errurl=" + my_b.tihuan("/admin/login.aspx", "&", "fzw123") + "");
        }
    }
    protected void ImageButton1_Click1(object sender, ImageClickEventArgs e)
    {
        string gsname = my_b.c_string(TextBox1.Text);
        string weburl = my_b.c_string(TextBox2.Text);
        // "0" means Access and "1" means SQL Server; only the exact item value "SQL 2000" selects
        // SQL Server.
        string sjktype = "0";
        if (RadioButtonList1.SelectedItem.Value == "SQL 2000")
        {
            sjktype = "1";
        }
        string accessname = my_b.c_string(TextBox3.Text);
        // This string is built and saved in both branches, even when Access is chosen.
        string sqlconn = "server='" + my_b.c_string(TextBox4.Text) + "'; database='" + my_b.c_string(TextBox5.Text) + "';uid=" + my_b.c_string(TextBox6.Text) + ";pwd=" + my_b.c_string(TextBox7.Text) + "";
        string path = my_b.shangchuang(FileUpload1, ".txt");

        //sql server
        if (sjktype == "1")
        {
            // The settings are written before the connection test, so they stay in web.config even
            // when the test fails.
            set_xml("gs_name", gsname);
            set_xml("web_url", weburl);

            set_xml("conn_type", sjktype);

            set_xml("access_conn", accessname);

            set_xml("sql_conn", sqlconn);
            set_xml("Prefix", my_b.c_string(TextBox8.Text));
            try
            {
                set_conn(sqlconn);
            }
            catch
            {
                // Response.Redirect ends the response, so the script is never run against a
                // database that could not be opened.
                Response.Redirect("/admin/err.aspx?err=请确认是否存在" + my_b.c_string(TextBox5.Text) + "数据库！&errurl=" + my_b.tihuan("/install/default.aspx", "&", "fzw123") + "");
            }
            //数据库操作
            if (path == "" || path == "-1" || path == "2")
            {
                // The upload helper's results "", "-1" and "2" fall back to the script next to
                // this page; any other result is treated as a virtual path.
                path = Server.MapPath("msql.txt");
            }
            else
            {
                path = Server.MapPath(path);
            }
            string allsql = File.ReadAllText(path, Encoding.UTF8).Replace("$Prefix$", my_b.c_string(TextBox8.Text));

            // The separator is split as a literal word, so "A sqlnextsql B" yields "A " and " B",
            // and each piece runs as one batch.
            string[] arr = Regex.Split(allsql, "sqlnextsql");

            for (int i = 0; i < arr.Length; i++)
            {
                try
                {
                    genxin(arr[i].ToString(), sqlconn);
                }
                catch
                {
                    // Shows the failing statement and up to three before it, e.g. i=5 writes
                    // pieces 2, 3 and 4 and then 5; i=0 writes only piece 0.
                    for (int k = Math.Max(0, i - 3); k < i; k++)
                    {
                        Response.Write(arr[k].ToString());
                        Response.Write("<br>");
                    }
                    Response.Write(arr[i].ToString());
                    Response.End();
                }
            }

            // Reached only when every statement succeeded.
            my_b.del_pic(path);
            Response.Redirect("setup3.aspx");
        }
        else//access
        {
            set_xml("gs_name", gsname);
            set_xml("web_url", weburl);

            set_xml("conn_type", sjktype);

            set_xml("access_conn", accessname);

            set_xml("sql_conn", sqlconn);
            set_xml("Prefix", my_b.c_string(TextBox8.Text));

            //创建access数据库
            Catalog catalog = new CatalogClass();
            string access_path = HttpContext.Current.Request.PhysicalApplicationPath + accessname;
            // Creates the parent folder by cutting at the last backslash, e.g. a root of C:\site\
            // with data\a.mdb gives C:\site\data.
            Directory.CreateDirectory(access_path.Substring(0, access_path.LastIndexOf(@"\")));
            catalog.Create(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + access_path + ";Jet OLEDB:Engine Type=5");
            try
            {
                access_set_conn(accessname);
            }
            catch
            {
                Response.Redirect("/admin/err.aspx?err=请确认是否存在" + my_b.c_string(TextBox5.Text) + "数据库！&errurl=" + my_b.tihuan("/install/default.aspx", "&", "fzw123") + "");
            }
            //数据库操作
            if (path == "" || path == "-1" || path == "2")
            {
                path = Server.MapPath("access.txt");
            }
            else
            {
                path = Server.MapPath(path);
            }
            string allsql = File.ReadAllText(path, Encoding.UTF8).Replace("$Prefix$", my_b.c_string(TextBox8.Text));

            string[] arr = Regex.Split(allsql, "sqlnextsql");

            // Unlike the SQL Server branch, a failing statement is skipped silently and the
            // remaining ones still run.
            for (int i = 0; i < arr.Length; i++)
            {
                try
                {
                    access_genxin(arr[i].ToString(), accessname);
                }
                catch
                {

                }
            }
            // Runs whatever the outcome of the statements, then moves on to the next setup page.
            my_b.del_pic(path);
            Response.Redirect("setup3.aspx");
        }
    }
}
