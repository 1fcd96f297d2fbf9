<%@ Control Language="C#" AutoEventWireup="true" Inherits="coursebranchsemester_ascx" %>
