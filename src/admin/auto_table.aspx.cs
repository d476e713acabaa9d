/*
 * Renders a paged admin list of records for one data model. On first load it reads the model's
 * field definitions, builds the table header from fields flagged in U5, builds a keyword filter
 * over fields flagged in U10, and fetches one page of 20 rows through my_b.art_list, which also
 * receives Literal1. The finished table goes into Literal2. The search button redirects with the
 * keyword in the query string, so the filter is applied by a fresh non-postback load. The loops
 * share the fields i, dt and dt2.
 */
#pragma warning disable 1591

using System;
using System.Configuration;
using System.Data;
using System.Web.UI;

/// <summary>
/// admin_auto_table 的相关项目
/// </summary>
public class admin_auto_table : Page {
    
    /// <summary>
    /// Head1 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    
    /// <summary>
    /// Yanz1 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::admin_yanz Yanz1;
    
    /// <summary>
    /// TextBox1 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.TextBox TextBox1;
    
    /// <summary>
    /// Button1 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Button Button1;
    
    /// <summary>
    /// Literal2 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Literal Literal2;
    
    /// <summary>
    /// Literal1 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.WebControls.Literal Literal1;
    
    /// <summary>
    /// form1 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Shared counter for the field loops; the record loop uses its own variable row because the
    /// inner column loop resets i.
    /// </summary>
    private int i;
    private my_basic my_b = new my_basic();
    private my_conn my_c = new my_conn();
    private DataTable dt = new DataTable();
    private DataTable dt2 = new DataTable();

    protected void Page_Load(object sender, EventArgs e) {
        // Postbacks do not rebuild the table; Button1_Click1 redirects instead.
        if (Page.IsPostBack) {
            return;
        }

        string html = "<table class=\"cTable table tCenter\"><tr class=\"cTitle toolbarBg\" id=\"Title\">\t\t    <td style='width:5%'><span class=\"checkbox\"><input type=\"checkbox\" name=\"chkall\" onclick=\"selcheck('content')\" /></span></td>\t\t    <td style='width:6%'><div>编号</div></td>";
        string where = "id>0";
        string page = "1";
        string keyword = "";
        try {
            // A missing parameter makes ToString throw, and the empty catch keeps the default page
            // "1" or the empty keyword, which yields LIKE '%%'.
            page = Request.QueryString["page"].ToString();
        } catch {
        }
        try {
            keyword = Request.QueryString["u1"].ToString();
        } catch {
        }
        // Doubling quotes keeps the keyword inside the SQL literal, so O'Neil becomes O''Neil.
        string keywordSql = keyword.Replace("'", "''");

        string prefix = ConfigurationSettings.AppSettings["Prefix"].ToString();
        // Round-tripping through int lets only a number into the SQL below; a missing or
        // non-numeric Model_id throws.
        string modelId = int.Parse(Request.QueryString["Model_id"].ToString()).ToString();

        string tableName = my_b.get_value("u1", prefix + "Model", "where id=" + modelId);
        string columns = "id";

        // dt2 order (u9, then id) fixes the column order for both header and body, and each
        // field's u1 is added to the selected columns after id.
        dt2 = my_c.GetTable("select * from " + prefix + "Field where Model_id=" + modelId + " and U5='是' order by u9 ,id");
        for (i = 0; i < dt2.Rows.Count; i++) {
            DataRow field = dt2.Rows[i];
            // Only the last field's header cell also adds the action column and closes the row.
            if (i + 1 == dt2.Rows.Count) {
                html += "<td><div>" + field["u2"].ToString() + "</div></td><td><div>操作</div></td></tr>";
            } else {
                html += "<td  style='" + field["u11"].ToString() + "'><div>" + field["u2"].ToString() + "</div></td>";
            }
            columns += "," + field["u1"].ToString();
        }

        // where starts as the sentinel "id>0"; the first searchable field replaces it and later
        // ones are ORed, e.g. title and author with keyword x give "title like '%x%' or author
        // like '%x%'". With no searchable fields it stays id>0.
        dt = my_c.GetTable("select * from " + prefix + "Field where Model_id=" + modelId + " and U10='是'");
        for (i = 0; i < dt.Rows.Count; i++) {
            string condition = dt.Rows[i]["u1"].ToString() + " like '%" + keywordSql + "%'";
            if (where == "id>0") {
                where = condition;
            } else {
                where += " or " + condition;
            }
        }

        // Carries the model and raw keyword so the pager URL keeps the filter, with $page$ marking
        // the page number; int.Parse(page) throws on a non-numeric page.
        string pageUrl = "?Model_id=" + modelId + "&u1=" + keyword + "&page=$page$";
        DataTable list = my_b.art_list(tableName, where, columns, "order by id desc", 20, int.Parse(page), pageUrl, Literal1);

        // Declared outside both loops and only ever set, so once a 文本框 field is met, every later
        // cell stays left-aligned.
        string align = "";
        for (int row = 0; row < list.Rows.Count; row++) {
            DataRow record = list.Rows[row];
            string id = record["id"].ToString();
            html += "<tr  onmouseover=\"this.style.background='#dbe5eb'\" onmouseout=\"this.style.background='#ffffff'\">\t\t\t<td style='5%'>                <input type=\"checkbox\" name=\"chk\" value=\"" + id + "\" />\t\t\t</td>\t\t\t<td  style='6%'>" + id + "</td>";

            for (i = 0; i < dt2.Rows.Count; i++) {
                DataRow field = dt2.Rows[i];
                if (field["u6"].ToString() == "文本框") {
                    align = " text-align:left";
                }
                // The field's u1 names the record column; separator markers are shown as "|"
                // before HTML-encoding.
                string value = System.Web.HttpUtility.HtmlEncode(record[field["u1"].ToString()].ToString().Replace("$我是分隔符$", "|"));
                if (i + 1 == dt2.Rows.Count) {
                    // The last cell adds edit and delete links to auto_table_add.aspx, selected by
                    // type; delete first asks for browser confirmation.
                    html += "<td  style='width:" + field["u11"].ToString() + "'><div style=' " + align + "'>" + value + "</div></td>"
                        + "<td><div><a href='auto_table_add.aspx?Model_id=" + modelId + "&type=edit&id=" + id + "'>修改</a> | "
                        + "<a onclick=\"return confirm('你确认将该信息删除到回收站?\\r\\n注意：相关图片和资源也将一起删除到回收站');\" href='auto_table_add.aspx?Model_id=" + modelId + "&type=del&id=" + id + "' >删除</a></div></td></tr>";
                } else {
                    html += "<td  style='" + field["u11"].ToString() + "'><div style=' " + align + "'>" + value + "</div></td>";
                }
            }
        }

        html += "</table>";
        Literal2.Text = html;
    }

    protected void Button1_Click1(object sender, EventArgs e) {
        // The keyword passes through my_b.c_string and is URL-encoded; Model_id is re-parsed as an
        // int.
        Response.Redirect("auto_table.aspx?Model_id=" + int.Parse(Request.QueryString["Model_id"].ToString()) + "&u1=" + Server.UrlEncode(my_b.c_string(TextBox1.Text)));
    }
}
