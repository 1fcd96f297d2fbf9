/*
 * Tests the external marks entry page's supplementary-exam screens and its workbook imports
 * against course 9000. Batches seeds the course, subjects, batch settings and grade bands.
 * RegularMarks adds batch 2021's per-subject results and the exams held, and OldMarks adds batch
 * 2020's marks keyed by column name, so each test combines what it needs. Import tests first post
 * a workbook through Upload, then pass the returned extension and the sheet name to the import
 * method. Checks read the stored rows back as GROUP_CONCAT strings through Scalar.
 */
namespace SiteTests;

/// <summary>
/// External marks entry: supplementary exams and workbook imports (ids 9000-9999; semesters 191-192,
/// since the page keeps a marks semester id in a byte).
/// </summary>
public class SupplyMarksTests
{
    const string Page = "Examinations_externalmarks_entry";

    /// <summary>Course 9000: batch 2021 (one row per subject) with students 9001-9003, batch 2020 (older
    /// layout) with student 9011; semester 191 has MA, PH (theory) and LB (lab).</summary>
    static void Batches()
    {
        // Clears every table the page writes for course 9000 and ids 9000-9999 before seeding, so
        // saves and imports from one test do not leak into the next. Workbooks refer to subjects
        // by the codes SM101-SM103. Each batch has separate theory and lab max-marks rows; the 70
        // in batch 2021's theory row is the external maximum that ImportJNTUMarks enforces.
        Site.Sql("DELETE FROM tblCourses WHERE CourseId = 9000; DELETE FROM tblBranches WHERE BranchId = 9000;" +
            "DELETE FROM tblSemesters WHERE SemesterId BETWEEN 191 AND 199; DELETE FROM tblStudents WHERE StudentId BETWEEN 9000 AND 9999;" +
            "DELETE FROM tblSubjects WHERE SubjectId BETWEEN 9000 AND 9999; DELETE FROM tblBatches WHERE CourseId = 9000;" +
            "DELETE FROM tblBatchMaxMarks WHERE CourseId = 9000; DELETE FROM tblExamHeld WHERE CourseId = 9000;" +
            "DELETE FROM tblExternalMarks WHERE StudentId BETWEEN 9000 AND 9999; DELETE FROM tblSupplyMarks WHERE StudentId BETWEEN 9000 AND 9999;" +
            "DELETE FROM tblFacultyAnalysis WHERE SemesterId BETWEEN 191 AND 199; DELETE FROM tblOldMarks WHERE StudentId BETWEEN 9000 AND 9999;" +
            "DELETE FROM tblOldCredits WHERE StudentId BETWEEN 9000 AND 9999; DELETE FROM tblFailedStudents WHERE StudentId BETWEEN 9000 AND 9999;" +
            "DELETE FROM tblFailedStudentsDetails WHERE StudentId BETWEEN 9000 AND 9999; DELETE FROM tblExternalGrades WHERE CourseId = 9000;" +
            "INSERT INTO tblCourses VALUES (9000, 'SM Course'); INSERT INTO tblBranches VALUES (9000, 9000, 'SM Branch');" +
            "INSERT INTO tblSemesters VALUES (191, 9000, 'I Sem', NULL), (192, 9000, 'II Sem', 2021);" +
            "INSERT INTO tblStudents (StudentId, RollNo, StudentName, CourseId, BranchId, SemesterId, SectionId, Batch) VALUES " +
            "(9001, '21SM001', 'Asha', 9000, 9000, 192, 1, 2021), (9002, '21SM002', 'Bala', 9000, 9000, 192, 1, 2021), (9003, '21SM003', 'Chitra', 9000, 9000, 192, 1, 2021)," +
            "(9011, '20SM001', 'Dev', 9000, 9000, 192, 1, 2020);" +
            "INSERT INTO tblSubjects (SubjectId, CourseId, BranchId, SemesterId, Regulation, SubjectCode, SubjectName, ShortForm, SubjectType, Credits, DisplayOrder) VALUES " +
            "(9001, 9000, 9000, 191, 'R9', 'SM101', 'Maths', 'MA', 'T', 4, 1), (9002, 9000, 9000, 191, 'R9', 'SM102', 'Physics', 'PH', 'T', 3, 2)," +
            "(9003, 9000, 9000, 191, 'R9', 'SM103', 'Lab', 'LB', 'L', 2, 3);" +
            "INSERT INTO tblBatches VALUES (9000, 2021, 'R9', 'N'), (9000, 2020, 'R9', 'O');" +
            "INSERT INTO tblBatchMaxMarks VALUES (9000, 2021, 'T', 30, 70, 10, 28, 40), (9000, 2021, 'L', 25, 50, 10, 25, 50), (9000, 2020, 'T', 30, 70, 0, 28, 40), (9000, 2020, 'L', 25, 50, 0, 25, 50);" +
            "INSERT INTO tblExternalGrades VALUES (9000, 'R9', 'A', 9, 80, 100), (9000, 'R9', 'B', 7, 60, 79.99), (9000, 'R9', 'F', 0, 0, 59.99)");
    }

