public partial class admin_articles_add
{
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.WebControls.Table Table1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
