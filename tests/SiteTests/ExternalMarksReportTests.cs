namespace SiteTests;

/// <summary>External marks reports: one semester's marks, every semester's marks, grades, SGPA and CGPA (ids 10000-10999).</summary>
public class ExternalMarksReportTests
{
    const string Page = "Examinations_externalmarks_report";

    /// <summary>Course 10000, semesters 10001-10003 (now III). Batch 2022 (one row per subject): Asha (section 1,
    /// hostel) and Bala (section 2) have marks in semester I (Bala failed PH, supply Nov-2022) and grades in
    /// semester II (Bala failed EN). Batch 2019 (older layout): Chitra, semester I (PH failed, supply Apr-2020) and II.</summary>
    static void Marks()
    {
        // Deletes every row in the 10000-10999 range so reruns start clean; exam-held serial 10001
        // is the Nov 2022 exam that Bala's supply row points at.
        Site.Sql("DELETE FROM tblCourses WHERE CourseId = 10000; DELETE FROM tblBranches WHERE BranchId = 10000;" +
            "DELETE FROM tblSemesters WHERE SemesterId BETWEEN 10000 AND 10999; DELETE FROM tblStudents WHERE StudentId BETWEEN 10000 AND 10999;" +
            "DELETE FROM tblSubjects WHERE SubjectId BETWEEN 10000 AND 10999; DELETE FROM tblBatches WHERE CourseId = 10000;" +
            "DELETE FROM tblBatchMaxMarks WHERE CourseId = 10000; DELETE FROM tblExamHeld WHERE CourseId = 10000;" +
            "DELETE FROM tblExternalMarks WHERE StudentId BETWEEN 10000 AND 10999; DELETE FROM tblSupplyMarks WHERE StudentId BETWEEN 10000 AND 10999;" +
            "DELETE FROM tblOldMarks WHERE StudentId BETWEEN 10000 AND 10999; DELETE FROM tblOldCredits WHERE StudentId BETWEEN 10000 AND 10999;" +
            "DELETE FROM tblFailedStudentsDetails WHERE StudentId BETWEEN 10000 AND 10999; DELETE FROM tblExternalGrades WHERE CourseId = 10000;" +
            "INSERT INTO tblCourses VALUES (10000, 'RP Course'); INSERT INTO tblBranches VALUES (10000, 10000, 'RP Branch');" +
            "INSERT INTO tblSemesters VALUES (10001, 10000, 'I Semester', NULL), (10002, 10000, 'II Semester', NULL), (10003, 10000, 'III Semester', 2022);" +
            "INSERT INTO tblStudents (StudentId, RollNo, StudentName, CourseId, BranchId, SemesterId, SectionId, Batch, HostelName, RoomNo) VALUES " +
            "(10001, '22RP001', 'Asha', 10000, 10000, 10003, 1, 2022, 'Ganga', '12'), (10002, '22RP002', 'Bala', 10000, 10000, 10003, 2, 2022, NULL, NULL)," +
            "(10011, '19RP001', 'Chitra', 10000, 10000, 10003, 1, 2019, NULL, NULL);" +
            "INSERT INTO tblSubjects (SubjectId, CourseId, BranchId, SemesterId, Regulation, SubjectCode, SubjectName, ShortForm, SubjectType, Credits, DisplayOrder) VALUES " +
            "(10001, 10000, 10000, 10001, 'R10', 'RP101', 'Maths', 'MA', 'T', 4, 1), (10002, 10000, 10000, 10001, 'R10', 'RP102', 'Physics', 'PH', 'T', 3, 2)," +
            "(10003, 10000, 10000, 10002, 'R10', 'RP201', 'Chemistry', 'CH', 'T', 4, 1), (10004, 10000, 10000, 10002, 'R10', 'RP202', 'English', 'EN', 'T', 2, 2);" +
            "INSERT INTO tblBatches VALUES (10000, 2022, 'R10', 'N'), (10000, 2019, 'R10', 'O'); INSERT INTO tblBatchMaxMarks VALUES (10000, 2022, 'T', 30, 70, 10, 28, 40), (10000, 2019, 'T', 30, 70, 10, 28, 40);" +
            "INSERT INTO tblExternalGrades VALUES (10000, 'R10', 'A', 9, 80, 100), (10000, 'R10', 'B', 7, 60, 79.99), (10000, 'R10', 'F', 0, 0, 59.99);" +
            "INSERT INTO tblExamHeld (HeldSerialNo, CourseId, Batch, SemesterId, ExamType, HeldMonth, HeldYear) VALUES (10001, 10000, 2022, 10001, 'R', 11, 2022);" +
            "INSERT INTO tblExternalMarks (Batch, StudentId, SemesterId, SubjectId, IMarks, EMarks, Grade, Credits, Result) VALUES " +
            "(2022, 10001, 10001, 10001, 25, 60, NULL, 4, 'P'), (2022, 10001, 10001, 10002, 20, 50, NULL, 3, 'P'), (2022, 10002, 10001, 10001, 22, 65, NULL, 4, 'P')," +
            "(2022, 10002, 10001, 10002, 15, 20, NULL, 0, 'F'), (2022, 10001, 10002, 10003, NULL, NULL, 'A', 4, 'P'), (2022, 10001, 10002, 10004, NULL, NULL, 'B', 2, 'P')," +
            "(2022, 10002, 10002, 10003, NULL, NULL, 'A', 4, 'P'), (2022, 10002, 10002, 10004, NULL, NULL, 'F', 0, 'F');" +
            "INSERT INTO tblSupplyMarks VALUES (10002, 10002, 20, 10001);" +
            "INSERT INTO tblOldMarks VALUES (10011, 10001, 'E', 'MA_10001', 55), (10011, 10001, 'I', 'MA_10001', 20), (10011, 10001, 'E', 'PH_10002', 10)," +
            "(10011, 10001, 'I', 'PH_10002', 15), (10011, 10002, 'E', 'CH_10003', 60), (10011, 10002, 'I', 'CH_10003', 25);" +
            "INSERT INTO tblOldCredits VALUES (10011, 10001, 'E', 'MA_10001', 4), (10011, 10001, 'E', 'PH_10002', 0), (10011, 10002, 'E', 'CH_10003', 4);" +
            "INSERT INTO tblFailedStudentsDetails VALUES (10011, 10002, 4, 2020, 30)");
    }

