<%@ Page Language="C#" MasterPageFile="~/CAPMaster.master" Theme="DefaultTheme" AutoEventWireup="true" CodeBehind="alumini_marks.aspx.cs" Inherits="Examinations_alumini_marks" Title="Alumini Students Marks" %>

<asp:Content ID="capContent" ContentPlaceHolderID="CapPlaceHolder" Runat="Server">
<script type="text/javascript">
function _onBodyLoad() { _fillSemestersNBranches(); }
function _fillSemestersNBranches() {
    $('#divReport').html('');
    var res = Examinations_alumini_marks.FillSemesters($('#<%=ddlCourse.ClientID %>').val());
    var lists = (res.value || '~').split('~');
    $('#spnSemester').html(lists[0]);
    $('#spnBranch').html(lists[1]);
}
function _showReport() {
    if ($('#ddlSemester').val() == 0 || $('#<%=ddlYear.ClientID %>').val() == '-Select-') { alert('Please select semester and batch !'); return; }
    var res = Examinations_alumini_marks.ShowExternalMarks($('#<%=ddlCourse.ClientID %>').val(), $('#ddlBranch').val(), $('#ddlSemester').val(), $('#<%=ddlYear.ClientID %>').val());
    $('#divReport').html(res.error ? res.error.Message : (res.value == '' ? 'No marks !' : res.value));
}
</script>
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
                <td align="right">Semester</td>
                <td>:</td>
                <td align="left"><span id="spnSemester"></span></td>
            </tr>
            <tr>
                <td align="right">Branch</td>
                <td>:</td>
                <td align="left"><span id="spnBranch"></span></td>
            </tr>
            <tr>
                <td align="right">Batch</td>
                <td>:</td>
                <td align="left"><asp:DropDownList ID="ddlYear" runat="server"  Width="30%"></asp:DropDownList></td>
            </tr>
<tr><td colspan="3" align="center"><input type="button" id="btnShow" value="Show" onclick="_showReport()" /></td></tr>
        </table>
        <div id="divReport"></div>
    </div>
</asp:Content>
