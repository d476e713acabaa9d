<%@ Page Language="C#" AutoEventWireup="true" Inherits="install_setup3" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>安装 - 管理员</title></head>
<body><form id="form1" runat="server">
<h2>第三步：管理员帐号</h2>
<p>管理员：<asp:TextBox ID="TextBox1" runat="server" Text="admin" /></p>
<p>密码：<asp:TextBox ID="TextBox2" runat="server" TextMode="Password" /></p>
<p>确认密码：<asp:TextBox ID="TextBox3" runat="server" TextMode="Password" /></p>
<asp:Label ID="Label3" runat="server" ForeColor="Red" />
<asp:ImageButton ID="ImageButton2" runat="server" AlternateText="上一步" ImageUrl="back.gif" OnClick="ImageButton2_Click1" />
<asp:ImageButton ID="ImageButton1" runat="server" AlternateText="完成" ImageUrl="next.gif" OnClick="ImageButton1_Click1" />
</form></body></html>
