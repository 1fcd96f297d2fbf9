/*
 * Checks internal-mark entry, saving, deleting, workbook import and the pass analysis, each
 * through Ajax calls against one seeded class with ids 6000–6999. Before every test, Data resets
 * that range, including the edit history of users in it. The entry calls need a session from
 * SignedIn, and SignedOutAnswersSE shows each one refusing with "SE" while leaving stored marks
 * alone. Import takes two steps: Workbook builds an .xlsx in memory and Site.Upload sends it with
 * the IM prefix. ImportMarks then reads the uploaded file by extension and sheet name. Mark reads
 * a single stored mark back to show what each call wrote.
 */
using System.IO.Compression;
using System.Text.RegularExpressions;

namespace SiteTests;

public class InternalMarksTests
{
    /// <summary>
    /// Ajax class names for the entry page and the analysis page.
    /// </summary>
    const string E = "Examinations_internalmarks_entry", A = "Examinations_internalmarks_analysis";

    // Course 6000, branch 6001, semester 6002: T6R01, T6R02 in section 1, T6R03 in section 2; theory MA,
    // PH and lab PHL; exams Mid 1 (max 25 / lab 50, pass 10) and Mid 2 (no max marks).
    static void Data()
    {
        // Semester 6003 and its exam "Other Mid" exist so the exam lists can be shown to leave
        // them out. The max-marks row for exam -2 gives the Final its own limits. T6R01 starts
        // with 20 in Mid 1 Maths and T6R02 with -1, which the grid shows as "A".
        Site.Sql("DELETE FROM tblCourses WHERE CourseId BETWEEN 6000 AND 6999; DELETE FROM tblBranches WHERE BranchId BETWEEN 6000 AND 6999;" +
            "DELETE FROM tblSemesters WHERE SemesterId BETWEEN 6000 AND 6999; DELETE FROM tblStudents WHERE StudentId BETWEEN 6000 AND 6999;" +
            "DELETE FROM tblSubjects WHERE SubjectId BETWEEN 6000 AND 6999; DELETE FROM tblInternalExams WHERE ExamId BETWEEN 6000 AND 6999;" +
            "DELETE FROM tblInternalMaxMarks WHERE CourseId BETWEEN 6000 AND 6999; DELETE FROM tblInternalMarks WHERE SubjectId BETWEEN 6000 AND 6999;" +
            "DELETE FROM tblecaphistory WHERE UserId BETWEEN 6000 AND 6999;" +
            "INSERT INTO tblCourses VALUES (6000, 'T6 Course'); INSERT INTO tblBranches VALUES (6001, 6000, 'T6 Branch');" +
            "INSERT INTO tblSemesters VALUES (6002, 6000, 'T6 Sem', 2024), (6003, 6000, 'T6 Other', 2023);" +
            "INSERT INTO tblStudents (StudentId, RollNo, StudentName, CourseId, BranchId, SemesterId, SectionId) VALUES" +
            " (6001, 'T6R01', 'Asha', 6000, 6001, 6002, 1), (6002, 'T6R02', 'Bala', 6000, 6001, 6002, 1), (6003, 'T6R03', 'Chitra', 6000, 6001, 6002, 2);" +
            "INSERT INTO tblSubjects (SubjectId, CourseId, BranchId, SemesterId, SubjectCode, SubjectName, ShortForm, SubjectType, DisplayOrder) VALUES" +
            " (6001, 6000, 6001, 6002, 'T6C1', 'Maths', 'MA', 'T', 1), (6002, 6000, 6001, 6002, 'T6C2', 'Physics', 'PH', 'T', 2), (6003, 6000, 6001, 6002, 'T6C3', 'Physics Lab', 'PHL', 'L', 3);" +
            "INSERT INTO tblInternalExams VALUES (6001, 6000, 6002, 'Mid 1', 1, 'M', 1), (6002, 6000, 6002, 'Mid 2', 2, 'M', 2), (6003, 6000, 6003, 'Other Mid', 1, 'M', 1);" +
            "INSERT INTO tblInternalMaxMarks VALUES (6000, 6001, 25, 50, 10), (6000, -2, 25, 25, 10);" +
            "INSERT INTO tblInternalMarks VALUES ('T6R01', 6001, 6001, 20), ('T6R02', 6001, 6001, -1)");
    }

    /// <summary>
    /// Signs in as the given user; the delete test passes 6005 so its history row can be told
    /// apart.
    /// </summary>
    static Site SignedIn(int userId = 6001)
    {
        var site = new Site();
        site.SignIn(userId, 1);
        return site;
    }

