/*
 * Shows stored comments on an admin page, twenty per page, sorted by u4 and then id, both
 * descending, with an optional search term read from the query string. Page_Load builds a SQL
 * filter and passes it to my_b.page_list, which fills Repeater1 and Literal1. The search button
 * reloads the page with the term in the query string.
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

public partial class admin_Comments_Table : System.Web.UI.Page
{

    public my_basic my_b = new my_basic();
    my_conn my_c = new my_conn();
    public string key = "";
    /// <summary>
    /// Any other type, including null, falls through to the articles link; for example, ("投资", "7")
    /// gives "/Investments.aspx?id=7".
    /// </summary>
    public string set_c_url(string mtype, string id)
    {
        if (mtype == "项目")
        {
            return "/Finances.aspx?id=" + id;
        }
        else if (mtype == "供需")
        {
            return "/Supplys.aspx?id=" + id;
        }
        else if (mtype == "投资")
        {
            return "/Investments.aspx?id=" + id;
        }

        return "/articles.aspx?id=" + id;
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            // With no search term, only rows whose u2 is not empty are listed.
            string search_sql = "u2<>''";
            string search = "";
            string page = "1";
            // A missing parameter is null, so ToString throws; the empty catch keeps the default
            // value.
            try
            {
                page = Request.QueryString["page"].ToString();
            }
            catch
            { }
            try
            {
                search = Request.QueryString["search"].ToString();
            }
            catch
            { }

            if (search != "")
            {
                // Doubling single quotes keeps the term inside the quoted SQL literal.
                string safe_search = search.Replace("'", "''");
                search_sql = "u2 like '%" + safe_search + "%' or u3 like '%" + safe_search + "%'";
            }

            try
            {
                key = Request.QueryString["key"].ToString();
            }
            catch
            { }

            // The paging URL carries the encoded search term, so paging links keep the filter;
            // int.Parse throws on a page value that is not a number.
            my_b.page_list(ConfigurationSettings.AppSettings["Prefix"].ToString() + "Comment", search_sql, "*", "order by u4 desc, id desc", 20, int.Parse(page), Repeater1, "Comments_Table.aspx?search=" + Server.UrlEncode(search) + "&page=$page$", Literal1); ;
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        // An empty term reloads the unfiltered list.
        if (my_b.c_string(TextBox1.Text) == "")
        {
            Response.Redirect("Comments_Table.aspx");
        }
        else
        {
            Response.Redirect("Comments_Table.aspx?search=" + Server.UrlEncode(my_b.c_string(TextBox1.Text)));
        }
    }
}
