/*
 * Checks the progress report endpoints: HTML reports of marks and attendance, parent reminders,
 * PDF reports and the monthly exam schedule lookup. Data seeds one class whose ids are all 11000.
 * Args supplies the same leading arguments to most report calls, followed by each call's filter
 * values. PDF calls answer "success" and leave the file with the session for /DownloadFile.aspx.
 * Download converts that file with the pdftotext tool, so those tests need the tool installed.
 */
using System.Diagnostics;

namespace SiteTests;

public class ProgressReportTests
{
    /// <summary>
    /// Ajax class name for the progress report page.
    /// </summary>
    const string T = "Examinations_progressreportnew";
    /// <summary>
    /// Exam ids as a comma list with a trailing comma, matching the exam names passed in Args.
    /// </summary>
    const string Exams = "11001,11002,";

    /// <summary>
    /// Class 11000 (course, branch, semester, section): subjects MA, PH (theory) and LB (lab); students
    /// 11R001 (lab batch 1) and 11R002 (lab batch 2); exams Mid-1 (internal 1) and Mid-2 (internal 2).
    /// March 2026: MA 4 classes, PH 2, LB 2 for batch 1 and 1 for batch 2; 11R001 attends all (100%),
    /// 11R002 3 of 7 (42.86%). One MA class in April is outside the March reports.
    /// </summary>
    static void Data()
    {
        // Deletes every row the seed inserts, by id range or roll-number prefix, so the same rows
        // can be inserted again. In tblClassesHeld the fourth value is the lab batch, 0 for theory
        // classes. Attendance rows are class, student, present flag: 11R002 is present in March at
        // 11001, 11005 and 11009, giving 3 of 7. Only the two CE schedules fall in March.
        Site.Sql("DELETE FROM tblCourses WHERE CourseId=11000; DELETE FROM tblBranches WHERE BranchId=11000;" +
            "DELETE FROM tblSemesters WHERE SemesterId=11000; DELETE FROM tblSections WHERE SectionId=11000;" +
            "DELETE FROM tblStudents WHERE StudentId BETWEEN 11000 AND 11999; DELETE FROM tblSubjects WHERE SubjectId BETWEEN 11000 AND 11999;" +
            "DELETE FROM tblInternalExams WHERE ExamId BETWEEN 11000 AND 11999; DELETE FROM tblInternalMaxMarks WHERE CourseId=11000;" +
            "DELETE FROM tblInternalMarks WHERE RollNo LIKE '11R%'; DELETE FROM tblClassesHeld WHERE ClassId BETWEEN 11000 AND 11999;" +
            "DELETE FROM tblClassAttendance WHERE ClassId BETWEEN 11000 AND 11999; DELETE FROM tblStudentSubjects WHERE StudentId BETWEEN 11000 AND 11999;" +
            "DELETE FROM tblInternalGrades WHERE CourseId=11000; DELETE FROM tblExamSchedule WHERE intExamScheduleID BETWEEN 11000 AND 11999;" +
            "INSERT INTO tblCourses VALUES (11000,'PR Course'); INSERT INTO tblBranches VALUES (11000,11000,'PR Branch');" +
            "INSERT INTO tblSemesters VALUES (11000,11000,'IV Sem',2023); INSERT INTO tblSections VALUES (11000,'P');" +
            "INSERT INTO tblStudents (StudentId, RollNo, StudentName, CourseId, BranchId, SemesterId, SectionId, Batch, BatchId, FatherName, Gender, PermanentAddress, Village, JoinDate) VALUES" +
            " (11001,'11R001','RAVI TEJA',11000,11000,11000,11000,2023,1,'Rama Rao','M','Guntur','Tenali','2023-07-01')," +
            " (11002,'11R002','SITA DEVI',11000,11000,11000,11000,2023,2,'Gopal','F','Vizag','Anakapalli','2023-07-01');" +
            "INSERT INTO tblSubjects (SubjectId, CourseId, BranchId, SemesterId, SubjectCode, SubjectName, ShortForm, SubjectType, DisplayOrder) VALUES" +
            " (11001,11000,11000,11000,'P1','Maths','MA','T',1), (11002,11000,11000,11000,'P2','Physics','PH','T',2), (11003,11000,11000,11000,'P3','Lab','LB','L',3);" +
            "INSERT INTO tblInternalExams VALUES (11001,11000,11000,'Mid-1',1,'M',1), (11002,11000,11000,'Mid-2',2,'M',2);" +
            "INSERT INTO tblInternalMaxMarks VALUES (11000,11001,30,20,12), (11000,11002,30,20,12);" +
            "INSERT INTO tblInternalMarks VALUES ('11R001',11001,11001,25), ('11R001',11001,11002,20), ('11R001',11001,11003,18), ('11R001',11002,11001,28), ('11R001',11002,11002,-1)," +
            " ('11R002',11001,11001,10), ('11R002',11001,11002,12);" +
            "INSERT INTO tblClassesHeld VALUES (11001,11001,11000,0,'2026-03-02'), (11002,11001,11000,0,'2026-03-03'), (11003,11001,11000,0,'2026-03-04'), (11004,11001,11000,0,'2026-03-31')," +
            " (11005,11002,11000,0,'2026-03-05'), (11006,11002,11000,0,'2026-03-06'), (11007,11003,11000,1,'2026-03-07'), (11008,11003,11000,1,'2026-03-14'), (11009,11003,11000,2,'2026-03-07')," +
            " (11010,11001,11000,0,'2026-04-01');" +
            "INSERT INTO tblClassAttendance SELECT ClassId, 11001, 1 FROM tblClassesHeld WHERE ClassId BETWEEN 11001 AND 11008;" +
            "INSERT INTO tblClassAttendance VALUES (11001,11002,1), (11002,11002,0), (11003,11002,0), (11004,11002,0), (11005,11002,1), (11006,11002,0), (11009,11002,1), (11010,11002,1);" +
            "INSERT INTO tblInternalGrades VALUES (11001,11000,0,50,'C',5), (11002,11000,50,75,'B',7), (11003,11000,75,100,'A',9);" +
            "INSERT INTO tblExamSchedule VALUES (11001,'CE','2026-03-20'), (11002,'CE','2026-03-25'), (11003,'XX','2026-02-10')");
    }