    /// <summary>Batch 2021's regular exam (Nov 2021) and a supplementary one (May 2022): Asha failed PH, Bala was absent in MA.</summary>
    static void RegularMarks()
    {
        // Held serial numbers 9001 and 9002 tie the marks rows to the exams held, and the external
        // mark -1 is how Bala's absence is stored. Chitra passed everything, so she never shows on
        // the supply screens.
        Site.Sql("INSERT INTO tblExamHeld (HeldSerialNo, CourseId, Batch, SemesterId, ExamType, HeldMonth, HeldYear) VALUES (9001, 9000, 2021, 191, 'R', 11, 2021), (9002, 9000, 2021, 191, 'S', 5, 2022);" +
            "INSERT INTO tblExternalMarks (Batch, StudentId, SemesterId, SubjectId, IMarks, EMarks, Grade, Credits, ShortName, Result, held_serialno) VALUES " +
            "(2021, 9001, 191, 9001, 21, 55, 'A', 4, 'MA', 'P', 9001), (2021, 9001, 191, 9002, 18, 20, 'F', 0, 'PH', 'F', 9001), (2021, 9002, 191, 9001, 15, -1, 'F', 0, 'MA', 'F', 9001)," +
            "(2021, 9003, 191, 9001, 25, 60, 'A', 4, 'MA', 'P', 9001)");
    }

    /// <summary>Batch 2020 (older layout): Dev passed MA (credits 4), failed PH (external 20) and was absent in LB.</summary>
    static void OldMarks()
    {
        // Column names are ShortForm_SubjectId_SubjectType. Credits rows exist only for MA and PH,
        // so LB has none until a save or an import adds one.
        Site.Sql("INSERT INTO tblOldMarks VALUES (9011, 191, 'I', 'MA_9001_T', 20), (9011, 191, 'E', 'MA_9001_T', 50), (9011, 191, 'I', 'PH_9002_T', 18)," +
            "(9011, 191, 'E', 'PH_9002_T', 20), (9011, 191, 'I', 'LB_9003_L', 15), (9011, 191, 'E', 'LB_9003_L', -1);" +
            "INSERT INTO tblOldCredits VALUES (9011, 191, 'E', 'MA_9001_T', 4), (9011, 191, 'E', 'PH_9002_T', 0)");
    }

    /// <summary>
    /// Convert.ToString turns a null or DBNull result into an empty string, so an empty
    /// GROUP_CONCAT compares equal to "".
    /// </summary>
    static string Scalar(string sql) => Convert.ToString(Site.Scalar(sql));

