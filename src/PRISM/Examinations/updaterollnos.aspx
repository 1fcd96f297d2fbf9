<%@ Page Language="C#" MasterPageFile="~/CAPMaster.master" Theme="DefaultTheme" AutoEventWireup="true" CodeBehind="updaterollnos.aspx.cs" Inherits="Examinations_updaterollnos" Title="Untitled Page" %>
<%@ Register Src="~/CourseBranchSemester.ascx" TagName="CourseBranchSemester" TagPrefix="uc" %>
<asp:Content ID="capContent" ContentPlaceHolderID="CapPlaceHolder" Runat="Server">
<script type="text/javascript">
function _onBodyLoad() { _onCancelClick(); }
function _onCancelClick() { $('#divStudents').html(''); }
function _showStudents() {
    if ($('#ddlCourse').val() == 0 || $('#ddlBranch').val() == 0 || $('#ddlSemester').val() == 0) { alert('Please select course, branch and semester !'); return; }
    var res = Examinations_updaterollnos.ShowStudents($('#ddlCourse').val(), $('#ddlBranch').val(), $('#ddlSemester').val(), $('#ddlSection').val());
    $('#divStudents').html(res.error ? res.error.Message : res.value);
}
function _onCheck(chk) { document.getElementById(chk.id.replace('chk', 'txt')).disabled = !chk.checked; }
function _updateRollNos() {
    var ids = '', rollNos = '';
    $('#tblStudents input:checkbox:checked').each(function () { ids += this.title + ','; rollNos += $('#' + this.id.replace('chk', 'txt')).val() + ','; });
    if (ids == '') { alert('Please select students !'); return; }
    var res = Examinations_updaterollnos.UpdateRollNos(ids, rollNos, $('#ddlCourse').val(), $('#ddlBranch').val(), $('#ddlSemester').val());
    alert(res.error ? res.error.Message : res.value);
    _showStudents();
}
</script>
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