    /// <summary>
    /// Leading arguments shared by the report calls: the four class ids, exam ids, semester and
    /// branch names, exam names, a flag, the month and a roll number. An empty roll number gives
    /// the whole class.
    /// </summary>
    static object[] Args(string monthYear, string rollNo, params object[] more) =>
        new object[] { 11000, 11000, 11000, 11000, Exams, "IV Sem", "PR Branch", "Mid-1,Mid-2,", true, monthYear, rollNo }.Concat(more).ToArray();

    /// <summary>
    /// Generates the March PDF and fetches it, since the generating call itself only answers
    /// "success".
    /// </summary>
    static string Pdf(Site site, string method, params object[] more)
    {
        Assert.Equal("success", site.AjaxText(T, method, Args("Mar-2026", "", more)));
        return Download(site);
    }

    static string Download(Site site)
    {
        // The PDF goes through a temporary file because pdftotext reads a path; "-" sends its text
        // to standard output.
        var file = Path.GetTempFileName();
        File.WriteAllBytes(file, site.GetBytes("/DownloadFile.aspx"));
        // -layout keeps table rows on one line, which the whitespace collapse below turns into the
        // single-spaced strings the checks use.
        var p = Process.Start(new ProcessStartInfo("pdftotext", $"-layout {file} -") { RedirectStandardOutput = true })!;
        var text = p.StandardOutput.ReadToEnd();
        // Reading all output before WaitForExit avoids a deadlock when the output pipe fills.
        p.WaitForExit();
        return System.Text.RegularExpressions.Regex.Replace(text, "\\s+", " ");
    }

    [Fact]
    public void ExamNamesAsCheckBoxes()
    {
        Data();
        // A header box with id chkhead comes first, then one box per exam with its id as value and
        // its name as title, in exam order.
        var html = new Site().AjaxText(T, "FillExamNames", 11000, 11000);
        Assert.Contains("id='chkhead'", html);
        Assert.Matches("value='11001' title='Mid-1'.*Mid-1.*value='11002' title='Mid-2'", html);
    }

