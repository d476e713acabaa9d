/*
 * Serves one admin page that inserts, updates or deletes rows of the table named by the configured
 * Prefix followed by "link". On first load, the "type" query value picks the mode. "edit" fills
 * the form from the row with the given id, "del" deletes the listed ids and then redirects, and
 * any other value prefills TextBox5 with the current row count. On postback, Button1_Click1 reads
 * the same "type" to choose between an update and an insert, then redirects to err.aspx. safe_ids
 * reduces a comma-separated id list to integers before it is placed in the delete lookup query.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class admin_Link_Table_add : System.Web.UI.Page
{
    my_basic my_b = new my_basic();
    my_conn my_c = new my_conn();
    /// <summary>
    /// Stays "" when the query value is missing, because ToString on null throws and the catch
    /// swallows it, so the page falls through to the add path.
    /// </summary>
    string type = "";
    DataTable dt = new DataTable();
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs only on the first request, so on postback the form keeps the user's edits and
        // Button1_Click1 does the saving.
        if (!Page.IsPostBack)
        {
            try
            {
                type = Request.QueryString["type"].ToString();
            }
            catch { }

            if (type == "edit")
            {
                int id;
                // A missing or non-numeric id leaves id at 0, so the query looks for id=0.
                int.TryParse(Request.QueryString["id"], out id);
                dt = my_c.GetTable("select * from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "link where id=" + id.ToString() + "");
                // Throws if no row matched, since Rows[0] does not exist.
                TextBox1.Text = dt.Rows[0]["u1"].ToString();
                TextBox2.Text = dt.Rows[0]["u2"].ToString();
                TextBox3.Text = dt.Rows[0]["u3"].ToString();
                TextBox4.Text = dt.Rows[0]["u4"].ToString();
                // TextBox5 shows column u6, while u5 only drives the checkbox.
                TextBox5.Text = dt.Rows[0]["u6"].ToString();
                // Any non-empty u5 counts as checked.
                if (dt.Rows[0]["u5"].ToString() != "")
                {
                    CheckBox1.Checked = true;
                }
            }
            else if (type == "del")
            {
                dt = my_c.GetTable("select * from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "link where id in (" + safe_ids(Request.QueryString["id"]) + ")");
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Deletes one row per pass, using the id read back from the table rather than
                    // the raw query value.
                    my_c.genxin("delete from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "link where id in(" + dt.Rows[i]["id"].ToString() + ")");
                    try
                    {
                        // Exceptions here are ignored, so the remaining rows are still deleted.
                        my_b.del_pic(dt.Rows[i]["u3"].ToString());
                    }
                    catch { }
                }
                Response.Redirect("err.aspx?err=删除友情链接成功，正在跳转友情链接管理页面！&errurl=" + my_b.tihuan("Link_Table.aspx", "&", "fzw123") + "");
            }
            else
            {
                // For a new link, the default u6 is the number of existing rows, so 7 rows gives
                // 7.
                TextBox5.Text = my_c.GetTable("select count(id) as count_id from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "link").Rows[0]["count_id"].ToString();
            }
        }
    }
    protected void Button1_Click1(object sender, EventArgs e)
    {
        string string_u1 = my_b.c_string(TextBox1.Text);
        string string_u2 = my_b.c_string(TextBox2.Text);
        string string_u3 = my_b.c_string(TextBox3.Text);
        string string_u4 = my_b.c_string(TextBox4.Text);
        string string_u5 = "";
        if (CheckBox1.Checked == true)
        {
            string_u5 = "首页";
        }
        int u6_value;
        // Non-numeric input leaves u6_value at 0, so u6 is always written as a bare integer.
        int.TryParse(TextBox5.Text.Trim(), out u6_value);
        string string_u6 = u6_value.ToString();
        try
        {
            type = Request.QueryString["type"].ToString();
        }
        catch { }
        // Any type other than "edit", even with an id present, takes the insert branch.
        if (type == "edit")
        {
            int id;
            int.TryParse(Request.QueryString["id"], out id);
            my_c.genxin("update " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "link set u1='" + string_u1 + "',u2='" + string_u2 + "',u3='" + string_u3 + "',u4='" + string_u4 + "',u5='" + string_u5 + "',u6=" + string_u6 + " where id=" + id.ToString() + "");
            Response.Redirect("err.aspx?err=修改友情链接成功！马上跳转到友情链接管理页面！&errurl=" + my_b.tihuan("Link_Table.aspx", "&", "fzw123") + "");
        }
        else
        {
            my_c.genxin("insert into " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "link (u1,u2,u3,u4,u5,u6) values('" + string_u1 + "','" + string_u2 + "','" + string_u3 + "','" + string_u4 + "','" + string_u5 + "'," + string_u6 + ")");
            Response.Redirect("err.aspx?err=增加友情链接成功！马上跳转到友情链接管理页面！&errurl=" + my_b.tihuan("Link_Table.aspx", "&", "fzw123") + "");
        }
    }
    string safe_ids(string ids)
    {
        string result = "";
        // For example, " 3, x,5," gives "3,5"; null input, or input with no valid part, gives "",
        // which leaves the IN list empty.
        foreach (string part in (ids ?? "").Split(','))
        {
            int id;
            if (int.TryParse(part.Trim(), out id))
            {
                result += (result == "" ? "" : ",") + id.ToString();
            }
        }
        return result;
    }
}
