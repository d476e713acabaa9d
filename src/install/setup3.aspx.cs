/*
 * Final install step: it creates the first admin account from the form, then writes install=1 into
 * web.config so the page cannot be used again. Page_Load redirects away whenever that flag is not
 * "0", and the second button goes back to setup2.aspx.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;

public partial class install_setup3 : System.Web.UI.Page
{
    my_basic my_b = new my_basic();
    my_conn my_c = new my_conn();
    public void set_xml(string key, string value)
    {
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.XmlResolver = null;
        string strFile = HttpContext.Current.Request.PhysicalApplicationPath + "web.config";
        // The "?" is replaced by the key, so the key must already exist as an add element, or
        // SelectSingleNode returns null.
        string sPath = "/configuration/appSettings/add[@key='?']";

        xmldoc.Load(strFile);
        XmlNode xnode = xmldoc.SelectSingleNode(sPath.Replace("?", key));
        xnode.Attributes["value"].InnerText = value;

        xmldoc.Save(strFile);
    
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (System.Configuration.ConfigurationSettings.AppSettings["install"].ToString() != "0")
        {
            Response.Redirect("/admin/err.aspx?err=你已经安装过本系统，要重新安装请手动装修根目录下Web.config中install的值设为0！&errurl=" + my_b.tihuan("/admin/login.aspx", "&", "fzw123") + "");
        }
    }
    protected void ImageButton1_Click1(object sender, ImageClickEventArgs e)
    {
        // If the passwords differ, only the label message is set and nothing is written.
        if (TextBox2.Text == TextBox3.Text)
        {

            // A row that already has this user name is kept as it is, and the install still
            // completes.
            if (my_b.get_count(System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "admin", "where u1='" + my_b.c_string(TextBox1.Text) + "'") == 0)
            {

                my_c.genxin("insert into " + System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "admin (u1,u2) values('" + my_b.c_string(TextBox1.Text) + "','" + my_b.md5(TextBox3.Text) + "')");
            }

            // This must run before Redirect, which ends the response and would skip any code after
            // it.
            set_xml("install", "1");
            Response.Redirect(("/admin/err.aspx?err=系统安装完成，正在跳转后台。！&errurl=" + my_b.tihuan("/admin/login.aspx","&","fzw123") + ""));
        }
        else
        {
            Label3.Text = "两次密码输入不一致";
        
        }
    }
    protected void ImageButton2_Click1(object sender, ImageClickEventArgs e)
    {
        Response.Redirect(("setup2.aspx"));
    }
}
