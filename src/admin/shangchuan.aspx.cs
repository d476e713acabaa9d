/*
 * Serves a file-upload popup. On first load it shows the allowed file types for each category from
 * the site configuration XML. On upload, the category from the query string picks one of the
 * config columns u6–u10. That column's type list and the posted file go to my_b.shangchuang. A
 * successful upload writes the returned path into the opener window's field named by the editname
 * query value.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
public partial class admin_shangchuan : System.Web.UI.Page
{
    my_basic my_b = new my_basic();
    my_conn my_c = new my_conn();
    DataTable dt = new DataTable();
    string file_type = "";
    int file_size = 1048576;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            dt = my_c.read_xml("/upfile/data/web_config.xml", "web_config");
            Literal1.Text = "图片：" + dt.Rows[0]["u6"].ToString() + "<br>视频：" + dt.Rows[0]["u7"].ToString() + "<br>音频：" + dt.Rows[0]["u8"].ToString() + "<br>软件：" + dt.Rows[0]["u9"].ToString() + "<br>其它：" + dt.Rows[0]["u10"].ToString();
            try
            {
                file_type = Request.QueryString["file_type"].ToString();
            }
            catch
            {
            }
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        // The page keeps no state between requests, so dt is empty on a postback and the config
        // must be read again here.
        dt = my_c.read_xml("/upfile/data/web_config.xml", "web_config");
        try
        {
            file_type = Request.QueryString["file_type"].ToString();
        }
        catch
        {
        }
        string Extension = "";
        try
        {
            Extension = Request.QueryString["Extension"].ToString();
        }
        catch
        {
        }
        // A missing Extension value makes the upload default to the image category.
        if (Extension == "")
        {
            Extension = "图片";
        }
        if (my_b.c_string(Extension) == "图片")
        {
            Extension = "u6";
        }
        else if (my_b.c_string(Extension) == "视频")
        {
            Extension = "u7";
        }
        else if (my_b.c_string(Extension) == "音频")
        {
            Extension = "u8";
        }
        else if (my_b.c_string(Extension) == "软件")
        {
            Extension = "u9";
        }
        else if (my_b.c_string(Extension) == "其它")
        {
            Extension = "u10";
        }
        if (Extension != "u6" && Extension != "u7" && Extension != "u8" && Extension != "u9" && Extension != "u10")
        {
            Literal1.Text = "文件类型不正确";
            return;
        }
        string kinds = dt.Rows[0][Extension].ToString();
        string path = my_b.shangchuang(FileUpload1, kinds);
        // shangchuang returns "1" or "2" as failure codes; any other value is treated as the saved
        // path.
        if (path == "1")
        {
            Literal1.Text = "文件类型不正确";
        }
        else if (path == "2")
        {
            Literal1.Text = "文件太大或者不存在";
        }
        else
        {
            // Both values are JavaScript-string-encoded before they go inside the quoted literals.
            // A missing editname throws at ToString.
            Response.Write("<script language='javascript'>window.opener.document.all('" + HttpUtility.JavaScriptStringEncode(Request.QueryString["editname"].ToString()) + "').value='" + HttpUtility.JavaScriptStringEncode(path) + "';alert('上传成功');window.close();</script>");
        }
    }
}
