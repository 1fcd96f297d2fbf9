namespace SiteTests;

/// <summary>
/// External marks entry: supplementary exams and workbook imports (ids 9000-9999; semesters 191-193,
/// since the page keeps a marks semester id in a byte).
/// </summary>
public class SupplyMarksTests
{
    const string Page = "Examinations_externalmarks_entry";

    /// <summary>Course 9000: batch 2021 (one row per subject) with students 9001-9003, batch 2020 (older
    /// layout) with student 9011; semester 191 has MA, PH (theory) and LB (lab).</summary>
    static void Batches()
    {
        Site.Sql("DELETE FROM tblCourses WHERE CourseId = 9000; DELETE FROM tblBranches WHERE BranchId = 9000;" +
            "DELETE FROM tblSemesters WHERE SemesterId BETWEEN 191 AND 199; DELETE FROM tblStudents WHERE StudentId BETWEEN 9000 AND 9999;" +
            "DELETE FROM tblSubjects WHERE SubjectId BETWEEN 9000 AND 9999; DELETE FROM tblBatches WHERE CourseId = 9000;" +
            "DELETE FROM tblBatchMaxMarks WHERE CourseId = 9000; DELETE FROM tblExamHeld WHERE CourseId = 9000;" +
            "DELETE FROM tblExternalMarks WHERE StudentId BETWEEN 9000 AND 9999; DELETE FROM tblSupplyMarks WHERE StudentId BETWEEN 9000 AND 9999;" +
            "DELETE FROM tblFacultyAnalysis WHERE SemesterId BETWEEN 191 AND 199; DELETE FROM tblOldMarks WHERE StudentId BETWEEN 9000 AND 9999;" +
            "DELETE FROM tblOldCredits WHERE StudentId BETWEEN 9000 AND 9999; DELETE FROM tblFailedStudents WHERE StudentId BETWEEN 9000 AND 9999;" +
            "DELETE FROM tblFailedStudentsDetails WHERE StudentId BETWEEN 9000 AND 9999;" +
            "INSERT INTO tblCourses VALUES (9000, 'SM Course'); INSERT INTO tblBranches VALUES (9000, 9000, 'SM Branch');" +
            "INSERT INTO tblSemesters VALUES (191, 9000, 'I Sem', NULL), (192, 9000, 'II Sem', 2021);" +
            "INSERT INTO tblStudents (StudentId, RollNo, StudentName, CourseId, BranchId, SemesterId, SectionId, Batch) VALUES " +
            "(9001, '21SM001', 'Asha', 9000, 9000, 192, 1, 2021), (9002, '21SM002', 'Bala', 9000, 9000, 192, 1, 2021), (9003, '21SM003', 'Chitra', 9000, 9000, 192, 1, 2021)," +
            "(9011, '20SM001', 'Dev', 9000, 9000, 192, 1, 2020);" +
            "INSERT INTO tblSubjects (SubjectId, CourseId, BranchId, SemesterId, Regulation, SubjectCode, SubjectName, ShortForm, SubjectType, Credits, DisplayOrder) VALUES " +
            "(9001, 9000, 9000, 191, 'R9', 'SM101', 'Maths', 'MA', 'T', 4, 1), (9002, 9000, 9000, 191, 'R9', 'SM102', 'Physics', 'PH', 'T', 3, 2)," +
            "(9003, 9000, 9000, 191, 'R9', 'SM103', 'Lab', 'LB', 'L', 2, 3);" +
            "INSERT INTO tblBatches VALUES (9000, 2021, 'R9', 'N'), (9000, 2020, 'R9', 'O');" +
            "INSERT INTO tblBatchMaxMarks VALUES (9000, 2021, 'T', 30, 70, 10, 28, 40), (9000, 2021, 'L', 25, 50, 10, 25, 50), (9000, 2020, 'T', 30, 70, 0, 28, 40), (9000, 2020, 'L', 25, 50, 0, 25, 50)");
    }

    /// <summary>Batch 2021's regular exam (Nov 2021) and a supplementary one (May 2022): Asha failed PH, Bala was absent in MA.</summary>
    static void RegularMarks()
    {
        Site.Sql("INSERT INTO tblExamHeld (HeldSerialNo, CourseId, Batch, SemesterId, ExamType, HeldMonth, HeldYear) VALUES (9001, 9000, 2021, 191, 'R', 11, 2021), (9002, 9000, 2021, 191, 'S', 5, 2022);" +
            "INSERT INTO tblExternalMarks (Batch, StudentId, SemesterId, SubjectId, IMarks, EMarks, Grade, Credits, ShortName, Result, held_serialno) VALUES " +
            "(2021, 9001, 191, 9001, 21, 55, 'A', 4, 'MA', 'P', 9001), (2021, 9001, 191, 9002, 18, 20, 'F', 0, 'PH', 'F', 9001), (2021, 9002, 191, 9001, 15, -1, 'F', 0, 'MA', 'F', 9001)," +
            "(2021, 9003, 191, 9001, 25, 60, 'A', 4, 'MA', 'P', 9001)");
    }

    /// <summary>Batch 2020 (older layout): Dev passed MA (credits 4), failed PH (external 20) and was absent in LB.</summary>
    static void OldMarks()
    {
        Site.Sql("INSERT INTO tblOldMarks VALUES (9011, 191, 'I', 'MA_9001_T', 20), (9011, 191, 'E', 'MA_9001_T', 50), (9011, 191, 'I', 'PH_9002_T', 18)," +
            "(9011, 191, 'E', 'PH_9002_T', 20), (9011, 191, 'I', 'LB_9003_L', 15), (9011, 191, 'E', 'LB_9003_L', -1);" +
            "INSERT INTO tblOldCredits VALUES (9011, 191, 'E', 'MA_9001_T', 4), (9011, 191, 'E', 'PH_9002_T', 0)");
    }

    static string Scalar(string sql) => Convert.ToString(Site.Scalar(sql));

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
}