    /// <summary>
    /// Shows the entry grid for section 1 of the seeded class and the given exam id; -2 asks for
    /// the Final.
    /// </summary>
    static string Show(Site site, int examId) => site.AjaxText(E, "ShowInternalMarks", 6000, 6001, 6002, 1, examId, true, true, true);

    /// <summary>
    /// Converts the scalar to double so every check can compare against plain numbers such as 20
    /// and -1.
    /// </summary>
    static double Mark(string rollNo, int examId, int subjectId) =>
        Convert.ToDouble(Site.Scalar($"SELECT Marks FROM tblInternalMarks WHERE RollNo='{rollNo}' AND ExamId={examId} AND SubjectId={subjectId}"));

    [Fact]
    public void EntryShowsStudentsWithStoredMarks()
    {
        Data();
        var site = SignedIn();
        Assert.Contains("_onBodyLoad()", site.Get("/Examinations/internalmarks_entry.aspx"));
        var html = Show(site, 6001);
        // Two section-1 students times three subjects (MA, PH, PHL) give six text boxes. T6R03 is
        // in section 2 and stays out.
        Assert.Equal(6, Regex.Matches(html, "type='text'").Count);
        Assert.Contains("value='20'", html);
        Assert.Contains("value='A'", html);
        Assert.DoesNotContain("T6R03", html);
        // The hidden span names the table that the SaveMarks and DeleteInternalMarks calls pass
        // back as their table argument.
        Assert.Contains("<span id='spnTable' style='display:none'>tblInternalMarks</span>", html);
        // The Final grid has its own heading and does not show the Mid 1 mark of 20.
        var final = Show(site, -2);
        Assert.Contains("Final internal marks", final);
        Assert.DoesNotContain("value='20'", final);
        // The older entry call takes section 0 and lists every section, so T6R03 appears.
        var old = site.AjaxText(E, "ShowInternalMarks_Old", 6000, 6001, 6002, 0, 6001, true);
        Assert.Contains("T6R03", old);
        Assert.Contains("value='20'", old);
    }

    [Fact]
    public void SavedMarksAndFinalMarksShowAgain()
    {
        Data();
        var site = SignedIn();
        // Marks are flattened student by student, one per subject in the given order. T6R01 gets
        // MA 21 and PH 15, and T6R02 gets MA "A", stored as -1. A successful save answers an empty
        // string.
        Assert.Equal("", site.AjaxText(E, "SaveMarks", "tblInternalMarks", 6001, new[] { 6001, 6002 }, new[] { "T6R01", "T6R02" }, new[] { "21", "15", "A", "" }));
        var html = Show(site, 6001);
        Assert.Contains("value='21'", html);
        Assert.Contains("value='15'", html);
        Assert.Equal(-1, Mark("T6R02", 6001, 6001));
        // Saving against exam -2 stores Final marks, which the Final grid then shows.
        Assert.Equal("", site.AjaxText(E, "SaveMarks", "tblInternalMarks", -2, new[] { 6001 }, new[] { "T6R01" }, new[] { "19" }));
        Assert.Contains("value='19'", Show(site, -2));
    }

    [Fact]
    public void WrongMarkIsRefusedAndFinalMarksCloseEntry()
    {
        Data();
        var site = SignedIn();
        // A non-numeric mark makes the call fail, and the earlier 20 is still stored afterwards.
        Assert.Throws<Exception>(() => site.AjaxText(E, "SaveMarks", "tblInternalMarks", 6001, new[] { 6001 }, new[] { "T6R01" }, new[] { "x1" }));
        Assert.Equal(20, Mark("T6R01", 6001, 6001));
        // Once any Final mark exists for the class, the Mid 1 entry grid shows the best-of-average
        // notice.
        Site.Sql("INSERT INTO tblInternalMarks VALUES ('T6R02', -2, 6001, 18)");
        Assert.Contains("Best of average calculated to this batch", Show(site, 6001));
    }

    [Fact]
    public void SignedOutAnswersSE()
    {
        Data();
        var site = new Site();
        // Each entry call answers "SE" without a session.
        Assert.Equal("SE", Show(site, 6001));
        Assert.Equal("SE", site.AjaxText(E, "SaveMarks", "tblInternalMarks", 6001, new[] { 6001 }, new[] { "T6R01" }, new[] { "1" }));
        Assert.Equal("SE", site.AjaxText(E, "DeleteInternalMarks", 6001, "tblInternalMarks", new[] { 6001 }));
        // The upload itself is accepted without a session; the refusal comes from ImportMarks,
        // which leaves T6R01's 20 in place.
        site.Upload("/UploadFile.aspx?prefix=IM", "marks.xlsx", Workbook(new object[] { "RollNo", "Name", "MA" }, new object[] { "T6R01", "Asha", 3 }));
        Assert.Equal("SE", site.AjaxText(E, "ImportMarks", 6000, 6001, 6002, 0, 6001, ".xlsx", "Sheet1"));
        Assert.Equal(20, Mark("T6R01", 6001, 6001));
    }