    /// <summary>
    /// Only failed subjects become inputs. Asha's passed MA cell is empty, and her PH cell shows
    /// internal 18 disabled with external 20 highlighted. Bala's absent MA shows A. Held exams are
    /// listed as month and year rows. In the older layout, the tblFailedStudentsDetails row for the
    /// exam held in 5/2022 replaces Dev's PH external 20 with 35. The hidden span carries the
    /// subject id and its 3 credits, and each input's title holds the stored credits.
    /// </summary>
    [Fact]
    public void SupplyMarksEntryShowsFailedStudentsAndHeldExams()
    {
        Batches();
        RegularMarks();
        OldMarks();
        Site.Sql("INSERT INTO tblFailedStudentsDetails VALUES (9011, 9002, 5, 2022, 35)");
        var site = new Site();
        var html = site.AjaxText(Page, "ShowStudentsToSupplyMarksEntry", 9000, 9000, 192, 0, 191, true, 2021);
        Assert.Contains("<tr><td>11</td><td>2021</td></tr><tr><td>5</td><td>2022</td></tr>", html);
        Assert.Contains("<td style='display:none'>Asha</td><td></td><td nowrap='nowrap'><input type='text' style='width:20px' disabled='disabled' value='18'>" +
            "<input type='text' style='width:20px;background-color:Red;color:White' value='20'></td></tr>", html);
        Assert.Contains("<td style='display:none'>Bala</td><td nowrap='nowrap'><input type='text' style='width:20px' disabled='disabled' value='15'>" +
            "<input type='text' style='width:20px;background-color:Red;color:White' value='A'></td><td></td></tr>", html);
        Assert.DoesNotContain("Chitra", html);
        html = site.AjaxText(Page, "ShowStudentsToSupplyMarksEntry_Old", 9000, 9000, 192, 0, 191, true, 2020, 5, 2022);
        Assert.Contains("<td title='PH_9002_T' >PH<span style='display:none'  title='9002' name='-'>3</span></td>", html);
        Assert.Contains("value='18'/>&nbsp;<input type='text' style='width:20px;text-align:center;background-color:Red;color:White' value='35' title='0'/>", html);
        Assert.Contains("value='50' title='4'/>", html);
        // At another exam held, the failed subject shows its regular external marks.
        Assert.Contains("background-color:Red;color:White' value='20' title='0'/>", site.AjaxText(Page, "ShowStudentsToSupplyMarksEntry_Old", 9000, 9000, 192, 0, 191, true, 2020, 11, 2022));
    }

    /// <summary>
    /// Saving for exam 11/2022 records each failed subject's external mark, PH 20 and the absent LB
    /// -1. It also adds a zero credits row for LB beside the existing MA 4 and PH 0, and returns an
    /// empty string.
    /// </summary>
    [Fact]
    public void SupplyDetailsAreStoredAndCreditsUpdated()
    {
        Batches();
        OldMarks();
        var site = new Site();
        Assert.Equal("", site.AjaxText(Page, "SaveSupplyMarksDetails", 9000, 9000, 192, 191, 2020, 11, 2022));
        Assert.Equal("9002:20,9003:-1", Scalar("SELECT GROUP_CONCAT(SubjectId, ':', MarksObtained ORDER BY SubjectId) FROM tblFailedStudentsDetails WHERE StudentId = 9011 AND HeldMonth = 11 AND HeldYear = 2022"));
        Assert.Equal("LB_9003_L:0,MA_9001_T:4,PH_9002_T:0", Scalar("SELECT GROUP_CONCAT(ColumnName, ':', Credits ORDER BY ColumnName) FROM tblOldCredits WHERE StudentId = 9011 AND SemesterId = 191"));
        // A batch with no marks in the older layout has nothing to store.
        Assert.Equal("", site.AjaxText(Page, "SaveSupplyMarksDetails", 9000, 9000, 192, 191, 2021, 11, 2022));
    }

