using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web;
using MySqlConnector;
using NsCAPDAL;

/// <summary>Attendance for the progress reports.</summary>
public partial class General
{
    /// <summary>Index of the first subject column of <see cref="GetClassAttendance"/>.</summary>
    public static int attendancecolindex = 3;

    /// <summary>Dates "dd-MM-yyyy" for the attendance procedure; "" = no limit.</summary>
    static object AttendanceDate(string date)
    {
        if (date == string.Empty)
            return DBNull.Value;
        return DateTime.ParseExact(date, "dd-MM-yyyy", CultureInfo.InvariantCulture);
    }

    static DataSet GetAttendance(int courseId, int branchId, int semesterId, int section, int subjectId, string fromDate, string tillDate, string rollNo)
    {
        return DBHelper.GetDataSet("uspGetClassAttendance",
            new MySqlParameter("pCourseId", courseId), new MySqlParameter("pBranchId", branchId),
            new MySqlParameter("pSemesterId", semesterId), new MySqlParameter("pSectionId", section),
            new MySqlParameter("pSubjectId", subjectId), new MySqlParameter("pFromDate", AttendanceDate(fromDate)),
            new MySqlParameter("pTillDate", AttendanceDate(tillDate)), new MySqlParameter("pRollNo", rollNo));
    }

    /// <summary>
    /// The class's attendance from fromDate to tillDate ("dd-MM-yyyy"; "" = no limit) in one subject or
    /// all (subjectId 0). Columns: studentid, rollno, studentname, one per subject short form (from
    /// <see cref="attendancecolindex"/>), total (classes attended) and percent. The first row, with an
    /// empty rollno, holds the classes conducted for the class; each student row holds the classes
    /// attended, written "attended\conducted" when showConducted is set and the student's classes
    /// conducted (his lab batch) differ from the class's.
    /// </summary>
    public DataTable GetClassAttendance(int courseId, int branchId, int semesterId, int section, int subjectId, string fromDate, string tillDate, bool showConducted)
    {
        DataSet ds = GetAttendance(courseId, branchId, semesterId, section, subjectId, fromDate, tillDate, string.Empty);
        DataTable dtSubjects = ds.Tables[0], dtCounts = ds.Tables[2];
        DataTable dt = new DataTable();
        dt.Columns.Add("studentid", typeof(int));
        dt.Columns.Add("rollno");
        dt.Columns.Add("studentname");
        foreach (DataRow dr in dtSubjects.Rows)
            dt.Columns.Add(dr["ShortForm"].ToString());
        dt.Columns.Add("total", typeof(double));
        dt.Columns.Add("percent", typeof(double));
        DataRow drClass = dt.NewRow();
        drClass["studentid"] = 0;
        drClass["rollno"] = string.Empty;
        drClass["studentname"] = "Classes Conducted";
        double classTotal = 0;
        for (int i = 0; i < dtSubjects.Rows.Count; i++)
        {
            object held = dtCounts.Compute("MAX(Held)", "SubjectId=" + dtSubjects.Rows[i]["SubjectId"]);
            double classHeld = held == DBNull.Value ? 0 : Convert.ToDouble(held);
            drClass[attendancecolindex + i] = classHeld;
            classTotal += classHeld;
        }
        drClass["total"] = classTotal;
        dt.Rows.Add(drClass);
        foreach (DataRow drStudent in ds.Tables[1].Rows)
        {
            DataRow dr = dt.NewRow();
            dr["studentid"] = drStudent["StudentId"];
            dr["rollno"] = drStudent["RollNo"];
            dr["studentname"] = drStudent["StudentName"];
            double totalHeld = 0, totalAttended = 0;
            for (int i = 0; i < dtSubjects.Rows.Count; i++)
            {
                DataRow[] drCount = dtCounts.Select("StudentId=" + drStudent["StudentId"] + " And SubjectId=" + dtSubjects.Rows[i]["SubjectId"]);
                double held = drCount.Length > 0 ? Convert.ToDouble(drCount[0]["Held"]) : 0;
                double attended = drCount.Length > 0 ? Convert.ToDouble(drCount[0]["Attended"]) : 0;
                bool own = showConducted && held != Convert.ToDouble(drClass[attendancecolindex + i]);
                dr[attendancecolindex + i] = own ? attended + "\\" + held : attended.ToString();
                totalHeld += held;
                totalAttended += attended;
            }
            dr["total"] = totalAttended;
            dr["percent"] = totalHeld > 0 ? Math.Round(totalAttended / totalHeld * 100, 2) : 0;
            dt.Rows.Add(dr);
        }
        dt.AcceptChanges();
        return dt;
    }

