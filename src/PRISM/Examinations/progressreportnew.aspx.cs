/*
 * Builds letters to parents about a student's marks and attendance, for a whole class or for one
 * roll number. The letters come either as HTML strings returned to page script or as a PDF file
 * whose path is stored in Session["filename"]. Page_Load registers the class with Ajax.NET and
 * presets the year and month pickers. FillExamNames supplies the exam checkboxes whose ids and
 * names the report methods later receive as comma-separated lists. Every report method calls
 * CAPAdminDAL.GenerateProgressReport, reads the returned tables by position, and loops over
 * students, subjects and exams to build one page per student. The PDF methods also walk the
 * subject columns returned by General.GetClassAttendance, and they return "success" or an error
 * text instead of markup.
 */
using System;
using System.Data;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using Ajax;
using System.Data.SqlClient;
using NsCAPDAL;
using System.Text;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Image = iTextSharp.text.Image;
using ListItem = System.Web.UI.WebControls.ListItem;
public partial class Examinations_progressreportnew : System.Web.UI.Page
{
    /// <summary>
    /// Each Ajax report method stores a new CAPAdminDAL here just before calling it, so no call
    /// depends on a value left by another.
    /// </summary>
    CAPAdminDAL objDal;
    /// <summary>
    /// The static GetDetails cannot reach this instance field and creates its own DataAccessClass
    /// instead.
    /// </summary>
    DataAccessClass objDA = new DataAccessClass();
    string month, year;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registration runs on postbacks too, so the client proxy for the AjaxMethod members is
        // present on every response.
        Utility.RegisterTypeForAjax(typeof(Examinations_progressreportnew));
        if (!IsPostBack)
        {
            // The master exposes its body element under the id MasterBody. When FindControl finds
            // nothing, no onload hook is added and _onBodyLoad never runs.
            HtmlGenericControl MasterBody = (HtmlGenericControl)Master.FindControl("MasterBody");
            if (MasterBody != null)
            {
                MasterBody.Attributes.Add("onload", "_onBodyLoad()");
            }
            // The selector control is handed script strings to run on each change. Every change
            // runs _onCancelClick, and course and semester changes also run _fillExamTypes.
            CourseBranchSemester1.CourseMethods = "_onCancelClick();_fillExamTypes();";
            CourseBranchSemester1.BranchMethods = "_onCancelClick();";
            CourseBranchSemester1.SemesterMethods = "_onCancelClick();_fillExamTypes()";
            CourseBranchSemester1.SectionMethods = "_onCancelClick()";
            // This year is both the top of the year list and the default selection, so the list
            // always reaches the current year.
            int cy = General.ConvertUTCTimeToIndianTime().Year;
            // The "0" placeholder comes first, ahead of the years.
            ddlYear.Items.Add(new ListItem("Year", "0"));
            // Years are listed newest first, from the current year down to 2012.
            for (int i = cy; i >= 2012; i--)
            {
                ddlYear.Items.Add(i.ToString());
            }
            // Selecting by value works because each year item was added with its text as its
            // value.
            ddlYear.SelectedValue = cy.ToString();
            // The abbreviated month name matches the "Jan".."Dec" item values in the markup.
            ddlMonth.Text = General.ConvertUTCTimeToIndianTime().ToString("MMM");
            // The hidden field hdncode exposes General.CollegeCode to client script.
            hdncode.Value = General.CollegeCode;
        }
    }
    #region Methods
    [WebMethod(EnableSession = true)]
    public static string GetDetails(string month, string year, string college)
    {
        // A static page method has no page instance, so it builds its own data access object
        // rather than using objDA.
        DataAccessClass objDA = new DataAccessClass();
        string msg = string.Empty;
        string date, date1 = string.Empty;
        string monthString = string.Empty;
        // Builds the first day of the chosen month. For example, "Mar" and "2024" give "March 01,
        // 2024".
        monthString = "01/" + month + "/" + year;
        date = Convert.ToDateTime(monthString).ToString("MMMM dd, yyyy");
        date1 = Convert.ToDateTime(monthString).ToString("MM/dd/yyyy");
        char[] datesep = { ',' };
        string[] strDate = date.Split(datesep);
        // The page script rejects the "0" placeholder before calling here, so ParseExact gets a
        // month abbreviation.
        SqlParameter[] parameters ={new SqlParameter("@intMonth",DateTime.ParseExact(month, "MMM", System.Globalization.CultureInfo.CurrentCulture).Month),								
								    new SqlParameter("@intYear",Convert.ToInt32(year)),
                                   new SqlParameter("@strCollege",college)
								 };
        // The stored procedure PR_Exam_ProgressMonthwiseDtls receives the month number, the year
        // and the college. For "Mar" the month parameter is 3. ParseExact uses the current
        // culture's abbreviated month names, so the text must match them. An empty first table
        // falls to the null return below.
        DataSet ds = objDA.GetTable("PR_Exam_ProgressMonthwiseDtls", CommandType.StoredProcedure, parameters);
        if (ds.Tables[0].Rows.Count > 0)
        {
            // Only the first row is used. The page script splits this on Constants.Delimiter1 to
            // get the date and schedule ID.
            msg = date + Constants.Delimiter1 + ds.Tables[0].Rows[0]["intExamScheduleID"].ToString();
            return msg;
        }
        else
        {
            // A null return makes the page show "No Data Found".
            return null;
        }
    }
    #endregion
    /// <summary>
    /// Returns an HTML table of exam checkboxes, two exams per row, sorted by internalid and then
    /// SequenceOrder. When the course and semester have no exams, it returns an empty string.
    /// </summary>
    [Ajax.AjaxMethod()]
    public string FillExamNames(int CourseId, int SemesterId)
    {
        StringBuilder sb = new StringBuilder();
        objDal = new CAPAdminDAL();
        DataTable dt = objDal.GetInternalExams(CourseId, SemesterId).Tables[0];
        if (dt != null && dt.Rows.Count > 0)
        {
            // The empty filter keeps every row. The sort places the exams of one internal group
            // next to each other in sequence order.
            DataRow[] rowcoll = dt.Select(string.Empty, "internalid,SequenceOrder");

            sb.Append("<table id='tblExams' cellpadding='2' cellspacing='0'>");
            // The header box and every row box pass the table id tblExams to page script, which
            // uses it to find the boxes to act on.
            sb.Append("<tr class='gvHeaderStyle' align='left'><td colspan='5'><input type='checkbox' id='chkhead' onclick=\"OnClickHeaderCheckBox_Object('tblExams',this)\"/>All</td></tr>");
            // rowcnt counts the unsorted table. It equals the length of rowcoll because the filter
            // keeps every row.
            int rowcnt = dt.Rows.Count, i = 0;
            // Each pass uses two exams, because i moves once after the left pair and once after
            // the right. For example, five exams give three rows, and the last row's right half is
            // blank.
            while (i < rowcnt)
            {
                DataRow dr = rowcoll[i];
                sb.Append("<tr align='left'>");
                // Each checkbox value carries ExamId and its title carries ExamName. Both are
                // HTML-encoded, so quotes or angle brackets in a name cannot break out of the
                // attribute.
                sb.Append("<td><input type='checkbox' value='" + HttpUtility.HtmlEncode(dr["ExamId"].ToString()) + "' title='" + HttpUtility.HtmlEncode(dr["ExamName"].ToString()) + "' onclick=\"OnClickRowCheckBox_Object('tblExams','chkhead')\"/></td>");
                sb.Append("<td>" + HttpUtility.HtmlEncode(dr["examname"].ToString()) + "</td>");
                sb.Append("<td></td>");
                i++;
                if (i < rowcnt)
                {
                    dr = rowcoll[i];
                    sb.Append("<td><input type='checkbox' value='" + HttpUtility.HtmlEncode(dr["ExamId"].ToString()) + "' title='" + HttpUtility.HtmlEncode(dr["ExamName"].ToString()) + "' onclick=\"OnClickRowCheckBox_Object('tblExams','chkhead')\"/></td>");
                    sb.Append("<td>" + HttpUtility.HtmlEncode(dr["ExamName"].ToString()) + "</td>");
                }
                else
                {
                    // The two empty cells keep the last row at five cells, matching the colspan of
                    // the header.
                    sb.Append("<td></td><td></td>");
                }
                i++;
                sb.Append("</tr>");
            }
            sb.Append("</table>");
        }
        return sb.ToString();
    }
    /// <summary>
    /// Builds one HTML letter per student. Each letter has an address block, attendance markup
    /// produced by General, and a marks table whose columns are subject short forms repeated once
    /// per chosen exam. The result ends with Print and Cancel buttons.
    /// </summary>
    [Ajax.AjaxMethod()]
    public string GenerateProgressReport(int CourseId, int BranchId, int SemesterId, int Section, string ExamIds, string Semester, string Branch, string ExamNames, bool AllowPrint, string MonthYear, string RollNo)
    {
        StringBuilder sb = new StringBuilder();
        // Page-supplied captions are HTML-encoded before being written into the letters. ExamNames
        // is encoded before it is split, so each header name is already encoded.
        Semester = HttpUtility.HtmlEncode(Semester);
        Branch = HttpUtility.HtmlEncode(Branch);
        ExamNames = HttpUtility.HtmlEncode(ExamNames);
        // Turns the page's month-year into the first day of the following month. For example,
        // "Mar-2024" becomes "01-Mar-2024", is parsed, and reaches the data layer as
        // "01-Apr-2024". dt keeps the chosen month for the letter text.
        MonthYear = "01-" + MonthYear;
        DateTime dt = DateTime.Parse(MonthYear);
        MonthYear = dt.AddMonths(1).ToString("dd-MMM-yyyy");
        objDal = new CAPAdminDAL();
        // Appending "0" closes the caller's list. For example, "3,5," becomes "3,5,0", so the data
        // layer receives no empty item. The trailing zero is then excluded from len.
        ExamIds += "0";
        DataSet ds = null;
        // An empty roll number selects the whole course, branch, semester and section. Any other
        // value goes to the single-student overload, which receives none of those ids.
        if (RollNo == "")
        {
            ds = objDal.GenerateProgressReport(CourseId, BranchId, SemesterId, Section, ExamIds, MonthYear);
        }
        else
        {
            ds = objDal.GenerateProgressReport(RollNo, ExamIds, MonthYear);
        }
        // A null set shows the database error text. A set with no tables skips everything and
        // returns an empty string.
        if (ds != null)
        {
            if (ds.Tables.Count > 0)
            {
                // The tables are read purely by position, so the stored procedure's result order
                // is part of this method's contract. A set with fewer than eight tables throws
                // here.
                DataTable dtstudents = ds.Tables[0];
                DataTable dtmarks = ds.Tables[1];
                DataTable dtsubjects = ds.Tables[2];
                DataTable dtexams = ds.Tables[3];
                DataTable dtattendance = ds.Tables[4];
                DataTable dtstusubjects = ds.Tables[5];
                DataTable dtstudentattendance = ds.Tables[6];
                DataTable dtelectives = ds.Tables[7];
                StringBuilder sbhead = new StringBuilder();
                // Theory and lab subjects are taken from this table's SubjectType column. The
                // header loops and the marks loops walk these two arrays in the same order, so the
                // cells line up under their headers.
                DataRow[] dsT = dtattendance.Select("SubjectType='T'");
                DataRow[] dsL = dtattendance.Select("SubjectType='L'");
                string sf = "";
                int ind = 0;
                StringBuilder sbhead1 = new StringBuilder();
                StringBuilder sbhead2 = new StringBuilder();
                // Ids and names are read by the same index, so the page must send the names in the
                // same order as the ids.
                string[] examids = ExamIds.Split(',');
                string[] examnames = ExamNames.Split(',');
                // With "3,5,0", the three items minus the trailing zero give len = 2.
                int len = examids.Length - 1;
                DataRow[] dre = new DataRow[len];
                // dre[a] keeps the first student-subject row whose ExamNameId matches exam a. It
                // supplies the TheoryMarks and LabMarks maxima. It stays null when no row matches,
                // and that exam then adds nothing to the maximum.
                for (int a = 0; a < len; a++)
                {
                    DataRow[] drval = dtstusubjects.Select("ExamNameId=" + examids[a]);
                    if (drval.Length > 0)
                    {
                        dre[a] = drval[0];
                    }
                }
                int tgh = 100 / len;
                double totalmaxmarks = 0;
                // When marks exist, the maximum counts only the subjects that have a value in the
                // first marks row. When no marks exist, headers are built for every subject and
                // the maximum stays 0.
                if (dtmarks.Rows.Count > 0)
                {
                    sbhead1.Append("<table width='95%' cellspacing='0' border='1' cellpadding='3' style='border-collapse:collapse;border-style:solid'>");
                    sbhead1.Append("<tr class='reportHeading1' style='background-color:White'><td>Sub</td>");
                    sbhead2.Append("<tr class='reportHeading1' style='background-color:White'><td>Type of Exam</td>");
                    // The first marks row stands for the whole class when deciding which subjects'
                    // maxima count, because the marks table has one column per subject short form.
                    DataRow drstusub = dtmarks.Rows[0];
                    foreach (DataRow dr in dsT)
                    {
                        sf = dr["ShortForm"].ToString();
                        // Every theory subject gets a header spanning len columns, whether or not
                        // it has marks.
                        sbhead1.Append("<td colspan='" + len + "'>" + HttpUtility.HtmlEncode(sf) + "</td>");
                        ind = 0;
                        for (; ind < len; ind++)
                        {
                            // Each theory subject present in the first row adds its TheoryMarks
                            // once per exam. For example, two such subjects and two exams with
                            // TheoryMarks 30 each add 120.
                            if (drstusub[sf] != DBNull.Value)
                            {
                                if (dre[ind] != null)
                                {
                                    totalmaxmarks += Convert.ToInt16(dre[ind]["TheoryMarks"]);
                                }
                            }
                            sbhead2.Append("<td>" + examnames[ind] + "</td>");
                        }
                    }
                    foreach (DataRow dr in dsL)
                    {
                        sf = dr["ShortForm"].ToString();
                        // A lab subject with no value in the first marks row gets no header
                        // columns and adds no maximum.
                        if (drstusub[sf] != DBNull.Value)
                        {
                            sbhead1.Append("<td colspan='" + len + "'>" + HttpUtility.HtmlEncode(sf) + "</td>");
                            ind = 0;
                            for (; ind < len; ind++)
                            {
                                if (dre[ind] != null)
                                {
                                    totalmaxmarks += Convert.ToInt16(dre[ind]["LabMarks"]);
                                }
                                sbhead2.Append("<td>" + examnames[ind] + "</td>");
                            }
                        }
                    }
                    // Both header rows close with two extra columns. The first row labels them
                    // Total and %, and the second row shows the summed maximum under Total.
                    sbhead1.Append("<td>Total</td><td>%</td></tr>");
                    sbhead2.Append("<td>" + totalmaxmarks + "</td><td></td></tr>");
                }
                else
                {
                    // When no marks exist, the same header text is built for every subject, with
                    // no presence check.
                    sbhead1.Append("<table width='95%' cellspacing='0' border='1' cellpadding='3' style='border-collapse:collapse;border-style:solid'>");
                    sbhead1.Append("<tr class='reportHeading1' style='background-color:White'><td>Sub</td>");
                    sbhead2.Append("<tr class='reportHeading1' style='background-color:White'><td>Type of Exam</td>");

                    foreach (DataRow dr in dsT)
                    {
                        sf = dr["ShortForm"].ToString();
                        sbhead1.Append("<td colspan='" + len + "'>" + HttpUtility.HtmlEncode(sf) + "</td>");
                        ind = 0;
                        for (; ind < len; ind++)
                        {
                            sbhead2.Append("<td>" + examnames[ind] + "</td>");
                        }
                    }
                    foreach (DataRow dr in dsL)
                    {
                        sf = dr["ShortForm"].ToString();
                        sbhead1.Append("<td colspan='" + len + "'>" + HttpUtility.HtmlEncode(sf) + "</td>");
                        ind = 0;
                        for (; ind < len; ind++)
                        {
                            sbhead2.Append("<td>" + examnames[ind] + "</td>");
                        }
                    }
                    sbhead1.Append("<td>Total</td><td>%</td></tr>");
                    sbhead2.Append("<td>" + totalmaxmarks + "</td><td></td></tr>");
                }

                // All letters sit in the tblReport div. Each student's outer table carries
                // page-break-after, so printing puts one letter on each page.
                sb.Append("<div id='tblReport' style='background-color:white;'>");
                foreach (DataRow dr in dtstudents.Rows)
                {
                    string rollno = dr["RollNo"].ToString();
                    string name = dr["StudentName"].ToString();
                    int studentid = Convert.ToInt32(dr["StudentId"]);
                    sb.Append("<table width='95%' style='page-break-after:always' border='1' class='reportMainTable'><tr><td>");
                    sb.Append("<table width='100%' cellspacing='0'><tr><td colspan='2'>");
                    sb.Append("<div class='reportMainHeading' align='center' >" + General.ReportHead("") + "</div>");
                    sb.Append("<div style='height:175px'></div><div style='text-align:left'><table width='50%' cellspacing='0' cellpadding='2'>");
                    sb.Append("<tr><td style='width:10%'></td><td style='width:10%' align='left' class='reportHeading1'>To</td><td></td></tr>");
                    sb.Append("<tr><td></td><td colspan='2' align='left'>");
                    sb.Append(HttpUtility.HtmlEncode(dr["StudentName"].ToString()) + "<br/>(<b>" + HttpUtility.HtmlEncode(rollno) + "</b>)");
                    sb.Append("<br/>" + HttpUtility.HtmlEncode(dr["PermanentAddress"].ToString()));
                    sb.Append("</td></tr>");
                    sb.Append("</table></div><br/><br/>");
                    sb.Append("<div style='height:75px'></div>");
                    sb.Append("<div style='width:50px;float:left'></div><div style='text-align:left;float:left;' class='reportData1'>Dear parent/gurdian,</div><br/>");
                    sb.Append("<div style='float:left;width:75px;'></div><div class='reportData1' style='float:left;text-align:left'>");
                    sb.Append("The progress report of your ward studying " + Semester + ", " + Branch + " is as shown below (" + ExamNames + " marks & attendance)");
                    sb.Append("</div><br/><br/><div style='width:50px;float:left'></div><div style='text-align:left;float:left' class='reportHeading1'>ATTENDANCE</div><br/>");
                    General gen = new General();
                    // The attendance markup comes wholly from
                    // General.ShowStudentAttendanceHorizontal for this roll number. This method
                    // computes no attendance figures of its own.
                    sb.Append(gen.ShowStudentAttendanceHorizontal(rollno, "", "", false, false, false));
                    // drm[a] holds this student's marks rows for exam a. Only the first row of
                    // each is read, taking one column per subject short form.
                    DataRow[][] drm = new DataRow[len][];
                    double total = 0;
                    int a = 0;
                    for (; a < len; a++)
                    {
                        drm[a] = dtmarks.Select("RollNo='" + rollno + "' And ExamId=" + examids[a]);
                    }
                    sb.Append("<br/><div style='width:50px;float:left'></div><div style='float:left' class='reportHeading1'>MARKS</div><br/>");
                    // The header rows are shared text, so every letter shows the same columns and
                    // the same maximum.
                    sb.Append(sbhead1.ToString());
                    sb.Append(sbhead2.ToString());
                    sb.Append("<tr class='reportData1' style='background-color:White'><td class='reportHeading1'>Marks Secured</td>");
                    bool isfill = false;
                    StringBuilder tds = null;
                    int marks = 0;
                    // total sums only the shown numeric marks. It later becomes the percentage
                    // against the shared maximum.
                    foreach (DataRow drsub in dsT)
                    {
                        sf = drsub["ShortForm"].ToString();
                        tds = new StringBuilder();
                        isfill = false;
                        for (a = 0; a < len; a++)
                        {
                            if (drm[a].Length > 0)
                            {
                                if (drm[a][0][sf] != DBNull.Value)
                                {
                                    isfill = true;
                                    marks = Convert.ToInt16(drm[a][0][sf]);
                                    // A stored value below 250 is printed and added to the total.
                                    // A value of 250 or more prints A and is left out.
                                    if (marks < 250)
                                    {
                                        tds.Append("<td>" + marks + "</td>");
                                        total += marks;
                                    }
                                    else
                                    {
                                        tds.Append("<td>A</td>");
                                    }
                                }
                                else
                                {
                                    // A missing subject value in an existing exam row, or a
                                    // missing exam row, prints a dash.
                                    tds.Append("<td>-</td>");
                                }
                            }
                            else
                            {
                                tds.Append("<td>-</td>");
                            }
                        }
                        // A theory subject with no value in any exam adds no cells at all for this
                        // student. The lab loop below follows the same rule.
                        if (isfill)
                        {
                            sb.Append(tds.ToString());
                        }
                    }
                    foreach (DataRow drsub in dsL)
                    {
                        sf = drsub["ShortForm"].ToString();
                        tds = new StringBuilder();
                        isfill = false;
                        for (a = 0; a < len; a++)
                        {
                            if (drm[a].Length > 0)
                            {
                                if (drm[a][0][sf] != DBNull.Value)
                                {
                                    isfill = true;
                                    // The lab value goes through its text form before conversion.
                                    // A non-numeric value throws and ends the whole call.
                                    marks = Convert.ToInt16(drm[a][0][sf].ToString());
                                    if (marks < 250)
                                    {
                                        tds.Append("<td>" + marks + "</td>");
                                        total += marks;
                                    }
                                    else
                                    {
                                        tds.Append("<td>A</td>");
                                    }
                                }
                                else
                                {
                                    tds.Append("<td>-</td>");
                                }
                            }
                            else
                            {
                                tds.Append("<td>-</td>");
                            }
                        }
                        if (isfill)
                        {
                            sb.Append(tds.ToString());
                        }
                    }
                    double percent = 0;
                    // When the maximum is 0, the percent stays 0, and "#.00" prints it as ".00".
                    if (totalmaxmarks > 0)
                    {
                        percent = (total / totalmaxmarks) * 100;
                    }
                    // For example, a total of 90 against a maximum of 120 prints 90 and 75.00.
                    sb.Append("<td>" + total + "</td><td>" + percent.ToString("#.00") + "</td></tr>");
                    sb.Append("</table><br/>");
                    sb.Append("<div style='width:100px;float:left'></div>");
                    // dt still holds the first of the chosen month, so the note names that month
                    // and not the following one sent to the data layer.
                    sb.Append("<div style='float:left;text-align:left' class='reportData1'>The above attendance is upto " + dt.ToString("MMM, yyyy"));
                    sb.Append(". As per JNTU norms student should maintain 75% attendance in aggregate to appear for university examinations.</div>");
                    sb.Append("<div>&nbsp;</div><br/><div style='width:50px;float:left'></div>");
                    sb.Append("<div style='text-align:left' class='reportData1'><b>");
                    sb.Append("You are requested to inform to your ward to improve him/her performance. Kindly acknowledge the receipt of progress report");
                    sb.Append("</b></div><div style='height:50px'></div>");
                    sb.Append("<div style='text-align:right;width:100%;' class='reportHeading1'>PRINCIPAL</div> ");
                    sb.Append("</td></tr></table>");
                    sb.Append("</td></tr></table><br/>");
                }
                sb.Append("</div>");
                // AllowPrint only decides whether the Print button carries disabled. The report
                // itself is built either way.
                sb.Append("<br/><input type='button' value='Print' class='buttonStyle' onclick='PrintReport()' " + (AllowPrint ? "" : "disabled='disabled'") + "/>&nbsp;<input type='button' value='Cancel' class='buttonStyle' onclick='_onCancelClick()' />");
            }
        }
        else
        {
            sb.Append("<span class='style24'>Sorry, database error / no data ...</span>");
        }
        return sb.ToString();
    }
    /// <summary>
    /// Builds attendance-only letters. It requests the report with no exams, then writes each
    /// student's address block, a greeting and General's attendance markup.
    /// </summary>
    [Ajax.AjaxMethod()]
    public string ShowAttendanceRemainders(int CourseId, int BranchId, int SemesterId, int Section, string Semester, string Branch, bool AllowPrint, string MonthYear, string RollNo)
    {
        StringBuilder sb = new StringBuilder();
        Semester = HttpUtility.HtmlEncode(Semester);
        Branch = HttpUtility.HtmlEncode(Branch);
        // The same month handling as the progress report applies. The first of the next month goes
        // to the data layer, and dt keeps the chosen month for the text.
        MonthYear = "01-" + MonthYear;
        DateTime dt = DateTime.Parse(MonthYear);
        MonthYear = dt.AddMonths(1).ToString("dd-MMM-yyyy");
        objDal = new CAPAdminDAL();
        // A lone "0" gives the data layer an id list with no real exam in it.
        string ExamIds = "0";
        DataSet ds = null;
        if (RollNo == "")
        {
            ds = objDal.GenerateProgressReport(CourseId, BranchId, SemesterId, Section, ExamIds, MonthYear);
        }
        else
        {
            ds = objDal.GenerateProgressReport(RollNo, ExamIds, MonthYear);
        }
        if (ds != null)
        {
            if (ds.Tables.Count > 0)
            {
                DataTable dtstudents = ds.Tables[0];
                DataTable dtsubjects = ds.Tables[2];
                DataTable dtattendance = ds.Tables[3];
                DataTable dtstudentsubjects = ds.Tables[4];
                DataTable dtstudentattendance = ds.Tables[6];
                StringBuilder sbhead = new StringBuilder();
                sb.Append("<div id='tblReport' style='background-color:white;'>");
                // One page-break table per student row in the first table. Only the name, roll
                // number, address and the General markup vary between letters.
                foreach (DataRow dr in dtstudents.Rows)
                {
                    string rollno = dr["RollNo"].ToString();
                    string name = dr["StudentName"].ToString();
                    int studentid = Convert.ToInt32(dr["StudentId"]);
                    sb.Append("<table  style='page-break-after:always'><tr><td colspan='2'>");
                    sb.Append("<div class='reportMainHeading' align='center' >" + General.ReportHead("") + "</div>");
                    sb.Append("<div style='height:200px'></div><div style='text-align:left'><table width='50%' cellspacing='0' cellpadding='2'>");
                    sb.Append("<tr><td style='width:10%'></td><td style='width:10%' align='left' class='reportHeading1'>To</td><td></td></tr>");
                    sb.Append("<tr><td></td><td colspan='2' align='left'>");
                    sb.Append(HttpUtility.HtmlEncode(dr["StudentName"].ToString()) + "<br/>(<b>" + HttpUtility.HtmlEncode(rollno) + "</b>)");
                    sb.Append("<br/>" + HttpUtility.HtmlEncode(dr["PermanentAddress"].ToString()));
                    sb.Append("</td></tr>");
                    sb.Append("</table></div><br/><br/>");
                    sb.Append("<div style='height:75px'></div>");
                    sb.Append("<div style='width:50px;float:left'></div><div style='text-align:left;float:left;' class='reportData1'>Dear parent/gurdian,</div><br/>");
                    sb.Append("<div style='float:left;width:75px;'></div><div class='reportData1' style='float:left;text-align:left'>");
                    sb.Append("The attendance report of your ward studying " + Semester + ", " + Branch + " is as shown below ");
                    General gen = new General();
                    sb.Append(gen.ShowStudentAttendanceHorizontal(rollno, "", "", false, false, false));
                    sb.Append("<br/><div class='reportData1'>C.C:Classes Conducted, C.P:Classes Present</div>");
                    sb.Append("<div style='width:100px;float:left'></div>");
                    // The cut-off month named here is the chosen month held in dt.
                    sb.Append("<div style='float:left;text-align:left' class='reportData1'>The above attendance is upto " + dt.ToString("MMM, yyyy"));
                    sb.Append(". As per JNTU norms student should maintain 75% attendance in aggregate to appear for university examinations.</div>");
                    sb.Append("<div>&nbsp;</div><br/><div style='width:50px;float:left'></div>");
                    sb.Append("<div style='text-align:left' class='reportData1'><b>");
                    sb.Append("You are requested to inform to your ward to improve him/her performance. Kindly acknowledge the receipt of progress report");
                    sb.Append("</b></div><div style='height:50px'></div>");
                    sb.Append("<div style='text-align:right;width:100%;' class='reportHeading1'>PRINCIPAL</div> ");
                    sb.Append("</table><br/>");
                }
                sb.Append("</div>");
                sb.Append("<br/><input type='button' value='Print' class='buttonStyle' onclick='PrintReport()' " + (AllowPrint ? "" : "disabled='disabled'") + "/>&nbsp;<input type='button' value='Cancel' class='buttonStyle' onclick='_onCancelClick()' />");
            }
        }
        else
        {
            sb.Append("<span class='style24'>Sorry, database error / no data ...</span>");
        }
        return sb.ToString();
    }
    /// <summary>
    /// Builds marks-only letters for the chosen exams with no month. A class request sends an empty
    /// month string, and a single roll number sends "0".
    /// </summary>
    [Ajax.AjaxMethod()]
    public string ShowMarksRemainders(int CourseId, int BranchId, int SemesterId, int Section, string ExamIds, string Semester, string Branch, string ExamNames, bool AllowPrint, string RollNo)
    {
        StringBuilder sb = new StringBuilder();
        Semester = HttpUtility.HtmlEncode(Semester);
        Branch = HttpUtility.HtmlEncode(Branch);
        ExamNames = HttpUtility.HtmlEncode(ExamNames);
        objDal = new CAPAdminDAL();
        DataSet ds = null;
        // Nothing is appended to ExamIds here, so the caller's list is passed as it stands. Its
        // last item is still excluded from len below.
        if (RollNo == "")
        {
            ds = objDal.GenerateProgressReport(CourseId, BranchId, SemesterId, Section, ExamIds, "");
        }
        else
        {
            ds = objDal.GenerateProgressReport(RollNo, ExamIds, "0");
        }
        if (ds != null)
        {
            if (ds.Tables.Count > 0)
            {
                DataTable dtstudents = ds.Tables[0];
                DataTable dtmarks = ds.Tables[1];
                DataTable dtsubjects = ds.Tables[2];
                DataTable dtexams = ds.Tables[3];
                StringBuilder sbhead = new StringBuilder();
                // Theory and lab subjects come from the subject table here, not from the
                // attendance table.
                DataRow[] dsT = dtsubjects.Select("SubjectType='T'");
                DataRow[] dsL = dtsubjects.Select("SubjectType='L'");
                int lent = dsT.Length;
                string sf = "";
                int labmaxmarks = 0, theorymaxmarks = 0;
                int ind = 0;
                StringBuilder sbhead1 = new StringBuilder();
                StringBuilder sbhead2 = new StringBuilder();
                string[] examids = ExamIds.Split(',');
                string[] examnames = ExamNames.Split(',');
                int len = examids.Length - 1;
                DataRow[] dre = new DataRow[len];
                for (int a = 0; a < len; a++)
                {
                    // Maxima come from the exam table, matched on ExamNameId, using its first row
                    // per exam.
                    DataRow[] drval = dtexams.Select("ExamNameId=" + examids[a]);
                    if (drval.Length > 0)
                    {
                        dre[a] = drval[0];
                    }
                }
                int tgh = 100 / len;
                double totalmaxmarks = 0;
                // Headers and the maximum are built only when marks rows exist.
                if (dtmarks.Rows.Count > 0)
                {
                    sbhead1.Append("<table width='95%' cellspacing='0' border='1' cellpadding='3' style='border-collapse:collapse;border-style:solid'>");
                    sbhead1.Append("<tr class='reportHeading1' style='background-color:White'><td>Sub</td>");
                    sbhead2.Append("<tr class='reportHeading1' style='background-color:White'><td>Type of Exam</td>");
                    DataRow drstusub = dtmarks.Rows[0];
                    foreach (DataRow dr in dsT)
                    {
                        sf = dr["ShortForm"].ToString();
                        // Theory subjects, like lab subjects, get header columns and maxima only
                        // when the first marks row has a value for their short form.
                        if (drstusub[sf] != DBNull.Value)
                        {
                            sbhead1.Append("<td colspan='" + len + "'>" + HttpUtility.HtmlEncode(sf) + "</td>");
                            ind = 0;
                            for (; ind < len; ind++)
                            {
                                sbhead2.Append("<td>" + examnames[ind] + "</td>");
                                if (dre[ind] != null)
                                {
                                    // Each exam of a present theory subject adds its TheoryMarks.
                                    // For example, three exams at 25 add 75.
                                    theorymaxmarks = Convert.ToInt16(dre[ind]["TheoryMarks"]);
                                    totalmaxmarks += theorymaxmarks;
                                }
                            }
                        }
                    }
                    foreach (DataRow dr in dsL)
                    {
                        sf = dr["ShortForm"].ToString();
                        if (drstusub[sf] != DBNull.Value)
                        {
                            sbhead1.Append("<td colspan='" + len + "'>" + HttpUtility.HtmlEncode(sf) + "</td>");
                            ind = 0;
                            for (; ind < len; ind++)
                            {
                                if (dre[ind] != null)
                                {
                                    labmaxmarks = Convert.ToInt16(dre[ind]["LabMarks"]);
                                    totalmaxmarks += labmaxmarks;
                                }
                                sbhead2.Append("<td>" + examnames[ind] + "</td>");
                            }
                        }
                    }
                    sbhead1.Append("<td>Total</td><td>%</td></tr>");
                    sbhead2.Append("<td>" + totalmaxmarks + "</td><td></td></tr>");
                }
                sb.Append("<div id='tblReport' style='background-color:white;'>");
                foreach (DataRow dr in dtstudents.Rows)
                {
                    string rollno = dr["RollNo"].ToString();
                    string name = dr["StudentName"].ToString();
                    int studentid = Convert.ToInt32(dr["StudentId"]);
                    sb.Append("<table  style='page-break-after:always'><tr><td colspan='2'>");
                    sb.Append("<div class='reportMainHeading' align='center' >" + General.ReportHead("") + "</div>");
                    sb.Append("<div style='height:200px'></div><div style='text-align:left'><table width='50%' cellspacing='0' cellpadding='2'>");
                    sb.Append("<tr><td style='width:10%'></td><td style='width:10%' align='left' class='reportHeading1'>To</td><td></td></tr>");
                    sb.Append("<tr><td></td><td colspan='2' align='left'>");
                    sb.Append(HttpUtility.HtmlEncode(dr["StudentName"].ToString()) + "<br/>(<b>" + HttpUtility.HtmlEncode(rollno) + "</b>)");
                    sb.Append("<br/>" + HttpUtility.HtmlEncode(dr["PermanentAddress"].ToString()));
                    sb.Append("</td></tr>");
                    sb.Append("</table></div><br/><br/>");
                    sb.Append("<div style='height:75px'></div>");
                    sb.Append("<div style='width:50px;float:left'></div><div style='text-align:left;float:left;' class='reportData1'>Dear parent/gurdian,</div><br/>");
                    sb.Append("<div style='float:left;width:75px;'></div><div class='reportData1' style='float:left;text-align:left'>");
                    sb.Append("The progress report of your ward studying " + Semester + ", " + Branch + " is as shown below (" + ExamNames + " marks)");
                    // percent stays 0 unless a maximum was counted.
                    double percent = 0;
                    DataRow[][] drm = new DataRow[len][];
                    double total = 0;
                    int a = 0;
                    for (; a < len; a++)
                    {
                        drm[a] = dtmarks.Select("RollNo='" + rollno + "' And ExamId=" + examids[a]);
                    }
                    sb.Append("<br/><div style='width:50px;float:left'></div><div style='float:left' class='reportHeading1'>MARKS</div><br/>");
                    sb.Append(sbhead1.ToString());
                    sb.Append(sbhead2.ToString());
                    sb.Append("<tr class='reportData1' style='background-color:White'><td class='reportHeading1'>Marks Secured</td>");
                    bool isfill = false;
                    StringBuilder tds = null;
                    int marks = 0;
                    foreach (DataRow drsub in dsT)
                    {
                        sf = drsub["ShortForm"].ToString();
                        tds = new StringBuilder();
                        isfill = false;
                        for (a = 0; a < len; a++)
                        {
                            // Only exams with a value add a cell. A missing exam adds nothing,
                            // where the progress report would print a dash.
                            if (drm[a].Length > 0 && drm[a][0][sf] != DBNull.Value)
                            {
                                // Values below 250 are printed and summed. Values of 250 or more
                                // print A and are not summed.
                                marks = Convert.ToInt16(drm[a][0][sf]);
                                if (marks < 250)
                                {
                                    tds.Append("<td>" + marks + "</td>");
                                    total += marks;
                                }
                                else
                                {
                                    tds.Append("<td>A</td>");
                                }
                                isfill = true;
                            }
                        }
                        // Theory cells are written whatever isfill says. Lab cells below still
                        // need at least one value.
                        sb.Append(tds.ToString());
                    }
                    foreach (DataRow drsub in dsL)
                    {
                        sf = drsub["ShortForm"].ToString();
                        tds = new StringBuilder();
                        isfill = false;
                        for (a = 0; a < len; a++)
                        {
                            if (drm[a].Length > 0 && drm[a][0][sf] != DBNull.Value)
                            {
                                isfill = true;
                                marks = Convert.ToInt16(drm[a][0][sf].ToString());
                                if (marks < 250)
                                {
                                    tds.Append("<td>" + marks + "</td>");
                                    total += marks;
                                }
                                else
                                {
                                    tds.Append("<td>A</td>");
                                }
                            }
                        }
                        if (isfill)
                        {
                            sb.Append(tds.ToString());
                        }
                    }
                    if (totalmaxmarks > 0)
                    {
                        percent = (total / totalmaxmarks) * 100;
                    }
                    // The percentage is total over the shared maximum, printed with "#.00". For
                    // example, 60 of 80 prints 75.00.
                    sb.Append("<td>" + total + "</td><td>" + percent.ToString("#.00") + "</td></tr>");
                    sb.Append("</table><br/><br/><br/>");
                    sb.Append("<div style='text-align:right;width:100%;' class='reportHeading1'>PRINCIPAL</div> ");
                    sb.Append("</table>");
                }
                sb.Append("</div>");
                sb.Append("<br/><input type='button' value='Print' class='buttonStyle' onclick='PrintReport()' " + (AllowPrint ? "" : "disabled='disabled'") + "/>&nbsp;<input type='button' value='Cancel' class='buttonStyle' onclick='_onCancelClick()' />");
            }
        }
        else
        {
            sb.Append("<span class='style24'>Sorry, database error / no data ...</span>");
        }
        return sb.ToString();
    }
    /// <summary>
    /// Builds the newer HTML letter. Marks are read from long-form rows keyed by RollNo, ExamId and
    /// SubjectId, each with a Marks column. Attendance is computed here from held and attended
    /// counts per subject. searchOperator and searchPercent decide whether each student's
    /// attendance block is shown.
    /// </summary>
    [Ajax.AjaxMethod()]
    public string GenerateProgressReportNew(int CourseId, int BranchId, int SemesterId, int Section, string ExamIds, string Semester, string Branch, string ExamNames, bool AllowPrint, string MonthYear, string RollNo, string searchOperator, int searchPercent)
    {
        StringBuilder sb = new StringBuilder();
        Semester = HttpUtility.HtmlEncode(Semester);
        Branch = HttpUtility.HtmlEncode(Branch);
        ExamNames = HttpUtility.HtmlEncode(ExamNames);
        MonthYear = "01-" + MonthYear;
        DateTime dt = DateTime.Parse(MonthYear);
        MonthYear = dt.AddMonths(1).ToString("dd-MMM-yyyy");
        objDal = new CAPAdminDAL();
        // As in GenerateProgressReport, "0" closes the caller's list, and len leaves it out.
        ExamIds += "0";
        DataSet ds = null;
        if (RollNo == "")
        {
            ds = objDal.GenerateProgressReport(CourseId, BranchId, SemesterId, Section, ExamIds, MonthYear);
        }
        else
        {
            ds = objDal.GenerateProgressReport(RollNo, ExamIds, MonthYear);
        }
        if (ds != null)
        {
            if (ds.Tables.Count > 0)
            {
                // Tables 4, 5 and 6 carry class-level held counts, student-level held counts and
                // student attended counts, matched by SubjectId and StudentId.
                DataTable dtstudents = ds.Tables[0];
                DataTable dtmarks = ds.Tables[1];
                DataTable dtsubjects = ds.Tables[2];
                DataTable dtexams = ds.Tables[3];
                DataTable dtattendance = ds.Tables[4];
                DataTable dtstusubjects = ds.Tables[5];
                DataTable dtstudentattendance = ds.Tables[6];
                StringBuilder sbhead = new StringBuilder();
                // sbhead is the shared attendance header: a corner cell, one short form per theory
                // subject and then per lab subject, and TOTAL.
                sbhead.Append("<tr><td class='cellBorder'>HELD\\ATTEND</td>");
                DataRow[] dsT = dtsubjects.Select("SubjectType='T'");
                DataRow[] dsL = dtsubjects.Select("SubjectType='L'");
                string sf = "";
                int ind = 0;
                StringBuilder sbhead1 = new StringBuilder();
                StringBuilder sbhead2 = new StringBuilder();
                string[] examids = ExamIds.Split(',');
                string[] examnames = ExamNames.Split(',');
                int len = examids.Length - 1;
                DataRow[] dre = new DataRow[len];
                for (int a = 0; a < len; a++)
                {
                    DataRow[] drval = dtexams.Select("ExamNameId=" + examids[a]);
                    if (drval.Length > 0)
                    {
                        dre[a] = drval[0];
                    }
                }
                int tgh = 100 / len;
                double totalmaxmarks = 0;
                DataRow[] dres = null;
                // Each theory subject's maximum counts only for the exams that actually have
                // marks. Lab subjects with no marks at all are left out of the marks header.
                if (dtmarks.Rows.Count > 0)
                {
                    sbhead1.Append("<table width='90%' cellspacing='0' border='0' cellpadding='2' >");
                    sbhead1.Append("<tr class='reportHeading2' style='background-color:White'><td class='cellBorder'>Sub</td>");
                    sbhead2.Append("<tr class='reportHeading2' style='background-color:White'><td class='cellBorder'>Type of Exam</td>");
                    dres = null;
                    foreach (DataRow dr in dsT)
                    {
                        sf = dr["ShortForm"].ToString();
                        sbhead1.Append("<td colspan='" + len + "' class='cellBorder'>" + HttpUtility.HtmlEncode(sf) + "</td>");
                        ind = 0;
                        for (; ind < len; ind++)
                        {
                            // A theory exam adds its TheoryMarks only if some student has a marks
                            // row for this subject and exam. For example, with two exams where
                            // only the first was held, only the first maximum counts.
                            dres = dtmarks.Select("SubjectId=" + dr["SubjectId"].ToString() + " And ExamId=" + examids[ind]);
                            if (dres.Length > 0)
                            {
                                if (dre[ind] != null)
                                {
                                    totalmaxmarks += Convert.ToInt16(dre[ind]["TheoryMarks"]);
                                }
                            }
                            sbhead2.Append("<td class='cellBorder'>" + examnames[ind] + "</td>");
                        }
                        sbhead.Append("<td class='cellBorder'>" + HttpUtility.HtmlEncode(sf) + "</td>");
                    }
                    foreach (DataRow dr in dsL)
                    {
                        sf = dr["ShortForm"].ToString();
                        // A lab subject with no marks rows in any exam gets no marks columns. Its
                        // short form still goes into the attendance header.
                        dres = dtmarks.Select("SubjectId=" + dr["SubjectId"].ToString());
                        if (dres.Length > 0)
                        {
                            sbhead1.Append("<td colspan='" + len + "' class='cellBorder'>" + HttpUtility.HtmlEncode(sf) + "</td>");
                            ind = 0;
                            for (; ind < len; ind++)
                            {
                                // Lab maxima follow the theory rule: one LabMarks per exam that
                                // has marks rows for the subject.
                                dres = dtmarks.Select("SubjectId=" + dr["SubjectId"].ToString() + " And ExamId=" + examids[ind]);
                                if (dres.Length > 0)
                                {
                                    if (dre[ind] != null)
                                    {
                                        totalmaxmarks += Convert.ToInt16(dre[ind]["LabMarks"]);
                                    }
                                }
                                sbhead2.Append("<td class='cellBorder'>" + examnames[ind] + "</td>");
                            }
                        }
                        sbhead.Append("<td class='cellBorder'>" + HttpUtility.HtmlEncode(dr["ShortForm"].ToString()) + "</td>");
                    }
                    sbhead1.Append("<td class='cellBorder'>Total</td><td class='cellBorder'>%</td></tr>");
                    sbhead2.Append("<td class='cellBorder'>" + totalmaxmarks + "</td><td class='cellBorder'>&nbsp;</td></tr>");
                    sbhead.Append("<td class='cellBorder'>TOTAL</td></tr>");
                }
                else
                {
                    // When no marks exist, the headers use the bordered table style, every subject
                    // is listed, and the maximum stays 0.
                    sbhead1.Append("<table width='95%' cellspacing='0' border='1' cellpadding='3' style='border-collapse:collapse;border-style:solid'>");
                    sbhead1.Append("<tr class='reportHeading1' style='background-color:White'><td>Sub</td>");
                    sbhead2.Append("<tr class='reportHeading1' style='background-color:White'><td>Type of Exam</td>");

                    foreach (DataRow dr in dsT)
                    {
                        sf = dr["ShortForm"].ToString();
                        sbhead1.Append("<td colspan='" + len + "'>" + HttpUtility.HtmlEncode(sf) + "</td>");
                        ind = 0;
                        for (; ind < len; ind++)
                        {
                            sbhead2.Append("<td>" + examnames[ind] + "</td>");
                        }
                        sbhead.Append("<td class='cellBorder'>" + HttpUtility.HtmlEncode(dr["ShortForm"].ToString()) + "</td>");
                    }
                    foreach (DataRow dr in dsL)
                    {
                        sf = dr["ShortForm"].ToString();
                        sbhead1.Append("<td colspan='" + len + "'>" + HttpUtility.HtmlEncode(sf) + "</td>");
                        ind = 0;
                        for (; ind < len; ind++)
                        {
                            sbhead2.Append("<td>" + examnames[ind] + "</td>");
                        }
                        sbhead.Append("<td class='cellBorder'>" + HttpUtility.HtmlEncode(dr["ShortForm"].ToString()) + "</td>");
                    }
                    sbhead1.Append("<td>Total</td><td>%</td></tr>");
                    sbhead2.Append("<td>" + totalmaxmarks + "</td><td></td></tr>");
                    sbhead.Append("<td class='cellBorder'>TOTAL</td></tr>");
                }
                // heldcount[i] is the class-level held count of the i-th theory subject, taken
                // from its first row in table 4. It is 0 when the subject has no row.
                double[] heldcount = new double[dsT.Length];
                DataRow[] drsubj = null;
                int indx = 0;
                foreach (DataRow dr in dsT)
                {
                    drsubj = dtattendance.Select("SubjectId=" + dr["SubjectId"].ToString());
                    if (drsubj.Length > 0)
                    {
                        heldcount[indx] = Convert.ToDouble(drsubj[0]["HeldCount"]);
                    }
                    indx++;
                }
                sb.Append("<div id='tblReport' style='background-color:white;'>");
                foreach (DataRow dr1 in dtstudents.Rows)
                {
                    string rollno = dr1["RollNo"].ToString();
                    string name = dr1["StudentName"].ToString();
                    int studentid = Convert.ToInt32(dr1["StudentId"]);
                    sb.Append("<table width='95%' style='page-break-after:always;border-collapse:collapse;border-color:Black' border='1' >");
                    sb.Append("<tr><td>");
                    sb.Append("<table width='100%' cellspacing='0' border='0' cellspacing='2'><tr><td colspan='2'>");
                    sb.Append("<tr><td>" + General.ReportHead("") + "</td></tr>");
                    sb.Append("<tr><td align='left'>");
                    sb.Append("<table width='90%' cellpadding='2' >");
                    sb.Append("<tr><td style='width:50px'>&nbsp;</td><td><b>To,</b></td></tr>");
                    sb.Append("<tr><td>&nbsp;</td><td ><b>" + HttpUtility.HtmlEncode(rollno) + "</b></td></tr>");
                    sb.Append("<tr><td>&nbsp;</td><td>" + HttpUtility.HtmlEncode(dr1["StudentName"].ToString()) + "</td></tr>");
                    sb.Append("<tr><td>&nbsp;</td><td>" + HttpUtility.HtmlEncode(dr1["PermanentAddress"].ToString()) + "</td></tr>");
                    sb.Append("<tr><td colspan='2'>&nbsp;</td></tr>");
                    sb.Append("<tr><td>&nbsp;</td><td align='left'><p style='text-indent:150px;line-height:20px;text-align:justify'>");
                    sb.Append("Dear parent/guardian,The progress report of your ward studying ");
                    sb.Append(Semester + (Branch != "" ? ", " + Branch : "") + " is as shown below (" + ExamNames + " marks & attendance)");
                    sb.Append("</p></td></tr>");
                    sb.Append("</table>");
                    sb.Append("</td></tr>");
                    sb.Append("<tr><td>&nbsp;</td></tr>");
                    // The attendance block is built separately in attsb, so the filter can drop it
                    // while the marks block is still written.
                    StringBuilder attsb = new StringBuilder();
                    attsb.Append("<tr><td class='reportHeading1'>ATTENDANCE</td></tr>");
                    attsb.Append("<tr><td align='center'>");
                    attsb.Append("<table width='90%' cellspacing='0' cellpadding='2'>");
                    attsb.Append(sbhead.ToString());
                    // tccol is the number of attendance columns: theory subjects first, then lab
                    // subjects, matching the order of sbhead.
                    int tccol = dsT.Length + dsL.Length;
                    double[] heldcount1 = new double[tccol];
                    double[] attendcount1 = new double[tccol];
                    // hasstudentsubjects is true when the student has any rows in table 5. In that
                    // case only those rows give held counts, and a subject missing from them
                    // counts 0 held.
                    DataRow[] drsub = dtstusubjects.Select("StudentId=" + dr1["StudentId"].ToString());
                    bool hasstudentsubjects = drsub.Length > 0;
                    double attend = 0;
                    indx = 0;
                    foreach (DataRow drsub1 in dsT)
                    {
                        attend = 0;
                        if (!hasstudentsubjects)
                        {
                            // With no student-level rows at all, a theory subject falls back to
                            // the class-level held count.
                            attend = heldcount[indx];
                        }
                        drsub = dtstusubjects.Select("StudentId=" + studentid + " And SubjectId=" + drsub1["SubjectId"].ToString());
                        if (drsub.Length > 0)
                        {
                            attend = Convert.ToDouble(drsub[0]["HeldCount"]);
                        }
                        heldcount1[indx] = attend;
                        attend = 0;
                        // The attended count is the first student-attendance row for this subject,
                        // or 0 when there is none.
                        drsubj = dtstudentattendance.Select("StudentId=" + studentid + " And SubjectId=" + drsub1["SubjectId"].ToString());
                        if (drsubj.Length > 0)
                        {
                            attend = Convert.ToDouble(drsubj[0]["AttendCount"]);
                        }
                        attendcount1[indx] = attend;
                        indx++;
                    }
                    foreach (DataRow drsub1 in dsL)
                    {
                        attend = 0;
                        if (!hasstudentsubjects)
                        {
                            // Batch 0 rows apply to every batch. The held count comes from a row
                            // for the student's own batch or for batch 0, and when both exist the
                            // first in table order is used.
                            drsub = dtattendance.Select("SubjectId=" + drsub1["SubjectId"].ToString() + " And (Batch=" + dr1["BatchId"] + " or batch=0)");
                        }
                        else
                        {
                            drsub = dtstusubjects.Select("StudentId=" + dr1["StudentId"].ToString() + " And SubjectId=" + drsub1["SubjectId"].ToString());
                        }
                        if (drsub.Length > 0)
                        {
                            attend = Convert.ToDouble(drsub[0]["HeldCount"]);
                        }
                        heldcount1[indx] = attend;
                        attend = 0;
                        drsubj = dtstudentattendance.Select("StudentId=" + studentid + " And SubjectId=" + drsub1["SubjectId"].ToString());
                        if (drsubj.Length > 0)
                        {
                            attend = Convert.ToDouble(drsubj[0]["AttendCount"]);
                        }
                        attendcount1[indx] = attend;
                        indx++;
                    }

                    // Totals add the held and attended counts across all subjects. They feed the
                    // TOTAL column and the overall percentage.
                    double totalheld = 0, totalattend = 0;
                    attsb.Append("<tr><td class='cellBorder'>HELD</td>");
                    for (indx = 0; indx < tccol; indx++)
                    {
                        attsb.Append("<td class='cellBorder'>" + heldcount1[indx] + "</td>");
                        totalheld += heldcount1[indx];
                    }
                    attsb.Append("<td  class='cellBorder'>" + totalheld + "</td>");
                    attsb.Append("</tr>");

                    attsb.Append("<tr><td class='cellBorder'>ATTEND</td>");
                    for (indx = 0; indx < tccol; indx++)
                    {
                        attsb.Append("<td class='cellBorder'>" + attendcount1[indx] + "</td>");
                        totalattend += attendcount1[indx];
                    }
                    attsb.Append("<td class='cellBorder'>" + totalattend + "</td>");
                    attsb.Append("</tr>");

                    attsb.Append("<tr><td class='cellBorder'><b>%</b></td>");
                    double totper = 0;
                    for (indx = 0; indx < tccol; indx++)
                    {
                        totper = 0;
                        // A subject with 0 held prints ".00" instead of dividing by zero. For
                        // example, 30 attended of 40 held prints 75.00.
                        if (heldcount1[indx] > 0)
                        {
                            totper = (attendcount1[indx] / heldcount1[indx]) * 100;
                        }
                        attsb.Append("<td class='cellBorder'>" + totper.ToString("#.00") + "</td>");
                    }
                    // totper ends as the overall percentage, the value the filter below compares.
                    totper = 0;
                    if (totalheld > 0)
                    {
                        totper = (totalattend / totalheld) * 100;
                    }
                    attsb.Append("<td class='cellBorder'>" + totper.ToString("#.00") + "</td>");
                    attsb.Append("</tr>");
                    attsb.Append("</table>");
                    // Operator "0" or empty shows every attendance block. "1" needs an exact match
                    // with searchPercent, "2" needs at least it, and "3" needs below it. For
                    // example, with 75, an overall 74.5 passes only "3".
                    if (searchOperator == "0" || searchOperator == string.Empty || (searchOperator == "1" && totper == searchPercent) || (searchOperator == "2" && totper >= searchPercent) || (searchOperator == "3" && totper < searchPercent))
                    {
                        sb.Append(attsb.ToString());
                    }
                    double totalmarks = 0;
                    sb.Append("<tr><td>&nbsp;</td></tr>");
                    sb.Append("<tr><td class='reportHeading1'>MARKS</td></tr>");
                    sb.Append("<tr><td align='center'>");
                    sb.Append(sbhead1.ToString());
                    sb.Append(sbhead2.ToString());
                    sb.Append("<tr class='reportData1' style='background-color:White'><td class='cellBorder'>Marks Secured</td>");
                    bool isfill = false;
                    DataRow[] dr2 = null;
                    StringBuilder tds = null;
                    int marks = 0;
                    foreach (DataRow dr in dsT)
                    {
                        tds = new StringBuilder();
                        isfill = false;
                        indx = 0;
                        for (; indx < len; indx++)
                        {
                            // Each mark is looked up by roll number, exam and subject, and only
                            // the first matching row is used.
                            dr2 = dtmarks.Select("RollNo='" + dr1["RollNo"].ToString() + "' And ExamId=" + examids[indx] + " And SubjectId=" + dr["SubjectId"].ToString());
                            if (dr2.Length > 0)
                            {
                                marks = Convert.ToInt16(dr2[0]["Marks"]);
                                // Negative stored marks print A and are not summed. Zero and above
                                // are printed and summed.
                                if (marks >= 0)
                                {
                                    tds.Append("<td class='cellBorder'>" + marks + "</td>");
                                    totalmarks += marks;
                                }
                                else
                                {
                                    tds.Append("<td class='cellBorder'>A</td>");
                                }
                                isfill = true;
                            }
                            else
                            {
                                tds.Append("<td class='cellBorder'>-</td>");
                            }
                        }
                        // Theory cells are always written, with a dash for each exam that has no
                        // row. They line up with the theory headers, which are also always
                        // written.
                        sb.Append(tds.ToString());
                    }
                    foreach (DataRow dr in dsL)
                    {
                        tds = new StringBuilder();
                        isfill = false;
                        // Lab subjects with no marks from anyone are skipped here as in the
                        // header, so cells and headers stay aligned.
                        dr2 = dtmarks.Select("SubjectId=" + dr["SubjectId"].ToString());
                        if (dr2.Length > 0)
                        {
                            indx = 0;
                            for (; indx < len; indx++)
                            {
                                dr2 = dtmarks.Select("RollNo='" + dr1["RollNo"].ToString() + "' And ExamId=" + examids[indx] + " And SubjectId=" + dr["SubjectId"].ToString());
                                if (dr2.Length > 0)
                                {
                                    isfill = true;
                                    marks = Convert.ToInt16(dr2[0]["Marks"]);
                                    if (marks >= 0)
                                    {
                                        tds.Append("<td class='cellBorder'>" + marks + "</td>");
                                        totalmarks += marks;
                                    }
                                    else
                                    {
                                        tds.Append("<td class='cellBorder'>A</td>");
                                    }
                                }
                                else
                                {
                                    tds.Append("<td class='cellBorder'>-</td>");
                                }
                            }
                            sb.Append(tds.ToString());
                        }
                    }
                    double percent = 0;
                    if (totalmaxmarks > 0)
                    {
                        // The percentage uses the class-wide maximum from the header. For example,
                        // 72 of 96 gives 75.00.
                        percent = (totalmarks / totalmaxmarks) * 100;
                    }
                    sb.Append("<td class='cellBorder'>" + totalmarks + "</td><td class='cellBorder'>" + percent.ToString("#.00") + "</td></tr>");
                    sb.Append("</table>");
                    sb.Append("</td></tr>");
                    sb.Append("<tr><td>&nbsp;</td></tr>");
                    sb.Append("<tr><td><table width='90%' cellspacing='0' cellpadding='2'>");
                    sb.Append("<tr><td><p style='text-indent:150px;line-height:20px;text-align:justify'>");
                    sb.Append("The above attendance is upto " + dt.ToString("MMM, yyyy"));
                    sb.Append(". As per JNTU norms student should maintain 75% attendance in aggregate to appear for university examinations.");
                    sb.Append("You are requested to inform to your ward to improve him/her performance. Kindly acknowledge the receipt of progress report");
                    sb.Append("</p></td></tr>");
                    sb.Append("</table></td></tr>");
                    sb.Append("<tr><td style='height:75px'>&nbsp;</td></tr>");
                    sb.Append("<tr><td align='right' class='reportHeading1'>PRINCIPAL</td></tr>");
                    sb.Append("</table>");
                    sb.Append("</td></tr>");
                    sb.Append("</table><br/>");
                }
                sb.Append("</div>");
                sb.Append("<br/><input type='button' value='Print' class='buttonStyle' onclick='PrintReport()' " + (AllowPrint ? "" : "disabled='disabled'") + "/>&nbsp;<input type='button' value='Cancel' class='buttonStyle' onclick='_onCancelClick()' />");
            }
        }
        else
        {
            sb.Append("<span class='style24'>Sorry, database error / no data ...</span>");
        }
        return sb.ToString();
    }
    /// <summary>
    /// Attendance-only variant of the newer letter. Each whole letter is built in sb1 and kept only
    /// if the student's overall attendance passes the filter.
    /// </summary>
    [Ajax.AjaxMethod()]
    public string ShowAttendanceRemaindersNew(int CourseId, int BranchId, int SemesterId, int Section, string Semester, string Branch, bool AllowPrint, string MonthYear, string RollNo, string searchOperator, int searchPercent)
    {
        StringBuilder sb = new StringBuilder();
        Semester = HttpUtility.HtmlEncode(Semester);
        Branch = HttpUtility.HtmlEncode(Branch);
        MonthYear = "01-" + MonthYear;
        DateTime dt = DateTime.Parse(MonthYear);
        MonthYear = dt.AddMonths(1).ToString("dd-MMM-yyyy");
        objDal = new CAPAdminDAL();
        // A lone "0" requests no exams. Only students, subjects and the three attendance tables
        // are read.
        string ExamIds = "0";
        DataSet ds = null;
        if (RollNo == "")
        {
            ds = objDal.GenerateProgressReport(CourseId, BranchId, SemesterId, Section, ExamIds, MonthYear);
        }
        else
        {
            ds = objDal.GenerateProgressReport(RollNo, ExamIds, MonthYear);
        }
        if (ds != null)
        {
            if (ds.Tables.Count > 0)
            {
                DataTable dtstudents = ds.Tables[0];
                DataTable dtsubjects = ds.Tables[2];
                DataTable dtattendance = ds.Tables[4];
                DataTable dtstudentsubjects = ds.Tables[5];
                DataTable dtstudentattendance = ds.Tables[6];
                StringBuilder sbhead = new StringBuilder();
                sbhead.Append("<tr><td class='cellBorder'>HELD\\ATTEND</td>");
                DataRow[] dsT = dtsubjects.Select("SubjectType='T'");
                DataRow[] dsL = dtsubjects.Select("SubjectType='L'");
                // Class-level held counts for theory subjects, used for students who have no
                // student-level rows.
                double[] heldcount = new double[dsT.Length];
                DataRow[] drsubj = null;
                int indx = 0;
                foreach (DataRow drsub in dsT)
                {
                    sbhead.Append("<td class='cellBorder'>" + HttpUtility.HtmlEncode(drsub["ShortForm"].ToString()) + "</td>");
                }
                foreach (DataRow drsub in dsL)
                {
                    sbhead.Append("<td class='cellBorder'>" + HttpUtility.HtmlEncode(drsub["ShortForm"].ToString()) + "</td>");
                }
                sbhead.Append("<td class='cellBorder'>TOTAL</td></tr>");
                foreach (DataRow drsub in dsT)
                {
                    drsubj = dtattendance.Select("SubjectId=" + drsub["SubjectId"].ToString());
                    if (drsubj.Length > 0)
                    {
                        heldcount[indx] = Convert.ToDouble(drsubj[0]["HeldCount"]);
                    }
                    indx++;
                }
                // One attendance column per theory subject and then per lab subject, in the order
                // of the header.
                int tccol = dsT.Length + dsL.Length;
                sb.Append("<div id='tblReport' style='background-color:white;'>");
                foreach (DataRow dr in dtstudents.Rows)
                {
                    string rollno = dr["RollNo"].ToString();
                    string name = dr["StudentName"].ToString();
                    int studentid = Convert.ToInt32(dr["StudentId"]);
                    // sb1 holds the whole letter so that a student who fails the filter leaves
                    // nothing at all in the output.
                    StringBuilder sb1 = new StringBuilder();
                    sb1.Append("<table width='95%' style='page-break-after:always;border-collapse:collapse;border-color:Black' border='1' >");
                    sb1.Append("<tr><td>");
                    sb1.Append("<table width='100%' cellspacing='0' border='0' cellspacing='2'><tr><td colspan='2'>");
                    sb1.Append("<tr><td>" + General.ReportHead("") + "</td></tr>");
                    sb1.Append("<tr><td align='left'>");
                    sb1.Append("<table width='90%' cellpadding='2' >");
                    sb1.Append("<tr><td style='width:50px'>&nbsp;</td><td><b>To,</b></td></tr>");
                    sb1.Append("<tr><td>&nbsp;</td><td ><b>" + HttpUtility.HtmlEncode(rollno) + "</b></td></tr>");
                    sb1.Append("<tr><td>&nbsp;</td><td>" + HttpUtility.HtmlEncode(dr["StudentName"].ToString()) + "</td></tr>");
                    sb1.Append("<tr><td>&nbsp;</td><td>" + HttpUtility.HtmlEncode(dr["PermanentAddress"].ToString()) + "</td></tr>");
                    sb1.Append("<tr><td colspan='2'>&nbsp;</td></tr>");
                    sb1.Append("<tr><td>&nbsp;</td><td align='left'><p style='text-indent:150px;line-height:20px;text-align:justify'>");
                    sb1.Append("Dear parent/guardian,The attendance report of your ward studying ");
                    sb1.Append(Semester + (Branch != "" ? ", " + Branch : "") + " is as shown below");
                    sb1.Append("</p></td></tr>");
                    sb1.Append("</table>");
                    sb1.Append("</td></tr>");
                    sb1.Append("<tr><td>&nbsp;</td></tr>");
                    sb1.Append("<tr><td class='reportHeading1'>ATTENDANCE</td></tr>");
                    sb1.Append("<tr><td align='center'><table width='90%' cellspacing='0' cellpadding='2'>");
                    sb1.Append(sbhead.ToString());
                    double[] heldcount1 = new double[tccol];
                    double[] attendcount1 = new double[tccol];
                    DataRow[] drsub = dtstudentsubjects.Select("StudentId=" + dr["StudentId"].ToString());
                    // A student with any rows in the student-subject table is measured only
                    // against them. Subjects missing there count 0 held.
                    bool hasstudentsubjects = drsub.Length > 0;
                    double attend = 0;
                    indx = 0;
                    foreach (DataRow drsub1 in dsT)
                    {
                        attend = 0;
                        if (!hasstudentsubjects)
                        {
                            attend = heldcount[indx];
                        }
                        drsub = dtstudentsubjects.Select("StudentId=" + studentid + " And SubjectId=" + drsub1["SubjectId"].ToString());
                        if (drsub.Length > 0)
                        {
                            attend = Convert.ToDouble(drsub[0]["HeldCount"]);
                        }
                        heldcount1[indx] = attend;
                        attend = 0;
                        drsubj = dtstudentattendance.Select("StudentId=" + studentid + " And SubjectId=" + drsub1["SubjectId"].ToString());
                        if (drsubj.Length > 0)
                        {
                            attend = Convert.ToDouble(drsubj[0]["AttendCount"]);
                        }
                        attendcount1[indx] = attend;
                        indx++;
                    }
                    foreach (DataRow drsub1 in dsL)
                    {
                        attend = 0;
                        if (!hasstudentsubjects)
                        {
                            // Lab held counts match the student's batch or batch 0. The first
                            // matching row is used.
                            drsub = dtattendance.Select("SubjectId=" + drsub1["SubjectId"].ToString() + " And (Batch=" + dr["BatchId"] + " or batch=0)");
                        }
                        else
                        {
                            drsub = dtstudentsubjects.Select("StudentId=" + dr["StudentId"].ToString() + " And SubjectId=" + drsub1["SubjectId"].ToString());
                        }
                        if (drsub.Length > 0)
                        {
                            attend = Convert.ToDouble(drsub[0]["HeldCount"]);
                        }
                        heldcount1[indx] = attend;
                        attend = 0;
                        drsubj = dtstudentattendance.Select("StudentId=" + studentid + " And SubjectId=" + drsub1["SubjectId"].ToString());
                        if (drsubj.Length > 0)
                        {
                            attend = Convert.ToDouble(drsubj[0]["AttendCount"]);
                        }
                        attendcount1[indx] = attend;
                        indx++;
                    }

                    double totalheld = 0, totalattend = 0;
                    sb1.Append("<tr><td class='cellBorder'>HELD</td>");
                    for (indx = 0; indx < tccol; indx++)
                    {
                        sb1.Append("<td class='cellBorder'>" + heldcount1[indx] + "</td>");
                        totalheld += heldcount1[indx];
                    }
                    sb1.Append("<td  class='cellBorder'>" + totalheld + "</td>");
                    sb1.Append("</tr>");

                    sb1.Append("<tr><td class='cellBorder'>ATTEND</td>");
                    for (indx = 0; indx < tccol; indx++)
                    {
                        sb1.Append("<td class='cellBorder'>" + attendcount1[indx] + "</td>");
                        totalattend += attendcount1[indx];
                    }
                    sb1.Append("<td class='cellBorder'>" + totalattend + "</td>");
                    sb1.Append("</tr>");

                    sb1.Append("<tr><td class='cellBorder'><b>%</b></td>");
                    double totper = 0;
                    for (indx = 0; indx < tccol; indx++)
                    {
                        totper = 0;
                        if (heldcount1[indx] > 0)
                        {
                            totper = (attendcount1[indx] / heldcount1[indx]) * 100;
                        }
                        sb1.Append("<td class='cellBorder'>" + totper.ToString("#.00") + "</td>");
                    }
                    // totper is reset and then set to the overall percentage, the value the filter
                    // reads.
                    totper = 0;
                    if (totalheld > 0)
                    {
                        totper = (totalattend / totalheld) * 100;
                    }
                    sb1.Append("<td class='cellBorder'>" + totper.ToString("#.00") + "</td>");
                    sb1.Append("</tr>");
                    sb1.Append("</table>");
                    sb1.Append("<tr><td>&nbsp;</td></tr>");
                    sb1.Append("<tr><td><table width='90%' cellspacing='0' cellpadding='2'>");
                    sb1.Append("<tr><td><p style='text-indent:150px;line-height:20px;text-align:justify'>");
                    sb1.Append("The above attendance is upto " + dt.ToString("MMM, yyyy"));
                    sb1.Append(". As per JNTU norms student should maintain 75% attendance in aggregate to appear for university examinations.");
                    sb1.Append("You are requested to inform to your ward to improve him/her performance. Kindly acknowledge the receipt of progress report");
                    sb1.Append("</p></td></tr>");
                    sb1.Append("</table></td></tr>");
                    sb1.Append("<tr><td style='height:75px'>&nbsp;</td></tr>");
                    sb1.Append("<tr><td align='right' class='reportHeading1'>PRINCIPAL</td></tr>");
                    sb1.Append("</table>");
                    sb1.Append("</td></tr>");
                    sb1.Append("</table><br/>");
                    // Only operators "0" to "3" let a letter through. An empty operator matches
                    // none of them, unlike in GenerateProgressReportNew.
                    if (searchOperator == "0" || (searchOperator == "1" && totper == searchPercent) || (searchOperator == "2" && totper >= searchPercent) || (searchOperator == "3" && totper < searchPercent))
                    {
                        sb.Append(sb1.ToString());
                    }
                }
                sb.Append("</div>");
                sb.Append("<br/><input type='button' value='Print' class='buttonStyle' onclick='PrintReport()' " + (AllowPrint ? "" : "disabled='disabled'") + "/>&nbsp;<input type='button' value='Cancel' class='buttonStyle' onclick='_onCancelClick()' />");
            }
        }
        else
        {
            sb.Append("<span class='style24'>Sorry, database error / no data ...</span>");
        }
        return sb.ToString();
    }
    /// <summary>
    /// Marks-only variant of the newer letter, using long-form marks rows. It has no attendance and
    /// no month, and a missing mark leaves a blank cell instead of a dash.
    /// </summary>
    [Ajax.AjaxMethod()]
    public string ShowMarksRemaindersNew(int CourseId, int BranchId, int SemesterId, int Section, string ExamIds, string Semester, string Branch, string ExamNames, bool AllowPrint, string RollNo)
    {
        StringBuilder sb = new StringBuilder();
        Semester = HttpUtility.HtmlEncode(Semester);
        Branch = HttpUtility.HtmlEncode(Branch);
        ExamNames = HttpUtility.HtmlEncode(ExamNames);
        objDal = new CAPAdminDAL();
        DataSet ds = null;
        // A class request sends an empty month string, and a single roll number sends "0".
        if (RollNo == "")
        {
            ds = objDal.GenerateProgressReport(CourseId, BranchId, SemesterId, Section, ExamIds, "");
        }
        else
        {
            ds = objDal.GenerateProgressReport(RollNo, ExamIds, "0");
        }
        if (ds != null)
        {
            if (ds.Tables.Count > 0)
            {
                DataTable dtstudents = ds.Tables[0];
                DataTable dtmarks = ds.Tables[1];
                DataTable dtsubjects = ds.Tables[2];
                DataTable dtexams = ds.Tables[3];
                StringBuilder sbhead = new StringBuilder();
                DataRow[] dsT = dtsubjects.Select("SubjectType='T'");
                DataRow[] dsL = dtsubjects.Select("SubjectType='L'");
                int lent = dsT.Length;
                string sf = "";
                int labmaxmarks = 0, theorymaxmarks = 0;
                int ind = 0;
                StringBuilder sbhead1 = new StringBuilder();
                StringBuilder sbhead2 = new StringBuilder();
                string[] examids = ExamIds.Split(',');
                string[] examnames = ExamNames.Split(',');
                int len = examids.Length - 1;
                DataRow[] dre = new DataRow[len];
                for (int a = 0; a < len; a++)
                {
                    // Maxima come from the first exam-table row per exam, matched on ExamNameId.
                    DataRow[] drval = dtexams.Select("ExamNameId=" + examids[a]);
                    if (drval.Length > 0)
                    {
                        dre[a] = drval[0];
                    }
                }
                int tgh = 100 / len;
                double totalmaxmarks = 0;
                // Headers and the maximum are built only when marks rows exist.
                if (dtmarks.Rows.Count > 0)
                {
                    sbhead1.Append("<table width='95%' cellspacing='0' border='0' cellpadding='2'>");
                    sbhead1.Append("<tr class='reportHeading1' style='background-color:White'><td class='cellBorder'>Sub</td>");
                    sbhead2.Append("<tr class='reportHeading1' style='background-color:White'><td class='cellBorder'>Type of Exam</td>");
                    DataRow[] drstusub = null;
                    foreach (DataRow dr in dsT)
                    {
                        sf = dr["ShortForm"].ToString();
                        drstusub = dtmarks.Select("SubjectId=" + dr["SubjectId"].ToString());
                        sbhead1.Append("<td colspan='" + len + "' class='cellBorder'>" + HttpUtility.HtmlEncode(sf) + "</td>");
                        ind = 0;
                        for (; ind < len; ind++)
                        {
                            sbhead2.Append("<td class='cellBorder'>" + examnames[ind] + "</td>");
                            // Theory subjects add their TheoryMarks for every exam that has an
                            // exam row, with no check on whether marks exist.
                            if (dre[ind] != null)
                            {
                                theorymaxmarks = Convert.ToInt16(dre[ind]["TheoryMarks"]);
                                totalmaxmarks += theorymaxmarks;
                            }
                        }
                    }
                    foreach (DataRow dr in dsL)
                    {
                        sf = dr["ShortForm"].ToString();
                        drstusub = dtmarks.Select("SubjectId=" + dr["SubjectId"].ToString());
                        // Lab subjects get columns and maxima only when some student has marks for
                        // them.
                        if (drstusub.Length > 0)
                        {
                            sbhead1.Append("<td colspan='" + len + "' class='cellBorder'>" + HttpUtility.HtmlEncode(sf) + "</td>");
                            ind = 0;
                            for (; ind < len; ind++)
                            {
                                if (dre[ind] != null)
                                {
                                    labmaxmarks = Convert.ToInt16(dre[ind]["LabMarks"]);
                                    totalmaxmarks += labmaxmarks;
                                }
                                sbhead2.Append("<td class='cellBorder'>" + examnames[ind] + "</td>");
                            }
                        }
                    }
                    sbhead1.Append("<td class='cellBorder'>Total</td><td class='cellBorder'>%</td></tr>");
                    sbhead2.Append("<td class='cellBorder'>" + totalmaxmarks + "</td><td class='cellBorder'>&nbsp;</td></tr>");
                }
                // The report div is fixed at 1000px with horizontal scrolling, so wide marks
                // tables stay inside the page.
                sb.Append("<div id='tblReport' style='background-color:white;width:1000px;overflow-x:scroll'>");
                foreach (DataRow dr in dtstudents.Rows)
                {
                    string rollno = dr["RollNo"].ToString();
                    string name = dr["StudentName"].ToString();
                    int studentid = Convert.ToInt32(dr["StudentId"]);
                    sb.Append("<table width='95%' style='page-break-after:always;border-collapse:collapse;border-color:Black' border='1' >");
                    sb.Append("<tr><td>");
                    sb.Append("<table width='100%' cellspacing='0' border='0' cellspacing='2'><tr><td colspan='2'>");
                    sb.Append("<tr><td>" + General.ReportHead("") + "</td></tr>");
                    sb.Append("<tr><td align='left'>");
                    sb.Append("<table width='90%' cellpadding='2' >");
                    sb.Append("<tr><td style='width:50px'>&nbsp;</td><td><b>To,</b></td></tr>");
                    sb.Append("<tr><td>&nbsp;</td><td ><b>" + HttpUtility.HtmlEncode(rollno) + "</b></td></tr>");
                    sb.Append("<tr><td>&nbsp;</td><td>" + HttpUtility.HtmlEncode(dr["StudentName"].ToString()) + "</td></tr>");
                    sb.Append("<tr><td>&nbsp;</td><td>" + HttpUtility.HtmlEncode(dr["PermanentAddress"].ToString()) + "</td></tr>");
                    sb.Append("<tr><td colspan='2'>&nbsp;</td></tr>");
                    sb.Append("<tr><td>&nbsp;</td><td align='left'><p style='text-indent:150px;line-height:20px;text-align:justify'>");
                    sb.Append("Dear parent/guardian,The progress report of your ward studying ");
                    sb.Append(Semester + (Branch != "" ? ", " + Branch : "") + " is as shown below");
                    sb.Append("</p></td></tr>");
                    sb.Append("</table>");
                    sb.Append("</td></tr>");
                    sb.Append("<tr><td>&nbsp;</td></tr>");
                    double total = 0, totalmarks = 0;
                    sb.Append("<tr><td class='reportHeading1'>MARKS</td></tr>");
                    sb.Append("<tr><td align='center'>");
                    sb.Append(sbhead1.ToString());
                    sb.Append(sbhead2.ToString());
                    sb.Append("<tr><td class='cellBorder'>Marks Secured</td>");
                    DataRow[] drstu = null;
                    StringBuilder sb2 = null;
                    int marks = 0;
                    foreach (DataRow dr1 in dsT)
                    {
                        sf = dr1["ShortForm"].ToString();
                        sb2 = new StringBuilder();
                        for (int a = 0; a < len; a++)
                        {
                            // Each mark is found by roll number, exam and subject.
                            drstu = dtmarks.Select("RollNo='" + rollno + "' And ExamId=" + examids[a] + " And SubjectId=" + dr1["SubjectId"].ToString());
                            if (drstu.Length > 0)
                            {
                                marks = Convert.ToInt16(drstu[0]["Marks"]);
                                // Negative marks print A and are not summed. Missing rows print a
                                // blank cell.
                                if (marks >= 0)
                                {
                                    sb2.Append("<td class='cellBorder'>" + marks + "</td>");
                                    totalmarks += marks;
                                }
                                else
                                {
                                    sb2.Append("<td class='cellBorder'>A</td>");
                                }
                            }
                            else
                            {
                                sb2.Append("<td class='cellBorder'>&nbsp;</td>");
                            }
                        }
                        sb.Append(sb2.ToString());
                    }
                    foreach (DataRow dr1 in dsL)
                    {
                        sf = dr1["ShortForm"].ToString();
                        sb2 = new StringBuilder();
                        // Lab subjects with no marks from anyone are skipped, matching the header
                        // rule above.
                        drstu = dtmarks.Select("SubjectId=" + dr1["SubjectId"].ToString());
                        if (drstu.Length > 0)
                        {
                            for (int a = 0; a < len; a++)
                            {
                                drstu = dtmarks.Select("RollNo='" + rollno + "' And ExamId=" + examids[a] + " And SubjectId=" + dr1["SubjectId"].ToString());
                                if (drstu.Length > 0)
                                {
                                    marks = Convert.ToInt16(drstu[0]["Marks"]);
                                    if (marks >= 0)
                                    {
                                        sb2.Append("<td class='cellBorder'>" + marks + "</td>");
                                        totalmarks += marks;
                                    }
                                    else
                                    {
                                        sb2.Append("<td class='cellBorder'>A</td>");
                                    }
                                }
                                else
                                {
                                    sb2.Append("<td class='cellBorder'>&nbsp;</td>");
                                }
                            }
                            sb.Append(sb2.ToString());
                        }
                    }
                    double percent = 0;
                    if (totalmaxmarks > 0)
                    {
                        // Percentage of the summed marks against the shared maximum. For example,
                        // 50 of 200 prints 25.00.
                        percent = (totalmarks / totalmaxmarks) * 100;
                    }
                    sb.Append("<td class='cellBorder'>" + totalmarks + "</td><td class='cellBorder'>" + percent.ToString("#.00") + "</td></tr>");
                    sb.Append("</table>");
                    sb.Append("</td></tr>");
                    sb.Append("<tr><td style='height:75px'>&nbsp;</td></tr>");
                    sb.Append("<tr><td align='right' class='reportHeading1'>PRINCIPAL</td></tr>");
                    sb.Append("</table></td></tr>");
                    sb.Append("</table><br/>");
                }
                sb.Append("</div>");
                sb.Append("<br/><input type='button' value='Print' class='buttonStyle' onclick='PrintReport()' " + (AllowPrint ? "" : "disabled='disabled'") + "/>&nbsp;<input type='button' value='Cancel' class='buttonStyle' onclick='_onCancelClick()' />");
            }
        }
        else
        {
            sb.Append("<span class='style24'>Sorry, database error / no data ...</span>");
        }
        return sb.ToString();
    }
    /// <summary>
    /// Writes a PDF with one page per student listed in the class attendance table. Each page shows
    /// conducted, attended and percentage attendance per subject, then one marks column per chosen
    /// exam. It returns "success" and records the file in Session["filename"], or it returns the
    /// exception text.
    /// </summary>
    [Ajax.AjaxMethod(Ajax.HttpSessionStateRequirement.Read)]
    public string GenerateProgressReportNew_PDF_Old(int CourseId, int BranchId, int SemesterId, int Section, string ExamIds, string Semester, string Branch, string ExamNames, bool AllowPrint, string MonthYear, string RollNo, string searchOperator, int searchPercent, string coursename)
    {
        string result = string.Empty;
        string PDFfile = string.Empty;
        // The period ends on the last day of the chosen month, capped at now. For example,
        // "Mar-2024" gives 31-Mar-2024 unless that date is still ahead.
        MonthYear = "01-" + MonthYear;
        DateTime dt = DateTime.Parse(MonthYear);
        dt = dt.AddMonths(1).AddDays(-1);
        if (dt > General.ConvertUTCTimeToIndianTime())
        {
            dt = General.ConvertUTCTimeToIndianTime();
        }
        MonthYear = dt.ToString("dd-MMM-yyyy");
        objDal = new CAPAdminDAL();
        // As elsewhere, "0" closes the caller's list, and len leaves it out.
        ExamIds += "0";
        DataSet ds = null;
        if (RollNo == "")
        {
            ds = objDal.GenerateProgressReport(CourseId, BranchId, SemesterId, Section, ExamIds, MonthYear);
        }
        else
        {
            ds = objDal.GenerateProgressReport(RollNo, ExamIds, MonthYear);
        }
        if (ds != null)
        {
            if (ds.Tables.Count > 0)
            {
                DataTable dtstudents = ds.Tables[0];
                DataTable dtmarks = ds.Tables[1];
                DataTable dtsubjects = ds.Tables[2];
                DataTable dtexams = ds.Tables[3];

                General gen = new General();
                // Attendance rows for the whole class come from General.GetClassAttendance up to
                // dt, whatever RollNo says. Rows whose roll number is absent from the student
                // table are skipped, so a single-roll request still yields one page.
                DataTable dtatts = gen.GetClassAttendance(CourseId, BranchId, SemesterId, Section, 0, string.Empty, General.IndianDateFormat(dt), true);
                // A4-sized page in points, with 20.16pt side margins and 14.16pt top and bottom
                // margins.
                Document document = new Document(new Rectangle(594.9f, 841.35f), 20.16f, 20.16f, 14.16f, 14.16f);
                Font f = FontFactory.GetFont("Arial ", 10, Font.NORMAL, BaseColor.BLACK);
                Font f9b = FontFactory.GetFont("Arial", 9, Font.BOLD, BaseColor.BLACK);
                Font fhb = FontFactory.GetFont("Times-Roman", 18, Font.BOLD, BaseColor.BLACK);
                Font fcb = FontFactory.GetFont("Times-Roman", 16, Font.BOLD, BaseColor.BLACK);
                Font fcbu = FontFactory.GetFont("Arial", 16, Font.BOLD | Font.UNDERLINE, BaseColor.BLACK);
                Font fh = FontFactory.GetFont("Times-Roman", 12, Font.BOLD, BaseColor.BLACK);
                Font fch = FontFactory.GetFont("Times-Roman", 16, Font.BOLD | Font.UNDERLINE, BaseColor.BLACK);
                Font fc1 = FontFactory.GetFont("Times-Roman", 11, Font.NORMAL, BaseColor.BLACK);
                Font fc1b = FontFactory.GetFont("Times-Roman", 10, Font.BOLD, BaseColor.BLACK);
                string PdfPath = HttpContext.Current.Server.MapPath("~/TempPhotos/");
                // The file name uses the session id, so a later report from the same session
                // overwrites the earlier file.
                PDFfile = PdfPath + "\\progressreport_" + Session.SessionID + ".pdf";
                System.IO.FileStream pdfStream = new System.IO.FileStream(PDFfile, System.IO.FileMode.Create);
                PdfWriter writer = PdfWriter.GetInstance(document, pdfStream);
                document.Open();
                try
                {
                    string[] examnames = ExamNames.Split(',');
                    string[] examids = ExamIds.Split(',');
                    int len = examids.Length - 1;
                    float[] attgcolwidth;
                    // The widths always sum to 526 whatever len is: 25 + (351 − 50·len) + 3·50 +
                    // len·50. For example, with two exams the subject column is 251.
                    attgcolwidth = new float[5 + len];
                    attgcolwidth[0] = 25f;
                    attgcolwidth[1] = 351 - len * 50;
                    attgcolwidth[2] = 50f;
                    attgcolwidth[3] = 50f;
                    attgcolwidth[4] = 50f;
                    for (int i = 0; i < len; i++)
                    {
                        attgcolwidth[i + 5] = 50f;
                    }
                    DataRow drtemp = null;
                    // Rows with an empty roll number are not printed. They are kept in drtemp and
                    // supply the conducted count to later student cells that carry a single
                    // number.
                    foreach (DataRow dr in dtatts.Rows)
                    {
                        if (dr["rollno"].ToString() != string.Empty)
                        {
                            DataRow[] drts = dtstudents.Select("rollno='" + dr["rollno"].ToString() + "'");
                            if (drts.Length == 0)
                                continue;
                            // Each student starts a new page before the letter table is added.
                            document.NewPage();
                            PdfPTable table = new PdfPTable(new float[] { 263.13f, 263.13f }); table.TotalWidth = 526.6f; table.LockedWidth = true;
                            table.DefaultCell.Border = 0;
                            PdfPCell cell = new PdfPCell(new Phrase("BOOK POST", fh)); cell.Border = 0; cell.Colspan = 2; cell.HorizontalAlignment = 1; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(General.CollegeName, fhb)); cell.Border = 0; cell.Colspan = 2; cell.HorizontalAlignment = 1; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase("1 College Road, Example Town, 500001.", fh)); cell.Border = 0; cell.Colspan = 2; cell.HorizontalAlignment = 1; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fc1)); cell.Border = 0; cell.Colspan = 2; cell.FixedHeight = 14.6f; cell.HorizontalAlignment = 1; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase("PROGRESS REPORT", fh)); cell.Border = 0; cell.Colspan = 2; cell.HorizontalAlignment = 1; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fc1)); cell.Border = 0; cell.Colspan = 2; cell.FixedHeight = 14.6f; cell.HorizontalAlignment = 1; table.AddCell(cell);
                            // The detail table uses three columns: label, colon and value.
                            PdfPTable table1 = new PdfPTable(new float[] { 75f, 8f, 180.13f }); table1.DefaultCell.Border = 0;
                            cell = new PdfPCell(new Phrase("Regd.No", fc1)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(":", fc1)); cell.Border = 0; cell.HorizontalAlignment = 1; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(dr["rollno"].ToString(), fc1b)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            table1.DefaultCell.Border = 0;
                            cell = new PdfPCell(new Phrase("Name", fc1)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(":", fc1)); cell.Border = 0; cell.HorizontalAlignment = 1; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(dr["studentname"].ToString(), fc1b)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            table1.DefaultCell.Border = 0;
                            cell = new PdfPCell(new Phrase("Programme", fc1)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(":", fc1)); cell.Border = 0; cell.HorizontalAlignment = 1; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(coursename, fc1b)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            table1.DefaultCell.Border = 0;
                            cell = new PdfPCell(new Phrase("Branch", fc1)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(":", fc1)); cell.Border = 0; cell.HorizontalAlignment = 1; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(Branch, fc1b)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            table1.DefaultCell.Border = 0;
                            cell = new PdfPCell(new Phrase("Semester", fc1)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(":", fc1)); cell.Border = 0; cell.HorizontalAlignment = 1; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(Semester, fc1b)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            PdfPTable table2 = new PdfPTable(1);
                            table2.DefaultCell.Border = 0;
                            cell = new PdfPCell(new Phrase("To,", fc1)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell);
                            cell = new PdfPCell(new Phrase("Mr. " + drts[0]["fathername"].ToString(), fc1)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell);
                            // Each address part becomes a line only when it is non-empty, so
                            // missing parts leave no blank lines.
                            if (drts[0]["padoorno"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase(drts[0]["padoorno"].ToString(), fc1)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell); }
                            if (drts[0]["pastreet"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase(drts[0]["pastreet"].ToString(), fc1)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell); }
                            if (drts[0]["village"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase(drts[0]["village"].ToString(), fc1)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell); }
                            if (drts[0]["mandal"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase(drts[0]["mandal"].ToString(), fc1)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell); }
                            if (drts[0]["district"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase(drts[0]["district"].ToString(), fc1)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell); }
                            if (drts[0]["papin"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase("PIN CODE:" + drts[0]["papin"].ToString(), fc1)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell); }
                            if (drts[0]["fathermobilenumber"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase("Phone:" + drts[0]["fathermobilenumber"].ToString(), fc1)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell); }
                            // The details go in the left cell and the address table in the right
                            // cell of the two-column table.
                            cell = new PdfPCell(table1); cell.Border = 0; table.AddCell(cell);
                            cell = new PdfPCell(table2); table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fc1)); cell.Colspan = 2; cell.Border = 0; cell.FixedHeight = 14.6f; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase("Dear Mr. " + drts[0]["fathername"].ToString(), fc1)); cell.Border = 0; cell.Colspan = 2; table.AddCell(cell);
                            // joindate is printed with its spaces replaced by hyphens, and the end
                            // date is dt.
                            Chunk chsub1 = new Chunk("         The Details of Attendance from " + drts[0]["joindate"].ToString().Replace(" ", "-") + " to " + dt.ToString("dd-MMM-yyyy") + " and Marks Obtained in the Sessional Examination of your ward are furnished for your intimation. ", fc1);
                            Phrase phsub1 = new Phrase(); phsub1.Add(chsub1);
                            Paragraph pargSub = new Paragraph(); pargSub.Add(phsub1);
                            pargSub.Alignment = Element.ALIGN_JUSTIFIED_ALL;
                            cell = new PdfPCell(pargSub); cell.SetLeading(0.0f, 1.5f); cell.Border = 0; cell.Colspan = 2; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fc1)); cell.Colspan = 2; cell.Border = 0; cell.FixedHeight = 8f; table.AddCell(cell);
                            PdfPTable tableexam = new PdfPTable(5 + len); tableexam.SetWidths(attgcolwidth);
                            cell = new PdfPCell(new Phrase("S.No", fc1b)); cell.Border = PdfPCell.BOX; cell.Rowspan = 2; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            cell = new PdfPCell(new Phrase("Name of the Subject", fc1b)); cell.Border = PdfPCell.BOX; cell.Rowspan = 2; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            cell = new PdfPCell(new Phrase("Attendance", fc1b)); cell.Border = PdfPCell.BOX; cell.Colspan = 3; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            cell = new PdfPCell(new Phrase("Internal Marks", fc1b)); cell.Border = PdfPCell.BOX; cell.Colspan = examnames.Length - 1; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            cell = new PdfPCell(new Phrase("C", fc1b)); cell.Border = PdfPCell.BOX; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            cell = new PdfPCell(new Phrase("A", fc1b)); cell.Border = PdfPCell.BOX; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            cell = new PdfPCell(new Phrase("P", fc1b)); cell.Border = PdfPCell.BOX; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            for (int i = 0; i < len; i++)
                            {
                                cell = new PdfPCell(new Phrase(examnames[i], fc1b)); cell.Border = PdfPCell.BOX; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            }
                            double tct = 0, tcp = 0;
                            int cnt = 1;
                            // tcmp[i,0] sums the secured marks for exam i and tcmp[i,1] sums the
                            // matching maxima. Only subjects with a numeric mark add to the
                            // maximum.
                            double[,] tcmp = new double[len, 2];
                            // Subject columns start at General.attendancecolindex and stop before
                            // the last two columns.
                            for (int cols = General.attendancecolindex; cols < dtatts.Columns.Count - 2; cols++)
                            {
                                // Each attendance column name is a subject short form. A column
                                // with no matching subject still prints a row, with an empty name
                                // and id 0.
                                DataRow[] dsr = dtsubjects.Select("shortform='" + dtatts.Columns[cols].ColumnName + "'");
                                int id = 0;
                                string nm = string.Empty;
                                char sty = 'T';
                                if (dsr.Length > 0)
                                {
                                    id = Convert.ToInt16(dsr[0]["subjectid"]);
                                    nm = dsr[0]["subjectname"].ToString();
                                    sty = Convert.ToChar(dsr[0]["subjecttype"]);
                                }
                                cell = new PdfPCell(new Phrase(cnt.ToString(), f)); cell.Border = PdfPCell.LEFT + PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                                cell = new PdfPCell(new Phrase(nm, f)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 0; tableexam.AddCell(cell);
                                // A cell such as "30\40" splits into attended 30 and conducted 40.
                                // A cell without a backslash takes its conducted count from the
                                // same column of drtemp.
                                string[] tchp = dr[cols].ToString().Split('\\');
                                double tc = tchp.Length > 1 ? Convert.ToDouble(tchp[1]) : Convert.ToDouble(drtemp[cols]);
                                cell = new PdfPCell(new Phrase(tc.ToString(), f)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                                double tp = Convert.ToDouble(tchp[0]);
                                cell = new PdfPCell(new Phrase(tp.ToString(), f)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                                tct += tc;
                                tcp += tp;
                                double per = 0;
                                // A subject with nothing conducted prints ".00" as its percentage.
                                if (tc > 0)
                                    per = (tp / tc) * 100;
                                cell = new PdfPCell(new Phrase(per.ToString("#.00"), f)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                                for (int i = 0; i < len; i++)
                                {
                                    // The maximum comes from the exam row for this subject and
                                    // exam. When there is none, the mark prints without "/max" and
                                    // adds 0 to the maximum.
                                    DataRow[] drsubjs = dtexams.Select("subjectid=" + id + " and examid=" + examids[i]);
                                    {
                                        DataRow[] drmark = dtmarks.Select("rollno='" + dr["rollno"].ToString() + "' and examid=" + examids[i] + " and subjectid=" + id);
                                        string val = "-";
                                        if (drmark.Length > 0)
                                        {
                                            val = drmark[0]["marks"].ToString();
                                            // -1 prints A and -2 prints a dash. Neither is summed.
                                            if (val == "-1") val = "A";
                                            else if (val == "-2") val = "-";
                                            if (val != "A" && val != "-")
                                            {
                                                tcmp[i, 0] += Convert.ToDouble(val);
                                                tcmp[i, 1] += (drsubjs.Length > 0 ? Convert.ToDouble(drsubjs[0]["maxmarks"]) : 0);
                                            }
                                        }
                                        val = val == string.Empty ? "-" : val;
                                        if (val != "-" && val != "A")
                                        {
                                            cell = new PdfPCell(new Phrase(val + "/" + (drsubjs.Length > 0 ? drsubjs[0]["maxmarks"].ToString() : string.Empty), f));
                                        }
                                        else
                                            cell = new PdfPCell(new Phrase(val, f));
                                        cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                                    }
                                }
                                cnt++;
                            }
                            // The totals row adds the conducted and attended counts over all
                            // subjects, and shows each exam's secured/max.
                            cell = new PdfPCell(new Phrase("TOTALS", fc1b)); cell.Colspan = 2; cell.Border = PdfPCell.LEFT + PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            cell = new PdfPCell(new Phrase(tct.ToString(), fc1b)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            cell = new PdfPCell(new Phrase(tcp.ToString(), fc1b)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            double perc = 0;
                            // Overall attendance is tcp over tct. For example, 270 of 360 prints
                            // 75.00.
                            if (tct > 0)
                                perc = (tcp / tct) * 100;
                            cell = new PdfPCell(new Phrase(perc.ToString("#.00"), fc1b)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            for (int i = 0; i < len; i++)
                            {
                                if (tcmp[i, 1] > 0)
                                    cell = new PdfPCell(new Phrase(tcmp[i, 0].ToString() + "/" + tcmp[i, 1].ToString(), fc1b));
                                else
                                    cell = new PdfPCell(new Phrase("-", fc1b));
                                cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            }
                            cell = new PdfPCell(new Phrase("Percentage (%)", fc1b)); cell.Colspan = 2; cell.Border = PdfPCell.LEFT + PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fc1b)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fc1b)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fc1b)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            for (int i = 0; i < len; i++)
                            {
                                // Each exam's percentage is its secured marks over its summed
                                // maxima. For example, 45 of 60 prints 75.00.
                                if (tcmp[i, 1] > 0)
                                    cell = new PdfPCell(new Phrase(string.Format("{0:0.00}", (tcmp[i, 0] / tcmp[i, 1]) * 100), fc1b));
                                else
                                    cell = new PdfPCell(new Phrase("-", fc1b));
                                cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            }
                            cell = new PdfPCell(tableexam); cell.Colspan = 2; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fc1)); cell.Colspan = 2; cell.Border = 0; cell.FixedHeight = 14.6f; table.AddCell(cell);
                            Chunk chsub2 = new Chunk("         As per JNTUK norms, students should maintain 75% of attendance in aggregate to appear for university examinations.", fc1);
                            Phrase phsub2 = new Phrase(); phsub2.Add(chsub2);
                            Paragraph pargsub2 = new Paragraph(); pargsub2.Add(phsub2);
                            pargsub2.Alignment = Element.ALIGN_JUSTIFIED_ALL;
                            cell = new PdfPCell(pargsub2); cell.SetLeading(0.0f, 1.5f); cell.Border = 0; cell.Colspan = 2; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fc1)); cell.Colspan = 2; cell.Border = 0; cell.FixedHeight = 14f; table.AddCell(cell);
                            // Overall attendance below 75% adds one of two images, chosen by the
                            // student's gender column.
                            if (perc < 75)
                            {
                                Image jpeg = null;
                                if (drts[0]["gender"].ToString().ToUpper() == "F")
                                {
                                    jpeg = Image.GetInstance(Server.MapPath("~//images/female_attendance.png"));
                                }
                                else
                                {
                                    jpeg = Image.GetInstance(Server.MapPath("~//images/male_attendance.png"));
                                }
                                cell = new PdfPCell(jpeg); cell.Border = 0; cell.HorizontalAlignment = 0; cell.Colspan = 2; table.AddCell(cell);
                            }
                            cell = new PdfPCell(new Phrase(string.Empty, fc1)); cell.Colspan = 2; cell.Border = 0; cell.FixedHeight = 20f; table.AddCell(cell);
                            PdfPTable table1es = new PdfPTable(new float[] { 14.6f, 8f, 260f });
                            cell = new PdfPCell(new Phrase("C", fc1)); cell.Border = 0; table1es.AddCell(cell);
                            cell = new PdfPCell(new Phrase(":", fc1)); cell.Border = 0; table1es.AddCell(cell);
                            cell = new PdfPCell(new Phrase("No of Classes Conducted", fc1)); cell.Border = 0; table1es.AddCell(cell);
                            cell = new PdfPCell(new Phrase("A", fc1)); cell.Border = 0; table1es.AddCell(cell);
                            cell = new PdfPCell(new Phrase(":", fc1)); cell.Border = 0; table1es.AddCell(cell);
                            cell = new PdfPCell(new Phrase("No of Classes  Attended", fc1)); cell.Border = 0; table1es.AddCell(cell);
                            cell = new PdfPCell(new Phrase("P", fc1)); cell.Border = 0; table1es.AddCell(cell);
                            cell = new PdfPCell(new Phrase(":", fc1)); cell.Border = 0; table1es.AddCell(cell);
                            cell = new PdfPCell(new Phrase("Percentage of Attendance", fc1)); cell.Border = 0; table1es.AddCell(cell);
                            cell = new PdfPCell(table1es); cell.Border = 0; table.AddCell(cell);
                            Image jpg = Image.GetInstance(Server.MapPath("~//images/principal.jpg"));
                            cell = new PdfPCell(jpg); cell.Border = 0; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 7; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fc1)); cell.Border = 0; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase("PRINCIPAL", fc1b)); cell.Border = 0; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 4; table.AddCell(cell);
                            document.Add(table);
                        }
                        else
                        {
                            drtemp = dr;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while drawing becomes the returned text. The document is then
                    // left unclosed, and Session["filename"] keeps its earlier value.
                    result = ex.Message;
                }
                finally
                {
                    if (result == string.Empty)
                    {
                        result = "success";
                        // Closing the document writes out the remaining PDF content. Only after
                        // that is the path published in the session.
                        document.Close();
                        Session["filename"] = PDFfile;
                    }
                    pdfStream.Close(); // iTextSharp.LGPLv2.Core leaves the stream open; a failed report closes it too
                }
            }
        }
        else
        {
            result = "Sorry, error while getting data";
        }
        return result;
    }
    /// <summary>
    /// PDF variant with marks grouped by internal type, a total per group, and a worded verdict in
    /// place of grades. Attendance rows can be filtered by their percent column. A month of "-1" or
    /// "0" means no cut-off date.
    /// </summary>
    [Ajax.AjaxMethod(Ajax.HttpSessionStateRequirement.Read)]
    public string GenerateProgressReportNew_WithoutGrade_PDF(int CourseId, int BranchId, int SemesterId, int Section, string ExamIds, string Semester, string Branch, string ExamNames, bool AllowPrint, string MonthYear, string RollNo, string searchOperator, int searchPercent, string coursename)
    {
        string result = string.Empty;
        string PDFfile = string.Empty;
        string PdfPath = string.Empty;
        string tilldate = string.Empty;
        DateTime dt;
        // "-1" and "0" leave tilldate empty. Any other month sets tilldate to that month's last
        // day, capped at now. In every case MonthYear is emptied, so no month reaches the data
        // layer.
        if (MonthYear != "-1")
        {
            if (MonthYear != "0")
            {
                MonthYear = "01-" + MonthYear;
                dt = DateTime.Parse(MonthYear);
                dt = dt.AddMonths(1);
                dt = dt.AddDays(-1);
                if (dt > General.ConvertUTCTimeToIndianTime())
                {
                    dt = General.ConvertUTCTimeToIndianTime();
                }
                MonthYear = string.Empty;
                tilldate = General.IndianDateFormat(dt);
            }
            else
            {
                MonthYear = string.Empty;
            }
        }
        else
        {
            MonthYear = string.Empty;
        }
        objDal = new CAPAdminDAL();
        // As in the other reports, "0" closes the id list.
        ExamIds += "0";
        DataSet ds = null;
        if (RollNo == "")
        {
            ds = objDal.GenerateProgressReport(CourseId, BranchId, SemesterId, Section, ExamIds, MonthYear);
        }
        else
        {
            ds = objDal.GenerateProgressReport(RollNo, ExamIds, MonthYear);
        }
        if (ds != null)
        {
            if (ds.Tables.Count > 0)
            {
                DataTable dtstudents = ds.Tables[0];
                DataTable dtmarks = ds.Tables[1];
                DataTable dtsubjects = ds.Tables[2];
                DataTable dtexams = ds.Tables[3];
                DataTable dtattendance = ds.Tables[4];
                DataTable dtstusubjects = ds.Tables[5];
                DataView dV = dtmarks.DefaultView;
                // Distinct internalid and internaltype pairs from the marks rows form the groups.
                // Distinct internalid, examid and examname rows list the exams within each group.
                // For example, marks for two exams of internal 1 and one of internal 2 give two
                // groups and three exam rows.
                DataTable dt1 = dV.ToTable(true, "internalid", "internaltype");

                DataTable dtexamlist = dV.ToTable(true, "internalid", "examid", "examname");
                dV = dtexamlist.DefaultView;
                DataTable dtexamnames = dV.ToTable(true, "examname");

                General gen = new General();
                DataTable dtatts = gen.GetClassAttendance(CourseId, BranchId, SemesterId, Section, 0, string.Empty, tilldate, true);
                DataRow[] drs = null;
                DataRow drtemp = null;
                // Rewrites every single-number student cell into "value\conducted", using the last
                // blank-roll row seen before it, so later splits yield two parts.
                foreach (DataRow dr in dtatts.Rows)
                {
                    if (dr["rollno"].ToString() == string.Empty)
                    {
                        drtemp = dr;
                    }
                    else
                    {
                        for (int i = General.attendancecolindex; i < dtatts.Columns.Count - 2; i++)
                        {
                            string[] parts = dr[i].ToString().Split('\\');
                            if (parts.Length == 1)
                                dr[i] = dr[i].ToString() + "\\" + drtemp[i].ToString();
                        }
                    }
                }
                dtatts.AcceptChanges();
                // "1" keeps rows whose percent equals searchPercent, "2" keeps those at or above
                // it, and "3" keeps those below it. "0" keeps every row, blank-roll rows included.
                // Each result is sorted by roll number.
                if (searchOperator != "0")
                {
                    if (searchOperator == "1")
                    {
                        drs = dtatts.Select("percent=" + searchPercent, "rollno");
                    }
                    else if (searchOperator == "2")
                    {
                        drs = dtatts.Select("percent>=" + searchPercent, "rollno");
                    }
                    else if (searchOperator == "3")
                    {
                        drs = dtatts.Select("percent<" + searchPercent, "rollno");
                    }
                }
                else
                {
                    drs = dtatts.Select(string.Empty, "rollno");
                }
                // With no rows left, no file is created and "No attendance data" is returned.
                if (drs.Length > 0)
                {
                    Document document = new Document(new Rectangle(594.9f, 841.35f), 14.16f, 14.16f, 7.16f, 10.16f);
                    Font f = FontFactory.GetFont("Arial ", 10, Font.NORMAL, BaseColor.BLACK);
                    Font f9b = FontFactory.GetFont("Arial", 9, Font.BOLD, BaseColor.BLACK);
                    Font fhb = FontFactory.GetFont("Times-Roman", 18, Font.BOLD, BaseColor.BLACK);
                    Font fcb = FontFactory.GetFont("Times-Roman", 16, Font.BOLD, BaseColor.BLACK);
                    Font fcbu = FontFactory.GetFont("Arial", 16, Font.BOLD | Font.UNDERLINE, BaseColor.BLACK);
                    Font fc = FontFactory.GetFont("Times-Roman", 16, Font.BOLD, BaseColor.BLACK);
                    Font fch = FontFactory.GetFont("Times-Roman", 16, Font.BOLD | Font.UNDERLINE, BaseColor.BLACK);
                    Font fh = FontFactory.GetFont("Times-Roman", 11, Font.NORMAL, BaseColor.BLACK);
                    Font fc1 = FontFactory.GetFont("Times-Roman", 12, Font.BOLD, BaseColor.BLACK);
                    Font fc1b = FontFactory.GetFont("Times-Roman", 11, Font.BOLD, BaseColor.BLACK);
                    Font fc1bg = FontFactory.GetFont("Times-Roman", 10, Font.NORMAL, BaseColor.BLACK);

                    PdfPath = HttpContext.Current.Server.MapPath("~/TempPhotos/");
                    // The file is named from the session id and overwritten by each new report in
                    // the same session.
                    PDFfile = PdfPath + "\\progressreport_" + Session.SessionID + ".pdf";
                    System.IO.FileStream pdfStream = new System.IO.FileStream(PDFfile, System.IO.FileMode.Create);
                    PdfWriter writer = PdfWriter.GetInstance(document, pdfStream);
                    document.Open();
                    try
                    {
                        string[] examnames = ExamNames.Split(',');
                        string[] examids = ExamIds.Split(',');
                        int len = examids.Length - 1;
                        DataRow drtemp1 = null;
                        // When blank-roll rows pass the filter, the roll-number sort puts them
                        // first, so drtemp1 is set before the student rows.
                        foreach (DataRow dr in drs)
                        {
                            if (dr["rollno"].ToString() != string.Empty)
                            {
                                DataRow[] drts = dtstudents.Select("rollno='" + dr["rollno"].ToString() + "'");
                                int studid = 0;
                                if (drts.Length > 0)
                                {
                                    studid = Convert.ToInt32(drts[0]["studentid"]);
                                }
                                // A roll number missing from the student table gives studid 0 and
                                // produces no page.
                                if (studid > 0)
                                {
                                    document.NewPage();
                                    PdfPTable table = new PdfPTable(new float[] { 263.13f, 263.13f });
                                    table.TotalWidth = 526.6f; table.LockedWidth = true;
                                    table.DefaultCell.Border = 0;
                                    PdfPCell cell = null;
                                    // The header image is scaled to 451 by 75.75 points and spans
                                    // both columns.
                                    Image imga = Image.GetInstance(Server.MapPath("~//images/reporthead.png"));
                                    imga.ScaleAbsolute(451f, 75.75f);
                                    cell = new PdfPCell(imga); cell.Border = 0; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; cell.Colspan = 2; table.AddCell(cell);
                                    cell = new PdfPCell(new Phrase("PROGRESS REPORT", fc)); cell.Border = 0; cell.Colspan = 2; cell.HorizontalAlignment = 1; table.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(string.Empty, fh)); cell.Border = 0; cell.Colspan = 2; cell.FixedHeight = 7.5f; cell.HorizontalAlignment = 1; table.AddCell(cell);
                                    PdfPTable table1 = new PdfPTable(new float[] { 75f, 8f, 180.13f });
                                    table1.DefaultCell.Border = 0;
                                    cell = new PdfPCell(new Phrase("Regd.No", fh)); cell.Border = 0; cell.HorizontalAlignment = 0; cell.FixedHeight = 20f; table1.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(":", fh)); cell.Border = 0; cell.HorizontalAlignment = 1; cell.FixedHeight = 20f; table1.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(dr["rollno"].ToString(), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; cell.FixedHeight = 20f; table1.AddCell(cell);
                                    table1.DefaultCell.Border = 0;
                                    cell = new PdfPCell(new Phrase("Name", fh)); cell.Border = 0; cell.HorizontalAlignment = 0; cell.FixedHeight = 20f; table1.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(":", fh)); cell.Border = 0; cell.HorizontalAlignment = 1; cell.FixedHeight = 20f; table1.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(General.ToProperCase(dr["studentname"].ToString().ToLower()), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; cell.FixedHeight = 20f; table1.AddCell(cell);
                                    table1.DefaultCell.Border = 0;
                                    cell = new PdfPCell(new Phrase("Programme", fh)); cell.Border = 0; cell.HorizontalAlignment = 0; cell.FixedHeight = 20f; table1.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(":", fh)); cell.Border = 0; cell.HorizontalAlignment = 1; cell.FixedHeight = 20f; table1.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(coursename, fh)); cell.Border = 0; cell.HorizontalAlignment = 0; cell.FixedHeight = 20f; table1.AddCell(cell);
                                    table1.DefaultCell.Border = 0;
                                    cell = new PdfPCell(new Phrase("Branch", fh)); cell.Border = 0; cell.HorizontalAlignment = 0; cell.FixedHeight = 20f; table1.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(":", fh)); cell.Border = 0; cell.HorizontalAlignment = 1; cell.FixedHeight = 20f; table1.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(General.ToProperCase(Branch.ToLower()), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; cell.FixedHeight = 20f; table1.AddCell(cell);
                                    table1.DefaultCell.Border = 0;
                                    cell = new PdfPCell(new Phrase("Semester", fh)); cell.Border = 0; cell.HorizontalAlignment = 0; cell.FixedHeight = 20f; table1.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(":", fh)); cell.Border = 0; cell.HorizontalAlignment = 1; cell.FixedHeight = 20f; table1.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(Semester, fh)); cell.Border = 0; cell.HorizontalAlignment = 0; cell.FixedHeight = 20f; table1.AddCell(cell);
                                    PdfPTable table2 = new PdfPTable(1);
                                    table2.DefaultCell.Border = 0;
                                    table2.DefaultCell.Padding = 0;
                                    cell = new PdfPCell(new Phrase("To,", fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell);
                                    cell = new PdfPCell(new Phrase("Mr. " + General.ToProperCase(drts[0]["fathername"].ToString().ToLower()), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; cell.FixedHeight = 15f; table2.AddCell(cell);
                                    // Door number and street share one line, joined with a comma,
                                    // when either one is present.
                                    if (drts[0]["padoorno"].ToString() != string.Empty || drts[0]["pastreet"].ToString() != string.Empty)
                                    {
                                        cell = new PdfPCell(new Phrase(General.ToProperCase(drts[0]["padoorno"].ToString().ToLower() + ", " + General.ToProperCase(drts[0]["pastreet"].ToString().ToLower())), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; cell.FixedHeight = 15f; table2.AddCell(cell);
                                    }
                                    if (drts[0]["village"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase(General.ToProperCase(drts[0]["village"].ToString().ToLower()), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; cell.FixedHeight = 15f; table2.AddCell(cell); }
                                    if (drts[0]["mandal"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase(General.ToProperCase(drts[0]["mandal"].ToString().ToLower()), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; cell.FixedHeight = 15f; table2.AddCell(cell); }
                                    if (drts[0]["district"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase(General.ToProperCase(drts[0]["district"].ToString().ToLower()), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; cell.FixedHeight = 15f; table2.AddCell(cell); }
                                    // State and PIN share a line, and that line is written only
                                    // when the state is present.
                                    if (drts[0]["statename"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase(General.ToProperCase(drts[0]["statename"].ToString().ToLower() + "- " + drts[0]["papin"].ToString()), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; cell.FixedHeight = 15f; table2.AddCell(cell); }
                                    if (drts[0]["fathermobilenumber"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase("Phone:" + drts[0]["fathermobilenumber"].ToString(), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell); }
                                    // Here the address goes on the left and the student details on
                                    // the right.
                                    cell = new PdfPCell(table2); cell.Border = 0; table.AddCell(cell);
                                    cell = new PdfPCell(table1); cell.Border = 0; table.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(string.Empty, fh)); cell.Colspan = 2; cell.Border = 0; cell.FixedHeight = 14.6f; table.AddCell(cell);
                                    cell = new PdfPCell(new Phrase("Dear Mr. " + drts[0]["fathername"].ToString(), fh)); cell.Border = 0; cell.Colspan = 2; table.AddCell(cell);
                                    Chunk chsub1 = new Chunk("         The Details of Attendance till " + tilldate + " and Marks Obtained in the Sessional Examination of your ward are furnished for your intimation. ", fh);
                                    Phrase phsub1 = new Phrase(); phsub1.Add(chsub1);
                                    Paragraph pargSub = new Paragraph(); pargSub.Add(phsub1);
                                    pargSub.Alignment = Element.ALIGN_JUSTIFIED_ALL;
                                    cell = new PdfPCell(pargSub); cell.SetLeading(0.0f, 1.5f); cell.Border = 0; cell.Colspan = 2; table.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(string.Empty, fh)); cell.Colspan = 2; cell.FixedHeight = 8f; cell.Border = 0; table.AddCell(cell);
                                    // The count starts at 4 for S.No, the name and the two
                                    // attendance columns, then adds each group's exams plus its
                                    // total. For example, groups of 2 and 1 exams give 4 + 3 + 2 =
                                    // 9.
                                    int totalexams = 4;
                                    foreach (DataRow dr1 in dt1.Rows)
                                    {
                                        totalexams += dtexamlist.Select("internalid=" + dr1["internalid"].ToString()).Length + 1;
                                    }
                                    float[] attgcolwidth;
                                    attgcolwidth = new float[totalexams];
                                    attgcolwidth[0] = 35f;
                                    attgcolwidth[1] = 125f;
                                    // The division is on integers. With 9 columns, 366 / 7 gives
                                    // 52, and the remainder is dropped.
                                    double colwidth = 366 / (totalexams - 2);
                                    for (int i = 2; i < totalexams; i++)
                                    {
                                        attgcolwidth[i] = float.Parse(colwidth.ToString());
                                    }
                                    PdfPTable tableexam = new PdfPTable(totalexams); tableexam.SetWidths(attgcolwidth);
                                    cell = new PdfPCell(new Phrase("S.No", fc1)); cell.Border = PdfPCell.BOX; cell.Rowspan = 2; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                    cell = new PdfPCell(new Phrase("Course Name", fc1)); cell.Border = PdfPCell.BOX; cell.Rowspan = 2; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                    cell = new PdfPCell(new Phrase("Attendance", fc1)); cell.Border = PdfPCell.BOX; cell.Colspan = 2; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                    foreach (DataRow dr1 in dt1.Rows)
                                    {
                                        cell = new PdfPCell(new Phrase(dr1["internaltype"].ToString() + " Marks", fc1)); cell.Border = PdfPCell.BOX; cell.Colspan = dtexamlist.Select("internalid=" + dr1["internalid"].ToString()).Length + 1; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                    }
                                    cell = new PdfPCell(new Phrase("C", fc1)); cell.Border = PdfPCell.BOX; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                    cell = new PdfPCell(new Phrase("A", fc1)); cell.Border = PdfPCell.BOX; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                    foreach (DataRow dr1 in dt1.Rows)
                                    {
                                        DataRow[] exrs = dtexamlist.Select("internalid=" + dr1["internalid"].ToString());
                                        foreach (DataRow dr2 in exrs)
                                        {
                                            // The maximum shown under an exam name comes from its
                                            // first theory exam row. It is left off when missing
                                            // or 0.
                                            DataRow[] exam = dtexams.Select("examid=" + dr2["examid"].ToString() + " and subjecttype='T'");
                                            string exName = dr2["examname"].ToString();
                                            if (exam.Length > 0 && exam[0]["maxmarks"] != DBNull.Value && Convert.ToInt16(exam[0]["maxmarks"]) > 0)
                                            {
                                                exName = exName + "\r\n(" + exam[0]["maxmarks"].ToString() + ")";
                                            }
                                            cell = new PdfPCell(new Phrase(exName, fc1b)); cell.Border = PdfPCell.BOX; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                        }
                                        cell = new PdfPCell(new Phrase("Total", fc1b)); cell.Border = PdfPCell.BOX; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                    }
                                    double tct = 0, tcp = 0;
                                    int cnt = 1;
                                    // tcmp and maxint are indexed in the group order of dt1.
                                    // actualmax sums the maxima over all groups for this student's
                                    // page.
                                    double[] tcmp = new double[dt1.Rows.Count];
                                    int[] maxint = new int[dt1.Rows.Count];
                                    double actualmax = 0;
                                    DataRow[] drsubjs = null;
                                    for (int cols = General.attendancecolindex; cols < dtatts.Columns.Count - 2; cols++)
                                    {
                                        bool isfill = false;
                                        DataRow[] dsr = dtsubjects.Select("shortform='" + dtatts.Columns[cols].ColumnName + "'");
                                        int id = 0;
                                        string nm = string.Empty;
                                        char sty = 'T';
                                        if (dsr.Length > 0)
                                        {
                                            id = Convert.ToInt16(dsr[0]["subjectid"]);
                                            nm = dsr[0]["subjectname"].ToString();
                                            sty = Convert.ToChar(dsr[0]["subjecttype"]);
                                        }
                                        bool fill = true;
                                        // Subjects of type Z print only for students who have a
                                        // row with that electiveid in the student-subject table.
                                        // Skipped subjects do not advance the serial number.
                                        if (sty == 'Z')
                                        {
                                            drsubjs = dtstusubjects.Select("studentid=" + studid + " and electiveid=" + id);
                                            if (drsubjs.Length == 0)
                                            {
                                                fill = false;
                                            }
                                        }
                                        if (fill)
                                        {
                                            cell = new PdfPCell(new Phrase(cnt.ToString(), f)); cell.Border = PdfPCell.LEFT + PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                            cell = new PdfPCell(new Phrase(nm, f)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 0; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                            string[] tchp = dr[cols].ToString().Split('\\');
                                            double tc = tchp.Length > 1 ? Convert.ToDouble(tchp[1]) : Convert.ToDouble(drtemp1[cols]);
                                            cell = new PdfPCell(new Phrase(tc.ToString(), f)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                            double tp = 0;
                                            // Attended is the first part of the cell. A
                                            // single-part cell uses its whole value unless it is
                                            // "-", which counts 0.
                                            if (tchp.Length > 1)
                                                tp = Convert.ToDouble(tchp[0]);
                                            else if (dr[cols].ToString() != "-")
                                                tp = Convert.ToDouble(dr[cols]);
                                            cell = new PdfPCell(new Phrase(tp.ToString(), f)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                            tct += tc;
                                            tcp += tp;
                                            // drstumarks holds this student's marks rows for the
                                            // subject. Whether it is empty decides whether group
                                            // marks and totals are shown.
                                            DataRow[] drstumarks = dtmarks.Select("subjectid=" + id + " and rollno='" + dr["rollno"].ToString() + "'");
                                            cnt++;

                                            #region marks section
                                            int examcnt = 0;
                                            foreach (DataRow dr1 in dt1.Rows)
                                            {
                                                DataRow[] exrs = dtexamlist.Select("internalid=" + dr1["internalid"].ToString());
                                                double securedmarks = 0;
                                                foreach (DataRow dr2 in exrs)
                                                {
                                                    DataRow[] exam = dtexams.Select("subjectid=" + id + " and examid=" + dr2["examid"].ToString());
                                                    DataRow[] exammarks = dtmarks.Select("examid=" + dr2["examid"].ToString() + " and subjectid=" + id);
                                                    // An exam's maximum counts toward this page's totals
                                                    // whenever anyone has marks for that subject and
                                                    // exam, even if this student has none.
                                                    if (exammarks.Length > 0)
                                                    {
                                                        if (exam.Length > 0 && exam[0]["maxmarks"] != DBNull.Value)
                                                        {
                                                            actualmax += Convert.ToInt32(exam[0]["maxmarks"]);
                                                            maxint[examcnt] += Convert.ToInt32(exam[0]["maxmarks"]);
                                                        }
                                                        DataRow[] drmark = dtmarks.Select("rollno='" + dr["rollno"].ToString() + "' and examid=" + dr2["examid"].ToString() + " and subjectid=" + id);
                                                        string mrk = "-";
                                                        // A student with no row for an exam that others sat
                                                        // prints A. -1 also prints A, -2 prints a dash, and
                                                        // only numeric marks are summed.
                                                        if (drmark.Length > 0)
                                                        {
                                                            mrk = drmark[0]["marks"].ToString();
                                                            if (mrk == "-1")
                                                                mrk = "A";
                                                            else if (mrk == "-2")
                                                                mrk = "-";
                                                        }
                                                        else
                                                            mrk = "A";
                                                        mrk = mrk == string.Empty ? "-" : mrk;
                                                        if (mrk != "-" && mrk != "A")
                                                        {
                                                            securedmarks += Convert.ToDouble(mrk);
                                                        }
                                                        // A group of several exams shows marks only when the
                                                        // student has marks rows in the subject. A
                                                        // single-exam group always shows its mark.
                                                        if (exrs.Length == 1 || drstumarks.Length > 0)
                                                        {
                                                            cell = new PdfPCell(new Phrase(mrk, f));
                                                        }
                                                        else
                                                        {
                                                            cell = new PdfPCell(new Phrase("-", f));
                                                        }
                                                        cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                                    }
                                                    else
                                                    {
                                                        cell = new PdfPCell(new Phrase("-", f));
                                                        cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                                    }
                                                }
                                                // The group total is printed, and the subject
                                                // counted as filled, only when the student has marks
                                                // rows for it.
                                                if (drstumarks.Length > 0)
                                                {
                                                    cell = new PdfPCell(new Phrase(securedmarks.ToString(), f)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; isfill = true;
                                                }
                                                else
                                                {
                                                    cell = new PdfPCell(new Phrase("-", f)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM;
                                                }
                                                cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                                // tcmp[examcnt] collects this group's secured marks
                                                // across all printed subjects.
                                                tcmp[examcnt] += securedmarks;
                                                examcnt++;
                                            }
                                            #endregion marks section
                                        }
                                    }
                                    #region totaltable
                                    cell = new PdfPCell(new Phrase("TOTAL", fc1bg)); cell.Colspan = 2; cell.Border = PdfPCell.LEFT + PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(tct.ToString(), fc1bg)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(tcp.ToString(), fc1bg)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);

                                    int ids = 0;
                                    double totmarks = 0;
                                    foreach (DataRow dr1 in dt1.Rows)
                                    {
                                        DataRow[] exrs = dtexamlist.Select("internalid=" + dr1["internalid"].ToString());
                                        cell = new PdfPCell(new Phrase("TOTAL", fc1bg)); cell.Colspan = exrs.Length; cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                        // Each group total is printed as secured over that group's
                                        // summed maxima. For example, 120/150.
                                        cell = new PdfPCell(new Phrase(tcmp[ids].ToString() + "/" + maxint[ids].ToString(), fc1bg)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tableexam.AddCell(cell);
                                        totmarks += tcmp[ids];
                                        ids++;
                                    }
                                    // Both percentages are rounded to whole numbers. marksper
                                    // stays −1 when no maximum was counted, and that hides the
                                    // performance sentence.
                                    double actper = 0;
                                    double marksper = -1;
                                    if (tct > 0)
                                        actper = Math.Round((tcp / tct) * 100);
                                    if (actualmax > 0)
                                        marksper = Math.Round((totmarks / actualmax) * 100);
                                    cell = new PdfPCell(tableexam); cell.Colspan = 2; cell.Border = 0; table.AddCell(cell);
                                    char gender = '-';
                                    string name1 = string.Empty;
                                    DataRow[] drexs = dtstudents.Select("rollno='" + dr["rollno"].ToString() + "'");
                                    if (drexs.Length > 0)
                                    {
                                        gender = Convert.ToChar(drexs[0]["gender"]);
                                        name1 = drexs[0]["telugudata"].ToString();
                                    }
                                    // Below 75 reads Poor, otherwise Satisfactory. For example, 45
                                    // of 60 classes rounds to 75 and reads Satisfactory.
                                    Chunk chsub = new Chunk("Your ward attendance is " + (actper < 75 ? "Poor" : "Satisfactory") + " with " + actper + "%", fh);
                                    Phrase phsub = new Phrase(); phsub.Add(chsub);
                                    string strresp = string.Empty;
                                    // The performance verdict is added only when there is a single
                                    // internal group: under 60 Poor, 60 to 69 Good, 70 to 79 Very
                                    // Good, 80 and up Excellent.
                                    if (dt1.Rows.Count == 1)
                                    {
                                        if (marksper >= 0)
                                        {
                                            if (marksper < 60)
                                            {
                                                strresp = "Poor";
                                            }
                                            else if (marksper >= 60 && marksper < 70)
                                            {
                                                strresp = "Good";
                                            }
                                            else if (marksper >= 70 && marksper < 80)
                                            {
                                                strresp = "Very Good";
                                            }
                                            else if (marksper >= 80)
                                            {
                                                strresp = "Excellent";
                                            }
                                            Chunk chsub2 = new Chunk(" and " + (gender.ToString().ToUpper() == "F" ? "her" : "his") + " performance is " + strresp + " with " + marksper + "%.", fh);
                                            phsub.Add(chsub2);
                                        }
                                    }
                                    Paragraph pargsub = new Paragraph(); pargsub.Add(phsub);
                                    pargsub.Alignment = Element.ALIGN_JUSTIFIED_ALL;
                                    // The fixed height of 25 points keeps the verdict paragraph to
                                    // one band.
                                    cell = new PdfPCell(pargsub); cell.SetLeading(0.0f, 1.5f); cell.Border = 0; cell.Colspan = 2; cell.FixedHeight = 25f; table.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(string.Empty, fh)); cell.Colspan = 2; cell.FixedHeight = 10.5f; cell.Border = 0; table.AddCell(cell);
                                    PdfPTable table1es = new PdfPTable(2);
                                    table1es.SetWidths(new float[] { 50f, 100f });
                                    table1es.DefaultCell.Border = 0;
                                    table1es.DefaultCell.HorizontalAlignment = 0;
                                    cell = new PdfPCell(new Phrase("C", fh)); cell.HorizontalAlignment = 0; table1es.AddCell(cell);
                                    cell = new PdfPCell(new Phrase("Conducted Classes", fh)); cell.HorizontalAlignment = 0; table1es.AddCell(cell);
                                    cell = new PdfPCell(new Phrase("A", fh)); cell.HorizontalAlignment = 0; table1es.AddCell(cell);
                                    cell = new PdfPCell(new Phrase("Attended Classes", fh)); cell.HorizontalAlignment = 0; table1es.AddCell(cell);
                                    PdfPTable table1e = new PdfPTable(2);
                                    table1e.SetWidths(new float[] { 175f, 85f });
                                    cell = new PdfPCell(table1es); cell.Border = 0; table1e.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(string.Empty, fh)); cell.Border = 0; table1e.AddCell(cell);
                                    cell = new PdfPCell(table1e); cell.Border = 0; cell.HorizontalAlignment = 0; table.AddCell(cell);
                                    cell = new PdfPCell(new Phrase("PRINCIPAL", fc)); cell.Border = 0; cell.HorizontalAlignment = 2; cell.VerticalAlignment = 7; cell.Colspan = 2; table.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(string.Empty, fh)); cell.Border = 0; cell.Colspan = 2; cell.FixedHeight = 25f; table.AddCell(cell);
                                    chsub1 = new Chunk("         NOTE:As per JNTUK norms, students should maintain 75% of attendance in aggregate to appear for semester end examinations.", fh);
                                    phsub1 = new Phrase(); phsub1.Add(chsub1);
                                    pargSub = new Paragraph(); pargSub.Add(phsub1);
                                    pargSub.Alignment = Element.ALIGN_JUSTIFIED_ALL;
                                    cell = new PdfPCell(pargSub); cell.SetLeading(0.0f, 1.5f); cell.Border = 0; cell.Colspan = 2; table.AddCell(cell);
                                    #endregion totaltable
                                    document.Add(table);
                                }
                            }
                            else
                            {
                                drtemp1 = dr;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        result = ex.Message;
                    }
                    finally
                    {
                        if (result == string.Empty)
                        {
                            result = "success";
                            document.Close();
                            Session["filename"] = PDFfile;
                        }
                        pdfStream.Close(); // iTextSharp.LGPLv2.Core leaves the stream open; a failed report closes it too
                    }
                }
                else
                {
                    // No matching attendance rows means no document was opened.
                    result = "No attendance data";
                }
            }
            else
            {
                result = "Sorry, error while getting data";
            }
        }
        else
        {
            result = "Sorry, error while getting data";
        }
        return result;
    }
    /// <summary>
    /// Graded PDF report. Per subject it shows attendance, marks per exam within each internal
    /// group, the group totals, a combined total when there are several groups, and a grade taken
    /// from percentage bands. Each page ends with a grade legend and a legend of exam-name codes.
    /// </summary>
    [Ajax.AjaxMethod(Ajax.HttpSessionStateRequirement.Read)]
    public string GenerateProgressReportNew_PDF(int CourseId, int BranchId, int SemesterId, int Section, string ExamIds, string Semester, string Branch, string ExamNames, bool AllowPrint, string MonthYear, string RollNo, string searchOperator, int searchPercent, string coursename)
    {
        string result = string.Empty;
        string PDFfile = string.Empty;
        // The period ends on the chosen month's last day, capped at now, and the data layer
        // receives that date.
        MonthYear = "01-" + MonthYear;
        DateTime dt = DateTime.Parse(MonthYear);
        dt = dt.AddMonths(1);
        dt = dt.AddDays(-1);
        if (dt > General.ConvertUTCTimeToIndianTime())
        {
            dt = General.ConvertUTCTimeToIndianTime();
        }
        MonthYear = dt.ToString("dd-MMM-yyyy");
        objDal = new CAPAdminDAL();
        ExamIds += "0";
        DataSet ds = null;
        if (RollNo == "")
        {
            ds = objDal.GenerateProgressReport(CourseId, BranchId, SemesterId, Section, ExamIds, MonthYear);
        }
        else
        {
            ds = objDal.GenerateProgressReport(RollNo, ExamIds, MonthYear);
        }
        if (ds != null)
        {
            if (ds.Tables.Count > 0)
            {
                DataTable dtstudents = ds.Tables[0];
                DataTable dtmarks = ds.Tables[1];
                DataTable dtsubjects = ds.Tables[2];
                DataTable dtexams = ds.Tables[3];
                DataTable dtattendance = ds.Tables[4];
                // Groups and their exams are derived from the distinct values in the marks rows,
                // as in the ungraded variant.
                DataView dV = dtmarks.DefaultView;
                DataTable dt1 = dV.ToTable(true, "internalid", "internaltype");

                DataTable dtexamlist = dV.ToTable(true, "internalid", "examid", "examname");
                dV = dtexamlist.DefaultView;
                DataTable dtexamnames = dV.ToTable(true, "examname");

                General gen = new General();
                DataTable dtatts = gen.GetClassAttendance(CourseId, BranchId, SemesterId, Section, 0, string.Empty, General.IndianDateFormat(dt), false);
                Document document = new Document(new Rectangle(594.9f, 841.35f), 20.16f, 20.16f, 14.16f, 14.16f);
                Font f = FontFactory.GetFont("Arial ", 10, Font.NORMAL, BaseColor.BLACK);
                Font f9b = FontFactory.GetFont("Arial", 9, Font.BOLD, BaseColor.BLACK);
                Font fhb = FontFactory.GetFont("Times-Roman", 18, Font.BOLD, BaseColor.BLACK);
                Font fcb = FontFactory.GetFont("Times-Roman", 16, Font.BOLD, BaseColor.BLACK);
                Font fcbu = FontFactory.GetFont("Arial", 16, Font.BOLD | Font.UNDERLINE, BaseColor.BLACK);
                Font fc1 = FontFactory.GetFont("Times-Roman", 12, Font.BOLD, BaseColor.BLACK);
                Font fch = FontFactory.GetFont("Times-Roman", 16, Font.BOLD | Font.UNDERLINE, BaseColor.BLACK);
                Font fh = FontFactory.GetFont("Times-Roman", 11, Font.NORMAL, BaseColor.BLACK);
                Font fc1b = FontFactory.GetFont("Times-Roman", 10, Font.BOLD, BaseColor.BLACK);
                string PdfPath = HttpContext.Current.Server.MapPath("~/TempPhotos/");
                PDFfile = PdfPath + "\\progressreport_" + Session.SessionID + ".pdf";
                System.IO.FileStream pdfStream = new System.IO.FileStream(PDFfile, System.IO.FileMode.Create);
                PdfWriter writer = PdfWriter.GetInstance(document, pdfStream);
                document.Open();
                try
                {
                    string[] examnames = ExamNames.Split(',');
                    string[] examids = ExamIds.Split(',');
                    int len = examids.Length - 1;
                    DataRow drtemp = null;

                    // Blank-roll rows are kept in drtemp. Student rows absent from the student
                    // table are skipped.
                    foreach (DataRow dr in dtatts.Rows)
                    {
                        if (dr["rollno"].ToString() != string.Empty)
                        {
                            DataRow[] drts = dtstudents.Select("rollno='" + dr["rollno"].ToString() + "'");
                            if (drts.Length == 0)
                                continue;
                            document.NewPage();
                            PdfPTable table = new PdfPTable(new float[] { 263.13f, 263.13f });
                            table.TotalWidth = 526.6f; table.LockedWidth = true;
                            table.DefaultCell.Border = 0;
                            PdfPCell cell = null;
                            Image imga = Image.GetInstance(Server.MapPath("~//images/reporthead.png"));
                            imga.ScaleAbsolute(451f, 75.75f);
                            cell = new PdfPCell(imga); cell.Border = 0; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; cell.Colspan = 2; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase("PROGRESS REPORT", fc1)); cell.Border = 0; cell.Colspan = 2; cell.HorizontalAlignment = 1; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fh)); cell.Border = 0; cell.Colspan = 2; cell.FixedHeight = 7.5f; cell.HorizontalAlignment = 1; table.AddCell(cell);
                            PdfPTable table1 = new PdfPTable(new float[] { 75f, 8f, 180.13f });
                            table1.DefaultCell.Border = 0;
                            cell = new PdfPCell(new Phrase("Regd.No", fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(":", fh)); cell.Border = 0; cell.HorizontalAlignment = 1; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(dr["rollno"].ToString(), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            table1.DefaultCell.Border = 0;
                            cell = new PdfPCell(new Phrase("Name", fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(":", fh)); cell.Border = 0; cell.HorizontalAlignment = 1; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(General.ToProperCase(dr["studentname"].ToString().ToLower()), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            table1.DefaultCell.Border = 0;
                            cell = new PdfPCell(new Phrase("Programme", fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(":", fh)); cell.Border = 0; cell.HorizontalAlignment = 1; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(coursename, fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            table1.DefaultCell.Border = 0;
                            cell = new PdfPCell(new Phrase("Branch", fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(":", fh)); cell.Border = 0; cell.HorizontalAlignment = 1; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(General.ToProperCase(Branch.ToLower()), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            table1.DefaultCell.Border = 0;
                            cell = new PdfPCell(new Phrase("Semester", fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(":", fh)); cell.Border = 0; cell.HorizontalAlignment = 1; table1.AddCell(cell);
                            cell = new PdfPCell(new Phrase(Semester, fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table1.AddCell(cell);
                            PdfPTable table2 = new PdfPTable(1);
                            table2.DefaultCell.Border = 0;
                            cell = new PdfPCell(new Phrase("To,", fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell);
                            cell = new PdfPCell(new Phrase("Mr. " + General.ToProperCase(drts[0]["fathername"].ToString().ToLower()), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell);
                            if (drts[0]["padoorno"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase(General.ToProperCase(drts[0]["padoorno"].ToString().ToLower()), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell); }
                            if (drts[0]["pastreet"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase(General.ToProperCase(drts[0]["pastreet"].ToString().ToLower()), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell); }
                            if (drts[0]["village"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase(General.ToProperCase(drts[0]["village"].ToString().ToLower()), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell); }
                            if (drts[0]["mandal"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase(General.ToProperCase(drts[0]["mandal"].ToString().ToLower()), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell); }
                            if (drts[0]["district"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase(General.ToProperCase(drts[0]["district"].ToString().ToLower()), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell); }
                            if (drts[0]["papin"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase("PIN CODE:" + drts[0]["papin"].ToString(), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell); }
                            if (drts[0]["fathermobilenumber"].ToString() != string.Empty) { cell = new PdfPCell(new Phrase("Phone:" + drts[0]["fathermobilenumber"].ToString(), fh)); cell.Border = 0; cell.HorizontalAlignment = 0; table2.AddCell(cell); }
                            cell = new PdfPCell(table2); cell.Border = 0; table.AddCell(cell);
                            cell = new PdfPCell(table1); cell.Border = 0; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fh)); cell.Colspan = 2; cell.Border = 0; cell.FixedHeight = 14.6f; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase("Dear Mr. " + drts[0]["fathername"].ToString(), fh)); cell.Border = 0; cell.Colspan = 2; table.AddCell(cell);
                            Chunk chsub1 = new Chunk("         The Details of Attendance till " + dt.ToString("dd-MMM-yyyy") + " and Marks Obtained in the Sessional Examination of your ward are furnished for your intimation. ", fh);
                            Phrase phsub1 = new Phrase(); phsub1.Add(chsub1);
                            Paragraph pargSub = new Paragraph(); pargSub.Add(phsub1);
                            pargSub.Alignment = Element.ALIGN_JUSTIFIED_ALL;
                            cell = new PdfPCell(pargSub); cell.SetLeading(0.0f, 1.5f); cell.Border = 0; cell.Colspan = 2; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fh)); cell.Colspan = 2; cell.FixedHeight = 8f; cell.Border = 0; table.AddCell(cell);
                            // The count is 4, plus each group's exams and total, plus one combined
                            // column when there are two or more groups, plus one Grade column. For
                            // example, two groups of two exams give 4 + 3 + 3 + 1 + 1 = 12.
                            int totalexams = 4;
                            foreach (DataRow dr1 in dt1.Rows)
                            {
                                totalexams += dtexamlist.Select("internalid=" + dr1["internalid"].ToString()).Length + 1;
                            }
                            if (dt1.Rows.Count > 1)
                                totalexams++;
                            totalexams++;
                            float[] attgcolwidth;
                            attgcolwidth = new float[totalexams];
                            attgcolwidth[0] = 25f;
                            attgcolwidth[1] = 150f;
                            // Integer division: with 12 columns, 351 / 10 gives 35 for each of the
                            // ten remaining columns.
                            double colwidth = 351 / (totalexams - 2);
                            for (int i = 2; i < totalexams; i++)
                            {
                                attgcolwidth[i] = float.Parse(colwidth.ToString());
                            }
                            PdfPTable tableexam = new PdfPTable(totalexams); tableexam.SetWidths(attgcolwidth);
                            cell = new PdfPCell(new Phrase("S.No", fc1b)); cell.Border = PdfPCell.BOX; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            cell = new PdfPCell(new Phrase("Course Name", fc1b)); cell.Border = PdfPCell.BOX; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            cell = new PdfPCell(new Phrase("Attendance", fc1b)); cell.Border = PdfPCell.BOX; cell.Colspan = 2; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            foreach (DataRow dr1 in dt1.Rows)
                            {
                                cell = new PdfPCell(new Phrase(dr1["internaltype"].ToString(), fc1b)); cell.Border = PdfPCell.BOX; cell.Colspan = dtexamlist.Select("internalid=" + dr1["internalid"].ToString()).Length + 1; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            }
                            if (dt1.Rows.Count > 1)
                            {
                                cell = new PdfPCell(new Phrase("Total", fc1b)); cell.Border = PdfPCell.BOX; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            }
                            cell = new PdfPCell(new Phrase("Grade", fc1b)); cell.Border = PdfPCell.BOX; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            // The second header row starts with a blank cell spanning S.No and
                            // Course Name, then C and A.
                            cell = new PdfPCell(new Phrase(string.Empty, fh)); cell.Colspan = 2; tableexam.AddCell(cell);
                            cell = new PdfPCell(new Phrase("C", fc1b)); cell.Border = PdfPCell.BOX; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            cell = new PdfPCell(new Phrase("A", fc1b)); cell.Border = PdfPCell.BOX; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            // internalmaxmarks is reset for each group and sums that group's
                            // positive theory maxima, shown under its Total. After the loop it
                            // holds the last group's sum. The combined cell, the grade percentage
                            // and fullmarks all use that sum.
                            int internalmaxmarks = 0;
                            foreach (DataRow dr1 in dt1.Rows)
                            {
                                internalmaxmarks = 0;
                                DataRow[] exrs = dtexamlist.Select("internalid=" + dr1["internalid"].ToString());
                                foreach (DataRow dr2 in exrs)
                                {
                                    DataRow[] exam = dtexams.Select("examid=" + dr2["examid"].ToString() + " and subjecttype='T'");
                                    string exName = dr2["examname"].ToString();
                                    if (exam.Length > 0 && exam[0]["maxmarks"] != DBNull.Value && Convert.ToInt16(exam[0]["maxmarks"]) > 0)
                                    {
                                        exName = exName + "\r\n(" + exam[0]["maxmarks"].ToString() + ")";
                                        internalmaxmarks += Convert.ToInt16(exam[0]["maxmarks"]);
                                    }
                                    cell = new PdfPCell(new Phrase(exName, fc1b)); cell.Border = PdfPCell.BOX; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                                }
                                cell = new PdfPCell(new Phrase("Total" + (internalmaxmarks > 0 ? "\r\n(" + internalmaxmarks + ")" : string.Empty), fc1b)); cell.Border = PdfPCell.BOX; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            }
                            if (dt1.Rows.Count > 1)
                            {
                                cell = new PdfPCell(new Phrase(internalmaxmarks.ToString(), fc1b)); cell.Border = PdfPCell.BOX; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            }
                            cell = new PdfPCell(new Phrase("", fc1b)); cell.Border = PdfPCell.BOX; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            double tct = 0, tcp = 0;
                            int cnt = 1;
                            // tcmp sums secured marks per group across subjects. grandtotal sums
                            // the subject totals, and fullmarks sums internalmaxmarks over filled
                            // subjects.
                            double[] tcmp = new double[dt1.Rows.Count];
                            double grandtotal = 0;
                            int fullmarks = 0;
                            for (int cols = General.attendancecolindex; cols < dtatts.Columns.Count - 2; cols++)
                            {
                                bool isfill = false;
                                DataRow[] dsr = dtsubjects.Select("shortform='" + dtatts.Columns[cols].ColumnName + "'");
                                int id = 0;
                                string nm = string.Empty;
                                char sty = 'T';
                                if (dsr.Length > 0)
                                {
                                    id = Convert.ToInt16(dsr[0]["subjectid"]);
                                    nm = dsr[0]["subjectname"].ToString();
                                    sty = Convert.ToChar(dsr[0]["subjecttype"]);
                                }
                                cell = new PdfPCell(new Phrase(cnt.ToString(), f)); cell.Border = PdfPCell.LEFT + PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                                cell = new PdfPCell(new Phrase(nm, f)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 0; tableexam.AddCell(cell);
                                string[] tchp = dr[cols].ToString().Split('\\');
                                double tc = tchp.Length > 1 ? Convert.ToDouble(tchp[1]) : Convert.ToDouble(drtemp[cols]);
                                cell = new PdfPCell(new Phrase(tc.ToString(), f)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                                double tp = Convert.ToDouble(dr[cols]);
                                cell = new PdfPCell(new Phrase(tp.ToString(), f)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                                tct += tc;
                                tcp += tp;
                                // markcount is the number of this student's marks rows in the
                                // subject, across every chosen exam.
                                int markcount = dtmarks.Select("subjectid=" + id + " and rollno='" + dr["rollno"].ToString() + "'").Length;
                                int examcnt = 0;
                                double subjecttotal = 0;
                                double[] internaltotals = new double[dt1.Rows.Count];
                                foreach (DataRow dr1 in dt1.Rows)
                                {
                                    DataRow[] exrs = dtexamlist.Select("internalid=" + dr1["internalid"].ToString());
                                    double securedmarks = 0;
                                    foreach (DataRow dr2 in exrs)
                                    {
                                        DataRow[] exam = dtexams.Select("subjectid=" + id + " and examid=" + dr2["examid"].ToString());
                                        DataRow[] drmark = dtmarks.Select("rollno='" + dr["rollno"].ToString() + "' and examid=" + dr2["examid"].ToString() + " and subjectid=" + id);
                                        string mrk = "-";
                                        if (drmark.Length > 0)
                                        {
                                            mrk = drmark[0]["marks"].ToString();
                                            if (mrk == "-1")
                                                mrk = "A";
                                            else if (mrk == "-2")
                                                mrk = "-";
                                        }
                                        mrk = mrk == string.Empty ? "-" : mrk;
                                        if (mrk != "-" && mrk != "A")
                                        {
                                            securedmarks += Convert.ToDouble(mrk);
                                        }
                                        // In a group of several exams, marks are shown only when
                                        // the student has more than one marks row in the subject.
                                        // Otherwise the group shows dashes.
                                        if (exrs.Length == 1 || markcount > 1)
                                        {
                                            cell = new PdfPCell(new Phrase(mrk, f));
                                        }
                                        else
                                        {
                                            cell = new PdfPCell(new Phrase("-", f));
                                        }
                                        cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                                    }
                                    // Any marks row for the student in this subject shows the
                                    // group total and marks the subject as filled.
                                    if (markcount > 0)
                                    {
                                        cell = new PdfPCell(new Phrase(securedmarks.ToString(), f));
                                        isfill = true;
                                    }
                                    else
                                    {
                                        cell = new PdfPCell(new Phrase("-", f));
                                    }
                                    cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                                    internaltotals[examcnt] += securedmarks;
                                    tcmp[examcnt] += securedmarks;
                                    examcnt++;
                                }
                                if (dt1.Rows.Count > 1)
                                {
                                    if (isfill)
                                    {
                                        // The combined total weights the best group total by 0.8
                                        // and the worst by 0.2, each rounded. For example, totals
                                        // 20 and 15 give 16 + 3 = 19.
                                        double highest = 0, lowest = -1;
                                        for (int m = 0; m < internaltotals.Length; m++)
                                        {
                                            if (internaltotals[m] > highest)
                                                highest = internaltotals[m];
                                            if (lowest == -1 || internaltotals[m] < lowest)
                                                lowest = internaltotals[m];
                                        }
                                        subjecttotal = Math.Round(0.8 * highest) + Math.Round(0.2 * lowest);
                                        cell = new PdfPCell(new Phrase(subjecttotal.ToString(), f));
                                        grandtotal += subjecttotal;
                                    }
                                    else
                                    {
                                        cell = new PdfPCell(new Phrase("-", f));
                                    }
                                    cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                                }
                                else
                                {
                                    // With one group, its total is the subject total, and no
                                    // combined column is written.
                                    subjecttotal = internaltotals[0];
                                    grandtotal += subjecttotal;
                                }
                                string grade = "-";
                                // Grade bands come from table 4. The subject total is taken as a
                                // percent of internalmaxmarks and matched against frompercent and
                                // topercent. For example, 19 of 25 is 76 and picks the band
                                // containing 76. No matching band leaves a dash.
                                if (isfill && dtattendance.Rows.Count > 0 && internalmaxmarks > 0)
                                {
                                    double gradeper = subjecttotal / internalmaxmarks * 100;
                                    DataRow[] drgrade = dtattendance.Select(gradeper + ">=frompercent and " + gradeper + "<=topercent");
                                    if (drgrade.Length > 0)
                                    {
                                        grade = drgrade[0]["gradeletter"].ToString();
                                    }
                                }
                                cell = new PdfPCell(new Phrase(grade.PadRight(2, ' '), f)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                                cnt++;
                                // Only filled subjects add to fullmarks, so subjects without marks
                                // do not lower the percentage.
                                if (isfill)
                                {
                                    fullmarks += internalmaxmarks;
                                }
                            }
                            cell = new PdfPCell(new Phrase("TOTAL", fc1b)); cell.Colspan = 2; cell.Border = PdfPCell.LEFT + PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            cell = new PdfPCell(new Phrase(tct.ToString(), fc1b)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            cell = new PdfPCell(new Phrase(tcp.ToString(), fc1b)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);

                            int ids = 0;
                            foreach (DataRow dr1 in dt1.Rows)
                            {
                                DataRow[] exrs = dtexamlist.Select("internalid=" + dr1["internalid"].ToString());
                                cell = new PdfPCell(new Phrase("TOTAL", fc1b)); cell.Colspan = exrs.Length; cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                                // Each group's total is shown over fullmarks, the same denominator
                                // as the combined total.
                                cell = new PdfPCell(new Phrase(tcmp[ids].ToString() + "/" + fullmarks.ToString(), fc1b)); cell.Border = PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                                ids++;
                            }
                            if (dt1.Rows.Count > 1)
                            {
                                cell = new PdfPCell(new Phrase(grandtotal.ToString() + "/" + fullmarks.ToString(), fc1b)); cell.Border = PdfPCell.LEFT + PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            }
                            cell = new PdfPCell(new Phrase("", fc1b)); cell.Border = PdfPCell.LEFT + PdfPCell.RIGHT + PdfPCell.BOTTOM; cell.HorizontalAlignment = 1; tableexam.AddCell(cell);
                            double actper = 0;
                            double marksper = -1;
                            // Attendance and marks percentages are rounded to whole numbers.
                            // marksper stays −1 when fullmarks is 0.
                            if (tct > 0)
                                actper = Math.Round((tcp / tct) * 100);
                            if (fullmarks > 0)
                                marksper = Math.Round((grandtotal / fullmarks) * 100);
                            cell = new PdfPCell(tableexam); cell.Colspan = 2; cell.Border = 0; table.AddCell(cell);
                            char gender = '-';
                            DataRow[] drexs = dtstudents.Select("rollno='" + dr["rollno"].ToString() + "'");
                            if (drexs.Length > 0)
                            {
                                gender = Convert.ToChar(drexs[0]["gender"]);
                            }
                            string strresp = string.Empty;
                            // strresp is set even when marksper is −1, but its sentence is added
                            // only when marksper is 0 or more. The bands are the same as in the
                            // ungraded variant.
                            if (marksper < 60)
                            {
                                strresp = "Poor";
                            }
                            else if (marksper >= 60 && marksper < 70)
                            {
                                strresp = "Good";
                            }
                            else if (marksper >= 70 && marksper < 80)
                            {
                                strresp = "Very Good";
                            }
                            else if (marksper >= 80)
                            {
                                strresp = "Excellent";
                            }
                            Chunk chsub = new Chunk("Your ward attendance is " + (actper < 75 ? "Poor" : "Satisfactory") + " with " + actper + "% ", fh);
                            Chunk chsub2 = new Chunk(" and " + (gender.ToString().ToUpper() == "F" ? "her" : "his") + " performance is " + strresp + " with " + marksper + "%", fh);
                            Phrase phsub = new Phrase(); phsub.Add(chsub);
                            if (marksper >= 0)
                            {
                                phsub.Add(chsub2);
                            }
                            Paragraph pargsub = new Paragraph(); pargsub.Add(phsub);
                            pargsub.Alignment = Element.ALIGN_JUSTIFIED_ALL;
                            cell = new PdfPCell(pargsub); cell.SetLeading(0.0f, 1.5f); cell.Border = 0; cell.Colspan = 2; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fh)); cell.Border = 0; cell.Colspan = 2; cell.FixedHeight = 14.6f; table.AddCell(cell);
                            PdfPTable tablelegend = new PdfPTable(2);
                            // The grade legend is drawn only when table 4 has rows. Otherwise an
                            // empty cell fills the left slot.
                            if (dtattendance.Rows.Count > 0)
                            {
                                tablelegend.TotalWidth = 300f; tablelegend.LockedWidth = true;
                                PdfPTable tablegrades = new PdfPTable(new float[] { 225f, 75f });
                                cell = new PdfPCell(new Phrase("Range", fh)); cell.HorizontalAlignment = 0; cell.VerticalAlignment = 5; tablegrades.AddCell(cell);
                                cell = new PdfPCell(new Phrase("Grade", fh)); cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tablegrades.AddCell(cell);
                                // Bands with gradeid above 0 are sorted by gradepoints. The first
                                // prints "<topercent", the last prints ">=frompercent", and those
                                // between print both bounds.
                                DataRow[] drgrades = dtattendance.Select("gradeid>0", "gradepoints");
                                int gcnt = 0;
                                foreach (DataRow drg in drgrades)
                                {
                                    if (gcnt == 0)
                                    {
                                        cell = new PdfPCell(new Phrase("<" + Convert.ToInt16(drg["topercent"]).ToString(), fh));
                                    }
                                    else if (gcnt < drgrades.Length - 1)
                                    {
                                        cell = new PdfPCell(new Phrase(">=" + Convert.ToInt16(drg["frompercent"]).ToString() + " and <" + Convert.ToInt16(drg["topercent"]).ToString(), fh));
                                    }
                                    else
                                    {
                                        cell = new PdfPCell(new Phrase(">=" + Convert.ToInt16(drg["frompercent"]).ToString(), fh));
                                    }
                                    cell.HorizontalAlignment = 0; cell.VerticalAlignment = 5; tablegrades.AddCell(cell);
                                    cell = new PdfPCell(new Phrase(drg["gradeletter"].ToString(), fh)); cell.HorizontalAlignment = 1; cell.VerticalAlignment = 5; tablegrades.AddCell(cell);
                                    gcnt++;
                                }
                                cell = new PdfPCell(tablegrades); cell.Border = 0; tablelegend.AddCell(cell);
                                cell = new PdfPCell(new Phrase(string.Empty, fh)); cell.Border = 0; tablelegend.AddCell(cell);
                                cell = new PdfPCell(tablelegend); cell.Border = 0; table.AddCell(cell);
                            }
                            else
                            {
                                cell = new PdfPCell(new Phrase(string.Empty, fh)); cell.Border = 0; table.AddCell(cell);
                            }
                            tablelegend = new PdfPTable(2);
                            tablelegend.TotalWidth = 300f; tablelegend.LockedWidth = true;
                            PdfPTable table1es = new PdfPTable(new float[] { 100f, 200f });
                            table1es.DefaultCell.Padding = 5f;
                            cell = new PdfPCell(new Phrase("C", fh)); cell.HorizontalAlignment = 0; table1es.AddCell(cell);
                            cell = new PdfPCell(new Phrase("Conducted Classes", fh)); cell.HorizontalAlignment = 0; table1es.AddCell(cell);
                            cell = new PdfPCell(new Phrase("A", fh)); cell.HorizontalAlignment = 0; table1es.AddCell(cell);
                            cell = new PdfPCell(new Phrase("Attended Classes", fh)); cell.HorizontalAlignment = 0; table1es.AddCell(cell);
                            // One legend line per distinct exam name. A first letter of D, A or O
                            // is spelled out as a word, and any other first letter is shown as it
                            // is.
                            foreach (DataRow drex in dtexamnames.Rows)
                            {
                                cell = new PdfPCell(new Phrase(drex["examname"].ToString(), fh)); cell.HorizontalAlignment = 0; table1es.AddCell(cell);
                                string extype = drex["examname"].ToString().Substring(0, 1).ToUpper();
                                if (extype == "D")
                                {
                                    extype = "Desciptive";
                                }
                                else if (extype == "A")
                                {
                                    extype = "Assignment";
                                }
                                else if (extype == "O")
                                {
                                    extype = "Objective";
                                }
                                cell = new PdfPCell(new Phrase(extype, fh)); cell.HorizontalAlignment = 0; table1es.AddCell(cell);
                            }
                            cell = new PdfPCell(table1es); cell.HorizontalAlignment = 0; tablelegend.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fh)); cell.Border = 0; tablelegend.AddCell(cell);
                            cell = new PdfPCell(tablelegend); cell.Border = 0; cell.Colspan = 2; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fh)); cell.Border = 0; cell.Colspan = 2; cell.FixedHeight = 14.6f; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fh)); cell.Border = 0; table.AddCell(cell);
                            // The signature image sits in the right cell above PRINCIPAL, with
                            // empty cells on the left.
                            Image jpg = Image.GetInstance(Server.MapPath("~//images/principal.jpg"));
                            cell = new PdfPCell(jpg); cell.Border = 0; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 7; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fh)); cell.Border = 0; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 7; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase("PRINCIPAL", fc1)); cell.Border = 0; cell.HorizontalAlignment = 1; cell.VerticalAlignment = 7; table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(string.Empty, fh)); cell.Border = 0; cell.Colspan = 2; cell.FixedHeight = 14f; table.AddCell(cell);
                            chsub1 = new Chunk("         NOTE:As per JNTUK norms, students should maintain 75% of attendance in aggregate to appear for semester end examinations.", fh);
                            phsub1 = new Phrase(); phsub1.Add(chsub1);
                            pargSub = new Paragraph(); pargSub.Add(phsub1);
                            pargSub.Alignment = Element.ALIGN_JUSTIFIED_ALL;
                            cell = new PdfPCell(pargSub); cell.SetLeading(0.0f, 1.5f); cell.Border = 0; cell.Colspan = 2; table.AddCell(cell);
                            document.Add(table);
                        }
                        else
                        {
                            drtemp = dr;
                        }
                    }
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                }
                finally
                {
                    if (result == string.Empty)
                    {
                        result = "success";
                        // Closing the document writes out the remaining PDF content before the
                        // path is stored in the session.
                        document.Close();
                        Session["filename"] = PDFfile;
                    }
                    pdfStream.Close(); // iTextSharp.LGPLv2.Core leaves the stream open; a failed report closes it too
                }
            }
        }
        else
        {
            result = "Sorry, error while getting data";
        }
        return result;
    }
}
