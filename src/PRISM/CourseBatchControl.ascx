<%@ Control Language="C#" AutoEventWireup="true" Inherits="coursebatchcontrol_ascx" %>
