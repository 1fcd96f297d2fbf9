public partial class Examinations_progressreportnew
{
    protected global::coursebranchsemester_ascx CourseBranchSemester1;
    protected global::System.Web.UI.WebControls.DropDownList ddlMonth;
    protected global::System.Web.UI.WebControls.DropDownList ddlYear;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdncode;
}
