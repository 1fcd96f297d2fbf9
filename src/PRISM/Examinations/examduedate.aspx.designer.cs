public partial class Examinations_examduedate
{
    protected global::System.Web.UI.WebControls.DropDownList ddlCourse;
}
