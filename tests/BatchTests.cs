/*
 * Checks two batch pages of the admin area against rows put straight into the database. The first
 * page fills empty thumbnail paths from each record's first picture across pages. The second
 * gathers download links and name initials for movies.
 */
using System.IO;
using Xunit;

[Collection("site")]
public class BatchTests
{
    public BatchTests(Installed install) { }

    [Fact]
    public void Set_content_fills_thumbnails_of_first_pictures()
    {
        var b = new Browser().SignIn();
        string picture = Site.PutPicture("photo.png", 350, 420);
        // The first row has two pictures and should take the first. The second has none and must
        // keep an empty thumbnail.
        Site.Sql("insert into fzw_pic (u1,Content,PicUrl) values ('图一','<p>a</p><img src=\"" + picture + "\"><img src=\"/x.png\">',''),('图二','<p>没有图片</p>','')");
        // SQLite's recursive CTE adds a hundred more rows, so the work spills onto later pages,
        // each linking to the next.
        Site.Sql("with recursive n(i) as (select 1 union all select i+1 from n where i<100) insert into fzw_pic (u1,Content,PicUrl) select '批量图'||i,'<img src=\"" + picture + "\">','' from n");
        b.Get("/admin/set_content.aspx");
        Assert.Contains("0行成功，总100行", b.Html);
        Assert.Contains("errurl=set_content.aspx?page=2", b.Html);
        b.Get("/admin/set_content.aspx?page=2");
        Assert.Contains("errurl=set_content.aspx?page=3", b.Html);
        b.Get("/admin/set_content.aspx?page=3");
        Assert.DoesNotContain("page=4", b.Html);
        Assert.Equal("0", Site.Sql("select count(*) from fzw_pic where PicUrl='' and Content like '%<img%'"));
        string thumb = Site.Sql("select PicUrl from fzw_pic where u1='图一'");
        Assert.Equal("/upfile/test/photo_s.png", thumb);
        // 175 by 210 is half of the 350 by 420 source, read back from the written file's header.
        Assert.Equal((175, 210), Site.PngSize(File.ReadAllBytes(Site.File(thumb))));
        Assert.Equal("", Site.Sql("select PicUrl from fzw_pic where u1='图二'"));
    }

    [Fact]
    public void Set_movie_collects_rmvb_links_and_pinyin_initials()
    {
        var b = new Browser().SignIn();
        // The repeated a1 link must be kept once. The link outside a WORD-WRAP div must be left
        // out, and the ftp link is kept.
        Site.Sql("insert into fzw_movie (u1,u3) values ('大话西游2','<div style=\"WORD-WRAP: break-word\"><a href=\"http://m/a1.rmvb\">1</a> <a href=\"http://m/a1.rmvb\">1</a></div><a href=\"http://m/no.rmvb\">x</a><div style=\"WORD-WRAP: break-word\"><a href=\"ftp://m/a2.rmvb\">2</a></div>')");
        b.Get("/admin/set_movie.aspx");
        Assert.Contains("行完成", b.Html);
        Assert.Equal("http://m/a1.rmvb{fzw:file}ftp://m/a2.rmvb|DHXY2", Site.Sql("select u4,u5 from fzw_movie where u1='大话西游2'"));
    }
}