    [Fact]
    public void EntryExamList()
    {
        Data();
        // The entry list gives the semester's exams in order and appends Final as -2; the exam of
        // semester 6003 is not listed.
        var html = new Site().AjaxText(E, "getExamNames", 6000, 6002);
        Assert.Contains("<option value='6001'>Mid 1</option><option value='6002'>Mid 2</option><option value='-2'>Final</option>", html);
        Assert.DoesNotContain("Other Mid", html);
    }

    // A minimal .xlsx: one sheet "Sheet1", numbers as numbers, text as inline strings, null = no cell.
    internal static byte[] Workbook(params object[][] rows)
    {
        // The archive writes its central directory when disposed, so the bytes are taken from this
        // stream only after the using block ends.
        var ms = new MemoryStream();
        using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
        {
            // Each entry's writer is disposed before Add returns, because a ZipArchive in Create
            // mode allows only one open entry at a time.
            void Add(string name, string xml)
            {
                using var w = new StreamWriter(zip.CreateEntry(name).Open());
                w.Write(xml);
            }
            const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            // The content types register the workbook and sheet parts so readers of the package
            // can find them.
            Add("[Content_Types].xml", "<Types xmlns='http://schemas.openxmlformats.org/package/2006/content-types'><Default Extension='rels' ContentType='application/vnd.openxmlformats-package.relationships+xml'/><Default Extension='xml' ContentType='application/xml'/>" +
                "<Override PartName='/xl/workbook.xml' ContentType='application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml'/><Override PartName='/xl/worksheets/sheet1.xml' ContentType='application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml'/></Types>");
            // The package relationship points to the workbook. The workbook names one sheet,
            // "Sheet1" (the name ImportMarks is given), and reaches its worksheet through
            // relationship r1.
            Add("_rels/.rels", $"<Relationships xmlns='http://schemas.openxmlformats.org/package/2006/relationships'><Relationship Id='r1' Type='{rel}/officeDocument' Target='xl/workbook.xml'/></Relationships>");
            Add("xl/workbook.xml", $"<workbook xmlns='http://schemas.openxmlformats.org/spreadsheetml/2006/main' xmlns:r='{rel}'><sheets><sheet name='Sheet1' sheetId='1' r:id='r1'/></sheets></workbook>");
            Add("xl/_rels/workbook.xml.rels", $"<Relationships xmlns='http://schemas.openxmlformats.org/package/2006/relationships'><Relationship Id='r1' Type='{rel}/worksheet' Target='worksheets/sheet1.xml'/></Relationships>");
            // Rows are numbered from 1 and columns lettered from 'A' + index, so at most 26
            // columns; row 2, column 3 becomes C2. Strings become inline-string cells, other
            // values go into <v> as their ToString text, and null writes no cell.
            var sheet = string.Concat(rows.Select((r, i) => $"<row r='{i + 1}'>" + string.Concat(r.Select((v, j) => v == null ? "" :
                v is string s ? $"<c r='{(char)('A' + j)}{i + 1}' t='inlineStr'><is><t>{s}</t></is></c>" : $"<c r='{(char)('A' + j)}{i + 1}'><v>{v}</v></c>")) + "</row>"));
            Add("xl/worksheets/sheet1.xml", $"<worksheet xmlns='http://schemas.openxmlformats.org/spreadsheetml/2006/main'><sheetData>{sheet}</sheetData></worksheet>");
        }
        return ms.ToArray();
    }

    [Fact]
    public void ImportedWorkbookMarksAreStored()
    {
        Data();
        var site = SignedIn();
        // Upload answers the stored file's extension. The columns after RollNo and Name are
        // matched to subjects by short form.
        Assert.Equal(".xlsx", site.Upload("/UploadFile.aspx?prefix=IM", "marks.xlsx", Workbook(
            new object[] { "RollNo", "Name", "MA", "PH" }, new object[] { "T6R01", "Asha", 18, "A" }, new object[] { "T6R02", "Bala", null, 22 }, new object[] { "T6R09", "Zed", 5, 5 })));
        // Import into Mid 2 for section 0: T6R01 gets MA 18 and PH "A", stored as -1. T6R02's
        // empty MA cell writes no row, and PH 22 is stored. T6R09 is not in the class, so 3 rows
        // in all.
        Assert.Equal("", site.AjaxText(E, "ImportMarks", 6000, 6001, 6002, 0, 6002, ".xlsx", "Sheet1"));
        Assert.Equal(18, Mark("T6R01", 6002, 6001));
        Assert.Equal(-1, Mark("T6R01", 6002, 6002));
        Assert.Equal(22, Mark("T6R02", 6002, 6002));
        Assert.Equal(3L, Convert.ToInt64(Site.Scalar("SELECT COUNT(*) FROM tblInternalMarks WHERE ExamId=6002")));
    }

