/*
 * Tests the roll-number update page, the alumni marks page and the final-year list against course
 * 3000. Students seeds the class, and OldMarks adds marks stored under subject column names. Each
 * test reseeds before creating its Site. OldMarks calls Students first, so tests that need marks
 * only call OldMarks.
 */
namespace SiteTests;

/// <summary>Roll numbers, alumni marks and the final-year list (ids 3000-3999).</summary>
public class StudentsTests
{
    const string Page = "Examinations_updaterollnos";

    /// <summary>
    /// Clears ids 3000-3999 and reinserts them, so roll numbers or names changed by an earlier test
    /// never carry over. Three students share semester 3001, with names out of roll-number order.
    /// X001 sits in semester 3000 so the tests can check filtering.
    /// </summary>
    static void Students()
    {
        Site.Sql("DELETE FROM tblStudents WHERE StudentId BETWEEN 3000 AND 3999; DELETE FROM tblCourses WHERE CourseId BETWEEN 3000 AND 3999;" +
            "DELETE FROM tblBranches WHERE BranchId BETWEEN 3000 AND 3999; DELETE FROM tblSemesters WHERE SemesterId BETWEEN 3000 AND 3999;" +
            "DELETE FROM tblSubjects WHERE SubjectId BETWEEN 3000 AND 3999; DELETE FROM tblBatchMaxMarks WHERE CourseId = 3000;" +
            "INSERT INTO tblCourses VALUES (3000, 'B.Pharm'); INSERT INTO tblBranches VALUES (3000, 3000, 'Pharmacy');" +
            "INSERT INTO tblSemesters VALUES (3000, 3000, 'I Year', 2026), (3001, 3000, 'II Year', 2025);" +
            "INSERT INTO tblStudents (StudentId, RollNo, StudentName, CourseId, BranchId, SemesterId, SectionId, Batch) VALUES " +
            "(3000, 'P003', 'Zeenat', 3000, 3000, 3001, 1, 2025), (3001, 'P001', 'Arun', 3000, 3000, 3001, 1, 2025), (3002, 'P002', 'Mala', 3000, 3000, 3001, 2, 2025), (3003, 'X001', 'Other class', 3000, 3000, 3000, 1, 2026)");
    }

    /// <summary>
    /// Rows sort by name, not roll number, so Arun (P001) comes before Mala and Zeenat (P003), and
    /// the numbers in the chk and txt ids follow that order. Each checkbox's title carries the
    /// student id. The last argument 0 lists every section, while 1 leaves out Mala, who is in
    /// section 2. An unknown semester gives the no-students message.
    /// </summary>
    [Fact]
    public void ShowStudentsSortedByNameWithBoxes()
    {
        Students();
        Site.Sql("UPDATE tblStudents SET StudentName = 'Arun D''Souza' WHERE StudentId = 3001");
        var site = new Site();
        Assert.Contains("_showStudents()", site.Get("/Examinations/updaterollnos.aspx"));
        var html = site.AjaxText(Page, "ShowStudents", 3000, 3000, 3001, 0);
        Assert.True(html.IndexOf("Arun") < html.IndexOf("Mala") && html.IndexOf("Mala") < html.IndexOf("Zeenat"));
        Assert.Contains("<td align='left'>Arun D&#39;Souza</td>", html);
        Assert.Contains("title='3001' id='chk1'", html);
        Assert.Contains("value='P001' id='txt1'", html);
        Assert.DoesNotContain("Other class", html);
        Assert.DoesNotContain("Mala", site.AjaxText(Page, "ShowStudents", 3000, 3000, 3001, 1));
        Assert.Contains("No students !", site.AjaxText(Page, "ShowStudents", 3000, 3000, 3999, 0));
    }

    /// <summary>
    /// Ids and roll numbers are comma-terminated lists paired by position, so 3001 gets P101 and
    /// 3002 gets P102, while Zeenat keeps P003.
    /// </summary>
    [Fact]
    public void UpdateRollNosStoresTheNewNumbers()
    {
        Students();
        var site = new Site();
        Assert.Contains("updated", site.AjaxText(Page, "UpdateRollNos", "3001,3002,", "P101,P102,", 3000, 3000, 3001));
        var html = site.AjaxText(Page, "ShowStudents", 3000, 3000, 3001, 0);
        Assert.Contains("value='P101' id='txt1'", html);
        Assert.Contains("value='P102' id='txt2'", html);
        Assert.Contains("value='P003' id='txt3'", html);
    }