    /// <summary>
    /// A student is listed when a subject's grade is F: Asha's failed PH gets a grade input and her
    /// passed MA an empty cell, with PH selected in the subject list. Once every grade is set to B,
    /// no student qualifies and the no-supply message comes back.
    /// </summary>
    [Fact]
    public void SupplyGradesEntryShowsFailedGrades()
    {
        Batches();
        RegularMarks();
        var site = new Site();
        var html = site.AjaxText(Page, "ShowStudentsToSupplyGradesEntry", 9000, 9000, 192, 0, 191, true, 2021);
        Assert.Contains("<option selected=\"selected\" value=\"9002\" title=\"-1\">PH</option>", html);
        Assert.Contains("<td style='display:none'>Asha</td><td name='grade'></td><td nowrap='nowrap' name='grade'><input type='text' style='width:30px;background-color:Red;color:White;text-align:center' value='F' title='grade'></td></tr>", html);
        Assert.Contains("<tr><td>5</td><td>2022</td></tr>", html);
        Assert.DoesNotContain("Chitra", html);
        Site.Sql("UPDATE tblExternalMarks SET Grade = 'B' WHERE StudentId BETWEEN 9000 AND 9999");
        Assert.Equal("No supply students", site.AjaxText(Page, "ShowStudentsToSupplyGradesEntry", 9000, 9000, 192, 0, 191, true, 2021));
    }

    /// <summary>
    /// Posts the rows as an .xlsx built by InternalMarksTests.Workbook to the upload handler with
    /// prefix EM. The returned extension is what the import methods take as their file argument.
    /// </summary>
    static string Upload(Site site, params object[][] rows) => site.Upload("/UploadFile.aspx?prefix=EM", "marks.xlsx", InternalMarksTests.Workbook(rows));

    /// <summary>
    /// Dev's row stores MA with 20 and 50 and credits 4, and PH with 18 and 20 and credits 0. For
    /// LB, the empty internal is stored as 0 and AB as -1. PH and LB, the two with zero credits,
    /// are added to tblFailedStudents under regulation R9. Once batch 2020's max marks are removed,
    /// the import stops with the administration message.
    /// </summary>
    [Fact]
    public void ImportExternalMarksStoresOlderLayoutMarks()
    {
        Batches();
        var site = new Site();
        // Three columns a subject: internal, external, credits (empty: worked out from the batch's pass marks).
        Assert.Equal(".xlsx", Upload(site, new object[] { "RollNo", "Name", "SM101", "E1", "C1", "SM102", "E2", "C2", "SM103", "E3", "C3" },
            new object[] { "20SM001", "Dev", 20, 50, null, 18, 20, null, null, "AB", 0 }));
        Assert.Equal("", site.AjaxText(Page, "ImportExternalMarks", 9000, 9000, 192, 191, ".xlsx", "Sheet1", "R9", "R", 2020));
        Assert.Equal("E:LB_9003_L:-1,E:MA_9001_T:50,E:PH_9002_T:20,I:LB_9003_L:0,I:MA_9001_T:20,I:PH_9002_T:18",
            Scalar("SELECT GROUP_CONCAT(ExamType, ':', ColumnName, ':', Marks ORDER BY ExamType, ColumnName) FROM tblOldMarks WHERE StudentId = 9011 AND SemesterId = 191"));
        Assert.Equal("LB_9003_L:0,MA_9001_T:4,PH_9002_T:0", Scalar("SELECT GROUP_CONCAT(ColumnName, ':', Credits ORDER BY ColumnName) FROM tblOldCredits WHERE StudentId = 9011"));
        Assert.Equal("9002:R9,9003:R9", Scalar("SELECT GROUP_CONCAT(SubjectId, ':', Regulation ORDER BY SubjectId) FROM tblFailedStudents WHERE StudentId = 9011"));
        Site.Sql("DELETE FROM tblBatchMaxMarks WHERE CourseId = 9000 AND Batch = 2020");
        Assert.Equal("Please set max marks in administration module...", site.AjaxText(Page, "ImportExternalMarks", 9000, 9000, 192, 191, ".xlsx", "Sheet1", "R9", "R", 2020));
    }