    [Fact]
    public void ProgressReportMarksAttendanceAndFilter()
    {
        Data();
        var site = new Site();
        // Filter "0" with limit 0 leaves both students in the report.
        var text = Site.Text(site.AjaxText(T, "GenerateProgressReportNew", Args("Mar-2026", "", "0", 0)));
        // 11R001: MA 25, 28; PH 20, A; LB 18, - of 30+30+30+30+20 = 140 (max marks where marks exist);
        // held 4, 2, 2 (batch 1), all attended.
        Assert.Contains("11R001 RAVI TEJA Guntur", text);
        Assert.Contains("HELD 4 2 2 8 ATTEND 4 2 2 8 % 100.00 100.00 100.00 100.00", text);
        Assert.Contains("Marks Secured 25 28 20 A 18 - 91 65.00", text);
        // 11R002: LB held 1 for batch 2; 3 of 7.
        Assert.Contains("HELD 4 2 1 7 ATTEND 1 1 1 3 % 25.00 50.00 100.00 42.86", text);
        // 11R002's two marks, 10 + 12 = 22, divided by the same 140 give 15.71.
        Assert.Contains("Marks Secured 10 - 12 - - - 22 15.71", text);
        Assert.Contains("The above attendance is upto Mar, 2026", text);
        // Below 50%: only 11R002's attendance is shown.
        var below = Site.Text(site.AjaxText(T, "GenerateProgressReportNew", Args("Mar-2026", "", "3", 50)));
        Assert.DoesNotContain("ATTEND 4 2 2 8", below);
        Assert.Contains("ATTEND 1 1 1 3", below);
        // A roll number limits the report to that student.
        var one = Site.Text(site.AjaxText(T, "GenerateProgressReportNew", Args("Mar-2026", "11R002", "0", 0)));
        Assert.Contains("SITA DEVI", one);
        Assert.DoesNotContain("RAVI TEJA", one);
        // 11R002 takes MA (with an extra class for her lab batch) and LB on her own: her classes held are those of her subjects.
        Site.Sql("INSERT INTO tblStudentSubjects VALUES (11002, 11001), (11002, 11003); INSERT INTO tblClassesHeld VALUES (11011, 11001, 11000, 2, '2026-03-09')");
        // Held classes now follow her subjects: MA's 4 plus the batch-2 class = 5, PH 0, LB 1,
        // total 6. The attended counts stay 1, 1, 1.
        Assert.Contains("HELD 5 0 1 6 ATTEND 1 1 1 3", Site.Text(site.AjaxText(T, "GenerateProgressReportNew", Args("Mar-2026", "11R002", "0", 0))));
        // The attendance reminder counts held classes the same way and shows the same figures.
        Assert.Contains("HELD 5 0 1 6 ATTEND 1 1 1 3", Site.Text(site.AjaxText(T, "ShowAttendanceRemaindersNew", 11000, 11000, 11000, 11000, "IV Sem", "PR Branch", true, "Mar-2026", "11R002", "0", 0)));
    }

    [Fact]
    public void AttendanceAndMarksReminders()
    {
        Data();
        var site = new Site();
        // Filter "3" with 75 keeps students below 75%: 11R002 at 42.86% is in and 11R001 at 100%
        // is out.
        var attendance = Site.Text(site.AjaxText(T, "ShowAttendanceRemaindersNew", 11000, 11000, 11000, 11000, "IV Sem", "PR Branch", true, "Mar-2026", "", "3", 75));
        Assert.Contains("The attendance report of your ward studying IV Sem, PR Branch", attendance);
        Assert.Contains("SITA DEVI", attendance);
        Assert.DoesNotContain("RAVI TEJA", attendance);
        // Marks reminders drop the "-" cells and divide by every subject's maximum in both exams:
        // 91 / (30×2 + 30×2 + 20×2) = 91 / 160 = 56.88.
        var marks = Site.Text(site.AjaxText(T, "ShowMarksRemaindersNew", 11000, 11000, 11000, 11000, Exams, "IV Sem", "PR Branch", "Mid-1,Mid-2,", true, ""));
        Assert.Contains("Marks Secured 25 28 20 A 18 91 56.88", marks);
        // The older reminder also counts MA's April class: for 11R002 it shows 5 conducted and 2
        // present, against 4 held and 1 attended in the March report.
        var old = Site.Text(site.AjaxText(T, "ShowAttendanceRemainders", 11000, 11000, 11000, 11000, "IV Sem", "PR Branch", true, "Mar-2026", "11R002"));
        Assert.Contains("SUBJECT MA PH LB C.C 5 2 1 C.P 2 1 1", old);
        Assert.Contains("C.C:Classes Conducted", old);
    }

