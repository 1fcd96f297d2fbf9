<%@ Page Language="C#" MasterPageFile="~/CAPMaster.master" Theme="DefaultTheme" AutoEventWireup="true" CodeBehind="externalmarks_report.aspx.cs" Inherits="Examinations_externalmarks_report" Title="External Marks Reports" %>
<%@ Register Src="~/CourseBranchSemester.ascx" TagName="CourseBranchSemester" TagPrefix="uc" %>
<asp:Content ID="capContent" ContentPlaceHolderID="CapPlaceHolder" Runat="Server">
<script type="text/javascript" src="../ajax/coursebatchcontrol_ascx,PRISM.ashx"></script>
<script type="text/javascript" src="../ajax/registrationsbysubject,PRISM.ashx"></script>
<script type="text/javascript">
function _onBodyLoad() { _onCancelClick(); }
function _onCancelClick() { $('#divReport').html(''); $('#divSupply').hide(); }
function ClearResult() { _onCancelClick(); }
// Course chosen: its semesters are also the marks semesters; its batches fill the batch list.
function _onCourseChange() {
    _onCancelClick();
    $('#ddlMarksSemester').html($('#ddlSemester').html());
    var dt = coursebatchcontrol_ascx.GetBatches($('#ddlCourse').val()).value;
    var s = document.getElementById('ddlBatch');
    s.options.length = 1;
    for (var i = 0; dt && i < dt.Rows.length; i++) s.options[s.options.length] = new Option(dt.Rows[i].batch, dt.Rows[i].batch);
    _fillSubjects();
}
function _fillSubjects() {
    _onCancelClick();
    var res = registrationsbysubject.GetSubjects($('#ddlCourse').val(), $('#ddlBranch').val(), $('#ddlMarksSemester').val(), '0');
    $('#spnSubject').html(res.error ? res.error.Message : res.value);
}
function _text(id) { return $('#' + id).val() == 0 ? '' : $('#' + id + ' option:selected').text(); }
function _showReport() {
    var report = $('input[name=rbReport]:checked').val(), old = $('#chkOld').is(':checked');
    var course = $('#ddlCourse').val(), branch = $('#ddlBranch').val(), semester = $('#ddlSemester').val(), section = $('#ddlSection').val();
    var marksSemester = $('#ddlMarksSemester').val(), batch = $('#ddlBatch').val(), subject = $('#ddlSubject').val() || 0;
    var showType = $('#ddlShowType').val(), sorting = $('#ddlSorting').val(), hostelers = $('#chkHostelers').is(':checked');
    var allYears = report.charAt(0) == 'Y';
    if (course == 0 || branch == 0) { alert('Please select course and branch !'); return; }
    if (batch == 0 && semester == 0) { alert('Please select batch or semester !'); return; }
    if (batch == 0 && (allYears && report != 'YGF' || report == 'M' && old)) { alert('Please select batch !'); return; }
    if (allYears && semester == 0) { alert('Please select the current semester !'); return; }
    if (!allYears && marksSemester == 0) { alert('Please select marks semester !'); return; }
    var P = Examinations_externalmarks_report, res;
    if (report == 'M' && old) res = P.ShowExternalMarks_Old(course, branch, semester, marksSemester, section, batch, _text('ddlMarksSemester'), _text('ddlSemester'), sorting);
    else if (report == 'M') res = P.ShowExternalMarks(course, branch, semester, marksSemester, section, batch, _text('ddlMarksSemester'), _text('ddlSemester'), sorting, showType, hostelers, subject);
    else if (report == 'Y' && old) res = P.ShowAllYearsMarks_Old(course, branch, semester, batch, sorting, section);
    else if (report == 'Y') res = P.ShowAllYearsMarks(course, branch, semester, batch, sorting, section, showType, hostelers);
    else if (report == 'G') res = P.ShowExternalMarks_Grades(course, branch, semester, marksSemester, section, batch, showType, _text('ddlCourse'), _text('ddlBranch'), _text('ddlMarksSemester'), sorting, hostelers, subject);
    else if (report == 'YG') res = P.ShowAllYearsGrades(course, branch, semester, section, batch, showType, _text('ddlCourse'), _text('ddlBranch'), sorting, hostelers);
    else if (report == 'GF') res = P.ShowExternalMarks_Grades_SGPAForFailed(course, branch, semester, marksSemester, section, batch, showType, _text('ddlCourse'), _text('ddlBranch'), _text('ddlMarksSemester'), sorting);
    else res = P.ShowAllYearsGrades_SGPAForFailed(course, branch, semester, section, batch, showType, _text('ddlCourse'), _text('ddlBranch'), sorting);
    $('#divReport').html(res.error ? res.error.Message : (res.value == '' ? "<span class='style24'>No marks !</span>" : res.value));
}
// Supplementary exams of a subject: a table given as text, or the hidden block inside the cell.
function _showSupplyDetails(x) {
    if (typeof x == 'string') {
        var e = window.event;
        $('#divSupply').html(x).css({ left: (e ? e.pageX + 10 : 0) + 'px', top: (e ? e.pageY + 10 : 0) + 'px' }).show();
    } else {
        $(x).find('div').show();
    }
}
function _hideSupplyDetails(el) { $(el).find('div').hide(); $('#divSupply').hide(); }
</script>
<center>
<table>
    <tr><td align="left" colspan="2"><uc:CourseBranchSemester ID="CourseBranchSemester1" runat="server" CourseMethods="_onCourseChange();" BranchMethods="_fillSubjects();" SemesterMethods="_onCancelClick();" SectionMethods="_onCancelClick();" /></td></tr>
    <tr>
        <td align="left">
            Marks Semester <select id="ddlMarksSemester" onchange="_fillSubjects()"><option value="0">-Select-</option></select>
            Batch <select id="ddlBatch" onchange="_onCancelClick()"><option value="0">-Select-</option></select>
            Subject <span id="spnSubject"></span>
        </td>
    </tr>
    <tr>
        <td align="left">
            <input type="radio" name="rbReport" value="M" checked="checked" onclick="_onCancelClick()" />Marks
            <input type="radio" name="rbReport" value="Y" onclick="_onCancelClick()" />All Years Marks
            <input type="radio" name="rbReport" value="G" onclick="_onCancelClick()" />Grades
            <input type="radio" name="rbReport" value="YG" onclick="_onCancelClick()" />All Years Grades
            <input type="radio" name="rbReport" value="GF" onclick="_onCancelClick()" />Grades (SGPA for failed)
            <input type="radio" name="rbReport" value="YGF" onclick="_onCancelClick()" />All Years Grades (SGPA for failed)
            <input type="checkbox" id="chkOld" onclick="_onCancelClick()" />Old Layout
        </td>
    </tr>
    <tr>
        <td align="left">
            Show <select id="ddlShowType" onchange="_onCancelClick()"><option value="A">All</option><option value="P">Passed</option><option value="F">Failed</option></select>
            Sort By <select id="ddlSorting" onchange="_onCancelClick()"><option value="">Roll No</option><option value="desc">Highest First</option><option value="asc">Lowest First</option></select>
            <input type="checkbox" id="chkHostelers" onclick="_onCancelClick()" />Hostellers
            <input type="button" id="btnShow" value="Show" class="buttonStyle" onclick="_showReport()" />
        </td>
    </tr>
</table>
</center>
<div id="divReport"></div>
<div id="divSupply" style="display:none;position:absolute;z-index:999;background-color:Pink"></div>
</asp:Content>
