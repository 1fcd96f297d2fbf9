<%@ Page Language="C#" MasterPageFile="~/CAPMaster.master" Theme="DefaultTheme" AutoEventWireup="true" CodeBehind="updaterollnos.aspx.cs" Inherits="Examinations_updaterollnos" Title="Untitled Page" %>
<%@ Register Src="~/CourseBranchSemester.ascx" TagName="CourseBranchSemester" TagPrefix="uc" %>
<asp:Content ID="capContent" ContentPlaceHolderID="CapPlaceHolder" Runat="Server">
<center>
<table>
                <tr >
            <td style="width:110px;" align="right">Year</td><td>:</td>
            <td align="left">
                <uc:CourseBranchSemester ID="CourseBranchSemester1" runat="server" />
</td></tr>
<tr><td><input type="button" id="btnShow" value="Show" class="buttonStyle" onclick="_showStudents()" /></td></tr>
<tr><td>&nbsp;</td></tr>
<tr><td><div id="divStudents"></div></td></tr>
</table>
</center>
</asp:Content>
