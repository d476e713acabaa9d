/*
 * Exercises the public pages as a visitor would. It covers member sign-up, login and edits,
 * articles posted from a front form, and the search page with keyword and range filters in both
 * static and pseudo-static URL modes. Tests post to the site's handler, mostly from a Browser
 * given a Referer page. They check the outcome through err.aspx's message and through the
 * database.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[Collection("site")]
public class FrontTests
{
    public FrontTests(Installed install) { }

    // the member model with a field whose name ends in y
    static FrontTests()
    {
        // Runs once for the class. It adds a text-box field record named city to model 2 and the
        // matching column, so registration can post a city value and the query can read it back.
        Site.Sql("insert into fzw_Field (Model_id,u1,u2,u5,u6,u8,u9,u10) values (2,'city','城市','否','文本框','',4,'否'); alter table fzw_user add city text");
    }

    [Fact]
    public void Members_register_log_in_and_change_details_and_password()
    {
        var b = new Browser("/member.html");
        b.Post("/execution/aspx.aspx?type=add&t=user", "u1", "会员甲", "u2", "pw1", "u3", "a@b.c", "city", "北京");
        Assert.Equal("增加信息成功！马上跳转到一级页面！", b.Message);
        // Passwords are stored as MD5 hex, which Site.Md5 gives in upper case. Sql joins the
        // selected columns with '|'.
        Assert.Equal("会员甲|" + Site.Md5("pw1") + "|a@b.c|北京", Site.Sql("select u1,u2,u3,city from fzw_user where u1='会员甲'"));
        b.Post("/execution/aspx.aspx?type=login&t=user", "u1", "会员甲", "u2", "bad");
        Assert.Equal("会员名或者密码错误，请确认后在次登陆", b.Message);
        // A failed login must set no user_id cookie.
        Assert.DoesNotContain(b.Cookies.GetAllCookies(), c => c.Name == "user_id");
        b.Post("/execution/aspx.aspx?type=login&t=user", "u1", "会员甲", "u2", "pw1");
        Assert.Equal("登陆成功，正在跳转会员主页!", b.Message);
        Assert.Equal("http:/127.0.0.1:8080/member.html", b.Next);
        b.Post("/execution/aspx.aspx?type=user_edit&t=user", "u3", "new@b.c");
        Assert.Equal("new@b.c", Site.Sql("select u3 from fzw_user where u1='会员甲'"));
        b.Post("/execution/aspx.aspx?type=user_pwd&t=user", "OldPassword", "wrong", "u2", "pw2");
        Assert.Equal("原密码错误，请确认后再修改！", b.Message);
        // The refused change must leave the first password's hash in place.
        Assert.Equal(Site.Md5("pw1"), Site.Sql("select u2 from fzw_user where u1='会员甲'"));
        b.Post("/execution/aspx.aspx?type=user_pwd&t=user", "OldPassword", "pw1", "u2", "pw2");
        Assert.Equal(Site.Md5("pw2"), Site.Sql("select u2 from fzw_user where u1='会员甲'"));
    }

    [Fact]
    public void Front_form_adds_and_edits_an_article()
    {
        var b = new Browser("/post.html");
        b.Post("/execution/aspx.aspx?type=add&t=article&classid=1", "u1", "投稿文章", "u2", "投稿内容", "u4", "2026-12-11", "classid", "1");
        Assert.Equal("增加信息成功！马上跳转到一级页面！", b.Message);
        string[] row = Site.Sql("select id,classid,Filepath,u2 from fzw_article where u1='投稿文章'").Split('|');
        // The yyyyMd pattern gives month and day without zero padding, matching the folder the
        // site writes. row[1..] skips the id, which the next post uses to edit the row.
        Assert.Equal(new[] { "1", "/html/news/" + DateTime.Now.ToString("yyyyMd") + "/", "投稿内容" }, row[1..]);
        b.Post("/execution/aspx.aspx?type=edit&t=article&id=" + row[0], "u2", "改过的内容");
        Assert.Equal("修改信息成功！马上跳转到一级页面！", b.Message);
        Assert.Equal("投稿文章|改过的内容", Site.Sql("select u1,u2 from fzw_article where id=" + row[0]));
    }

    /// <summary>
    /// Collects the link texts of the result list and sorts them, so results compare regardless of
    /// the order the site lists them in.
    /// </summary>
    static string[] Found(string html) => Regex.Matches(html, "<li><a href=\"[^\"]*\">([^<]*)</a></li>").Select(m => m.Groups[1].Value).OrderBy(s => s).ToArray();

    [Fact]
    public void Search_shows_records_matching_keyword_and_range_in_both_modes()
    {
        // Prices 70, 90 and 150 let a 60-80 range pick only the 70 row. The title starting with
        // BETWEEN checks that such a keyword is matched as plain text.
        Site.Sql("alter table fzw_article add price int; insert into fzw_article (classid,Filepath,u1,price) values (1,'/html/news/','BETWEEN 朋友',0),(1,'/html/news/','搜索苹果',70),(1,'/html/news/','搜索香蕉',90),(1,'/html/news/','搜索苹果派',150)");
        var b = new Browser();
        b.Get("/search.aspx?t=article&u1=" + Uri.EscapeDataString("搜索苹果"));
        Assert.Equal(new[] { "搜索苹果", "搜索苹果派" }, Found(b.Html));
        string id = Site.Sql("select id from fzw_article where u1='搜索苹果'");
        Assert.Contains("<a href=\"/html/news/" + id + ".html\">", b.Html);
        b.Get("/search.aspx?t=article&u1=" + Uri.EscapeDataString("搜索") + "&price=" + Uri.EscapeDataString("60-80"));
        Assert.Equal(new[] { "搜索苹果" }, Found(b.Html));
        b.Get("/search.aspx?t=article&u1=" + Uri.EscapeDataString("BETWEEN 朋友"));
        Assert.Equal(new[] { "BETWEEN 朋友" }, Found(b.Html));
        string config = Site.File("/upfile/data/web_config.xml"), text = File.ReadAllText(config);
        try
        {
            // Switching the config's mode text makes the search read its query from the
            // dash-separated path form. The finally block restores the file so later tests see
            // static mode again.
            File.WriteAllText(config, text.Replace("静态网站", "伪静态"));
            b.Get("/search.aspx?t-article-u1-" + Uri.EscapeDataString("搜索香"));
            Assert.Equal(new[] { "搜索香蕉" }, Found(b.Html));
        }
        finally
        {
            File.WriteAllText(config, text);
        }
    }
}
