/*
 * Signs an admin in. The name has its quotes replaced, the password is hashed with md5, and both
 * are matched against u1 and u2 of the admin table. On success the name and hash go into the
 * admin_id and admin_pwd cookies, which yanz checks on admin pages.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class admin_login : System.Web.UI.Page
{
    my_basic my_b = new my_basic();
    protected void Page_Load(object sender, EventArgs e)
    {
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        string name = my_b.c_string(TextBox1.Text);
        string pwd = my_b.md5(TextBox2.Text);
        if (my_b.get_count(ConfigurationSettings.AppSettings["Prefix"].ToString() + "admin", "where u1='" + name + "' and u2='" + pwd + "'") == 0)
        {
            // Response.Redirect ends the response, so no cookies are set after a failed match. The
            // return link keeps url, with & written as fzw123.
            Response.Redirect("err.aspx?err=用户名或者密码错误！&errurl=" + my_b.tihuan("login.aspx?url=" + Server.UrlEncode(Request.QueryString["url"]), "&", "fzw123"));
        }
        my_b.c_cookie(name, "admin_id");
        my_b.c_cookie(pwd, "admin_pwd");
        Response.Redirect("err.aspx?err=登录成功，正在跳转！&errurl=" + my_b.tihuan(Request.QueryString["url"] ?? "K_Table.aspx", "&", "fzw123"));
    }
}
