public partial class Examinations_internalmarks_analysis
{
    protected global::coursebranchsemester_ascx CourseBranchSemester1;
    protected global::System.Web.UI.WebControls.Label lblError;
}
