/*
 * Tests the external marks entry methods through Site.AjaxText. These cover listing students for
 * entry, saving marks or grades, deleting one exam's marks, and the older layout that keeps one
 * column per subject in a per-batch table. Batches reseeds course 8000 before each test. Results
 * are then checked with direct queries through Scalar on tblExternalMarks, tblSupplyMarks,
 * tblFacultyAnalysis and tblFailedStudents. A regular exam's month and year in tblExamHeld limit
 * which month and year later entry calls accept for that semester.
 */
namespace SiteTests;

/// <summary>
/// External marks entry: regular marks, grades, deletion and the older per-subject-column entry (ids
/// 8000-8999; semesters 181-183, since the faculty analysis keeps a semester id in a byte).
/// </summary>
public class ExternalMarksTests
{
    const string Page = "Examinations_externalmarks_entry";

    /// <summary>Course 8000: batch 2021 (one row per subject) with students 8001 (section 1) and 8002
    /// (section 2), batch 2020 (older layout) with student 8011; semester 181 has MA, PH (theory) and LB (lab).</summary>
    static void Batches()
    {
        // Both batches get theory (T) and lab (L) max-mark rows, and the older layout refuses to
        // work once the 2020 rows are deleted. Prof. Rao teaches MA and CH in section 1 only.
        Site.Sql("DELETE FROM tblCourses WHERE CourseId = 8000; DELETE FROM tblBranches WHERE BranchId = 8000;" +
            "DELETE FROM tblSemesters WHERE SemesterId BETWEEN 181 AND 183; DELETE FROM tblStudents WHERE StudentId BETWEEN 8000 AND 8999;" +
            "DELETE FROM tblSubjects WHERE SubjectId BETWEEN 8000 AND 8999; DELETE FROM tblBatches WHERE CourseId = 8000;" +
            "DELETE FROM tblBatchMaxMarks WHERE CourseId = 8000; DELETE FROM tblExamHeld WHERE CourseId = 8000;" +
            "DELETE FROM tblExternalMarks WHERE StudentId BETWEEN 8000 AND 8999; DELETE FROM tblSupplyMarks WHERE StudentId BETWEEN 8000 AND 8999;" +
            "DELETE FROM tblFacultyAnalysis WHERE SemesterId BETWEEN 181 AND 183; DELETE FROM tblSubjectFaculty WHERE SubjectId BETWEEN 8000 AND 8999;" +
            "DELETE FROM tblEmployees WHERE EmployeeId = 8001; DELETE FROM tblOldMarks WHERE StudentId BETWEEN 8000 AND 8999;" +
            "DELETE FROM tblOldCredits WHERE StudentId BETWEEN 8000 AND 8999; DELETE FROM tblFailedStudents WHERE StudentId BETWEEN 8000 AND 8999;" +
            "DELETE FROM tblExternalGrades WHERE CourseId = 8000; DELETE FROM tblecaphistory WHERE UserId = 8001;" +
            "INSERT INTO tblCourses VALUES (8000, 'EM Course'); INSERT INTO tblBranches VALUES (8000, 8000, 'EM Branch');" +
            "INSERT INTO tblSemesters VALUES (181, 8000, 'I Sem', NULL), (182, 8000, 'II Sem', 2021), (183, 8000, 'III Sem', NULL);" +
            "INSERT INTO tblStudents (StudentId, RollNo, StudentName, CourseId, BranchId, SemesterId, SectionId, Batch) VALUES " +
            "(8001, '21EM001', 'Asha', 8000, 8000, 182, 1, 2021), (8002, '21EM002', 'Bala', 8000, 8000, 182, 2, 2021), (8011, '20EM001', 'Chitra', 8000, 8000, 182, 1, 2020);" +
            "INSERT INTO tblSubjects (SubjectId, CourseId, BranchId, SemesterId, Regulation, SubjectCode, SubjectName, ShortForm, SubjectType, Credits, DisplayOrder) VALUES " +
            "(8001, 8000, 8000, 181, 'R8', 'EM101', 'Maths', 'MA', 'T', 4, 1), (8002, 8000, 8000, 181, 'R8', 'EM102', 'Physics', 'PH', 'T', 3, 2)," +
            "(8003, 8000, 8000, 181, 'R8', 'EM103', 'Lab', 'LB', 'L', 2, 3), (8004, 8000, 8000, 183, 'R8', 'EM201', 'Chemistry', 'CH', 'T', 4, 1);" +
            "INSERT INTO tblBatches VALUES (8000, 2021, 'R8', 'N'), (8000, 2020, 'R8', 'O');" +
            "INSERT INTO tblBatchMaxMarks VALUES (8000, 2021, 'T', 30, 70, 10, 28, 40), (8000, 2021, 'L', 25, 50, 10, 25, 50), (8000, 2020, 'T', 30, 70, 0, 28, 40), (8000, 2020, 'L', 25, 50, 0, 25, 50);" +
            "INSERT INTO tblEmployees VALUES (8001, 'Prof. Rao'); INSERT INTO tblSubjectFaculty VALUES (8001, 1, 8001), (8004, 1, 8001);" +
            "INSERT INTO tblExternalGrades VALUES (8000, 'R8', 'A', 9, 80, 100), (8000, 'R8', 'B', 7, 60, 79.99), (8000, 'R8', 'F', 0, 0, 59.99)");
    }

