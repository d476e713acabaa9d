<%@ Page Language="C#" AutoEventWireup="true" Inherits="admin_set_content" %>
<%@ Register TagPrefix="uc1" TagName="yanz" Src="~/admin/yanz.ascx" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>图片采集</title></head>
<body><form id="form1" runat="server">
<uc1:yanz ID="Yanz1" runat="server" />
<asp:Button ID="Button1" runat="server" Text="开始" OnClick="Button1_Click" /> <asp:Button ID="Button2" runat="server" Text="停止" />
</form></body></html>
