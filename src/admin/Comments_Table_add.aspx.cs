/*
 * Serves an admin action on rows of the prefixed Comment table, chosen by the "type" and "id"
 * query values: "del" deletes the listed ids, "sh" sets u4 on them, and "edit" fills five text
 * boxes from one row. Button1's handler writes the box values back to the row named by the query
 * id. Each path that changes data ends by redirecting to err.aspx with a message. Ids pass through
 * SafeId or SafeIdList before going into SQL text, so only parsed integers reach the queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


public partial class admin_Comments_Table_add : System.Web.UI.Page
{
    my_basic my_b = new my_basic();
    my_conn my_c = new my_conn();

    /// <summary>
    /// Stays empty when the query has no "type", because the failed ToString is swallowed, and then
    /// no branch runs.
    /// </summary>
    string type = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs only on first load, so a Button1 postback does not refill the boxes over the user's
        // edits.
        if (!Page.IsPostBack)
        {
            try { type = Request.QueryString["type"].ToString(); }
            catch { }
            if (type == "del")
            {
                my_c.genxin("delete from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "Comment where id in (" + SafeIdList(Request.QueryString["id"].ToString()) + ")");
                Response.Redirect("err.aspx?err=删除评论成功，正在跳转评论管理页面！&errurl=" + my_b.tihuan("Comments_Table.aspx", "&", "fzw123") + "");
            }
            else if (type == "edit")
            {
                DataTable dt = my_c.GetTable("select * from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "Comment where id=" + SafeId(Request.QueryString["id"].ToString()) + "");
                TextBox1.Text = dt.Rows[0]["u3"].ToString();
                TextBox2.Text = dt.Rows[0]["u2"].ToString();
                TextBox3.Text = dt.Rows[0]["dtime"].ToString();
                TextBox4.Text = dt.Rows[0]["u9"].ToString();
                TextBox5.Text = dt.Rows[0]["admin_time"].ToString();
                // An empty admin_time is shown as the current time, so saving without changes
                // still stores a value.
                if (dt.Rows[0]["admin_time"].ToString() == "") { TextBox5.Text = DateTime.Now.ToString(); }
            }
            else if (type == "sh")
            {
                my_c.genxin("update " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "Comment set u4='通过' where id in (" + SafeIdList(Request.QueryString["id"].ToString()) + ")");
                Response.Redirect("err.aspx?err=审核评论成功，正在跳转留言管理页面！&errurl=" + my_b.tihuan("Comments_Table.aspx", "&", "fzw123") + "");
            }
        }
    }
    protected void Button1_Click1(object sender, EventArgs e)
    {
        string t1 = my_b.c_string(TextBox1.Text);
        string t2 = my_b.c_string(TextBox2.Text);
        string t3 = my_b.c_string(TextBox3.Text);
        string t4 = my_b.c_string(TextBox4.Text);
        string t5 = my_b.c_string(TextBox5.Text);
        my_c.genxin("update " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "Comment set u3='" + t1 + "',u2='" + t2 + "',dtime='" + t3 + "',u9='" + t4 + "',admin_time='" + t5 + "' where id=" + SafeId(Request.QueryString["id"].ToString()) + "");
        Response.Redirect("err.aspx?err=回复评论成功，正在跳转评论管理页面！&errurl=" + my_b.tihuan("Comments_Table.aspx", "&", "fzw123") + "");
    }

    string SafeId(string raw)
    {
        long id;
        // For example " 42 " gives "42", while "abc" or an empty string gives "0".
        if (long.TryParse(raw.Trim(), out id)) { return id.ToString(); }
        return "0";
    }

    /// <summary>
    /// For example "3, x,5" gives "3,5". If no part parses, it returns "0", so the IN list is never
    /// empty.
    /// </summary>
    string SafeIdList(string raw)
    {
        List<string> ids = new List<string>();
        foreach (string part in raw.Split(','))
        {
            long id;
            if (long.TryParse(part.Trim(), out id)) { ids.Add(id.ToString()); }
        }
        if (ids.Count == 0) { return "0"; }
        return string.Join(",", ids.ToArray());
    }
}
