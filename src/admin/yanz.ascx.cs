/*
 * Runs in Page_Init of each page that includes it, and sends the visitor to the login page unless
 * the admin_id and admin_pwd cookies match a row of the admin table.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI;

//后台验证：没有登录的转到登录页
public partial class admin_yanz : System.Web.UI.UserControl
{
    my_basic my_b = new my_basic();
    protected void Page_Init(object sender, EventArgs e)
    {
        if (my_b.get_count(ConfigurationSettings.AppSettings["Prefix"].ToString() + "admin", "where u1='" + my_b.c_string(my_b.k_cookie("admin_id")) + "' and u2='" + my_b.c_string(my_b.k_cookie("admin_pwd")) + "'") == 0)
        {
            // RawUrl is URL-encoded so that login can return to the same page, query string
            // included.
            Response.Redirect("/admin/login.aspx?url=" + Server.UrlEncode(Request.RawUrl));
        }
    }
}
