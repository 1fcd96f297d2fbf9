namespace SiteTests;

/// <summary>Roll numbers, alumni marks and the final-year list (ids 3000-3999).</summary>
public class StudentsTests
{
    const string Page = "Examinations_updaterollnos";

    static void Students()
    {
        Site.Sql("DELETE FROM tblStudents WHERE StudentId BETWEEN 3000 AND 3999; DELETE FROM tblCourses WHERE CourseId BETWEEN 3000 AND 3999;" +
            "DELETE FROM tblBranches WHERE BranchId BETWEEN 3000 AND 3999; DELETE FROM tblSemesters WHERE SemesterId BETWEEN 3000 AND 3999;" +
            "INSERT INTO tblCourses VALUES (3000, 'B.Pharm'); INSERT INTO tblBranches VALUES (3000, 3000, 'Pharmacy');" +
            "INSERT INTO tblSemesters VALUES (3000, 3000, 'I Year', 2026), (3001, 3000, 'II Year', 2025);" +
            "INSERT INTO tblStudents (StudentId, RollNo, StudentName, CourseId, BranchId, SemesterId, SectionId, Batch) VALUES " +
            "(3000, 'P003', 'Zeenat', 3000, 3000, 3001, 1, 2025), (3001, 'P001', 'Arun', 3000, 3000, 3001, 1, 2025), (3002, 'P002', 'Mala', 3000, 3000, 3001, 2, 2025), (3003, 'X001', 'Other class', 3000, 3000, 3000, 1, 2026)");
    }

    [Fact]
    public void ShowStudentsSortedByNameWithBoxes()
    {
        Students();
        var site = new Site();
        Assert.Contains("_showStudents()", site.Get("/Examinations/updaterollnos.aspx"));
        var html = site.AjaxText(Page, "ShowStudents", 3000, 3000, 3001, 0);
        Assert.True(html.IndexOf("Arun") < html.IndexOf("Mala") && html.IndexOf("Mala") < html.IndexOf("Zeenat"));
        Assert.Contains("title='3001' id='chk1'", html);
        Assert.Contains("value='P001' id='txt1'", html);
        Assert.DoesNotContain("Other class", html);
        Assert.DoesNotContain("Mala", site.AjaxText(Page, "ShowStudents", 3000, 3000, 3001, 1));
        Assert.Contains("No students !", site.AjaxText(Page, "ShowStudents", 3000, 3000, 3999, 0));
    }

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
}
