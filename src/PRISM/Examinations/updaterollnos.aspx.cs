/*
 * Supports the roll-number update page. Page_Load makes every selector change call _onCancelClick.
 * ShowStudents renders the selected students, each with a checkbox and a disabled roll-number box,
 * and UpdateRollNos passes the collected ids and new numbers to CAPAdminDAL in one call. Neither
 * Ajax method checks the session.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Text;
using Ajax;
using NsCAPDAL;
using System.Data;
public class Examinations_updaterollnos :System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected coursebranchsemester_ascx CourseBranchSemester1;
    CAPAdminDAL objDal;
    protected void Page_Load(object sender, EventArgs e)
    {
        Utility.RegisterTypeForAjax(typeof(Examinations_updaterollnos));
        if (!IsPostBack)
        {
            HtmlGenericControl MasterBody = (HtmlGenericControl)Master.FindControl("MasterBody");
            if (MasterBody != null)
                MasterBody.Attributes.Add("onload", "_onBodyLoad()");
            CourseBranchSemester1.CourseMethods = "_onCancelClick()";
            CourseBranchSemester1.BranchMethods = "_onCancelClick()";
            CourseBranchSemester1.SemesterMethods = "_onCancelClick()";
            CourseBranchSemester1.SectionMethods = "_onCancelClick()";
        }
    }
    [AjaxMethod]
    public string ShowStudents(int CourseId, int BranchId, int SemesterId, int sectionid)
    {
        StringBuilder sbData = new StringBuilder();
        objDal = new CAPAdminDAL();
        DataTable dt = objDal.GetStudentsByCourseBranch(CourseId, BranchId, SemesterId,sectionid, 'R');
        if (dt != null && dt.Rows.Count > 0)
        {
            // Rows with StudentId 0 or less are dropped and the rest are sorted by name. If none
            // remain, the table still renders with only its header and buttons.
            DataRow[] drStudents = dt.Select("StudentId>0", "StudentName");
            int count = 1;
            sbData.Append("<table width='100%' class='popupTable' cellpadding='2' cellspacing='0' id='tblStudents'>");
            sbData.Append("<tr class='gvHeaderStyle'><td style='width:5%'></td><td style='width:20%' align='left'>Present.RollNo</td>");
            sbData.Append("<td align='left' style='width:45%'>Student Name</td><td style='width:20%'>Roll.No</td></tr>");
            foreach (DataRow dr in drStudents)
            {
                sbData.Append("<tr>");
                // The checkbox title holds the student id and its value holds the current roll
                // number. The count suffix pairs each checkbox with its text box, as in chk3 and
                // txt3. Roll numbers and names are HTML-encoded before going into the markup.
                sbData.Append("<td><input type='checkbox' title='" + dr["StudentId"].ToString() + "' id='chk" + count + "' onclick='_onCheck(this)' value='"+HttpUtility.HtmlEncode(dr["RollNo"].ToString())+"'/></td>");
                sbData.Append("<td align='left'>" + HttpUtility.HtmlEncode(dr["RollNo"].ToString()) + "</td>");
                sbData.Append("<td align='left'>" + HttpUtility.HtmlEncode(dr["StudentName"].ToString()) + "</td>");
                sbData.Append("<td align='left'><input type='text' maxlength='15' disabled='disabled' value='" + HttpUtility.HtmlEncode(dr["RollNo"].ToString()) + "' id='txt" + count + "'/></td>");
                sbData.Append("</tr>");
                count += 1;
            }
            sbData.Append("<tr><td colspan='4'><input type='button' value='Update' class='buttonStyle' onclick='_updateRollNos()'>&nbsp;");
            sbData.Append("<input type='button' value='Cancel' class='buttonStyle' onclick='_onCancelClick()'></td></tr>");
            sbData.Append("</table>");
        }
        else
            sbData.Append("<span class='style24'>No students !</span>");
        return sbData.ToString();
    }
    /// <summary>
    /// StudentIds and RollNos arrive as single strings and are handed to CAPAdminDAL.UpdateRollNos
    /// unchanged, together with the course, branch and semester.
    /// </summary>
    [AjaxMethod]
    public string UpdateRollNos(string StudentIds, string RollNos, int courseId, int branchId, int semesterId)
    {
        objDal = new CAPAdminDAL();
        return objDal.UpdateRollNos(StudentIds,RollNos,courseId,branchId,semesterId);
    }
}
