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
using System.Net.NetworkInformation;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;

public partial class Examinations_progressreportnew : System.Web.UI.Page
{
    DataAccessClass objDA = new DataAccessClass();
    string month, year;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Years are listed newest first, from the current year down to 2012.
            for (int i = DateTime.Now.Year; i >= 2012; i--)
            {
                ddlYear.Items.Add(i.ToString());
            }
            ddlYear.SelectedValue = DateTime.Now.Year.ToString();
            // The abbreviated month name matches the "Jan".."Dec" item values in the markup.
            ddlMonth.Text = DateTime.Now.ToString("MMM");
        }
    }
    #region Methods
    [WebMethod(EnableSession = true)]
    public static string GetDetails(string month, string year, string college)
    {
        DataAccessClass objDA = new DataAccessClass();
        string msg = string.Empty;
        string date, date1 = string.Empty;
        string monthString = string.Empty;
        // Builds the first day of the chosen month. For example, "Mar" and "2024" give "March 01,
        // 2024".
        monthString = "01/" + month + "/" + year;
        date = Convert.ToDateTime(monthString).ToString("MMMM dd, yyyy");
        date1 = Convert.ToDateTime(monthString).ToString("MM/dd/yyyy");
        char[] datesep = { ',' };
        string[] strDate = date.Split(datesep);
        // The page script rejects the "0" placeholder before calling here, so ParseExact gets a
        // month abbreviation.
        SqlParameter[] parameters ={new SqlParameter("@intMonth",Convert.ToInt32(DateTime.ParseExact(month, "MMM", System.Globalization.CultureInfo.CurrentCulture).Month)),								
								    new SqlParameter("@intYear",Convert.ToInt32(year)),
                                   new SqlParameter("@strCollege",college)
								 };
        DataSet ds = objDA.GetTable("PR_Exam_ProgressMonthwiseDtls", CommandType.StoredProcedure, parameters);
        if (ds.Tables[0].Rows.Count > 0)
        {
            // Only the first row is used. The page script splits this on Constants.Delimiter1 to
            // get the date and schedule ID.
            msg = date + Constants.Delimiter1 + ds.Tables[0].Rows[0]["intExamScheduleID"].ToString();
            return msg;
        }
        else
        {
            // A null return makes the page show "No Data Found".
            return null;
        }
    }
    #endregion
}
