<%@ Control Language="C#" AutoEventWireup="true" Inherits="admin_yanz" %>
