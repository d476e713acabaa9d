<%@ Page Language="C#" AutoEventWireup="true" Inherits="Execution" %>
