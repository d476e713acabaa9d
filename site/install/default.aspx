<%@ Page Language="C#" AutoEventWireup="true" Inherits="install_Default" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>安装 - 协议</title></head>
<body><form id="form1" runat="server">
<h2>第一步：安装协议</h2>
<p>本系统可以免费使用，安装即表示你同意本协议。</p>
<asp:CheckBox ID="CheckBox1" runat="server" AutoPostBack="true" Text="我已阅读并同意本协议" OnCheckedChanged="CheckBox1_CheckedChanged" />
<asp:ImageButton ID="ImageButton1" runat="server" Enabled="false" AlternateText="下一步" ImageUrl="next.gif" OnClick="ImageButton1_Click1" />
</form></body></html>
