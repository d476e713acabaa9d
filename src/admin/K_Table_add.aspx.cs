/*
 * Serves an admin form that adds or edits a row of the prefixed key table, or deletes rows,
 * depending on the type and id query values. On first load it binds the radio list from the
 * Parameter rows with classid 47. It then fills the form from the row with that id, deletes the
 * listed ids and redirects, or leaves a blank form stamped with the current time. Saving rereads
 * type to choose between an update and an insert, and both paths redirect to err.aspx with a
 * message.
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
public partial class admin_K_Table_add : System.Web.UI.Page
{
    my_basic my_b = new my_basic();
    my_conn my_c = new my_conn();
    /// <summary>
    /// A new page instance handles each request, so this starts empty every time and both handlers
    /// read it from the query string again.
    /// </summary>
    string type = "";
    DataTable dt = new DataTable();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.Page.IsPostBack)
        {
            System.DateTime dqsj = System.DateTime.Now;
            int ij = 0;
            RadioButtonList1.DataSource = my_c.GetTable("select u1 from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "Parameter where classid=47");
            RadioButtonList1.DataTextField = "u1";
            RadioButtonList1.DataValueField = "u1";
            RadioButtonList1.DataBind();
            for (ij = 0; ij < RadioButtonList1.Items.Count; ij++)
            {
                if (RadioButtonList1.Items[ij].Value == "启用")
                {
                    // Preselects the "启用" option so a new entry defaults to it when the Parameter
                    // rows contain that value.
                    RadioButtonList1.Items[ij].Selected = true;
                }
            }

            TextBox4.Text = dqsj.ToString();
            try
            {
                // A missing type makes ToString throw on null; the catch leaves type empty, which
                // falls through to the blank add form.
                type = Request.QueryString["type"].ToString();
            }
            catch { }
            if (type == "edit")
            {
                dt = my_c.GetTable("select * from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "key where id=" + safe_id(Request.QueryString["id"].ToString()) + "");
                TextBox1.Text = dt.Rows[0]["u1"].ToString();
                for (ij = 0; ij < RadioButtonList1.Items.Count; ij++)
                {
                    if (RadioButtonList1.Items[ij].Value == dt.Rows[0]["u2"].ToString())
                    {
                        RadioButtonList1.Items[ij].Selected = true;
                    }
                }
                TextBox2.Text = dt.Rows[0]["u3"].ToString();
                TextBox3.Text = dt.Rows[0]["u4"].ToString();
                TextBox4.Text = dt.Rows[0]["dtime"].ToString();
            }
            else if (type == "del")
            {
                my_c.genxin("delete from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "key where id in(" + safe_id(Request.QueryString["id"].ToString()) + ")");
                Response.Redirect("err.aspx?err=删除关键字成功，正在跳转关键字管理页面！&errurl=" + my_b.tihuan("K_Table.aspx", "&", "fzw123") + "");
            }

        }
    }
    protected void Button1_Click1(object sender, EventArgs e)
    {
        string str1 = my_b.c_string(TextBox1.Text);
        string str2 = "";
        try
        {
            // SelectedItem is null when no option is chosen, so the catch leaves str2 empty and
            // the row is saved with an empty u2.
            str2 = RadioButtonList1.SelectedItem.Value;
        }
        catch { }
        string str3 = my_b.c_string(TextBox2.Text);
        string str4 = my_b.c_string(TextBox3.Text);
        string str5 = my_b.c_string(TextBox4.Text);
        try
        {
            type = Request.QueryString["type"].ToString();
        }
        catch { }
        if (type == "edit")
        {
            my_c.genxin("update " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "key set u1='"+str1+"',u2='"+str2+"',u3='"+str3+"',u4='"+str4+"',dtime='"+str5+"' where id="+safe_id(Request.QueryString["id"].ToString())+"");
            Response.Redirect("err.aspx?err=修改关键字成功！马上跳转到关键字管理页面！&errurl=" + my_b.tihuan("K_Table.aspx", "&", "fzw123") + "");
        }
        else
        {
            my_c.genxin("insert into " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "key (u1,u2,u3,u4,dtime) values('"+str1+"','"+str2+"','"+str3+"','"+str4+"','"+str5+"')");
            Response.Redirect("err.aspx?err=增加关键字成功！马上跳转到关键字管理页面！&errurl=" + my_b.tihuan("K_Table_add.aspx", "&", "fzw123") + "");
        }
    }
    /// <summary>
    /// Keeps only the comma-separated parts that parse as integers and rejoins them with commas.
    /// For example, "3, x,7" gives "3,7".
    /// </summary>
    string safe_id(string ids)
    {
        string result = "";
        foreach (string part in ids.Split(','))
        {
            int n;
            if (int.TryParse(part.Trim(), out n))
            {
                result += (result == "" ? "" : ",") + n.ToString();
            }
        }
        if (result == "")
        {
            // Keeps the list from being empty, so "abc" yields "id=0" or "in(0)".
            result = "0";
        }
        return result;
    }
}