    [Fact]
    public void OneSemesterMarksWithTotalsResultCreditsAndPercent()
    {
        Marks();
        var site = new Site();
        Assert.Contains("id=\"ddlMarksSemester\"", site.Get("/Examinations/externalmarks_report.aspx"));
        var html = site.AjaxText(Page, "ShowExternalMarks", 10000, 10000, 10003, 10001, 0, 2022, "I Semester", "III Semester", "", "A", false, 0);
        Assert.Contains("I SEMESTER EXTERNAL MARKS SATETEMENT FOR III Semester", html);
        // Asha: MA 25+60 and PH 20+50 give 155/200 = 77.50%, with all 7 credits.
        Assert.Contains("1 22RP001 Asha 25 60 4 20 50 3 155/200 7/7 P 77.50 2 22RP002 Bala 22 65 4 15", Site.Text(html));
        // Bala's failed PH shows the supply exam's month and year, taken from exam-held serial
        // 10001, next to its 20 marks.
        Assert.Contains("<td class=cellBorder>Nov-2022</td><td class=cellBorder>20</td>", html);
        // Bala: MA 22+65 and PH 15+20 give 122/200 = 61.00%; he earns only MA's 4 of 7 credits, so
        // he fails.
        Assert.Contains("122/200 4/7 F 61.00 No.Of Passed: 1 No.Of Failed: 1", Site.Text(html));
        html = site.AjaxText(Page, "ShowExternalMarks_Old", 10000, 10000, 10003, 10001, 0, 2019, "I Semester", "", "");
        Assert.Contains("EXTERNAL MARKS SATETEMENT FOR  Batch 2019", html);
        Assert.Contains("Total Marks<br>[ 200 ]", html);
        Assert.Contains("Total Credits<br>7</td>", html);
        // Chitra: MA 20+55 = 75 and PH 15+10 = 25 give 100/200 = 50.00% with 4 credits. Her PH
        // also shows the Apr-2020 supply exam with 30 marks and 0 credits.
        Assert.Contains("1 19RP001 Chitra 20 55 4 15 10 Month/Year Marks Apr-2020 30 0 100 4 F 50.00", Site.Text(html));
    }

