<%@ Page Language="C#" AutoEventWireup="true" Inherits="admin_err" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><meta http-equiv="refresh" content="2;url=<%= errurl %>" /><title>提示信息</title></head>
<body><p id="err"><%= err %></p><a id="errurl" href="<%= errurl %>">如果没有自动跳转，请点击这里</a></body></html>
