/*
 * Holds the helpers the test classes share. Browser plays a user's browser against the site at a
 * fixed local address. Site reads and writes the site's SQLite file through the sqlite3 tool and
 * its files under SITE_DIR, and builds PNG pictures. Installed runs the installer once.
 * SiteCollection makes Installed a collection fixture, so xUnit creates it once for the "site"
 * collection and runs those tests one after another rather than in parallel over the shared
 * database and config.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

// Drives the running site over HTTP as a browser does: it keeps cookies, follows redirects,
// and posts a page's form back with its hidden fields, the fields it fills and the button it presses.
public class Browser
{
    public const string Base = "http://127.0.0.1:8080";
    readonly HttpClient http;
    /// <summary>
    /// Handed to the handler so cookies set by one response go out with the next request. Tests
    /// read it to check what the site set.
    /// </summary>
    public readonly CookieContainer Cookies = new CookieContainer();
    /// <summary>
    /// Url and Html hold the last response after redirects. Submit reads the form from Html and
    /// resolves its action against Url.
    /// </summary>
    public string Url = "", Html = "";
    public int Status;

    public Browser(string referer = null)
    {
        http = new HttpClient(new HttpClientHandler { CookieContainer = Cookies }) { BaseAddress = new Uri(Base), Timeout = TimeSpan.FromMinutes(3) };
        // Every request from this browser then carries the given page as its Referer.
        if (referer != null) http.DefaultRequestHeaders.Referrer = new Uri(Base + referer);
    }

    public string Get(string url) => Send(new HttpRequestMessage(HttpMethod.Get, url));

    public byte[] Bytes(string url) => http.GetByteArrayAsync(url).Result;

    string Send(HttpRequestMessage m)
    {
        // The handler follows redirects, so RequestMessage is the last request sent, and Url
        // becomes the page actually shown.
        HttpResponseMessage r = http.Send(m);
        Url = r.RequestMessage.RequestUri.PathAndQuery;
        Status = (int)r.StatusCode;
        Html = r.Content.ReadAsStringAsync().Result;
        return Html;
    }

    // posts to a url as a plain HTML form does
    public string Post(string url, params string[] nv)
    {
        return Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(Pairs(nv)) });
    }

    static List<KeyValuePair<string, string>> Pairs(string[] nv)
    {
        var list = new List<KeyValuePair<string, string>>();
        // Arguments alternate name and value, so "u1","a","u2","b" gives u1=a and u2=b.
        for (int i = 0; i < nv.Length; i += 2) list.Add(new KeyValuePair<string, string>(nv[i], nv[i + 1]));
        return list;
    }

    // posts the form of the page last shown; an image button is named as "ImageButton1.x"
    public string Submit(params string[] nv) => SubmitFile(null, null, null, nv);

    public string SubmitFile(string field, string name, byte[] data, params string[] nv)
    {
        var fields = Pairs(nv);
        // Copies the page's hidden fields whose names start with two underscores, such as ASP.NET
        // view state, unless the caller already set one. The fixture's __EVENTTARGET for a
        // checkbox postback is such a case. Values are HTML-decoded because the page writes them
        // encoded.
        foreach (Match m in Regex.Matches(Html, "<input type=\"hidden\" name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\""))
            if (!fields.Any(f => f.Key == m.Groups[1].Value)) fields.Add(new KeyValuePair<string, string>(m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value)));
        // The form's action is usually relative, so it is resolved against Url when the request is
        // built.
        string action = WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]* action=\"([^\"]*)\"").Groups[1].Value);
        HttpContent content = new FormUrlEncodedContent(fields);
        // With a file field the whole form goes as multipart data, each text field as its own part
        // and the file last.
        if (field != null)
        {
            var multi = new MultipartFormDataContent();
            foreach (var f in fields) multi.Add(Part(new StringContent(f.Value), f.Key, null));
            multi.Add(Part(new ByteArrayContent(data), field, name));
            content = multi;
        }
        return Send(new HttpRequestMessage(HttpMethod.Post, new Uri(new Uri(Base + Url), action)) { Content = content });
    }

    static HttpContent Part(HttpContent c, string name, string file)
    {
        // Clears the type StringContent sets, so text parts carry only a Content-Disposition. Only
        // the file part gets application/octet-stream.
        c.Headers.ContentType = null;
        c.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"" + name + "\"", FileName = file == null ? null : "\"" + file + "\"" };
        if (file != null) c.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
        return c;
    }

    // the message of err.aspx, and where it goes next
    public string Message => WebUtility.HtmlDecode(Regex.Match(Html, "<p id=\"err\">(.*?)</p>").Groups[1].Value);
    /// <summary>
    /// The href of err.aspx's link with id errurl, HTML-decoded.
    /// </summary>
    public string Next => WebUtility.HtmlDecode(Regex.Match(Html, "id=\"errurl\" href=\"([^\"]*)\"").Groups[1].Value);

    /// <summary>
    /// Matches only inputs whose value attribute comes before their name attribute.
    /// </summary>
    public string Value(string name) => WebUtility.HtmlDecode(Regex.Match(Html, "<input[^>]*value=\"([^\"]*)\"[^>]* name=\"" + Regex.Escape(name) + "\"").Groups[1].Value);

    /// <summary>
    /// Fills the admin login form and returns the same browser, so a test can chain requests.
    /// </summary>
    public Browser SignIn(string name = "admin", string password = Site.Password)
    {
        Get("/admin/login.aspx");
        Submit("TextBox1", name, "TextBox2", password, "Button1", "登录");
        return this;
    }
}

public static class Site
{
    public const string Password = "admin888";
    public static readonly string Dir = Environment.GetEnvironmentVariable("SITE_DIR");
    static readonly string db = Environment.GetEnvironmentVariable("DB_FILE");

    // the site's SQLite file, read and written with the sqlite3 command
    public static string Sql(string sql)
    {
        // The SQL goes as one argument. sqlite3 prints each row on its own line with columns
        // joined by '|', so "select u1,u2" gives admin|HASH. UTF-8 decoding keeps Chinese text
        // intact.
        var p = Process.Start(new ProcessStartInfo("sqlite3", new[] { "-batch", db, sql }) { RedirectStandardOutput = true, RedirectStandardError = true, StandardOutputEncoding = Encoding.UTF8 });
        string output = p.StandardOutput.ReadToEnd();
        string error = p.StandardError.ReadToEnd();
        p.WaitForExit();
        // A failing statement fails the test with sqlite3's error text as the message.
        Assert.True(p.ExitCode == 0, error);
        // Only the final newline goes, so a one-value result compares directly while rows stay
        // newline-separated.
        return output.TrimEnd('\n');
    }

    /// <summary>
    /// The leading slash is trimmed because Path.Combine would otherwise drop Dir for a rooted
    /// path.
    /// </summary>
    public static string File(string path) => Path.Combine(Dir, path.TrimStart('/'));

    /// <summary>
    /// MD5 of the UTF-8 bytes, as upper-case hex.
    /// </summary>
    public static string Md5(string s) => Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(s)));

    // a plain red PNG picture of w*h pixels, and the size written in a PNG's header
    public static byte[] Png(int w, int h)
    {
        var raw = new MemoryStream();
        // Each row is a zero byte followed by w pixels of 255, 0, 0. leaveOpen keeps raw readable
        // after disposing the zlib stream flushes it.
        using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            for (int y = 0; y < h; y++) { z.WriteByte(0); for (int x = 0; x < w; x++) z.Write(new byte[] { 255, 0, 0 }); }
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        // The header holds width and height as big-endian four-byte values from Be.
        Chunk(png, "IHDR", Be(w).Concat(Be(h)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
        Chunk(png, "IDAT", raw.ToArray());
        Chunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    /// <summary>
    /// Width and height sit at bytes 16 to 23, after 8 signature bytes and the header chunk's
    /// 4-byte length and 4-byte type. A width of 175 reads back from 0, 0, 0, 175.
    /// </summary>
    public static (int, int) PngSize(byte[] png) => ((png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19], (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);

    static byte[] Be(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

    static void Chunk(Stream s, string type, byte[] data)
    {
        // The CRC covers the type and the data but not the length.
        byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        uint crc = 0xFFFFFFFF;
        // Bitwise CRC-32 with the reflected polynomial. The mask is all ones when the low bit is
        // set and zero otherwise. The complemented result is the chunk's last four bytes.
        foreach (byte b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1)); }
        s.Write(Be(data.Length)); s.Write(td); s.Write(Be((int)~crc));
    }

    // a picture placed among the site's files
    public static string PutPicture(string name, int w, int h)
    {
        // Pictures go under /upfile/test. The returned site path serves both as an img src and as
        // input to File.
        Directory.CreateDirectory(File("/upfile/test"));
        System.IO.File.WriteAllBytes(File("/upfile/test/" + name), Png(w, h));
        return "/upfile/test/" + name;
    }
}

// Installs the site once through its three install pages, as a new user would.
public class Installed
{
    public bool DisabledAtFirst, EnabledAfterTick;
    public bool Mismatch;
    public string Step2Url, Step3Url, Message, Step2Page, Step3Page;

    public Installed()
    {
        var b = new Browser();
        b.Get("/install/default.aspx");
        // A disabled image button is recognised by the aspNetDisabled class ASP.NET puts on it.
        DisabledAtFirst = Regex.IsMatch(b.Html, "<input type=\"image\" name=\"ImageButton1\"[^>]*aspNetDisabled");
        // Setting __EVENTTARGET to CheckBox1 posts back as the checkbox's auto-postback would, so
        // the page returns with the button enabled.
        b.Submit("CheckBox1", "on", "__EVENTTARGET", "CheckBox1");
        EnabledAfterTick = b.Html.Contains("name=\"ImageButton1\"") && !Regex.IsMatch(b.Html, "<input type=\"image\" name=\"ImageButton1\"[^>]*aspNetDisabled");
        // An image button click is sent as its x and y coordinates.
        b.Submit("CheckBox1", "on", "ImageButton1.x", "3", "ImageButton1.y", "4");
        Step2Url = b.Url;
        // Step2Page and Step3Page are kept so InstallTests can post those forms again after
        // installation.
        Step2Page = b.Html;
        b.SubmitFile("FileUpload1", "", new byte[0], "TextBox1", "测试网站", "TextBox2", Browser.Base + "/", "RadioButtonList1", "SQL 2000", "TextBox3", "",
            "TextBox4", "127.0.0.1", "TextBox5", "fzw", "TextBox6", "sa", "TextBox7", "sa", "TextBox8", "fzw_", "ImageButton1.x", "3", "ImageButton1.y", "4");
        Step3Url = b.Url;
        Step3Page = b.Html;
        // Different passwords go first, so the refusal is recorded while still on step 3. The
        // matching pair then completes the install.
        b.Submit("TextBox1", "other", "TextBox2", "a1", "TextBox3", "a2", "ImageButton1.x", "1", "ImageButton1.y", "1");
        Mismatch = b.Html.Contains("两次密码输入不一致");
        b.Submit("TextBox1", "admin", "TextBox2", Site.Password, "TextBox3", Site.Password, "ImageButton1.x", "3", "ImageButton1.y", "4");
        Message = b.Message;
    }
}

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Installed> { }
