// Script of registrationsbysubject.aspx: registrations by subject, day-wise registrations and hall tickets.

var resultType = 1; // 1 = subject wise, 2 = day wise

function OnBodyLoad() {
    ResultType(1);
    _fillRegulations();
    FillSubjects();
}

// Exam type of the checked radio: R = regular, S = special, Y = supply.
function _examType() {
    var radios = $("input[name='rbExamType']");
    return ['R', 'S', 'Y'][radios.index(radios.filter(':checked'))];
}

function _regulation() {
    var value = $('#ddlRegulation').val();
    return value == null ? '0' : value;
}

// True when course, branch and semester are chosen; otherwise says so.
function _selected() {
    if ($('#ddlCourse').val() == '0' || $('#ddlBranch').val() == '0' || $('#ddlSemester').val() == '0') {
        alert('Select Course, Branch and Semester');
        return false;
    }
    return true;
}

function _show(result) {
    if (result.error != null) {
        alert(result.error.Message);
        ClearResult();
        return;
    }
    $('#divRegistrations').html(result.value).show();
    ResizeIFrame();
}

function _fillRegulations() {
    var result = registrationsbysubject.FillRegulations($('#ddlCourse').val());
    $('#spnRegulation').html(result.error == null ? result.value : '');
}

function FillSubjects() {
    ClearResult();
    var result = registrationsbysubject.GetSubjects($('#ddlCourse').val(), $('#ddlBranch').val(), $('#ddlSemester').val(), _regulation());
    $('#spnSubjects').html(result.error == null ? result.value : '');
}

function ClearResult() {
    $('#divRegistrations').html('').hide();
    ResizeIFrame();
}

// Fits the frame the page is shown in (if any) to the page.
function ResizeIFrame() {
    if (window.frameElement != null) {
        window.frameElement.style.height = $(document.body).outerHeight(true) + 'px';
    }
}

// 1 = subject wise (the subject list), 2 = day wise (the dates).
function ResultType(type) {
    resultType = type;
    $('#txtfromdate, #txttodate').prop('disabled', type != 2);
    $('#ddlSubject').prop('disabled', type == 2);
    ClearResult();
}

// Shows that the request is running, then runs it: 1 = registrations, 2 = hall tickets.
function BodyProgress(type) {
    $('#divRegistrations').html("<span class='subMainHead'>Please wait...</span>").show();
    setTimeout(function () {
        if (type == 1) {
            _showRegistrations();
        }
        else {
            _generateHallTicket();
        }
    }, 10);
}

function _showRegistrations() {
    if (resultType == 2) {
        if (!DateCheckVij('txtfromdate', '') || !DateCheckVij('txttodate', '')) {
            alert('Enter valid dates (dd-mm-yyyy)');
            ClearResult();
            return;
        }
        if (!CompareDatesVij('txtfromdate', 'txttodate')) {
            alert('From Date should not be after To Date');
            ClearResult();
            return;
        }
        _show(registrationsbysubject.GetDayRegistrations($('#txtfromdate').val(), $('#txttodate').val(), _examType()));
        return;
    }
    if (!_selected()) {
        ClearResult();
        return;
    }
    var subjectId = $('#ddlSubject').val() == null ? -1 : $('#ddlSubject').val();
    _registrations(subjectId);
}

function _registrations(subjectId) {
    _show(registrationsbysubject.GetRegistrations(subjectId, $('#ddlCourse option:selected').text(),
        $('#ddlBranch option:selected').text(), $('#ddlSemester option:selected').text(), $('#ddlSubject option:selected').text(),
        _examType(), $('#ddlCourse').val(), $('#ddlBranch').val(), $('#ddlSemester').val(), _regulation()));
}

// Special and supply exams: the registrations of the semester to all its subjects.
function GetOverAllRegistrations() {
    ClearResult();
    if ($('#ddlCourse').val() != '0' && $('#ddlBranch').val() != '0' && $('#ddlSemester').val() != '0') {
        _registrations(-1);
    }
}

function _generateHallTicket() {
    if (!_selected()) {
        ClearResult();
        return;
    }
    _show(registrationsbysubject.GenerateHallTicket($('#ddlCourse').val(), $('#ddlBranch').val(), $('#ddlSemester').val(), _regulation(), _examType()));
}

// The header check box of column col ticks or clears every row's.
function OnClickHeaderCheckBox(tableId, col, chk) {
    $('#' + tableId + ' tr:gt(0)').each(function () {
        $(this.cells[col]).find("input[type='checkbox']").prop('checked', chk.checked);
    });
}

// The header check box of column col is ticked when every row's is.
function OnClickRowCheckBox(tableId, col) {
    var rows = $('#' + tableId + ' tr:gt(0)');
    var all = rows.length > 0;
    rows.each(function () {
        if (!$(this.cells[col]).find("input[type='checkbox']").prop('checked')) all = false;
    });
    $($('#' + tableId + ' tr:eq(0)')[0].cells[col]).find("input[type='checkbox']").prop('checked', all);
}

// Hall tickets of the ticked students (roll number in column 2); the list's title is the exam's month and year.
function onHTPrintClick() {
    var rollNos = [];
    $('#tblStudents tr:gt(0)').each(function () {
        if ($(this.cells[1]).find("input[type='checkbox']").prop('checked')) rollNos.push($.trim($(this.cells[2]).text()));
    });
    if (rollNos.length == 0) {
        alert('Select the students');
        return;
    }
    var group = $('#ddlCourse option:selected').text() + ' - ' + $('#ddlBranch option:selected').text();
    _show(registrationsbysubject.PrintHallTicket(rollNos, group, $('#tblStudents').attr('title'), $('#ddlCourse').val(),
        $('#ddlBranch').val(), $('#ddlSemester').val(), _regulation(), _examType()));
}
