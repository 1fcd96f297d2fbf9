/*
 * Lets a user pick a course and semester, then view, save or delete the exam due dates and fine
 * amounts for that pair. Page_Load binds the course list on the first request and hooks
 * client-side handlers. The remaining public methods are exposed to browser script through the
 * Ajax library and take the chosen ids as arguments. Each Ajax method assigns a fresh CAPAdminDAL
 * to objAdmin before using it, rather than relying on the one set in Page_Load.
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
using Ajax;
using System.Text;

public partial class Examinations_examduedate : System.Web.UI.Page
{
    CAPAdminDAL objAdmin;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registration runs on every request, postbacks included, so the Ajax methods below stay
        // callable from the page's script.
        Ajax.Utility.RegisterTypeForAjax(typeof(Examinations_examduedate));
        if (!IsPostBack)
        {
            HtmlGenericControl body = (HtmlGenericControl)Master.FindControl("MasterBody");
            if (body != null)
            {
                // The master page's body element gets the client _onBodyLoad handler; if the
                // master has no MasterBody control, this step is skipped.
                body.Attributes.Add("onload", "_onBodyLoad()");
            }
            
            objAdmin = new CAPAdminDAL();
            DataTable dtCourses = objAdmin.GetCourses(false)[0];
            if (dtCourses != null)
            {
                // A placeholder row with CourseId 0 is put first so the list opens on "-Select-",
                // and value 0 marks that no real course is chosen yet.
                DataRow dr = dtCourses.NewRow();
                dr["CourseId"] = 0;
                dr["CourseName"] = "-Select-";
                dtCourses.Rows.InsertAt(dr,0);

                ddlCourse.DataTextField = "CourseName";
                ddlCourse.DataValueField = "CourseId";
                ddlCourse.DataSource = dtCourses;
                ddlCourse.DataBind();
                ddlCourse.Attributes.Add("onchange", "_onCourseChange()");
            }
        }
    }

    [Ajax.AjaxMethod]
    public string FillYears(int courseId)
    {
        StringBuilder sq = new StringBuilder();
        objAdmin = new CAPAdminDAL();
        DataTable dt = objAdmin.getSemesters(courseId);
        // Returns raw select markup rather than data: the -1 option means no semester is chosen,
        // and each semester row adds one option with semesterid as its value and semestername as
        // its text.
        sq.Append("<select id='ddlYear' onchange='_onYearChange()'>");
        sq.Append("<option value='-1'>-Select Semester-</option>");
        foreach (DataRow dr in dt.Rows)
        {
            sq.Append("<option value='" + dr["semesterid"].ToString() + "'>" + dr["semestername"].ToString() + "</option>");
        }
        sq.Append("</select>");
        return sq.ToString();
    }

    [Ajax.AjaxMethod]
    public string ShowExamFines(int courseId,int yearId)
    {
        StringBuilder sq = new StringBuilder();
        objAdmin = new CAPAdminDAL();
        DataTable dt = objAdmin.GetExamDueDateAndFine(courseId,yearId);
        if (dt != null && dt.Rows.Count > 0)
        {
            foreach (DataRow dr in dt.Rows)
            {
                // Each row becomes "DueDate,Amount|", so two rows give "d1,a1|d2,a2|" with a
                // trailing bar, and no rows give an empty string.
                sq.Append(dr["DueDate"].ToString() + "," + dr["Amount"].ToString() + "|");
            }
        }
        return sq.ToString();
    }

    [Ajax.AjaxMethod]
    public string SaveDueDate(int courseId,string dueDate,string strDates,string strAmounts,int yearId)
    {
        DataTable dt = new DataTable();
        // CourseId, YearId and SerialNo are byte columns, so their values must fit 0 to 255.
        dt.Columns.Add("CourseId", typeof(byte));
        dt.Columns.Add("YearId", typeof(byte));
        dt.Columns.Add("SerialNo", typeof(byte));
        dt.Columns.Add("DueDate", typeof(DateTime));
        dt.Columns.Add("Amount", typeof(short));

        int serialNo = 1;
        dueDate = General.DateConversion(dueDate);
        // Serial 1 holds the main due date and leaves Amount empty; fine rows follow from serial
        // 2.
        DataRow dr = dt.NewRow();
        dr["CourseId"] = courseId;
        dr["YearId"] = yearId;
        dr["SerialNo"] = serialNo;
        dr["DueDate"] = dueDate;
        dt.Rows.Add(dr);

        string[] dateStrs = strDates.Split(',');
        string[] amountStrs = strAmounts.Split(',');
        // The bound stops one short, which presumes strDates ends with a comma: "d1,d2," splits
        // into three parts, giving serials 2 and 3. amountStrs is indexed in step, so it needs at
        // least as many entries as dateStrs.
        for (int i = 0; i < dateStrs.Length - 1; i++)
        {
            serialNo=serialNo+1;
            dr = dt.NewRow();
            dr["CourseId"] = courseId;
            dr["YearId"] = yearId;
            dr["SerialNo"] = serialNo;
            dueDate = General.DateConversion(dateStrs[i]);
            dr["DueDate"] = dueDate;
            dr["Amount"] = amountStrs[i];
            dt.Rows.Add(dr);
        }

        objAdmin = new CAPAdminDAL();
        // The whole table goes to the DAL in one call, and its string result is returned
        // unchanged.
        return objAdmin.SaveExamDueDateAndFine(courseId, yearId, dt);
    }

    [Ajax.AjaxMethod]
    public string DeleteDueDate(int courseId, int yearId)
    {
        objAdmin = new CAPAdminDAL();
        return objAdmin.DeleteExamDueDate(courseId, yearId);
    }
}
