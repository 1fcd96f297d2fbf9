using System.Web;
using System.Web.SessionState;

/// <summary>
/// The download step of the progress report PDFs: GET ~/DownloadFile.aspx sends the file that the
/// session's last report wrote (Session["filename"]).
/// </summary>
public class DownloadFileHandler : IHttpHandler, IReadOnlySessionState
{
    public bool IsReusable
    {
        get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
        string file = context.Session["filename"] as string;
        if (file == null)
        {
            context.Response.StatusCode = 404;
            return;
        }
        context.Response.ContentType = "application/pdf";
        context.Response.WriteFile(file);
    }
}
