/*
 * Shows link records 40 per page, newest id first, filtered by a condition read from the query
 * string. The search button turns the text box into that condition and redirects, so the next
 * first load applies it.
 */
using System;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class admin_Link_Table : System.Web.UI.Page
{
    my_basic my_b = new my_basic();
    my_conn my_c = new my_conn();
    public string key = "";
    protected void Page_Load(object sender, EventArgs e) {
        // 页面第一次加载时会触发这个事件的代码，需要添加 if (!this.Page.IsPostBack) 并把下面的代码放入 if()的括号{}。子页面的保存不需要添加判断。
        if (!this.Page.IsPostBack) {
            string my_sql = "id>0";
            string cur_page = "1";
            try {
                // A missing parameter makes ToString throw; the catch keeps page 1.
                cur_page = Request.QueryString["page"].ToString();
            } catch { }
            try {
                my_sql = Request.QueryString["search_sql"].ToString();
            } catch { }
            // Any other filter must be one u1 like '%...%' clause with every inner quote doubled,
            // or it falls back to all rows.
            if (my_sql != "id>0" && !Regex.IsMatch(my_sql, "^u1 like '%(?:[^']|'')*%'$"))
                my_sql = "id>0";
            try {
                key = Request.QueryString["key"].ToString();
            } catch { }

            my_b.page_list(ConfigurationSettings.AppSettings["Prefix"].ToString() + "link", my_sql, "*", "order by id desc", 40, int.Parse(cur_page), Repeater1, "Link_Table.aspx?search_sql=" + Server.UrlEncode(my_sql) + "&page=$page$", Literal1);
        }
    }
    protected void Button1_Click(object sender, EventArgs e) {
        // An empty cleaned entry resets to every row; otherwise it is wrapped in the clause form
        // the load check accepts.
        if (my_b.c_string(TextBox1.Text) == "")
            Response.Redirect("Link_Table.aspx?search_sql=" + Server.UrlEncode("id>0") + "");
        else
            Response.Redirect("Link_Table.aspx?search_sql=" + Server.UrlEncode("u1 like '%" + my_b.c_string(TextBox1.Text) + "%'") + "");
    }
}