    /// <summary>
    /// Moves the three class students to batch 2020 and stores internal (I) and external (E) marks
    /// under ShortForm_SubjectId column names. Mala has no PH marks and Zeenat has none at all.
    /// </summary>
    static void OldMarks()
    {
        Students();
        Site.Sql("UPDATE tblStudents SET Batch = 2020 WHERE StudentId BETWEEN 3000 AND 3002;" +
            "DELETE FROM tblOldMarks WHERE StudentId BETWEEN 3000 AND 3999; DELETE FROM tblOldCredits WHERE StudentId BETWEEN 3000 AND 3999;" +
            "INSERT INTO tblOldMarks VALUES (3001,3000,'I','M1_3000',20), (3001,3000,'E','M1_3000',50), (3001,3000,'I','PH_3001',15), (3001,3000,'E','PH_3001',45), (3002,3000,'E','M1_3000',30), (3002,3000,'I','M1_3000',10);" +
            "INSERT INTO tblOldCredits VALUES (3001,3000,'E','M1_3000',4), (3001,3000,'E','PH_3001',3), (3002,3000,'E','M1_3000',4), (3002,3000,'E','PH_3001',0);" +
            "INSERT INTO tblSubjects (SubjectId, CourseId, BranchId, SemesterId, SubjectCode, SubjectName, ShortForm, SubjectType) VALUES (3000,3000,3000,3000,'P101','Maths','M1','T'), (3001,3000,3000,3000,'P102','Physics','PH','T');" +
            "INSERT INTO tblBatchMaxMarks VALUES (3000, 2025, 'T', 30, 70, 10, 28, 40)");
    }

    /// <summary>
    /// FillSemesters returns two option lists joined by '~': the course's semesters first, then its
    /// branches.
    /// </summary>
    [Fact]
    public void AlumniCourseFillsSemestersAndBranches()
    {
        Students();
        var lists = new Site().AjaxText("Examinations_alumini_marks", "FillSemesters", 3000).Split('~');
        Assert.Contains("<option value='3001'>II Year</option>", lists[0]);
        Assert.Contains("<option value='3000'>Pharmacy</option>", lists[1]);
    }

    /// <summary>
    /// The page's batch list includes the year four before the current year, taken as UTC plus 5.5
    /// hours. Each student gets one row, with the external mark followed by the internal one in
    /// brackets. A missing subject prints empty brackets, and a student without marks gets an empty
    /// row. Semester 3001 holds no old marks, so that call returns an empty string.
    /// </summary>
    [Fact]
    public void AlumniMarksOneRowPerStudent()
    {
        OldMarks();
        var site = new Site();
        Assert.Contains("<option value=\"" + (DateTime.UtcNow.AddHours(5.5).Year - 4) + "\">", site.Get("/Examinations/alumini_marks.aspx"));
        var text = Site.Text(site.AjaxText("Examinations_alumini_marks", "ShowExternalMarks", 3000, 3000, 3000, 2020));
        Assert.Contains("Sl.No Roll.No Student Name M1_3000 PH_3001", text);
        Assert.Contains("1 P001 Arun 50 [20] 45 [15] 2 P002 Mala 30 [10] [] 3 P003 Zeenat", text);
        Assert.Equal("", site.AjaxText("Examinations_alumini_marks", "ShowExternalMarks", 3000, 3000, 3001, 2020));
    }

    /// <summary>
    /// Each student's figure is internal plus external per subject, averaged over the subject
    /// columns. Arun has 20+50=70 and 15+45=60, giving 65.00. Mala has only 30+10=40, and dividing
    /// by the two columns gives 20.00. Zeenat has no marks and shows a dash.
    /// </summary>
    [Fact]
    public void FinalYearListAveragesEachStudentsMarks()
    {
        OldMarks();
        Site.Sql("UPDATE tblStudents SET StudentName = 'Mala D''Souza' WHERE StudentId = 3002");
        var site = new Site();
        Assert.Contains("B.Pharm", site.Get("/Examinations/rptfinalyearslist.aspx"));
        var html = site.AjaxText("Examinations_rptfinalyearslist", "GetReport", 3000, "B.Pharm");
        Assert.Contains(">Mala D&#39;Souza</td>", html);
        var text = Site.Text(html);
        Assert.Contains("FINAL YEAR STUDENTS LIST ( B.Pharm )", text);
        Assert.Contains("Branch : Pharmacy", text);
        Assert.Contains("1 P001 Arun 65.00 2 P002 Mala D'Souza 20.00 3 P003 Zeenat -", text);
    }
}
