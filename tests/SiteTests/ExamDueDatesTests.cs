/*
 * Tests the exam due-date page and the exam application frame by calling their server methods
 * through Site.AjaxText. AjaxText takes a page class and a method, and returns the reply text or
 * throws with the server's message. Data reseeds course 4000 and clears course 240's due dates, so
 * every test starts from the same rows. Due dates for the pair C and Y are written with
 * SaveDueDate, read back with ShowExamFines and removed with DeleteDueDate.
 */
namespace SiteTests;

public class ExamDueDatesTests
{
    const string Due = "Examinations_examduedate", App = "Examinations_examapplicationnew";
    // SaveDueDate keeps the course and year ids in byte columns, so its tests use ids below 256
    // (240/241, used by no one else) and touch only the due-date rows of that pair.
    const int C = 240, Y = 241;

    static void Data()
    {
        // Seeds two semesters and five subjects for course 4000: three theory subjects and one
        // open elective under R4, plus one theory subject under R5. LoadSubjects therefore has
        // both a subject type and a regulation to filter on.
        Site.Sql("DELETE FROM tblCourses WHERE CourseId BETWEEN 4000 AND 4999; DELETE FROM tblBranches WHERE BranchId BETWEEN 4000 AND 4999;" +
            "DELETE FROM tblSemesters WHERE SemesterId BETWEEN 4000 AND 4999; DELETE FROM tblSubjects WHERE SubjectId BETWEEN 4000 AND 4999;" +
            "DELETE FROM tblExamDueDates WHERE CourseId = 240;" +
            "INSERT INTO tblCourses VALUES (4000, 'Scheme 4000'); INSERT INTO tblBranches VALUES (4000, 4000, 'Branch 4000');" +
            "INSERT INTO tblSemesters VALUES (4001, 4000, 'Sem One', NULL), (4002, 4000, 'Sem Two', NULL);" +
            "INSERT INTO tblSubjects (SubjectId, CourseId, BranchId, SemesterId, Regulation, SubjectCode, SubjectName, ShortForm, SubjectType, DisplayOrder) VALUES " +
            "(4001, 4000, 4000, 4001, 'R4', 'S41', 'Alpha', 'A', 'T', 1), (4002, 4000, 4000, 4001, 'R4', 'S42', 'Beta', 'B', 'T', 2)," +
            "(4003, 4000, 4000, 4001, 'R4', 'S43', 'Gamma', 'G', 'T', 3), (4004, 4000, 4000, 4001, 'R4', 'S44', 'Open Elective', 'OE', 'O', 4)," +
            "(4005, 4000, 4000, 4001, 'R5', 'S45', 'Other Regulation', 'OR', 'T', 5)");
    }

    [Fact]
    public void SchemeListsItsSemesters()
    {
        Data();
        var site = new Site();
        Assert.Contains("<option value=\"4000\">Scheme 4000</option>", site.Get("/Examinations/examduedate.aspx"));
        // The placeholder option -1 comes first, then scheme 4000's semesters in id order.
        Assert.Equal("<select id='ddlYear' onchange='_onYearChange()'><option value='-1'>-Select Semester-</option>" +
            "<option value='4001'>Sem One</option><option value='4002'>Sem Two</option></select>", site.AjaxText(Due, "FillYears", 4000));
    }

    [Fact]
    public void SemesterShowsStoredDueDateAndFinesInOrder()
    {
        Data();
        var site = new Site();
        Assert.Equal("", site.AjaxText(Due, "ShowExamFines", C, Y));
        Site.Sql("INSERT INTO tblExamDueDates VALUES (240, 241, 2, '2031-03-20', 300), (240, 241, 1, '2031-03-10', NULL), (240, 999, 1, '2031-01-01', NULL)");
        // Rows come back ordered by the third column, 1 before 2, whatever the insert order, each
        // as date,fine|. The NULL row gives an empty fine, and the row for year 999 is left out.
        Assert.Equal("10-03-2031 00:00:00,|20-03-2031 00:00:00,300|", site.AjaxText(Due, "ShowExamFines", C, Y));
    }

