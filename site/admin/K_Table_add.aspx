<%@ Page Language="C#" AutoEventWireup="true" Inherits="admin_K_Table_add" %>
<%@ Register TagPrefix="uc1" TagName="yanz" Src="~/admin/yanz.ascx" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>关键字</title></head>
<body><form id="form1" runat="server">
<uc1:yanz ID="Yanz1" runat="server" />
<h2>增加/修改关键字</h2>
<p>关键字：<asp:TextBox ID="TextBox1" runat="server" /></p>
<p>状态：<asp:RadioButtonList ID="RadioButtonList1" runat="server" RepeatDirection="Horizontal" /></p>
<p>链接：<asp:TextBox ID="TextBox2" runat="server" /></p>
<p>说明：<asp:TextBox ID="TextBox3" runat="server" /></p>
<p>时间：<asp:TextBox ID="TextBox4" runat="server" /></p>
<asp:Button ID="Button1" runat="server" Text="保存" OnClick="Button1_Click1" />
</form></body></html>