    /// <summary>
    /// Convert.ToString turns a null or DBNull result into an empty string, so an empty result
    /// compares as "".
    /// </summary>
    static string Scalar(string sql) => Convert.ToString(Site.Scalar(sql));

    [Fact]
    public void PageListsBatchesAndMarksEntryShowsStoredMarks()
    {
        Batches();
        // Records a Nov 2021 regular exam in which Asha passed MA and has PH's external mark
        // stored as -1.
        Site.Sql("INSERT INTO tblExamHeld (HeldSerialNo, CourseId, Batch, SemesterId, ExamType, HeldMonth, HeldYear) VALUES (8001, 8000, 2021, 181, 'R', 11, 2021);" +
            "INSERT INTO tblExternalMarks (Batch, StudentId, SemesterId, SubjectId, IMarks, EMarks, Credits, ShortName, Result, held_serialno) VALUES " +
            "(2021, 8001, 181, 8001, 21, 55, 4, 'MA', 'P', 8001), (2021, 8001, 181, 8002, 18, -1, 0, 'PH', 'F', 8001)");
        var site = new Site();
        var page = site.Get("/Examinations/externalmarks_entry.aspx");
        Assert.Contains("<option value=\"2021\">2021</option>", page);
        Assert.Contains("<option value='8000'>EM Course</option>", page);
        var html = site.AjaxText(Page, "ShowStudentsToMarksEntry", 8000, 8000, 182, 1, 181, true, 2021, "R", 11, 2021);
        Assert.Contains("<td>Asha</td><td nowrap='nowrap' align='center'><input type='text' style='width:20px;' value='21'/>&nbsp;<input type='text' style='width:20px' value='55'>", html);
        // The stored -1 external mark is shown as A.
        Assert.Contains("value='18'/>&nbsp;<input type='text' style='width:20px' value='A'>", html);
        Assert.Contains("<tr><td>11</td><td>2021</td></tr>", html);
        // Section 1 was requested, so Bala of section 2 is absent.
        Assert.DoesNotContain("Bala", html);
        // Semester 181's regular marks are tied to Nov 2021, so December is refused.
        Assert.Contains("Regular marks are posted on Nov 2021, can't select different month/year", site.AjaxText(Page, "ShowStudentsToMarksEntry", 8000, 8000, 182, 0, 181, true, 2021, "R", 12, 2021));
        // A supply entry for semester 183, which has no regular exam yet, is refused.
        Assert.Contains("First you have to post regular marks.", site.AjaxText(Page, "ShowStudentsToMarksEntry", 8000, 8000, 182, 0, 183, true, 2021, "S", 5, 2022));
        Site.Sql("UPDATE tblExamHeld SET HeldMonth = 0 WHERE HeldSerialNo = 8001");
        // Month 0 makes the stored date invalid, and entry refuses it.
        Assert.Contains("Regular marks are posted on invalid month/year", site.AjaxText(Page, "ShowStudentsToMarksEntry", 8000, 8000, 182, 0, 181, true, 2021, "R", 11, 2021));
    }

