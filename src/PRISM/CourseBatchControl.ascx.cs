/*
 * Writes course and batch drop-downs as raw HTML, loading courses from the database on every
 * render. Picking a course runs _cbcFill in the browser, which calls the Ajax method GetBatches
 * and rebuilds the batch list from the returned rows. The proxy script registered in OnLoad must
 * exist before that inline function runs.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using NsCAPDAL;

/// <summary>
/// Course and batch drop-downs (client ids ddlCourse, ddlBatch). Choosing a course fills its batches
/// through Ajax. Page scripts read the selections with $('#ddlCourse').val() and $('#ddlBatch').val().
/// </summary>
public class coursebatchcontrol_ascx : UserControl
{
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        Ajax.Utility.RegisterTypeForAjax(typeof(coursebatchcontrol_ascx));
    }

    protected override void Render(HtmlTextWriter writer)
    {
        StringBuilder html = new StringBuilder("<table><tr>");
        html.Append("<td>Course</td><td><select id='ddlCourse' onchange='_cbcFill(this.value)'>");
        // Uses the shared option builder, so the list starts with -Select- (value 0); only the
        // first table that GetCourses(false) returns is read.
        coursebranchsemester_ascx.AppendOptions(html, new CAPAdminDAL().GetCourses(false)[0], "CourseId", "CourseName");
        html.Append("</select></td>");
        html.Append("<td>Batch</td><td><select id='ddlBatch'><option value='0'>-Select-</option></select></td></tr></table>");
        // Setting options.length to 1 keeps -Select- and drops the old batches. If the call fails,
        // value is null, the dt guard skips the loop, and only -Select- stays. The batch column
        // serves as both text and value.
        html.Append("<script type='text/javascript'>function _cbcFill(courseId) {"
            + " var dt = coursebatchcontrol_ascx.GetBatches(courseId).value; var s = document.getElementById('ddlBatch'); s.options.length = 1;"
            + " for (var i = 0; dt && i < dt.Rows.length; i++) s.options[s.options.length] = new Option(dt.Rows[i].batch, dt.Rows[i].batch); }</script>");
        writer.Write(html.ToString());
    }

    [Ajax.AjaxMethod]
    public DataTable GetBatches(int courseId)
    {
        // Picking -Select- again still posts courseId 0 through to this lookup.
        return new CAPAdminDAL().GetBatches(courseId);
    }
}
