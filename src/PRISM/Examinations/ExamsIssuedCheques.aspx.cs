/*
 * Lists issued exam cheques in a grid with an encashed checkbox per row. Row binding copies each
 * record's Encashed flag into the checkbox, and the update hook coerces parameter types. A row
 * command tests the row's cheque date and checkbox before editing data, and a button rebinds the
 * grid and alerts cheque totals.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using NsCAPDAL;
public partial class ExamsIssuedCheques : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
    protected void sds_Updating(object sender, System.Web.UI.WebControls.SqlDataSourceCommandEventArgs e)
    {
        
        e.Command.Parameters["@ExpId"].Value = Convert.ToInt32(e.Command.Parameters["@ExpId"].Value);
        e.Command.Parameters["@Encashed"].Value = Convert.ToBoolean(e.Command.Parameters["@Encashed"].Value);
        e.Command.Parameters["@EncashedDate"].Value = Convert.ToDateTime(e.Command.Parameters["@EncashedDate"].Value);
    }
    protected void gv_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        
        // CommandArgument is read as the grid row index, and the same index picks the row whose
        // fifth cell holds the cheque date.
        CheckBox cbe = (CheckBox)gv.Rows[Convert.ToInt32(e.CommandArgument)].FindControl("cbe");
        
            GridViewRow row = gv.Rows[Convert.ToInt32(e.CommandArgument)];
            DateTime chqDt = Convert.ToDateTime(row.Cells[4].Text);
            DateTime dt = new DateTime(2013, 6, 26);
            // Only rows dated on or before the cutoff go further; later dates fall through with no
            // alert.
            if (chqDt <= dt)
            {
                if (cbe.Checked)
                {
                    {
                        // Loads a fresh table from the adapter and edits its first row, not the
                        // clicked grid row; AcceptChanges marks that edit as committed in memory.
                        CAPStoresDAL.ExamCellIssuedChequesDataTable tb = new NsCAPDAL.CAPStoresDALTableAdapters.ExamCellIssuedChequesTableAdapter().GetData();
                        if (tb.Rows.Count > 0)
                        {
                            DataRow dr = tb.Rows[0];
                            dr.BeginEdit();
                            dr["Encashed"] = true;
                            dr.EndEdit();
                            dr.AcceptChanges();
                            Response.Write("<script>alert('Successfully Updated')</script>");
                        }
                    }
                }
                else
                {
                    Response.Write("<script>alert('Sorry Encashed Cheques cannot be Updated. Please contact IT Team')</script>");
                }
            }
        
    }
    protected void gv_RowDataBound(Object sender, GridViewRowEventArgs e)
    {
        // Rows in edit mode are skipped, so their checkbox keeps what the edit template shows.
        if (e.Row.RowType == DataControlRowType.DataRow && gv.EditIndex != e.Row.RowIndex)
        {
            DataRowView drv = (DataRowView)e.Row.DataItem;
            CheckBox cb = (CheckBox)e.Row.FindControl("cbe");
            cb.Checked = Convert.ToBoolean(drv["Encashed"]);
            
        }
    }
    protected void gv_RowUpdating(object sender, GridViewUpdateEventArgs e)
    {
        
    }

    protected void btn_Click(object sender, EventArgs e)
    {
        gv.DataBind();
        int cheques = 0;
        int encashed = 0;
        CAPStoresDAL.ExamCellIssuedChequesDataTable tb = new NsCAPDAL.CAPStoresDALTableAdapters.ExamCellIssuedChequesTableAdapter().GetData();
        if (tb.Rows.Count > 0)
        {
            foreach (DataRow drow in tb.Rows)
            {
                cheques = cheques + 1;
                // A row counts as encashed only if its flag reads "True" and its date is not
                // empty; 5 rows with 2 such give an alert of 5 and 2.
                if (drow["Encashed"].ToString() == "True" && drow["EncashedDate"].ToString() != "")
                {
                    encashed++;
                }
            }
            Response.Write("<script>alert('No.Of Chqs-'+'" + cheques + "'+'No.of cheques Encashed'+'" + encashed + "')</script>");

        }
    }
}
