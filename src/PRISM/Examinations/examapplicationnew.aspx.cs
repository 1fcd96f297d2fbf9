/*
 * Serves two Ajax.NET calls for the exam application page. One returns an img tag for the logo, or
 * for a fallback image when the logo file is absent. The other returns an HTML table of the
 * subjects for a course, branch, semester and regulation, with two subjects per row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using NsCAPDAL;
using Ajax;
using System.Text;

public partial class Examinations_examapplicationnew : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Both this page class and AjaxGeneral are registered on every load. That lets page script
        // call their AjaxMethod members through generated proxies.
        Ajax.Utility.RegisterTypeForAjax(typeof(Examinations_examapplicationnew));
        Ajax.Utility.RegisterTypeForAjax(typeof(AjaxGeneral));
    }



    [Ajax.AjaxMethod(HttpSessionStateRequirement.Read)]
    public string GetLoGoPath()
    {
        // MapPath resolves the file name against the folder of the calling request. Every "ajax"
        // in that physical path is then replaced with "images", so the existence test looks in the
        // images folder when the call arrives through an ajax path.
        string path = System.Web.HttpContext.Current.Server.MapPath("jntulogo.jpg");
        path = path.Replace("ajax", "images");
        if (System.IO.File.Exists(path))
        {
            // Both branches return a src that climbs one folder, so the tag only resolves from a
            // page one level below the site root.
            path = "../images/jntulogo.jpg";
        }
        else
        {
            path = "../images/imgna.gif";
        }
        return "<img src='"+path+"'/>";
    }

    [Ajax.AjaxMethod()]
    public string LoadSubjects(int courseid, int branchid, int semesterid,string regulation)
    {

        StringBuilder sbSubjects = new StringBuilder();
        CAPAdminDAL objadmin = new CAPAdminDAL();
        DataTable dtsbjects = objadmin.GetSubjects(courseid, branchid, semesterid,regulation);
        if (dtsbjects != null)
        {
            // Subjects whose sbjecttype is O are left out of the table entirely.
            DataRow[] drSubjects = dtsbjects.Select("sbjecttype<>'O'");
            // Each row holds two subjects. For example, 5 subjects give Math.Ceiling(2.5) = 3
            // rows, and the last row has one subject plus a four-column filler.
            double rowsCount = Math.Ceiling(((double)drSubjects.Length / 2));
            sbSubjects.Append("<table width='95%'  class='reportTable' cellpadding='2' cellspacing='0' id='tblsubjects'>");
            sbSubjects.Append("<tr class='reportHeading2'><td colspan='8' align='center' class='bottomBorder'>Subject Name (As given in the syllabus)</td></tr>");
            // i counts rows while j walks drSubjects, and j moves by two per row, once for each
            // half.
            int j = 0;
            for (int i = 1; i <= rowsCount; i++)
            {
                DataRow dr = null;
                if (j < drSubjects.Length)
                {
                    dr = drSubjects[j];
                    sbSubjects.Append("<tr>");
                    sbSubjects.Append("<td style='width:10px'>&nbsp;</td>");
                    sbSubjects.Append("<td align='left'>" + dr["subjectcode"].ToString() + "</td>");
                    sbSubjects.Append("<td>&nbsp;</td>");
                    sbSubjects.Append("<td align='left' class='rightBorder'>" + dr["subjectname"].ToString() + "</td>");
                    j = j + 1;
                    if (j < drSubjects.Length)
                    {
                        dr = drSubjects[j];
                        sbSubjects.Append("<td style='width:10px'>&nbsp;</td>");
                        sbSubjects.Append("<td align='left'>" + dr["subjectcode"].ToString() + "</td>");
                        sbSubjects.Append("<td>&nbsp;</td>");
                        sbSubjects.Append("<td align='left' >" + dr["subjectname"].ToString() + "</td>");
                    }
                    else
                    {
                        sbSubjects.Append("<td  colspan='4'>&nbsp;</td>");
                    }
                    sbSubjects.Append("</tr>");
                    j = j + 1;
                }
            }
            sbSubjects.Append("</table>");
        }
        // When the data layer returns null, no table is written and the result is an empty string.
        return sbSubjects.ToString();
    }
}
