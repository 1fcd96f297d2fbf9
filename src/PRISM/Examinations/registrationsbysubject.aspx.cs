/*
 * Builds HTML fragments for an exam-registration report page and returns them to browser script
 * through Ajax methods that the page registers when it loads. Page_Load wires the
 * course/branch/semester selector to client callbacks, which fill the regulation and subject
 * dropdowns through FillRegulations and GetSubjects. GetRegistrations and GetDayRegistrations then
 * render the reports. GenerateHallTicket lists registered students with checkboxes, and the chosen
 * roll numbers go back to PrintHallTicket, which prints one page per student by calling
 * AppendStudent twice. Every Ajax method creates a fresh CAPAdminDAL, so the only state kept
 * between calls is what the client sends back.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using Ajax;

public partial class registrationsbysubject : System.Web.UI.Page
{
    /// <summary>
    /// Data-access object shared by the methods below; each Ajax method assigns a new instance
    /// before use, so no value carries over from an earlier call.
    /// </summary>
    NsCAPDAL.CAPAdminDAL objAdmin;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs before the IsPostBack check, so the Ajax proxies for this class are registered on
        // every load, postbacks included.
        Ajax.Utility.RegisterTypeForAjax(typeof(registrationsbysubject));
        if (!IsPostBack)
        {
            // The selector runs these script strings on the client when a selection changes. A
            // course change reloads regulations and then subjects, while a branch or semester
            // change only reloads subjects.
            CourseBranchSemester1.IsShowSection = false;
            CourseBranchSemester1.CourseMethods = "_fillRegulations();FillSubjects()";
            CourseBranchSemester1.SemesterMethods = "FillSubjects()";
            CourseBranchSemester1.BranchMethods = "FillSubjects()";
            // The cast and the Add call expect the master page to contain a control with this ID;
            // if FindControl returns null, the Add call throws.
            HtmlGenericControl body = (HtmlGenericControl)Master.FindControl("MasterBody");
            body.Attributes.Add("onload", "OnBodyLoad()");
        }
    }
    /// <summary>
    /// Returns either a single-subject student list or a student-by-subject matrix, depending on
    /// SubjectId; the display names are used only for the report heading.
    /// </summary>
    [AjaxMethod]
    public string GetRegistrations(int SubjectId, string Course,
                                string Branch, string Semester,
                                string Subject, string examType, int courseId, int branchId, int semesterId, string regulation)
    {
        StringBuilder html = new StringBuilder();
        objAdmin = new NsCAPDAL.CAPAdminDAL();
        // Char.Parse accepts exactly one character, so examType must be a one-character string or
        // the call throws before any data is read.
        char exmType = Char.Parse(examType);
        // A positive id gives the single-subject list. The "-All-" option from GetSubjects has
        // value -1, so it falls through to the matrix branch.
        if (SubjectId > 0)
        {
            DataTable dt = objAdmin.GetExamRegisteredStudents(SubjectId, exmType);
            // A null table produces no markup, and the method returns an empty string.
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    html.Append("<center><div style='background-color:White' id='tblReport'>");
                    html.Append("<table width='95%' class='reportTable' cellpadding='2' cellspacing='0'>");
                    string[] lblHeads = new string[] { "Course", "Branch", "Semester", "Subject" };
                    // The heading values come from the client, so they are HTML-encoded before
                    // ReportHead places them in the page.
                    string[] lblTexts = new string[] { HttpUtility.HtmlEncode(Course), HttpUtility.HtmlEncode(Branch), HttpUtility.HtmlEncode(Semester), HttpUtility.HtmlEncode(Subject) };
                    html.Append("<tr><td>");
                    html.Append(General.ReportHead("REGISTERED STUDENTS", lblHeads, lblTexts));
                    html.Append("</td></tr>");
                    //Table start	
                    html.Append("<tr><td>");
                    html.Append("<table width='100%' cellspacing='0' cellpadding='2'>");
                    // Column Headings	
                    html.Append("<tr class='reportHeading2WithBackground'>");
                    html.Append("<td>S.L.No</td>");
                    html.Append("<td align='left'>Roll Number</td>");
                    html.Append("<td align='left'>Student Name</td>");
                    html.Append("</tr>");
                    // Serial numbers start at 1 and follow the row order returned by the data
                    // layer.
                    int slno = 1;
                    foreach (DataRow dr in dt.Rows)
                    {
                        html.Append("<tr>");
                        html.Append("<td align='left' class='cellBorder'>" + slno.ToString() + "</td>");
                        html.Append("<td align='left'>" + HttpUtility.HtmlEncode(dr["RollNo"].ToString()) + "</td>");
                        html.Append("<td align='left'>" + HttpUtility.HtmlEncode(dr["StudentName"].ToString()) + "</td>");
                        html.Append("</tr>");
                        slno++;
                    }
                    html.Append("</table>");
                    html.Append("</td></tr></table>");
                    html.Append("</div></center>");
                    // The clear script passed to the utility buttons empties divRegistrations and
                    // resizes the hosting iframe.
                    html.Append(General.AppendUtilityButtons(true, "$('#divRegistrations').html('');ResizeIFrame();"));
                }
                else
                {
                    html.Append("<span class='subMainHead'>No registrations to selected subject</span>");
                }
            }
        }
        else
        {
            // Subject 0 requests every subject. Table 0 is read as the subject list (SubjectId,
            // ShortForm) and table 1 as registrations, with one row per student per subject.
            DataSet ds = objAdmin.GetExamRegisteredStudents(courseId, branchId, semesterId, 0, regulation, Char.Parse(examType));
            // If fewer than two tables come back, nothing is rendered and an empty string is
            // returned.
            if (ds != null && ds.Tables.Count >= 2)
            {
                DataTable dtsubs = ds.Tables[0];
                DataTable dtmatrix = ds.Tables[1];
                html.Append("<div id='tblReport' style='background-color:White'>");
                html.Append("<table width='95%' class='reportTable' cellpadding='2' cellspacing='0'>");
                string[] lblHeads = new string[] { "Course", "Branch", "Semester" };
                string[] lblTexts = new string[] { HttpUtility.HtmlEncode(Course), HttpUtility.HtmlEncode(Branch), HttpUtility.HtmlEncode(Semester) };
                html.Append("<tr><td>");
                html.Append(General.ReportHead("REGISTERED STUDENTS", lblHeads, lblTexts));
                html.Append("</td></tr>");
                html.Append("<tr><td valign='top'>");
                html.Append("<table width='100%' cellpadding='2' cellspacing='0'>");
                html.Append("<tr class='reportHeading2WithBackground'>");
                html.Append("<td>Sl.No</td>");
                html.Append("<td align='left'>Roll.No</td>");
                html.Append("<td align='left'>Student Name</td>");
                // One column per subject in dtsubs order. The per-student loop below walks dtsubs
                // in the same order, so each mark lines up under its heading.
                foreach (DataRow drsubs in dtsubs.Rows)
                {
                    html.Append("<td>" + drsubs["ShortForm"].ToString() + "</td>");
                }
                html.Append("<td>Total</td>");
                html.Append("</tr>");
                DataView dv = dtmatrix.DefaultView;
                // The distinct projection on RollNo and StudentName gives one row per student. For
                // example, registration rows (R1,A), (R1,B), (R2,A) become the two rows R1 and R2.
                DataTable dtregs = dv.ToTable(true, "RollNo", "StudentName");
                int i = 1;
                foreach (DataRow dr in dtregs.Rows)
                {
                    html.Append("<tr>");
                    html.Append("<td class='cellBorder'>" + i + "</td>");
                    html.Append("<td align='left' class='cellBorder'>" + HttpUtility.HtmlEncode(dr["RollNo"].ToString()) + "</td>");
                    html.Append("<td align='left' class='cellBorder'>" + HttpUtility.HtmlEncode(dr["StudentName"].ToString()) + "</td>");
                    // Gets every registration row for this student, so each subject column can be
                    // checked against them.
                    DataRow[] drStudents = dtmatrix.Select("RollNo='" + dr["RollNo"].ToString() + "'");
                    int total = 0;
                    // Each subject cell scans the student's rows and stops at the first match, so
                    // a repeated row for one subject still counts once. For example, a student
                    // with A and B out of subjects A, B, C gets marks under A and B, a blank under
                    // C, and a total of 2.
                    foreach (DataRow drsubs in dtsubs.Rows)
                    {
                        // The cell uses the wingdings font so that the character entity below
                        // shows as a mark glyph instead of a letter.
                        html.Append("<td align='center' class='cellBorder' style='font-family: wingdings'>");
                        foreach (DataRow drstud in drStudents)
                        {
                            if (drsubs["SubjectId"].ToString() == drstud["SubjectId"].ToString())
                            {
                                html.Append("&#252;");
                                total++;
                                break;
                            }
                        }
                        // Every cell ends with a non-breaking space, so cells without a mark are
                        // never empty.
                        html.Append("&nbsp;</td>");
                    }
                    html.Append("<td class='cellBorder'>" + total + "</td>");
                    html.Append("</tr>");
                    i++;
                }
                html.Append("</table>");
                html.Append("</td></tr>");
                html.Append("</table>");
                html.Append("</div></br>");
                html.Append(General.AppendUtilityButtons(true, "$('#divRegistrations').html('');ResizeIFrame();"));
            }
        }
        return html.ToString();
    }
    /// <summary>
    /// Returns the subject dropdown as markup. The "-All-" option comes first with value -1, and
    /// any change calls ClearResult on the client.
    /// </summary>
    [AjaxMethod]
    public string GetSubjects(int CourseId, int BranchId, int SemesterId, string regulation)
    {
        StringBuilder html = new StringBuilder();
        objAdmin = new NsCAPDAL.CAPAdminDAL();
        DataTable dt = objAdmin.GetSubjects(CourseId, BranchId, SemesterId, regulation);
        html.Append("<select id='ddlSubject' onchange='ClearResult()'><option value='-1'>-All-</option>");
        foreach (DataRow dr in dt.Rows)
        {
            html.Append("<option value='" + dr["SubjectId"].ToString() + "'>" + dr["SubjectName"].ToString() + "</option>");
        }
        html.Append("</select>");
        return html.ToString();
    }
    /// <summary>
    /// Receipt-wise report for a date range. Both dates go through General.DateConversion first,
    /// and the converted strings are used both in the query and in the heading.
    /// </summary>
    [AjaxMethod]
    public string GetDayRegistrations(string fromDate, string toDate, string examType)
    {
        StringBuilder html = new StringBuilder();
        objAdmin = new NsCAPDAL.CAPAdminDAL();
        char exmType = Char.Parse(examType);
        fromDate = General.DateConversion(fromDate);
        toDate = General.DateConversion(toDate);
        DataSet dsresult = objAdmin.GetExamRegisteredStudents(fromDate, toDate, exmType);
        if (dsresult != null)
        {
            // The result is read by position: candidates/receipts header, receipt lines, semester
            // lookup by SlNo, the student's subject references, and subject short forms.
            DataTable dtcandidates = dsresult.Tables[0];
            DataTable dtreceipts = dsresult.Tables[1];
            DataTable dtexmsmrs = dsresult.Tables[2];
            DataTable dtstudrefrences = dsresult.Tables[3];
            DataTable dtsubjects = dsresult.Tables[4];
            html.Append("<div id='tblReport' style='background-color:White'>");
            html.Append(General.ReportHead("EXAM REGISTRATIONS FOR DATE RANGE " + HttpUtility.HtmlEncode(fromDate) + " - " + HttpUtility.HtmlEncode(toDate)));
            html.Append("<table width='95%' cellspacing='0' cellpadding='2' border='1'>");
            html.Append("<tr class='reportHeading2'><td>Sl.No</td><td>Year & Subjects</td><td align='right'>Amount</td></tr>");
            int i = 1;
            double TotalAmount = 0;
            // Each candidate row is built in its own buffer and added to the report only if at
            // least one of its receipt lines has subject references.
            foreach (DataRow drcands in dtcandidates.Rows)
            {
                string RollNo = drcands["RollNo"].ToString();
                StringBuilder sb = new StringBuilder();
                bool IsReceiptPrint = false;
                sb.Append("<tr><td>" + i + "</td><td colspan='2'  class='reportHeading2'><div style='float:left'>RollNo, Name : </div>");
                sb.Append("<div style='float:left'>" + HttpUtility.HtmlEncode(RollNo + ", " + drcands["StudentName"].ToString()) + "</div>");
                sb.Append("<div style='float:left;width:20px'></div>");
                sb.Append("<div style='float:left' class='reportHeading2'>Receipt.No: </div><div style='float:left'>" + drcands["DayReceiptNo"].ToString());
                sb.Append(" (Entered By : " + drcands["EmployeeName"].ToString() + " )</div>");
                sb.Append("</td>");
                sb.Append("</tr>");
                // Receipt lines are matched on both roll number and the candidate row's
                // DayReceiptNo, so a student with two receipts in the range gets two separate
                // blocks.
                DataRow[] drreceipts = dtreceipts.Select("RollNo='" + RollNo + "' And DayReceiptNo=" + drcands["DayReceiptNo"].ToString());
                foreach (DataRow drrcpts in drreceipts)
                {
                    // RefSerialNo links a receipt line to its semester row and to the student's
                    // subject references for that same serial number.
                    DataRow[] drsemster = dtexmsmrs.Select("SlNo=" + drrcpts["RefSerialNo"].ToString());
                    DataRow[] drsubrefs = dtstudrefrences.Select("RollNo='" + RollNo + "' And SlNo=" + drrcpts["RefSerialNo"].ToString());
                    StringBuilder sbSubjects = new StringBuilder();
                    // Receipt lines with no subject references print nothing and do not set the
                    // flag.
                    if (drsubrefs.Length > 0)
                    {
                        sb.Append("<tr class='reportData1'><td>&nbsp;</td>");
                        foreach (DataRow drsubrefs1 in drsubrefs)
                        {
                            DataRow[] drsub = dtsubjects.Select("SubjectId=" + drsubrefs1["SubjectId"].ToString());
                            if (drsub.Length > 0)
                            {
                                // Short forms are joined with a trailing comma that TrimEnd
                                // removes below. For example, "M1,P1," becomes "M1,P1".
                                sbSubjects.Append(drsub[0]["ShortForm"].ToString() + ",");
                            }
                        }
                        sb.Append("<td align='left'>" + drsemster[0]["SemesterName"].ToString() + " (" + sbSubjects.ToString().TrimEnd(',') + " )</td>");
                        sb.Append("<td align='right'>" + string.Format("{0:0.00}", drrcpts["Amount"]) + "</td>");
                        sb.Append("</tr>");
                        // A DBNull fine counts as zero, and a fine line is written only when the
                        // fine is above zero.
                        double fineamount = 0;
                        if (drrcpts["FineAmount"] != DBNull.Value)
                        {
                            fineamount = Convert.ToDouble(drrcpts["FineAmount"]);
                        }
                        if (fineamount > 0)
                        {
                            sb.Append("<tr class='reportData1'><td>&nbsp;</td>");
                            sb.Append("<td align='left'>Fine(" + (drsemster.Length > 0 ? drsemster[0]["semestername"].ToString() : string.Empty) + ")</td>");
                            sb.Append("<td align='right'>" + string.Format("{0:0.00}", fineamount) + "</td>");
                            sb.Append("</tr>");
                        }
                        IsReceiptPrint = true;
                    }
                }
                // The counter moves only for candidates that were printed, so serial numbers have
                // no gaps. The total adds the candidate's ReceiptAmount, not the printed line
                // amounts.
                if (IsReceiptPrint)
                {
                    html.Append(sb.ToString());
                    TotalAmount = TotalAmount + Convert.ToDouble(drcands["ReceiptAmount"]);
                    i++;
                }
            }
            // With the "#.00" format, 1234.5 prints as "1234.50" and a zero total prints as ".00".
            html.Append("<tr class='reportHeading2'><td align='right' colspan='2'>Total Amount</td><td align='right'>" + TotalAmount.ToString("#.00") + "</td></tr>");
            html.Append("</table>");
            html.Append("</div>");
            html.Append("<br/>" + General.AppendUtilityButtons(true, "ClearResult()"));
        }
        else
        {
            // Only a null DataSet reaches this message; an empty DataSet still renders the table
            // with a zero total.
            html.Append("<span class='style24'>Sorry, database error !</span>");
        }
        return html.ToString();
    }
    /// <summary>
    /// Delegates to General.FillRegulations with "0"/"-All-" and a change script that reloads
    /// subjects, matching the callbacks set in Page_Load.
    /// </summary>
    [AjaxMethod]
    public string FillRegulations(int courseId)
    {
        General gen = new General();
        return gen.FillRegulations(courseId, "0", "-All-", "FillSubjects()");
    }
    /// <summary>
    /// Builds the student-selection table for hall tickets. The DAL fills heldMonthYear through
    /// ref, and the value is written into the table's title attribute so client script can send it
    /// back to PrintHallTicket.
    /// </summary>
    [AjaxMethod]
    public string GenerateHallTicket(int courseId, int branchId, int semesterId, string regulation, string examType)
    {
        objAdmin = new NsCAPDAL.CAPAdminDAL();
        StringBuilder html = new StringBuilder();
        string heldMonthYear = string.Empty;
        DataSet ds = objAdmin.GetExamRegisteredStudents(courseId, branchId, semesterId, 0, regulation, Char.Parse(examType), ref heldMonthYear);
        if (ds != null && ds.Tables.Count >= 2)
        {
            DataTable dtsubjects = ds.Tables[0];
            DataTable dtregistrations = ds.Tables[1];
            // Both the subject table and the registration table must have rows; otherwise a "No
            // registrations" message is returned instead of the table.
            if (dtsubjects.Rows.Count > 0 && dtregistrations.Rows.Count > 0)
            {
                html.Append("<table width='80%' class='popupTable' cellpadding='2' cellspacing='0' id='tblStudents' title='" + heldMonthYear + "'>");
                html.Append("<tr class='gvHeaderStyle'><td>Sl.No</td>");
                html.Append("<td><input type='checkbox' onclick=\"OnClickHeaderCheckBox('tblStudents',1,this)\"/>All</td>");
                html.Append("<td align='left'>RollNo</td><td align='left'>Student Name</td>");
                html.Append("</tr>");
                DataView dv = dtregistrations.DefaultView;
                // Distinct on RollNo, StudentName and fathername gives one selectable row per
                // student, even though registrations hold one row per subject.
                DataTable dtroll = dv.ToTable(true, "RollNo", "StudentName", "fathername");
                int i = 1;
                foreach (DataRow dr in dtroll.Rows)
                {
                    html.Append("<tr>");
                    html.Append("<td valign='top'>" + i + "</td>");
                    // The checkbox sits in column index 1, which is the index passed to both the
                    // header and row checkbox handlers.
                    html.Append("<td valign='top'><input type='checkbox' onclick=\"OnClickRowCheckBox('tblStudents',1)\"/></td>");
                    // The father's name travels in the roll-number cell's name attribute, next to
                    // the visible roll number.
                    html.Append("<td align='left' valign='top' name='" + HttpUtility.HtmlEncode(dr["fathername"].ToString()) + "'>" + HttpUtility.HtmlEncode(dr["rollno"].ToString()) + "</td>");
                    html.Append("<td align='left' valign='top'>" + HttpUtility.HtmlEncode(dr["studentname"].ToString()) + "</td>");
                    html.Append("</tr>");
                    i++;
                }
                html.Append("</table>");
                html.Append("</br><div style='float:left'> <input type='button' value='Print' class='buttonStyle' onclick='onHTPrintClick()'/></div>");
                html.Append("<div style='float:left'> <input type='button' value='Cance' class='buttonStyle'/></div>");
            }
            else
            {
                html.Append("<span class='style24'>No registrations !</span>");
            }
        }
        return html.ToString();
    }
    /// <summary>
    /// Session state is opened read-only for this call. arrRollNo holds the roll numbers the client
    /// selected, and group is printed as the Course value.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.Read)]
    public string PrintHallTicket(string[] arrRollNo, string group, string heldMonthYear, int courseId, int branchId, int semesterId, string regulation, string examType)
    {
        StringBuilder html = new StringBuilder();
        // The month number is taken from the two characters at index 1 and 2, and the year from
        // index 3 onward. For example, "A052024" gives month 5 and year "2024".
        string heldMonth = heldMonthYear.Length > 1 ? General.GetMonthName(Int32.Parse(heldMonthYear.Substring(1, 2)), true) : string.Empty;
        string heldYear = heldMonthYear.Length > 3 ? heldMonthYear.Substring(3) : string.Empty;
        string examHeldMonthYear = string.Empty;
        objAdmin = new NsCAPDAL.CAPAdminDAL();
        // Registrations are loaded again for the same course, branch, semester and regulation,
        // then filtered per selected roll number below.
        DataSet dsresult = objAdmin.GetExamRegisteredStudents(courseId, branchId, semesterId, 0, regulation, Char.Parse(examType), ref examHeldMonthYear);
        if (dsresult != null && dsresult.Tables.Count >= 2)
        {
            DataTable dtsubjects = dsresult.Tables[0];
            DataTable dtregistrations = dsresult.Tables[1];
            html.Append("<div style=';background-color:White' id='tblReport'>");
            for (int i = 0; i < arrRollNo.Length; i++)
            {
                // A null roll number is treated as empty, and single quotes are doubled so the
                // value stays one string literal inside the Select filter.
                DataRow[] drsubjects = dtregistrations.Select("rollno='" + (arrRollNo[i] ?? string.Empty).Replace("'", "''") + "'");
                // Selected roll numbers with no registration rows produce no page.
                if (drsubjects.Length > 0)
                {
                    // Every position except the last in the array gets page-break-after, so each
                    // ticket prints on its own sheet without a trailing blank page.
                    if (i < arrRollNo.Length - 1)
                    {
                        html.Append("<table width='95%' cellpadding='2' cellspacing='0' style='width:180mm;height:275mm;page-break-after:always;table-layout:fixed;' id='tblHTicket'>");
                    }
                    else
                    {
                        html.Append("<table width='95%' cellpadding='2' cellspacing='0' style='width:180mm;height:275mm;table-layout:fixed;' id='tblHTicket'>");
                    }
                    // The same student block appears above and below the instructions, giving two
                    // copies of the ticket details on each page.
                    html.Append("<tr><td>" + AppendStudent(group, drsubjects, heldMonth, heldYear, dtsubjects) + "</td></tr>");
                    html.Append("<tr><td align='center'><strong>INSTRUCTIONS TO CANDIDATES</strong></td></tr>");
                    html.Append("<tr><td align='left' class='htDatali'><ol style='text-align:justify'>");
                    html.Append("<li class='fancy_list'  >");
                    html.Append("Candidates should take their places in the Examination hall at least ten minutes before the commencement of the examination. Candidates presenting themselves after half an hour, after the commencement of examination will not be admitted to the Examination hall. Candidates should bring their Hall Ticket to the Examination for inspection by the chief superintendent.");
                    html.Append("</li>");
                    html.Append("<li class='fancy_list'>");
                    html.Append("Candidates are prohibited from writing anything on their Hall Tickets or question paper.");
                    html.Append("</li>");
                    html.Append("<li class='fancy_list'>");
                    html.Append("No candidate will be allowed to leave the Examination hall 1 ½ hour after the commencement of Examination. The Candidate who leaves the hall after handing over the answer book will not be allowed to re-enter the examination hall.");
                    html.Append("</li>");
                    html.Append("<li class='fancy_list'>");
                    html.Append("Candidates are for bidden from communicating with other examinees, if they do so their answer papers will not be valued and their conduct in the examination will be report to the Principal for taking disciplinary action as per rules.");
                    html.Append("</li>");
                    html.Append("<li class='fancy_list'>");
                    html.Append("Candidates are prohibited from bringing for bidden material such as hand written/Xerox/typed material/Cell phones etc. to the examination hall. They should not communicate with any other examinees or copy their answers. such candidates stand the risk of having all examination papers for which he/she appeared will be rejected by the college authorities and of being debarred from sitting for the college examinations for such period as decided by the college authorities.");
                    html.Append("</li>");
                    html.Append("<li class='fancy_list'>");
                    html.Append("Simple Mathematical and Physical table will be supplied to the candidates in mathematics and statistics examination on request. Candidates should not bring into the examination hall their own copies. Candidates are permitted to use scientific calculators for the above subjects only.");
                    html.Append("</li>");
                    html.Append("<li class='fancy_list'>");
                    html.Append("Candidates writing for the examination in their college should approach to the chief Superintendent of the Examination centre of their hall tickets three days before the commencement of examinations. Any Particulars noted in the hall tickets different from those given the application for the examination should be immediately reported to the Chief Superintendent by the candidate concerned.");
                    html.Append("</li>");
                    html.Append("</ol></td></tr>");
                    html.Append("<tr><td>" + AppendStudent(group, drsubjects, heldMonth, heldYear, dtsubjects) + "</td></tr>");
                    html.Append("</table>");
                }
            }
            html.Append("</div>");
            html.Append("<br/>" + General.AppendUtilityButtons(true, string.Empty));
        }
        return html.ToString();
    }
    /// <summary>
    /// Builds one hall-ticket block from the student's registration rows. It reads drsubjects[0]
    /// for name, father's name and roll number, so the caller must pass at least one row, as
    /// PrintHallTicket does.
    /// </summary>
    private string AppendStudent(string group, DataRow[] drsubjects, string heldMonth, string heldYear, DataTable dtsubjects)
    {
        StringBuilder html = new StringBuilder();
        html.Append("<div>");
        html.Append("<table width='100%'  class='htData' cellpadding='2' cellspacing='0'>");
        html.Append("<tr>");
        html.Append("<td style='width:15%' align='left'><img src='" + General.GetImagePath("collegeimages", "logo_small.gif") + "' border='0' width='75' height='75'/></td>");
        html.Append("<td style='width:65%' valign='top'>");
        html.Append("<table width='100%' cellpadding='2' cellspacing='0'>");
        html.Append("<tr><td align='center' class='reportHeading1'>" + General.CollegeName + "</td></tr>");
        html.Append("<tr><td align='center'><strong>University Examinations: " + HttpUtility.HtmlEncode(heldMonth) + "-" + HttpUtility.HtmlEncode(heldYear) + "</strong></td></tr>");
        html.Append("</table>");
        html.Append("</td>");
        html.Append("<td align='left' valign='top'><div style='border:solid 1px #000;padding:2px;text-align:center;font-size:16px;font-weight:bold'>HALL TICKET</div></td>");
        html.Append("</tr>");
        html.Append("<tr>");
        html.Append("<td colspan='3' valign='top' align='left'>");
        html.Append("<table width='100%' cellpadding='2' cellspacing='0'>");
        html.Append("<tr><td style='width:70%' valign='top'>");
        html.Append("<table width='100%' cellpadding='2' cellspacing='0'>");
        html.Append("<tr><td align='left' style='width:20%'><strong>Student Name</strong></td><td style='width:1%'>:</td><td><strong>" + HttpUtility.HtmlEncode(drsubjects[0]["studentname"].ToString()) + "</strong></td></tr>");
        html.Append("<tr><td align='left'><strong>Father's Name</strong></td><td>:</td><td>" + HttpUtility.HtmlEncode(drsubjects[0]["fathername"].ToString()) + "</td></tr>");
        html.Append("<tr><td align='left'><strong>Course</strong></td><td>:</td><td>" + HttpUtility.HtmlEncode(group) + "</td></tr>");
        html.Append("<tr><td align='left'><strong>College</strong></td><td>:</td><td>" + General.CollegeName + "</td></tr>");
        // The roll number is passed in the query string of the barcode page used as the image
        // source.
        html.Append("<tr><td colspan='2'>&nbsp;</td><td><img src='..\\Admissions\\barcode.aspx?code=" + drsubjects[0]["rollno"].ToString() + "' /></td></tr>");
        html.Append("<tr><td colspan='3'>&nbsp;</td></tr>");
        html.Append("<tr><td colspan='3' align='center' valign='top'>");
        html.Append("<table width='100%' style='border:solid 1px #ccc'  >");
        // Table start	
        html.Append("<tr class='reportHeading2'><td align='center'>Appearing Papers</td></tr>");
        html.Append("<tr><td align='left'>");
        html.Append("<table width='100%' cellpadding='2' cellspacing='0'>");

        int ctr = 1;
        // Only subjects with a positive id are kept, sorted by edate ascending, so papers are
        // listed in exam-date order.
        DataRow[] arrsubs = dtsubjects.Select("subjectid>0", "edate");
        foreach (DataRow dr in arrsubs)
        {
            // A subject is listed only if the student has a registration row with the same id, and
            // ctr numbers only the listed papers.
            foreach (DataRow dr1 in drsubjects)
            {
                if (dr["subjectid"].ToString() == dr1["subjectid"].ToString())
                {
                    html.Append("<tr>");
                    html.Append("<td class='cellBorder'>" + ctr + "</td>");
                    html.Append("<td class='cellBorder' align='left'>" + dr["subjectname"].ToString() + "</td>");
                    html.Append("<td class='cellBorder' align='left' align='center'>");
                    // A missing exam date shows "-". Otherwise the date prints as two-digit day
                    // and month and four-digit year separated by dots, followed by etime.
                    if (dr["edate"] != DBNull.Value)
                    {
                        html.Append(Convert.ToDateTime(dr["edate"]).ToString("dd.MM.yyyy") + " " + dr["etime"].ToString());
                    }
                    else
                    {
                        html.Append("-");
                    }
                    html.Append("</td>");
                    html.Append("</tr>");
                    ctr++;
                }

            }

        }
        html.Append("</table>");
        html.Append("</td></tr>");
        html.Append("</table>");
        html.Append("</td></tr>");
        html.Append("</table>");
        html.Append("</td>");
        html.Append("<td valign='top' align='center' >");
        html.Append("<table width='100%' cellpadding='2' cellspacing='0'>");
        html.Append("<tr><td style='font-size:14px;font-weight:bold'>Regd.Number<br/>" + HttpUtility.HtmlEncode(drsubjects[0]["rollno"].ToString()) + "</td></tr>");
        html.Append("<tr><td>");
        General gen = new General();
        // The photo path comes from General for this roll number, with "0" as the second argument.
        html.Append("<img src='" + gen.RetunStudentPhotoPath(drsubjects[0]["rollno"].ToString(), "0") + "' height='100' width='100'  border='0'/>");
        html.Append("</td></tr>");
        html.Append("<tr><td style='height:50px'>&nbsp;</td></tr>");
        html.Append("<tr><td>Controller of Examinations</td></tr>");
        html.Append("</table>");
        html.Append("</td>");
        html.Append("</tr>");
        html.Append("</table>");
        html.Append("</td>");
        html.Append("</tr>");
        html.Append("</table></div>");

        return html.ToString();
    }
}
