/*
 * Writes course, branch, semester and section drop-downs as raw HTML in Render. Courses and
 * sections are loaded from the database on each render, while branch and semester start empty and
 * are filled in the browser by _cbsFill through the Ajax method GetBranchesAndSemesters. The
 * *Methods setters store page script snippets in ViewState, and Render appends them to each
 * onchange. These setters, and IsShowSection, must be set before Render to take effect.
 * AppendOptions is shared with the course-batch control.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using NsCAPDAL;

/// <summary>
/// Course, branch, semester and section drop-downs (client ids ddlCourse, ddlBranch, ddlSemester,
/// ddlSection). Choosing a course fills its branches and semesters through Ajax; each drop-down then
/// runs the script its *Methods property holds. Page scripts read the selections with
/// $('#ddlCourse').val() and $('#ddlCourse option:selected').text(), and so on.
/// </summary>
public class coursebranchsemester_ascx : UserControl
{
    /// <summary>
    /// A plain field, not ViewState, so a page must set IsShowSection again on every request,
    /// postbacks included.
    /// </summary>
    bool isShowSection = true;

    public string CourseMethods
    {
        // Kept in ViewState, so a snippet set on the first request is still rendered after
        // postbacks.
        set { ViewState["CourseMethods"] = value; }
    }

    public string BranchMethods
    {
        set { ViewState["BranchMethods"] = value; }
    }

    public string SemesterMethods
    {
        set { ViewState["SemesterMethods"] = value; }
    }

    public string SectionMethods
    {
        set { ViewState["SectionMethods"] = value; }
    }

    public bool IsShowSection
    {
        set { isShowSection = value; }
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        Ajax.Utility.RegisterTypeForAjax(typeof(coursebranchsemester_ascx));
    }

    string Script(string key)
    {
        // A missing key gives an empty string through Convert.ToString, so an unset property adds
        // nothing to onchange. Double quotes in a snippet are written as entities inside the
        // double-quoted attribute, and the browser decodes them before running it.
        return HttpUtility.HtmlAttributeEncode(Convert.ToString(ViewState[key]));
    }

    internal static void AppendOptions(StringBuilder html, DataTable dt, string valueColumn, string textColumn)
    {
        // Every list starts with -Select- of value 0, which the client scripts also keep
        // (options.length = 1) when refilling.
        html.Append("<option value='0'>-Select-</option>");
        foreach (DataRow dr in dt.Rows)
            html.Append("<option value='" + dr[valueColumn] + "'>" + HttpUtility.HtmlEncode(dr[textColumn].ToString()) + "</option>");
    }

    protected override void Render(HtmlTextWriter writer)
    {
        CAPAdminDAL objAdmin = new CAPAdminDAL();
        StringBuilder html = new StringBuilder("<table><tr>");
        // _cbsFill comes before the page's CourseMethods, so those scripts already see the
        // refilled branch and semester lists.
        html.Append("<td>Course</td><td><select id='ddlCourse' onchange=\"_cbsFill(this.value);" + Script("CourseMethods") + "\">");
        AppendOptions(html, objAdmin.GetCourses(false)[0], "CourseId", "CourseName");
        html.Append("</select></td>");
        html.Append("<td>Branch</td><td><select id='ddlBranch' onchange=\"" + Script("BranchMethods") + "\"><option value='0'>-Select-</option></select></td>");
        html.Append("<td>Semester</td><td><select id='ddlSemester' onchange=\"" + Script("SemesterMethods") + "\"><option value='0'>-Select-</option></select></td>");
        // Hiding only sets display:none on both cells; the select is still written and filled, so
        // $('#ddlSection').val() still answers, 0 unless changed.
        html.Append("<td" + (isShowSection ? "" : " style='display:none'") + ">Section</td><td" + (isShowSection ? "" : " style='display:none'") + "><select id='ddlSection' onchange=\"" + Script("SectionMethods") + "\">");
        AppendOptions(html, objAdmin.GetSections(), "SectionId", "SectionName");
        html.Append("</select></td></tr></table>");
        // The DataSet must hold branches in table 0 (BranchId, BranchName) and semesters in table
        // 1 (SemesterId, SemesterName). Option takes text, then value. On a failed call ds is
        // null, so ds && passes null rows and both lists keep only -Select-.
        html.Append("<script type='text/javascript'>function _cbsFill(courseId) {"
            + " var ds = coursebranchsemester_ascx.GetBranchesAndSemesters(courseId).value;"
            + " var fill = function (id, rows, value, text) { var s = document.getElementById(id); s.options.length = 1;"
            + " for (var i = 0; rows && i < rows.length; i++) s.options[s.options.length] = new Option(rows[i][text], rows[i][value]); };"
            + " fill('ddlBranch', ds && ds.Tables[0].Rows, 'BranchId', 'BranchName'); fill('ddlSemester', ds && ds.Tables[1].Rows, 'SemesterId', 'SemesterName'); }</script>");
        writer.Write(html.ToString());
    }

    [Ajax.AjaxMethod]
    public DataSet GetBranchesAndSemesters(int courseId)
    {
        return new CAPAdminDAL().GetBranchesAndSemestersByCourseId(courseId);
    }
}
