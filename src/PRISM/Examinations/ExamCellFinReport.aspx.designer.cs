public partial class Examinations_ExamCellFinReport
{
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtFromDate;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtToDate;
    protected global::System.Web.UI.WebControls.Button btnShow;
    protected global::System.Web.UI.WebControls.GridView gvResults;
    protected global::System.Web.UI.WebControls.SqlDataSource sds;
}
