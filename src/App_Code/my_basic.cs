/*
 * Shared helpers for the site's pages: cookies, quote replacement, hashing, queries through
 * my_conn, paged lists, uploads, file deletion and picture handling inside article HTML. All the
 * HTML methods find pictures with the same img_src pattern, so Download_pic, set_pic_size,
 * get_images and del_article_pic see the same src values. Uploaded and downloaded files both get
 * their names from new_file, and both check extensions with is_kind against a pipe-separated list.
 * set_images and set_pic_size read and write pictures through load_pic and save_pic.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Drawing.Drawing2D;
using Image = System.Drawing.Image;

/// <summary>
/// 网站常用方法
/// </summary>
public class my_basic
{
    /// <summary>
    /// Each my_basic has its own my_conn, and every query in this class goes through it.
    /// </summary>
    my_conn my_c = new my_conn();
    /// <summary>
    /// Static, so every instance draws from one generator; separate Random objects created at the
    /// same moment could give the same numbers.
    /// </summary>
    static Random rnd = new Random();
    /// <summary>
    /// Captures the src value of an img tag, quoted or not: group 1 stops at a quote, whitespace or
    /// '&gt;', so &lt;img class=a src='/p.jpg'&gt; gives /p.jpg.
    /// </summary>
    const string img_src = "<img[^>]*?src\\s*=\\s*[\"']?([^\"'\\s>]+)";

    //运行模式：静态网站、伪静态、动态网站
    public string set_mode()
    {
        // Reads u1 from the first row of the web_config table in the settings XML; throws if that
        // table is missing or empty.
        return my_c.read_xml("/upfile/data/web_config.xml", "web_config").Rows[0]["u1"].ToString();
    }
    //过滤单引号
    public string c_string(string s)
    {
        // Turns each straight single quote into ’ so the text can sit inside '...' literals in
        // SQL; null becomes an empty string.
        return s == null ? "" : s.Replace("'", "’");
    }
    public string tihuan(string s, string a, string b)
    {
        // A null s gives an empty string instead of throwing; err.aspx passes a query value that
        // may be absent.
        return (s ?? "").Replace(a, b);
    }
    public string md5(string s)
    {
        // The framework call returns the MD5 as uppercase hex; login stores this form in the
        // admin_pwd cookie and compares it with u2 of the admin table.
        return FormsAuthentication.HashPasswordForStoringInConfigFile(s, "MD5");
    }
    //读取cookie
    public string k_cookie(string name)
    {
        HttpCookie c = HttpContext.Current.Request.Cookies[name];
        // A missing cookie reads as an empty string; the value is URL-decoded to undo the encoding
        // done by c_cookie.
        return c == null ? "" : HttpUtility.UrlDecode(c.Value);
    }
    //写入cookie
    public void c_cookie(string value, string name)
    {
        // The value is URL-encoded so that Chinese text and characters such as ';' survive in the
        // cookie header.
        HttpCookie c = new HttpCookie(name, HttpUtility.UrlEncode(value));
        // Path / sends the cookie with requests to every folder of the site, not only the folder
        // of the page that set it.
        c.Path = "/";
        HttpContext.Current.Response.Cookies.Add(c);
    }
    public string get_value(string field, string table, string where)
    {
        DataTable dt = my_c.GetTable("select top 1 " + field + " from " + table + " " + where);
        // where must carry its own where keyword. No row gives an empty string; otherwise the
        // result is the first column of the first row.
        return dt.Rows.Count == 0 ? "" : dt.Rows[0][0].ToString();
    }
    public int get_count(string table, string where)
    {
        // Like get_value, where includes its keyword, e.g. "where u1='a'"; the count comes back as
        // the first cell and is parsed to int.
        return int.Parse(my_c.GetTable("select count(*) from " + table + " " + where).Rows[0][0].ToString());
    }
    //分页绑定到Repeater
    public void page_list(string table, string where, string columns, string order, int size, int page, Repeater r, string url, Literal l)
    {
        r.DataSource = art_list(table, where, columns, order, size, page, url, l);
        r.DataBind();
    }
    //分页读取，翻页链接写入Literal，url中的$page$为页码
    public DataTable art_list(string table, string where, string columns, string order, int size, int page, string url, Literal l)
    {
        // The where text is wrapped in parentheses here and in both queries below, so an OR inside
        // it cannot escape the conditions added after it.
        int count = get_count(table, "where (" + where + ")");
        // Ceiling division with at least one page: count 45 and size 20 give (45+19)/20 = 3 pages;
        // count 0 gives 1.
        int pages = Math.Max(1, (count + size - 1) / size);
        string sql = "select top " + size + " " + columns + " from " + table + " where (" + where + ")";
        if (page > 1)
        {
            // Skips the ids of earlier pages: for size 20 and page 3 the subquery takes the first
            // 40 ids in the same order, and the outer query takes the next 20. This needs order to
            // include its order by keyword. Page 1 or lower reads the first rows.
            sql += " and id not in (select top " + (size * (page - 1)) + " id from " + table + " where (" + where + ") " + order + ")";
        }
        // Builds the total and the first, previous, next and last links by putting page numbers in
        // place of $page$ in url. Previous is held at 1 and next at pages, so on page 3 of 3 next
        // links to 3.
        l.Text = "共" + count + "条 第" + page + "/" + pages + "页 <a href='" + url.Replace("$page$", "1") + "'>首页</a> <a href='" + url.Replace("$page$", Math.Max(1, page - 1).ToString()) + "'>上一页</a> <a href='" + url.Replace("$page$", Math.Min(pages, page + 1).ToString()) + "'>下一页</a> <a href='" + url.Replace("$page$", pages.ToString()) + "'>尾页</a>";
        // order is appended after the not-in condition so it sorts the outer select.
        return my_c.GetTable(sql + " " + order);
    }
    //新文件的网站路径 /upfile/年月/
    string new_file(string ext)
    {
        // One folder per month under /upfile, named yyyyMM, created if it doesn't exist.
        string dir = "/upfile/" + DateTime.Now.ToString("yyyyMM") + "/";
        Directory.CreateDirectory(HttpContext.Current.Server.MapPath(dir));
        // The name is the time to the millisecond plus a random number from 1000 to 9998, and it
        // keeps the given extension, e.g. .png.
        return dir + DateTime.Now.ToString("yyyyMMddHHmmssfff") + rnd.Next(1000, 9999) + ext;
    }
    //扩展名是否在类型列表（如 .jpg|.gif）中
    static bool is_kind(string ext, string kinds)
    {
        // Both sides are wrapped in '|' so only whole entries match: with kinds .jpg|.gif|.png,
        // .png finds |.png| but .pn does not. ext must already be lowercase, and an empty ext is
        // always refused.
        return ext != "" && ("|" + kinds.ToLower() + "|").IndexOf("|" + ext + "|") > -1;
    }
    //上传文件：返回路径，1为类型不正确，2为没有文件
    public string shangchuang(FileUpload f, string kinds)
    {
        // Returns "2" when there is no file, "1" when the extension is not in kinds, and otherwise
        // the site path of the saved file.
        if (!f.HasFile)
        {
            return "2";
        }
        string ext = Path.GetExtension(f.FileName).ToLower();
        if (!is_kind(ext, kinds))
        {
            return "1";
        }
        string path = new_file(ext);
        f.SaveAs(HttpContext.Current.Server.MapPath(path));
        return path;
    }
    //删除网站中的文件
    public void del_pic(string path)
    {
        // Any error, such as a src that MapPath cannot map, is ignored so that del_article_pic can
        // go on with the next picture.
        try
        {
            string f = path.StartsWith(HttpContext.Current.Request.PhysicalApplicationPath) ? path : HttpContext.Current.Server.MapPath(path);
            // The path may be a physical path under the application folder or a mapped site path;
            // an empty path is never deleted.
            if (path != "" && File.Exists(f))
            {
                File.Delete(f);
            }
        }
        catch
        {
        }
    }
    //第n张图片的地址
    public string get_images(string html, int n)
    {
        MatchCollection mc = Regex.Matches(html, img_src, RegexOptions.IgnoreCase);
        // n counts from 1 and must be at least 1; with fewer than n pictures the result is empty.
        return mc.Count < n ? "" : mc[n - 1].Groups[1].Value;
    }
    static int[] size_of(string wh)
    {
        // Parses a size written as W*H, so "600*600" gives {600, 600}; any other form throws.
        string[] s = wh.Split('*');
        return new int[] { int.Parse(s[0]), int.Parse(s[1]) };
    }
    static Image load_pic(string file)
    {
        // The file is read fully into memory so no handle stays open on it, which lets save_pic
        // overwrite the same file.
        return Image.FromStream(new MemoryStream(File.ReadAllBytes(file)));
    }
    static void save_pic(Image img, int w, int h, string to)
    {
        // Draws the whole source stretched to exactly w by h; keeping proportions is left to the
        // caller.
        using (Bitmap b = new Bitmap(w, h))
        {
            using (Graphics g = Graphics.FromImage(b))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(img, 0, 0, w, h);
            }
            // Saves in the source image's own format, so a PNG stays a PNG.
            b.Save(to, img.RawFormat);
        }
    }
    //生成W*H的缩略图，返回缩略图地址
    public string set_images(string src, string wh)
    {
        int[] s = size_of(wh);
        // The thumbnail sits beside the source with _s before the extension: /upfile/x/a.jpg
        // becomes /upfile/x/a_s.jpg. A src without a dot makes Insert throw.
        string thumb = src.Insert(src.LastIndexOf('.'), "_s");
        using (Image img = load_pic(HttpContext.Current.Server.MapPath(src)))
        {
            save_pic(img, s[0], s[1], HttpContext.Current.Server.MapPath(thumb));
        }
        return thumb;
    }
    //把大于W*H的本地图片按比例缩小
    public string set_pic_size(string html, string wh)
    {
        int[] s = size_of(wh);
        foreach (Match m in Regex.Matches(html, img_src, RegexOptions.IgnoreCase))
        {
            try
            {
                // src values that MapPath cannot map, such as remote URLs, and files that are not
                // images throw and are skipped by the catch.
                string f = HttpContext.Current.Server.MapPath(m.Groups[1].Value);
                using (Image img = load_pic(f))
                {
                    // One scale for both sides keeps the proportions: for "600*600" and a 900x700
                    // picture, k = min(0.667, 0.857) = 0.667, which gives 600x466 after
                    // truncation.
                    double k = Math.Min((double)s[0] / img.Width, (double)s[1] / img.Height);
                    // Only shrinks; a picture already within W*H is not rewritten.
                    if (k < 1)
                    {
                        save_pic(img, (int)(img.Width * k), (int)(img.Height * k), f);
                    }
                }
            }
            catch
            {
            }
        }
        // The HTML comes back unchanged; only the files on disk are resized.
        return html;
    }
    //远程图片保存到本地
    public string Download_pic(string html)
    {
        // u6 of the settings file holds the allowed extensions, in the list form is_kind expects.
        string kinds = my_c.read_xml("/upfile/data/web_config.xml", "web_config").Rows[0]["u6"].ToString();
        foreach (Match m in Regex.Matches(html, img_src, RegexOptions.IgnoreCase))
        {
            string src = m.Groups[1].Value;
            // Only absolute http and https sources are fetched; local paths stay as they are.
            if (src.StartsWith("http://") || src.StartsWith("https://"))
            {
                try
                {
                    // The extension comes from the URL path, so a query string does not affect it.
                    string ext = Path.GetExtension(new Uri(src).AbsolutePath).ToLower();
                    if (!is_kind(ext, kinds))
                    {
                        continue;
                    }
                    string path = new_file(ext);
                    new WebClient().DownloadFile(src, HttpContext.Current.Server.MapPath(path));
                    // Replaces every occurrence of the remote URL in the HTML, not just this tag.
                    // Any failure leaves that URL in place.
                    html = html.Replace(src, path);
                }
                catch
                {
                }
            }
        }
        return html;
    }
    //删除文章中的本地图片
    public void del_article_pic(string html)
    {
        foreach (Match m in Regex.Matches(html, img_src, RegexOptions.IgnoreCase))
        {
            // Remote URLs reach del_pic too and are dropped there by its catch.
            del_pic(m.Groups[1].Value);
        }
    }
    //汉字拼音首字母（GB2312区位），其它字符不变
    public string pinyin(string s, int type)
    {
        // Each entry is the lowest code of a range, in ascending order.
        int[] start = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52980, 53689, 54481, 55290 };
        string letter = "ABCDEFGHJKLMNOPQRSTWXYZ";
        StringBuilder sb = new StringBuilder();
        foreach (char c in s)
        {
            // A character that GB2312 encodes in two bytes gets the code first byte * 256 +
            // second; anything else, including ASCII, gets 0 and is left unchanged.
            byte[] b = Encoding.GetEncoding("gb2312").GetBytes(c.ToString());
            int code = b.Length == 2 ? b[0] * 256 + b[1] : 0;
            // Takes the index of the last range start that is not above code; the letter at the
            // same index in letter is used.
            int i = Array.FindLastIndex(start, x => x <= code);
            // letter has 23 letters for 24 starts. A code below the first start (i = -1), or at or
            // above the last one, keeps the original character.
            sb.Append(i > -1 && i < letter.Length ? letter[i] : c);
        }
        return sb.ToString();
    }
    //记录使用编辑器的人
    public void Set_FreeTextBox(string who)
    {
        // Stores the name through c_cookie, so it is URL-encoded and sent with path /.
        c_cookie(who, "FreeTextBox");
    }
}