    [Fact]
    public void SaveMarksStoresResultsFailedSubjectsAndAnalysis()
    {
        Batches();
        var site = new Site();
        // Subjects are listed in the order MA, PH, LB. Each student's internal and external marks
        // are comma-terminated lists in that order, and -1 is the value shown as A.
        Assert.Equal("", site.AjaxText(Page, "SaveMarks", 8000, 8000, 182, 181, true, 2021, "R", 11, 2021,
            new[] { 8001, 8002, 8003 }, new[] { 8001, 8002 }, new[] { "20,25,15,", "5,22,20," }, new[] { "50,20,30,", "40,-1,35," }));
        // Passed subjects keep their credits (Asha's MA at 20+50, Bala's LB at 20+35); every
        // failed subject stores 0.0.
        Assert.Equal("8001:8001:P:4.0,8001:8002:F:0.0,8001:8003:F:0.0,8002:8001:F:0.0,8002:8002:F:0.0,8002:8003:P:2.0",
            Scalar("SELECT GROUP_CONCAT(StudentId, ':', SubjectId, ':', Result, ':', Credits ORDER BY StudentId, SubjectId) FROM tblExternalMarks WHERE Batch = 2021 AND SemesterId = 181"));
        // Each failed subject gets a supply row holding its external mark, -1 included.
        Assert.Equal("8001:8002:20,8001:8003:30,8002:8001:40,8002:8002:-1",
            Scalar("SELECT GROUP_CONCAT(StudentId, ':', SubjectId, ':', MarksObtained ORDER BY StudentId, SubjectId) FROM tblSupplyMarks WHERE StudentId BETWEEN 8000 AND 8999"));
        // In section 1, MA under Prof. Rao has one student registered and attending, with a high
        // mark of 70 (20+50). In section 2, PH has no faculty and Bala's -1 counts as not
        // attended. His internal 22 is left as the high mark.
        Assert.Equal("1:8001:Prof. Rao:1:1:70,2:8002:-:1:0:22",
            Scalar("SELECT GROUP_CONCAT(SectionId, ':', SubjectId, ':', Faculty, ':', NoOfReg, ':', NoOfAttend, ':', HighMark ORDER BY SectionId, SubjectId) FROM tblFacultyAnalysis " +
                "WHERE AnalysisTable = 'tblExternalFAnalysis2021' AND SemesterId = 181 AND (SectionId, SubjectId) IN ((1, 8001), (2, 8002))"));
        // Section 2 now shows Bala's stored internal 5 and external 40.
        Assert.Contains("value='5'/>&nbsp;<input type='text' style='width:20px' value='40'>", site.AjaxText(Page, "ShowStudentsToMarksEntry", 8000, 8000, 182, 2, 181, true, 2021, "R", 11, 2021));
        // Saving again for the same month replaces the marks.
        Assert.Equal("", site.AjaxText(Page, "SaveMarks", 8000, 8000, 182, 181, true, 2021, "R", 11, 2021,
            new[] { 8001, 8002, 8003 }, new[] { 8001 }, new[] { "20,25,15," }, new[] { "50,30,30," }));
        // Asha's PH rises to 25+30 = 55 and now passes with its 3 credits.
        Assert.Equal("P:3.0", Scalar("SELECT CONCAT(Result, ':', Credits) FROM tblExternalMarks WHERE StudentId = 8001 AND SubjectId = 8002"));
        // Her PH supply row is gone, while failed LB keeps its row; Bala, left out of the second
        // save, keeps his.
        Assert.Equal("8001:8003,8002:8001,8002:8002", Scalar("SELECT GROUP_CONCAT(StudentId, ':', SubjectId ORDER BY StudentId, SubjectId) FROM tblSupplyMarks WHERE StudentId BETWEEN 8000 AND 8999"));
    }

