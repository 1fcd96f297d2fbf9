using System;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web;

/// <summary>
/// Helpers shared by the exam cell pages: report heads, buttons and links in the generated HTML,
/// date and number conversions. The page-specific report builders are in the General.*.cs files.
/// </summary>
public partial class General
{
    public General()
    {
    }

    public static string CollegeName
    {
        get { return ConfigurationManager.AppSettings["CollegeName"]; }
    }

    public static string CollegeCode
    {
        get { return ConfigurationManager.AppSettings["CollegeCode"]; }
    }

    /// <summary>India Standard Time is UTC+05:30 and has no daylight saving.</summary>
    public static DateTime ConvertUTCTimeToIndianTime()
    {
        return DateTime.UtcNow.AddHours(5).AddMinutes(30);
    }

    public static string IndianDateFormat(DateTime date)
    {
        return date.ToString("dd-MM-yyyy");
    }

    /// <summary>Turns "dd-MM-yyyy" (or dd/MM/yyyy) into "yyyy-MM-dd" and back.</summary>
    public static string DateConversion(string date)
    {
        string[] parts = date.Trim().Split('-', '/');
        if (parts.Length != 3)
            return date;
        return parts[2] + "-" + parts[1] + "-" + parts[0];
    }

    public static string GetMonthName(int month, bool shortName)
    {
        if (month < 1 || month > 12)
            return string.Empty;
        DateTimeFormatInfo info = CultureInfo.InvariantCulture.DateTimeFormat;
        return shortName ? info.GetAbbreviatedMonthName(month) : info.GetMonthName(month);
    }

    public static bool IsNumber(string value)
    {
        double number;
        return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
    }

    public static string ToProperCase(string text)
    {
        return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text.ToLower());
    }

    public static string GetImagePath(string folder, string file)
    {
        return VirtualPathUtility.ToAbsolute("~/" + folder + "/" + file);
    }

    public static string ReportHead(string title)
    {
        StringBuilder html = new StringBuilder();
        html.Append("<table width='100%' cellspacing='0' cellpadding='2'>");
        html.Append("<tr><td align='center' class='reportMainHeading'>" + HttpUtility.HtmlEncode(CollegeName) + "</td></tr>");
        if (title != string.Empty)
            html.Append("<tr><td align='center' class='reportHeading'>" + title + "</td></tr>");
        html.Append("</table>");
        return html.ToString();
    }

    /// <summary>The report head followed by one "head : text" line for each pair (texts come HTML-encoded).</summary>
    public static string ReportHead(string title, string[] heads, string[] texts)
    {
        StringBuilder html = new StringBuilder(ReportHead(title));
        html.Append("<table width='100%' cellspacing='0' cellpadding='2'>");
        for (int i = 0; i < heads.Length; i++)
            html.Append("<tr><td align='right' width='50%'><b>" + heads[i] + "</b></td><td>:</td><td align='left'>" + texts[i] + "</td></tr>");
        html.Append("</table>");
        return html.ToString();
    }

    /// <summary>Print and Close buttons under a report; Close runs the given script.</summary>
    public static string AppendUtilityButtons(bool showPrint, string closeScript)
    {
        StringBuilder html = new StringBuilder("<div class='noprint' align='center'>");
        if (showPrint)
            html.Append("<input type='button' class='buttonStyle' value='Print' onclick='window.print()' />&nbsp;");
        html.Append("<input type='button' class='buttonStyle' value='Close' onclick=\"" + closeScript + "\" />");
        html.Append("</div>");
        return html.ToString();
    }

    /// <summary>The roll number shown where the student's profile link goes (the profile pages
    /// are not part of this site).</summary>
    public static string AppendProfileLink(string rollNo, bool link)
    {
        return HttpUtility.HtmlEncode(rollNo);
    }
}