    /// <summary>
    /// ImportJNTUMarks stores one row per student and subject with result P or F. Each failure,
    /// including AB stored as -1, also adds a tblSupplyMarks row. This test seeds no exam held, so
    /// the join expects the import itself to have recorded the November exam. External 75 exceeds
    /// batch 2021's theory maximum of 70 and is rejected with the roll number and code.
    /// ImportJNTUMarks_Old writes under column names instead, lists a failed subject by its short
    /// form, and rejects a code missing from the subjects.
    /// </summary>
    [Fact]
    public void UniversityResultWorkbooksAreImported()
    {
        Batches();
        var site = new Site();
        var header = new object[] { "RollNo", "Subject", "IMarks", "EMarks", "Credits" };
        // Credits from the sheet (3.5), or the subject's when the cell is empty (21SM003).
        Upload(site, header, new object[] { "21SM001", "SM101", 20, 50, 3.5 }, new object[] { "21SM001", "SM102", 18, 20, 0 }, new object[] { "21SM002", "SM101", 15, "AB", null },
            new object[] { "21SM003", "SM101", 20, 50, null });
        Assert.Equal("", site.AjaxText(Page, "ImportJNTUMarks", 9000, 9000, 192, 191, ".xlsx", "Sheet1", "R", 2021, 11, 2021));
        Assert.Equal("9001:9001:P:3.5,9001:9002:F:0.0,9002:9001:F:0.0,9003:9001:P:4.0",
            Scalar("SELECT GROUP_CONCAT(StudentId, ':', SubjectId, ':', Result, ':', Credits ORDER BY StudentId, SubjectId) FROM tblExternalMarks WHERE Batch = 2021 AND SemesterId = 191"));
        Assert.Equal("9001:9002:20,9002:9001:-1", Scalar("SELECT GROUP_CONCAT(StudentId, ':', SubjectId, ':', MarksObtained ORDER BY StudentId) FROM tblSupplyMarks m " +
            "JOIN tblExamHeld h ON h.HeldSerialNo = m.held_serialno WHERE h.CourseId = 9000 AND h.HeldMonth = 11"));
        Upload(site, header, new object[] { "21SM001", "SM101", 20, 75, 4 });
        Assert.Equal("Max.Marks should be 70 for 21SM001, SM101", site.AjaxText(Page, "ImportJNTUMarks", 9000, 9000, 192, 191, ".xlsx", "Sheet1", "R", 2021, 11, 2021));
        // The older layout: marks, credits and the failed list by subject column.
        Upload(site, header, new object[] { "20SM001", "SM101", 20, 50, 4 }, new object[] { "20SM001", "SM102", 18, 20, 0 });
        Assert.Equal("", site.AjaxText(Page, "ImportJNTUMarks_Old", 9000, 9000, 192, 191, ".xlsx", "Sheet1", "R9", "E", 2020));
        Assert.Equal("E:PH_9002_T:20,I:PH_9002_T:18", Scalar("SELECT GROUP_CONCAT(ExamType, ':', ColumnName, ':', Marks ORDER BY ExamType) FROM tblOldMarks WHERE StudentId = 9011 AND ColumnName LIKE 'PH%'"));
        Assert.Equal("MA_9001_T:4,PH_9002_T:0", Scalar("SELECT GROUP_CONCAT(ColumnName, ':', Credits ORDER BY ColumnName) FROM tblOldCredits WHERE StudentId = 9011"));
        Assert.Equal("9002:PH", Scalar("SELECT GROUP_CONCAT(SubjectId, ':', SubjectName) FROM tblFailedStudents WHERE StudentId = 9011"));
        Upload(site, header, new object[] { "20SM001", "SM999", 20, 50, 4 });
        Assert.Equal("SM999: No subject code...plz check sheet", site.AjaxText(Page, "ImportJNTUMarks_Old", 9000, 9000, 192, 191, ".xlsx", "Sheet1", "R9", "E", 2020));
    }

