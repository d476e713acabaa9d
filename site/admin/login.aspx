<%@ Page Language="C#" AutoEventWireup="true" Inherits="admin_login" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>后台登录</title></head>
<body><form id="form1" runat="server">
<h2>后台登录</h2>
<p>用户名：<asp:TextBox ID="TextBox1" runat="server" /></p>
<p>密码：<asp:TextBox ID="TextBox2" runat="server" TextMode="Password" /></p>
<asp:Button ID="Button1" runat="server" Text="登录" OnClick="Button1_Click" />
</form></body></html>
