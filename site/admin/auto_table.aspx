<%@ Page Language="C#" AutoEventWireup="true" Inherits="admin_auto_table" %>
<%@ Register TagPrefix="uc1" TagName="yanz" Src="~/admin/yanz.ascx" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>信息列表</title></head>
<body><form id="form1" runat="server">
<uc1:yanz ID="Yanz1" runat="server" />
<p>关键字：<asp:TextBox ID="TextBox1" runat="server" /><asp:Button ID="Button1" runat="server" Text="搜索" OnClick="Button1_Click1" /></p>
<asp:Literal ID="Literal2" runat="server" />
<p><asp:Literal ID="Literal1" runat="server" /></p>
</form></body></html>