    [Fact]
    public void ImportRefusesUnknownShortForm()
    {
        Data();
        var site = SignedIn();
        site.Upload("/UploadFile.aspx?prefix=IM", "marks.xlsx", Workbook(new object[] { "RollNo", "Name", "MA", "XY" }, new object[] { "T6R01", "Asha", 18, 3 }));
        // One unknown short form refuses the whole sheet, so even the valid MA column stores
        // nothing.
        Assert.Equal("Please check subject short name XY with database", site.AjaxText(E, "ImportMarks", 6000, 6001, 6002, 0, 6002, ".xlsx", "Sheet1"));
        Assert.Equal(0L, Convert.ToInt64(Site.Scalar("SELECT COUNT(*) FROM tblInternalMarks WHERE ExamId=6002")));
        // The second attempt finds no file, so after a refused import the workbook must be
        // uploaded again.
        Assert.Equal("File doesn't exist", site.AjaxText(E, "ImportMarks", 6000, 6001, 6002, 0, 6002, ".xlsx", "Sheet1"));
    }

    [Fact]
    public void DeleteRemovesChosenSubjectsAndIsRecorded()
    {
        Data();
        // A PH mark in the same exam shows that only the chosen subjects are deleted.
        Site.Sql("INSERT INTO tblInternalMarks VALUES ('T6R01', 6001, 6002, 11)");
        var site = SignedIn(6005);
        Assert.Equal("", site.AjaxText(E, "DeleteInternalMarks", 6001, "tblInternalMarks", new[] { 6001 }));
        Assert.Equal(0L, Convert.ToInt64(Site.Scalar("SELECT COUNT(*) FROM tblInternalMarks WHERE ExamId=6001 AND SubjectId=6001")));
        Assert.Equal(11, Mark("T6R01", 6001, 6002));
        // The deletion is logged in tblecaphistory with module 'I', action 'D' and the acting
        // user's id.
        Assert.Equal(1L, Convert.ToInt64(Site.Scalar("SELECT COUNT(*) FROM tblecaphistory WHERE Module='I' AND Action='D' AND UserId=6005")));
    }

    [Fact]
    public void AnalysisCountsStudentsIntoBands()
    {
        Data();
        // Fresh marks for the analysis, with T6R02's Maths absent and T6R03 in section 2.
        Site.Sql("DELETE FROM tblInternalMarks WHERE SubjectId BETWEEN 6000 AND 6999;" +
            "INSERT INTO tblInternalMarks VALUES ('T6R01', 6001, 6001, 21), ('T6R01', 6001, 6002, 20), ('T6R02', 6001, 6001, -1), ('T6R02', 6001, 6002, 12), ('T6R03', 6001, 6001, 5)");
        var site = new Site();
        Assert.Contains("ddlCourse", site.Get("/Examinations/internalmarks_analysis.aspx"));
        // The answer is split on '~' into a band summary and the student lists. Percentages are
        // out of MA 25 + PH 25 = 50, with absent counting as 0: T6R01 41 → 82.00, T6R02 12 →
        // 24.00, T6R03 5 → 10.00. The two low students share band 1, and T6R01 is alone in band 6.
        var parts = site.AjaxText(A, "ShowAnalysis", 6000, 6001, 6002, 0, 6001, "Mid 1", "T6 Course", "T6 Branch", "T6 Sem").Split('~');
        Assert.Contains("_showDetails(1,2)", parts[0]);
        Assert.Contains("_showDetails(6,1)", parts[0]);
        var bands = Site.Text(parts[1]);
        Assert.Contains("1 T6R02 Bala Pass 24.00", bands);
        Assert.Contains("2 T6R03 Chitra Fail 10.00", bands);
        Assert.Contains("1 T6R01 Asha Pass 82.00", bands);
        // Mid 2 has no stored marks, and the analysis answers with a message instead of a table.
        Assert.Contains("Marks not entered !", site.AjaxText(A, "ShowAnalysis", 6000, 6001, 6002, 0, 6002, "Mid 2", "", "", ""));
    }

    [Fact]
    public void AnalysisExamList()
    {
        Data();
        // Unlike the entry list, the analysis list has a placeholder option 0 and no Final.
        Assert.Equal("<select id='ddlExam'><option value='0'>-Select Exam-</option><option value='6001'>Mid 1</option><option value='6002'>Mid 2</option></select>",
            new Site().AjaxText(A, "getExamNames", 6000, 6002));
    }
}
