<%@ Page Language="C#" AutoEventWireup="true" Inherits="install_setup2" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>安装 - 网站和数据库</title></head>
<body><form id="form1" runat="server">
<h2>第二步：网站和数据库</h2>
<p>网站名称：<asp:TextBox ID="TextBox1" runat="server" /></p>
<p>网站网址：<asp:TextBox ID="TextBox2" runat="server" Text="http://127.0.0.1:8080/" /></p>
<p>数据库类型：<asp:RadioButtonList ID="RadioButtonList1" runat="server" RepeatDirection="Horizontal"><asp:ListItem Selected="True">SQL 2000</asp:ListItem><asp:ListItem>Access</asp:ListItem></asp:RadioButtonList></p>
<p>Access数据库路径：<asp:TextBox ID="TextBox3" runat="server" Text="data/fzw.mdb" /></p>
<p>SQL服务器：<asp:TextBox ID="TextBox4" runat="server" Text="127.0.0.1" /></p>
<p>数据库名：<asp:TextBox ID="TextBox5" runat="server" Text="fzw" /></p>
<p>用户名：<asp:TextBox ID="TextBox6" runat="server" Text="sa" /></p>
<p>密码：<asp:TextBox ID="TextBox7" runat="server" /></p>
<p>数据表前缀：<asp:TextBox ID="TextBox8" runat="server" Text="fzw_" /></p>
<p>安装脚本（.txt，可不选）：<asp:FileUpload ID="FileUpload1" runat="server" /></p>
<asp:ImageButton ID="ImageButton1" runat="server" AlternateText="下一步" ImageUrl="next.gif" OnClick="ImageButton1_Click1" />
</form></body></html>
