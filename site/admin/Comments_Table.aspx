<%@ Page Language="C#" AutoEventWireup="true" Inherits="admin_Comments_Table" %>
<%@ Register TagPrefix="uc1" TagName="yanz" Src="~/admin/yanz.ascx" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>评论管理</title></head>
<body><form id="form1" runat="server">
<uc1:yanz ID="Yanz1" runat="server" />
<h2>评论管理</h2>
<p>搜索：<asp:TextBox ID="TextBox1" runat="server" /><asp:Button ID="Button1" runat="server" Text="搜索" OnClick="Button1_Click" /></p>
<table>
<tr><td>编号</td><td>评论人</td><td>内容</td><td>状态</td><td>回复</td><td>时间</td><td>操作</td></tr>
<asp:Repeater ID="Repeater1" runat="server"><ItemTemplate>
<tr><td><%# Eval("id") %></td><td><%# Eval("u2") %></td><td><a href="<%# set_c_url(Eval("u5").ToString(), Eval("u1").ToString()) %>" target="_blank"><%# Eval("u3") %></a></td><td><%# Eval("u4") %></td><td><%# Eval("u9") %></td><td><%# Eval("dtime") %></td>
<td><a href="Comments_Table_add.aspx?type=edit&id=<%# Eval("id") %>">回复</a> | <a href="Comments_Table_add.aspx?type=sh&id=<%# Eval("id") %>">审核</a> | <a href="Comments_Table_add.aspx?type=del&id=<%# Eval("id") %>" onclick="return confirm('确定删除?');">删除</a></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<p><asp:Literal ID="Literal1" runat="server" /></p>
</form></body></html>
