<%@ Page Language="C#" MasterPageFile="~/CAPMaster.master" AutoEventWireup="true" CodeBehind="internalmarks_entry.aspx.cs" Inherits="Examinations_internalmarks_entry" Title="Internal Marks Entry" %>
<%@ Register Src="~/CourseBranchSemester.ascx" TagName="CourseBranchSemester" TagPrefix="uc" %>
<asp:Content ID="capContent" ContentPlaceHolderID="CapPlaceHolder" runat="Server">
    <script type="text/javascript" language="javascript">
        function _onBodyLoad() {
            _fillExamTypes();
        }
        function _selection() {
            return { course: $('#ddlCourse').val(), branch: $('#ddlBranch').val(), semester: $('#ddlSemester').val(),
                section: $('#ddlSection').val(), exam: $('#ddlExam').length ? $('#ddlExam').val() : '0' };
        }
        // Shows the marks of the chosen class and exam (again, after a save or Cancel); clears them
        // while something is not chosen.
        function _onDropDownChange() {
            var s = _selection();
            $('#divMarks').html('');
            if (s.course == '0' || s.branch == '0' || s.semester == '0' || s.exam == '0')
                return;
            var res = Examinations_internalmarks_entry.ShowInternalMarks(s.course, s.branch, s.semester, s.section, s.exam, true, true, true);
            if (res.error != null) { alert(res.error.Message); return; }
            if (res.value == 'SE') { alert('Session expired, please sign in again'); return; }
            $('#divMarks').html(res.value);
        }
        function _fillExamTypes() {
            var s = _selection();
            $('#spnExams').html('');
            if (s.course == '0' || s.semester == '0')
                return;
            var res = Examinations_internalmarks_entry.getExamNames(s.course, s.semester);
            $('#spnExams').html(res.error == null ? res.value : res.error.Message);
        }
        function _onClickCheckBox(chk) {
            $('#tblMarks tr').each(function (i, tr) {
                if (i < 2) return;
                $(tr).find('td').each(function (j, td) {
                    var type = $('#tblMarks tr:eq(1) td:eq(' + j + ') span:eq(1)').text();
                    if (type == 'L') $(td).find('input').prop('disabled', !chk.checked);
                });
            });
        }
        function _onTBFocus(e) {
            var tb = e.target || e.srcElement;
            tb.style.backgroundColor = '#FFFFCC';
            tb.select();
        }
        // A mark is 'A' (absent), empty, or a number from 0 to the max marks of its column.
        function _onTBlur(e) {
            var tb = e.target || e.srcElement;
            tb.style.backgroundColor = '';
            var v = $.trim(tb.value);
            if (v == '' || v == 'A' || v == 'a') return;
            var col = $(tb).closest('td').index();
            var type = $('#tblMarks tr:eq(1) td:eq(' + col + ') span:eq(1)').text();
            var max = parseFloat(type == 'L' ? $('#spnLab').text() : $('#spnTheory').text());
            if (isNaN(v) || parseFloat(v) < 0 || (max > 0 && parseFloat(v) > max)) {
                alert('Enter marks from 0 to ' + max + ", or 'A' for absent");
                tb.value = '';
                tb.focus();
            }
        }
        // The marks of the open columns, student by student.
        function _onSaveClick() {
            var heads = $('#tblMarks tr:eq(1) td'), rows = $('#tblMarks tr').slice(2, -1);
            var subjects = [], cols = [], rollNos = [], marks = [];
            heads.each(function (j, td) {
                if (j > 1 && rows.length > 0 && !$(rows[0]).find('td:eq(' + j + ') input').prop('disabled')) {
                    subjects.push(parseInt(td.title, 10));
                    cols.push(j);
                }
            });
            rows.each(function (i, tr) {
                rollNos.push($.trim($(tr).find('td:eq(0)').text()));
                for (var k = 0; k < cols.length; k++)
                    marks.push($.trim($(tr).find('td:eq(' + cols[k] + ') input').val()));
            });
            var res = Examinations_internalmarks_entry.SaveMarks($('#spnTable').text(), _selection().exam, subjects, rollNos, marks);
            _showResult(res, 'Marks saved successfully');
        }
        function _onDeleteClick() {
            var subjects = [];
            $('#tblMarks tr:eq(1) input:checkbox:checked').each(function () { subjects.push(parseInt(this.value, 10)); });
            if (subjects.length == 0) { alert('Tick the subjects whose marks are to be deleted'); return; }
            if (!confirm('Delete the marks of the ticked subjects?')) return;
            var res = Examinations_internalmarks_entry.DeleteInternalMarks(_selection().exam, $('#spnTable').text(), subjects);
            _showResult(res, 'Marks deleted');
        }
        // Uploads the workbook (stored as TempPhotos/IM_<session><ext>), then imports its sheet.
        function _onImportClick() {
            var s = _selection(), file = document.getElementById('fileMarks').files[0];
            if (s.course == '0' || s.branch == '0' || s.semester == '0' || s.exam == '0' || s.exam == '-2') { alert('Select course, branch, semester and exam'); return; }
            if (!file) { alert('Choose the workbook'); return; }
            var data = new FormData();
            data.append('file', file);
            $.ajax({ url: '../UploadFile.aspx?prefix=IM', type: 'POST', data: data, processData: false, contentType: false,
                success: function (ext) {
                    var res = Examinations_internalmarks_entry.ImportMarks(s.course, s.branch, s.semester, s.section, s.exam, ext, $('#txtSheet').val());
                    if (res.error == null && res.value != '') { alert(res.value); _onDropDownChange(); }
                    else _showResult(res, 'Marks imported successfully');
                },
                error: function (xhr) { alert(xhr.responseText); } });
        }
        function _showResult(res, done) {
            if (res.error != null) alert(res.error.Message);
            else if (res.value == 'SE') alert('Session expired, please sign in again');
            else if (res.value == '') { alert(done); _onDropDownChange(); }
            else alert(res.value);
        }
    </script>
    <center>
        <table width="90%" cellspacing="0" cellpadding="2">
            <tr><td class="pageHead">Examinations - <span class="subHead">Internal Marks Entry</span></td></tr>
            <tr><td><asp:Label ID="lblError" runat="server" CssClass="style24"></asp:Label></td></tr>
            <tr><td><uc:CourseBranchSemester ID="CourseBranchSemester1" runat="server" /></td></tr>
            <tr><td align="left">Exam : <span id="spnExams"></span></td></tr>
            <tr>
                <td align="left">Import from workbook (RollNo, Name, one column per subject short name) :
                    <input type="file" id="fileMarks" accept=".xls,.xlsx" />
                    Sheet <input type="text" id="txtSheet" value="Sheet1" style="width:80px" />
                    <input type="button" class="buttonStyle" value="Import" onclick="_onImportClick()" />
                </td>
            </tr>
            <tr><td><div id="divMarks"></div></td></tr>
        </table>
    </center>
</asp:Content>
