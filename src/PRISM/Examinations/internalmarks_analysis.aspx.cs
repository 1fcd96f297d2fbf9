/*
 * Builds an internal-marks analysis as HTML strings that client script fetches through
 * Ajax-callable methods on this page. Page_Load registers the page type for Ajax on every request
 * and, on first load, wires client handlers into the course/branch/semester selector. getExamNames
 * returns a drop-down of exams for a course and semester. ShowAnalysis loads subjects, students,
 * pass marks and marks, then computes each student's percentage and status. It places each student
 * in one of seven percentage bands and returns a summary table, a '~' separator, then seven hidden
 * popup lists.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text;
using Ajax;

public partial class Examinations_internalmarks_analysis : System.Web.UI.Page
{
    /// <summary>
    /// Data-access object; each method creates a fresh instance before using it rather than relying
    /// on a value left by an earlier request.
    /// </summary>
    private NsCAPDAL.CAPAdminDAL objDal;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registration sits outside the IsPostBack check, so it runs on every request and client
        // script can always call the members marked AjaxMethod.
        Utility.RegisterTypeForAjax(typeof(Examinations_internalmarks_analysis));
        if (!IsPostBack)
        {
            objDal = new NsCAPDAL.CAPAdminDAL();
            try
            {
                // The body element comes from the master page; the null check lets the page still
                // load if the master has no control with this id.
                HtmlGenericControl cBody = (HtmlGenericControl)Master.FindControl("MasterBody");
                if (cBody != null)
                {
                    cBody.Attributes.Add("onload", "_onBodyLoad()");
                }

                // These strings are client function calls run by the selector control. Course and
                // semester changes also refill the exam list because exams depend on both, while
                // branch and section changes only reset the view.
                CourseBranchSemester1.CourseMethods = "_onCancelClick();_fillExamTypes()";
                CourseBranchSemester1.BranchMethods = "_onCancelClick()";
                CourseBranchSemester1.SemesterMethods = "_onCancelClick();_fillExamTypes()";
                CourseBranchSemester1.SectionMethods = "_onCancelClick()";

            }
            catch (Exception ex)
            {
                // Any failure during setup is shown in the error label instead of breaking the
                // page.
                lblError.Text = "Error : " + ex.Message;
            }
        }
    }

    /// <summary>
    /// Returns ready-made HTML rather than data. The data set must hold at least four tables in
    /// this order: subjects, students, pass marks, marks.
    /// </summary>
    [AjaxMethod]
    public string ShowAnalysis(int CourseId, int BranchId, int SemesterId, int Section, int ExamId, string ExamName,string Course,string Branch
        ,string Semester)
    {
        StringBuilder sb = new StringBuilder();
        string Message = "";
        
        objDal = new NsCAPDAL.CAPAdminDAL();
        DataSet dsAnalysis = objDal.GetInternalMarks(CourseId, BranchId, SemesterId, Section, ExamId, ref Message);
        // A null result or fewer than four tables yields the "No data.." message instead of a
        // report.
        if (dsAnalysis != null && dsAnalysis.Tables.Count >= 4)
        {
                DataTable dtSubjects = dsAnalysis.Tables[0];
                DataTable dtStudents = dsAnalysis.Tables[1];
                DataTable dtPassMarks = dsAnalysis.Tables[2];
                DataTable dtMarks = dsAnalysis.Tables[3];
                // Subjects and students may exist with no mark rows yet; that case returns "Marks
                // not entered !".
                if (dtMarks.Rows.Count > 0)
                {
                    // The clone copies the subject schema but none of its rows. It is filled only
                    // with subjects that have at least one mark, and its row order fixes the
                    // column order of the header and of every student's mark row.
                    DataTable dtSubs = dtSubjects.Clone();
                    dtSubs.Columns.Add("PassMarks", typeof(System.Int32));

                    int TheoryMarks = 0;
                    int LabMarks = 0;
                    int PassMarks = 0;
                    double maxMarks = 0;

                    // Only the first pass-mark row is read. A DBNull value leaves its limit at
                    // zero, and Convert.ToInt16 throws for values outside the Int16 range.
                    if (dtPassMarks.Rows.Count > 0)
                    {
                        DataRow drPass = dtPassMarks.Rows[0];
                        if (drPass["TheoryMarks"] != System.DBNull.Value)
                        {
                            TheoryMarks = Convert.ToInt16(drPass["TheoryMarks"]);
                        }
                        if (drPass["LabMarks"] != System.DBNull.Value)
                        {
                            LabMarks = Convert.ToInt16(drPass["LabMarks"]);
                        }
                        if (drPass["PassMarks"] != System.DBNull.Value)
                        {
                            PassMarks = Convert.ToInt16(drPass["PassMarks"]);
                        }

                    }

                    StringBuilder sbSubs = new StringBuilder();
                    sbSubs.Append("<tr class='gvHeaderStyle'>");
                    // For each subject with marks, this adds one header cell and adds that
                    // subject's maximum to maxMarks. For example, three theory subjects at 25 and
                    // one lab at 50 give maxMarks 3×25+50 = 125.
                    foreach (DataRow dr in dtSubjects.Rows)
                    {
                        
                        // The filter is built by concatenating SubjectId unquoted, so it assumes a
                        // numeric id.
                        DataRow[] aMarks = dtMarks.Select("SubjectId=" + dr["SubjectId"].ToString());
                        // Only the character 'L' selects lab marks; any other subject type counts
                        // as theory.
                        char SubType = Convert.ToChar(dr["SubjectType"]);
                        if (aMarks.Length > 0)
                        {
                            DataRow drSub = dtSubs.NewRow();
                            drSub["SubjectId"] = dr["SubjectId"];
                            sbSubs.Append("<td>" + HttpUtility.HtmlEncode(dr["ShortForm"].ToString()) + "</td>");
                            if (SubType != 'L')
                            {
                                maxMarks += TheoryMarks;
                            }
                            else
                            {
                                maxMarks += LabMarks;
                            }
                            drSub["SubjectType"] = SubType;
                            dtSubs.Rows.Add(drSub);
                        }
                    }
                    sbSubs.Append("</tr>");

                    // There is one builder per band. Each becomes a hidden popup div numbered 1–7,
                    // and _divClose(n) and _showDetails(n,...) refer to it by that number.
                    StringBuilder sbfromzeroto40 = new StringBuilder();
                    StringBuilder sbfrom40to50 = new StringBuilder();
                    StringBuilder sbfrom50to60 = new StringBuilder();
                    StringBuilder sbfrom60to70 = new StringBuilder();
                    StringBuilder sbfrom70to80 = new StringBuilder();
                    StringBuilder sbfrom80to90 = new StringBuilder();
                    StringBuilder sbfrom90to100 = new StringBuilder();

                    // Each counter serves as both the running serial number inside its popup and
                    // the band total shown in the summary.
                    int slnofromzeroto40 = 0;
                    int slnofrom40to50 = 0;
                    int slnofrom50to60 = 0;
                    int slnofrom60to70 = 0;
                    int slnofrom70to80 = 0;
                    int slnofrom80to90 = 0;
                    int slnofrom90to100 = 0;

                    // This popup header row is the same for all seven bands apart from the div
                    // number and the close handler's argument.
                    sbfromzeroto40.Append("<div id='div1' style='width:95%;display:none;left:50px;top:100px;' class='popupTable'>");
                    sbfromzeroto40.Append("<table width='100%' class='innerTable' cellspacing='0' cellpadding='2'><tr class='gvHeaderStyle'><td style='width:5%'></td><td style='width:5%'>Sl.No</td><td style='width:15%' align='left'>Roll.No</td>");
                    sbfromzeroto40.Append("<td style='width:50%' align='left'>Name</td><td style='width:10%'>Status</td><td style='width:10%'>%</td><td align='right' style='font-family:Arial;font-size:16;color:Blue;cursor:hand' onclick='_divClose(1)'><b>X</b></td></tr>");

                    sbfrom40to50.Append("<div id='div2' style='width:95%;display:none;left:50px;top:100px;' class='popupTable'>");
                    sbfrom40to50.Append("<table width='100%' class='innerTable' cellspacing='0' cellpadding='2'><tr class='gvHeaderStyle'><td style='width:5%'></td><td style='width:10%'>Sl.No</td><td style='width:20%' align='left'>Roll.No</td>");
                    sbfrom40to50.Append("<td style='width:50%' align='left'>Name</td><td style='width:10%'>Status</td><td style='width:10%'>%</td><td align='right' style='font-family:Arial;font-size:16;color:Blue;cursor:hand' onclick='_divClose(2)'><b>X</b></td></tr>");

                    sbfrom50to60.Append("<div id='div3' style='width:95%;display:none;left:50px;top:100px;' class='popupTable'>");
                    sbfrom50to60.Append("<table width='100%' class='innerTable' cellspacing='0' cellpadding='2'><tr class='gvHeaderStyle'><td style='width:5%'></td><td style='width:10%'>Sl.No</td><td style='width:20%' align='left'>Roll.No</td>");
                    sbfrom50to60.Append("<td style='width:50%' align='left'>Name</td><td style='width:10%'>Status</td><td style='width:10%'>%</td><td align='right' style='font-family:Arial;font-size:16;color:Blue;cursor:hand' onclick='_divClose(3)'><b>X</b></td></tr>");

                    sbfrom60to70.Append("<div id='div4' style='width:95%;display:none;left:50px;top:100px;' class='popupTable'>");
                    sbfrom60to70.Append("<table width='100%' class='innerTable' cellspacing='0' cellpadding='2'><tr class='gvHeaderStyle'><td style='width:5%'></td><td style='width:10%'>Sl.No</td><td style='width:20%' align='left'>Roll.No</td>");
                    sbfrom60to70.Append("<td style='width:50%' align='left'>Name</td><td style='width:10%'>Status</td><td style='width:10%'>%</td><td align='right' style='font-family:Arial;font-size:16;color:Blue;cursor:hand' onclick='_divClose(4)'><b>X</b></td></tr>");

                    sbfrom70to80.Append("<div id='div5' style='width:95%;display:none;left:50px;top:100px;' class='popupTable'>");
                    sbfrom70to80.Append("<table width='100%' class='innerTable' cellspacing='0' cellpadding='2'><tr class='gvHeaderStyle'><td style='width:5%'></td><td style='width:10%'>Sl.No</td><td style='width:20%' align='left'>Roll.No</td>");
                    sbfrom70to80.Append("<td style='width:50%' align='left'>Name</td><td style='width:10%'>Status</td><td style='width:10%'>%</td><td align='right' style='font-family:Arial;font-size:16;color:Blue;cursor:hand' onclick='_divClose(5)'><b>X</b></td></tr>");

                    sbfrom80to90.Append("<div id='div6' style='width:95%;display:none;left:50px;top:100px;' class='popupTable'>");
                    sbfrom80to90.Append("<table width='100%' class='innerTable' cellspacing='0' cellpadding='2'><tr class='gvHeaderStyle'><td style='width:5%'></td><td style='width:10%'>Sl.No</td><td style='width:20%' align='left'>Roll.No</td>");
                    sbfrom80to90.Append("<td style='width:50%' align='left'>Name</td><td style='width:10%'>Status</td><td style='width:10%'>%</td><td align='right' style='font-family:Arial;font-size:16;color:Blue;cursor:hand' onclick='_divClose(6)'><b>X</b></td></tr>");

                    sbfrom90to100.Append("<div id='div7' style='width:95%;display:none;left:50px;top:100px;' class='popupTable'>");
                    sbfrom90to100.Append("<table width='100%' class='innerTable' cellspacing='0' cellpadding='2'><tr class='gvHeaderStyle'><td style='width:5%'></td><td style='width:10%'>Sl.No</td><td style='width:20%' align='left'>Roll.No</td>");
                    sbfrom90to100.Append("<td style='width:50%' align='left'>Name</td><td style='width:10%'>Status</td><td style='width:10%'>%</td><td align='right' style='font-family:Arial;font-size:16;color:Blue;cursor:hand' onclick='_divClose(7)'><b>X</b></td></tr>");

                    // Each student gets a mark row built in dtSubs order, a total, a percentage
                    // and a Pass/Fail status.
                    foreach (DataRow dr in dtStudents.Rows)
                    {
                        StringBuilder sbMarks = new StringBuilder();
                        double total = 0;
                        string Status = string.Empty;

                        sbMarks.Append("<tr>");
                        foreach (DataRow drSub in dtSubs.Rows)
                        {
                            // Marks are matched by quoted roll number and subject id, and only the
                            // first matching row is used.
                            DataRow[] aMarks = dtMarks.Select("RollNo='" + dr["RollNo"].ToString() + "' And SubjectId=" + drSub["SubjectId"].ToString());
                            if (aMarks.Length > 0)
                            {
                                // A negative mark is shown as absent ('A') and adds nothing to the
                                // total. A missing row shows "NC" and also adds nothing. In both
                                // cases the subject's maximum stays in maxMarks, which lowers the
                                // percentage.
                                int Marks = Convert.ToInt16(aMarks[0]["Marks"]);
                                if (Marks >= 0)
                                {
                                    sbMarks.Append("<td>" + Marks.ToString() + "</td>");
                                    total += Marks;
                                    // Only non-lab subjects below PassMarks set Fail. Lab marks,
                                    // absences and missing marks never do, and one failed theory
                                    // subject is enough.
                                    if (drSub["SubjectType"].ToString() != "L" && Marks < PassMarks)
                                    {
                                        Status = "Fail";
                                    }
                                }
                                else
                                {
                                    sbMarks.Append("<td class='absent'>A</td>");
                                }
                            }
                            else
                            {
                                sbMarks.Append("<td>NC</td>");
                            }
                        }
                        sbMarks.Append("</tr>");
                        // Example: marks of 20 (theory, max 25) and 40 (lab, max 50) give
                        // 60/75×100 = 80. If maxMarks is zero, the result is NaN or infinity,
                        // which matches none of the band tests below, so that student appears in
                        // no list.
                        double per = (total / maxMarks) * 100;
                        // Status stays empty unless a failing theory mark was found, so every
                        // other student is marked Pass.
                        if (Status == string.Empty)
                        {
                            Status = "Pass";
                        }
                        // The roll-number cell uses the markup returned by this call as is.
                        string link = General.AppendProfileLink(dr["RollNo"].ToString(), true);

                        // The band tests run in order, so the else-if chain makes the bands
                        // contiguous. For example, 39.5 falls in the first band because it is
                        // below 40, 59.99 falls in band three and 60 falls in band four. Exactly
                        // 100 goes in the last band, while anything above 100 or below 0 lands in
                        // none.
                        if (per >= 0 && per < 40)
                        {
                            slnofromzeroto40 = slnofromzeroto40 + 1;
                            // The ids img0_n and tr0_n share the same suffix, linking the expand
                            // image to the hidden detail row appended right after it. The prefix
                            // digit (0–6) is the band and n is the serial number.
                            sbfromzeroto40.Append("<tr><td><img src='../Images/plus.jpg' id='img0_" + slnofromzeroto40 + "' onclick='_onImageClick(this)' title='Expand to view marks'/></td><td>" + slnofromzeroto40 +
                                "</td><td align='left'>" + link + "</td>" +
                                 "<td align='left'>" + HttpUtility.HtmlEncode(dr["StudentName"].ToString()) + "</td><td>" + Status + "</td><td>" + per.ToString("0.00") + "</td></tr>");

                            // The detail row embeds a copy of the subject header row and this
                            // student's mark row as a nested table, spanning four columns under
                            // the image column.
                            sbfromzeroto40.Append("<tr id='tr0_" + slnofromzeroto40 + "' style='display:none'><td></td><td colspan='4'><table width='100%' class='popupTable' cellpadding='2'  cellspacing='0' >" + sbSubs.ToString() + sbMarks.ToString() + "</table></td></tr>");

                        }
                        else if (per > 39 && per < 50)
                        {
                            slnofrom40to50 = slnofrom40to50 + 1;
                            // The "#.00" format drops a leading zero only for values below 1, so
                            // within this band it prints the same as the "0.00" used in the first
                            // band.
                            sbfrom40to50.Append("<tr><td><img src='../Images/plus.jpg' id='img1_" + slnofrom40to50 + "' onclick='_onImageClick(this)' title='Expand to view marks'/></td><td>" + slnofrom40to50 + "</td><td align='left'>" + link + "</td><td align='left'>" + HttpUtility.HtmlEncode(dr["StudentName"].ToString()) + "</td>"
                                + "<td>" + Status + "</td><td>" + per.ToString("#.00") + "</td></tr>");

                            sbfrom40to50.Append("<tr id='tr1_" + slnofrom40to50 + "' style='display:none'><td></td><td colspan='4'><table width='100%' class='popupTable' cellpadding='2'  cellspacing='0'>" + sbSubs.ToString() + sbMarks.ToString() + "</table></td></tr>");
                        }
                        else if (per > 49 && per < 60)
                        {
                            slnofrom50to60 = slnofrom50to60 + 1;
                            sbfrom50to60.Append("<tr><td><img src='../Images/plus.jpg' id='img2_" + slnofrom50to60 + "' onclick='_onImageClick(this)' title='Expand to view marks'/></td><td>" + slnofrom50to60 + "</td><td align='left'>" + link + "</td><td align='left'>" + HttpUtility.HtmlEncode(dr["StudentName"].ToString()) + "</td>"
                                     + "<td>" + Status + "</td><td>" + per.ToString("#.00") + "</td></tr>");
                            sbfrom50to60.Append("<tr id='tr2_" + slnofrom50to60 + "' style='display:none'><td></td><td colspan='4'><table width='100%' class='popupTable' cellpadding='2'  cellspacing='0'>" + sbSubs.ToString() + sbMarks.ToString() + "</table></td></tr>");
                        }
                        else if (per > 59 && per < 70)
                        {
                            slnofrom60to70 = slnofrom60to70 + 1;
                            sbfrom60to70.Append("<tr><td><img src='../Images/plus.jpg' id='img3_" + slnofrom60to70 + "' onclick='_onImageClick(this)' title='Expand to view marks'/></td><td>" + slnofrom60to70 + "</td><td align='left'>" + link + "</td><td align='left'>" + HttpUtility.HtmlEncode(dr["StudentName"].ToString()) + "</td>"
                                     + "<td>" + Status + "</td><td>" + per.ToString("#.00") + "</td></tr>");
                            sbfrom60to70.Append("<tr id='tr3_" + slnofrom60to70 + "' style='display:none'><td></td><td colspan='4'><table width='100%' class='popupTable' cellpadding='2'  cellspacing='0'>" + sbSubs.ToString() + sbMarks.ToString() + "</table></td></tr>");
                        }
                        else if (per > 69 && per < 80)
                        {
                            slnofrom70to80 = slnofrom70to80 + 1;
                            sbfrom70to80.Append("<tr><td><img src='../Images/plus.jpg' id='img4_" + slnofrom70to80 + "' onclick='_onImageClick(this)' title='Expand to view marks'/></td><td>" + slnofrom70to80 + "</td><td align='left'>" + link + "</td><td align='left'>" + HttpUtility.HtmlEncode(dr["StudentName"].ToString()) + "</td>"
                                     + "<td>" + Status + "</td><td>" + per.ToString("#.00") + "</td></tr>");
                            sbfrom70to80.Append("<tr id='tr4_" + slnofrom70to80 + "' style='display:none'><td></td><td colspan='4'><table width='100%' class='popupTable' cellpadding='2'  cellspacing='0'>" + sbSubs.ToString() + sbMarks.ToString() + "</table></td></tr>");
                        }
                        else if (per > 79 && per < 90)
                        {
                            slnofrom80to90 = slnofrom80to90 + 1;
                            sbfrom80to90.Append("<tr><td><img src='../Images/plus.jpg' id='img5_" + slnofrom80to90 + "' onclick='_onImageClick(this)' title='Expand to view marks'/></td><td>" + slnofrom80to90 + "</td><td align='left'>" + link + "</td><td align='left'>" + HttpUtility.HtmlEncode(dr["StudentName"].ToString()) + "</td>"
                                     + "<td>" + Status + "</td><td>" + per.ToString("#.00") + "</td></tr>");
                            sbfrom80to90.Append("<tr id='tr5_" + slnofrom80to90 + "' style='display:none'><td></td><td colspan='4'><table width='100%' class='popupTable' cellpadding='2'  cellspacing='0'>" + sbSubs.ToString() + sbMarks.ToString() + "</table></td></tr>");
                        }
                        else if (per > 89 && per <= 100)
                        {
                            slnofrom90to100 = slnofrom90to100 + 1;
                            sbfrom90to100.Append("<tr><td><img src='../Images/plus.jpg' id='img6_" + slnofrom90to100 + "' onclick='_onImageClick(this)' title='Expand to view marks'/></td><td>" + slnofrom90to100 + "</td><td align='left'>" + link + "</td><td align='left'>" + HttpUtility.HtmlEncode(dr["StudentName"].ToString()) + "</td>"
                                     + "<td>" + Status + "</td><td>" + per.ToString("#.00") + "</td></tr>");
                            sbfrom90to100.Append("<tr id='tr6_" + slnofrom90to100 + "' style='display:none'><td></td><td colspan='4'><table width='100%' class='popupTable' cellpadding='2' cellspacing='0'>" + sbSubs.ToString() + sbMarks.ToString() + "</table></td></tr>");
                        }
                    }
                    // Every popup is closed here even if it received no students, so all seven
                    // divs are always present in the output.
                    sbfromzeroto40.Append("</table></div>");
                    sbfrom40to50.Append("</table></div>");
                    sbfrom50to60.Append("</table></div>");
                    sbfrom60to70.Append("</table></div>");
                    sbfrom70to80.Append("</table></div>");
                    sbfrom80to90.Append("</table></div>");
                    sbfrom90to100.Append("</table></div>");


                    // The summary table shows seven equal band headings, a spacer row, and then
                    // the count for each band.
                    sb.Append("<div id='tblReport'><table width='100%' cellpadding='0' cellspacing='1'>");
                    sb.Append("<tr class='gvHeaderStyle'><td style='width:14%'>0 - 39%</td><td style='width:14%'>40 - 49%</td><td style='width:14%'>50 - 59%</td>");
                    sb.Append("<td style='width:14%'>60 - 69%</td><td style='width:14%'>70 - 79%</td><td style='width:14%'>80 - 89%</td>");
                    sb.Append("<td style='width:14%'>90 - 100%</td></tr><tr><td colspan='7'>&nbsp;</td></tr>");

                    // Each count is clickable and passes its band number and its count to
                    // _showDetails, matching div1–div7 built above.
                    sb.Append("<tr><td><span class='spanLink' onclick='_showDetails(1,"+slnofromzeroto40 + ")'>" + slnofromzeroto40 + "</span></td><td><span class='spanLink' onclick='_showDetails(2," + slnofrom40to50 + ")'>" + slnofrom40to50 + "</span></td>");
                    sb.Append("<td><span class='spanLink' onclick='_showDetails(3,"+slnofrom50to60 + ")'>" + slnofrom50to60 + "</span></td>" + 
                              "<td><span class='spanLink' onclick='_showDetails(4,"+slnofrom60to70 + ")'>" + slnofrom60to70 + "</span></td>");
                    sb.Append("<td><span class='spanLink' onclick='_showDetails(5," + slnofrom70to80 + ")'>" + slnofrom70to80 + "</span></td>" +
                              "<td><span class='spanLink' onclick='_showDetails(6," + slnofrom80to90 + ")'>" + slnofrom80to90 + "</span></td>" +
                              "<td><span class='spanLink' onclick='_showDetails(7," + slnofrom90to100 + ")'>" + slnofrom90to100 + "</span></td></tr>");
                    
                    // The '~' marks the boundary in the returned string between the summary table
                    // and the seven popup divs that follow it.
                    sb.Append("</table></div>~");
                    sb.Append(sbfromzeroto40.ToString());
                    sb.Append(sbfrom40to50.ToString());
                    sb.Append(sbfrom50to60.ToString());
                    sb.Append(sbfrom60to70.ToString());
                    sb.Append(sbfrom70to80.ToString());
                    sb.Append(sbfrom80to90.ToString());
                    sb.Append(sbfrom90to100.ToString());
                }
                else
                {
                    // This is reached when all four tables exist but the marks table is empty.
                    sb.Append("<span class='style24'>Marks not entered !</span>");
                }
        }
        else
        {
            sb.Append("<span class='style24'>No data..</span>");
        }
        // Every path returns a non-empty HTML fragment: the full report, "Marks not entered !" or
        // "No data..".
        return sb.ToString();
    }

    /// <summary>
    /// Returns a select element with id ddlExam: a placeholder option with value 0, followed by one
    /// option per exam row, with the values attribute-encoded and the names HTML-encoded.
    /// </summary>
    [AjaxMethod]
    public string getExamNames(int CourseId, int SemesterId)
    {
        string str = "";
        DataSet ds = new DataSet();
        try
        {
            objDal = new NsCAPDAL.CAPAdminDAL();
            ds = objDal.GetInternalExams(CourseId, SemesterId);
            // Reading Tables[0] throws when the data set has no tables. That exception is caught
            // below and returned as text instead of going to this else branch.
            if (ds != null && ds.Tables[0] != null)
            {
                str = "<select id='ddlExam'><option value='0'>-Select Exam-</option>";
                // The markup is built by repeated string concatenation, one option per row. Zero
                // rows still produce a select holding only the placeholder.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    str = str + "<option value='" + HttpUtility.HtmlAttributeEncode(ds.Tables[0].Rows[i]["ExamId"].ToString()) + "'>" + HttpUtility.HtmlEncode(ds.Tables[0].Rows[i]["ExamName"].ToString()) + "</option>";
                }
                str = str + "</select>";
            }
            else
            {
                // This message is returned when the data-access call gives back null.
                str = "Databse error !";
            }
            return str;
        }
        catch (Exception ex)
        {
            // Errors are returned as text rather than thrown, so the client receives a string in
            // every case and must tell an error message apart from select markup.
            return "Error encountered:" + ex.Message;
        }
    }
}