    /// <summary>
    /// The student's attendance from fromDate to tillDate ("dd-MM-yyyy"; "" = no limit) as a table with
    /// one column per subject: C.C (classes conducted) and C.P (classes present), with the student's
    /// name above it, a percentage row and a total column when asked.
    /// </summary>
    public string ShowStudentAttendanceHorizontal(string rollNo, string fromDate, string tillDate, bool showName, bool showPercent, bool showTotal)
    {
        DataSet ds = GetAttendance(0, 0, 0, 0, 0, fromDate, tillDate, rollNo);
        StringBuilder sbHead = new StringBuilder("<tr class='reportHeading1'><td class='cellBorder'>SUBJECT</td>");
        StringBuilder sbHeld = new StringBuilder("<tr class='reportData1'><td class='cellBorder'>C.C</td>");
        StringBuilder sbPresent = new StringBuilder("<tr class='reportData1'><td class='cellBorder'>C.P</td>");
        StringBuilder sbPercent = new StringBuilder("<tr class='reportData1'><td class='cellBorder'>%</td>");
        double totalHeld = 0, totalPresent = 0;
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            DataRow[] drCount = ds.Tables[2].Select("SubjectId=" + dr["SubjectId"]);
            double held = drCount.Length > 0 ? Convert.ToDouble(drCount[0]["Held"]) : 0;
            double present = drCount.Length > 0 ? Convert.ToDouble(drCount[0]["Attended"]) : 0;
            sbHead.Append("<td class='cellBorder'>" + HttpUtility.HtmlEncode(dr["ShortForm"].ToString()) + "</td>");
            sbHeld.Append("<td class='cellBorder'>" + held + "</td>");
            sbPresent.Append("<td class='cellBorder'>" + present + "</td>");
            sbPercent.Append("<td class='cellBorder'>" + (held > 0 ? (present / held * 100).ToString("0.00") : "-") + "</td>");
            totalHeld += held;
            totalPresent += present;
        }
        if (showTotal)
        {
            sbHead.Append("<td class='cellBorder'>TOTAL</td>");
            sbHeld.Append("<td class='cellBorder'>" + totalHeld + "</td>");
            sbPresent.Append("<td class='cellBorder'>" + totalPresent + "</td>");
            sbPercent.Append("<td class='cellBorder'>" + (totalHeld > 0 ? (totalPresent / totalHeld * 100).ToString("0.00") : "-") + "</td>");
        }
        StringBuilder sb = new StringBuilder();
        if (showName && ds.Tables[1].Rows.Count > 0)
            sb.Append("<div class='reportHeading1'>" + HttpUtility.HtmlEncode(ds.Tables[1].Rows[0]["StudentName"] + " (" + rollNo + ")") + "</div>");
        sb.Append("<table cellspacing='0' cellpadding='2' border='1' style='border-collapse:collapse'>");
        sb.Append(sbHead + "</tr>" + sbHeld + "</tr>" + sbPresent + "</tr>");
        if (showPercent)
            sb.Append(sbPercent + "</tr>");
        sb.Append("</table>");
        return sb.ToString();
    }
}
