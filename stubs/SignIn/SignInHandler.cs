// Stand-in for the college's sign-in, which is not part of this site: GET
// ~/SignIn.aspx?UserId=<id>&LevelId=<level> puts the given user id and level into the session
// (Session["UserId"], Session["LevelId"]), as the real sign-in does; ~/SignIn.aspx?signout=1 clears them.
using System.Web;
using System.Web.SessionState;

public class SignInHandler : IHttpHandler, IRequiresSessionState
{
    public bool IsReusable
    {
        get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
        context.Response.ContentType = "text/plain";
        if (context.Request.QueryString["signout"] != null)
        {
            context.Session.Clear();
            context.Response.Write("Signed out");
            return;
        }
        context.Session["UserId"] = context.Request.QueryString["UserId"];
        context.Session["LevelId"] = context.Request.QueryString["LevelId"];
        context.Response.Write("Signed in as user " + context.Session["UserId"] + ", level " + context.Session["LevelId"]);
    }
}
