<%@ Page Language="C#" AutoEventWireup="true" Inherits="admin_articles_add" %>
<%@ Register TagPrefix="uc1" TagName="yanz" Src="~/admin/yanz.ascx" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>信息</title></head>
<body><form id="form1" runat="server">
<uc1:yanz ID="Yanz1" runat="server" />
<h2>增加/修改信息</h2>
<asp:Label ID="Label1" runat="server" Visible="false" />
<asp:Table ID="Table1" runat="server" />
<asp:Button ID="Button1" runat="server" Text="保存" OnClick="Button1_Click1" />
</form></body></html>
