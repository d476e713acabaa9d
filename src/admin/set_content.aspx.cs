/*
 * Fills in the PicUrl column of the configured-prefix pic table, working in batches of up to 100
 * rows whose PicUrl is empty. For each row it builds a value from the row's Content through the
 * my_basic helpers, writes it back with my_conn, and streams a progress line. When the batch is
 * not empty, a script sends the browser through err.aspx to this page with the next page number,
 * and the chain stops at the first empty batch.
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
public partial class admin_set_content : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    #region Profile Property

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    #endregion
    #region ApplicationInstance Property

    protected System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }
    #endregion
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    
    protected admin_yanz Yanz1;
    
    protected System.Web.UI.WebControls.Button Button1;
    
    protected System.Web.UI.WebControls.Button Button2;
    
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    
    private my_basic my_b = new my_basic();
    private my_conn my_c = new my_conn();
    protected void Page_Load(object sender, System.EventArgs e)
    {
        int page = 1;
        // A missing or non-numeric page parameter is swallowed and leaves page at 1; ?page=3 gives
        // 3.
        try { page = int.Parse(Request.QueryString["page"].ToString()); }
        catch { }
        DataTable dt = new DataTable();
        if (page > 1)
        {
            // Skips the first (page - 1) * 100 ids, so page 3 skips 200 ids and takes up to 100
            // rows.
            dt = my_c.GetTable("select top 100 * from " + System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "pic where PicUrl='' and id not in (select top " + ((page - 1) * 100) + " id from " + System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "pic)");
        }
        else
        {
            dt = my_c.GetTable("select top 100 * from " + System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "pic where PicUrl=''");
        }
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            string img = "";
            try
            {
                // If the helpers throw, img stays empty and the row is still updated below with an
                // empty PicUrl.
                img = my_b.set_images(my_b.get_images(dt.Rows[i]["Content"].ToString(), 1), "175*210");
            }
            catch
            {
            }
            // Doubling single quotes keeps the value inside the SQL string literal, and a null img
            // becomes empty.
            my_c.genxin("update " + System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "pic set PicUrl='" + (img == null ? "" : img.Replace("'", "''")) + "' where id=" + dt.Rows[i]["id"].ToString() + "");
            Response.Write(i.ToString() + "行成功，总" + dt.Rows.Count.ToString() + "行ID:" + dt.Rows[i]["id"].ToString() + "<br>");
            // Flushing sends each progress line to the browser as soon as that row is done.
            Response.Flush();
        }

        // An empty batch ends the chain before any redirect script is written.
        if (dt.Rows.Count == 0)
        {
            Response.Write("全部采集完成！");
            return;
        }
        // The next page's URL goes through my_b.tihuan with "&" and "fzw123" before it is placed
        // in errurl.
        Response.Write("<script>window.location='err.aspx?err=此页采集成功，马上采集下一页！&errurl=" + my_b.tihuan("set_content.aspx?page=" + (page + 1) + "", "&", "fzw123") + "'</script>");
    }
    protected void Button1_Click(object sender, System.EventArgs e)
    {

    }
}
