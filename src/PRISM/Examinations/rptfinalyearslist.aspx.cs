/*
 * Builds an HTML report of final-year students for one course, showing each student's average
 * percentage across earlier semesters, grouped by branch when the course has branches. Page_Load
 * fills the course list on the first request. Browser script then calls GetReport through the Ajax
 * library with the chosen course id and name. GetReport picks the semester and batch to report on
 * from the course's semester rows and calls ShowFinalYearStudents once per branch; that method
 * fetches the marks tables and turns them into table rows.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using NsCAPDAL;
using System.Text;
using Ajax;

public partial class Examinations_rptfinalyearslist : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registration runs on every request so GetReport stays callable from script.
        Ajax.Utility.RegisterTypeForAjax(typeof(Examinations_rptfinalyearslist));
        if (!IsPostBack)
        {
            CAPAdminDAL objadmin = new CAPAdminDAL();
            DataTableCollection dtcCourses = objadmin.GetCourses(false);
            ddlCourse.DataTextField = "CourseName";
            ddlCourse.DataValueField = "CourseId";
            ddlCourse.DataSource = dtcCourses[0];
            ddlCourse.DataBind();
            HtmlGenericControl body = (HtmlGenericControl)Master.FindControl("MasterBody");
            // The master page must contain a MasterBody control, which gets ReportOnLoad as its
            // onload handler.
            body.Attributes.Add("onload", "ReportOnLoad()");
        }
    }

    [Ajax.AjaxMethod()]
    public string GetReport(int CourseId, string Course)
    {
        StringBuilder sb = new StringBuilder();
        CAPAdminDAL objadmin = new CAPAdminDAL();
        DataSet dsBranchesSemesters = objadmin.GetBranchesAndSemestersByCourseId(CourseId);

        sb.Append("<center><div style='background-color:White;overflow:auto'>");
        // The course name comes from the client and is HTML-encoded before it goes into the
        // heading.
        sb.Append(General.ReportHead("FINAL YEAR STUDENTS LIST ( " + HttpUtility.HtmlEncode(Course) + " ) "));
        if (dsBranchesSemesters != null)
        {
            // Table 0 lists the course's branches and table 1 its semesters; the last semester row
            // is treated as the final semester.
            DataTable dtBranches = dsBranchesSemesters.Tables[0];
            DataTable dtSemesters = dsBranchesSemesters.Tables[1];

            int semesterId = -1;
            int batch = 0;
            // If the last semester row has a Batch, its SemesterId is used with batch 0. Otherwise
            // the second-to-last row supplies both SemesterId and Batch, which needs at least two
            // semester rows. For example, with rows S1 to S8 and a null Batch on S8, S7 and its
            // batch are chosen.
            DataRow dr = dtSemesters.Rows[dtSemesters.Rows.Count - 1];
            if (dr["Batch"] != DBNull.Value)
            {
                semesterId = Convert.ToInt16(dr["SemesterId"]);
            }
            else
            {
                dr = dtSemesters.Rows[dtSemesters.Rows.Count - 2];
                semesterId = Convert.ToInt16(dr["SemesterId"]);
                batch = Convert.ToInt16(dr["Batch"]);
            }

            // These arrays cover every semester row except the last, so 8 semester rows give 7
            // entries; ShowFinalYearStudents reads only the length of the names array.
            string[] PrevSemestersNames = new string[dtSemesters.Rows.Count - 1];
            int[] PrevSemestersids = new int[dtSemesters.Rows.Count - 1];
            int counter = 0;
            for (int i = 0; i < dtSemesters.Rows.Count - 1; i++)
            {
                PrevSemestersNames[counter] = dtSemesters.Rows[i]["SemesterName"].ToString();
                PrevSemestersids[counter] = Convert.ToInt16(dtSemesters.Rows[i]["SemesterId"]);
            }

            if (dtBranches.Rows.Count > 0)
            {
                foreach (DataRow drBranch in dtBranches.Rows)
                {
                    int branchId = Convert.ToInt16(drBranch["BranchId"]);
                    sb.Append("<span class='reportHeading1'>Branch : " + drBranch["Branch"].ToString() + "</span></br>");
                    sb.Append(ShowFinalYearStudents(CourseId, branchId, semesterId,PrevSemestersNames , batch,PrevSemestersids));

                }
            }
            else
            {
                // A course without branches is reported once, with branch id 0.
                sb.Append(ShowFinalYearStudents(CourseId, 0, semesterId, PrevSemestersNames, batch, PrevSemestersids));
            }
        }
        sb.Append("</div></center><br/>");
        // Utility buttons follow the report and are wired to the client _onCancelClick handler.
        sb.Append("<br/>" + General.AppendUtilityButtons(true, "_onCancelClick()"));

        return sb.ToString();
    }

    /// <summary>
    /// Fetches all-year marks for one course, branch and semester and returns table rows with a
    /// serial number, a roll number linked to the profile, the encoded name and an average
    /// percentage. A null dataset yields an error span instead of a table.
    /// </summary>
    private string ShowFinalYearStudents(int courseId,int branchId,int semesterId ,string[] arrPrevSemname,int batch,int[] arrPrevSemId)
    {
        StringBuilder sb = new StringBuilder();
        NsCAPDAL.CAPOldData dalExam = new NsCAPDAL.CAPOldData();
        DataSet ds = dalExam.GetAllYearsMarks(courseId, branchId, semesterId,batch,0);
        if (ds != null)
        {
            General generlal = new General();
            double[] arrMaxMarks = new double[arrPrevSemname.Length];
            int tablesCount = ds.Tables.Count;
            sb.Append("<table width='95%' cellspacing='0' cellpadding='2' border='0'>");
            sb.Append("<tr class='reportHeading2WithBackground' align='left'><td class='cellBorder'>Sl.No</td><td align='left' class='cellBorder'>Roll.No</td><td align='left' class='cellBorder'>Student Name</td><td class='cellBorder' align='center'>Avg (%)</td></tr>");
            StringBuilder sbHeaderRow = new StringBuilder();
           // From index 2 onward, the tables come in pairs, one pair per earlier semester. evenodd
           // works out to 2 + 2i because i and firstTable each grow by one, so semester i reads
           // ds.Tables[2+2i] and [3+2i] into slots 2i and 2i+1. For example, i=1 gives evenodd 4
           // and fills slots 2 and 3.
           int firstTable = 2;
            int evenodd = 0;
            int arrCount = arrPrevSemname.Length;
            DataTable[] semesterTables = new DataTable[arrCount*2];
            int semesterCounter=0;
            double maxStudentMarks=0;
            for (int i = 0; i < arrCount; i++)
            {
                evenodd = i + firstTable;
                if (tablesCount > evenodd)
                {
                    // A one-column table carries no subject columns, so that semester adds nothing
                    // to the maximum and its slots are left null; slots also stay null when the
                    // dataset has too few tables.
                    if (ds.Tables[evenodd].Columns.Count > 1)
                    {
                        DataColumnCollection dcc = ds.Tables[evenodd].Columns;
                        // Each semester's maximum is added to maxStudentMarks, the denominator for
                        // every student's percentage.
                        arrMaxMarks[semesterCounter] = General.MaxMarks(dcc, courseId, semesterId, batch);
                        maxStudentMarks = maxStudentMarks + arrMaxMarks[semesterCounter];
                        semesterTables[evenodd - 2] = ds.Tables[evenodd];
                        semesterTables[evenodd - 1] = ds.Tables[evenodd + 1];
                    }
                    else
                    {
                        arrMaxMarks[semesterCounter] = 0;
                        semesterTables[evenodd - 2] = null;
                        semesterTables[evenodd-1] = null;                        
                    }
                }
                firstTable = firstTable + 1;
                semesterCounter++;
            }
            int counter=1;
            // Table 1 holds one row per student; table 0 is not read here.
            DataTable dtStudents = ds.Tables[1];
            foreach (DataRow drStudent in dtStudents.Rows)
            {
               int studentId = Convert.ToInt32(drStudent["StudentId"]);
               double studentTotalSemMarks = 0;
                string rollno = General.AppendProfileLink(drStudent["RollNo"].ToString(),true);
                sb.Append("<tr align='left' ><td class='cellBorder'>" + counter + "</td><td align='left' class='cellBorder'>"+rollno+"</td>");
                sb.Append("<td align='left' class='cellBorder'>" + HttpUtility.HtmlEncode(drStudent["StudentName"].ToString()) + "</td>");
                evenodd = 0;
                firstTable = 0;
                int semesterSubjectCounter=0;
                double studentMaxMarks=0;
                double percentage=0;
                semesterCounter = 0;
                // Walks semesterTables two slots at a time. The first slot of each pair gives the
                // student's obtained marks from one or two rows, both summed; the second gives a
                // row whose nonzero values are summed into studentOverallMarks.
                while (evenodd < semesterTables.Length)
                {
                    double studentPassed = 0;
                    double studentOverallMarks = 0;
                    if (semesterTables[evenodd] != null)
                    {

                        DataRow[] dr1 = semesterTables[evenodd].Select("StudentId=" + studentId);
                        evenodd = evenodd + 1;
                        DataRow[] dr2 = semesterTables[evenodd].Select("StudentId=" + studentId);
                        evenodd = evenodd + 1;
                        if (dr1.Length > 0 && dr2.Length > 0)
                        {
                            // Columns from index 2 onward are summed and the first two are
                            // skipped; null values are skipped rather than counted as zero.
                            for (int j = 2; j < semesterTables[evenodd-1].Columns.Count; j++)
                            {
                                if (dr1[0][j] != DBNull.Value)
                                {
                                    studentPassed += Convert.ToDouble(dr1[0][j]);
                                }
                                if (dr1.Length > 1)
                                {
                                    if (dr1[1][j] != DBNull.Value)
                                    {
                                        studentPassed += Convert.ToDouble(dr1[1][j]);
                                    }
                                }
                                if (dr2[0][j] != DBNull.Value && dr2[0][j].ToString() != "0")
                                {
                                    studentOverallMarks += Convert.ToDouble(dr2[0][j]);
                                }
                            }
                            
                        }
                        else
                        {
                            // A student missing from either table of the pair gets -1, so that
                            // semester adds nothing to the obtained total.
                            studentPassed = -1;
                        }
                        if (studentPassed > -1)
                        {
                            semesterSubjectCounter = semesterSubjectCounter + 1;
                            studentTotalSemMarks = studentTotalSemMarks + studentPassed;
                        }
                        studentMaxMarks = studentMaxMarks + studentOverallMarks;
                        firstTable = firstTable + 1;

                    }else{
                        evenodd=evenodd+2;
                        firstTable=firstTable+1;
                    }
                }
                if (maxStudentMarks > 0)
                {
                    // Obtained marks are divided by the summed semester maxima; for example, 540
                    // of 800 gives 67.5.
                    percentage = (studentTotalSemMarks / maxStudentMarks) * 100;
                }
                // A zero percentage, including the case where no maxima were found, shows as a
                // dash. The "#.00" format prints 67.5 as 67.50 and prints a value under 1 without
                // a leading zero, such as .50.
                if (percentage > 0)
                {
                        sb.Append("<td class='cellBorder' align='center'>" + percentage.ToString("#.00") + "</td>");
                }
                else
                {
                    sb.Append("<td class='cellBorder' align='center'>-</td>");
                }
                sb.Append("</tr>");
                counter = counter + 1;
            }
            sb.Append("</table>");
        }
        else
        {
            // A null dataset replaces the whole table with this message.
            sb.Append("<span class='style24'>Sorry, database error !</span>");
        }
        return sb.ToString();
    }
}
