/*
 * Builds HTML report fragments of external exam marks, grades, SGPA and CGPA for a course, branch,
 * batch and section, each returned as one string by an [AjaxMethod] that client script calls.
 * Every report method loads a DataSet through a data-access object, adds computed columns such as
 * MarksPercent, sgpa, cgpa or result to a table in a first pass, and calls AcceptChanges. A second
 * pass then selects and sorts rows by those computed columns and writes one table row per student.
 * The first pass must finish before the sort, because the sort key only exists once it is filled.
 * Supply (re-exam) rows from General.ShowStudentsSupplyDetails feed hover pop-ups, and the
 * showType argument decides which finished rows are kept.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb;
using NsCAPDAL;
using Ajax;
public partial class Examinations_externalmarks_report : System.Web.UI.Page
{
    /// <summary>
    /// Data-access object used by the two _Old methods; each method assigns a new instance before
    /// calling it, so nothing read from it carries over between calls.
    /// </summary>
    NsCAPDAL.CAPOldData objDal;
    /// <summary>
    /// Data-access object for the newer report methods; several methods assign it twice, and only
    /// the latest instance is used for the queries that follow.
    /// </summary>
    NsCAPDAL.CAPAdminDAL objAdmin;
    /// <summary>
    /// Runs on every request, so the Ajax registration is always in place; the body onload hook is
    /// added only on the first, non-postback load.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registers this page type with the Ajax library so the methods marked [AjaxMethod] get
        // client-side proxies that page script can call and receive the HTML string from.
        Ajax.Utility.RegisterTypeForAjax(typeof(Examinations_externalmarks_report));
		if (!IsPostBack)
		{
			// The master page may not contain a control with this id, in which case FindControl
			// returns null and the onload hook is skipped instead of throwing.
			HtmlGenericControl bodyTag = (HtmlGenericControl) Master.FindControl("MasterBody");
			if (bodyTag != null)
			{
				// Makes the browser call the client function _onBodyLoad() once the page body has
				// loaded.
				bodyTag.Attributes.Add("onload","_onBodyLoad()");
			}
		}
    }
    /// <summary>
    /// Single-semester marks report built from a wide marks table in which every column from index
    /// 2 on is one subject, named as text, an underscore and a numeric subject id. A first pass
    /// stores each student's MarksPercent, and a second pass renders IM, EM and Cr. cells per
    /// subject followed by total marks, total credits, P/F and percent. Rows come from at most two
    /// marks rows per student, ordered by ExamType.
    /// </summary>
    [AjaxMethod]
    public string ShowExternalMarks_Old(int CourseId, int BranchId, int SemesterId /* current semester */, int MarksSemester /* any X semester */, int Section, int batch,string SelectedSemester, string CurrentSemester,string sorting)
    {
        StringBuilder sb = new StringBuilder();
        objDal = new NsCAPDAL.CAPOldData();
        // The returned set is read as table 0 = students, table 1 = marks rows (one per student
        // and exam type), table 2 = a per-student grid laid out with the same columns as table 1.
        DataSet dsMarks = objDal.GetExternalMarks(CourseId, BranchId, MarksSemester, SemesterId, Section, batch);
        if (dsMarks != null && dsMarks.Tables.Count > 0)
        {
            objAdmin = new CAPAdminDAL();
            int totalMax = 0;
            // Looks up the total credits for MarksSemester; totalMax stays 0 when the table is
            // null or has no matching row, and the header cell is then left empty.
            DataTable dtCredits = objAdmin.GetSemesterCredits(CourseId, BranchId, MarksSemester, batch);
            if (dtCredits != null)
            {
                DataRow[] drCred = dtCredits.Select(String.Concat("SemesterId=", MarksSemester));
                if (drCred.Length > 0)
                {
                    totalMax = Convert.ToInt16(drCred[0]["TotalCredits"]);
                }
            }
            DataTable dtStudents = dsMarks.Tables[0];
            DataTable dtMarks = dsMarks.Tables[1];
            DataTable dtSubjects = dsMarks.Tables[2];
            // Added so that students can later be ordered by percent through DataTable.Select; it
            // stays DBNull for students without any marks row.
            dtStudents.Columns.Add("MarksPercent", typeof(double));
            // Loops below start at column 2, so the first two columns of the marks table are
            // treated as keys and not as subjects.
            int colCount = dtMarks.Columns.Count;
            if (dtMarks.Rows.Count > 0)
            {
                double totalMarks = 0;
                DataColumnCollection dcc = dtMarks.Columns;
                General gen = new General();
                // The maximum marks for the whole semester, derived by General.MaxMarks from the
                // marks table's columns; it is the denominator of every percent and is printed in
                // the Total Marks header.
                totalMarks = General.MaxMarks(dcc, CourseId, SemesterId, batch);
                // Serial number shown in the Sl.No column; it starts at 1 and is increased once
                // per rendered student.
                int i = 1;
                int passed=0, failed=0;
                foreach (DataRow dr in dtStudents.Rows)
                {
                    // Sorting by ExamType makes drs[0] the first exam row and drs[1], when
                    // present, the second one whose values are added on top.
                    DataRow[] drs = dtMarks.Select("StudentId=" + dr["StudentId"].ToString(), "ExamType");
                    if (drs.Length > 0)
                    {
                        int totalObMarks = 0;
                        // Sums every subject column. A first-row value counts only when it is
                        // numeric and neither "0" nor "-1"; for example values 45, -1 and a
                        // non-numeric text give 45.
                        for (int j = 2; j < colCount; j++)
                        {
                            // Both strings default to "0", so a DBNull cell or a missing second
                            // row adds nothing to the total.
                            string strMarks="0",strSupply = "0";
                            if (drs[0][j] != DBNull.Value)
                            {
                                strMarks = drs[0][j].ToString();
                            }
                            if (strMarks != "0" && strMarks != "-1" && General.IsNumber (strMarks))
                            {
                                totalObMarks += Convert.ToInt16(strMarks);
                            }
                            // A second row's value is added when it is numeric and not "0"; the
                            // "-1" check applied to the first row is not repeated here.
                            if (drs.Length > 1)
                            {
                                if (drs[1][j] != DBNull.Value)
                                {
                                    strSupply = drs[1][j].ToString();
                                }
                                if (strSupply != "0" && General.IsNumber (strSupply))
                                {
                                    totalObMarks += Convert.ToInt16(strSupply);
                                }
                            }
                        }
                        double percent = 0;
                        // Guards the division, so a semester whose maximum marks work out to 0
                        // gives every student 0 percent.
                        if (totalMarks > 0)
                        {
                            // The cast to double avoids integer division; for example 420 obtained
                            // out of 600 gives 70.
                            percent = (double)totalObMarks / totalMarks * 100;
                        }
                        dr["MarksPercent"] = percent;
                    }
                }

                // Commits the computed MarksPercent values before the rows are selected and sorted
                // below.
                dtStudents.AcceptChanges();
                sb.Append("<div id='tblReport' style='background-color:White;overflow-x:scroll;width:1000px;float:left' >");
                // User-supplied semester names are HTML-encoded before they enter the markup; an
                // empty CurrentSemester falls back to "Batch" followed by the batch number.
                string rpTitle = HttpUtility.HtmlEncode(SelectedSemester.ToUpper()) + " EXTERNAL MARKS SATETEMENT FOR " + (CurrentSemester != "" ? HttpUtility.HtmlEncode(CurrentSemester) : " Batch " + batch);
                sb.Append(General.ReportHead(rpTitle));
                // Three cells per subject plus three leading cells and six more; with 5 subject
                // columns (colCount 7) this is 15 + 3 + 4 + 2 = 24, and after the later
                // subtraction of 4 it becomes 20, the colspan of the pass and fail summary rows.
                int totCols = ((colCount-2)*3)+3 + 4 + 2;
                sb.Append("<table  cellspacing='0' cellpadding='1' border='0' id='tblMarks' cols='"+totCols+"'>");
                sb.Append("<tr class='reportHeading2WithBackground'><td class='headcellBorder'>Sl.No</td><td class='headcellBorder' align='left'>Roll.No</td><td align='left' class='headcellBorder'>Student Name</td>");
                // One slot per subject column, indexed by column position minus 2; a slot stays 0
                // when the column name has no numeric part after the underscore.
                int[] subjectIds = new int[colCount - 2];
                for (int j = 2; j < colCount; j++)
                {
                    string columnName = dtMarks.Columns[j].ColumnName;
                    // Splits the column name at underscores; the first part becomes the visible
                    // subject heading and the second, when numeric, the subject id used to match
                    // supply rows.
                    string[] arr = columnName.Split('_');
                    sb.Append("<td align='center' colspan='3' class='headcellBorder'>" + arr[0] + "</td>");
                    if (arr.Length > 1)
                    {
                        if (General.IsNumber(arr[1]))
                        {
                            subjectIds[j - 2] = int.Parse(arr[1]);
                        }
                    }
                }
                // Reduces the colspan computed above by 4; the result is only used for the two
                // summary rows at the end.
                totCols -= 4;
                sb.Append("<td class='headcellBorder'>Total Marks<br>[ " + totalMarks + " ]</td><td class='headcellBorder'>Total Credits<br>" + (totalMax > 0 ? totalMax.ToString() : "") + "</td><td class='headcellBorder'>Result</td><td class='headcellBorder'>%</td></tr>");
                // Second header row: three blank cells under Sl.No, Roll.No and Name, then IM, EM
                // and Cr. under each subject so the layout matches the data rows.
                sb.Append("<tr class='reportHeading2WithBackground'><td class='headcellBorder'>&nbsp;</td><td class='headcellBorder'>&nbsp;</td><td class='headcellBorder'>&nbsp;</td>");
                for (int j = 2; j < colCount; j++)
                {
                    sb.Append("<td align='center' class='headcellBorder'>IM</td><td class='headcellBorder'>EM</td><td class='headcellBorder'>Cr.</td>");
                }
                sb.Append("<td colspan='4' class='headcellBorder'>&nbsp;</td></tr>");
                // Filled by one of the two Select calls below; both skip students whose RollNo is
                // empty.
                DataRow[] sortedStudents=null;
				if (sorting != "")
				{
			        // The sorting text is appended to the sort expression as the direction, so it
			        // is expected to be a direction keyword such as ASC or DESC.
			        sortedStudents = dtStudents.Select("RollNo<>''", "MarksPercent " +sorting);
				}
				else
				{
			        // Without a sort direction the rows come back in the table's default order.
			        sortedStudents = dtStudents.Select("RollNo<>''");
				}
				
                // Fetched once for the whole class and then filtered in memory per student and
                // subject inside the loop.
                DataTable dtSupplyDetails = gen.ShowStudentsSupplyDetails(CourseId, BranchId, SemesterId, MarksSemester, batch,0,0);
                foreach (DataRow dr in sortedStudents)
                {
                    sb.Append("<tr><td class='cellBorder'>" + i + "</td><td align='left' class='cellBorder'>");
                    sb.Append(General.AppendProfileLink (dr["RollNo"].ToString(), true) + "</td><td align='left' class='cellBorder'>" + dr["StudentName"].ToString() +"</td>");
                    // Repeats the first-pass lookup in the same ExamType order, so row 0 and row 1
                    // mean the same here as when the percent was computed.
                    DataRow[] drMarks = dtMarks.Select("StudentId=" + dr["StudentId"].ToString(), "ExamType");
					// Reads the per-student grid from table 2 at the same column index as the
					// marks, so both tables must keep the same subject column order; its value
					// fills the Cr. cell.
					DataRow[] drAttendance = dtSubjects.Select("StudentId=" + dr["StudentId"].ToString());
                    if (drMarks.Length > 0)
                    {
                        // Obtained total for the Total Marks cell, built with the same inclusion
                        // rules as the first pass.
                        int totalObMarks = 0;
                        int totalIntCredits = 0;
                        // Cleared as soon as any subject has empty or "0" credits, which turns the
                        // whole row red and counts the student as failed.
                        bool bPassed = true;
                        for (int j = 2; j < colCount; j++)
                        {
                            // A DBNull first-row value means the student has no entry for this
                            // subject, and three dashes are written instead of the cells.
                            if (drMarks[0][j] != DBNull.Value)
                            {
                                bool isPassed = true;
                                string strMarks="0",strSupply = "0";
                                strMarks = drMarks[0][j].ToString();
                                // Same inclusion rule as the first pass: numeric values other than
                                // "0" and "-1" are summed.
                                if (strMarks != "0" && strMarks != "-1" && General.IsNumber (strMarks))
                                {
                                    totalObMarks += Convert.ToInt16(strMarks);
                                }
                                if (drMarks.Length > 1)
                                {
                                    if (drMarks[1][j] != DBNull.Value)
                                    {
                                        strSupply = drMarks[1][j].ToString();
                                    }
                                    // As in the first pass, the second row skips only "0" and
                                    // non-numeric values.
                                    if (strSupply != "0" && General.IsNumber (strSupply))
                                    {
                                        totalObMarks += Convert.ToInt16(strSupply);
                                    }
                                }	
								// Credits text for this subject; numeric values are summed into
								// the Total Credits cell after trimming.
								string strIntCredits = drAttendance[0][j].ToString();
								if (General.IsNumber (strIntCredits))
								{
									totalIntCredits += Convert.ToInt16(strIntCredits.Trim ());
								}
								// Empty or "0" credits mark this subject as failed and also fail
								// the student as a whole.
								if (strIntCredits == "" || strIntCredits== "0")
								{
										isPassed = false;		
										bPassed = false;	
								}
								// Supply history for this student and subject, matched through the
								// id parsed from the column name; a subject id of 0 finds nothing.
								DataRow[] drSupply = dtSupplyDetails.Select ("StudentId=" + dr["StudentId"].ToString() + " And SubjectId=" + subjectIds[j-2]);
								StringBuilder sbSupply = new StringBuilder();
								bool bSupplyFound = false;
								if (drSupply.Length>0)
								{
									bSupplyFound = (drSupply.Length>0?true:false);
									// Builds the hidden pop-up table with one Month/Year and Marks
									// row per supply record; it is placed inside the EM cell
									// further down.
									sbSupply.Append ("<table cellspacing=0 cellpadding=2 style=background-color:Pink;color:Pink;color:Black>");
									sbSupply.Append ("<tr class=reportHeading2WithBackground><td class=cellBorder>Month/Year</td><td class=cellBorder>Marks</td></tr>");
									foreach (DataRow drRow in drSupply)
									{
										sbSupply.Append ("<tr><td class=cellBorder>" +drRow["MonthAndYear"] + "</td><td class=cellBorder>" + drRow["ObtainedMarks"] +  "</td>"
											);
									}
									sbSupply.Append ("</table>");
								}
								// Without supply history the colour depends on the credits text
								// alone: red when it is exactly "0", blue otherwise.
								if (!bSupplyFound)
								{
                                
	                                // Column order is IM, EM, Cr.: the second exam-type value
	                                // fills the IM cell, the first row's value the EM cell, and
	                                // the credits text the third cell.
	                                sb.Append("<td style='color:" + (strIntCredits=="0"?"Red":"Blue") + "' nowrap='nowrap' style='width:20px' class='cellBorder'>" + strSupply + "</td>");
	                                // A first-row value of "-1" is displayed as the letter A
	                                // instead of the number.
	                                sb.Append("<td style='color:" + (strIntCredits=="0"?"Red":"Blue") + "' nowrap='nowrap' style='width:20px' class='cellBorder'>" + (strMarks=="-1"? "A" : strMarks ) +"</td>");
	                                sb.Append("<td style='color:" + (strIntCredits=="0"?"Red":"Blue") + "' nowrap='nowrap' style='width:20px' class='cellBorder'>" + strIntCredits +"</td>");
								}
								else
								{
								
	                                // With supply history the colour follows isPassed, and the EM
	                                // cell is bold and underlined to show that details exist.
	                                sb.Append("<td style='color:" + (isPassed?"Blue":"red") + ";' nowrap='nowrap' style='width:20px' class='cellBorder'>" + strSupply + "</td>");
	                                // The mouse handlers receive the cell itself; the pop-up is
	                                // the hidden absolutely positioned div written inside that
	                                // same cell.
	                                sb.Append("<td style='color:" + (isPassed?"Blue":"red") + ";' nowrap='nowrap' style='width:20px' class='cellBorder' onmouseover='_showSupplyDetails(this)' onmouseout='_hideSupplyDetails(this)'><b><u>");
									sb.Append((strMarks=="-1"? "A" : strMarks ) + "</b></u><div style='display:none;position:absolute;z-index:999'>" + sbSupply.ToString () + "</div></td>");
	                                sb.Append("<td style='color:" + (isPassed?"Blue":"red") + ";' nowrap='nowrap' style='width:20px' class='cellBorder'>" + strIntCredits +"</td>");
	                            }
                            }
                            else
                            {
    							sb.Append("<td nowrap='nowrap' class='cellBorder'>-</td>");
    							sb.Append("<td nowrap='nowrap' class='cellBorder'>-</td>");
    							sb.Append("<td nowrap='nowrap' class='cellBorder'>-</td>");
    						}
                        }

						// Every student who has at least one marks row is counted as passed or
						// failed; students without marks are not counted.
						if (bPassed == true)
							passed++;
						else
							failed++;

                        // Reads back the percent stored in the first pass; for example 72.5 prints
                        // as 72.50 and 0 as .00 with the "#.00" format.
                        double percent = double.Parse(dr["MarksPercent"].ToString());
                        sb.Append("<td style='color:" + (bPassed==true?"blue":"red") + "' class='cellBorder'>" + totalObMarks + "</td>");
                        sb.Append("<td style='color:" + (bPassed==true?"blue":"red") + "' class='cellBorder'>" + totalIntCredits  + "</td>");
                        sb.Append("<td style='color:" + (bPassed==true?"blue":"red") + "' class='cellBorder'>" + (bPassed==true?"P":"F") + "</td>");
                        sb.Append("<td>" + percent.ToString("#.00") + "</td>");
                    }
                    else
                    {
                        // Students without marks still get three blank cells per subject plus four
                        // total cells, so their row stays aligned with the header.
                        for (int j = 2; j < colCount; j++)
                        {
                            sb.Append("<td align='left' class='cellBorder'>&nbsp;</td><td class='cellBorder'>&nbsp;</td><td class='cellBorder'>&nbsp;</td>");
                        }
                        sb.Append("<td class='cellBorder'>&nbsp;</td><td class='cellBorder'>&nbsp;</td><td class='cellBorder'>&nbsp;</td><td class='cellBorder'>&nbsp;</td>");
                    }
                    // Increased for every rendered student, whether or not marks were found.
                    i++;
                    sb.Append("</tr>");
                }
                // Summary rows: a two-column label followed by one cell spanning the remaining
                // columns as computed in totCols.
                sb.Append("<tr><td colspan='2' align='right' class='headcellBorder'>No.Of Passed: </td>");
                sb.Append("<td align='left' style='color:blue' colspan='" + totCols + "' class='cellBorder'>" + passed + "</td></tr>");
                sb.Append("<tr><td colspan='2' align='right' class='headcellBorder'>No.Of Failed: </td>");
                sb.Append("<td align='left' style='color:red' class='cellBorder' colspan='" + totCols + "'>" + failed + "</td></tr>");
                sb.Append("</table></div><br>");
                sb.Append(General.AppendUtilityButtons(true, "_onCancelClick()"));
            }
        }
        else
        {
            // Reached only when no data set or no tables came back; the semester name is
            // HTML-encoded before display.
            sb.Append("<br><span class='style24'>No data to " + HttpUtility.HtmlEncode(SelectedSemester) + " !</span>");
        }
        return sb.ToString ();
    }

    /// <summary>
    /// Single-semester marks report built from row-per-subject data: each marks row holds IMarks,
    /// EMarks, subjectcredits, totalmaxmarks and a P/F result for one student and subject. A first
    /// pass stores per-student maximum marks, registered credits and percent; a second pass renders
    /// each student into its own builder so the row can be dropped by the showType filter.
    /// hostelers adds a Hostel/Room column and limits the list to students with a room; subjectid
    /// is handed to the query.
    /// </summary>
    [AjaxMethod]
    public string ShowExternalMarks(int CourseId, int BranchId, int SemesterId /* current semester */, int MarksSemester /* any X semester */,
        int Section, int batch,string SelectedSemester, string CurrentSemester,string sorting,string showType,bool hostelers, int subjectid)
    {

        StringBuilder sb = new StringBuilder();
        objAdmin = new CAPAdminDAL();
        // The set is read as table 0 = students, table 1 = marks rows, table 2 = subjects with
        // ShortForm and SubjectId; the per-student totals are derived from table 1 below.
        DataSet dsMarks = objAdmin.GetExternalMarks(CourseId, BranchId, MarksSemester, SemesterId, Section, batch,subjectid);

        if (dsMarks != null && dsMarks.Tables.Count > 0)
        {
            objAdmin = new CAPAdminDAL();
            double totalMax = 0;
            double totalObMarks=0;
            DataTable dtStudents = dsMarks.Tables[0];
            DataTable dtMarks = dsMarks.Tables[1];
            DataTable dtSubjects = dsMarks.Tables[2];
            DataTable dtStudCredits = dsMarks.Tables[3];
            DataTable dtSemCredits = dsMarks.Tables[5];
            // Three computed columns: maxmarks (short), maxcredits and MarksPercent, all filled in
            // the first pass and read back when rendering.
            dtStudents.Columns.Add("maxmarks", typeof(short));
            dtStudents.Columns.Add("maxcredits", typeof(double));
            dtStudents.Columns.Add("MarksPercent", typeof(double));
            // Taken from the subjects table; it is used only to size the colspan of the summary
            // rows.
            int colCount = dtSubjects.Columns.Count;
            double filledCredits=0;
            if (dtMarks.Rows.Count > 0)
            {
                double percent;
                object val;
                General gen = new General();
                int i = 1;
                int passed = 0, failed = 0;
                // First pass: each total is recomputed from zero per student with
                // DataTable.Compute, which yields DBNull when no row matches the filter.
                foreach (DataRow dr in dtStudents.Rows)
                {
                    percent=0;
                    totalMax=0;totalObMarks=0;filledCredits=0;
                    // subject total
                    val = dtMarks.Compute("sum(totalmaxmarks)", "studentid=" + dr["studentid"].ToString());
                    if (val!=null && val!=DBNull.Value)
                    {
                        // Maximum marks are summed over every subject row of the student, whatever
                        // marks were entered.
                        totalMax+=Convert.ToInt16(val);
                    }
                    
                    // credits
                    val = dtMarks.Compute("sum(subjectcredits)", "studentid=" + dr["studentid"].ToString());
                    if (val!=null && val!=DBNull.Value)
                    {
                        // Registered credits of the student, summed over all of the student's
                        // subject rows regardless of result.
                        filledCredits = Convert.ToDouble(val);
                    }
                    
                    // external
                    val = dtMarks.Compute("Sum(EMarks)", "StudentId=" + dr["StudentId"].ToString() + " And EMarks>0");
                    if (val!=null && val!=DBNull.Value)
                    {
                        totalObMarks+=Convert.ToDouble(val);
                    }
                        
                    // internal
                    val = dtMarks.Compute("Sum(IMarks)", "StudentId=" + dr["StudentId"].ToString() + " And IMarks>0");
                    if (val != null && val!=DBNull.Value)
                    {
                        totalObMarks+=Convert.ToDouble(val);
                    }

                    percent = 0;
                    if (totalMax > 0)
                    {
                        // Obtained internal plus external marks over the student's maximum; for
                        // example 540 of 750 gives 72.
                        percent = totalObMarks / totalMax * 100;
                    }
                    // Stored on the row so the percent can drive the sort and the two totals can
                    // be read back while rendering.
                    dr["MarksPercent"]=percent;
                    dr["maxmarks"]=totalMax;
                    dr["maxcredits"]=filledCredits;
                }

                // Commits the computed columns so the Select calls below see them.
                dtStudents.AcceptChanges();
                sb.Append("<div id='tblReport' style='background-color:White;overflow-x:scroll;width:1024px;float:left' >");
                string rpTitle = HttpUtility.HtmlEncode(SelectedSemester.ToUpper()) + " EXTERNAL MARKS SATETEMENT FOR " + (CurrentSemester != "" ? HttpUtility.HtmlEncode(CurrentSemester) : " Batch " + batch);
                sb.Append(General.ReportHead(rpTitle));
                // Same formula as in ShowExternalMarks_Old, with colCount taken from the subjects
                // table instead of the marks table.
                int totCols = ((colCount-2)*3)+3 + 4 + 2;
                sb.Append("<table  cellspacing='0' cellpadding='1' border='0' id='tblMarks'>");
                sb.Append("<tr class='reportHeading2WithBackground'>");
                sb.Append("<td class='headcellBorder'>Sl.No</td>");
                sb.Append("<td class='headcellBorder' align='left'>Roll.No</td>");
                sb.Append("<td align='left' class='headcellBorder'>Student Name</td>");
                // The optional Hostel/Room column is added in both header rows and in each data
                // row; all three places must change together to keep the columns aligned.
                if (hostelers)
                {
                    sb.Append("<td align='left' class='headcellBorder'>Hostel/Room.No</td>");
                }
                // One three-column heading per subject row, in subjects-table order; the data
                // cells are written in the same order.
                foreach (DataRow drRow in dtSubjects.Rows)
                {
                    sb.Append("<td align='center' colspan='3' class='headcellBorder'>" + drRow["ShortForm"].ToString ()+ "</td>");
                }
                totCols -= 4;
                sb.Append("<td class='headcellBorder'>Total Marks</td>");
                sb.Append("<td class='headcellBorder'>Total Credits</td>");
                sb.Append("<td class='headcellBorder'>Result</td>");
                sb.Append("<td class='headcellBorder'>%</td>");
                sb.Append("</tr>");
                sb.Append("<tr class='reportHeading2WithBackground'>");
                sb.Append("<td class='headcellBorder'>&nbsp;</td>");
                sb.Append("<td class='headcellBorder'>&nbsp;</td>");
                sb.Append("<td class='headcellBorder'>&nbsp;</td>");
                if (hostelers)
                {
                    sb.Append("<td class='headcellBorder'>&nbsp;</td>");
                }
                foreach(DataRow drRow in dtSubjects.Rows)
                {
                    sb.Append("<td align='center' class='headcellBorder'>IM</td><td class='headcellBorder'>EM</td><td class='headcellBorder'>Cr.</td>");
                }
                sb.Append("<td colspan='4' class='headcellBorder'>&nbsp;</td></tr>");
                DataRow[] sortedStudents=null;
                // Without hostel mode students need a non-empty RollNo; with it they need a roomno
                // other than "-". Either way the default order is rollno and a sorting direction
                // switches it to MarksPercent.
                if (!hostelers)
                {
                    if (sorting != "")
				    {
			            sortedStudents = dtStudents.Select("RollNo<>''", "MarksPercent " +sorting);
				    }
				    else
				    {
			            sortedStudents = dtStudents.Select("RollNo<>''", "rollno");
				    }
				}
				else
				{
                    if (sorting != "")
				    {
			            sortedStudents = dtStudents.Select("roomno<>'-'", "MarksPercent " +sorting);
				    }
				    else
				    {
			            sortedStudents = dtStudents.Select("roomno<>'-'", "rollno");
				    }
				}
                // Supply history for all students of the semester, fetched once and filtered per
                // student and subject.
                DataTable dtSupplyDetails = gen.ShowStudentsSupplyDetails(CourseId, BranchId, SemesterId, MarksSemester, batch,0,0);
                foreach (DataRow dr in sortedStudents)
                {
                    // Each student's row is collected separately, because whether it is shown
                    // depends on the pass or fail state known only after all subjects are
                    // processed.
                    StringBuilder sbStudent = new StringBuilder();
                    sbStudent.Append("<tr><td class='cellBorder'>" + i + "</td>");
                    sbStudent.Append("<td align='left' class='cellBorder'>");
                    sbStudent.Append(General.AppendProfileLink (dr["RollNo"].ToString (), true));
                    sbStudent.Append("</td>");
                    sbStudent.Append("<td align='left' class='cellBorder'>" + dr["StudentName"].ToString() + "</td>");
                    if (hostelers)
                    {
                        sbStudent.Append("<td align='left' class='cellBorder'>" + dr["hostelname"].ToString() + "/" + dr["roomno"].ToString() + "</td>");
                    }
                    // Used only to decide whether the student has any marks rows at all;
                    // per-subject values come from the lookup inside the loop.
                    DataRow[] drMarks = dtMarks.Select("StudentId=" + dr["StudentId"].ToString());
                    bool bPassed = true;
                    if (drMarks.Length > 0)
                    {
                        // Reads back the totals stored in the first pass for the Total Marks and
                        // Total Credits cells.
                        totalMax = Convert.ToInt16(dr["maxmarks"]);
                        filledCredits = Convert.ToDouble(dr["maxcredits"]);                        
                        int totalInt = 0;
                        // Credits of subjects with result P only; shown against the registered
                        // credits as earned/registered.
                        double totalSubCredits = 0;
                        foreach(DataRow drSub in dtSubjects.Rows)
                        {
                            bool isPassed = true;
                            bool subjectExists = true;
                            int exMarks=0, inMarks=0;
                            double subCredits=0;
                            char result;
                            string strSubType = drSub["subjecttype"].ToString ();
                            if (subjectExists)
                            {
                                // The student's row for this subject; when none exists the three
                                // cells show dashes.
                                DataRow[] subData = dtMarks.Select("StudentId=" + dr["StudentId"].ToString() + " And SubjectId=" + drSub["SubjectId"].ToString());
                                if (subData.Length>0)
                                {
                                    exMarks = Convert.ToInt16(subData[0]["EMarks"]);
                                    inMarks = Convert.ToInt16(subData[0]["IMarks"]);
                                    subCredits=Convert.ToDouble(subData[0]["subjectcredits"]);
                                    result = Convert.ToChar(subData[0]["result"]);
                                    // Negative mark codes are excluded from the displayed obtained
                                    // total, just as in the percent calculation.
                                    if (exMarks>0)
                                    {
                                        totalInt += exMarks;
                                    }
                                    if (inMarks>0)
                                    {
                                        totalInt += inMarks;
                                    }
                                    // A subject's credits count as earned only for result P; an F
                                    // clears both this subject's and the student's pass flag, and
                                    // any other result changes neither.
                                    if (result=='P')
                                    {
                                        totalSubCredits += subCredits;
                                    }
                                    if (result=='F')
                                    {
                                        isPassed = false;		
                                        bPassed = false;	
                                    }
                                    DataRow[] drSupply = dtSupplyDetails.Select ("StudentId=" + dr["StudentId"].ToString() + " And SubjectId=" + drSub["SubjectId"].ToString ());
                                    StringBuilder sbSupply = new StringBuilder ();
                                    bool bSupplyFound = false;
                                    // Builds the hidden pop-up table listing each supply record's
                                    // Month/Year and Marks.
                                    if (drSupply.Length>0)
                                    {
                                        bSupplyFound = (drSupply.Length>0?true:false);
                                        // The pop-up markup is written without quote characters
                                        // because it is later embedded as a single-quoted script
                                        // argument inside a double-quoted attribute.
                                        sbSupply.Append ("<table cellspacing=0 cellpadding=2 style=background-color:Pink;color:Pink;color:Black>");
                                        sbSupply.Append ("<tr class=reportHeading2WithBackground><td class=cellBorder>Month/Year</td><td class=cellBorder>Marks</td></tr>");
                                        foreach (DataRow drRow in drSupply)
                                        {
                                            sbSupply.Append ("<tr><td class=cellBorder>" +drRow["MonthAndYear"] + "</td><td class=cellBorder>" + drRow["ObtainedMarks"] +  "</td>"
                                                );
                                        }
                                        sbSupply.Append ("</table>");
                                    }
								    // Without supply history the colour follows the result (red
								    // for F); -2 shows as an empty cell, -1 as A, and the credit
								    // cell shows the subject credits for P and 0 otherwise.
								    if (!bSupplyFound)
								    { 
	                                    sbStudent.Append("<td style='color:" + (result=='F'?"Red":"Blue") + "' nowrap='nowrap' style='width:20px' class='cellBorder'>" + (inMarks!=-2?(inMarks==-1? "A" : inMarks.ToString() ):"") +"</td>");
	                                    sbStudent.Append("<td style='color:" + (result=='F'?"Red":"Blue") + "' nowrap='nowrap' style='width:20px' class='cellBorder'>" + (exMarks!=-2?(exMarks==-1? "A" : exMarks.ToString() ):"") +"</td>");
	                                    sbStudent.Append("<td style='color:" + (result=='F'?"Red":"Blue") + "' nowrap='nowrap' style='width:20px' class='cellBorder'>" + (result=='P'?subCredits:0d) +"</td>");
								    }
								    else
								    {
	                                    sbStudent.Append("<td style='color:" + (isPassed?"Blue":"red") + ";' nowrap='nowrap' style='width:20px' class='cellBorder'>" + (inMarks==-1? "A" : inMarks.ToString() ) + "</td>");
	                                    // With supply history the pop-up markup is passed to
	                                    // _showSupplyDetails as a text argument instead of being
	                                    // placed in the cell; the EM value is bold and underlined.
	                                    sbStudent.Append("<td style='color:" + (isPassed?"Blue":"red") + ";' nowrap='nowrap' style='width:20px' class='cellBorder' onmouseover=\"_showSupplyDetails('" + sbSupply.ToString () + "')\" onmouseout='_hideSupplyDetails(this)'><b><u>");
									    // An EMarks of -2 leaves the EM cell empty and -1 shows as
									    // A; in this branch the IM cell shows -2 as a number.
									    if (exMarks!=-2)
									    {
									        sbStudent.Append ((exMarks == -1 ? "A" : exMarks.ToString ()));
									    }
									    sbStudent.Append ("</b></u></td>");
	                                    sbStudent.Append("<td style='color:" + (isPassed?"Blue":"red") + ";' nowrap='nowrap' style='width:20px' class='cellBorder'>" + (result=='P'?subCredits:0d) +"</td>");
                                    }
                                }
                                else
                                {
    							    sbStudent.Append("<td class='cellBorder'>-</td>");
    							    sbStudent.Append("<td class='cellBorder'>-</td>");
    							    sbStudent.Append("<td class='cellBorder'>-</td>");
    						    }
						    }
						    else
						    {
							    sbStudent.Append("<td class='cellBorder'>-</td>");
							    sbStudent.Append("<td class='cellBorder'>-</td>");
							    sbStudent.Append("<td class='cellBorder'>-</td>");
						    }
                        }
						// The counts include every student with marks, even those left out of the
						// output by the showType filter.
						if (bPassed == true)
							passed++;
						else
							failed++;

                        // Percent from the first pass; the total cells show obtained over maximum,
                        // e.g. 540/750, and earned over registered credits, e.g. 18/21.
                        percent = double.Parse(dr["MarksPercent"].ToString());
                        sbStudent.Append("<td style='color:" + (bPassed==true?"blue":"red") + "' class='cellBorder'>" + totalInt + "/" + totalMax  + "</td>");
                        sbStudent.Append("<td style='color:" + (bPassed==true?"blue":"red") + "' class='cellBorder'>" + totalSubCredits + "/" + filledCredits  + "</td>");
                        sbStudent.Append("<td style='color:" + (bPassed==true?"blue":"red") + "' class='cellBorder'>" + (bPassed==true?"P":"F") + "</td>");
                        sbStudent.Append("<td style='color:" + (bPassed==true?"blue":"red") + "' class='cellBorder'>" + percent.ToString("#.00") + "</td>");
                    }
                    else
                    {
                        // Students without marks rows get blank subject and total cells so the row
                        // still lines up with the header.
                        foreach(DataRow drRow in dtSubjects.Rows)
                        {
                            sbStudent.Append("<td align='left' class='cellBorder'>&nbsp;</td><td class='cellBorder'>&nbsp;</td><td class='cellBorder'>&nbsp;</td>");
                        }
                        sbStudent.Append("<td class='cellBorder'>&nbsp;</td><td class='cellBorder'>&nbsp;</td><td class='cellBorder'>&nbsp;</td><td class='cellBorder'>&nbsp;</td>");
                    }
                    sbStudent.Append("</tr>");
                    // showType "A" keeps every row, "P" only passed students and "F" only failed
                    // ones; the serial number increases only for kept rows, so numbering has no
                    // gaps.
                    if (showType == "A" || (showType =="P" && bPassed==true) || (showType=="F" && bPassed==false))
                    {
                        sb.Append(sbStudent.ToString());
                        i++;
                    }
                }
                // The pass and fail summary rows appear only in the unfiltered "A" view.
                if (showType=="A")
                {
                    sb.Append("<tr><td colspan='2' align='right' class='headcellBorder'>No.Of Passed: </td>");
                    sb.Append("<td align='left' style='color:blue' colspan='" + totCols + "' class='cellBorder'>" + passed + "</td></tr>");
                    sb.Append("<tr><td colspan='2' align='right' class='headcellBorder'>No.Of Failed: </td>");
                    sb.Append("<td align='left' style='color:red' class='cellBorder' colspan='" + totCols + "'>" + failed + "</td></tr>");
                }
                sb.Append("</table></div><br>");
                sb.Append(General.AppendUtilityButtons(true, "_onCancelClick()"));
            }
            else
            {
                // Reached when the query returned tables but no marks rows; the semester name is
                // HTML-encoded.
                sb.Append("<br><span class='style24'>No data to " + HttpUtility.HtmlEncode(SelectedSemester) + " </span>");
            }
        }
        else
        {
            sb.Append("<br><span class='style24'>Sorry, error while getting data/marks are not entered</span>");
        }
 
        return sb.ToString();
    }
    
    /// <summary>
    /// Multi-semester marks report built from table pairs: table 0 lists the semesters, table 1 the
    /// students, and from index 2 on each semester has a marks table followed by a second table
    /// whose values are summed into the Cr column. Per student and semester three numbers
    /// (obtained, Cr sum, percent) are stored in a 2-D array, with -1 placeholders where there is
    /// no data. The student rows are then sorted and each looks up its slice of the array through a
    /// stored ArrIndex.
    /// </summary>
    [AjaxMethod]
    public string ShowAllYearsMarks_Old(int courseId, int branchId, int semesterId, int batch, string sorting, int sectionId)
    {
        StringBuilder sb = new StringBuilder();
        objDal = new NsCAPDAL.CAPOldData();
        DataSet ds = objDal.GetAllYearsMarks(courseId, branchId, semesterId, batch, sectionId);
        if (ds != null)
        {
            objAdmin = new CAPAdminDAL();
            // Passing -1 for the semester asks for the credit rows of all semesters; bSemWise is
            // set when at least one row comes back and enables the per-semester credit lookup.
            DataTable dtCredits = objAdmin.GetSemesterCredits(courseId, branchId, -1, batch);
            bool bSemWise = false;
            if (dtCredits != null)
            {
                if (dtCredits.Rows.Count > 0)
                {
                    bSemWise = true;
                }
            }
            DataTable dt = ds.Tables[0];
            DataTable dtMarks = ds.Tables[1];
            General gen = new General();
            int totalTables = ds.Tables.Count;
            sb.Append("<div style='overflow-x:scroll;width:800px' ><div id='tblReport' style='background-color:White;overflow:auto'>");
            sb.Append(General.ReportHead("EXTERNAL MARKS"));
            sb.Append("<table width='95%' cellspacing='0' cellpadding='2' border='0'>");
            sb.Append("<tr class='reportHeading2WithBackground'><td class='headcellBorder'>Sl.No</td><td class='headcellBorder' align='left'>Roll.No</td><td class='headcellBorder' align='left'>Student Name</td>");
            StringBuilder sbl = new StringBuilder();
            sbl.Append("<tr class='reportHeading2WithBackground'><td colspan='3' class='headcellBorder'>Max.Marks, Credits</td>");
            int count = 1;
            // Number of semesters; it sizes the per-semester arrays and later, multiplied by 3,
            // the number of value slots per student.
            int totalRecords = dt.Rows.Count;
            int totalMarksRows = dtMarks.Rows.Count;
            double[] totalMaxMarks = new double[totalRecords];
            int[] totalSemCredits = new int[totalRecords];
            // Two tables per semester: slot 2k holds semester k's marks table and slot 2k+1 the
            // table with the Cr values; both stay null when the semester has no data.
            DataTable[] dtallmarks = new DataTable[totalRecords*2];
            // One row per student in table 1 and three slots per semester: obtained, Cr sum and
            // percent.
            double[,] marks = new double[totalMarksRows,totalRecords * 3];
            // Pass flag per student and semester; read back when colouring that semester's three
            // cells.
            bool[,] bPassed = new bool[totalMarksRows, totalRecords];
            DataTable[] dtSupplyDetails = new DataTable[totalRecords];
            // j walks ds.Tables from index 2 in steps of 2 while k is the zero-based semester
            // index, so j always equals 2k + 2.
            int j = 2;
            int k = 0;
            foreach (DataRow dr in dt.Rows)
            {
                string semName = dr["SemName"].ToString();
                int semid = Convert.ToInt16(dr["SemesterId"]);
                semName = semName.Replace ("Semester","Sem");
                sb.Append("<td colspan='3' class='headcellBorder'>" + semName + "</td>");
                // One supply-details table per semester, indexed by k; it feeds that semester's
                // hover pop-up and the heading cells built from its columns.
                dtSupplyDetails[k] = gen.ShowStudentsSupplyDetails(courseId,branchId,semesterId,semid,batch);

                if (ds.Tables[j].Columns.Count > 1) // if table has column else no data no marks
                {
                    int semCredits=0;
                    if (bSemWise)
                    {
                        DataRow[] drCredits = dtCredits.Select("SemesterId=" + dr["SemesterId"]);
                        if (drCredits.Length>0)
                        {
                            // Credit total for this semester, shown after the maximum marks in the
                            // second header row and added to MaxCr for semesters where the student
                            // has marks.
                            semCredits = Convert.ToInt16(drCredits[0]["TotalCredits"]);
                        }
                    }
                    int totalCols = ds.Tables[j].Columns.Count;
                    // Maximum marks of the semester, derived from the semester's marks-table
                    // columns; it is the denominator of that semester's percent.
                    totalMaxMarks[k] = General.MaxMarks(ds.Tables[j].Columns, courseId, semesterId, batch);
                    sbl.Append("<td colspan='3' class='headcellBorder'>" + totalMaxMarks[k] + (semCredits>0?", " + semCredits.ToString ():"") + "</td>");
                    // Stores the pair at 2k and 2k+1; for the third semester (k = 2) j is 6, so
                    // tables 6 and 7 land in slots 4 and 5.
                    dtallmarks[j - 2] = ds.Tables[j];
                    dtallmarks[j - 1] = ds.Tables[j + 1];
                    totalSemCredits[k] = semCredits;
                }
                else
                {
                    // A semester without columns gets null slots, a zero maximum and a dash in the
                    // header, and later produces -1 placeholders for every student.
                    totalMaxMarks[k] = 0;
                    dtallmarks[j - 2] = null;
                    dtallmarks[j - 1] = null;
                    sbl.Append("<td colspan='3' class='cellBorder'>-</td>");
                    totalSemCredits[k] = 0;
                }
                k++;
                j += 2;
            }
            sb.Append("<td colspan='2' class='headcellBorder'>Total</td><td class='headcellBorder'>Avg %</td><td colspan='2' class='headcellBorder'>Total Cr.</td></tr>");
            sbl.Append("<td colspan='2' class='headcellBorder'>&nbsp;</td><td class='headcellBorder'>&nbsp;</td><td colspan='2' class='headcellBorder'>&nbsp;</td></tr>");
            // The maximum-marks row is built in a separate builder while the semester headings are
            // written, and appended only after the heading row is closed.
            sb.Append(sbl.ToString());
            sb.Append("<tr class='reportHeading2WithBackground'><td colspan='3' class='headcellBorder'>&nbsp;</td>");
            for (int l = 0; l < totalRecords; l++)
            {
                sb.Append ("<td class='headcellBorder'>Obt</td><td class='headcellBorder'>Cr</td><td class='headcellBorder'>%</td>");
            }
            sb.Append("<td class='headcellBorder'>Max</td><td class='headcellBorder'>Obt</td><td class='headcellBorder'>&nbsp;</td><td class='headcellBorder'>Max</td><td class='headcellBorder'>Obt</td></tr>");    
            int n = 0;
            // Computed per-student columns on the students table: percent, credit total, array
            // index, totals and maximum credits.
            dtMarks.Columns.Add("MarksPercent", typeof(double));
            dtMarks.Columns.Add("TotalCredits", typeof(double));
            dtMarks.Columns.Add("ArrIndex", typeof(short));
            dtMarks.Columns.Add("TotalMax", typeof(short));
            dtMarks.Columns.Add("TotalObt", typeof(short));
            dtMarks.Columns.Add("MaxCr", typeof(short));

            int arrIndex = 0;
            int ct = 0;
            // Second pass over students in table order: j walks the table pairs, n the slot inside
            // the student's array row, and ct the semester index.
            foreach (DataRow dr in dtMarks.Rows)
            {
                int stid = Convert.ToInt32(dr["StudentId"]);
                j = 0;k = 0;
                double totCredits = 0;
                double totObtMax = 0;
                double totalObtained = 0;
                int totSemMax = 0;
                n = 0;
                ct = 0;
                while (j < dtallmarks.Length) // 2 tables per semester loop
                {
                    double subtotal = 0;
                    double subtotalMax = 0;
                    if (dtallmarks[j] != null)
                    {
                        // A student can have two marks rows in a semester; both are added column
                        // by column to the semester subtotal.
                        DataRow[] darrMarks = dtallmarks[j].Select("StudentId=" + stid);
                        j++;
                        DataRow[] darrMax = dtallmarks[j].Select("StudentId=" + stid);
                        j++;
                        bool bStatus = true;
                        if (darrMarks.Length > 0 && darrMax.Length > 0)
                        {
                            // Columns are counted on the Cr table, and the same column positions
                            // from 2 on are read in the marks rows.
                            int totalCols = dtallmarks[j - 1].Columns.Count;
                            bool atLeastOne = false;
                            for (int m = 2; m < totalCols; m++)
                            {
                                // atLeastOne records whether the first marks row has any non-null
                                // value; if none does, the subtotal becomes -1 and the semester
                                // counts as having no data.
                                if (darrMarks[0][m] != DBNull.Value)
                                {
                                    atLeastOne = true;
                                    subtotal += Convert.ToDouble (darrMarks[0][m]);
                                }
                                if (darrMarks.Length > 1)
                                {
                                    if (darrMarks[1][m] != DBNull.Value)
                                    {
                                        subtotal += Convert.ToDouble (darrMarks[1][m]);
                                    }
                                }
                                // Non-zero values from the Cr table are summed, while a "0" value
                                // marks the semester as not passed for this student.
                                if (darrMax[0][m] != DBNull.Value)
                                {
                                    if (darrMax[0][m].ToString () != "0")
                                    {
                                        subtotalMax += Convert.ToDouble (darrMax[0][m]);
                                    }
                                    else
                                    {
                                        bStatus = false;
                                    }
                                }
                            }
                            if (!atLeastOne)
                            {
                                subtotal=-1;
                            }
                        }
                        else
                        {
                            subtotal=-1;
                        }

                        double percent = 0;
                        // Only semesters with data add to the grand totals, so a missing semester
                        // raises neither the obtained sum nor the maximum.
                        if (subtotal > -1)
                        {
                            if (totalMaxMarks[ct] > 0)
                            {
                                // Percent of the semester's maximum; for example 450 of 600 gives
                                // 75.
                                percent = subtotal / totalMaxMarks[ct] * 100;
                            }
                            // Writes obtained, Cr sum and percent into three consecutive slots; n
                            // is left on the third slot and advanced once more at the end of the
                            // loop.
                            marks[arrIndex,n] = subtotal;
                            n++;
                            marks[arrIndex,n]=subtotalMax;
                            n++;
                            marks[arrIndex,n]=percent;
                            totalObtained += subtotal;
                            totObtMax += totalMaxMarks[ct];
                            totSemMax += totalSemCredits[ct];
                        }
                        else
                        {
                            // -1 in all three slots tells the rendering loop to print dashes for
                            // this semester.
                            marks[arrIndex,n] = -1;
                            n++;
                            marks[arrIndex,n] = -1;
                            n++;
                            marks[arrIndex,n] = -1;
                        }
                        // The Cr sum is added to the credit total even when the semester has no
                        // marks, since an empty semester leaves it at 0.
                        totCredits += subtotalMax;
                        bPassed[arrIndex,ct] = bStatus;
                        ct++;
                    }
                    else
                    {
                        // Null table pair: placeholders are written, the semester is marked not
                        // passed, and j jumps over both slots.
                        marks[arrIndex, n] = -1;
                        n++;
                        marks[arrIndex, n] = -1;
                        n++;
                        marks[arrIndex, n] = -1;
                        bPassed[arrIndex,ct] = false;
                        j+=2;
                        count++;
                        ct++;
                    }
                    // Moves n past the third slot so the next semester starts at slot 3 × ct.
                    n++;
                }
                // Grand percent over semesters with data; for example 1200 obtained of 1600 gives
                // 75.
                double tp = totalObtained / totObtMax *100;
                dr["TotalMax"]=totObtMax;
                dr["TotalObt"]=totalObtained;
                // Stored as text formatted with two decimals in a double column, so the table
                // converts it back to a number before sorting.
                dr["MarksPercent"]=tp.ToString ("#.00");
                dr["TotalCredits"]=totCredits;
                // Remembers this student's row in the marks and bPassed arrays, because the sort
                // below reorders the rows.
                dr["ArrIndex"]=arrIndex;
                dr["MaxCr"]=totSemMax;
                arrIndex++;
            }
            dtMarks.AcceptChanges();
            DataRow[] sortedStudents=null;
			// A sorting direction orders by MarksPercent; either way only students with a
			// non-empty RollNo are rendered.
			if (sorting != "")
			{
			    sortedStudents = dtMarks.Select("RollNo<>''", "MarksPercent " + sorting);
			}
			else
			{
			    sortedStudents = dtMarks.Select("RollNo<>''");
			}
				j=0;k=0;
			StringBuilder[] supplyHeaders = new StringBuilder[totalRecords];
			int[] noOfCols = new int[totalRecords];
			// From here totalRecords counts array slots, three per semester, and bounds the
			// per-student rendering loop.
			totalRecords *=3;
			arrIndex = 0;
			int sno = 1;
			k=0;
            // Pre-builds per semester the pop-up heading cells from the supply table's column
            // names from index 2 on, and remembers each table's column count.
            for (int m=0;m < dtSupplyDetails.Length ; m++)
            {
                supplyHeaders[m] = new StringBuilder ();
                noOfCols[m] = dtSupplyDetails[m].Columns.Count;
                for (int x=2;x < noOfCols[m];x++)
                {
                    supplyHeaders[m].Append ("<td class='cellBorder'>" + dtSupplyDetails[m].Columns[x].ColumnName + "</td>");
                }
            }
            
			foreach (DataRow dr in sortedStudents)
			{
			    arrIndex = Convert.ToInt16(dr["ArrIndex"]);
				sb.Append("<tr ><td class='cellBorder'>" + sno + "</td>");
				sb.Append("<td class='cellBorder' align='left'>" + dr["RollNo"].ToString() + "</td>");
				sb.Append("<td align='left' class='cellBorder'>" + dr["StudentName"].ToString() + "</td>");
				j=0;k=0;
				int semIndex = 0;
				// k walks the slots three at a time, j is the semester index for bPassed, and
				// semIndex selects the semester's supply table.
				while( k <totalRecords)
				{
				   // This student's supply rows for the current semester; when there are some, the
				   // pop-up table lists one row per subject.
				   DataRow[] subs = dtSupplyDetails[semIndex].Select ("StudentId=" + dr["StudentId"].ToString());
				   StringBuilder sbSupply = new StringBuilder ();
				   if (subs.Length>0)
				   {
				    sbSupply.Append ("<table cellspacing='0' cellpadding='2'>");
				    sbSupply.Append ("<tr class='reportHeading2WithBackground'><td class='cellBorder'>Subject</td>");
				    sbSupply.Append (supplyHeaders[semIndex].ToString ());
				    sbSupply.Append ("</tr>");
				    foreach(DataRow drSupply in subs)
				    {
				        StringBuilder    sbc = new StringBuilder ();
				        for (int col=2;col<noOfCols[semIndex];col++)
				        {
				            // Values of "-1" are left out, and a supply row whose values are all
				            // "-1" adds no line to the pop-up.
				            if (drSupply[col].ToString() != "-1")
				            {
    				            sbc.Append ("<td class='cellBorder'>&nbsp;" + drSupply[col].ToString() + "</td>");
    				        }
    				    }
    				    if (sbc.Length>0)
    				    {
    				        sbSupply.Append ("<tr>");
    				        sbSupply.Append ("<td class='cellBorder' align='left'>&nbsp;" + drSupply[1].ToString () + "</td>");
    				        sbSupply.Append (sbc.ToString ());
    				        sbSupply.Append ("</tr>");
    				    }
    				}
    				sbSupply.Append ("</table>");
				   }
				   // An obtained value of -1 means no data for the semester; otherwise three cells
				   // show obtained, the Cr sum and the percent.
				   if (marks[arrIndex, k] != -1)
				   {
					    // The semester's cells turn red when its pass flag is false.
					    string color = (bPassed[arrIndex,j] == true?"":" style='color:red'");
						// The mouse handlers receive the cell, and the pop-up is the hidden div
						// placed right after the obtained value.
						sb.Append("<td " + color + " class='cellBorder' onmouseover='_showSupplyDetails(this)' onmouseout='_hideSupplyDetails(this)'>");
						sb.Append(marks[arrIndex, k]);
						sb.Append ("<div style='display:none;z-index=999;position:absolute;background-color:pink;color:Black'>" + sbSupply.ToString () +"</div>");
						sb.Append("</td>");
						k++;
						sb.Append(" <td " +color + " class='cellBorder'>");
						sb.Append(marks[arrIndex, k]);
						sb.Append("</td>");
						k++;
						sb.Append("<td " +color + " class='cellBorder'>");
						sb.Append(marks[arrIndex, k].ToString("#.00"));
						sb.Append("</td>");
						semIndex++;
					}
					else
						{
						sb.Append("<td class='cellBorder'>-</td><td class='cellBorder'>-</td><td class='cellBorder'>-</td>");
						// Skips the remaining two slots; together with the k++ below this moves to
						// the next semester's first slot.
						k+=2;
						semIndex++;
					}
					k++;
					j++;
				}
		        // Grand totals stored in the second pass: maximum and obtained marks, percent,
		        // credit maximum and credit total.
		        sb.Append("<td class='cellBorder'>" + dr["TotalMax"] + "</td>");
		        sb.Append("<td class='cellBorder'>" + dr["TotalObt"] + "</td>");
		        sb.Append("<td class='cellBorder'>" + String.Format("{0:0.00}",dr["MarksPercent"]) + "</td>");
		        sb.Append("<td class='cellBorder'>" + dr["MaxCr"] + "</td>");
				 sb.Append("<td class='cellBorder'>" + dr["TotalCredits"] + "</td>");
				sb.Append("</tr>");
				sno++;
			}
			sb.Append("</table>");
            sb.Append("</div></div>");
			sb.Append("<br/>" + General.AppendUtilityButtons(true,"_onCancelClick()"));
            }
        else
        {
            // Reached when the data layer returned no data set.
            sb.Append("<span class='style24'>Sorry, database error !</span>");
        }
        return sb.ToString();
    }
    
    /// <summary>
    /// Multi-semester marks summary built from row-per-subject marks that carry a SemesterId. Per
    /// student it writes four cells per semester (obtained/max marks, earned/registered credits,
    /// percent, number of failed subjects) and then grand totals and total backlogs. A first pass
    /// stores the grand totals and percent on the students table so they can be sorted; showType
    /// "P" keeps students with no failed subject in any semester and "F" those with at least one.
    /// </summary>
    [AjaxMethod]
    public string ShowAllYearsMarks(int courseId, int branchId, int semesterId, int batch, string sorting, int sectionId,string showType,bool hostelers)
    {
        StringBuilder sb = new StringBuilder();
        objAdmin = new CAPAdminDAL();
        // Passing -1 as the marks semester asks for every semester; table 4 then lists the
        // semesters shown as column groups.
        DataSet ds = objAdmin.GetExternalMarks(courseId, branchId, -1, semesterId, sectionId, batch);
        if (ds != null && ds.Tables.Count >= 4)
        {
            objAdmin = new CAPAdminDAL();
            DataTable dtCredits = objAdmin.GetSemesterCredits(courseId, branchId, -1, batch);

            DataTable dt = ds.Tables[0];
            DataTable dtMarks = ds.Tables[1];
            // Number of semesters, taken from the semester table.
            int totalSemester = ds.Tables[4].Rows.Count;
            double maxMarks=0;
            DataTable[] dtSupplyDetails = new DataTable[totalSemester];
            int k=0;
            General genl = new General ();
            DataTable dtSem = ds.Tables[4];
            dtSem.Columns.Add ("SemMaxMarks",typeof(double));
            dtSem.Columns.Add ("SemCredits",typeof(double));
            if (dtMarks.Rows.Count > 0)
            {
                // Output is produced only when at least one marks row exists; otherwise a "No data
                // found" message is returned.
                sb.Append("<div style='overflow-x:scroll;width:1024px' ><div id='tblReport' style='background-color:White;overflow:auto'>");
                sb.Append(General.ReportHead("EXTERNAL MARKS"));
                sb.Append("<table width='95%' cellspacing='0' cellpadding='2' border='0'>");
                sb.Append("<tr class='reportHeading2WithBackground'>");
                sb.Append("<td class='headcellBorder'>Sl.No</td>");
                sb.Append("<td class='headcellBorder' align='left'>Roll.No</td>");
                sb.Append("<td class='headcellBorder' align='left'>Student Name</td>");
                // Hostel mode adds a Hostel/Room column in the header, in the spacer of the second
                // header row and in every data row.
                if (hostelers)
                {
                    sb.Append("<td class='headcellBorder' align='left'>Hostel/Room</td>");
                }
                DataTable dtSemSubjects = dtMarks.DefaultView.ToTable(true, new string[] { "SemesterId", "SubjectId" });
                // One four-column heading group per semester row; "Semester" in the name is
                // shortened to "Sem".
                foreach (DataRow dr in dtSem.Rows)
                {
                    string semName = dr["SemesterName"].ToString();
                    int semid = Convert.ToInt16(dr["SemesterId"]);
                    semName = semName.Replace ("Semester","Sem");
                    sb.Append("<td colspan='4' class='headcellBorder' align='center'>" + semName + "</td>");
                    dtSupplyDetails[k] = genl.ShowStudentsSupplyDetails(courseId,branchId,semesterId,semid,batch);
                    double[] marksTotals = new double[2];
                    dtSemSubjects.Select ("SemesterId=" + dr["SemesterId"].ToString ());
                    dr["SemMaxMarks"]=marksTotals[0];
                    dr["SemCredits"]=marksTotals[1];
                    k++;
                }
                dtSem.AcceptChanges ();
                sb.Append("<td colspan='2' class='headcellBorder'>Total</td>");
                sb.Append("<td class='headcellBorder'>Avg %</td>");
                sb.Append("<td colspan='2' class='headcellBorder'>Total Cr.</td>");
                sb.Append("<td class='headcellBorder' align='center'>Total<br/>Backlogs</td>");
                sb.Append("</tr>");
                // The spacer spans the leading columns, four with the hostel column and three
                // without.
                sb.Append("<tr class='reportHeading2WithBackground'><td colspan='" + (hostelers?"4":"3") + "' class='headcellBorder'>&nbsp;</td>");
                foreach (DataRow dr in dtSem.Rows)
                {
                    sb.Append("<td class='headcellBorder'>Marks</td>");
                    sb.Append("<td class='headcellBorder'>Cr</td>");
                    sb.Append("<td class='headcellBorder'>%</td>");
                    sb.Append("<td class='headcellBorder'>Backlogs</td>");
                }
                sb.Append("<td class='headcellBorder'>Max</td>");
                sb.Append("<td class='headcellBorder'>Obt</td>");
                sb.Append("<td class='headcellBorder'>&nbsp;</td>");
                sb.Append("<td class='headcellBorder'>Max</td>");
                sb.Append("<td class='headcellBorder'>Obt</td>");
                sb.Append("<td class='headcellBorder'>&nbsp;</td>");
                sb.Append("<td class='headcellBorder'>&nbsp;</td>");
                sb.Append("</tr>");
                k=0;
                int n = 0;
                // Computed columns filled per student below; MarksPercent is the sort key when a
                // sorting direction is given.
                dt.Columns.Add("MarksPercent", typeof(double));
                dt.Columns.Add("TotalCredits", typeof(double));
                dt.Columns.Add("ArrIndex", typeof(short));
                dt.Columns.Add("TotalMax", typeof(short));
                dt.Columns.Add("TotalObt", typeof(short));
                dt.Columns.Add("MaxCr", typeof(double));
                double totalMarks, filledCredits;
                // First pass: grand totals per student are computed with DataTable.Compute over
                // all of the student's marks rows.
                foreach (DataRow dr in dt.Rows)
                {
                    int stid = Convert.ToInt32(dr["StudentId"]);
                    k=0;
                    totalMarks = 0;
                    maxMarks=0;
                    filledCredits=0;
                    // Compute returns DBNull when the student has no rows, so each sum falls back
                    // to its 0 default.
                    object ovalue = dtMarks.Compute("sum(totalmaxmarks)","studentid=" + dr["studentid"].ToString ());
                    if (ovalue != null && ovalue!=DBNull.Value)
                    {
                        maxMarks = Convert.ToDouble(ovalue);
                    }
                    ovalue = dtMarks.Compute("sum(subjectcredits)","studentid=" + dr["studentid"].ToString ());
                    if (ovalue != null && ovalue!=DBNull.Value)
                    {
                        filledCredits = Convert.ToDouble(ovalue);
                    }
                    // Only positive Total values are summed, so negative mark codes add nothing to
                    // the obtained total.
                    ovalue = dtMarks.Compute("Sum(Total)","StudentId=" + dr["StudentId"].ToString () + " And Total>0");
                    if (ovalue != null && ovalue!=DBNull.Value)
                    {
                        totalMarks = Convert.ToDouble(ovalue);
                    }
                    // Earned credits are the subject credits of rows with result P; MaxCr holds
                    // the credits of all rows.
                    ovalue = dtMarks.Compute("Sum(subjectcredits)","StudentId=" + dr["StudentId"].ToString () + " And result='P'");
                    double totalCr=0;
                    if (ovalue != null && ovalue!=DBNull.Value)
                    {
                        totalCr = Convert.ToDouble(ovalue);
                    }
					// Grand percent of obtained over maximum marks; for example 3000 of 4000 gives
					// 75.
					double tp = totalMarks/ maxMarks *100;
                    dr["TotalMax"]=maxMarks;
                    dr["TotalObt"]=totalMarks;
					dr["MarksPercent"]=tp.ToString ("#.00");
					dr["TotalCredits"]=totalCr;
                    dr["ArrIndex"]=n;
                    dr["MaxCr"]=filledCredits;
                    n++;
                }
                dt.AcceptChanges ();
			    
                DataRow[] sortedStudents=null;
				// Without hostel mode students need a non-empty RollNo; with it a roomno other
				// than "-". Either way the default order is rollno, and a sorting direction orders
				// by MarksPercent.
				if (!hostelers)
				{
				    if (sorting != "")
				    {
			            sortedStudents = dt.Select("RollNo<>''", "MarksPercent " + sorting);
				    }
				    else
				    {
			            sortedStudents = dt.Select("RollNo<>''","rollno");
				    }
				}
				else
				{
				    if (sorting != "")
				    {
			            sortedStudents = dt.Select("roomno<>'-'", "MarksPercent " + sorting);
				    }
				    else
				    {
			            sortedStudents = dt.Select("roomno<>'-'","rollno");
				    }
				}
				int arrIndex = 0;
				int sno = 1;
				foreach (DataRow dr in sortedStudents)
				{
				    arrIndex = Convert.ToInt16(dr["ArrIndex"]);
				    // Each student's row is collected separately so it can be dropped by the
				    // showType filter once bSem is known.
				    StringBuilder sbl = new StringBuilder();
					sbl.Append("<tr ><td class='cellBorder'>" + sno + "</td>");
					sbl.Append("<td class='cellBorder' align='left'>" + General.AppendProfileLink (dr["RollNo"].ToString (), true) + "</td>");
					sbl.Append("<td align='left' class='cellBorder'>" + dr["StudentName"].ToString() + "</td>");
					if (hostelers)
					{
					    sbl.Append("<td align='left' class='cellBorder'>" + dr["hostelname"].ToString() + "/" + dr["roomno"].ToString() +  "</td>");
					}
					// Becomes false as soon as any semester has a failed subject; it decides the
					// row's place under showType "P" or "F".
					bool bSem = true;
					int totalSupply = 0;
					foreach(DataRow drSemesters in dtSem.Rows )
					{
					    StringBuilder sbSupply = new StringBuilder ();
					    // Sum of positive Total values in this semester; DBNull means no such
					    // marks, and the semester shows four dashes.
					    object val = dtMarks.Compute ("Sum(Total)","StudentId=" + dr["StudentId"].ToString() + " And SemesterId=" + drSemesters["SemesterId"].ToString () + " And Total>0");
					    string style = string.Empty;
					    double semTotal=0;
					    if (val!=null && val!=DBNull.Value)
					    {
					        semTotal = Convert.ToDouble(val);
					        double semCr = 0;
					        val = dtMarks.Compute ("Sum(subjectcredits)","StudentId=" + dr["StudentId"].ToString() + " And SemesterId=" + drSemesters["SemesterId"].ToString () + " And result='P'");
					        if (val!=null && val!=DBNull.Value)
					        {
					            semCr = Convert.ToDouble(val);
					        }
					        // Failed subjects of the semester: any one turns the semester cells
					        // red, and their count is shown as that semester's backlogs and added
					        // to the total.
					        DataRow[] drFailed = dtMarks.Select ("StudentId=" + dr["StudentId"].ToString() + " And SemesterId=" + drSemesters["SemesterId"].ToString () + " And result='F'");
					        if (drFailed.Length>0)
					        {
					            style = " style='color:red'";
					            bSem = false;
					        }

					        // Maximum marks of the student's rows in this semester, shown as the
					        // second half of obtained/max, e.g. 450/600.
					        val = dtMarks.Compute ("sum(totalmaxmarks)","studentid=" + dr["studentid"].ToString () + " and semesterid=" + drSemesters["semesterid"].ToString ());
					        double semTotalMarks=0;
					        double semMaxCredits= 0;
					        if (val!=null && val!=DBNull.Value)
					        {
					            semTotalMarks = Convert.ToDouble (val);
					        }
					        sbl.Append("<td " + style + " class='cellBorder' onmouseover=\"_showSupplyDetails('" + sbSupply.ToString () + "')\" onmouseout='_hideSupplyDetails(this)'>" + semTotal + "/"+ semTotalMarks + "</td>");
					        // Registered credits of the semester, shown after the earned credits
					        // as earned/registered, e.g. 18/21.
					        val = dtMarks.Compute ("sum(subjectcredits)","studentid=" + dr["studentid"].ToString () + " and semesterid=" + drSemesters["semesterid"].ToString ());
					        if (val!=null && val!=DBNull.Value)
					        {
					            semMaxCredits= Convert.ToDouble (val);
					        }
					        sbl.Append(" <td " + style + " class='cellBorder'>" + semCr + "/" + semMaxCredits  + "</td>");
							double semPercent = 0;
							// The percent stays 0 when the semester maximum is 0, avoiding a
							// division by zero.
							if (semTotalMarks>0)
							{
						        semPercent = semTotal / semTotalMarks *100;
						    }
						    sbl.Append("<td " + style + " class='cellBorder'>" + semPercent.ToString ("#.00") + "</td>");
							sbl.Append("<td class='cellBorder' align='center'>" + drFailed.Length + "</td>");
					        totalSupply += drFailed.Length;
					     }
					     else
					     {
					        sbl.Append("<td class='cellBorder'>-</td>");
					        sbl.Append("<td class='cellBorder'>-</td>");
					        sbl.Append("<td class='cellBorder'>-</td>");
					        sbl.Append("<td class='cellBorder'>-</td>");
					    }    
					}					
		            sbl.Append("<td class='cellBorder'>" + dr["TotalMax"] + "</td>");
		            sbl.Append("<td class='cellBorder'>" + dr["TotalObt"] + "</td>");
		            sbl.Append("<td class='cellBorder'>" + String.Format("{0:0.00}",dr["MarksPercent"]) + "</td>");
		            sbl.Append("<td class='cellBorder'>" + dr["MaxCr"] + "</td>");
				    sbl.Append("<td class='cellBorder'>" + dr["TotalCredits"] + "</td>");
				    sbl.Append("<td class='cellBorder' align='center'>" + totalSupply + "</td>");
					sbl.Append("</tr>");
					// "A" keeps every row, "P" students without any failed subject, "F" the
					// others; the serial number increases only for kept rows.
					if (showType=="A" || (showType =="P" && bSem==true) || (showType=="F" && bSem==false))
					{
					    sb.Append (sbl.ToString());
					    sno++;
					}
				}
				sb.Append("</table>");
                sb.Append("</div></div>");
				sb.Append("<br/>" + General.AppendUtilityButtons(true,"_onCancelClick()"));
            }
            else
            {
                sb.Append("<span class='style24'>No data found</span>");
            }
        }
        else
        {
            sb.Append("<span class='style24'>Sorry, database error/marks are not entered </span>");
        }
        return sb.ToString();
    }
    /// <summary>
    /// Single-semester grade report: per subject it shows the grade and the credits earned, and
    /// with no single subject requested also SGPA and earned/registered credits. SGPA is the
    /// credit-weighted mean of grade points over subjects that have both values, computed in a
    /// first pass and only for students whose result is P. The result is F if any subject is F, P
    /// if the student has rows and none failed, and '-' if the student has no rows.
    /// </summary>
    [AjaxMethod]
    public string ShowExternalMarks_Grades(int CourseId, int BranchId, int SemesterId , int MarksSemester , int Section, int batch,string showType,string coursename,string branchname,string semestername,string sorting,bool hostelers,int subjectid)
    {
        StringBuilder sb = new StringBuilder();

        objAdmin = new CAPAdminDAL();
        // The set is read as table 0 = students, table 1 = marks rows with grade, gradepoints,
        // subjectcredits and result, table 2 = subjects.
        DataSet dsMarks = objAdmin.GetExternalMarks(CourseId, BranchId, MarksSemester, SemesterId, Section, batch,subjectid);
        if (dsMarks != null && dsMarks.Tables.Count > 0)
        {
            objAdmin = new CAPAdminDAL();
            DataTable dtStudents = dsMarks.Tables[0];
            DataTable dtMarks = dsMarks.Tables[1];
            DataTable dtSubjects = dsMarks.Tables[2];
            
            if (dtMarks.Rows.Count > 0)
            {
                // Supply history for the semester, fetched once and filtered per student and
                // subject for the grade pop-up.
                DataTable dtSupplyDetails = new General ().ShowStudentsSupplyDetails(CourseId, BranchId, SemesterId, MarksSemester, batch,0,0);
                DataRow[] drMarks=null;
                double subjectCredits=0, fcredits=0;
                char result='-';
                
                // sgpa and result are added so the second pass can sort by sgpa and filter by
                // result.
                dtStudents.Columns.Add("sgpa",typeof(double));
                dtStudents.Columns.Add("result",typeof(char));
                foreach (DataRow dr in dtStudents.Rows)
                {
                    subjectCredits=0;fcredits=0;result = '-';
                    foreach (DataRow drSub in dtSubjects.Rows)
                    {
                        // The student's row for this subject; subjects without a row add nothing
                        // to the sums.
                        drMarks = dtMarks.Select ("studentid=" + dr["studentid"].ToString () + " and subjectid=" + drSub["subjectid"].ToString ());
                        if (drMarks.Length > 0)
                        {
                            if (drMarks[0]["subjectcredits"]!=DBNull.Value && drMarks[0]["gradepoints"]!=DBNull.Value)
                            {
                                // Weighted sum and credit sum; for example 4 credits at 8 points
                                // and 3 credits at 6 points give 50 over 7 credits, an SGPA of
                                // 7.14.
                                subjectCredits+=Convert.ToDouble(drMarks[0]["subjectcredits"]) * Convert.ToDouble (drMarks[0]["gradepoints"]);
                                fcredits+=Convert.ToDouble(drMarks[0]["subjectcredits"]);
                            }
                            // F is sticky: once a subject fails, later passes do not change the
                            // result back to P.
                            if (drMarks[0]["result"].ToString ().ToUpper () == "F")
                            {
                                result = 'F';
                            }
                            else if (result!='F')
                            {
                                result = 'P';
                            }
                        }
                    }
                    // Only passing students with positive sums get an SGPA; all others store 0,
                    // which is later printed as NA.
                    if (result=='P' && subjectCredits>0 && fcredits>0)
                    {
                        dr["sgpa"]=subjectCredits/fcredits;
                    }
                    else
                    {
                        dr["sgpa"]=0;
                    }
                    dr["result"]=result;
                }
                dtStudents.AcceptChanges ();
                fcredits=0;
                sb.Append("<div id='tblReport' style='background-color:White;width:1024px;overflow-x:scroll'>");
                sb.Append("<table width='95%' cellpadding='2' cellspacing='0'>");
                sb.Append("<tr><td align='center'>");
                // Course, branch and semester names are HTML-encoded before going into the
                // heading; the branch part is omitted when empty.
                sb.Append(General.ReportHead(HttpUtility.HtmlEncode(coursename) + ", " + batch + (branchname!=string.Empty?"(" + HttpUtility.HtmlEncode(branchname) + ")":string.Empty) + " " + HttpUtility.HtmlEncode(semestername) + " EXTERNAL RESULT"));
                sb.Append("</td></tr>");
                sb.Append ("<tr><td valign='top'>");
                sb.Append("<table width='100%' cellpadding='2' cellspacing='0'>");
                sb.Append("<tr class='reportHeading2WithBackground'>");
                sb.Append("<td class='headcellBorder'>Sl.No</td>");
                sb.Append("<td class='headcellBorder' align='left'>Roll.No</td>");
                sb.Append("<td class='headcellBorder' align='left'>Student Name</td>");
                foreach(DataRow dr in dtSubjects.Rows)
                {
                    sb.Append("<td class='headcellBorder' colspan='2' align='center'>" + dr["shortform"].ToString () + "</td>");
                }
				// A subjectid of 0 or less means the whole semester, and only then are the SGPA
				// and Total Credits columns written, in both the header and the data rows.
				if (subjectid<=0)
				{
                    sb.Append("<td align='center' class='headcellBorder'>SGPA</td>");
                    sb.Append("<td align='center' class='headcellBorder'>Total<br/>Credits</td>");
                }
                sb.Append("</tr>");
                int i = 1,passed=0,failed=0;
                drMarks = null;
                DataRow[] drSorted=null;
                if (!hostelers)
                {
                    if (sorting!=string.Empty)
                    {
                        // An empty filter selects every student, including those without a roll
                        // number; a sorting direction orders by sgpa, otherwise by rollno.
                        drSorted = dtStudents.Select (string.Empty,"sgpa " + sorting);
                    }
                    else
                    {
                        drSorted = dtStudents.Select (string.Empty,"rollno");
                    }
                }
                else
                {
                    if (sorting!=string.Empty)
                    {
                        // Hostel mode keeps only students whose roomno is not "-".
                        drSorted = dtStudents.Select ("roomno<>'-'","sgpa " + sorting);
                    }
                    else
                    {
                        drSorted = dtStudents.Select ("roomno<>'-'","rollno");
                    }
                }
                foreach (DataRow dr in drSorted)
                {
                    // Set when the student has at least one subject row; only such students are
                    // counted as passed or failed.
                    bool any=false;
	                StringBuilder sbStudent = new StringBuilder();
                    sbStudent.Append("<tr>");
                    sbStudent.Append("<td class='cellBorder'>" + i + "</td>");
                    sbStudent.Append("<td class='cellBorder' align='left'>");
                    sbStudent.Append(General.AppendProfileLink (dr["rollno"].ToString(), true));
                    sbStudent.Append("</td>");
                    sbStudent.Append("<td class='cellBorder' align='left'>" + dr["studentname"].ToString() + "</td>");
                    subjectCredits=0;
                    fcredits=0;
                    foreach (DataRow drSub in dtSubjects.Rows)
                    {
                        drMarks = dtMarks.Select ("studentid=" + dr["studentid"].ToString () + " and subjectid=" + drSub["subjectid"].ToString ());
                        if (drMarks.Length > 0)
                        {
                            DataRow[]   drSupply = dtSupplyDetails.Select ("StudentId=" + dr["StudentId"].ToString () + " And SubjectId=" + drSub["SubjectId"].ToString ());
                            StringBuilder sbSupply = new StringBuilder ();
                            bool bSupplyFound = false;
                            if (drSupply.Length>0)
                            {
                                bSupplyFound = (drSupply.Length>0?true:false);
                                // The pop-up lists only the Month/Year of each supply record and
                                // avoids quote characters because it becomes a single-quoted
                                // script argument.
                                sbSupply.Append ("<table cellspacing=0 cellpadding=2 style=background-color:Pink;color:Pink;color:Black>");
                                sbSupply.Append ("<tr class=reportHeading2WithBackground><td class=cellBorder>Month/Year</td></tr>");
                                foreach (DataRow drRow in drSupply)
                                {
                                    sbSupply.Append ("<tr><td class=cellBorder>" +drRow["MonthAndYear"] + "</td></tr>");
                                }
                                sbSupply.Append ("</table>");
                            }
	                        sbStudent.Append("<td align='center' class='cellBorder' style='color:");
                            if (drMarks[0]["result"].ToString ().ToUpper () == "F")
                            {
                                sbStudent.Append("Red");
                            }
                            else
                            {
                                sbStudent.Append ("Blue");
                            }
	                        // With supply history the grade is bold and underlined and hovering
	                        // shows the pop-up; otherwise the style attribute is simply closed.
	                        // The colour is red for result F and blue otherwise.
	                        sbStudent.Append((bSupplyFound?";font-weight:Bold;text-decoration:underline' onmouseover=\"_showSupplyDetails('" + sbSupply.ToString () + "')\" onmouseout='_hideSupplyDetails(this)'":"'") + ">" + drMarks[0]["grade"].ToString () +"</td>");
	                        sbStudent.Append("<td align='center' class='cellBorder' style='color:Blue'>");
	                        // The credits cell shows the subject credits only for result P, and
	                        // only those are added to the earned total; every row's credits go
	                        // into the registered total.
	                        if (drMarks[0]["result"].ToString ().ToUpper () == "P")
	                        {
    	                        sbStudent.Append(drMarks[0]["subjectcredits"].ToString ());
    	                        fcredits+=Convert.ToDouble(drMarks[0]["subjectcredits"]);
    	                    }
    	                    else
    	                    {
    	                        sbStudent.Append ("0");
    	                    }
	                        sbStudent.Append ("</td>");
	                        if (drMarks[0]["subjectcredits"] != DBNull.Value)
	                            subjectCredits+=Convert.ToDouble(drMarks[0]["subjectcredits"]);
	                        any = true;
	                    }
	                    else
	                    {
	                        sbStudent.Append ("<td align='center' class='cellBorder'>-</td>");
	                        sbStudent.Append ("<td align='center' class='cellBorder'>-</td>");
	                    }
                    }
                    // Result computed in the first pass: P, F, or '-' when no subject row was
                    // found.
                    result = Convert.ToChar(dr["result"]);
                    if (any)
                    {
                        if (result == 'P')
                        {
                            passed++;
                        }
                        else
                        if (result == 'F')
                        {
                            failed++;
                        }
                    }
                    if (subjectid<=0)
                    {
                        if (Convert.ToDouble(dr["sgpa"])>0)
                        {
                            sbStudent.Append("<td class='cellBorder' align='center'>" + Convert.ToDouble(dr["sgpa"]).ToString ("#.00")+ "</td>");
                        }
                        else
                        {
                            sbStudent.Append ("<td class='cellBorder' align='center'>NA</td>");
                        }
                        // Earned over registered credits, for example 18/21.
                        sbStudent.Append("<td class='cellBorder' align='center'>" + fcredits + "/" + subjectCredits + "</td>");
                    }
                    sbStudent.Append ("</tr>");
                    // "A" keeps every row; any other showType keeps only rows whose result
                    // character equals it, so "P" and "F" select passed or failed students.
                    if (showType=="A" || showType==result.ToString ())
                    {
                            sb.Append (sbStudent.ToString ());
	                        i++;
	                 }
                }
                // The pass and fail counts appear only in the unfiltered "A" view and include
                // students filtered out of other views.
                if (showType=="A")
                {
                    sb.Append ("<tr><td colspan='2' align='right' class='cellBorder'>Passed</td><td align='left' style='color:Blue' class='cellBorder'>" +passed + "</td></tr>");
                    sb.Append ("<tr><td colspan='2' align='right' class='cellBorder'>Failed</td><td align='left' style='color:Red' class='cellBorder'>" +failed + "</td></tr>");
                }
                sb.Append("</table>");
                sb.Append("</td></tr>");
                sb.Append("</table>");
                sb.Append("</div>");
                sb.Append("<br/>" + General.AppendUtilityButtons(true,"_onCancelClick()"));
            }
	        else
            {
                sb.Append("<span class='style24'>No data found </span>");
            }
        }
        else
        {
            sb.Append("<span class='style24'>Sorry, error while getting data/result not entered</span>");
        }
        return sb.ToString();
    }

    /// <summary>
    /// Cumulative grade report over all semesters with marks: per semester an SGPA (or marks) cell,
    /// earned/registered credits and backlogs, then CGPA, total credits, total backlogs and a %
    /// cell. A first pass sets the student's result (F if any semester has an F row) and the cgpa
    /// column used for sorting; the second pass recomputes the displayed values per semester. A
    /// semester is graded from stored grade points ('G') or, when it has external marks, from each
    /// subject's percent looked up in the grade bands ('M').
    /// </summary>
    [AjaxMethod]
    public string ShowAllYearsGrades(int CourseId, int BranchId, int SemesterId , int Section, int batch,string showType,string coursename,string branchname,string sorting,bool hostelers)
    {
        StringBuilder sb = new StringBuilder();

        objAdmin = new CAPAdminDAL();
        // -1 as the marks semester requests all semesters; table 4 lists them and table 2 holds
        // the subjects with their credits.
        DataSet dsMarks = objAdmin.GetExternalMarks(CourseId, BranchId, -1, SemesterId, Section, batch);
        if (dsMarks != null && dsMarks.Tables.Count > 0)
        {
            objAdmin = new CAPAdminDAL();
            DataTable dtStudents = dsMarks.Tables[0];
            DataTable dtMarks = dsMarks.Tables[1];
            DataTable dtSubjects = dsMarks.Tables[2];
            DataTable dtSems = dsMarks.Tables[4];
            if (dtMarks.Rows.Count > 0)
            {
                // Grade bands with frompercent, topercent and gradepoints for the course and
                // batch, used in 'M' mode to turn a subject percent into grade points.
                DataTable dtGrades = objAdmin.GetExternalGrades (CourseId, batch);
                dtStudents.Columns.Add("cgpa",typeof(double));
                dtStudents.Columns.Add("result",typeof(char));
                sb.Append("<div id='tblReport' style='background-color:White;width:1024px;overflow-x:scroll'>");
                sb.Append("<table width='95%' cellpadding='2' cellspacing='0'>");
                sb.Append("<tr><td align='center'>");
                sb.Append(General.ReportHead(HttpUtility.HtmlEncode(coursename) + ", " + batch + (branchname!=string.Empty?"(" + HttpUtility.HtmlEncode(branchname) + ")":string.Empty) + " EXTERNAL RESULT"));
                sb.Append("</td></tr>");
                sb.Append ("<tr><td valign='top'>");
                sb.Append("<table width='100%' cellpadding='2' cellspacing='0'>");
                sb.Append("<tr class='reportHeading2WithBackground'>");
                sb.Append("<td class='headcellBorder'>Sl.No</td>");
                sb.Append("<td class='headcellBorder' align='left'>Roll.No</td>");
                sb.Append("<td class='headcellBorder' align='left'>Student Name</td>");
                // A semester gets columns only if some student has marks in it; this array is
                // reused in the first pass and in every row so all rows keep the same column set.
                bool[] semesterPresent = new bool[dtSems.Rows.Count];
                int m = 0;
                foreach(DataRow dr in dtSems.Rows)
                {
                    DataRow[] drSemMarks = dtMarks.Select ("semesterid=" + dr["Semesterid"].ToString ());
                    if (drSemMarks.Length>0)
                    {
                        sb.Append("<td class='headcellBorder' colspan='3' align='center'>" + dr["semestername"].ToString () + "</td>");
                        semesterPresent[m]=true;
                    }
                    else
                    {
                        semesterPresent[m]=false;
                    }
                    m++;
                }
                sb.Append("<td align='center' class='headcellBorder' colspan='4'>&nbsp;</td>");
                sb.Append("</tr>");
                sb.Append("<tr>");
                sb.Append("<td colspan='3' class='headcellBorder' align='center'>&nbsp;</td>");
                m = 0;
                for (;m<semesterPresent.Length;m++)
                {
                    if (semesterPresent[m]==true)
                    {
                        sb.Append("<td class='headcellBorder' align='center'>SGPA</td><td class='headcellBorder' align='center'>Credits</td><td class='headcellBorder' align='center'>Backlogs</td>");
                    }
                }
                sb.Append("<td align='center' class='headcellBorder'>CGPA</td>");
                sb.Append("<td align='center' class='headcellBorder'>Total<br/>Credits</td>");
                sb.Append("<td class='headcellBorder' align='center'>Total</br>Backlogs</td>");
                sb.Append("<td class='headcellBorder' align='center'>%</td>");
                sb.Append("</tr>");
                DataRow[] drMarks;
                double subjectCredits, fcredits;
                char result='-';
                
                foreach (DataRow dr in dtStudents.Rows)
                {
                    subjectCredits=0;fcredits=0;
                    m=0;
                    result = '-';
                    foreach (DataRow drSem in dtSems.Rows)
                    {
                        if (semesterPresent[m]==true)// atleast one marks in semester
                        {
                            // Any failed subject in a present semester makes the overall result F,
                            // and that semester adds nothing to the weighted sums.
                            drMarks = dtMarks.Select ("studentid=" + dr["studentid"].ToString () + " and semesterid=" + drSem["semesterid"].ToString () + " and result='F'");
                            if (drMarks.Length>0)
                            {
                                result = 'F';
                            }
                            else
                            {
                                double subject=0,credits=0;
                                // Semesters without a failure add the grade points times credits
                                // of rows whose result is neither F nor '-'.
                                drMarks = dtMarks.Select ("studentid=" + dr["studentid"].ToString () + " and semesterid=" + drSem["semesterid"].ToString () + " and result<>'F' and result<>'-'");
                                foreach (DataRow drRow in drMarks)
                                {
                                    if (drRow["subjectcredits"]!=DBNull.Value && drRow["gradepoints"]!=DBNull.Value)
                                    {
                                        subject += Convert.ToDouble(drRow["gradepoints"]) * Convert.ToDouble (drRow["subjectcredits"]);
                                        credits += Convert.ToDouble (drRow["subjectcredits"]);
                                    }
                                }
                                subjectCredits+=subject;
                                fcredits +=credits;
                                // P is set only while no earlier semester has failed, so one
                                // failed semester keeps the result at F.
                                if (result!='F')
                                {
                                    result='P';
                                }
                            }
                        }
                        m++;
                    }
                    if (result=='P')
                    {
                        // CGPA of passing students; for example 400 weighted points over 50
                        // credits gives 8.00.
                        dr["cgpa"]=subjectCredits/fcredits;
                    }
                    else
                    {
                        dr["cgpa"]=0;
                    }
                    dr["result"]=result;
                }
                dtStudents.AcceptChanges ();
                int i = 1, passed=0, failed=0;
                drMarks = null;
                DataRow[] drSorted=null;
                if (!hostelers)
                {
                    if (sorting != string.Empty)
                    {
                        drSorted = dtStudents.Select (string.Empty, "cgpa " + sorting);
                    }
                    else
                    {
                        // Without a sorting direction the rows keep the table's default order
                        // instead of being ordered by roll number.
                        drSorted = dtStudents.Select (string.Empty);
                    }
                }
                else
                {
                    if (sorting!=string.Empty)
                    {
                        drSorted = dtStudents.Select ("roomno<>'-'","cgpa " + sorting);
                    }
                    else
                    {
                        drSorted = dtStudents.Select ("roomno<>'-'");
                    }
                }
                foreach (DataRow dr in drSorted)
                {
                    StringBuilder sbStudent = new StringBuilder();
                    sbStudent.Append("<tr>");
                    sbStudent.Append("<td class='cellBorder'>" + i + "</td>");
                    sbStudent.Append("<td class='cellBorder' align='left'>" + General.AppendProfileLink (dr["rollno"].ToString (), true) + "</td>");
                    sbStudent.Append("<td class='cellBorder' align='left'>" + dr["studentname"].ToString() + "</td>");
	                m=0;
	                // Running totals for the row: earned credits, weighted grade points and
	                // registered credits across the present semesters.
	                double subjectCreditsPassed=0, subjectTotal=0, subjectCreditsTotal=0;
	                int supplyCount = 0;
                    foreach (DataRow drSem in dtSems.Rows)
                    {
                        if (semesterPresent[m])
                        {
                            drMarks = dtMarks.Select ("studentid=" + dr["studentid"].ToString () + " and semesterid=" + drSem["semesterid"].ToString ());
                            if (drMarks.Length>0)
                            {
                                double credits=0,actualCredits=0,subject=0;
                                char subjectCharacter = '-';
                                char gradeType='G'; // total processing NS format 'G', EMarks processing 'M';
                                // If any row of the semester has external marks other than -2, the
                                // semester switches to the marks-based 'M' mode.
                                DataRow[] drWithEMarks = dtMarks.Select ("studentid=" + dr["studentid"].ToString () + " and semesterid=" + drSem["semesterid"].ToString () + " and (emarks is not null and emarks<>-2)");
                                if (drWithEMarks.Length>0)
                                {
                                    gradeType='M';
                                }
                                if (gradeType=='G')
                                {
                                    // In 'G' mode every row's credits are registered credits,
                                    // while only rows not marked '-' or F add earned credits and
                                    // weighted points.
                                    foreach (DataRow drRow in drMarks)
                                    {
                                        if (drRow["subjectcredits"]!=DBNull.Value)
                                        {
                                            actualCredits+=Convert.ToDouble(drRow["subjectcredits"]);
                                        }
                                        char subcharacter = Convert.ToChar(drRow["result"]);
                                        // A '-' or F row sets the semester state to that
                                        // character, and a later passing row turns it into P
                                        // unless the state is F.
                                        if (subcharacter=='-' || subcharacter=='F')
                                        {
                                            subjectCharacter = subcharacter;
                                        }
                                        else
                                        {
                                            if (drRow["subjectcredits"]!=DBNull.Value)
                                            {
                                                credits +=Convert.ToDouble(drRow["subjectcredits"]);
                                                if(drRow["gradepoints"]!=DBNull.Value)
                                                {
                                                    subject +=Convert.ToDouble(drRow["gradepoints"]) * Convert.ToDouble (drRow["subjectcredits"]);
                                                    subjectTotal += Convert.ToDouble(drRow["gradepoints"]) * Convert.ToDouble (drRow["subjectcredits"]);
                                                }
                                            }
                                            if (subjectCharacter!='F')
                                            {
                                                subjectCharacter='P';
                                            }
                                        }
                                    }
                                    if (subjectCharacter=='P')
                                    {
                                        // The SGPA divides by all registered credits of the
                                        // semester, failed ones included; for example 50 points
                                        // over 7 credits gives 7.14.
                                        sbStudent.Append("<td class='cellBorder' align='center'>" + (subject/actualCredits).ToString ("#.00")+ "</td>");
                                    }
                                    else
                                    {
                                        sbStudent.Append("<td class='cellBorder' align='center'>-</td>");
                                    }
                                    sbStudent.Append ("<td class='cellBorder' align='center' >" + credits + "/" + actualCredits + "</td>");
                                    // Backlogs in 'G' mode count rows whose grade is F or AB.
                                    drMarks = dtMarks.Select ("studentid=" + dr["studentid"].ToString () + " and semesterid=" + drSem["semesterid"].ToString () + " and (grade='F' or grade='AB')");
                                    sbStudent.Append("<td class='cellBorder' align='center'>" + drMarks.Length + "</td>");
                                    subjectCreditsTotal+=actualCredits;
                                    subjectCreditsPassed+=credits;
                                    supplyCount+=drMarks.Length;
                                }
                                else
                                {
                                    double grTotalMax=0, grTotalObt=0;
                                    foreach (DataRow drRow in drMarks)
                                    {
                                        // In 'M' mode the registered credits come from the
                                        // subjects table, looked up by the row's subject id.
                                        DataRow[] subjects = dtSubjects.Select ("subjectid=" + drRow["subjectid"].ToString ());
                                        if (subjects[0]["credits"]!=DBNull.Value)
                                        {
                                            actualCredits+=Convert.ToDouble(subjects [0]["credits"]);
                                        }
                                        char subcharacter = Convert.ToChar(drRow["result"]);
                                        if (subcharacter!='-' && subcharacter!='F')
                                        {
                                            if (subjectCharacter!='F')
                                            {
                                                subjectCharacter = 'P';
                                            }
                                        }
                                        double totalMax=0, marksObtained=0;
                                        if (drRow["totalmaxmarks"]!=DBNull.Value)
                                        {
                                            grTotalMax+=Convert.ToDouble (drRow["totalmaxmarks"]);
                                            totalMax = Convert.ToDouble(drRow["totalmaxmarks"]);
                                        }
                                        if (drRow["total"]!=DBNull.Value)
                                        {
                                            grTotalObt+=Convert.ToDouble (drRow["total"]);
                                            marksObtained = Convert.ToDouble(drRow["total"]);
                                        }
                                        credits +=Convert.ToDouble(drRow["credits"]);
                                        // Subject percent, e.g. 68 of 100 gives 68; it is written
                                        // with the invariant culture so the filter expression
                                        // always uses a dot as decimal separator.
                                        double studPercent = (totalMax > 0 ? marksObtained / totalMax *100 : 0);
                                        string pct = studPercent.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        // Finds the grade band whose range contains the percent,
                                        // and its grade points, times the row's subject credits,
                                        // go into both the semester and the cumulative weighted
                                        // sums.
                                        DataRow [] drGrade = dtGrades.Select (pct + ">=frompercent and " + pct + "<=topercent");
                                        if (drGrade.Length>0)
                                        {
                                            if(drGrade[0]["gradepoints"]!=DBNull.Value && drRow["subjectcredits"]!=DBNull.Value)
                                            {
                                                subject +=Convert.ToDouble(drGrade[0]["gradepoints"]) * Convert.ToDouble (drRow["subjectcredits"]);
                                                subjectTotal += Convert.ToDouble(drGrade[0]["gradepoints"]) * Convert.ToDouble (drRow["subjectcredits"]);
                                            }
                                        }
                                    }
                                    // In 'M' mode the first semester cell shows obtained over
                                    // maximum marks, e.g. 520/700, instead of a grade point
                                    // average.
                                    sbStudent.Append("<td class='cellBorder' align='center'>" + grTotalObt + "/" + grTotalMax + "</td>");
                                    sbStudent.Append("<td class='cellBorder' align='center'>" + credits + "/" + actualCredits + "</td>");
                                    // Backlogs in 'M' mode count rows whose result is F.
                                    drMarks = dtMarks.Select ("studentid=" + dr["studentid"].ToString () + " and semesterid=" + drSem["semesterid"].ToString () + " and result='F'");
                                    sbStudent.Append("<td class='cellBorder' align='center'>" + drMarks.Length + "</td>");
                                    subjectCreditsTotal+=actualCredits;
                                    subjectCreditsPassed+=credits;
                                    supplyCount+=drMarks.Length;
                                }
                            }
                            else
                            {
                                sbStudent.Append("<td class='cellBorder' align='center'>-</td><td class='cellBorder'  align='center'>-</td><td class='cellBorder'  align='center'>-</td>");
                            }
                        }
                        m++;
                    }
                    result = Convert.ToChar(dr["result"]);
                    double tp = 0;
                    // Students whose result is not P get NA instead of a CGPA, and tp stays 0 so
                    // the % cell is left blank.
                    if (result!='P')
                    {
                        sbStudent.Append ("<td class='cellBorder' align='center'>NA</td>");
                        sbStudent.Append("<td class='cellBorder' align='center'>" + subjectCreditsPassed + "/" + subjectCreditsTotal + "</td>");
                    }
                    else
                    {
                        if (subjectCreditsTotal>0)
                        {
                            // Cumulative CGPA from the second pass's own sums; for example 400
                            // weighted points over 50 registered credits gives 8.00.
                            tp = subjectTotal/subjectCreditsTotal;
                            sbStudent.Append("<td class='cellBorder' align='center'>" + tp.ToString ("#.00") + "</td>");
                        }
                        else
                        {
                            sbStudent.Append ("<td class='cellBorder' align='center'>NA</td>");
                        }
                        sbStudent.Append("<td class='cellBorder' align='center'>" + subjectCreditsPassed + "/" + subjectCreditsTotal + "</td>");
                    }
	                sbStudent.Append("<td class='cellBorder' align='center'>" + supplyCount + "</td>");
	                
	                sbStudent.Append("<td class='cellBorder' align='center'>");
	                if (tp>0)
	                {
	                    // The % cell applies this arithmetic to the CGPA; for example a CGPA of
	                    // 8.00 gives (8.00 − 0.75) × 10 = 72.50.
	                    tp = (tp - 0.75) * 10;
	                    sbStudent.Append (tp.ToString ("#.00"));
	                }
	                else
	                {
	                    sbStudent.Append ("&nbsp;");
	                }
	                sbStudent.Append ("</td>");
                    
                    sbStudent.Append ("</tr>");
                    // Passed and failed counts include every student, also those left out of a
                    // filtered view.
                    if (result=='P')
                    {
                        passed++;
                    }
                    else
                    if (result=='F')
                    {
                        failed++;
                    }
                    // "A" keeps every row, otherwise only rows whose result character matches
                    // showType; the serial number increases only for kept rows.
                    if (showType=="A" || showType==result.ToString ())
                    {
                            sb.Append (sbStudent.ToString ());
	                        i++;
	                 }
                }
                if (showType=="A")
                {
                    sb.Append ("<tr><td colspan='2' align='right' class='cellBorder'>Passed</td><td align='left' style='color:Blue' class='cellBorder'>" +passed + "</td></tr>");
                    sb.Append ("<tr><td colspan='2' align='right' class='cellBorder'>Failed</td><td align='left' style='color:Red' class='cellBorder'>" +failed + "</td></tr>");
                }
                sb.Append("</table>");
                sb.Append("</td></tr>");
                sb.Append("</table>");
                sb.Append("</div>");
                sb.Append("</br>" + General.AppendUtilityButtons(true,"_onCancelClick()"));
            }
	        else
            {
                sb.Append("<span class='style24'>No data found</span>");
            }
        }
        else
        {
            sb.Append("<span class='style24'>Sorry, error while getting data/result not entered</span>");
        }
        return sb.ToString();
    }

    /// <summary>
    /// Variant of the single-semester grade report in which every student with a positive weighted
    /// sum gets an SGPA, failed students included. The credits cell shows each row's credits column
    /// value, and the Total Credits cell shows the sum of those values over the sum of subject
    /// credits. There is no hostel option, and SGPA and credits columns are always present.
    /// </summary>
    [AjaxMethod]
    public string ShowExternalMarks_Grades_SGPAForFailed(int CourseId, int BranchId, int SemesterId , int MarksSemester , int Section, int batch,string showType,string coursename,string branchname,string semestername,string sorting)
    {
        StringBuilder sb = new StringBuilder();

        objAdmin = new CAPAdminDAL();
        DataSet dsMarks = objAdmin.GetExternalMarks(CourseId, BranchId, MarksSemester, SemesterId, Section, batch);
        if (dsMarks != null && dsMarks.Tables.Count > 0)
        {
            objAdmin = new CAPAdminDAL();
            DataTable dtStudents = dsMarks.Tables[0];
            DataTable dtMarks = dsMarks.Tables[1];
            DataTable dtSubjects = dsMarks.Tables[2];
            
            if (dtMarks.Rows.Count > 0)
            {
                dtStudents.Columns.Add("sgpa",typeof(double));
                dtStudents.Columns.Add("result",typeof(char));
                double subjectCredits, fcredits;
                char result='-';
                DataRow[] drMarks = null;
                
                // First pass: weighted grade points, credits and the result are accumulated per
                // student across the subjects table, as in ShowExternalMarks_Grades.
                foreach (DataRow dr in dtStudents.Rows)
                {
                    subjectCredits=0;fcredits=0;
                    result = '-';
                    foreach (DataRow drSub in dtSubjects.Rows)
                    {
                        drMarks = dtMarks.Select ("studentid=" + dr["studentid"].ToString () + " and subjectid=" + drSub["subjectid"].ToString ());
                        if (drMarks.Length > 0)
                        {
                            if (drMarks[0]["subjectcredits"]!=DBNull.Value && drMarks[0]["gradepoints"]!=DBNull.Value)
                            {
                                subjectCredits+=Convert.ToDouble(drMarks[0]["subjectcredits"]) * Convert.ToDouble (drMarks[0]["gradepoints"]);
                                fcredits+=Convert.ToDouble(drMarks[0]["subjectcredits"]);
                            }
                            if (drMarks[0]["result"].ToString ().ToUpper () == "F")
                            {
                                result = 'F';
                            }
                            else if (result!='F')
                            {
                                result = 'P';
                            }
                        }
                    }
                    // The SGPA is computed whenever the weighted sum is positive, whatever the
                    // result; for example 50 points over 7 credits gives 7.14 even for a failed
                    // student.
                    if (subjectCredits > 0)
                    {
                        dr["sgpa"]=subjectCredits/fcredits;
                    }
                    else
                    {
                        dr["sgpa"]=0;
                    }
                    dr["result"]=result;
                }
                dtStudents.AcceptChanges ();
                int i = 1, passed=0, failed=0;
                fcredits=0;
                sb.Append("<div id='tblReport' style='background-color:White;width:1024px;overflow-x:scroll'>");
                sb.Append("<table width='95%' cellpadding='2' cellspacing='0'>");
                sb.Append("<tr><td align='center'>");
                sb.Append(General.ReportHead(HttpUtility.HtmlEncode(coursename) + ", " + batch + (branchname!=string.Empty?"(" + HttpUtility.HtmlEncode(branchname) + ")":string.Empty) + " " + HttpUtility.HtmlEncode(semestername) + " EXTERNAL RESULT"));
                sb.Append("</td></tr>");
                sb.Append ("<tr><td valign='top'>");
                sb.Append("<table width='100%' cellpadding='2' cellspacing='0'>");
                sb.Append("<tr class='reportHeading2WithBackground'>");
                sb.Append("<td class='headcellBorder'>Sl.No</td>");
                sb.Append("<td class='headcellBorder' align='left'>Roll.No</td>");
                sb.Append("<td class='headcellBorder' align='left'>Student Name</td>");
                foreach(DataRow dr in dtSubjects.Rows)
                {
                    sb.Append("<td class='headcellBorder' colspan='2'>" + dr["shortform"].ToString () + "</td>");
                }
                sb.Append("<td align='center' class='headcellBorder'>SGPA</td>");
                sb.Append("<td align='center' class='headcellBorder'>Total<br/>Credits</td>");
                sb.Append("</tr>");
                DataRow[] drSorted=null;
                if (sorting!=string.Empty)
                {
                    // An empty filter selects every student; a sorting direction orders by sgpa,
                    // otherwise the table's default order is kept.
                    drSorted = dtStudents.Select (string.Empty,"sgpa " + sorting);
                }
                else
                {
                    drSorted = dtStudents.Select (string.Empty);
                }
                foreach (DataRow dr in drSorted)
                {
                    bool any=false;
	                StringBuilder sbStudent = new StringBuilder();
                    sbStudent.Append("<tr>");
                    sbStudent.Append("<td class='cellBorder'>" + i + "</td>");
                    sbStudent.Append("<td class='cellBorder' align='left'>" + General.AppendProfileLink (dr["rollno"].ToString (), true) + "</td>");
                    sbStudent.Append("<td class='cellBorder' align='left'>" + dr["studentname"].ToString() + "</td>");
                    subjectCredits=0;
                    fcredits=0;
                    foreach (DataRow drSub in dtSubjects.Rows)
                    {
                        drMarks = dtMarks.Select ("studentid=" + dr["studentid"].ToString () + " and subjectid=" + drSub["subjectid"].ToString ());
                        if (drMarks.Length > 0)
                        {
	                        sbStudent.Append("<td align='center' class='cellBorder' style='color:");
                            if (drMarks[0]["result"].ToString ().ToUpper () == "F")
                            {
                                sbStudent.Append("Red");
                            }
                            else
                            {
                                sbStudent.Append ("Blue");
                            }
	                        sbStudent.Append("'>" + drMarks[0]["grade"].ToString () +"</td>");
	                        // The credits cell shows the row's credits column as it stands;
	                        // non-null values are summed as the first half of the Total Credits
	                        // cell.
	                        sbStudent.Append("<td align='center' class='cellBorder' style='color:Blue'>" + drMarks[0]["credits"].ToString () + "</td>");
	                        if (drMarks[0]["credits"]!=DBNull.Value)
	                        {
    	                        fcredits+=Convert.ToDouble(drMarks[0]["credits"]);
    	                    }
	                        // Subject credits of every row with a value go into the second half of
	                        // the Total Credits cell.
	                        if (drMarks[0]["subjectcredits"] != DBNull.Value)
	                            subjectCredits+=Convert.ToDouble(drMarks[0]["subjectcredits"]);
	                        any = true;
	                    }
	                    else
	                    {
	                        sbStudent.Append ("<td align='center' class='cellBorder'>-</td>");
	                        sbStudent.Append ("<td align='center' class='cellBorder'>-</td>");
	                    }
                    }
                    result = Convert.ToChar(dr["result"]);
                    if (any)
                    {
                        if (result == 'P')
                        {
                            passed++;
                        }
                        else
                        if (result == 'F')
                        {
                            failed++;
                        }
                    }
                    // The stored SGPA is always printed; a 0 value prints as .00 with the "#.00"
                    // format.
                    sbStudent.Append("<td class='cellBorder' align='center'>" + Convert.ToDouble(dr["sgpa"]).ToString ("#.00")+ "</td>");
                    sbStudent.Append("<td class='cellBorder' align='center'>" + fcredits + "/" + subjectCredits + "</td>");
                    sbStudent.Append ("</tr>");
                    if (showType=="A" || showType==result.ToString ())
                    {
                            sb.Append (sbStudent.ToString ());
	                        i++;
	                 }
                }
                if (showType=="A")
                {
                    sb.Append ("<tr><td colspan='2' align='right' class='cellBorder'>Passed</td><td align='left' style='color:Blue' class='cellBorder'>" +passed + "</td></tr>");
                    sb.Append ("<tr><td colspan='2' align='right' class='cellBorder'>Failed</td><td align='left' style='color:Red' class='cellBorder'>" +failed + "</td></tr>");
                }
                sb.Append("</table>");
                sb.Append("</td></tr>");
                sb.Append("</table>");
                sb.Append("</div>");
                sb.Append("</br>" + General.AppendUtilityButtons(true,"_onCancelClick()"));
            }
	        else
            {
                sb.Append("<span class='style24'>No data found </span>");
            }
        }
        else
        {
            sb.Append("<span class='style24'>Sorry, error while getting data/result not entered</span>");
        }
        return sb.ToString();
    }

    /// <summary>
    /// Variant of the cumulative grade report that computes CGPA from all rows with grade points
    /// and credits, failed rows included. Each present semester shows an SGPA, earned/registered
    /// credits from the credits columns, and a count of failed subjects. Roll numbers are printed
    /// without a profile link, there is no hostel option, and no utility buttons are appended.
    /// </summary>
    [AjaxMethod]
    public string ShowAllYearsGrades_SGPAForFailed(int CourseId, int BranchId, int SemesterId , int Section, int batch,string showType,string coursename,string branchname,string sorting)
    {
        StringBuilder sb = new StringBuilder();

        objAdmin = new CAPAdminDAL();
        DataSet dsMarks = objAdmin.GetExternalMarks(CourseId, BranchId, -1, SemesterId, Section, batch);
        if (dsMarks != null && dsMarks.Tables.Count > 0)
        {
            objAdmin = new CAPAdminDAL();
            DataTable dtStudents = dsMarks.Tables[0];
            DataTable dtMarks = dsMarks.Tables[1];
            DataTable dtSubjects = dsMarks.Tables[2];
            DataTable dtSems = dsMarks.Tables[4];
            if (dtMarks.Rows.Count > 0)
            {
                dtStudents.Columns.Add("cgpa",typeof(double));
                dtStudents.Columns.Add("result",typeof(char));
                sb.Append("<div id='tblReport' style='background-color:White;width:1024px;overflow-x:scroll'>");
                sb.Append("<table width='95%' cellpadding='2' cellspacing='0'>");
                sb.Append("<tr><td align='center'>");
                sb.Append(General.ReportHead(HttpUtility.HtmlEncode(coursename) + ", " + batch + (branchname!=string.Empty?"(" + HttpUtility.HtmlEncode(branchname) + ")":string.Empty) + " EXTERNAL RESULT"));
                sb.Append("</td></tr>");
                sb.Append ("<tr><td valign='top'>");
                sb.Append("<table width='100%' cellpadding='2' cellspacing='0'>");
                sb.Append("<tr class='reportHeading2WithBackground'>");
                sb.Append("<td class='headcellBorder'>Sl.No</td>");
                sb.Append("<td class='headcellBorder' align='left'>Roll.No</td>");
                sb.Append("<td class='headcellBorder' align='left'>Student Name</td>");
                bool[] semesterPresent = new bool[dtSems.Rows.Count];
                int m = 0;
                foreach(DataRow dr in dtSems.Rows)
                {
                    DataRow[] drSemMarks = dtMarks.Select ("semesterid=" + dr["Semesterid"].ToString ());
                    if (drSemMarks.Length>0)
                    {
                        sb.Append("<td class='headcellBorder' colspan='3'>" + dr["semestername"].ToString () + "</td>");
                        semesterPresent[m]=true;
                    }
                    else
                    {
                        semesterPresent[m]=false;
                    }
                    m++;
                }
                sb.Append("<td align='center' class='headcellBorder' colspan='4'>&nbsp;</td>");
                sb.Append("</tr>");
                sb.Append("<tr>");
                sb.Append("<td colspan='3' class='headcellBorder' align='center'>&nbsp;</td>");
                m = 0;
                for (;m<semesterPresent.Length;m++)
                {
                    if (semesterPresent[m]==true)
                    {
                        sb.Append("<td class='headcellBorder' align='center'>SGPA</td><td class='headcellBorder' align='center'>Credits</td><td class='headcellBorder' align='center'>Backlogs</td>");
                    }
                }
                sb.Append("<td align='center' class='headcellBorder'>CGPA</td><td align='center' class='headcellBorder'>Total<br/>Credits</td><td class='headcellBorder' align='center'>Total</br>Backlogs</td>");
                sb.Append("</tr>");
                double subjectCredits, fcredits;
                char result='-';
                
                foreach (DataRow dr in dtStudents.Rows)
                {
                    subjectCredits=0;fcredits=0;
                    m=0;
                    result = '-';
                    foreach (DataRow drSem in dtSems.Rows)
                    {
                        if (semesterPresent[m]==true)// atleast one marks in semester
                        {
                            // A failed subject makes the result F, but unlike ShowAllYearsGrades
                            // the semester's rows are still added to the weighted sums below.
                            DataRow[] drSemMarks = dtMarks.Select ("studentid=" + dr["studentid"].ToString () + " and semesterid=" + drSem["semesterid"].ToString () + " and result='F'");
                            if (drSemMarks.Length>0)
                            {
                                result = 'F';
                            }
                            double subject=0,credits=0;
                            // Every row of the semester with both subject credits and grade points
                            // contributes, whatever its result.
                            drSemMarks = dtMarks.Select ("studentid=" + dr["studentid"].ToString () + " and semesterid=" + drSem["semesterid"].ToString ());
                            foreach (DataRow drRow in drSemMarks)
                            {
                                if (drRow["subjectcredits"]!=DBNull.Value && drRow["gradepoints"]!=DBNull.Value)
                                {
                                    subject += Convert.ToDouble(drRow["gradepoints"]) * Convert.ToDouble (drRow["subjectcredits"]);
                                    credits += Convert.ToDouble (drRow["subjectcredits"]);
                                }
                            }
                            subjectCredits+=subject;
                            fcredits +=credits;
                            if (result!='F')
                            {
                                result='P';
                            }
                        }
                        m++;
                    }
                    // CGPA is set whenever the weighted sum is positive; for example 400 points
                    // over 50 credits gives 8.00, also for a failed student.
                    if (subjectCredits > 0)
                    {
                        dr["cgpa"]=subjectCredits/fcredits;
                    }
                    else
                    {
                        dr["cgpa"]=0;
                    }
                    dr["result"]=result;
                }
                dtStudents.AcceptChanges ();
                int i = 1, passed=0, failed=0;
                DataRow[] drMarks = null;
                DataRow[] drSorted=null;
                if (sorting != string.Empty)
                {
                    // An empty filter selects every student; a sorting direction orders by cgpa,
                    // otherwise the default table order is kept.
                    drSorted = dtStudents.Select (string.Empty, "cgpa " + sorting);
                }
                else
                {
                    drSorted = dtStudents.Select (string.Empty);
                }
                foreach (DataRow dr in drSorted)
                {
                    StringBuilder sbStudent = new StringBuilder();
                    sbStudent.Append("<tr>");
                    sbStudent.Append("<td class='cellBorder'>" + i + "</td>");
                    sbStudent.Append("<td class='cellBorder' align='left'>" + dr["rollno"].ToString() + "</td>");
                    sbStudent.Append("<td class='cellBorder' align='left'>" + dr["studentname"].ToString() + "</td>");
	                m=0;
	                double totalCredits=0, totalSubjectCredits=0;
	                int supplyCount = 0;
                    foreach (DataRow drSem in dtSems.Rows)
                    {
                        if (semesterPresent[m])
                        {
                            // Reset per semester: subjectCredits becomes the SGPA denominator and
                            // fcredits the sum of the rows' credits values.
                            subjectCredits=0;fcredits=0;
                            drMarks = dtMarks.Select ("studentid=" + dr["studentid"].ToString () + " and semesterid=" + drSem["semesterid"].ToString ());
                            if (drMarks.Length>0)
                            {
                                double credits=0, subject=0;
                                char subjectCharacter = '-';
                                foreach (DataRow drRow in drMarks)
                                {
                                    // Registered credits come from the subjects table entry of
                                    // each row's subject.
                                    DataRow[] subjects = dtSubjects.Select ("subjectid=" + drRow["subjectid"].ToString ());
                                    if (subjects[0]["credits"]!=DBNull.Value)
                                    {
                                        credits+=Convert.ToDouble(subjects [0]["credits"]);
                                    }
                                    if (drRow["subjectcredits"]!=DBNull.Value && drRow["gradepoints"]!=DBNull.Value)
                                    {
                                        subject += Convert.ToDouble(drRow["gradepoints"]) * Convert.ToDouble (drRow["subjectcredits"]);
                                        subjectCredits += Convert.ToDouble (drRow["subjectcredits"]);
                                    }
                                    if (drRow["result"].ToString ().ToUpper () != "F")
                                    {
                                        if (subjectCharacter!='F')
                                        {
                                            subjectCharacter = 'P';
                                        }
                                    }
                                    else
                                    {
                                        subjectCharacter = 'F';
                                    }
                                    if (drRow["credits"] != DBNull.Value)
                                        fcredits +=Convert.ToDouble(drRow["credits"]);
                                }
                                if (subject > 0)
                                {
                                    // Semester SGPA over the subject credits of rows that have
                                    // grade points; when the weighted sum is 0 the cell shows 0.
                                    sbStudent.Append("<td class='cellBorder' align='center'>" + (subject/subjectCredits).ToString ("#.00")+ "</td>");
                                }
                                else
                                {
                                    sbStudent.Append ("<td class='cellBorder' align='center'>0</td>");
                                }
                                // The rows' credits values over the registered credits from the
                                // subjects table, e.g. 18/21; both halves also go into the
                                // cumulative totals.
                                sbStudent.Append ("<td class='cellBorder' align='center'>" + fcredits + "/" + credits + "</td>");
                                drMarks = dtMarks.Select ("studentid=" + dr["studentid"].ToString () + " and semesterid=" + drSem["semesterid"].ToString () + " and result='F'");
                                sbStudent.Append("<td class='cellBorder' align='center'>" + drMarks.Length + "</td>");
                                totalSubjectCredits+=fcredits;
                                totalCredits+=credits;
                                supplyCount+=drMarks.Length;
                            }
                            else
                            {
                                sbStudent.Append("<td class='cellBorder' align='center'>-</td><td class='cellBorder'  align='center'>-</td><td class='cellBorder'  align='center'>-</td>");
                            }
                        }
                        m++;
                    }
                    result = Convert.ToChar(dr["result"]);
                    // CGPA from the first pass; the last cell applies the same arithmetic as
                    // ShowAllYearsGrades, so 8.00 gives 72.50, and a 0 CGPA leaves it blank.
                    double tp = Convert.ToDouble (dr["cgpa"]);
                    sbStudent.Append("<td class='cellBorder' align='center'>" + tp.ToString ("#.00")+ "</td>");
                    sbStudent.Append("<td class='cellBorder' align='center'>" + totalSubjectCredits + "/" + totalCredits + "</td>");
                    sbStudent.Append("<td class='cellBorder' align='center'>" + supplyCount + "</td>");
                    
                    sbStudent.Append("<td class='cellBorder' align='center'>");
                    if (tp>0)
                    {
                        tp = (tp - 0.75) * 10;
                        sbStudent.Append (tp.ToString ("#.00"));
                    }
                    else
                    {
                        sbStudent.Append ("&nbsp;");
                    }
                    sbStudent.Append ("</td>");
                    sbStudent.Append ("</tr>");
                    if (result=='P')
                    {
                        passed++;
                    }
                    else
                    if (result=='F')
                    {
                        failed++;
                    }
                    // "A" keeps every row, otherwise only rows whose result character matches
                    // showType; passed and failed are counted for every student.
                    if (showType=="A" || showType==result.ToString ())
                    {
                            sb.Append (sbStudent.ToString ());
	                        i++;
	                 }
                }
                if (showType=="A")
                {
                    sb.Append ("<tr><td colspan='2' align='right' class='cellBorder'>Passed</td><td align='left' style='color:Blue' class='cellBorder'>" +passed + "</td></tr>");
                    sb.Append ("<tr><td colspan='2' align='right' class='cellBorder'>Failed</td><td align='left' style='color:Red' class='cellBorder'>" +failed + "</td></tr>");
                }
                sb.Append("</table>");
                sb.Append("</td></tr>");
                sb.Append("</table>");
                sb.Append("</div>");
            }
	        else
            {
                sb.Append("<span class='style24'>No data found</span>");
            }
        }
        else
        {
            sb.Append("<span class='style24'>Sorry, error while getting data/result not entered</span>");
        }
        return sb.ToString();

    }
}
