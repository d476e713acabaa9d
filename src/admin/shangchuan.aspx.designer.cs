public partial class admin_shangchuan
{
    protected System.Web.UI.WebControls.Literal Literal1;
    protected System.Web.UI.WebControls.FileUpload FileUpload1;
}
