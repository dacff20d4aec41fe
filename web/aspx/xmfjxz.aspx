<%@ Page Language="C#" AutoEventWireup="false" Inherits="galdevio.aspx.xmfjxz" %>
