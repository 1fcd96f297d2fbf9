using System;
using System.Web.UI;

public partial class Examinations_examapplicationnew : System.Web.UI.Page
{
    /// <summary>
    /// The page only hosts the application iframe; nothing runs on the server.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
