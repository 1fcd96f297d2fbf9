using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web;

/// <summary>Regulation list and student photos of the registrations and hall ticket page.</summary>
public partial class General
{
    /// <summary>A select (id ddlRegulation) of the course's regulations after a first option with the
    /// given value and text; choosing one runs the script.</summary>
    public string FillRegulations(int courseId, string value, string text, string script)
    {
        StringBuilder html = new StringBuilder();
        html.Append("<select id='ddlRegulation' onchange=\"" + HttpUtility.HtmlAttributeEncode(script) + "\">");
        html.Append("<option value='" + HttpUtility.HtmlAttributeEncode(value) + "'>" + HttpUtility.HtmlEncode(text) + "</option>");
        DataTable dt = new NsCAPDAL.CAPAdminDAL().GetRegulations(courseId);
        foreach (DataRow dr in dt.Rows)
        {
            string regulation = dr["Regulation"].ToString();
            html.Append("<option value='" + HttpUtility.HtmlAttributeEncode(regulation) + "'>" + HttpUtility.HtmlEncode(regulation) + "</option>");
        }
        html.Append("</select>");
        return html.ToString();
    }

    /// <summary>The student's photo, StudentPhotos/&lt;rollNo&gt;.jpg, or the blank StudentPhotos/nophoto.gif
    /// when there is none.</summary>
    public string RetunStudentPhotoPath(string rollNo, string type)
    {
        string file = rollNo + ".jpg";
        if (!File.Exists(HttpContext.Current.Server.MapPath("~/StudentPhotos/" + file)))
            file = "nophoto.gif";
        return GetImagePath("StudentPhotos", file);
    }
}
