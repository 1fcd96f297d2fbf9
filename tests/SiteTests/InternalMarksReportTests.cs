/*
 * Drives the internal-marks report endpoints through Ajax calls against one seeded class and
 * checks the rendered text. Every test first reruns Data, which wipes and reinserts the rows with
 * ids 7000–7999, so tests do not depend on their order. A stored mark of -1 comes back as "A" and
 * a missing row as "-", and the checks trace totals and percentages from those stored values.
 * Calls that answer "SE" show which reports need a session from SignedIn and which do not.
 */
namespace SiteTests;

public class InternalMarksReportTests
{
    /// <summary>
    /// Ajax class name that every call in this file is routed to.
    /// </summary>
    const string R = "Examinations_internalmarks_report";

    // Course 7000, branch 7001, semester 7002: T7R01 (a hosteller, father's number), T7R02 (mother's
    // number), T7R03 (no number); theory CH, EN and lab CHL; Mid 1 and Mid 2 (max 20 / lab 40).
    static void Data()
    {
        // Deletes every row in the 7000–7999 ranges before inserting, so a rerun or a failed
        // earlier test starts from the same data. tblInternalMarks rows run roll number, exam,
        // subject, mark. T7R01's Mid 1 EN mark is -1 (absent), T7R02 has no Mid 1 EN row, and
        // T7R03 has no Mid 1 CH row.
        Site.Sql("DELETE FROM tblCourses WHERE CourseId BETWEEN 7000 AND 7999; DELETE FROM tblBranches WHERE BranchId BETWEEN 7000 AND 7999;" +
            "DELETE FROM tblSemesters WHERE SemesterId BETWEEN 7000 AND 7999; DELETE FROM tblStudents WHERE StudentId BETWEEN 7000 AND 7999;" +
            "DELETE FROM tblSubjects WHERE SubjectId BETWEEN 7000 AND 7999; DELETE FROM tblInternalExams WHERE ExamId BETWEEN 7000 AND 7999;" +
            "DELETE FROM tblInternalMaxMarks WHERE CourseId BETWEEN 7000 AND 7999; DELETE FROM tblInternalMarks WHERE SubjectId BETWEEN 7000 AND 7999;" +
            "INSERT INTO tblCourses VALUES (7000, 'T7 Course'); INSERT INTO tblBranches VALUES (7001, 7000, 'T7 Branch'); INSERT INTO tblSemesters VALUES (7002, 7000, 'T7 Sem', 2024);" +
            "INSERT INTO tblStudents (StudentId, RollNo, StudentName, CourseId, BranchId, SemesterId, SectionId, FatherMobileNumber, MotherMobileNumber, HostelName, RoomNo) VALUES" +
            " (7001, 'T7R01', 'Deepa T7', 7000, 7001, 7002, 1, '9700000001', NULL, 'Ganga', 'G12'), (7002, 'T7R02', 'Esha T7', 7000, 7001, 7002, 1, NULL, '9700000002', NULL, NULL)," +
            " (7003, 'T7R03', 'Fathima T7', 7000, 7001, 7002, 1, NULL, NULL, NULL, NULL);" +
            "INSERT INTO tblSubjects (SubjectId, CourseId, BranchId, SemesterId, SubjectCode, SubjectName, ShortForm, SubjectType, DisplayOrder) VALUES" +
            " (7001, 7000, 7001, 7002, 'T7C1', 'Chemistry', 'CH', 'T', 1), (7002, 7000, 7001, 7002, 'T7C2', 'English', 'EN', 'T', 2), (7003, 7000, 7001, 7002, 'T7C3', 'Chemistry Lab', 'CHL', 'L', 3);" +
            "INSERT INTO tblInternalExams VALUES (7001, 7000, 7002, 'Mid 1', 1, 'M', 1), (7002, 7000, 7002, 'Mid 2', 2, 'M', 2);" +
            "INSERT INTO tblInternalMaxMarks VALUES (7000, 7001, 20, 40, 8), (7000, 7002, 20, 40, 8);" +
            "INSERT INTO tblInternalMarks VALUES ('T7R01', 7001, 7001, 15), ('T7R01', 7001, 7002, -1), ('T7R02', 7001, 7001, 9), ('T7R03', 7001, 7002, 12)," +
            " ('T7R01', 7002, 7001, 18), ('T7R01', 7002, 7002, 10), ('T7R02', 7002, 7001, 4), ('T7R02', 7002, 7002, 17)");
    }

