/*
 * Fills HTML templates with database rows. set_tag replaces each {fzw:column} tag with the row's
 * value, set_content writes the result as a static page, and get_search runs a filtered query and
 * renders it into the search.html template. search must be set before get_search is called.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// 生成静态页面和模板页面
/// </summary>
public class my_html
{
    my_conn my_c = new my_conn();
    //搜索条件 name=value&...
    public string search = "";

    //模板中的{fzw:字段名}换成记录的值
    string set_tag(string template, DataRow row)
    {
        foreach (DataColumn col in row.Table.Columns)
        {
            // Tags naming columns the row lacks stay in the output as written.
            template = template.Replace("{fzw:" + col.ColumnName + "}", row[col].ToString());
        }
        return template;
    }
    //生成内容页 folder+id+".html"
    public void set_content(string template, string table, string id, string folder)
    {
        // Throws if no row has that id.
        DataTable dt = my_c.GetTable("select * from " + table + " where id=" + id);
        // For example, folder /html/news/ and id 5 write /html/news/5.html in UTF-8.
        File.WriteAllText(HttpContext.Current.Server.MapPath(folder + id + ".html"), set_tag(template, dt.Rows[0]), Encoding.UTF8);
    }
    //按search条件输出模板search.html，{fzw:list}与{/fzw:list}之间为每条记录
    public string get_search()
    {
        string table = "";
        string where = "id>0";
        foreach (string s in search.Split('&'))
        {
            int i = s.IndexOf('=');
            // Parts without '=' before them, or whose name is not only word characters, are
            // skipped.
            if (i < 1 || !Regex.IsMatch(s.Substring(0, i), "^\\w+$"))
            {
                continue;
            }
            string name = s.Substring(0, i);
            string value = HttpUtility.UrlDecode(s.Substring(i + 1));
            // t picks the table. With Prefix fzw_, "t=article&u1=abc" gives table fzw_article and
            // the condition "id>0 and u1 like '%abc%'". The table must match a u1 of the Model
            // table, or Rows[0] throws.
            if (name == "t")
            {
                table = value;
            }
            else if (Regex.IsMatch(value, "^BETWEEN \\d+ and \\d+$"))
            {
                where += " and " + name + " " + value;
            }
            else
            {
                where += " and " + name + " like '%" + value.Replace("'", "''") + "%'";
            }
        }
        //只查模型的数据表
        table = my_c.GetTable("select u1 from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "Model where u1='" + (ConfigurationSettings.AppSettings["Prefix"].ToString() + table).Replace("'", "''") + "'").Rows[0][0].ToString();
        string html = File.ReadAllText(HttpContext.Current.Server.MapPath("/template/" + ConfigurationSettings.AppSettings["template"].ToString() + "/search.html"), Encoding.UTF8);
        int a = html.IndexOf("{fzw:list}");
        int b = html.IndexOf("{/fzw:list}");
        // {fzw:list} is 10 characters and {/fzw:list} is 11, so item is the text between the two
        // markers and is repeated once per row. Both markers must be present.
        string item = html.Substring(a + 10, b - a - 10);
        StringBuilder list = new StringBuilder();
        // Rows come newest first, by id descending.
        foreach (DataRow row in my_c.GetTable("select * from " + table + " where " + where + " order by id desc").Rows)
        {
            list.Append(set_tag(item, row));
        }
        return html.Substring(0, a) + list + html.Substring(b + 11);
    }
}
