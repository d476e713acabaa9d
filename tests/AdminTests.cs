/*
 * Exercises the admin pages end to end through a Browser session: sign-in and redirects, keyword
 * and link editing, comment moderation and file upload. Each test signs in itself. Results are
 * checked both in the returned pages and in the database through Site.Sql, which returns the
 * selected columns joined by '|'.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Shares the site collection with ArticleTests, so xUnit runs them one at a time against the same
/// installed site.
/// </summary>
[Collection("site")]
public class AdminTests
{
    /// <summary>
    /// Taking Installed makes xUnit create the collection fixture before any test here runs; the
    /// instance itself is not used.
    /// </summary>
    public AdminTests(Installed install) { }

    [Fact]
    public void Admin_pages_need_sign_in_and_return_after_it()
    {
        var b = new Browser();
        b.Get("/admin/K_Table.aspx?kw=x");
        // yanz redirects with the original address URL-encoded in lowercase hex, as
        // Server.UrlEncode writes it.
        Assert.Equal("/admin/login.aspx?url=%2fadmin%2fK_Table.aspx%3fkw%3dx", b.Url);
        b.Submit("TextBox1", "admin", "TextBox2", "wrong", "Button1", "登录");
        Assert.Equal("用户名或者密码错误！", b.Message);
        // A failed login sets no admin cookie, so other admin pages still redirect.
        Assert.DoesNotContain(b.Cookies.GetAllCookies(), c => c.Name == "admin_id");
        b.Get("/admin/Link_Table.aspx");
        Assert.StartsWith("/admin/login.aspx", b.Url);
        b.Get("/admin/login.aspx?url=%2fadmin%2fK_Table.aspx%3fkw%3dx");
        b.Submit("TextBox1", "admin", "TextBox2", Site.Password, "Button1", "登录");
        Assert.Equal("登录成功，正在跳转！", b.Message);
        // The success page's link leads back to the address first asked for, query included.
        Assert.Equal("/admin/K_Table.aspx?kw=x", b.Next);
        b.Get(b.Next);
        Assert.Equal("/admin/K_Table.aspx?kw=x", b.Url);
    }

    [Fact]
    public void Keywords_add_list_search_edit_delete_and_page()
    {
        var b = new Browser().SignIn();
        b.Get("/admin/K_Table_add.aspx");
        // Either attribute order is accepted, because the default 启用 item may render checked
        // before or after value.
        Assert.Matches("value=\"启用\" checked=\"checked\"|checked=\"checked\" value=\"启用\"", b.Html);
        Assert.Contains("value=\"禁用\"", b.Html);
        b.Submit("TextBox1", "关键字甲", "RadioButtonList1", "禁用", "TextBox2", "http://a/", "TextBox3", "说明", "TextBox4", "2026-12-01", "Button1", "保存");
        Assert.Equal("增加关键字成功！马上跳转到关键字管理页面！", b.Message);
        string id = Site.Sql("select id from fzw_key where u1='关键字甲'");
        Assert.Equal("禁用|http://a/|说明|2026-12-01", Site.Sql("select u2,u3,u4,dtime from fzw_key where id=" + id));
        Site.Sql("insert into fzw_key (u1,u2) values ('别的词','启用')");
        b.Get("/admin/K_Table.aspx");
        // Searching reloads the list with the term in kw, and the other keyword must drop out.
        b.Submit("TextBox1", "关键字", "Button1", "搜索");
        Assert.Contains("K_Table.aspx?kw=", b.Url);
        Assert.Contains("关键字甲", b.Html);
        Assert.DoesNotContain("别的词", b.Html);
        b.Get("/admin/K_Table_add.aspx?type=edit&id=" + id);
        Assert.Equal("关键字甲", b.Value("TextBox1"));
        b.Submit("TextBox1", "关键字乙", "RadioButtonList1", "启用", "TextBox2", "", "TextBox3", "", "TextBox4", "2026-12-02", "Button1", "保存");
        Assert.Equal("关键字乙|启用", Site.Sql("select u1,u2 from fzw_key where id=" + id));
        // Adds 45 rows with a recursive query so the list runs past one page.
        Site.Sql("with recursive n(i) as (select 1 union all select i+1 from n where i<45) insert into fzw_key (u1) select '批量'||i from n");
        int total = int.Parse(Site.Sql("select count(*) from fzw_key"));
        b.Get("/admin/K_Table.aspx");
        // 40 rows per page, counted by their delete links. The total must fall between 41 and 80
        // for the 1/2 assertion.
        Assert.Equal(40, Regex.Matches(b.Html, "K_Table_add.aspx\\?type=del").Count);
        Assert.Contains("共" + total + "条 第1/2页", b.Html);
        b.Get("/admin/K_Table.aspx?kw=&page=2");
        // Page 2 holds the remaining total - 40 rows.
        Assert.Equal(total - 40, Regex.Matches(b.Html, "K_Table_add.aspx\\?type=del").Count);
        b.Get("/admin/K_Table_add.aspx?type=del&id=" + id);
        Assert.Equal("删除关键字成功，正在跳转关键字管理页面！", b.Message);
        Assert.Equal("0", Site.Sql("select count(*) from fzw_key where id=" + id));
    }

    [Fact]
    public void Links_add_edit_search_and_delete_with_logo()
    {
        var b = new Browser().SignIn();
        string logo = Site.PutPicture("logo.png", 88, 31);
        string count = Site.Sql("select count(*) from fzw_link");
        b.Get("/admin/link-table-add.aspx");
        // The order field TextBox5 defaults to the current number of links.
        Assert.Equal(count, b.Value("TextBox5"));
        b.Submit("TextBox1", "友情站点", "TextBox2", "http://f/", "TextBox3", logo, "TextBox4", "好站", "CheckBox1", "on", "TextBox5", count, "Button1", "保存");
        Assert.Equal("增加友情链接成功！马上跳转到友情链接管理页面！", b.Message);
        string id = Site.Sql("select id from fzw_link where u1='友情站点'");
        // A checked CheckBox1 stores 首页 in u5, and TextBox5 goes to u6.
        Assert.Equal("首页|" + count, Site.Sql("select u5,u6 from fzw_link where id=" + id));
        b.Get("/admin/link-table-add.aspx?type=edit&id=" + id);
        Assert.Matches("<input id=\"CheckBox1\" type=\"checkbox\" name=\"CheckBox1\" checked=\"checked\"", b.Html);
        b.Submit("TextBox1", "友情站点二", "TextBox2", "http://f/", "TextBox3", logo, "TextBox4", "好站", "TextBox5", "7", "Button1", "保存");
        // Leaving CheckBox1 out of the edit submission clears u5.
        Assert.Equal("友情站点二||7", Site.Sql("select u1,u5,u6 from fzw_link where id=" + id));
        Site.Sql("insert into fzw_link (u1,u6) values ('其它站',0)");
        b.Get("/admin/Link_Table.aspx");
        b.Submit("TextBox1", "站点二", "Button1", "搜索");
        Assert.Contains("友情站点二", b.Html);
        Assert.DoesNotContain("其它站", b.Html);
        b.Get("/admin/link-table-add.aspx?type=del&id=" + id);
        Assert.Equal("删除友情链接成功，正在跳转友情链接管理页面！", b.Message);
        Assert.Equal("0", Site.Sql("select count(*) from fzw_link where id=" + id));
        // Deleting a link also removes its logo file.
        Assert.False(File.Exists(Site.File(logo)));
    }

    [Fact]
    public void Comments_list_search_reply_approve_and_delete()
    {
        var b = new Browser().SignIn();
        // Three unapproved comments; the one with an empty u2 is expected not to be listed.
        Site.Sql("insert into fzw_Comment (u1,u2,u3,u4,u5,dtime) values ('5','张三','评论甲的内容','未审','项目','2026-12-01'),('6','李四','评论乙的内容','未审','文章','2026-12-02'),('7','','无名评论','未审','文章','2026-12-03')");
        string a = Site.Sql("select id from fzw_Comment where u2='张三'"), c = Site.Sql("select id from fzw_Comment where u2='李四'");
        b.Get("/admin/Comments_Table.aspx");
        Assert.Contains("评论甲的内容", b.Html);
        // A comment whose u5 is 项目 links to /Finances.aspx with u1 as the id.
        Assert.Contains("/Finances.aspx?id=5", b.Html);
        Assert.DoesNotContain("无名评论", b.Html);
        b.Submit("TextBox1", "乙的", "Button1", "搜索");
        Assert.Contains("评论乙的内容", b.Html);
        Assert.DoesNotContain("评论甲的内容", b.Html);
        b.Get("/admin/Comments_Table_add.aspx?type=edit&id=" + a);
        Assert.Equal("张三", b.Value("TextBox2"));
        // The reply time field comes pre-filled.
        Assert.NotEqual("", b.Value("TextBox5"));
        b.Submit("TextBox1", "评论甲的内容", "TextBox2", "张三", "TextBox3", "2026-12-01", "TextBox4", "谢谢支持", "TextBox5", "2026-12-05", "Button1", "保存");
        Assert.Equal("回复评论成功，正在跳转评论管理页面！", b.Message);
        Assert.Equal("谢谢支持|2026-12-05", Site.Sql("select u9,admin_time from fzw_Comment where id=" + a));
        // Comma-separated ids approve several comments at once.
        b.Get("/admin/Comments_Table_add.aspx?type=sh&id=" + a + "," + c);
        Assert.Equal("通过,通过", Site.Sql("select group_concat(u4) from fzw_Comment where id in (" + a + "," + c + ")"));
        b.Get("/admin/Comments_Table_add.aspx?type=del&id=" + c);
        Assert.Equal("删除评论成功，正在跳转评论管理页面！", b.Message);
        Assert.Equal("0", Site.Sql("select count(*) from fzw_Comment where id=" + c));
    }

    [Fact]
    public void Upload_saves_allowed_kinds_and_refuses_others()
    {
        var b = new Browser().SignIn();
        const string page = "/admin/shangchuan.aspx?editname=TextBox3&Extension=图片";
        b.Get(page);
        // The Extension parameter picks which kinds are shown and allowed.
        Assert.Contains("图片：.jpg|.gif|.png", b.Html);
        Assert.Contains("enctype=\"multipart/form-data\"", b.Html);
        byte[] picture = Site.Png(20, 10);
        b.SubmitFile("FileUpload1", "logo.png", picture, "Button1", "上传");
        // On success, a script writes the saved path into the opener's TextBox3; the path must
        // follow new_file's /upfile/yyyyMM/digits naming.
        string path = Regex.Match(b.Html, "document.all\\('TextBox3'\\).value='(/upfile/\\d{6}/\\d+\\.png)'").Groups[1].Value;
        Assert.NotEqual("", path);
        Assert.Equal(picture, File.ReadAllBytes(Site.File(path)));
        b.Get(page);
        // A two-byte file named .exe is refused by its extension alone.
        b.SubmitFile("FileUpload1", "tool.exe", new byte[] { 77, 90 }, "Button1", "上传");
        Assert.Contains("文件类型不正确", b.Html);
        b.Get(page);
        // An empty file name counts as no file.
        b.SubmitFile("FileUpload1", "", new byte[0], "Button1", "上传");
        Assert.Contains("文件太大或者不存在", b.Html);
    }
}
