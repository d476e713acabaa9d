/*
 * Shows a message and a link onward. err is HTML-encoded, and in errurl each fzw123 is turned back
 * into &, because callers write & that way so it does not end the errurl parameter.
 */
using System;
using System.Web;
using System.Web.UI;

//提示页面：显示err，然后转到errurl（fzw123代表&）
public partial class admin_err : System.Web.UI.Page
{
    my_basic my_b = new my_basic();
    public string err = "";
    public string errurl = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        err = HttpUtility.HtmlEncode(Request.QueryString["err"]);
        errurl = HttpUtility.HtmlAttributeEncode(my_b.tihuan(Request.QueryString["errurl"], "fzw123", "&"));
    }
}
