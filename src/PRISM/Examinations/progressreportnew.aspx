<%@ Page Language="C#" MasterPageFile="~/CAPMaster.master" AutoEventWireup="true"
    CodeBehind="progressreportnew.aspx.cs" Inherits="Examinations_progressreportnew" Title="Untitled Page" %>

<%@ Register Src="~/CourseBranchSemester.ascx" TagName="CourseBranchSemester" TagPrefix="uc4" %>
<asp:Content ID="Content1" ContentPlaceHolderID="CapPlaceHolder" runat="Server">
    <script language="javascript" type="text/javascript">
        var Constants = { Delimiter1: '<%= Constants.Delimiter1 %>' };
        function _onBodyLoad() {
            _fillExamTypes();
        }
        function _onCancelClick() {
            $('#divReport').html('');
        }
        function _fillExamTypes() {
            $('#divExams').html('');
            if ($('#ddlCourse').val() == '0' || $('#ddlSemester').val() == '0')
                return;
            Examinations_progressreportnew.FillExamNames($('#ddlCourse').val(), $('#ddlSemester').val(), function (res) {
                $('#divExams').html(res.error == null ? res.value : res.error.Message);
            });
        }
        function OnClickHeaderCheckBox_Object(tableId, chk) {
            $('#' + tableId + ' input:checkbox').not(chk).prop('checked', chk.checked);
        }
        function OnClickRowCheckBox_Object(tableId, headId) {
            var rows = $('#' + tableId + ' input:checkbox').not('#' + headId);
            $('#' + headId).prop('checked', rows.length == rows.filter(':checked').length);
        }
        function PrintReport() {
            var w = window.open('');
            w.document.write($('#tblReport').html());
            w.document.close();
            w.print();
        }
        // Runs the report chosen in ddlReport for the chosen class (or roll number), exams and month.
        function _onGenerateClick() {
            var m = $('#ddlReport').val();
            var c = $('#ddlCourse').val(), b = $('#ddlBranch').val(), s = $('#ddlSemester').val(), sec = $('#ddlSection').val();
            if (c == '0' || b == '0' || s == '0') {
                DisplayMessage('CheckBoxListValidation,1,Failure!fa-ban,attention,' + 'Please Select Course, Branch and Semester..!', 4500);
                return;
            }
            var ids = '', names = '';
            $('#tblExams input:checkbox:checked').not('#chkhead').each(function () {
                ids += this.value + ',';
                names += this.title + ',';
            });
            if (ids == '' && m.indexOf('Attendance') < 0) {
                DisplayMessage('CheckBoxListValidation,1,Failure!fa-ban,attention,' + 'Please Select Exams..!', 4500);
                return;
            }
            var month = $("select[id$='ddlMonth']").val(), year = $("select[id$='ddlYear']").val();
            var monthYear = month == '0' || year == '0' ? '0' : month + '-' + year;
            if (monthYear == '0' && m.indexOf('Marks') < 0 && m.indexOf('WithoutGrade') < 0) {
                DisplayMessage('CheckBoxListValidation,1,Failure!fa-ban,attention,' + 'Please Select Month..!', 6500);
                return;
            }
            var sem = $('#ddlSemester option:selected').text(), br = $('#ddlBranch option:selected').text();
            var roll = $.trim($('#txtRollNo').val()), op = $('#ddlOperator').val(), pct = parseInt($('#txtPercent').val(), 10) || 0;
            var args;
            if (m.indexOf('ShowAttendance') == 0)
                args = [c, b, s, sec, sem, br, true, monthYear, roll];
            else if (m.indexOf('ShowMarks') == 0)
                args = [c, b, s, sec, ids, sem, br, names, true, roll];
            else
                args = [c, b, s, sec, ids, sem, br, names, true, monthYear, roll];
            if (m.indexOf('New') > 0 && m.indexOf('ShowMarks') != 0)
                args = args.concat([op, pct]);
            if (m.indexOf('_PDF') > 0)
                args.push($('#ddlCourse option:selected').text());
            $('#divReport').html('Please wait...');
            Examinations_progressreportnew[m].apply(null, args.concat([function (res) {
                if (res.error != null)
                    $('#divReport').html(res.error.Message);
                else if (m.indexOf('_PDF') < 0)
                    $('#divReport').html(res.value);
                else if (res.value == 'success') {
                    $('#divReport').html('');
                    window.open('../DownloadFile.aspx?' + new Date().getTime());
                }
                else
                    $('#divReport').html(res.value);
            }]));
        }
        function _showReport() {
            if ($("select[id$='ddlMonth']").val() == "0")
            {
                DisplayMessage('CheckBoxListValidation,1,Failure!fa-ban,attention,'+'Please Select Month..!',6500);
            return;
            }
            var code = $("#<%=hdncode.ClientID %>").val();
            var result = Examinations_progressreportnew.GetDetails($("select[id$='ddlMonth']").val(), $("select[id$='ddlYear']").val(), code, OnSucceeded, OnFailed);
            function OnSucceeded(result) {
                if (result != null) {
                    msg = result.split(Constants.Delimiter1);
                    window.open("progressreportview.aspx?mydate=" + msg[0] + "&examsedulId=" + msg[1] + "&collegeCode=" + code);
                }
                else {
                    DisplayMessage('CheckBoxListValidation,1,Failure!fa-ban,attention,'+'No Data Found..!',4500);
                }
            }
            function OnFailed(result) {
                alert(result.get_message());
            }
        }
    </script>
      <%--Used for Displaying Message--%>
      <input type="hidden" id="hdnType" />
      <div style="text-align:center">
       <table cellpadding="5" cellspacing="5"  border="0"  width="100%" style="background-image:url(../images/Mainpage_Screen.jpg); background-repeat:no-repeat;background-size: 100% 100%;-moz-background-size: 100% 100%;">
                <tr>
               <td align="center" valign="top" style="width: 100%" colspan="2">
                <uc4:CourseBranchSemester ID="CourseBranchSemester1" runat="server" />
               </td>
               </tr>
                <tr>
                <td align="right" valign="middle" style="width: 317px">
                    Month:
                </td>
                <td align="left" valign="middle">
                    <asp:DropDownList ID="ddlMonth" runat="server">
                        <asp:ListItem Value="0">Month</asp:ListItem>
                        <asp:ListItem Value="Jan">Jan</asp:ListItem>
                        <asp:ListItem Value="Feb">Feb</asp:ListItem>
                        <asp:ListItem Value="Mar">Mar</asp:ListItem>
                        <asp:ListItem Value="Apr">Apr</asp:ListItem>
                        <asp:ListItem Value="May">May</asp:ListItem>
                        <asp:ListItem Value="Jun">Jun</asp:ListItem>
                        <asp:ListItem Value="Jul">Jul</asp:ListItem>
                        <asp:ListItem Value="Aug">Aug</asp:ListItem>
                        <asp:ListItem Value="Sep">Sep</asp:ListItem>
                        <asp:ListItem Value="Oct">Oct</asp:ListItem>
                        <asp:ListItem Value="Nov">Nov</asp:ListItem>
                        <asp:ListItem Value="Dec">Dec</asp:ListItem>
                    </asp:DropDownList>
                        <asp:DropDownList ID="ddlYear" runat="server">
                        </asp:DropDownList>
                        <input type="button" class="btn btn-primary" value="Show   Report" onclick="_showReport();return false;" />
                </td>
                </tr>
                <tr>
                <td align="right" valign="top" style="width: 317px">
                    Exams:
                </td>
                <td align="left" valign="top">
                    <div id="divExams"></div>
                </td>
                </tr>
                <tr>
                <td align="right" valign="middle" style="width: 317px">
                    Roll No:
                </td>
                <td align="left" valign="middle">
                    <input type="text" id="txtRollNo" size="12" />
                    Attendance %:
                    <select id="ddlOperator">
                        <option value="0">All</option>
                        <option value="1">=</option>
                        <option value="2">&gt;=</option>
                        <option value="3">&lt;</option>
                    </select>
                    <input type="text" id="txtPercent" size="4" />
                </td>
                </tr>
                <tr>
                <td align="right" valign="middle" style="width: 317px">
                    Report:
                </td>
                <td align="left" valign="middle">
                    <select id="ddlReport" onchange="_onCancelClick()">
                        <option value="GenerateProgressReportNew">Progress Report</option>
                        <option value="ShowAttendanceRemaindersNew">Attendance Reminders</option>
                        <option value="ShowAttendanceRemainders">Attendance Reminders (Old)</option>
                        <option value="ShowMarksRemaindersNew">Marks Reminders</option>
                        <option value="GenerateProgressReportNew_PDF">Progress Report PDF</option>
                        <option value="GenerateProgressReportNew_WithoutGrade_PDF">Progress Report PDF (Without Grade)</option>
                        <option value="GenerateProgressReportNew_PDF_Old">Progress Report PDF (Old)</option>
                    </select>
                    <input type="button" class="btn btn-primary" value="Generate" onclick="_onGenerateClick();return false;" />
                    <input type="button" class="btn btn-primary" value="Cancel" onclick="_onCancelClick();return false;" />
                </td>
                </tr>
    </table>
    </div>
    <div id="divReport"></div>
    <input type="hidden" id="hdncode" runat="server" />
</asp:Content>
