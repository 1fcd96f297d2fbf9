<%@ Page Language="C#" MasterPageFile="~/CAPMaster.master" Theme="DefaultTheme" AutoEventWireup="true" CodeBehind="alumini_marks.aspx.cs" Inherits="Examinations_alumini_marks" Title="Alumini Students Marks" %>

<asp:Content ID="capContent" ContentPlaceHolderID="CapPlaceHolder" Runat="Server">
    <div>
        <table style="width:80%">
            <tr>
                <td style="width:30%" align="right">
                   Course
                </td>
                <td>
                    :
                </td>
                <td align="left">
                    <asp:DropDownList ID="ddlCourse" runat="server" Width="30%">
                    </asp:DropDownList></td>
            </tr>
            <tr>
                <td align="right">Batch</td>
                <td>:</td>
                <td align="left"><asp:DropDownList ID="ddlYear" runat="server"  Width="30%"></asp:DropDownList></td>
            </tr>
<tr><td colspan="3" align="center"><input type="button" id="btnShow" value="Show" onclick="_showReport()" /></td></tr>
        </table>
    </div>
</asp:Content>
