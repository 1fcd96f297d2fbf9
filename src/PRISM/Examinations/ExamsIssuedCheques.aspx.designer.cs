public partial class ExamsIssuedCheques
{
    protected global::System.Web.UI.WebControls.GridView gv;
    protected global::System.Web.UI.WebControls.SqlDataSource sds;
    protected global::System.Web.UI.WebControls.Button btn;
}
