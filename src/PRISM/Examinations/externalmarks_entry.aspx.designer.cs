public partial class Examinations_externalmarks_entry
{
    protected global::coursebatchcontrol_ascx CourseBatchControl1;
    protected global::System.Web.UI.WebControls.DropDownList ddlYear;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnType;
}
