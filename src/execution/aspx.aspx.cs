/*
 * Turns a posted form into an SQL insert, update or login query for a user-defined content model,
 * then redirects to /err.aspx with a message and a return URL. Page_Load passes the "type" query
 * parameter to set_user_sql, which finds the model row for table Prefix + "t". It then selects
 * that model's Field rows whose u1 matches a non-empty posted key, using the filter built by
 * user_sql. Each field's u6 type decides how get_kj turns its posted value into a quoted SQL
 * literal; cookie_get_kj gives the unquoted values that login stores. The user_edit and user_pwd
 * branches find their row through the "user_id" cookie that login sets.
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
using System.Security.Cryptography;

public partial class Execution : System.Web.UI.Page
{
    /// <summary>
    /// Runs the branch whose name equals type ("add", "edit", "user_edit", "user_pwd" or "login");
    /// any other value matches no branch and nothing happens. Every branch ends in
    /// Response.Redirect, which by default ends the response, so code after a redirect does not
    /// run.
    /// </summary>
    public void set_user_sql(string type)
    {
        if (type == "add")
        {
            string table_name = System.Configuration.ConfigurationManager.AppSettings["Prefix"].ToString() + Request.QueryString["t"].ToString();//数据表名
            // Rows[0] is read without a count check, so a "t" value with no matching Model row
            // throws here.
            DataTable my_model = my_c.GetTable("select * from " + System.Configuration.ConfigurationManager.AppSettings["Prefix"].ToString() + "Model where u1='" + table_name.Replace("'", "''") + "'");//查找自定义模型表名为当前模型的记录集
            string model_id = my_model.Rows[0]["id"].ToString();//获得模型的ID
            // The OR filter from user_sql limits the field rows to those actually posted; the
            // column list and the value list below both walk these same rows in the same order, so
            // the columns and values stay paired.
            DataTable my_field = my_c.GetTable("select * from " + System.Configuration.ConfigurationManager.AppSettings["Prefix"].ToString() + "Field where Model_id=" + model_id + " and (" + this.user_sql(Request.Form.ToString()) + ")");//取得查询字段序列

            string query_sql = "insert into " + table_name + " ";
            query_sql += "(";
            for (int i = 0; i < my_field.Rows.Count; i++)
            {
                if (i == 0)
                {
                    query_sql += my_field.Rows[i]["u1"].ToString();
                }
                else
                {
                    query_sql = query_sql + "," + my_field.Rows[i]["u1"].ToString();
                }
            }
            // Only a model whose u3 is "文章模型" gets the two extra columns Filepath and classid, and
            // the values loop below adds the matching two values.
            if (my_model.Rows[0]["u3"].ToString() == "文章模型")
            {

                query_sql += ",Filepath,classid) values (";
            }
            else
            {
                query_sql += ") values (";
            }//取得字段数据 拼接字段
            for (int i = 0; i < my_field.Rows.Count; i++)
            {
                if (i == 0)
                {
                    query_sql += this.get_kj(my_field.Rows[i]["u6"].ToString(), my_field.Rows[i]["u1"].ToString());
                }
                else
                {
                    query_sql = query_sql + "," + this.get_kj(my_field.Rows[i]["u6"].ToString(), my_field.Rows[i]["u1"].ToString());
                }
            }
            if (my_model.Rows[0]["u3"].ToString() == "文章模型")
            {
                DateTime today = DateTime.Now;
                // The path is the u7 column of the sort row for classid, followed by the year,
                // month and day and then "/". Month and day are not zero-padded, so month 3 and
                // day 5 add "35" after the year.
                string filename = my_b.get_value("u7", System.Configuration.ConfigurationManager.AppSettings["Prefix"].ToString() + "sort", "where id=" + Convert.ToInt32(Request["classid"].ToString()) + "") + today.Year.ToString() + today.Month.ToString() + today.Day.ToString() + "/";
                // Convert.ToInt32 throws on a missing or non-numeric classid before anything is
                // passed to genxin.
                query_sql += ",'" + filename + "'," + Convert.ToInt32(Request["classid"].ToString()) + ")";
            }
            else
            {
                query_sql += ")";
            }
            my_c.genxin(query_sql);//提交数据
            string tip_string = "增加信息成功！马上跳转到一级页面！";
            // An absent tip_string parameter makes ToString throw on null; the empty catch keeps
            // the default message.
            try
            {
                tip_string = my_b.c_string(Request.QueryString["tip_string"].ToString());
            }
            catch { }
            // UrlReferrer is read outside any try, so a request without a Referer header throws
            // here; a "tipurl" parameter, when present, replaces it.
            string errurl = Request.UrlReferrer.ToString();
            try
            {
                errurl = my_b.c_string(Request.QueryString["tipurl"].ToString());
            }

            catch
            { }
            // The return URL goes through my_b.tihuan with "&" and "fzw123" before it is placed in
            // the errurl parameter.
            Response.Redirect("/err.aspx?err=" + tip_string + "&errurl=" + my_b.tihuan(errurl, "&", "fzw123")); //提示页面 错误页面 site

        }
        if (type == "edit")
        {
            string table_name = System.Configuration.ConfigurationManager.AppSettings["Prefix"].ToString() + Request.QueryString["t"].ToString();//数据表名
            string model_id = my_c.GetTable("select * from " + System.Configuration.ConfigurationManager.AppSettings["Prefix"].ToString() + "Model where u1='" + table_name.Replace("'", "''") + "'").Rows[0]["id"].ToString();//查找自定义模型表名为当前模型的记录集 获得模型的ID
            DataTable my_field = my_c.GetTable("select * from " + System.Configuration.ConfigurationManager.AppSettings["Prefix"].ToString() + "Field where Model_id=" + model_id + " and (" + this.user_sql(Request.Form.ToString()) + ")");//取得查询字段序列
            // The SET list repeats the column=value pairing of the insert branch, so only fields
            // posted with a non-empty value are changed.
            string query_sql = "update " + table_name + " set ";
            for (int i = 0; i < my_field.Rows.Count; i++)
            {
                if (i == 0)
                {
                    query_sql += my_field.Rows[i]["u1"].ToString() + "=" + this.get_kj(my_field.Rows[i]["u6"].ToString(), my_field.Rows[i]["u1"].ToString()) + "";
                }
                else
                {
                    query_sql += "," + my_field.Rows[i]["u1"].ToString() + "=" + this.get_kj(my_field.Rows[i]["u6"].ToString(), my_field.Rows[i]["u1"].ToString()) + "";
                }
            }
            // The row is chosen by the numeric "id" query parameter; a non-numeric id throws in
            // Convert.ToInt32.
            query_sql += " where id=" + Convert.ToInt32(Request.QueryString["id"].ToString());
            my_c.genxin(query_sql);//提交数据;
            string tip_string = "修改信息成功！马上跳转到一级页面！";
            try
            {
                tip_string = my_b.c_string(Request.QueryString["tip_string"].ToString());
            }
            catch
            { }
            string errurl = Request.UrlReferrer.ToString();
            try
            {
                errurl = my_b.c_string(Request.QueryString["tipurl"].ToString());
            }

            catch
            { }
            Response.Redirect("/err.aspx?err=" + tip_string + "&errurl=" + my_b.tihuan(errurl, "&", "fzw123")); //提示页面 错误页面 //提示页面 错误页面 site
        }
        if (type == "user_edit")//修改会员信息
        {
            string table_name = System.Configuration.ConfigurationManager.AppSettings["Prefix"].ToString() + Request.QueryString["t"].ToString();//数据表名
            string model_id = my_c.GetTable("select * from " + System.Configuration.ConfigurationManager.AppSettings["Prefix"].ToString() + "Model where u1='" + table_name.Replace("'", "''") + "'").Rows[0]["id"].ToString();//查找自定义模型表名为当前模型的记录集 获得模型的ID
            DataTable my_field = my_c.GetTable("select * from " + System.Configuration.ConfigurationManager.AppSettings["Prefix"].ToString() + "Field where Model_id=" + model_id + " and (" + this.user_sql(Request.Form.ToString()) + ")");//取得查询字段序列
            // Builds the same SET list as the edit branch, but the target row comes from the
            // cookie, not a query parameter.
            string query_sql = "update " + table_name + " set ";
            for (int i = 0; i < my_field.Rows.Count; i++)
            {
                if (i == 0)
                {
                    query_sql += my_field.Rows[i]["u1"].ToString() + "=" + this.get_kj(my_field.Rows[i]["u6"].ToString(), my_field.Rows[i]["u1"].ToString()) + "";
                }
                else
                {
                    query_sql += "," + my_field.Rows[i]["u1"].ToString() + "=" + this.get_kj(my_field.Rows[i]["u6"].ToString(), my_field.Rows[i]["u1"].ToString()) + "";
                }
            }
            // The row is the one whose u1 equals the "user_id" cookie, with single quotes doubled.
            query_sql += " where u1='" + my_b.k_cookie("user_id").Replace("'", "''") + "'";
            my_c.genxin(query_sql);//提交数据;
            string tip_string = "修改信息成功！马上跳转到一级页面！";
            try
            {
                tip_string = my_b.c_string(Request.QueryString["tip_string"].ToString());
            }
            catch
            { }
            string errurl = Request.UrlReferrer.ToString();
            try
            {
                errurl = my_b.c_string(Request.QueryString["tipurl"].ToString());
            }

            catch
            { }
            Response.Redirect("/err.aspx?err=" + tip_string + "&errurl=" + my_b.tihuan(errurl, "&", "fzw123")); //提示页面 错误页面 //提示页面 错误页面 site

        }

        if (type == "user_pwd")//修改会员信息
        {
            string table_name = System.Configuration.ConfigurationManager.AppSettings["Prefix"].ToString() + Request.QueryString["t"].ToString();//数据表名
            string model_id = my_c.GetTable("select * from " + System.Configuration.ConfigurationManager.AppSettings["Prefix"].ToString() + "Model where u1='" + table_name.Replace("'", "''") + "'").Rows[0]["id"].ToString();//查找自定义模型表名为当前模型的记录集 获得模型的ID
            DataTable my_field = my_c.GetTable("select * from " + System.Configuration.ConfigurationManager.AppSettings["Prefix"].ToString() + "Field where Model_id=" + model_id + " and (" + this.user_sql(Request.Form.ToString()) + ")");//取得查询字段序列
            string query_sql = "update " + table_name + " set ";
            for (int i = 0; i < my_field.Rows.Count; i++)
            {
                if (i == 0)
                {
                    query_sql += my_field.Rows[i]["u1"].ToString() + "=" + this.get_kj(my_field.Rows[i]["u6"].ToString(), my_field.Rows[i]["u1"].ToString()) + "";
                }
                else
                {
                    query_sql += "," + my_field.Rows[i]["u1"].ToString() + "=" + this.get_kj(my_field.Rows[i]["u6"].ToString(), my_field.Rows[i]["u1"].ToString()) + "";
                }
            }
            // The same WHERE clause serves as the old-password check and as the filter of the
            // update, so the update can only hit the row whose u2 matches the MD5 of OldPassword.
            string where_sql = " where u1='" + my_b.k_cookie("user_id").Replace("'", "''") + "' and u2='" + my_b.md5(my_b.c_string(Request["OldPassword"].ToString())) + "'";
            // A count of zero means the old password did not match; the redirect ends the
            // response, so the update below is skipped.
            if (my_b.get_count(table_name, where_sql) == 0)
            {
                Response.Redirect("/err.aspx?err=原密码错误，请确认后再修改！&errurl=" + my_b.tihuan(Request.UrlReferrer.ToString(), "&", "fzw123") + ""); //提示页面 错误页面
            }
            query_sql += where_sql;
            my_c.genxin(query_sql);//提交数据;
            string tip_string = "修改信息成功！马上跳转到一级页面！";
            try
            {
                tip_string = my_b.c_string(Request.QueryString["tip_string"].ToString());
            }
            catch
            { }
            string errurl = Request.UrlReferrer.ToString();
            try
            {
                errurl = my_b.c_string(Request.QueryString["tipurl"].ToString());
            }

            catch
            { }
            Response.Redirect("/err.aspx?err=" + tip_string + "&errurl=" + my_b.tihuan(errurl, "&", "fzw123")); //提示页面 错误页面 //提示页面 错误页面 site

        }

        if (type == "login")//登录处理
        {
            string table_name = System.Configuration.ConfigurationManager.AppSettings["Prefix"].ToString() + Request.QueryString["t"].ToString();//数据表名
            string model_id = my_c.GetTable("select * from " + System.Configuration.ConfigurationManager.AppSettings["Prefix"].ToString() + "Model where u1='" + table_name.Replace("'", "''") + "'").Rows[0]["id"].ToString();//查找自定义模型表名为当前模型的记录集 获得模型的ID
            DataTable my_field = my_c.GetTable("select * from " + System.Configuration.ConfigurationManager.AppSettings["Prefix"].ToString() + "Field where Model_id=" + model_id + " and (" + this.user_sql(Request.Form.ToString()) + ")");//取得查询字段序列
            string cookie_1 = "";
            string cookie_2 = "";
            // Login is a SELECT whose conditions are the posted fields joined with "and", each
            // compared to its get_kj literal.
            string query_sql = "select * from " + table_name + " where ";
            for (int i = 0; i < my_field.Rows.Count; i++)
            {
                if (i == 0)
                {
                    // The first field row fills cookie_1 and each later row overwrites cookie_2,
                    // so with three posted fields cookie_2 ends with the third field's value.
                    cookie_1 = this.cookie_get_kj(my_field.Rows[i]["u6"].ToString(), my_field.Rows[i]["u1"].ToString());
                    query_sql += my_field.Rows[i]["u1"].ToString() + "=" + this.get_kj(my_field.Rows[i]["u6"].ToString(), my_field.Rows[i]["u1"].ToString()) + "";
                }
                else
                {
                    cookie_2 = this.cookie_get_kj(my_field.Rows[i]["u6"].ToString(), my_field.Rows[i]["u1"].ToString());
                    query_sql += " and " + my_field.Rows[i]["u1"].ToString() + "=" + this.get_kj(my_field.Rows[i]["u6"].ToString(), my_field.Rows[i]["u1"].ToString()) + "";
                }
            }
            DataTable user_dt = my_c.GetTable(query_sql);//提交数据;
            string tip_string = "登陆成功，正在跳转会员主页!";
            try
            {
                tip_string = my_b.c_string(Request.QueryString["tip_string"].ToString());
            }
            catch
            { }
            string errurl = Request.UrlReferrer.ToString();
            try
            {
                errurl = my_b.c_string(Request.QueryString["tipurl"].ToString());
            }

            catch
            { }

            // Any matching row counts as a login; only then are the "user_id" and "user_pwd"
            // cookies written, the second holding the MD5 value for a 密码框 field.
            if (user_dt.Rows.Count > 0)
            {
                my_b.c_cookie(cookie_1, "user_id");
                my_b.c_cookie(cookie_2, "user_pwd");
                Response.Redirect("/err.aspx?err=" + tip_string + "&errurl=" + my_b.tihuan(errurl, "&", "fzw123")); //提示页面 错误页面 //提示页面 错误页面 site

            }
            else
            {
                Response.Redirect("/err.aspx?err=会员名或者密码错误，请确认后在次登陆&errurl=" + my_b.tihuan(Request.UrlReferrer.ToString(), "&", "fzw123") + ""); //提示页面 错误页面

            }
        }
    }
    /// <summary>
    /// Builds an OR list of u1 comparisons from an URL-encoded form body. For
    /// "title=abc&amp;x=5&amp;content=&amp;submit.x=3" the result is "u1='title'": "x=5" and
    /// "submit.x=3" match the x/y pattern and are skipped, and "content" has an empty value. An
    /// empty string comes back when no pair qualifies.
    /// </summary>
    public string user_sql(string query_string)//分析queryString
    {
        string sql_string = "";
        string[] query = query_string.Split('&');
        for (int i = 0; i < query.Length; i++)
        {
            //排除不需要的sql语句 排除的图片x=axxx&y=axxx 和非数据库字段
            if (!System.Text.RegularExpressions.Regex.IsMatch(query[i].ToString(), "^([^=]*\\.)?[xy]="))
            {
                // Index 1 is read without a length check, so a pair with no "=" throws.
                string[] name_value = query[i].ToString().Split('=');//分析等号和等号之前的值为字段名
                // Only the value is URL-decoded for the empty test; the name is used still
                // encoded, with single quotes doubled.
                if (HttpUtility.UrlDecode(name_value[1]) != "")
                {
                    if (sql_string == "")
                    {
                        sql_string = "u1='" + name_value[0].Replace("'", "''") + "'";
                    }
                    else
                    {
                        sql_string = sql_string + " or u1='" + name_value[0].Replace("'", "''") + "'";
                    }
                }
            }
        }
        return sql_string;//返回查询sql
    }
    /// <summary>
    /// Returns a single-quoted SQL literal for form field id. The text-like types and 数字 return
    /// my_b.c_string of the value. 密码框 returns my_b.md5 of that result, so stored and compared
    /// passwords are hashes. Any other type returns the raw value with single quotes doubled.
    /// </summary>
    public string get_kj(string type, string id)
    {
        if (type == "文本框" | type == "文件框" | type == "缩略图" | type == "文本域" | type == "时间框" | type == "编辑器")
        {
            return "'" + my_b.c_string(Request.Form[id].ToString()) + "'";
        }
        if (type == "数字")
        {
            return "'" + my_b.c_string(Request.Form[id].ToString()) + "'";
        }
        if (type == "密码框")
        {
            return "'" + my_b.md5(my_b.c_string(Request.Form[id].ToString())) + "'";
        }
        return "'" + Request.Form[id].ToString().Replace("'", "''") + "'";
    }

    /// <summary>
    /// Returns the same value as get_kj but without the surrounding quotes, so the cookie holds
    /// what the login query compared: the hash for 密码框, else my_b.c_string of the value.
    /// </summary>
    public string cookie_get_kj(string type, string id)
    {
        if (type == "密码框")
        {
            return "" + my_b.md5(my_b.c_string(Request.Form[id].ToString())) + "";
        }
        return "" + my_b.c_string(Request.Form[id].ToString()) + "";
    }
    /// <summary>
    /// Each page instance creates its own my_conn and my_basic; set_user_sql uses my_c for GetTable
    /// and genxin and my_b for the other helpers.
    /// </summary>
    my_conn my_c = new my_conn();
    my_basic my_b = new my_basic();
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs only on a first request; on a postback no branch runs.
        if (!this.Page.IsPostBack)
        {
            // A missing "type" parameter makes ToString throw on null.
            string type = Request.QueryString["type"].ToString();
            this.set_user_sql(type);
        }

    }
}
