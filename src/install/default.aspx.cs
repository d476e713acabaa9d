/*
 * Starts the install wizard. On first load it redirects to an error page unless the "install" app
 * setting is "0". The continue button moves on to setup2.aspx and is switched on or off as the
 * checkbox is ticked or cleared.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public class install_Default : System.Web.UI.Page,System.Web.SessionState.IRequiresSessionState
{
    protected CheckBox CheckBox1;
    protected ImageButton ImageButton1;
    protected HtmlForm form1;

    my_basic my_b = new my_basic();
    protected void Page_Load(object sender, EventArgs e)
    {
        // The install check runs on the first request only, so postbacks from the checkbox skip
        // it.
        if (!Page.IsPostBack)
        {
            if (System.Configuration.ConfigurationSettings.AppSettings["install"].ToString() != "0")
            {
                // The login URL goes through my_b.tihuan before it is appended as errurl.
                Response.Redirect("/admin/err.aspx?err=你已经安装过本系统，要重新安装请手动装修根目录下Web.config中install的值设为0！&errurl=" + my_b.tihuan("/admin/login.aspx", "&", "fzw123") + "");
            }
        }
    }
    protected void ImageButton1_Click1(object sender, ImageClickEventArgs e)
    {
        // CheckBox1 is not read here, so moving on depends on ImageButton1 being enabled.
        Response.Redirect("setup2.aspx");
    }
    protected void CheckBox1_CheckedChanged(object sender, EventArgs e)
    {
        if (CheckBox1.Checked) { ImageButton1.Enabled = true; CheckBox1.Checked = true; }
        else
        { ImageButton1.Enabled = false; }
    }
}
