<%@ Page Language="C#" MasterPageFile="~/CAPMaster.master" AutoEventWireup="true" CodeBehind="internalmarks_analysis.aspx.cs" Inherits="Examinations_internalmarks_analysis" Title="Internal Marks Analysis" %>
<%@ Register Src="~/CourseBranchSemester.ascx" TagName="CourseBranchSemester" TagPrefix="uc" %>
<asp:Content ID="capContent" ContentPlaceHolderID="CapPlaceHolder" runat="Server">
    <script type="text/javascript" language="javascript">
        function _onBodyLoad() {
            _fillExamTypes();
        }
        function _fillExamTypes() {
            $('#spnExams').html('');
            if ($('#ddlCourse').val() == '0' || $('#ddlSemester').val() == '0')
                return;
            var res = Examinations_internalmarks_analysis.getExamNames($('#ddlCourse').val(), $('#ddlSemester').val());
            $('#spnExams').html(res.error == null ? res.value : res.error.Message);
        }
        function _onCancelClick() {
            $('#divReport').html('');
            $('#divDetails').html('');
        }
        // The counts of the seven percentage bands; each band's list is kept hidden until asked for.
        function _onShowClick() {
            _onCancelClick();
            if ($('#ddlCourse').val() == '0' || $('#ddlBranch').val() == '0' || $('#ddlSemester').val() == '0' || !$('#ddlExam').length || $('#ddlExam').val() == '0') {
                alert('Select course, branch, semester and exam');
                return;
            }
            var res = Examinations_internalmarks_analysis.ShowAnalysis($('#ddlCourse').val(), $('#ddlBranch').val(), $('#ddlSemester').val(), $('#ddlSection').val(),
                $('#ddlExam').val(), $('#ddlExam option:selected').text(), $('#ddlCourse option:selected').text(), $('#ddlBranch option:selected').text(),
                $('#ddlSemester option:selected').text());
            if (res.error != null) { alert(res.error.Message); return; }
            var parts = res.value.split('~');
            $('#divReport').html(parts[0]);
            $('#divDetails').html(parts.length > 1 ? parts[1] : '');
        }
        function _showDetails(band, count) {
            if (count == 0) return;
            for (var i = 1; i <= 7; i++) $('#div' + i).hide();
            $('#div' + band).show();
        }
        function _divClose(band) {
            $('#div' + band).hide();
        }
        // Opens or closes the marks row of a student (img<band>_<n> -> tr<band>_<n>).
        function _onImageClick(img) {
            var tr = $('#' + img.id.replace('img', 'tr'));
            tr.toggle();
            img.src = tr.is(':visible') ? '../Images/minus.jpg' : '../Images/plus.jpg';
            img.title = tr.is(':visible') ? 'Collapse' : 'Expand to view marks';
        }
    </script>
    <center>
        <table width="90%" cellspacing="0" cellpadding="2">
            <tr><td class="pageHead">Examinations - <span class="subHead">Internal Marks Analysis</span></td></tr>
            <tr><td><asp:Label ID="lblError" runat="server" CssClass="style24"></asp:Label></td></tr>
            <tr><td><uc:CourseBranchSemester ID="CourseBranchSemester1" runat="server" /></td></tr>
            <tr><td align="left">Exam : <span id="spnExams"></span>
                <input type="button" class="buttonStyle" value="Show" onclick="_onShowClick()" /></td></tr>
            <tr><td><div id="divReport"></div><div id="divDetails"></div></td></tr>
        </table>
    </center>
</asp:Content>
