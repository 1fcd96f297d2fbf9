using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class ExamsIssuedCheques : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Rebinding makes the grid's data source run its select again with the current inputs.
    /// </summary>
    protected void btn_Click(object sender, EventArgs e)
    {
        gv.DataBind();
    }

    protected void sds_Updating(object sender, SqlDataSourceCommandEventArgs e)
    {
    }

    protected void gv_RowCommand(object sender, GridViewCommandEventArgs e)
    {
    }

    protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
    {
    }

    protected void gv_RowUpdating(object sender, GridViewUpdateEventArgs e)
    {
    }
}
