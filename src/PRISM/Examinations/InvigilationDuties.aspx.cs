/*
 * Fills year and month drop-downs on first load and exposes a static web method that client script
 * calls to fetch invigilation duties for a chosen month and year. The method passes both values as
 * strings to a stored procedure and returns its result set.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public partial class Examinations_InvigilationDuties : System.Web.UI.Page
{
    DataAccessClass objDA = new DataAccessClass();
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registers this page type with the Ajax utility so client script can call its static
        // methods.
        Ajax.Utility.RegisterTypeForAjax(typeof(Examinations_InvigilationDuties));
        if (!IsPostBack)
        {
            // Lists years newest first, from the current year down to 2012.
            for (int i = DateTime.Now.Year; i >= 2012; i--)
            {
                ddlYear.Items.Add(i.ToString());
            }
            ddlYear.SelectedValue = DateTime.Now.Year.ToString();
            for (int m = 1; m <= 12; m++)
            {
                // The fixed year and day only serve to format month m as its full name.
                ddlMonth.Items.Add(new DateTime(2000, m, 1).ToString("MMMM"));
            }
            // Selects the current month by the same full-name format used for the items.
            ddlMonth.Text = DateTime.Now.ToString("MMMM");
        }
	  }
    #region Methods
    [WebMethod(EnableSession = true)]
    public static DataSet getInvDuties(string month, string year)
    {
        SqlParameter[] param =	{
                                new SqlParameter("@vchMonth", month),
                                new SqlParameter("@vchYear", year)
                                };
        DataAccessClass objDA = new DataAccessClass();
        return objDA.GetTable("PR_Exam_MonthwiseInvigilation", CommandType.StoredProcedure, param);
    }
    #endregion
}
