<%@ Page Language="C#" AutoEventWireup="true" Inherits="admin_K_Table" %>
<%@ Register TagPrefix="uc1" TagName="yanz" Src="~/admin/yanz.ascx" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>关键字管理</title></head>
<body><form id="form1" runat="server">
<uc1:yanz ID="Yanz1" runat="server" />
<h2>关键字管理</h2>
<p><a href="K_Table_add.aspx">增加关键字</a> 关键字：<asp:TextBox ID="TextBox1" runat="server" /><asp:Button ID="Button1" runat="server" Text="搜索" OnClick="Button1_Click" /></p>
<table>
<tr><td>编号</td><td>关键字</td><td>状态</td><td>链接</td><td>说明</td><td>时间</td><td>操作</td></tr>
<asp:Repeater ID="Repeater1" runat="server"><ItemTemplate>
<tr><td><%# Eval("id") %></td><td><%# Eval("u1") %></td><td><%# Eval("u2") %></td><td><%# Eval("u3") %></td><td><%# Eval("u4") %></td><td><%# Eval("dtime") %></td>
<td><a href="K_Table_add.aspx?type=edit&id=<%# Eval("id") %>">修改</a> | <a href="K_Table_add.aspx?type=del&id=<%# Eval("id") %>" onclick="return confirm('确定删除?');">删除</a></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<p><asp:Literal ID="Literal1" runat="server" /></p>
</form></body></html>
