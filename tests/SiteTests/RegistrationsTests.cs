/*
 * Tests the exam registrations-by-subject page through its Ajax methods and the rendered page.
 * Data seeds one course, branch and semester before each test. The calls follow the order a user
 * drives the page: regulations and subjects fill the selectors, then GetRegistrations lists one
 * subject or the all-subject matrix, and GetDayRegistrations lists receipts in a date range. For
 * hall tickets, the title value returned by GenerateHallTicket is passed unchanged into
 * PrintHallTicket. Most checks read the text Site.Text returns, and raw HTML is checked where
 * encoding or attributes matter.
 */
namespace SiteTests;

public class RegistrationsTests
{
    /// <summary>
    /// Page key shared by every AjaxText call in this class.
    /// </summary>
    const string T = "registrationsbysubject";

    // Course 5000 / branch 5000 / semester 5000; regular exams 5000 (Nov 2025, older) and 5001 (Apr 2026), supply exam 5002.
    static Site Data()
    {
        // Every table is first cleared of ids 5000-5999, so each test starts from the same rows
        // whatever ran before. In exam 5001, Asha is registered in PCS, PCL and PLB and Bala in
        // PCL. Chitra is registered only in exam 5000 (PCS) and in the supply exam 5002 (PCL).
        // Receipt 5001 holds 1500 plus a fine of 150, which gives its 1650.
        Site.Sql(
            "DELETE FROM tblCourses WHERE CourseId BETWEEN 5000 AND 5999; DELETE FROM tblBranches WHERE BranchId BETWEEN 5000 AND 5999;" +
            "DELETE FROM tblSemesters WHERE SemesterId BETWEEN 5000 AND 5999; DELETE FROM tblStudents WHERE StudentId BETWEEN 5000 AND 5999;" +
            "DELETE FROM tblSubjects WHERE SubjectId BETWEEN 5000 AND 5999; DELETE FROM tblRegulations WHERE CourseId BETWEEN 5000 AND 5999;" +
            "DELETE FROM tblExamSemesters WHERE SlNo BETWEEN 5000 AND 5999; DELETE FROM tblExamRegistrations WHERE SlNo BETWEEN 5000 AND 5999;" +
            "DELETE FROM tblExamTimeTable WHERE SlNo BETWEEN 5000 AND 5999; DELETE FROM tblEmployees WHERE EmployeeId BETWEEN 5000 AND 5999;" +
            "DELETE FROM tblExamReceipts WHERE ReceiptId BETWEEN 5000 AND 5999; DELETE FROM tblExamReceiptDetails WHERE ReceiptId BETWEEN 5000 AND 5999;" +
            "INSERT INTO tblCourses VALUES (5000,'B.Pharm'); INSERT INTO tblBranches VALUES (5000,5000,'Pharmacy');" +
            "INSERT INTO tblSemesters VALUES (5000,5000,'II Year',2025); INSERT INTO tblRegulations VALUES (5000,'R5A'),(5000,'R5B');" +
            "INSERT INTO tblStudents (StudentId, RollNo, StudentName, CourseId, BranchId, SemesterId, SectionId, FatherName) VALUES " +
            "(5001,'25PH001','Asha',5000,5000,5000,1,'Ramesh'),(5002,'25PH002','Bala',5000,5000,5000,2,'Suresh'),(5003,'25PH003','Chitra',5000,5000,5000,1,'Naresh');" +
            "INSERT INTO tblSubjects (SubjectId, CourseId, BranchId, SemesterId, Regulation, SubjectCode, SubjectName, ShortForm, SubjectType, Credits, DisplayOrder) VALUES " +
            "(5001,5000,5000,5000,'R5A','PH201','Pharmaceutics','PCS','T',4,1),(5002,5000,5000,5000,'R5A','PH202','Pharmacology','PCL','T',4,2)," +
            "(5003,5000,5000,5000,'R5A','PH203','Pharmacy Lab','PLB','L',2,3),(5004,5000,5000,5000,'R5B','PH204','Anatomy','ANT','T',3,4);" +
            "INSERT INTO tblExamSemesters VALUES (5000,5000,'R',11,2025),(5001,5000,'R',4,2026),(5002,5000,'Y',6,2026);" +
            "INSERT INTO tblExamRegistrations VALUES (5000,5003,5001),(5001,5001,5001),(5001,5001,5002),(5001,5001,5003),(5001,5002,5002),(5002,5003,5002);" +
            "INSERT INTO tblExamTimeTable VALUES (5001,5001,'2026-04-20','10:00 AM'),(5001,5002,'2026-04-15','02:00 PM');" +
            "INSERT INTO tblEmployees VALUES (5001,'Clerk Five');" +
            "INSERT INTO tblExamReceipts VALUES (5001,1,'2026-03-10',5001,1650,5001),(5002,2,'2026-03-10',5002,500,5001),(5003,1,'2026-03-25',5003,700,5001),(5004,1,'2026-04-02',5002,300,5001);" +
            "INSERT INTO tblExamReceiptDetails VALUES (5001,5001,1500,150),(5002,5001,500,NULL),(5003,5002,700,0),(5004,5001,300,NULL)");
        return new Site();
    }

