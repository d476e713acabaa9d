/*
 * Fills in the u4 and u5 columns for each movie row that has no u4 yet, on the first GET of the
 * page. It collects the http or ftp links ending in "rmvb" from the row's u3 text into u4, joined
 * by "{fzw:file}", and stores my_b.pinyin(u1, 1) in u5. A progress line per row is flushed to the
 * browser as it goes.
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
using System.Text.RegularExpressions;


public partial class admin_set_movie : System.Web.UI.Page
{
    my_basic my_b = new my_basic();
    my_conn my_c = new my_conn();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            // Selecting only rows where u4 is null lets a rerun skip rows already written, since a
            // row with no links gets an empty string.
            System.Data.DataTable movies = my_c.GetTable("select * from " + System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "movie where u4 is null order by id");
            for (int ii = 0; ii < movies.Rows.Count; ii++)
            {
                string links = "";
                // Singleline lets the lazy ".*?" cross line breaks, so each match runs from a
                // "WORD-WRAP: break-word" marker to the next "rmvb".
                Regex re = new Regex("WORD-WRAP: break-word.*?rmvb", RegexOptions.Singleline);
                MatchCollection mc = re.Matches(movies.Rows[ii]["u3"].ToString());
                foreach (Match ss in mc)
                {
                    Regex re1 = new Regex("http://.*?rmvb|ftp://.*?rmvb", RegexOptions.Singleline);
                    MatchCollection mmc1 = re1.Matches(ss.ToString());
                    foreach (Match m in mmc1)
                    {
                        if (links.IndexOf(m.ToString()) == -1)
                        {
                            if (links == "")
                            { links = m.ToString(); }
                            else
                            { links += "{fzw:file}" + m.ToString(); }
                        }
                    }
                }
                try
                {
                    // Doubling single quotes keeps the text inside its SQL string literal.
                    my_c.genxin("update " + System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "movie set u4='" + links.Replace("'", "''") + "', u5='" + my_b.pinyin(movies.Rows[ii]["u1"].ToString(), 1).Replace("'", "''") + "' where id=" + movies.Rows[ii]["id"].ToString() + "");
                    Response.Write(ii + "行完成<br>");
                    Response.Flush();
                }
                catch {
                    // A failed update prints the row index in red, and the loop goes on to the
                    // next row.
                    Response.Write("<span style=color:red>ID:" + ii + "行完成</span><br>");
                    Response.Flush();
                }
            }
        }
    }
}
