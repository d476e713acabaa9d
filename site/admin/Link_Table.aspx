<%@ Page Language="C#" AutoEventWireup="true" Inherits="admin_Link_Table" %>
<%@ Register TagPrefix="uc1" TagName="yanz" Src="~/admin/yanz.ascx" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>友情链接管理</title></head>
<body><form id="form1" runat="server">
<uc1:yanz ID="Yanz1" runat="server" />
<h2>友情链接管理</h2>
<p><a href="link-table-add.aspx">增加友情链接</a> 网站名称：<asp:TextBox ID="TextBox1" runat="server" /><asp:Button ID="Button1" runat="server" Text="搜索" OnClick="Button1_Click" /></p>
<table>
<tr><td>编号</td><td>网站名称</td><td>网址</td><td>Logo</td><td>首页</td><td>排序</td><td>操作</td></tr>
<asp:Repeater ID="Repeater1" runat="server"><ItemTemplate>
<tr><td><%# Eval("id") %></td><td><%# Eval("u1") %></td><td><%# Eval("u2") %></td><td><%# Eval("u3") %></td><td><%# Eval("u5") %></td><td><%# Eval("u6") %></td>
<td><a href="link-table-add.aspx?type=edit&id=<%# Eval("id") %>">修改</a> | <a href="link-table-add.aspx?type=del&id=<%# Eval("id") %>" onclick="return confirm('确定删除?');">删除</a></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<p><asp:Literal ID="Literal1" runat="server" /></p>
</form></body></html>
