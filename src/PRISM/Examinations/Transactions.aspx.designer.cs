public partial class Transactions
{
    protected global::System.Web.UI.HtmlControls.HtmlSelect ddlGrantType;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtFromDate;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtToDate;
    protected global::System.Web.UI.HtmlControls.HtmlInputButton btnGo;
    protected global::System.Web.UI.WebControls.Button btn;
    protected global::System.Web.UI.WebControls.CustomValidator cvToDate;
    protected global::System.Web.UI.WebControls.GridView gvResults;
    protected global::System.Web.UI.WebControls.GridView gvAbsResults;
    protected global::System.Web.UI.WebControls.SqlDataSource sds1;
    protected global::System.Web.UI.WebControls.SqlDataSource sds2;
}