    [Fact]
    public void MarksReportFiltersAndSorts()
    {
        Marks();
        var site = new Site();
        var text = Site.Text(site.AjaxText(Page, "ShowExternalMarks", 10000, 10000, 10003, 10001, 0, 2022, "I Semester", "", "asc", "A", false, 0));
        // With asc, Bala, who has the lower total, comes before Asha.
        Assert.True(text.IndexOf("Bala") < text.IndexOf("Asha"));
        // The F filter leaves out Asha, who passed everything.
        Assert.DoesNotContain("Asha", site.AjaxText(Page, "ShowExternalMarks", 10000, 10000, 10003, 10001, 0, 2022, "I Semester", "", "", "F", false, 0));
        text = Site.Text(site.AjaxText(Page, "ShowExternalMarks", 10000, 10000, 10003, 10001, 0, 2022, "I Semester", "", "", "A", false, 10001));
        Assert.Contains("Student Name MA Total Marks", text);
        // Passing subject id 10001 narrows the report to MA: Bala's 22+65 = 87/100 with 4/4
        // credits.
        Assert.Contains("2 22RP002 Bala 22 65 4 87/100 4/4 P", text);
        text = Site.Text(site.AjaxText(Page, "ShowExternalMarks", 10000, 10000, 10003, 10001, 0, 2022, "I Semester", "", "", "A", true, 0));
        // Passing true keeps only students with a hostel, shown as hostel/room.
        Assert.Contains("1 22RP001 Asha Ganga/12", text);
        Assert.DoesNotContain("Bala", text);
        // Semester III has no marks, so the report says it has no data.
        Assert.Contains("No data to III Semester", site.AjaxText(Page, "ShowExternalMarks", 10000, 10000, 10003, 10003, 0, 2022, "III Semester", "", "", "A", false, 0));
    }

    [Fact]
    public void AllYearsMarksAndCredits()
    {
        Marks();
        var site = new Site();
        var text = Site.Text(site.AjaxText(Page, "ShowAllYearsMarks", 10000, 10000, 10003, 2022, "", 2, "A", false));
        Assert.Contains("I Sem II Sem III Sem Total", text);
        Assert.Contains("1 22RP002 Bala 122/200 4/7 61.00 1 - - - - - - - - 400 122 30.50 13 8 1", text);
        Assert.DoesNotContain("Asha", text);
        text = Site.Text(site.AjaxText(Page, "ShowAllYearsMarks_Old", 10000, 10000, 10003, 2019, "", 0));
        // The older layout's header gives each semester's maximum and credits: 200 and 7 for I,
        // 100 and 6 for II (CH 4 + EN 2), and nothing for III.
        Assert.Contains("Max.Marks, Credits 200, 7 100, 6 -", text);
        // Chitra: 100/200 in semester I, with the Apr-2020 PH supply of 30, and CH 25+60 = 85/100
        // in II. That makes 185/300 = 61.67%, with 8 of 13 credits.
        Assert.Contains("1 19RP001 Chitra 100 Subject Apr-2020 PH 30 4 50.00 85 4 85.00 - - - 300 185 61.67 13 8", text);
    }