    /// <summary>
    /// Supplies the fixed course, branch and semester names and ids 5000. Regulation "0" is the
    /// -All- entry that FillRegulations offers, so the default lists subjects of every regulation.
    /// </summary>
    static string Registrations(Site site, int subjectId, string subject, string examType, string regulation = "0") =>
        Site.Text(site.AjaxText(T, "GetRegistrations", subjectId, "B.Pharm", "Pharmacy", "II Year", subject, examType, 5000, 5000, 5000, regulation));

    /// <summary>
    /// The raw HTML must carry the apostrophe as &amp;#39;, while Site.Text turns it back into a
    /// plain quote. Only the latest regular exam, 5001, counts. Anatomy has no registrations there,
    /// so it gets the empty message.
    /// </summary>
    [Fact]
    public void OneSubjectListsItsStudentsOfTheLatestExam()
    {
        var site = Data();
        Site.Sql("UPDATE tblStudents SET StudentName = 'Asha D''Souza' WHERE StudentId = 5001");
        Assert.Contains("<td align='left'>Asha D&#39;Souza</td>", site.AjaxText(T, "GetRegistrations", 5001, "B.Pharm", "Pharmacy", "II Year", "Pharmaceutics", "R", 5000, 5000, 5000, "0"));
        var text = Registrations(site, 5001, "Pharmaceutics", "R");
        Assert.Contains("REGISTERED STUDENTS Course : B.Pharm Branch : Pharmacy Semester : II Year Subject : Pharmaceutics", text);
        Assert.Contains("S.L.No Roll Number Student Name 1 25PH001 Asha D'Souza", text);
        Assert.DoesNotContain("Chitra", text); // registered in the older regular exam only
        Assert.Contains("No registrations to selected subject", Registrations(site, 5004, "Anatomy", "R"));
    }

    /// <summary>
    /// Columns are subject short forms in display order, and each tick counts toward Total: Asha's
    /// three ticks give 3 and Bala's one gives 1. For the supply exam with regulation R5A, ANT
    /// drops out of the header and only Chitra, registered there for PCL, appears.
    /// </summary>
    [Fact]
    public void AllSubjectsGiveTheMatrixWithTotals()
    {
        var site = Data();
        var text = Registrations(site, -1, "-All-", "R");
        Assert.Contains("Sl.No Roll.No Student Name PCS PCL PLB ANT Total 1 25PH001 Asha ü ü ü 3 2 25PH002 Bala ü 1", text);
        var supply = Registrations(site, -1, "-All-", "Y", "R5A");
        Assert.Contains("PCS PCL PLB Total 1 25PH003 Chitra ü 1", supply);
        Assert.DoesNotContain("Asha", supply);
    }