    [Fact]
    public void SaveStoresDueDateAndFinesAndReplacesEarlierOnes()
    {
        Data();
        var site = new Site();
        // Fine dates and amounts are comma-terminated lists paired by position, so 15-03-2031 gets
        // 100 and 20-03-2031 gets 250; an empty reply means success.
        Assert.Equal("", site.AjaxText(Due, "SaveDueDate", C, "10-03-2031", "15-03-2031,20-03-2031,", "100,250,", Y));
        Assert.Equal("10-03-2031 00:00:00,|15-03-2031 00:00:00,100|20-03-2031 00:00:00,250|", site.AjaxText(Due, "ShowExamFines", C, Y));
        // A second save for the same pair replaces every earlier row, fines included.
        Assert.Equal("", site.AjaxText(Due, "SaveDueDate", C, "12-03-2031", "18-03-2031,", "50,", Y));
        Assert.Equal("12-03-2031 00:00:00,|18-03-2031 00:00:00,50|", site.AjaxText(Due, "ShowExamFines", C, Y));
    }

    [Fact]
    public void BadFineAmountIsRefusedAndStoredDatesStay()
    {
        Data();
        var site = new Site();
        site.AjaxText(Due, "SaveDueDate", C, "10-03-2031", "", "", Y);
        // 1x0 is not a number, so the call throws with a message naming Amount.
        var error = Assert.Throws<Exception>(() => site.AjaxText(Due, "SaveDueDate", C, "11-03-2031", "15-03-2031,", "1x0,", Y));
        Assert.Contains("Amount", error.Message);
        // The refused save leaves the earlier due date in place.
        Assert.Equal("10-03-2031 00:00:00,|", site.AjaxText(Due, "ShowExamFines", C, Y));
    }

    [Fact]
    public void DeleteRemovesDueDateAndFines()
    {
        Data();
        var site = new Site();
        Site.Sql("INSERT INTO tblExamDueDates VALUES (240, 241, 1, '2031-03-10', NULL), (240, 241, 2, '2031-03-20', 300), (240, 242, 1, '2031-04-10', NULL)");
        Assert.Equal("", site.AjaxText(Due, "DeleteDueDate", C, Y));
        Assert.Equal("", site.AjaxText(Due, "ShowExamFines", C, Y));
        // Only year 241's rows were deleted; year 242 keeps its due date.
        Assert.Equal("10-04-2031 00:00:00,|", site.AjaxText(Due, "ShowExamFines", C, 242));
    }

    [Fact]
    public void ApplicationFrameListsSubjectsTwoToARowWithLogo()
    {
        Data();
        var site = new Site();
        Assert.Contains("src=\"examapplicationnewiframe.aspx\"", site.Get("/Examinations/examapplicationnew.aspx"));
        var frame = site.Get("/Examinations/examapplicationnewiframe.aspx");
        Assert.Contains("<option value='4000'>Scheme 4000</option>", frame);
        Assert.Contains("id=\"txtRegulation\"", frame);
        var html = site.AjaxText(App, "LoadSubjects", 4000, 4000, 4001, "R4");
        var rows = System.Text.RegularExpressions.Regex.Matches(html, "<tr>").Select(m => m.Index).ToList();
        // Only S41, S42 and S43 qualify, since S44 is an open elective and S45 is under R5; at two
        // to a row that makes two rows.
        Assert.Equal(2, rows.Count);
        Assert.Equal("S41 Alpha S42 Beta", Site.Text(html[rows[0]..rows[1]]).Trim());
        Assert.Equal("S43 Gamma", Site.Text(html[rows[1]..]).Trim());
        Assert.Equal("<img src='../images/jntulogo.jpg'/>", site.AjaxText(App, "GetLoGoPath"));
    }
}
