/*
 * Drives the article model's add, edit, list, search and delete pages through a Browser session.
 * It then checks the saved row, the static page on disk and the picture files. A static
 * constructor extends model 1 with four more field types before any test in the class runs.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

[Collection("site")]
public class ArticleTests
{
    /// <summary>
    /// Add page for class 1 of model 1; edit and delete append type and id.
    /// </summary>
    const string Add = "/admin/articles_add.aspx?classid=1&Model_id=1";
    public ArticleTests(Installed install) { }

    // the seeded article model with a 下拉框, 单选按钮组, 多选按钮组 and 数字 field added
    static ArticleTests()
    {
        // Each field's options are separated by CRLF, built with char(13,10).
        Site.Sql("insert into fzw_Field (Model_id,u1,u2,u5,u6,u8,u9,u10) values (1,'u5','颜色','否','下拉框','红'||char(13,10)||'绿',5,'否'),(1,'u6','大小','否','单选按钮组','大'||char(13,10)||'小',6,'否'),(1,'u7','标签','否','多选按钮组','甲'||char(13,10)||'乙',7,'否'),(1,'u8','价格','否','数字','',8,'否')");
        // Matching columns for the new fields; u8 is numeric.
        Site.Sql("alter table fzw_article add u5 text; alter table fzw_article add u6 text; alter table fzw_article add u7 text; alter table fzw_article add u8 int");
    }

    /// <summary>
    /// Content with one remote picture, given as an absolute URL on the test site, and one local
    /// path.
    /// </summary>
    static string Content(string http, string local) => "<p>正文</p><img src=\"" + Browser.Base + http + "\" /><img src=\"" + local + "\">";

    [Fact]
    public void Article_add_takes_every_field_type_and_writes_its_static_page()
    {
        var b = new Browser().SignIn();
        // remote is small and big is larger than the shrink size, so only big is resized.
        string remote = Site.PutPicture("remote.png", 50, 40), big = Site.PutPicture("big.png", 900, 700);
        b.Get(Add);
        Assert.Matches("<textarea[^>]* name=\"u2\"", b.Html);
        Assert.Contains("name=\"tqtp\"", b.Html);
        Assert.Contains("onfocus=\"setday(this)\"", b.Html);
        Assert.True(DateTime.TryParse(b.Value("u4"), out _));
        Assert.Contains("<option value=\"绿\">绿</option>", b.Html);
        // The tqtp button posts back and fills u3 with the first picture's src before saving.
        b.Submit("u1", "第一篇", "u2", Content(remote, big), "u3", "", "u4", "2026-12-11", "u5", "红", "u6", "大", "tqtp", "提取图片");
        Assert.Equal(Browser.Base + remote, b.Value("u3"));
        // Each checkbox of u7 posts as u7$n. The checked values are stored in posting order,
        // joined by $我是分隔符$.
        b.Submit("u1", "第一篇", "u2", Content(remote, big), "u3", "", "u4", "2026-12-11", "u5", "绿", "u6", "小", "u7$0", "乙", "u7$1", "甲", "u8", "", "Button1", "保存");
        Assert.Equal("增加信息成功！马上跳转到信息列表页面！", b.Message);
        Assert.Equal("articles.aspx?classid=1&Model_id=1", b.Next);
        string[] row = Site.Sql("select id,classid,Filepath,u2,u5,u6,u7 from fzw_article where u1='第一篇'").Split('|');
        Assert.Equal("1", row[1]);
        // Static pages go under /html/news/ plus the current day formatted as yyyyMd, without zero
        // padding.
        Assert.Equal("/html/news/" + DateTime.Now.ToString("yyyyMd") + "/", row[2]);
        Assert.Equal(new[] { "绿", "小", "乙$我是分隔符$甲" }, row[4..]);
        // The remote picture was downloaded under /upfile and its tag rewritten; the copy keeps
        // its 50x40 size.
        string copy = Regex.Match(row[3], "<img src=\"(/upfile/\\d{6}/\\d+\\.png)\" />").Groups[1].Value;
        Assert.Equal((50, 40), Site.PngSize(File.ReadAllBytes(Site.File(copy))));
        Assert.Contains("<img src=\"" + big + "\">", row[3]);
        // big was shrunk in place from 900x700 to 600x466, and its tag was left as it was.
        Assert.Equal((600, 466), Site.PngSize(File.ReadAllBytes(Site.File(big))));
        string page = File.ReadAllText(Site.File(row[2] + row[0] + ".html"));
        Assert.Contains("<title>第一篇</title>", page);
        Assert.Contains(row[3], page);
    }

    [Fact]
    public void Article_edit_shows_and_saves_values_and_delete_removes_page_and_pictures()
    {
        var b = new Browser().SignIn();
        string remote = Site.PutPicture("remote2.png", 30, 30), big = Site.PutPicture("big2.png", 700, 100);
        b.Get(Add);
        b.Submit("u1", "第二篇", "u2", Content(remote, big), "u3", "", "u4", "2026-12-12", "u5", "红", "u6", "大", "u7$0", "乙", "Button1", "保存");
        string id = Site.Sql("select id from fzw_article where u1='第二篇'");
        string edit = Add + "&type=edit&id=" + id;
        b.Get(edit);
        Assert.Equal("第二篇", b.Value("u1"));
        Assert.Contains("<option selected=\"selected\" value=\"红\">", b.Html);
        Assert.Matches("value=\"大\" checked=\"checked\"", b.Html);
        Assert.Matches("name=\"u7\\$0\" checked=\"checked\" value=\"乙\"", b.Html);
        // Keeps the stored img tags, which now point at the local copy, so the copy stays in the
        // content after the edit.
        b.Submit("u1", "第二篇改", "u2", "<p>新内容</p>" + Regex.Match(Site.Sql("select u2 from fzw_article where id=" + id), "<img.*").Value, "u3", "", "u4", "2026-12-13", "u5", "绿", "u6", "小", "u7$1", "甲", "u8", "12", "Button1", "保存");
        Assert.Equal("修改信息成功！马上跳转到信息列表页面！", b.Message);
        string[] row = Site.Sql("select Filepath,u1,u2,u5,u6,u7,u8 from fzw_article where id=" + id).Split('|');
        Assert.Equal(new[] { "第二篇改", "绿", "小", "甲", "12" }, new[] { row[1], row[3], row[4], row[5], row[6] });
        string page = Site.File(row[0] + id + ".html");
        Assert.Contains("<h1>第二篇改</h1>", File.ReadAllText(page));
        string copy = Regex.Match(row[2], "/upfile/\\d{6}/\\d+\\.png").Value;
        Assert.True(File.Exists(Site.File(copy)));
        b.Get(Add + "&type=del&id=" + id);
        Assert.Equal("删除信息成功！马上跳转到信息列表页面！", b.Message);
        Assert.Equal("0", Site.Sql("select count(*) from fzw_article where id=" + id));
        // Deleting removes the static page, the downloaded copy and the local picture named in the
        // content.
        Assert.False(File.Exists(page));
        Assert.False(File.Exists(Site.File(copy)));
        Assert.False(File.Exists(Site.File(big)));
    }

    [Fact]
    public void Model_records_list_listed_fields_search_and_page()
    {
        var b = new Browser().SignIn();
        // Sets u10 to 是 on field u2. A title with '<' lets the test check that the list encodes
        // HTML.
        Site.Sql("update fzw_Field set u10='是' where Model_id=1 and u1='u2'; insert into fzw_article (classid,u1,u2) values (1,'1<2','比较')");
        // Adds 24 more records titled 记录n for paging.
        Site.Sql("with recursive n(i) as (select 1 union all select i+1 from n where i<24) insert into fzw_article (classid,u1,u2,u4) select 1,'记录'||i,'内容'||i,'2026-11-'||i from n");
        b.Get("/admin/auto_table.aspx?Model_id=1");
        Assert.Contains("<div>标题</div>", b.Html);
        Assert.Contains("<div>时间</div>", b.Html);
        Assert.DoesNotContain("<div>内容</div>", b.Html);
        // This list shows 20 rows per page.
        Assert.Equal(20, Regex.Matches(b.Html, "auto_table_add.aspx\\?Model_id=1&type=edit").Count);
        b.Submit("TextBox1", "记录", "Button1", "搜索");
        // Search redirects with u1 percent-encoded as UTF-8.
        Assert.Equal("/admin/auto_table.aspx?Model_id=1&u1=%E8%AE%B0%E5%BD%95", b.Url);
        Assert.Contains("共24条 第1/2页", b.Html);
        Assert.Contains("2026-11-24", b.Html);
        b.Get("/admin/auto_table.aspx?Model_id=1&u1=记录&page=2");
        // 24 matches at 20 per page leave 4 on page 2.
        Assert.Equal(4, Regex.Matches(b.Html, ">记录\\d+<").Count);
        b.Get("/admin/auto_table.aspx?Model_id=1&u1=" + Uri.EscapeDataString("比较"));
        // The '<' in the title is shown encoded.
        Assert.Contains(">1&lt;2<", b.Html);
    }
}