    /// <summary>
    /// Dates go in as dd-MM-yyyy and the heading shows them as yyyy-MM-dd. Only regular-exam
    /// receipts dated inside the range count: Asha's 1500 plus her fine of 150, and Bala's 500,
    /// give the Total Amount of 2150. A NULL fine prints no fine line, as Bala's row shows.
    /// </summary>
    [Fact]
    public void DayWiseListsReceiptsFinesAndTotal()
    {
        var site = Data();
        var text = Site.Text(site.AjaxText(T, "GetDayRegistrations", "01-03-2026", "31-03-2026", "R"));
        Assert.Contains("EXAM REGISTRATIONS FOR DATE RANGE 2026-03-01 - 2026-03-31", text);
        Assert.Contains("1 RollNo, Name : 25PH001, Asha Receipt.No: 1 (Entered By : Clerk Five ) II Year (PCS,PCL,PLB ) 1500.00 Fine(II Year) 150.00", text);
        Assert.Contains("2 RollNo, Name : 25PH002, Bala Receipt.No: 2 (Entered By : Clerk Five ) II Year (PCL ) 500.00 Total Amount 2150.00", text);
        Assert.DoesNotContain("Chitra", text); // supply receipt
        Assert.DoesNotContain("300.00", text); // after the range
    }

    /// <summary>
    /// The page's body load calls _fillRegulations and then FillSubjects. FillRegulations puts '0'
    /// (-All-) before the course's regulations, while GetSubjects uses '-1' for -All-. With R5A,
    /// GetSubjects lists that regulation's subjects in display order; with "0" it also includes
    /// R5B's Anatomy.
    /// </summary>
    [Fact]
    public void CourseFillsRegulationsAndSelectionFillsSubjects()
    {
        var site = Data();
        var page = site.Get("/Examinations/registrationsbysubject.aspx");
        Assert.Contains("onload=\"OnBodyLoad()\"", page);
        Assert.Contains("_fillRegulations();FillSubjects()", page);
        Assert.Contains("<option value='0'>-All-</option><option value='R5A'>R5A</option><option value='R5B'>R5B</option></select>",
            site.AjaxText(T, "FillRegulations", 5000));
        var r5a = site.AjaxText(T, "GetSubjects", 5000, 5000, 5000, "R5A");
        Assert.Contains("<option value='-1'>-All-</option><option value='5001'>Pharmaceutics</option><option value='5002'>Pharmacology</option><option value='5003'>Pharmacy Lab</option></select>", r5a);
        Assert.Contains("<option value='5004'>Anatomy</option>", site.AjaxText(T, "GetSubjects", 5000, 5000, 5000, "0"));
    }

    /// <summary>
    /// GenerateHallTicket lists the students registered for the latest exam of the given type, and
    /// a type with no exam gives the no-registrations message. Printing for one roll number orders
    /// papers by exam date, with dates as dd.MM.yyyy. The lab has no timetable row, so it comes
    /// first and shows a dash. With no photo stored, Asha's ticket points at the nophoto image.
    /// </summary>
    [Fact]
    public void HallTicketsForTheTickedStudents()
    {
        var site = Data();
        var list = site.AjaxText(T, "GenerateHallTicket", 5000, 5000, 5000, "0", "R");
        Assert.Contains("id='tblStudents' title='R042026'", list);
        Assert.Contains("1 25PH001 Asha 2 25PH002 Bala", Site.Text(list));
        Assert.Contains("No registrations !", site.AjaxText(T, "GenerateHallTicket", 5000, 5000, 5000, "0", "S"));

        var html = site.AjaxText(T, "PrintHallTicket", new[] { "25PH001" }, "B.Pharm - Pharmacy", "R042026", 5000, 5000, 5000, "0", "R");
        var text = Site.Text(html);
        Assert.Contains("University Examinations: Apr-2026 HALL TICKET Student Name : Asha Father's Name : Ramesh Course : B.Pharm - Pharmacy College : College of Engineering", text);
        Assert.Contains("Appearing Papers 1 Pharmacy Lab - 2 Pharmacology 15.04.2026 02:00 PM 3 Pharmaceutics 20.04.2026 10:00 AM Regd.Number 25PH001", text);
        Assert.Contains("INSTRUCTIONS TO CANDIDATES", text);
        Assert.Contains("src='/StudentPhotos/nophoto.gif'", html);
        Assert.Contains("src='/collegeimages/logo_small.gif'", html);
        Assert.DoesNotContain("Bala", text);
    }
}
