/*
 * Shows a grid of grant and expense rows, sums the two amount columns as rows are bound, and
 * writes the totals into the footer. The running totals live in page fields, so they build up
 * across one binding pass, and the footer step reads them only after every data row has added to
 * them.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
public partial class Examinations_ExamCellFinReport : System.Web.UI.Page
{

    #region  Events

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Sets the default To date only on the first request, so a date the user picks
            // survives postbacks.
            txtToDate.Value = General.ConvertUTCTimeToIndianTime().ToString("dd-MM-yyyy");
        }
    }
    #endregion

    /// <summary>
    /// Starts at zero on each request; the row handler adds to it once per data row.
    /// </summary>
    public double grantTotal = 0;
    public double expTotal = 0;
    public double Difference = 0;
    protected void gvResults_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
			// Column 1 holds the grant amount and column 2 the expense amount, read as the cell
			// text the grid rendered.
			grantTotal += double.Parse(e.Row.Cells[1].Text);
        }

        if (e.Row.RowType == DataControlRowType.DataRow)
        {
			expTotal += double.Parse(e.Row.Cells[2].Text);
        }

       


        if(e.Row.RowType == DataControlRowType.Footer)
        {
            e.Row.Cells[0].Text = "Totals :";
            // The '#' digits drop a leading zero, so a total of 0 shows as ".00" and 0.5 as ".50".
            e.Row.Cells[1].Text = grantTotal.ToString("##,##,###.00");
            e.Row.Cells[2].Text = expTotal.ToString("##,##,###.00");

            // Set only when the footer binds, after both totals are complete; for example 1500 -
            // 1200 gives 300.
            Difference = grantTotal - expTotal;
        }


    }  
}
