<%@ Page Language="C#" AutoEventWireup="true" Inherits="admin_Comments_Table_add" %>
<%@ Register TagPrefix="uc1" TagName="yanz" Src="~/admin/yanz.ascx" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>评论回复</title></head>
<body><form id="form1" runat="server">
<uc1:yanz ID="Yanz1" runat="server" />
<h2>修改/回复评论</h2>
<p>内容：<asp:TextBox ID="TextBox1" runat="server" TextMode="MultiLine" /></p>
<p>评论人：<asp:TextBox ID="TextBox2" runat="server" /></p>
<p>评论时间：<asp:TextBox ID="TextBox3" runat="server" /></p>
<p>回复：<asp:TextBox ID="TextBox4" runat="server" TextMode="MultiLine" /></p>
<p>回复时间：<asp:TextBox ID="TextBox5" runat="server" /></p>
<asp:Button ID="Button1" runat="server" Text="保存" OnClick="Button1_Click1" />
</form></body></html>