    /// <summary>
    /// Signs in as user 7001, which the session-guarded reports need before they return data.
    /// </summary>
    static Site SignedIn()
    {
        var site = new Site();
        site.SignIn(7001, 1);
        return site;
    }

    [Fact]
    public void OneExamMarksOfTheClass()
    {
        Data();
        var site = new Site();
        // The page itself loads without a session and carries the course drop-down.
        Assert.Contains("ddlCourse", site.Get("/Examinations/internalmarks_report.aspx"));
        // One exam, section 0, theory subjects only: Total [ 40 ] is CH 20 + EN 20, so T7R01's 15
        // gives 15 / 40 = 37.50 and T7R03's EN 12 gives 30.00. The absent "A" adds nothing to the
        // total.
        var text = Site.Text(site.AjaxText(R, "ShowInternalMarks", 7000, 7001, 7002, 0, 7001, "Mid 1", "T7 Course", "T7 Branch", "T7 Sem", true, "", false, false));
        Assert.Contains("INTERNAL MARKS (Mid 1) : T7 Course / T7 Branch / T7 Sem", text);
        Assert.Contains("Roll.No Student Name CH EN Total [ 40 ] %", text);
        Assert.Contains("1 T7R01 Deepa T7 15 A 15 37.50 2 T7R02 Esha T7 9 - 9 22.50 3 T7R03 Fathima T7 - 12 12 30.00", text);
        // This second set of flags swaps the name for hostel/room, adds the lab CHL at 40 and
        // keeps only hostellers: 15 / (20 + 20 + 40) = 18.75. T7R02 has no hostel and is left out.
        var hostellers = Site.Text(site.AjaxText(R, "ShowInternalMarks", 7000, 7001, 7002, 0, 7001, "Mid 1", "", "", "", false, "", true, true));
        Assert.Contains("Roll.No Hostel/Room.No CH EN CHL Total [ 80 ] % 1 T7R01 Ganga/G12 15 A - 15 18.75", hostellers);
        Assert.DoesNotContain("T7R02", hostellers);
    }

    [Fact]
    public void ExamCheckBoxesWithFinal()
    {
        Data();
        // Each exam check box carries the exam id in its title, and Final is appended with id -2.
        var html = new Site().AjaxText(R, "FillExamNames", 7000, 7002);
        Assert.Contains("<input type='checkbox' title='7001' onclick='_onChkChkd(this)'/></td><td>Mid 1</td>", html);
        Assert.Contains("<input type='checkbox' title='-2' onclick='_onChkChkd(this)'/></td><td>Final</td>", html);
    }

    [Fact]
    public void MarksSmsGoesToParentsWithANumber()
    {
        Data();
        var site = new Site();
        // Without a session the SMS call answers "SE"; the second call is the same request after
        // signing in.
        Assert.Equal("SE", site.AjaxText(R, "SendMarksSMS", 7000, 7001, 7002, 0, 7001, "Mid 1", "Aug 2031", 20));
        site.SignIn(7001, 1);
        var text = Site.Text(site.AjaxText(R, "SendMarksSMS", 7000, 7001, 7002, 0, 7001, "Mid 1", "Aug 2031", 20));
        // T7R01's message goes to the father's number and T7R02's to the mother's, the one number
        // each has stored. T7R03 has neither and gets no row.
        Assert.Contains("T7R01 Deepa T7 9700000001 Send successfully T7R02 Esha T7 9700000002 Send successfully", text);
        Assert.DoesNotContain("T7R03", text);
        // Sent messages are written to this outbox file, one per line, as number, tab, then text.
        var outbox = site.Get("/TempPhotos/sms-outbox.txt");
        // An absent mark is sent as "A", and Max comes from the call's last argument.
        Assert.Contains("9700000001\tDear Parent, your daughter Deepa T7 scored the following marks in the Mid 1 conducted in Aug 2031(Max:20)CH:15, EN:A, ", outbox);
        // A subject with no stored mark is left out, so Esha's line ends after CH. Carriage
        // returns are stripped so the check holds for either line ending.
        Assert.Contains("9700000002\tDear Parent, your daughter Esha T7 scored the following marks in the Mid 1 conducted in Aug 2031(Max:20)CH:9, \n", outbox.Replace("\r", ""));
        Assert.DoesNotContain("Fathima T7", outbox);
    }

