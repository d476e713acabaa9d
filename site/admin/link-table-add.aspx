<%@ Page Language="C#" AutoEventWireup="true" Inherits="admin_Link_Table_add" %>
<%@ Register TagPrefix="uc1" TagName="yanz" Src="~/admin/yanz.ascx" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>友情链接</title></head>
<body><form id="form1" runat="server">
<uc1:yanz ID="Yanz1" runat="server" />
<h2>增加/修改友情链接</h2>
<p>网站名称：<asp:TextBox ID="TextBox1" runat="server" /></p>
<p>网址：<asp:TextBox ID="TextBox2" runat="server" /></p>
<p>Logo：<asp:TextBox ID="TextBox3" runat="server" /> <input type="button" value="上传图片" onclick="window.open('shangchuan.aspx?editname=TextBox3&Extension=图片','','width=620,height=200');" /></p>
<p>说明：<asp:TextBox ID="TextBox4" runat="server" /></p>
<p><asp:CheckBox ID="CheckBox1" runat="server" Text="首页显示" /></p>
<p>排序：<asp:TextBox ID="TextBox5" runat="server" /></p>
<asp:Button ID="Button1" runat="server" Text="保存" OnClick="Button1_Click1" />
</form></body></html>
