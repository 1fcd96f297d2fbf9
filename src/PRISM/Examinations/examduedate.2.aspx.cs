using System;
using System.Web.UI; 

public partial class Examinations_examduedate : System.Web.UI.Page
{

    /// <summary>
    /// Dates are entered by client script; nothing runs on the server.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