    [Fact]
    public void CumulativeMarksSortedByTotal()
    {
        Data();
        // Two exams give Total [ 80 ], that is 2 × (20 + 20), and "desc" orders rows by total.
        // T7R01 has 15 + 18 + 10 = 43 → 53.75, T7R02 has 9 + 4 + 17 = 30 → 37.50, and T7R03 has 12
        // → 15.00.
        var text = Site.Text(new Site().AjaxText(R, "ShowCumulativeInternalMarks", 7000, 7001, 7002, 0, "7001,7002", "Mid 1,Mid 2", "T7 Course", "T7 Branch", "T7 Sem", true, "desc", false, false));
        Assert.Contains("CH EN Total [ 80 ] % Mid 1 Mid 2 Mid 1 Mid 2", text);
        Assert.Contains("1 T7R01 Deepa T7 15 18 A 10 43 53.75 2 T7R02 Esha T7 9 4 - 17 30 37.50 3 T7R03 Fathima T7 - - 12 - 12 15.00", text);
    }

    [Fact]
    public void FinalMarksAverageAndBestOfExams()
    {
        Data();
        var site = SignedIn();
        // Each subject is averaged over both exams, with absent or missing marks counting as 0 and
        // halves rounding up. For T7R01, CH is (15 + 18) / 2 = 16.5 → 17 and EN is (0 + 10) / 2 =
        // 5, giving 22. For T7R02, EN is 17 / 2 = 8.5 → 9.
        var average = Site.Text(site.AjaxText(R, "ShowFinalInternalMarks", 7000, 7001, 7002, 1, "F1", "7001,7002", "Mid 1,Mid 2", "T7 Course", "T7 Branch", "T7 Sem", "A", true, ""));
        Assert.Contains("FINAL INTERNAL MARKS (AVERAGE OF Mid 1, Mid 2) : T7 Course / T7 Branch / T7 Sem - A", average);
        Assert.Contains("1 T7R01 Deepa T7 17 5 - 22 2 T7R02 Esha T7 7 9 - 16 3 T7R03 Fathima T7 - 6 - 6", average);
        // The "JNTU" mode keeps each subject's best exam mark: T7R01 has CH max(15, 18) = 18 plus
        // EN 10 = 28. With the name flag off, only roll numbers appear.
        var best = Site.Text(site.AjaxText(R, "ShowFinalInternalMarks", 7000, 7001, 7002, 1, "JNTU", "7001,7002", "Mid 1,Mid 2", "", "", "", "A", false, "desc"));
        Assert.Contains("BEST OF Mid 1, Mid 2", best);
        Assert.Contains("1 T7R01 18 10 - 28 2 T7R02 9 17 - 26 3 T7R03 - 12 - 12", best);
        // Unlike the one-exam report, the final report answers "SE" without a session.
        Assert.Equal("SE", new Site().AjaxText(R, "ShowFinalInternalMarks", 7000, 7001, 7002, 1, "F1", "7001", "Mid 1", "", "", "", "A", true, ""));
    }

    [Fact]
    public void SubjectMarksFilteredByComparison()
    {
        Data();
        var site = SignedIn();
        // Chemistry in Mid 1 below 10 matches only T7R02's 9. T7R03 has no CH mark and is not
        // counted as 0.
        var below = Site.Text(site.AjaxText(R, "ShowSubjectInternalMarks", 7000, 7001, 7002, 0, "7001", "Mid 1", "", "", "", true, "", "Chemistry", "<", 10, 7001, false, true));
        Assert.Contains("1 student(s) scored < 10 Sl.No Roll.No Student Name Mid 1 Total 1 T7R02 Esha T7 9 9", below);
        Assert.DoesNotContain("T7R03", below);
        // Only T7R01's Chemistry total, 15 + 18 = 33, reaches 20 (T7R02 has 9 + 4 = 13). Yet
        // T7R01's roll number is absent, so with the last flag false the answer carries the count
        // without the list.
        var count = Site.Text(site.AjaxText(R, "ShowSubjectInternalMarks", 7000, 7001, 7002, 0, "7001,7002", "Mid 1,Mid 2", "", "", "", true, "", "Chemistry", ">=", 20, 7001, false, false));
        Assert.Contains("1 student(s) scored >= 20", count);
        Assert.DoesNotContain("T7R01", count);
    }

    [Fact]
    public void SubjectList()
    {
        Data();
        // Subjects come in display order, the lab included, after a -Select- option with value 0.
        Assert.Equal("<select id='ddlSubject' onchange='_onCancelClick()'><option value='0'>-Select-</option><option value='7001'>Chemistry</option>" +
            "<option value='7002'>English</option><option value='7003'>Chemistry Lab</option></select>", new Site().AjaxText(R, "FillSubjects", 7000, 7001, 7002));
    }
}
