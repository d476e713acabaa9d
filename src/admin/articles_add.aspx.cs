/*
 * Builds an admin form for adding, editing or deleting records of a content model whose fields are
 * defined as rows of the Prefix + "Field" table. Page_Load reads the "type" query value and, for
 * each field row, makes a three-cell table row whose middle cell holds an input control chosen by
 * the field's u6 value (set_kj for add, set_kj_edit for edit). On submit, Button1_Click1 walks the
 * same field rows in the same order, turns each control's value into a quoted SQL literal through
 * get_kj, and builds an insert or update statement for the table named by the Model row's u1.
 * After saving, set_html may write a static page from a template, and the user is redirected to
 * err.aspx. The "del" mode instead removes each record's images, attachments and static page, then
 * deletes its rows.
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
using System.IO;
using System.Data.OleDb;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.SessionState;
using System.Net.Sockets;

public partial class admin_articles_add : System.Web.UI.Page
{

    my_basic my_b = new my_basic();
    my_conn my_c = new my_conn();
    /// <summary>
    /// Holds the "type" query value, or "" when the parameter is missing; Page_Load and
    /// Button1_Click1 treat any value other than "edit" or "del" as add mode.
    /// </summary>
    string type = "";
    /// <summary>
    /// Field definitions for the current Model_id, loaded by Page_Load in add and edit modes;
    /// Button1_Click1 reads it later in the same request, so the column list and the get_kj calls
    /// follow the same order as the controls built on the page.
    /// </summary>
    DataTable Model_dt = new DataTable();

    my_html my_h = new my_html();

    //只保留数字和逗号，防止拼入SQL
    private string qs_id(string key)
    {
        // Returns null when the key is absent; most callers then call .ToString() on the result,
        // which throws NullReferenceException for a missing key.
        string v = Request.QueryString[key];
        if (v == null)
        {
            return null;
        }
        // Keeps only digits and commas, so "12,a3;4" becomes "12,34"; the commas let callers pass
        // an id list into an "in (...)" clause.
        return Regex.Replace(v, "[^0-9,]", "");
    }

    /// <summary>
    /// Only does anything when my_b.set_mode() returns "静态网站". It reads the sort row(s) for
    /// classid, takes the template file named in the first row's u6 column from the configured
    /// template folder, and passes its text together with the table name, record id and folder to
    /// my_h.set_content. Any exception, including an empty sort result at Rows[0], is swallowed, so
    /// the save still completes without a static page. Both callers pass the same value for folder
    /// and filepath.
    /// </summary>
    public void set_html(string id,string folder,string classid,string table,string filepath)
    {
        if (my_b.set_mode() == "静态网站")
        {
            try
            {
                DataTable sort_u = my_c.GetTable("select * from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "sort where id in (" + classid + ")");
                string filedir = folder;
                // The directories are created only when the sort row names a template, and a
                // failure creating the second one is ignored.
                if (my_b.c_string(sort_u.Rows[0]["u6"].ToString())!="")
                {
                    System.IO.Directory.CreateDirectory(Server.MapPath(folder));
                    try
                    {
                        System.IO.Directory.CreateDirectory(Server.MapPath(filepath));
                    }
                    catch
                    {
                    }
                }
                // The template is read with Encoding.Default, the server's ANSI code page, so
                // template files must be saved in that encoding.
                my_h.set_content(File.ReadAllText(Server.MapPath("/template/" + ConfigurationSettings.AppSettings["template"].ToString() + "/" + sort_u.Rows[0]["u6"].ToString()), System.Text.Encoding.Default), table, id, filedir);
            }
            catch
            {
            }
        }
    }
    /// <summary>
    /// Adds the add-mode input control for one field to cell c. The field's u1 value is used as the
    /// control ID, and get_kj later finds the control by that ID. txt_value is the field's u8
    /// setting: a default text, a CRLF-separated option list, a file extension, or a value passed
    /// on to a picker, depending on the type. Any type not matched below, including "数字", gets a
    /// plain 400-wide TextBox.
    /// </summary>
    public void set_kj(TableCell c, string type, string id, string txt_value)
    {
        // "当前时间" is a placeholder default that becomes the server time in its default string
        // format; set_kj_edit has no such step, so edit mode shows the stored value instead.
        if(txt_value=="当前时间")
        {
            txt_value = DateTime.Now.ToString();
        }
        if (type == "文本框" || type == "标签")
        {
            TextBox txt = new TextBox();
            txt.ID = id;
            txt.Width = 400;
            txt.Text = txt_value;
            c.Controls.Add(txt);
        }
        else if (type == "时间框")
        {
            TextBox txt = new TextBox();
            txt.ID = id;
            txt.Width = 400;
            txt.Text = txt_value;
            // The date picker comes from the client-side setday function, which the page's script
            // must define.
            txt.Attributes.Add("onfocus", "setday(this)");
            c.Controls.Add(txt);
        }
        else if (type == "文本域")
        {
            TextBox txt = new TextBox();
            txt.ID = id;
            txt.Width = 400;
            txt.Height = 120;
            txt.TextMode = TextBoxMode.MultiLine;
            txt.Text = txt_value;
            c.Controls.Add(txt);
        }
        else if (type == "密码框")
        {
            TextBox txt = new TextBox();
            txt.ID = id;
            txt.Width = 200;
            txt.TextMode = System.Web.UI.WebControls.TextBoxMode.Password;
            // A Password-mode TextBox does not render its Text property, so the default is written
            // straight into the value attribute.
            txt.Attributes["value"] = txt_value;
            c.Controls.Add(txt);
        }
        else if (type == "编辑器")
        {
           
            // The sort row's u10 value is only shown next to the resize checkbox here; get_kj
            // reads it again and passes it to my_b.set_pic_size.
            string pic_size = my_c.GetTable("select * from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "sort where id=" + qs_id("classid") + "").Rows[0]["u10"].ToString();
            c.Controls.Add(new LiteralControl("<input type=\"checkbox\" name=\"che_a1\" id=\"che_a1\"  checked=\"checked\" onclick=\"set_lable('远程抓图')\"/>远程抓图"));
            // Label1.Text carries both option names to get_kj, which checks for each with IndexOf.
            // Because the text is reset on every request while the controls are rebuilt, it is
            // already set when the click handler runs.
            Label1.Text = "远程抓图";
            c.Controls.Add(new LiteralControl("<input type=\"checkbox\" name=\"che_a2\" id=\"che_a2\"  checked=\"checked\" onclick=\"set_lable('自动改变图片大小')\"/>自动改变图片大小（" + pic_size + "）"));
            Label1.Text = Label1.Text+"自动改变图片大小";
            TextBox txt = new TextBox();
            txt.ID = id;
            txt.Width = 400;
            txt.Height = 120;
            txt.TextMode = TextBoxMode.MultiLine;
            txt.Text = txt_value;
            c.Height = 600; 
            c.Controls.Add(txt);

            // CKEditor replaces the textarea by its ClientID, which is known only after the
            // TextBox has an ID and sits in the control tree; the edited HTML is still posted
            // under the TextBox's own name.
            c.Controls.Add(new LiteralControl("<script type=\"text/javascript\">       CKEDITOR.replace('" + txt.ClientID + "',                {                height: '400',width: '100%',flashUploadAllowedExtensions: 'swf|fla|wmv|mp3|rm|rmvb|avi',linkUploadAllowedExtensions: 'txt|doc|rar|zip',toolbar:'Full',skin: 'blue',thumbnail: false,fileRecord: true,fieldName: 'Content',wordPic: false,flashUpload: true,imageUpload: true,linkUpload: true,foreground: false,moduleName: '',filebrowserBrowseUrl: '/admin/ckfinder/ckfinder.html',filebrowserImageBrowseUrl: '/admin/ckfinder/ckfinder.html?Type=Images',filebrowserFlashBrowseUrl: '/admin/ckfinder/ckfinder.html?Type=Flash',filebrowserUploadUrl: '/admin/ckfinder/core/connector/aspx/connector.aspx?command=QuickUpload&type=Files',filebrowserImageUploadUrl: '/admin/ckfinder/core/connector/aspx/connector.aspx?command=QuickUpload&type=Images',filebrowserFlashUploadUrl: '/admin/ckfinder/core/connector/aspx/connector.aspx?command=QuickUpload&type=Flash'               }         );     </script>"));

            my_b.Set_FreeTextBox("admin");
        }
        else if (type == "文件框")
        {
            TextBox txt = new TextBox();
            txt.ID = id;
            txt.Width = 200;
            // For this type, txt_value is the allowed extension, not a default, so the box starts
            // empty and is filled by the upload window opened below.
            txt.Text = "";
            c.Controls.Add(txt);
            c.Controls.Add(new LiteralControl("&nbsp;&nbsp;<input id=\"Button4\" class=\"button\" type=\"button\" value=\"上传" + txt_value + "\"  onClick=\"window.open('shangchuan.aspx?editname=" + id + "&Extension=" + txt_value + "','','status=no,scrollbars=no,top=20,left=110,width=620,height=200');\"/>"));
        }
        else if (type == "相关选择")
        {
            TextBox txt = new TextBox();
            txt.ID = id;
            txt.Width = 400;
            c.Controls.Add(txt);
            // The picker receives the field's current text as listid and the URL-encoded u8
            // setting as the sql parameter.
            c.Controls.Add(new LiteralControl("&nbsp;&nbsp;<input id=\"Button4\" class=\"button\" type=\"button\" value=\"选择\"  onClick=\"window.open('x_article.aspx?editname=" + id + "&listid='+document.getElementById('" + id + "').value+'&sql=" + HttpUtility.UrlEncode(txt_value) + "');\"/>"));

        }
        else if (type == "缩略图")
        {
            TextBox txt = new TextBox();
            txt.ID = id;
            txt.Width = 200;
            c.Controls.Add(txt);
            // The crop button's second argument is the sort row's u8 value for the current
            // classid.
            c.Controls.Add(new LiteralControl("&nbsp;&nbsp;<input id=\"Button4\" class=\"button\" type=\"button\" value=\"上传图片\"  onClick=\"window.open('shangchuan.aspx?editname=" + id + "&Extension=" + txt_value + "','','status=no,scrollbars=no,top=20,left=110,width=620,height=200');\"/>&nbsp;&nbsp;<input id=\"Button5\" class=\"button\" type=\"button\" value=\"裁剪图片\"  onClick=\"pic_cut('" + id + "','" + my_c.GetTable("select u8 from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "sort where id=" + qs_id("classid").ToString() + "").Rows[0]["u8"].ToString() + "')\"/>&nbsp;&nbsp;"));
            Button b = new Button();
            // Page_Load looks this button up by the fixed ID "tqtp" to attach On_Button.
            b.ID = "tqtp";
            b.CssClass = "button";
            b.Text = "提取图片";
            c.Controls.Add(b);
        }
        else if (type == "下拉框")
        {
            DropDownList d = new DropDownList();
            d.ID = id;
            // Each line is inserted at index 0, so the final order is reversed: "a\r\nb\r\nc"
            // lists c, b, a, and c is shown first. An empty txt_value yields a single empty
            // option.
            string[] list = Regex.Split(txt_value, "\r\n");
            for (int w = 0; w < list.Length; w++)
            {
                d.Items.Insert(0, list[w].ToString());
                d.Items[0].Value = list[w].ToString();
            }
            c.Controls.Add(d);
        }
        else if (type == "单选按钮组")
        {
            RadioButtonList r = new RadioButtonList();
            r.ID = id;
            string[] list1 = Regex.Split(txt_value, "\r\n");
            for (int w = 0; w < list1.Length; w++)
            {
                r.Items.Insert(0, list1[w].ToString());
                r.Items[0].Value = list1[w].ToString();
            }
            // Selects the item that came from the last line of u8, because the loop above leaves
            // it at index 0.
            r.Items[0].Selected = true;
            r.RepeatDirection = RepeatDirection.Horizontal;
            c.Controls.Add(r);
        }
        else if (type == "多选按钮组")
        {
            CheckBoxList r = new CheckBoxList();
            r.ID = id;
            string[] list1 = Regex.Split(txt_value, "\r\n");
            for (int w = 0; w < list1.Length; w++)
            {
                r.Items.Insert(0, list1[w].ToString());
                r.Items[0].Value = list1[w].ToString();
            }
            r.RepeatDirection = RepeatDirection.Horizontal;
            c.Controls.Add(r);

        }
        else
        {
            TextBox txt = new TextBox();
            txt.ID = id;
            txt.Width = 400;
            txt.Text = txt_value;
            c.Controls.Add(txt);
        }
    }



    /// <summary>
    /// Edit-mode twin of set_kj: it builds the same control for each type but fills it with
    /// user_value, the stored column value, and shows an "已上传" link when a file or thumbnail value
    /// is already stored.
    /// </summary>
    public void set_kj_edit(TableCell c, string type, string id, string txt_value, string user_value)
    {
        if (type == "文本框" || type == "标签")
        {
            TextBox txt = new TextBox();
            txt.ID = id;
            txt.Width = 400;
            txt.Text = user_value;
            c.Controls.Add(txt);

        }
        else if (type == "时间框")
        {
            TextBox txt = new TextBox();
            txt.ID = id;
            txt.Width = 400;
            txt.Text = user_value;
            txt.Attributes.Add("onfocus", "setday(this)");
            c.Controls.Add(txt);
        }
        else if (type == "文本域")
        {
            TextBox txt = new TextBox();
            txt.ID = id;
            txt.Width = 400;
            txt.Height = 120;
            txt.TextMode = System.Web.UI.WebControls.TextBoxMode.MultiLine;
            txt.Text = user_value;
            c.Controls.Add(txt);
        }
        else if (type == "密码框")
        {
            TextBox txt = new TextBox();
            txt.ID = id;
            txt.Width = 200;
            txt.TextMode = System.Web.UI.WebControls.TextBoxMode.Password;
            txt.Attributes["value"] = user_value;
            c.Controls.Add(txt);
        }
        else if (type == "编辑器")
        {
            string pic_size= my_c.GetTable("select * from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "sort where id=" + qs_id("classid") + "").Rows[0]["u10"].ToString();
            c.Controls.Add(new LiteralControl("<input type=\"checkbox\" name=\"che_a1\" id=\"che_a1\"  checked=\"checked\" onclick=\"set_lable('远程抓图')\"/>远程抓图"));
            Label1.Text = "远程抓图";
            c.Controls.Add(new LiteralControl("<input type=\"checkbox\" name=\"che_a2\" id=\"che_a2\"  checked=\"checked\" onclick=\"set_lable('自动改变图片大小')\"/>自动改变图片大小（" + pic_size + "）"));
            Label1.Text = Label1.Text+"自动改变图片大小";
            TextBox txt = new TextBox();
            txt.ID = id;
            txt.Width = 400;
            txt.Height = 120;
            txt.TextMode = TextBoxMode.MultiLine;
            txt.Text = user_value;
            c.Height = 600;
            c.Controls.Add(txt);

            c.Controls.Add(new LiteralControl("<script type=\"text/javascript\">       CKEDITOR.replace('" + txt.ClientID + "',                {                height: '400',width: '100%',flashUploadAllowedExtensions: 'swf|fla|wmv|mp3|rm|rmvb|avi',linkUploadAllowedExtensions: 'txt|doc|rar|zip',toolbar:'Full',skin: 'blue',thumbnail: false,fileRecord: true,fieldName: 'Content',wordPic: false,flashUpload: true,imageUpload: true,linkUpload: true,foreground: false,moduleName: '',filebrowserBrowseUrl: '/admin/ckfinder/ckfinder.html',filebrowserImageBrowseUrl: '/admin/ckfinder/ckfinder.html?Type=Images',filebrowserFlashBrowseUrl: '/admin/ckfinder/ckfinder.html?Type=Flash',filebrowserUploadUrl: '/admin/ckfinder/core/connector/aspx/connector.aspx?command=QuickUpload&type=Files',filebrowserImageUploadUrl: '/admin/ckfinder/core/connector/aspx/connector.aspx?command=QuickUpload&type=Images',filebrowserFlashUploadUrl: '/admin/ckfinder/core/connector/aspx/connector.aspx?command=QuickUpload&type=Flash'               }         );     </script>"));

            my_b.Set_FreeTextBox("admin");
        }
        else if (type == "文件框")
        {
            TextBox txt = new TextBox();
            txt.ID = id;
            txt.Width = 200;
            txt.Text = user_value;
            c.Controls.Add(txt);
            // An empty stored value gets only the upload button; otherwise a link to the stored
            // path is added after it.
            if (user_value == "")
            {
                c.Controls.Add(new LiteralControl("&nbsp;&nbsp;<input id=\"Button4\" class=\"button\" type=\"button\" value=\"上传" + txt_value + "\"  onClick=\"window.open('shangchuan.aspx?editname=" + id + "&Extension=" + txt_value + "','','status=no,scrollbars=no,top=20,left=110,width=620,height=200');\"/>"));
            }
            else
            {
                c.Controls.Add(new LiteralControl("&nbsp;&nbsp;<input id=\"Button4\" class=\"button\" type=\"button\" value=\"上传" + txt_value + "\"  onClick=\"window.open('shangchuan.aspx?editname=" + id + "&Extension=" + txt_value + "','','status=no,scrollbars=no,top=20,left=110,width=620,height=200');\"/>&nbsp;<a href='" + user_value + "' target=_blank>已上传</a>"));
            }
        }
        else if (type == "缩略图")
        {
            TextBox txt = new TextBox();
            txt.ID = id;
            txt.Width = 200;
            txt.Text = user_value;
            c.Controls.Add(txt);
            c.Controls.Add(new LiteralControl("&nbsp;&nbsp;<input id=\"Button4\" class=\"button\" type=\"button\" value=\"上传" + txt_value + "\"  onClick=\"window.open('shangchuan.aspx?editname=" + id + "&Extension=" + txt_value + "','','status=no,scrollbars=no,top=20,left=110,width=620,height=200');\"/>&nbsp;&nbsp;<input id=\"Button5\" class=\"button\" type=\"button\" value=\"裁剪图片\"  onClick=\"pic_cut('" + id + "','" + my_c.GetTable("select u8 from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "sort where id=" + qs_id("classid").ToString() + "").Rows[0]["u8"].ToString() + "')\"/>&nbsp;&nbsp;"));
            Button b = new Button();
            b.ID = "tqtp";
            b.CssClass = "button";
            b.Text = "提取图片";
            c.Controls.Add(b);
            if (user_value != "")
            {
                c.Controls.Add(new LiteralControl("&nbsp;&nbsp;&nbsp;<a href='" + user_value + "' target=_blank>已上传</a>"));
            }
        }
        else if (type == "相关选择")
        {
            TextBox txt = new TextBox();
            txt.ID = id;
            txt.Width = 400;
            txt.Text = user_value;
            c.Controls.Add(txt);
            c.Controls.Add(new LiteralControl("&nbsp;&nbsp;<input id=\"Button4\" class=\"button\" type=\"button\" value=\"选择\"  onClick=\"window.open('x_article.aspx?editname=" + id + "&listid='+document.getElementById('" + id + "').value+'&sql=" + HttpUtility.UrlEncode(txt_value) + "');\"/>"));
        }
        else if (type == "下拉框")
        {
            DropDownList d = new DropDownList();
            d.ID = id;
            string[] list = Regex.Split(txt_value, "\r\n");
            for (int w = 0; w < list.Length; w++)
            {
                d.Items.Insert(0, list[w].ToString());
                d.Items[0].Value = list[w].ToString();
            }
            for (int w = 0; w < list.Length; w++)
            {
                // Both loops run list.Length times and the list holds exactly that many items, so
                // index w stays in range; matching compares option values exactly.
                if ((d.Items[w].Value == user_value))
                {
                    d.Items[w].Selected = true;
                }
            }
            c.Controls.Add(d);
        }
        else if (type == "单选按钮组")
        {
            RadioButtonList r = new RadioButtonList();
            r.ID = id;
            string[] list1 = Regex.Split(txt_value, "\r\n");
            for (int w = 0; w < list1.Length; w++)
            {
                r.Items.Insert(0, list1[w].ToString());
                r.Items[0].Value = list1[w].ToString();
                // This is a substring test, so a stored "ab" also selects an option "a". For
                // checkbox lists, the stored value is the "$我是分隔符$"-joined text written by get_kj,
                // so every saved option is found.
                if (user_value.IndexOf(list1[w].ToString()) > -1)
                {
                    r.Items[0].Selected = true;
                }
            }
            r.RepeatDirection = RepeatDirection.Horizontal;
            c.Controls.Add(r);
        }
        else if (type == "多选按钮组")
        {
            CheckBoxList r = new CheckBoxList();
            r.ID = id;
            string[] list1 = Regex.Split(txt_value, "\r\n");
            for (int w = 0; w < list1.Length; w++)
            {
                r.Items.Insert(0, list1[w].ToString());
                r.Items[0].Value = list1[w].ToString();
                if (user_value.IndexOf(list1[w].ToString()) > -1)
                {
                    r.Items[0].Selected = true;
                }
            }
            r.RepeatDirection = RepeatDirection.Horizontal;
            c.Controls.Add(r);

        }
        else
        {
            TextBox txt = new TextBox();
            txt.ID = id;
            txt.Width = 400;
            txt.Text = user_value;
            c.Controls.Add(txt);
        }
    }
    /// <summary>
    /// Returns the SQL literal for one field, wrapped in single quotes so Button1_Click1 can
    /// concatenate it directly. Text-like values go through my_b.c_string first. Some controls are
    /// found through form1 and others through the passed Table, but both reach the controls that
    /// Page_Load added to Table1. An unknown type, or a radio list with no selection, returns ""
    /// with no quotes.
    /// </summary>
    public string get_kj(Table c, string type, string id)
    {
        if (type == "文本框" || type == "文本域" || type == "标签" || type == "时间框")
        {
            TextBox txt = (TextBox)form1.FindControl(id);
            try
            {
                // This reassignment does not affect the return value of this branch.
                type = Request.QueryString["type"].ToString();
            }
            catch
            {
            }
            return "'" + my_b.c_string(txt.Text.ToString()) + "'";
        }
        else if (type == "文件框" || type == "缩略图" || type == "密码框" || type == "相关选择")
        {
            TextBox txt = (TextBox)form1.FindControl(id);
            try
            {
                type = Request.QueryString["type"].ToString();
            }
            catch
            {
            }
            // In edit mode an empty box keeps the stored column value, so a password, file or
            // thumbnail is not cleared when the user leaves it blank.
            if (type == "edit")
            {
                DataTable sd = my_c.GetTable("select * from " + my_b.get_value("u1", "" + System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "Model", "where id=" + qs_id("Model_id").ToString()) + " where id=" + qs_id("id").ToString());
                if (my_b.c_string(txt.Text.ToString()) == "")
                {
                    return "'" + sd.Rows[0][id].ToString() + "'";
                }
            }
            return "'" + my_b.c_string(txt.Text.ToString()) + "'";
        }
        else if (type == "编辑器")
        {
            string pic_size= my_c.GetTable("select * from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "sort where id=" + qs_id("classid") + "").Rows[0]["u10"].ToString();
            TextBox txt = (TextBox)form1.FindControl(id);
            string t=my_b.c_string(txt.Text.ToString());//得到html编辑器的代码；
            // The editor HTML may be rewritten by my_b.Download_pic and then by my_b.set_pic_size;
            // the result is passed through c_string again before quoting.
            if (Label1.Text.IndexOf("远程抓图") > -1)
            {
             t= my_b.Download_pic(t);
             
            }
            if (Label1.Text.IndexOf("自动改变图片大小") > -1)
            {
                t = my_b.set_pic_size(t, pic_size);
            }
            return "'" +my_b.c_string(t)+ "'";
        }

        else if (type == "数字")
        {
            // No "数字" branch exists in set_kj or set_kj_edit, so this finds the plain TextBox from
            // their default branch.
            TextBox txt = (TextBox)c.FindControl(id);
            return "'" + my_b.c_string(txt.Text.ToString()) + "'";
           
        }
        else if (type == "多选按钮组")
        {
            CheckBoxList r = (CheckBoxList)c.FindControl(id);
            string sort_name = "";
            for (int w = 0; w < r.Items.Count; w++)
            {
                if (r.Items[w].Selected)
                {
                    if (sort_name == "")
                    {
                        sort_name = r.Items[w].Text;
                    }
                    else
                    {
                        // Selected item texts are joined with "$我是分隔符$": choosing x and y gives
                        // 'x$我是分隔符$y', and choosing none gives ''.
                        sort_name = sort_name + "$我是分隔符$" + r.Items[w].Text;
                    }
                }
            }
            return "'" + sort_name + "'";
        }
        else if (type == "单选按钮组")
        {
            try
            {
                RadioButtonList r = (RadioButtonList)c.FindControl(id);
                return "'" + r.SelectedItem.Value + "'";
            }
            catch
            {
                // SelectedItem is null when nothing is chosen; the resulting exception is caught
                // here.
                return "";
            }
        }
        else if (type == "下拉框")
        {
            DropDownList d = (DropDownList)c.FindControl(id);
            return "'" + d.SelectedItem.Value + "'";
        }
        else
        {
            return "";
        }
    }
    /// <summary>
    /// Rebuilds the dynamic form on every request, postbacks included. ASP.NET only loads posted
    /// values into controls that exist again, and it can only raise their events if they are
    /// recreated before events fire, which is what lets get_kj and On_Button read user input.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // A missing "type" parameter throws here; the exception is caught, leaving type as "".
            type = Request.QueryString["type"].ToString();
        }
        catch
        {
        }
        if (type == "edit")
        {
            // Fields are ordered by u9 and then id; this order decides both the form layout and
            // the column order in Button1_Click1.
            Model_dt = my_c.GetTable("select * from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "Field where Model_id=" + qs_id("Model_id").ToString() + " order by u9,id");
            DataTable Model_u = my_c.GetTable("select * from " + my_b.get_value("u1", "" + System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "Model", "where id=" + qs_id("Model_id").ToString()) + " where id=" + qs_id("id").ToString());
            // One table row per field with three cells: the u2 label, the control, and an empty
            // third cell.
            int td_row = 1;
            int td_coll = 3;
            for (int i = 0; i < Model_dt.Rows.Count; i++)
            {
                for (int i2 = 0; i2 < td_row; i2++)
                {
                    TableRow tr = new TableRow();
                    for (int i3 = 0; i3 < td_coll; i3++)
                    {
                        TableCell tc = new TableCell();
                        if (i3 == 0)
                        {
                            tc.Controls.Add(new LiteralControl(Model_dt.Rows[i]["u2"].ToString()));
                            tc.CssClass = "tRight";
                        }
                        else if (i3 == 1)
                        {
                            // The stored record is looked up by the field's u1 value used as a
                            // column name, so every u1 must be a column of the model table; a
                            // missing record fails at Rows[0].
                            set_kj_edit(tc, Model_dt.Rows[i]["u6"].ToString(), Model_dt.Rows[i]["u1"].ToString(), Model_dt.Rows[i]["u8"].ToString(), Model_u.Rows[0][Model_dt.Rows[i]["u1"].ToString()].ToString());
                        }
                        tr.Cells.Add(tc);
                    }
                    Table1.Rows.Add(tr);
                }
            }



        }
        else if (type == "del")
        {
            string table_name = my_b.get_value("u1", "" + System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "Model", "where id=" + qs_id("Model_id").ToString());
            // qs_id keeps commas, so id=3,5 selects and deletes both records.
            DataTable sd = my_c.GetTable("select * from " + table_name + " where id in (" + qs_id("id").ToString() + ")");
            // For each record, the cleanup runs before the row is deleted, because the file paths
            // are read from the row itself.
            for (int i = 0; i < sd.Rows.Count; i++)
            {
                //删除文字中的图片数据。
                DataTable pic_sc = my_c.GetTable("select u6,u1 from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "Field where Model_id=" + qs_id("Model_id").ToString() + "");
                for (int s = 0; s < pic_sc.Rows.Count; s++)
                {
                    if (pic_sc.Rows[s]["u6"].ToString() == "编辑器")
                    {
                        my_b.del_article_pic(sd.Rows[i][pic_sc.Rows[s]["u1"].ToString()].ToString());//删除编辑器中的图片
                    }
                    if (pic_sc.Rows[s]["u6"].ToString() == "缩略图")//删除缩略图
                    {
                        my_b.del_pic(sd.Rows[i][pic_sc.Rows[s]["u1"].ToString()].ToString());

                    }
                    if (pic_sc.Rows[s]["u6"].ToString() == "文件框")//删除文件框中的附件
                    {
                        my_b.del_pic(sd.Rows[i][pic_sc.Rows[s]["u1"].ToString()].ToString());
                    }

                }
                // The static page path is the record's Filepath plus its id and ".html", the same
                // name that set_html's output is looked for under.
                my_b.del_pic(sd.Rows[i]["Filepath"].ToString() + sd.Rows[i]["id"].ToString() + ".html");//删除html文 件；
                my_c.genxin("delete from " + table_name + " where id=" + sd.Rows[i]["id"].ToString());//删除数据库记录
            }
            // The list URL is passed through my_b.tihuan with "&" and "fzw123" so it can sit
            // inside the errurl parameter.
            Response.Redirect("err.aspx?err=删除信息成功！马上跳转到信息列表页面！&errurl=" + my_b.tihuan("articles.aspx?classid=" + Request.QueryString["classid"].ToString() + "&Model_id=" + Request.QueryString["Model_id"].ToString() + "", "&", "fzw123") + "");
        }
        else
        {
            Model_dt = my_c.GetTable("select * from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "Field where Model_id=" + qs_id("Model_id").ToString() + " order by u9,id");
            int td_row = 1;
            int td_coll = 3;
            for (int i = 0; i < Model_dt.Rows.Count; i++)
            {
                for (int i2 = 0; i2 < td_row; i2++)
                {
                    TableRow tr = new TableRow();
                    for (int i3 = 0; i3 < td_coll; i3++)
                    {
                        TableCell tc = new TableCell();
                        if (i3 == 0)
                        {
                            tc.Controls.Add(new LiteralControl(Model_dt.Rows[i]["u2"].ToString()));
                            tc.CssClass = "tRight";
                        }
                        else if (i3 == 1)
                        {
                            set_kj(tc, Model_dt.Rows[i]["u6"].ToString(), Model_dt.Rows[i]["u1"].ToString(), Model_dt.Rows[i]["u8"].ToString());
                        }
                        tr.Cells.Add(tc);
                    }
                    Table1.Rows.Add(tr);
                }
            }
        }
        // When no thumbnail field exists, b is null, and the exception from attaching the handler
        // is caught. The handler must be attached on every request, because event wiring is not
        // kept between postbacks.
        Button b = (Button)form1.FindControl("tqtp");
        try
        {
            b.Command += new CommandEventHandler(On_Button);
        }
        catch
        {
 
        }
    }
     /// <summary>
     /// Handler for the "tqtp" button. It takes the posted HTML of the last editor field in field
     /// order, because each match overwrites str. If that HTML is not empty, it fills every
     /// thumbnail TextBox with my_b.get_images(str, 1).
     /// </summary>
     protected void On_Button(object sender, System.Web.UI.WebControls.CommandEventArgs e)
    {
        Model_dt = my_c.GetTable("select * from " + ConfigurationSettings.AppSettings["Prefix"].ToString() + "Field where Model_id=" + qs_id("Model_id").ToString() + " order by u9,id");
        string str = "";
        for (int i = 0; i < Model_dt.Rows.Count; i++)
        {
            if (Model_dt.Rows[i]["u6"].ToString()=="编辑器")
            {
                TextBox txt = (TextBox)form1.FindControl(Model_dt.Rows[i]["u1"].ToString());
                // Only the last editor field's content is used.
                str = my_b.c_string(txt.Text.ToString());

            }
        }
        if (str != "")
        {
            for (int i = 0; i < Model_dt.Rows.Count; i++)
            {
                if (Model_dt.Rows[i]["u6"].ToString() == "缩略图")
                {
                    TextBox txt = (TextBox)form1.FindControl(Model_dt.Rows[i]["u1"].ToString());
                    txt.Text = my_b.get_images(str, 1);//获取第一张图片
                }
            }
        }
    }
    /// <summary>
    /// Saves the posted form. It builds the column list and values from Model_dt in one pass order,
    /// so each column lines up with its get_kj literal. Edit runs an update followed by static page
    /// regeneration; any other type runs an insert and then generates the page for the new record.
    /// Both end with a redirect to err.aspx.
    /// </summary>
    protected void Button1_Click1(object sender, EventArgs e)
    {
        try
        {
            type = Request.QueryString["type"].ToString();
        }
        catch
        { }



        if (type == "edit")
        {
            // The model table name is the Model row's u1 for Model_id; with fields title and body,
            // the result is "update T set title='x',body='y' where id=7".
            string sql = "update " + my_b.get_value("u1", "" + System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "Model", "where id=" + qs_id("Model_id").ToString() + "") + " set ";
            for (int i = 0; i < Model_dt.Rows.Count; i++)
            {
                if (i == 0)
                {
                    sql = sql + Model_dt.Rows[i]["u1"].ToString() + "=" + get_kj(Table1, Model_dt.Rows[i]["u6"].ToString(), Model_dt.Rows[i]["u1"].ToString()) + "";
                }
                else
                {
                    sql = sql + "," + Model_dt.Rows[i]["u1"].ToString() + "=" + get_kj(Table1, Model_dt.Rows[i]["u6"].ToString(), Model_dt.Rows[i]["u1"].ToString()) + "";
                }
            }
            sql = sql + " where id=" + qs_id("id").ToString();
            // The record's filepath is read before the update and reused as the folder for the
            // regenerated page.
            string online_url = my_c.GetTable("select filepath from " + my_b.get_value("u1", "" + System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "Model", "where id=" + qs_id("Model_id").ToString() + "") + " where id=" + qs_id("id").ToString()).Rows[0]["filepath"].ToString();
            my_c.genxin(sql);
            set_html(qs_id("id").ToString(), online_url, qs_id("classid").ToString(), my_b.get_value("u1", "" + System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "Model", "where id=" + qs_id("Model_id").ToString() + ""), online_url);
            Response.Redirect("err.aspx?err=修改信息成功！马上跳转到信息列表页面！&errurl=" + my_b.tihuan("articles.aspx?classid=" + Request.QueryString["classid"].ToString() + "&Model_id=" + Request.QueryString["Model_id"].ToString() + "", "&", "fzw123"));

        }
        else
        {
            string sql = "insert into " + my_b.get_value("u1", "" + System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "Model", "where id=" + qs_id("Model_id").ToString() + "") + " ";


            sql = sql + "(";
            for (int i = 0; i < Model_dt.Rows.Count; i++)
            {
                if (i == 0)
                {
                    sql = sql + Model_dt.Rows[i]["u1"].ToString() + "";
                }
                else
                {
                    sql = sql + "," + Model_dt.Rows[i]["u1"].ToString() + "";
                }
            }
            // classid and Filepath are appended after the field columns, and their values are
            // added at the end of the values list in the same order.
            sql = sql + ",classid,Filepath) values (";
            for (int i = 0; i < Model_dt.Rows.Count; i++)
            {
                if (i == 0)
                {
                    sql = sql + get_kj(Table1, Model_dt.Rows[i]["u6"].ToString(), Model_dt.Rows[i]["u1"].ToString());
                }
                else
                {
                    sql = sql + "," + get_kj(Table1, Model_dt.Rows[i]["u6"].ToString(), Model_dt.Rows[i]["u1"].ToString());
                }
            }

             DateTime Today = DateTime.Now;
            string filename="";



           
            // The folder is the sort row's u7 followed by year, month and day with no zero
            // padding, so month 3, day 5 adds "35" after the year, and then a trailing "/".
            filename = my_b.get_value("u7", "" + System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "sort", "where id=" + qs_id("classid").ToString() + "") + Today.Year + "" + Today.Month + "" + Today.Day + "" + "/";///上传路径文件名

            sql = sql + "," + qs_id("classid").ToString() + ",'" + filename + "')";
           
            my_c.genxin(sql);

            // The new record's id is taken as the largest id in the model table right after the
            // insert.
            string guding_id = my_c.GetTable("select max(id) as id from " + my_b.get_value("u1", "" + System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "Model", "where id=" + qs_id("Model_id").ToString() + "") + "").Rows[0]["id"].ToString();

             // Folder and filepath are the same date-based folder that was stored in the Filepath
             // column.
             set_html(guding_id, filename, qs_id("classid").ToString(), my_b.get_value("u1", "" + System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "Model", "where id=" + qs_id("Model_id").ToString() + ""), filename);//生成文章的HTML文件

            Response.Redirect("err.aspx?err=增加信息成功！马上跳转到信息列表页面！&errurl=" + my_b.tihuan("articles.aspx?classid=" + Request.QueryString["classid"].ToString() + "&Model_id=" + Request.QueryString["Model_id"].ToString() + "", "&", "fzw123") + "");
        }
    }
}
