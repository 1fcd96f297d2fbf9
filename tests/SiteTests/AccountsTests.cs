/*
 * Exercises the exam-cell accounts pages through the Site helper: Sql seeds the database, Get
 * fetches a page, and PostBack replays an ASP.NET postback from that page's HTML. Every test first
 * calls Accounts to reset grants and expenses. It then posts form fields and checks the rendered
 * text or the stored rows. Amounts appear in lakh-style grouping, such as 1,45,000.50.
 */
namespace SiteTests;

public class AccountsTests
{
    /// <summary>
    /// Naming-container prefix of controls in the content placeholder; posted keys must match these
    /// names exactly.
    /// </summary>
    const string P = "ctl00$CapPlaceHolder$";

    static void Accounts()
    {
        // Clears both tables, then seeds three grants: 125000.50 (type U) and 20000 (type C) in
        // March 2031, and 999 in May. The May grant must fall outside every March range. It also
        // seeds three U expenses of 4000.25, 1000 and 300; only C1 and C2 carry cheques, and only
        // C2 is already encashed.
        Site.Sql("DELETE FROM tblExamCellGrants; DELETE FROM tblExamCellExpenses;" +
            "INSERT INTO tblExamCellGrants (GrantDate, GrantType, Description, Amount) VALUES ('2031-03-01','U','Grant A',125000.50), ('2031-03-20','C','Grant B',20000), ('2031-05-01','U','Later grant',999);" +
            "INSERT INTO tblExamCellExpenses (ExpDate, GrantType, Description, ExpAmount, ChqNo, ChqDate, Encashed, EncashedDate) VALUES " +
            "('2031-03-02','U','Booklets',4000.25,'C1','2013-05-01',0,NULL), ('2031-03-21','U','Printing',1000,'C2','2013-06-20',1,'2013-06-25'), ('2031-03-22','U','Cash',300,NULL,NULL,0,NULL)");
    }

    [Fact]
    public void FinReportTotalsAndDifference()
    {
        Accounts();
        var site = new Site();
        var page = site.Get("/Examinations/ExamCellFinReport.aspx");
        Assert.Contains(General_Today(), page);
        var text = Site.Text(site.PostBack("/Examinations/ExamCellFinReport.aspx", page,
            new Dictionary<string, string> { [P + "txtFromDate"] = "01-03-2031", [P + "txtToDate"] = "31-03-2031", [P + "btnShow"] = "Show" }));
        // Grants 125000.50 + 20000 = 145000.50 and expenses 4000.25 + 1000 + 300 = 5300.25, so the
        // difference is 139700.25.
        Assert.Contains("Totals : 1,45,000.50 5,300.25", text);
        Assert.Contains("Difference : Rs.1,39,700.25", text);
        Assert.DoesNotContain("999", text);
    }

    /// <summary>
    /// Today's date at UTC+5:30 in dd-MM-yyyy form, which the report page pre-fills.
    /// </summary>
    static string General_Today() => DateTime.UtcNow.AddHours(5.5).ToString("dd-MM-yyyy");

    [Fact]
    public void IssuedChequesListUpdateAndCount()
    {
        Accounts();
        var site = new Site();
        var page = site.Get("/Examinations/ExamsIssuedCheques.aspx");
        Assert.Contains("C1", page);
        // The Cash expense has no cheque number, so it is not listed.
        Assert.DoesNotContain("Cash", page);
        // Row 0 (C1): tick Encashed, give a date, press its Update.
        var updated = site.PostBack("/Examinations/ExamsIssuedCheques.aspx", page, new Dictionary<string, string>
        {
            [P + "gv$ctl02$cbe"] = "on", [P + "gv$ctl02$txted"] = "10-07-2031", ["__EVENTTARGET"] = P.Replace('$', '$') + "gv", ["__EVENTARGUMENT"] = "Update$0"
        });
        Assert.Contains("Successfully Updated", updated);
        // The date typed as 10-07-2031 in dd-MM-yyyy form is stored as 2031-07-10.
        Assert.Equal(1L, Convert.ToInt64(Site.Scalar("SELECT COUNT(*) FROM tblExamCellExpenses WHERE ChqNo='C1' AND Encashed=1 AND EncashedDate='2031-07-10'")));
        var go = site.PostBack("/Examinations/ExamsIssuedCheques.aspx", updated, new Dictionary<string, string> { [P + "btn"] = "Go" });
        // After the update both cheques, C1 and C2, count as encashed.
        Assert.Contains("No.Of Chqs-'+'2'+'No.of cheques Encashed'+'2'", go);
    }

    [Fact]
    public void UncheckedOldChequeIsRefused()
    {
        Accounts();
        var site = new Site();
        var page = site.Get("/Examinations/ExamsIssuedCheques.aspx");
        var result = site.PostBack("/Examinations/ExamsIssuedCheques.aspx", page, new Dictionary<string, string>
        {
            [P + "gv$ctl02$cbe"] = null, [P + "gv$ctl02$txted"] = "10-07-2031", ["__EVENTTARGET"] = P + "gv", ["__EVENTARGUMENT"] = "Update$0"
        });
        // Giving row 0's Encashed box null leaves it unticked, and the page refuses the update.
        Assert.Contains("Sorry Encashed Cheques cannot be Updated", result);
    }

    [Fact]
    public void TransactionsForRangeAndGrantType()
    {
        Accounts();
        var site = new Site();
        var page = site.Get("/Examinations/Transactions.aspx");
        var text = Site.Text(site.PostBack("/Examinations/Transactions.aspx", page, new Dictionary<string, string>
        {
            [P + "ddlGrantType"] = "U", [P + "txtFromDate"] = "01-03-2031", [P + "txtToDate"] = "31-03-2031", ["__EVENTTARGET"] = P + "btnGo"
        }));
        Assert.Contains("Exam Cell Transactions for date range : 01-03-2031 to 31-03-2031. Grant Type :University", text);
        Assert.Contains("Grant A 1,25,000.50", text);
        Assert.Contains("Booklets 4,000.25", text);
        Assert.DoesNotContain("Grant B", text);
        // Only grant type U counts: 125000.50 minus 4000.25, 1000 and 300 leaves 119700.25; Grant
        // B, of type C, is left out.
        Assert.Contains("Balance 1,19,700.25", text);
        var none = Site.Text(site.PostBack("/Examinations/Transactions.aspx", page, new Dictionary<string, string>
        {
            [P + "ddlGrantType"] = "C", [P + "txtFromDate"] = "01-01-2030", [P + "txtToDate"] = "31-01-2030", ["__EVENTTARGET"] = P + "btnGo"
        }));
        // A January 2030 range has no rows, so both the transaction list and the abstract report
        // that they are empty.
        Assert.Contains("No transactions in the date range", none);
        Assert.Contains("No abstract for the date range", none);
    }
}
