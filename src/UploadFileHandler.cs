using System;
using System.IO;
using System.Web;
using System.Web.SessionState;

/// <summary>
/// The upload step of the workbook imports: POST ~/UploadFile.aspx?prefix=IM with the workbook as the
/// form's file stores it as ~/TempPhotos/&lt;prefix&gt;_&lt;SessionID&gt;&lt;ext&gt; (IM_ internal marks, EM_ external
/// marks), where the page's import method reads it, and answers the extension to pass to that method.
/// </summary>
public class UploadFileHandler : IHttpHandler, IRequiresSessionState
{
    public bool IsReusable
    {
        get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
        context.Response.ContentType = "text/plain";
        string prefix = context.Request.QueryString["prefix"];
        HttpPostedFile file = context.Request.Files[0];
        string ext = Path.GetExtension(file.FileName).ToLower();
        // Something kept in the session keeps its id (the file's name) for the import call.
        context.Session[prefix + "_Upload"] = ext;
        file.SaveAs(context.Server.MapPath("~/TempPhotos/" + prefix + "_" + context.Session.SessionID + ext));
        context.Response.Write(ext);
    }
}