    [Fact]
    public void ProgressReportPdfs()
    {
        Data();
        var site = new Site();
        site.Get("/Examinations/progressreportnew.aspx");
        var graded = Pdf(site, "GenerateProgressReportNew_PDF", "0", 0, "PR Course");
        // MA: 0.8 x 28 + 0.2 x 25 = 27 of 30 = 90% -> A; attendance C 4, A 4. Subject totals 27 + 16 + 14
        // of 90 = 63%.
        Assert.Contains("Regd.No : 11R001", graded);
        Assert.Matches("Maths 4 4 25 25 28 28 27 A", graded);
        Assert.Contains("Your ward attendance is Satisfactory with 100%", graded);
        Assert.Contains("his performance is Good with 63%", graded);
        // Another user's report of one student, made before this user downloads, does not take its place.
        Assert.Equal("success", site.AjaxText(T, "GenerateProgressReportNew_PDF", Args("Mar-2026", "", "0", 0, "PR Course")));
        var other = new Site();
        other.Get("/Examinations/progressreportnew.aspx");
        Assert.Equal("success", other.AjaxText(T, "GenerateProgressReportNew_PDF", Args("Mar-2026", "11R002", "0", 0, "PR Course")));
        // The download still returns this session's class report, not the other session's
        // one-student file.
        Assert.Contains("Regd.No : 11R001", Download(site));
        var plain = Pdf(site, "GenerateProgressReportNew_WithoutGrade_PDF", "0", 0, "PR Course");
        Assert.Contains("The Details of Attendance till 31-03-2026", plain);
        // The report without grades holds both students, so 11R002's 42.86% appears rounded to 43
        // and rated Poor.
        Assert.Contains("Your ward attendance is Poor with 43%", plain);
        // 11R002's lab batch had 1 lab class, the class's other batch 2.
        var old = Pdf(site, "GenerateProgressReportNew_PDF_Old", "0", 0, "PR Course");
        Assert.Contains("from 01-Jul-2023 to 31-Mar-2026", old);
        // The older PDF shows each mark over its maximum, such as 25/30, next to classes
        // conducted, attended and the percentage.
        Assert.Contains("Maths 4 4 100.00 25/30 28/30", old);
        Assert.Contains("Lab 1 1 100.00", old);
        // With filter "1" and limit 33 no student qualifies, so no PDF is made and this message
        // comes back instead of "success".
        Assert.Equal("No attendance data", site.AjaxText(T, "GenerateProgressReportNew_WithoutGrade_PDF", Args("Mar-2026", "", "1", 33, "PR Course")));
    }

    [Fact]
    public void MonthlyScheduleLookup()
    {
        Data();
        var site = new Site();
        var page = site.Get("/Examinations/progressreportnew.aspx");
        // The page sets '~' as a delimiter, the same character that splits the GetDetails answer
        // below.
        Assert.Contains("Delimiter1: '~'", page);
        // The selected year is taken at UTC plus five and a half hours, so the check agrees with
        // the page around the turn of the year.
        Assert.Contains("<option selected=\"selected\" value=\"" + DateTime.UtcNow.AddHours(5.5).Year + "\">", page);
        // For CE in March, the answer pairs the month's first day with schedule id 11001, joined
        // by '~'.
        Assert.Equal("March 01, 2026~11001", site.AjaxText(T, "GetDetails", "Mar", "2026", "CE"));
        // February has only an 'XX' schedule, so a CE lookup returns JSON null.
        Assert.Equal(System.Text.Json.JsonValueKind.Null, site.Ajax(T, "GetDetails", "Feb", "2026", "CE").ValueKind);
    }
}
