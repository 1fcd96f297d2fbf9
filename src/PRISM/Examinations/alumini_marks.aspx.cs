/*
 * Builds a marks report for past students, picked by course, branch, semester and batch year.
 * Page_Load fills the course and year lists and wires the course list to a client script. The two
 * Ajax methods return HTML strings: FillSemesters sends the semester and branch dropdowns for a
 * course, and ShowExternalMarks sends the marks table. Each method creates its own data-access
 * object per call, since the fields hold nothing between requests.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Ajax;
using NsCAPDAL;
using System.Text;
using System.Data.SqlClient;


public partial class Examinations_alumini_marks : System.Web.UI.Page
{

    private NsCAPDAL.CAPOldData objDal;
    private NsCAPDAL.CAPAdminDAL objAdmin;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Registered on every request, postbacks included, so the client script can call the Ajax
        // methods below.
        Utility.RegisterTypeForAjax(typeof(Examinations_alumini_marks));
        if (!IsPostBack)
        {
            HtmlGenericControl Body = (HtmlGenericControl)Master.FindControl("MasterBody");
            if (Body != null)
            {
                Body.Attributes.Add("onload", "_onBodyLoad()");
            }

            objAdmin = new CAPAdminDAL();
            ddlCourse.DataTextField = "CourseName";
            ddlCourse.DataValueField = "CourseId";
            // Binds the first table of the returned set as the course list.
            ddlCourse.DataSource = objAdmin.GetCourses(false)[0];
            ddlCourse.DataBind();

            ddlCourse.Attributes.Add("onchange", "_fillSemestersNBranches()");

            ddlYear.Items.Add("-Select-");
            // Years start four back from now and run for ten entries; if the current year is Y,
            // the list runs from Y-4 down to Y-13 after "-Select-".
            int year = General.ConvertUTCTimeToIndianTime().Year - 4;
            for (int i = 1; i < 11; i++)
            {
                ddlYear.Items.Add(year.ToString());
                year = year - 1;
            }
        }
    }

    /// <summary>
    /// Returns two select elements joined by '~', semesters first and then branches, for the client
    /// to split. It returns an empty string when no data set comes back.
    /// </summary>
    [AjaxMethod]
    public string FillSemesters(int CourseId)
    {
        StringBuilder outputStr = new StringBuilder();
        objAdmin = new CAPAdminDAL();
        DataSet ds = objAdmin.GetBranchesAndSemestersByCourseId(CourseId);
        if (ds != null)
        {
            DataTable dt = ds.Tables[0];
            DataTable dt1 = ds.Tables[1];

            // The first table holds branches and the second semesters, so the order is swapped
            // here to put semesters first.
            outputStr.Append("<select id='ddlSemester' style='width:50%'><option value='0'>-Select-</option>");
            foreach (DataRow dr1 in dt1.Rows)
                outputStr.Append("<option value='" + dr1["SemesterId"].ToString() + "'>" + HttpUtility.HtmlEncode(dr1["SemesterName"].ToString()) + "</option>");

            outputStr.Append("</select>");

            outputStr.Append("~<select id='ddlBranch' style='width:50%'><option value='0'>-Select-</option>");
            foreach (DataRow dr in dt.Rows)
                outputStr.Append("<option value='" + dr["BranchId"].ToString() + "'>" + HttpUtility.HtmlEncode(dr["BranchName"].ToString()) + "</option>");

            outputStr.Append("</select>");

        }

        return outputStr.ToString();


    }


    /// <summary>
    /// Returns an empty string when there is no data set or the marks table has no rows.
    /// </summary>
    [AjaxMethod]
    public string ShowExternalMarks(int CourseId, int BranchId, int SemesterId, int Batch)
    {
        StringBuilder outputStr = new StringBuilder();
        objDal = new CAPOldData();

        DataSet ds = objDal.GetAluminiMarks(CourseId, BranchId, SemesterId, Batch);
        if (ds != null && ds.Tables.Count > 0)
        {
            DataTable dtStudents = ds.Tables[0];
            DataTable dtExternal = ds.Tables[1];
            // When there is no third table, the internal marks fall back to the external table. In
            // that case each bracketed value repeats the external mark.
            DataTable dtInternal = ds.Tables[1];
            if (ds.Tables.Count > 2)
            {
                dtInternal = ds.Tables[2];
            }
            if (dtExternal.Rows.Count > 0)
            {
                // Columns from index 2 on are subject columns, and their names become the
                // headings. The first two are skipped.
                int cols = dtExternal.Columns.Count;
                outputStr.Append("<div id='tblReport'><table width='100%' cellspacing='1' cellpadding='2' background-color='Gray'>");
                outputStr.Append("<tr class='reportMainHeading'><td colspan='" + (cols + 3) + "'>" + General.CollegeName + "</td></tr>");
                outputStr.Append("<tr class='reportHead1' style='background-color:White'><td style='width:5%'>Sl.No</td><td style='width:10%' align='left'>Roll.No</td><td style='width:25%' align='left'>Student Name</td>");
                for (int j = 2; j < cols; j++)
                    outputStr.Append("<td style='width:5%' align='center'>" + HttpUtility.HtmlEncode(dtExternal.Columns[j].ColumnName) + "</td>");
                outputStr.Append("</tr>");
                int sno = 1;
                // The student list drives the rows, so a student with no marks still gets a row.
                foreach (DataRow dr in dtStudents.Rows)
                {
                    outputStr.Append("<tr style='background-color:White'><td>" + sno + "</td><td align='left'>" + HttpUtility.HtmlEncode(dr["RollNo"].ToString()) + "</td><td align='left'>" + HttpUtility.HtmlEncode(dr["StudentName"].ToString()) + "</td>");
                    // Matches the student's marks by RollNo, and only the first match is used.
                    DataRow[] rows = dtExternal.Select("RollNo='" + dr["RollNo"].ToString() + "'");
                    DataRow[] internalRows = dtInternal.Select("RollNo='" + dr["RollNo"].ToString() + "'");
                    if (rows.Length > 0)
                    {
                        for (int j = 2; j < cols; j++)
                        {
                            // Each cell shows the external mark, with the internal mark under it
                            // in brackets. The brackets are left empty when there is no internal
                            // row.
                            outputStr.Append("<td align='center'>" + HttpUtility.HtmlEncode(rows[0][j].ToString()) + "<br/>[" + (internalRows.Length > 0 ? HttpUtility.HtmlEncode(internalRows[0][j].ToString()) : "") + "]</td>");
                        }
                    }
                    else
                    {
                        // Blank cells keep a student with no marks the same width as the others.
                        for (int j = 2; j < cols; j++)
                        {
                            outputStr.Append("<td align='left'>&nbsp;</td>");
                        }

                    }
                    outputStr.Append("</tr>");
                    sno++;
                }
                outputStr.Append("</table></div>");
            }
        }
        return outputStr.ToString();
    }

}