    [Fact]
    public void GradesAreSavedAndShown()
    {
        Batches();
        var site = new Site();
        // Grades are one comma-terminated list per student over the subject list; lowercase a is
        // stored as A.
        Assert.Equal("", site.AjaxText(Page, "SaveStudentsGrades", 8000, 8000, 182, 183, true, 2021, "R", 5, 2022,
            new[] { 8004 }, new[] { 8001, 8002 }, new[] { "a,", "F," }));
        // A passes with CH's 4 credits; F stores 0.0.
        Assert.Equal("8001:A:P:4.0,8002:F:F:0.0", Scalar("SELECT GROUP_CONCAT(StudentId, ':', Grade, ':', Result, ':', Credits ORDER BY StudentId) FROM tblExternalMarks WHERE SemesterId = 183"));
        // A failed grade gets a supply row with -2 in place of marks.
        Assert.Equal("8002:-2", Scalar("SELECT GROUP_CONCAT(StudentId, ':', MarksObtained) FROM tblSupplyMarks WHERE SubjectId = 8004"));
        // Only Asha of section 1 takes CH under Prof. Rao, and her A is the best grade.
        Assert.Equal("Prof. Rao:1:1:A", Scalar("SELECT CONCAT(Faculty, ':', NoOfPass, ':', HighMark, ':', MaxObtainedGrade) FROM tblFacultyAnalysis WHERE SemesterId = 183 AND SectionId = 1"));
        var html = site.AjaxText(Page, "ShowStudentsToGradesEntry", 8000, 8000, 182, 0, 183, true, 2021, "R", 5, 2022);
        Assert.Contains("<td>Bala</td><td nowrap='nowrap' align='center' name='grade'><input type='text' style='width:20px;text-align:center' value='F'", html);
        // Semester 183's regular grades were posted for May 2022, so June is refused.
        Assert.Contains("Regular marks are posted on May 2022", site.AjaxText(Page, "ShowStudentsToGradesEntry", 8000, 8000, 182, 0, 183, true, 2021, "R", 6, 2022));
    }

    [Fact]
    public void DeleteMarksOfAnExamHeld()
    {
        Batches();
        var site = new Site();
        site.AjaxText(Page, "SaveMarks", 8000, 8000, 182, 181, true, 2021, "R", 11, 2021, new[] { 8001 }, new[] { 8001, 8002 }, new[] { "20,", "5," }, new[] { "50,", "10," });
        // With no signed-in user the call returns SE.
        Assert.Equal("SE", site.AjaxText(Page, "DeleteMarks", 8000, 8000, 181, 2021, 11, 2021, "R"));
        site.SignIn(8001, 1);
        // After SignIn(8001, 1) the delete succeeds and returns an empty reply.
        Assert.Equal("", site.AjaxText(Page, "DeleteMarks", 8000, 8000, 181, 2021, 11, 2021, "R"));
        // Marks, supply rows and the held exam for course 8000 are all removed.
        Assert.Equal("0", Scalar("SELECT (SELECT COUNT(*) FROM tblExternalMarks WHERE StudentId BETWEEN 8000 AND 8999) + (SELECT COUNT(*) FROM tblSupplyMarks WHERE StudentId BETWEEN 8000 AND 8999) + (SELECT COUNT(*) FROM tblExamHeld WHERE CourseId = 8000)"));
        // The delete is logged for user 8001 with module E and action D.
        Assert.Equal("E:D", Scalar("SELECT CONCAT(Module, ':', Action) FROM tblecaphistory WHERE UserId = 8001"));
    }

