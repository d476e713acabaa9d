/*
 * Checks what the shared install fixture recorded while walking the three install pages, then what
 * that install left in web.config and the database. The last test posts the saved step 2 and step
 * 3 pages again. It expects both to be refused, with the site name unchanged and no admin added.
 */
using System.IO;
using Xunit;

[Collection("site")]
public class InstallTests
{
    readonly Installed install;
    public InstallTests(Installed install) { this.install = install; }

    [Fact]
    public void Install_agreement_database_and_admin_end_at_completion()
    {
        // The agreement checkbox must gate the next button: it is disabled on first load and
        // enabled after ticking.
        Assert.True(install.DisabledAtFirst);
        Assert.True(install.EnabledAfterTick);
        Assert.Equal("/install/setup2.aspx", install.Step2Url);
        Assert.Equal("/install/setup3.aspx", install.Step3Url);
        Assert.StartsWith("系统安装完成", install.Message);
        string config = File.ReadAllText(Site.File("web.config"));
        Assert.Contains("<add key=\"install\" value=\"1\" />", config);
        Assert.Contains("server='127.0.0.1'; database='fzw';uid=sa;pwd=sa", config);
        Assert.Equal("启用,禁用", Site.Sql("select group_concat(u1) from fzw_Parameter where classid=47"));
        Assert.Equal("新闻|article.html|/html/news/|200*150|600*600", Site.Sql("select u1,u6,u7,u8,u10 from fzw_sort where id=1"));
        Assert.Equal("1|fzw_article|文章模型\n2|fzw_user|会员模型", Site.Sql("select id,u1,u3 from fzw_Model order by id"));
        // Lists only the fields of model 1 with id under 5, ordered by u9.
        Assert.Equal("u1 文本框,u2 编辑器,u3 缩略图,u4 时间框", Site.Sql("select group_concat(u1||' '||u6) from (select * from fzw_Field where Model_id=1 and id<5 order by u9)"));
        Assert.Equal("admin|" + Site.Md5(Site.Password), Site.Sql("select u1,u2 from fzw_admin"));
        // install/msql.txt must be gone once installation finishes.
        Assert.False(File.Exists(Site.File("install/msql.txt")));
    }

    [Fact]
    public void Install_admin_passwords_that_differ_are_refused()
    {
        Assert.True(install.Mismatch);
        Assert.Equal("0", Site.Sql("select count(*) from fzw_admin where u1='other'"));
    }

    [Fact]
    public void Install_steps_posted_again_after_install_are_refused()
    {
        var b = new Browser { Url = "/install/setup2.aspx", Html = install.Step2Page };
        // The step 2 form is multipart, so an empty file part is sent for FileUpload1, as the
        // fixture did.
        b.SubmitFile("FileUpload1", "", new byte[0], "TextBox1", "另一个网站", "TextBox2", Browser.Base + "/", "RadioButtonList1", "SQL 2000", "TextBox3", "",
            "TextBox4", "127.0.0.1", "TextBox5", "fzw", "TextBox6", "sa", "TextBox7", "sa", "TextBox8", "fzw_", "ImageButton1.x", "3", "ImageButton1.y", "4");
        Assert.StartsWith("你已经安装过本系统", b.Message);
        // The site name still holds the fixture's value, showing the step 2 repost wrote nothing.
        Assert.Contains("<add key=\"gs_name\" value=\"测试网站\" />", File.ReadAllText(Site.File("web.config")));
        b = new Browser { Url = "/install/setup3.aspx", Html = install.Step3Page };
        b.Submit("TextBox1", "intruder", "TextBox2", "x1", "TextBox3", "x1", "ImageButton1.x", "1", "ImageButton1.y", "1");
        Assert.StartsWith("你已经安装过本系统", b.Message);
        Assert.Equal("0", Site.Sql("select count(*) from fzw_admin where u1='intruder'"));
    }
}