    [Fact]
    public void SemesterGradesAndSgpa()
    {
        Marks();
        var site = new Site();
        var text = Site.Text(site.AjaxText(Page, "ShowExternalMarks_Grades", 10000, 10000, 10003, 10002, 0, 2022, "A", "RP Course", "RP Branch", "II Semester", "", false, 0));
        Assert.Contains("RP Course, 2022(RP Branch) II Semester EXTERNAL RESULT", text);
        // Asha's SGPA is (9×4 + 7×2)/6 = 50/6 = 8.33. Bala's F leaves his SGPA as NA, with 4 of 6
        // credits.
        Assert.Contains("1 22RP001 Asha A 4 B 2 8.33 6/6 2 22RP002 Bala A 4 F 0 NA 4/6 Passed 1 Failed 1", text);
        text = Site.Text(site.AjaxText(Page, "ShowExternalMarks_Grades", 10000, 10000, 10003, 10002, 0, 2022, "P", "RP Course", "RP Branch", "II Semester", "", false, 10003));
        Assert.Contains("Student Name CH 1 22RP001 Asha A 4 2 22RP002 Bala A 4", text);
        // Narrowing to subject 10003 under filter P shows only the CH column and no SGPA.
        Assert.DoesNotContain("SGPA", text);
    }

    [Fact]
    public void AllYearsGradesWithCgpa()
    {
        Marks();
        var site = new Site();
        // Semester I has marks: its grade points come from the percentage of each subject (85% A, 70% B).
        var text = Site.Text(site.AjaxText(Page, "ShowAllYearsGrades", 10000, 10000, 10003, 0, 2022, "A", "RP Course", "RP Branch", "", false));
        Assert.Contains("1 22RP001 Asha 155/200 7/7 0 8.33 6/6 0 8.23 13/13 0 74.81", text);
        // Bala has one failure in each semester, two in all, so his CGPA is NA.
        Assert.Contains("2 22RP002 Bala 122/200 4/7 1 - 4/6 1 NA 8/13 2 Passed 1 Failed 1", text);
        // The 2019 batch gives this method nothing to report, so it answers No data found.
        Assert.Contains("No data found", site.AjaxText(Page, "ShowAllYearsGrades", 10000, 10000, 10003, 0, 2019, "A", "RP Course", "RP Branch", "", false));
        // With no max marks set for the batch, semester I's subjects take no grade points.
        Site.Sql("DELETE FROM tblBatchMaxMarks WHERE CourseId = 10000 AND Batch = 2022");
        // Without max marks, semester I's maximum is 0 and only semester II's 50 points count,
        // over all 13 credits: 50/13 = 3.85.
        Assert.Contains("1 22RP001 Asha 155/0 7/7 0 8.33 6/6 0 3.85", Site.Text(site.AjaxText(Page, "ShowAllYearsGrades", 10000, 10000, 10003, 0, 2022, "A", "RP Course", "RP Branch", "", false)));
    }

    [Fact]
    public void SgpaAndCgpaCountingFailedSubjects()
    {
        Marks();
        var site = new Site();
        var text = Site.Text(site.AjaxText(Page, "ShowExternalMarks_Grades_SGPAForFailed", 10000, 10000, 10003, 10002, 0, 2022, "F", "RP Course", "RP Branch", "II Semester", ""));
        // Here the F counts with 0 points: Bala gets (9×4 + 0×2)/6 = 6.00. The F filter leaves
        // Asha out.
        Assert.Contains("1 22RP002 Bala A 4.0 F 0.0 6.00 4/6", text);
        Assert.DoesNotContain("Asha", text);
        text = Site.Text(site.AjaxText(Page, "ShowAllYearsGrades_SGPAForFailed", 10000, 10000, 10003, 0, 2022, "A", "RP Course", "RP Branch", "desc"));
        // Semester I, with marks but no grades, shows 0 and adds nothing to the CGPA, so each CGPA
        // equals the semester II SGPA. Asha's 8.33 gives 75.83 and Bala's 6.00 gives 52.50; desc
        // lists Asha first.
        Assert.Contains("1 22RP001 Asha 0 7/7 0 8.33 6/6 0 8.33 13/13 0 75.83 2 22RP002 Bala 0 4/7 1 6.00 4/6 1 6.00 8/13 2 52.50", text);
    }
}