    [Fact]
    public void OlderLayoutEntryAndSave()
    {
        Batches();
        var site = new Site();
        var html = site.AjaxText(Page, "ShowStudentsToMarksEntry_Old", 8000, 8000, 182, 0, 181, true, 2020);
        // The per-batch table name is carried in a title, and the student table's title changes
        // from N to U once marks are saved.
        Assert.Contains("title='tblExternalMarks2020'", html);
        Assert.Contains("id='tblStudents' cellpadding='2' title='N'", html);
        // Subject options carry ShortForm_SubjectId_Type, and the hidden span carries the faculty
        // id and name.
        Assert.Contains("<option value='LB_8003_L'>LB</option></select><span style='display:none' title='8001' name='Prof. Rao'>4</span>", html);
        // Each student's marks are pipe-separated across subjects in the order of the key list,
        // with A marking an absent internal. Chitra passes MA with 20+50, fails PH on 25+10 and
        // fails LB.
        Assert.Equal("", site.AjaxText(Page, "SaveExternalMarks", "tblExternalMarks2020", new[] { 8011 }, new[] { "20|25|A" }, new[] { "50|10|30" },
            new[] { "4", "3", "2" }, new[] { "MA_8001_T", "PH_8002_T", "LB_8003_L" }, "R8", new[] { 8001, 8002, 8003 }, 181, new[] { "Prof. Rao", "-", "-" }, "R",
            new[] { "0|0|0" }, 8000, 182, 2020, 8000));
        // Her failed PH and LB are listed by subject.
        Assert.Equal("8002:PH,8003:LB", Scalar("SELECT GROUP_CONCAT(SubjectId, ':', SubjectName ORDER BY SubjectId) FROM tblFailedStudents WHERE StudentId = 8011"));
        Assert.Equal("Prof. Rao:1:70", Scalar("SELECT CONCAT(Faculty, ':', NoOfPass, ':', HighMark) FROM tblFacultyAnalysis WHERE AnalysisTable = 'tblExternalFAnalysis2020' AND SubjectId = 8001"));
        html = site.AjaxText(Page, "ShowStudentsToMarksEntry_Old", 8000, 8000, 182, 0, 181, true, 2020);
        Assert.Contains("title='U'", html);
        Assert.Contains("<td title='LB_8003_L' style='width:75px'>LB", html);
        // MA shows 20 and 50 with title 4, its credits.
        Assert.Contains("value='20'/>&nbsp;<input type='text' style='width:20px;text-align:center' value='50' title='4'/>", html);
        // LB's internal A is stored as -1, with 0 credits.
        Assert.Contains("value='-1'/>&nbsp;<input type='text' style='width:20px;text-align:center' value='30' title='0'/>", html);
        Site.Sql("DELETE FROM tblBatchMaxMarks WHERE CourseId = 8000 AND Batch = 2020");
        // With no 2020 max marks, both listing and saving are refused.
        Assert.Contains("Set batch max marks", site.AjaxText(Page, "ShowStudentsToMarksEntry_Old", 8000, 8000, 182, 0, 181, true, 2020));
        Assert.Equal("Please set batch max marks !", site.AjaxText(Page, "SaveExternalMarks", "tblExternalMarks2020", new[] { 8011 }, new[] { "20|25|A" },
            new[] { "50|10|30" }, new[] { "4", "3", "2" }, new[] { "MA_8001_T", "PH_8002_T", "LB_8003_L" }, "R8", new[] { 8001, 8002, 8003 }, 181,
            new[] { "Prof. Rao", "-", "-" }, "R", new[] { "0|0|0" }, 8000, 182, 2020, 8000));
    }
}