    /// <summary>
    /// Dev starts as failed in PH and LB. The workbook's PH row passes with 45, so its marks and 3
    /// credits replace the old values and PH leaves tblFailedStudents. A stored mark column
    /// XY_9009_T with no matching subject makes the import stop with the short-name message.
    /// </summary>
    [Fact]
    public void SupplementaryResultWorkbookIsImported()
    {
        Batches();
        OldMarks();
        Site.Sql("INSERT INTO tblOldCredits VALUES (9011, 191, 'E', 'LB_9003_L', 0); INSERT INTO tblFailedStudents VALUES (9011, 9002, 191, 'R9', 'PH'), (9011, 9003, 191, 'R9', 'LB')");
        var site = new Site();
        Upload(site, new object[] { "RollNo", "Subject", "IMarks", "EMarks", "Credits" }, new object[] { "20SM001", "SM102", 18, 45, 3 });
        Assert.Equal("", site.AjaxText(Page, "ImportSupplyMarks", 9000, 9000, 192, 191, ".xlsx", "Sheet1", "R9", "S", 2020));
        Assert.Equal("E:45,I:18", Scalar("SELECT GROUP_CONCAT(ExamType, ':', Marks ORDER BY ExamType) FROM tblOldMarks WHERE StudentId = 9011 AND ColumnName = 'PH_9002_T'"));
        // Passed PH; LB, failed and not in the workbook, is marked -1.
        Assert.Equal("LB_9003_L:-1,MA_9001_T:4,PH_9002_T:3", Scalar("SELECT GROUP_CONCAT(ColumnName, ':', Credits ORDER BY ColumnName) FROM tblOldCredits WHERE StudentId = 9011"));
        Assert.Equal("9003", Scalar("SELECT GROUP_CONCAT(SubjectId) FROM tblFailedStudents WHERE StudentId = 9011"));
        Site.Sql("INSERT INTO tblOldMarks VALUES (9011, 191, 'I', 'XY_9009_T', 10)");
        Assert.Equal("XY short name changed...please update with this name..", site.AjaxText(Page, "ImportSupplyMarks", 9000, 9000, 192, 191, ".xlsx", "Sheet1", "R9", "S", 2020));
    }

    /// <summary>
    /// A lower-case a is stored as A. A passing grade takes the subject's 4.0 credits, while F
    /// gives result F, 0 credits and a tblSupplyMarks row marked -2. A grade three characters long
    /// is rejected with the roll number and subject code.
    /// </summary>
    [Fact]
    public void GradesWorkbookIsImported()
    {
        Batches();
        var site = new Site();
        Upload(site, new object[] { "RollNo", "subcode", "grade" }, new object[] { "21SM001", "SM101", "a" }, new object[] { "21SM001", "SM102", "F" }, new object[] { "21SM002", "SM101", "B" });
        Assert.Equal("", site.AjaxText(Page, "ImportMarks_Grading", 9000, 9000, 192, 191, ".xlsx", "Sheet1", "R", 2021, 5, 2022));
        Assert.Equal("9001:9001:A:P:4.0,9001:9002:F:F:0.0,9002:9001:B:P:4.0",
            Scalar("SELECT GROUP_CONCAT(StudentId, ':', SubjectId, ':', Grade, ':', Result, ':', Credits ORDER BY StudentId, SubjectId) FROM tblExternalMarks WHERE Batch = 2021 AND SemesterId = 191"));
        Assert.Equal("9001:9002:-2", Scalar("SELECT GROUP_CONCAT(StudentId, ':', SubjectId, ':', MarksObtained) FROM tblSupplyMarks WHERE StudentId BETWEEN 9000 AND 9999"));
        Upload(site, new object[] { "RollNo", "subcode", "grade" }, new object[] { "21SM001", "SM101", "ABC" });
        Assert.Equal("Grade length should less than 3 roll.no:21SM001, SM101", site.AjaxText(Page, "ImportMarks_Grading", 9000, 9000, 192, 191, ".xlsx", "Sheet1", "R", 2021, 5, 2022));
    }
}
