public partial class Examinations_rptfinalyearslist
{
    protected global::System.Web.UI.WebControls.DropDownList ddlCourse;
}
