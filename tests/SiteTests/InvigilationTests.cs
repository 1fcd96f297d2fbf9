/*
 * Checks the invigilation duties page: its month and year drop-downs, and the Ajax call that
 * returns one month's duties as a table. The duties test reseeds ids 12000–12999 first.
 */
using System.Text.RegularExpressions;

namespace SiteTests;

public class InvigilationTests
{
    [Fact]
    public void MonthsAndYearsWithCurrentChosen()
    {
        var page = new Site().Get("/Examinations/InvigilationDuties.aspx");
        var months = Regex.Matches(page, "<option[^>]*value=\"([A-Za-z]+)\">").Select(m => m.Groups[1].Value).ToList();
        // Month values are the current culture's full month names, January to December.
        Assert.Equal(Enumerable.Range(1, 12).Select(m => new DateTime(2000, m, 1).ToString("MMMM")), months);
        var years = Regex.Matches(page, "<option[^>]*value=\"(\\d{4})\">").Select(m => int.Parse(m.Groups[1].Value)).ToList();
        // Years run from 2012 to the current year, newest first; the count Now.Year - 2011
        // includes the current year.
        Assert.Equal(Enumerable.Range(2012, DateTime.Now.Year - 2011).Reverse(), years);
        Assert.Contains($"<option selected=\"selected\" value=\"{DateTime.Now:MMMM}\">", page);
        Assert.Contains($"<option selected=\"selected\" value=\"{DateTime.Now.Year}\">", page);
    }

    [Fact]
    public void ShowsTheDutiesOfTheMonth()
    {
        // Only the two February 2013 rows should come back: the March row shares the year and the
        // 2014 row shares the month, but neither shares both.
        Site.Sql("DELETE FROM tblInvigilationDuties WHERE DutyId BETWEEN 12000 AND 12999;" +
            "INSERT INTO tblInvigilationDuties VALUES (12001, '2013-02-11', 'AN', 'Ravi', 'R2'), (12002, '2013-02-11', 'FN', 'Sita', 'R1')," +
            "(12003, '2013-03-01', 'FN', 'Gopal', 'R3'), (12004, '2014-02-05', 'FN', 'Uma', 'R4')");
        var site = new Site();
        var duties = site.Ajax("Examinations_InvigilationDuties", "getInvDuties", "February", "2013").GetProperty("Tables")[0];
        Assert.Equal("[\"Date\",\"Session\",\"Faculty\",\"Room\"]", duties.GetProperty("Columns").GetRawText());
        // Dates come back as day-month-year, and the FN session sorts before AN on the same day.
        Assert.Equal(new[] { "11-02-2013 FN Sita R1", "11-02-2013 AN Ravi R2" },
            duties.GetProperty("Rows").EnumerateArray().Select(r => string.Join(" ", r.EnumerateObject().Select(p => p.Value.GetString()))));
    }
}
