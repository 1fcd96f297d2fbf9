/*
 * Builds internal marks reports as HTML strings from one data set per chosen exam.
 * InternalMarksOfExams loads those sets in list order. Every report then takes subjects and
 * students from the first exam's set and looks up each student's marks in the fourth table of
 * every set, where a negative mark means absent. Each report adds a Total column to that first
 * student table before sorting, because SortInternalStudents can order by Total. Rows are numbered
 * after sorting and filtering, and every report ends with the same utility buttons.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using NsCAPDAL;

/// <summary>Internal marks reports of a class: the marks of one or more exams, the final internal marks
/// (average or best of the exams), one subject's marks filtered by a comparison, and the subject list.</summary>
public partial class General
{
    /// <summary>The marks of the exams of the list (comma separated ids; 0 is left out), each with its
    /// name from the names list at the same place.</summary>
    static List<KeyValuePair<string, DataSet>> InternalMarksOfExams(int courseId, int branchId, int semesterId, int section, string examIds, string examNames)
    {
        List<KeyValuePair<string, DataSet>> exams = new List<KeyValuePair<string, DataSet>>();
        // A null list reads as empty, so no exam is loaded and every caller returns its 'Select
        // the exams' message.
        string[] ids = (examIds ?? "").Split(',');
        string[] names = (examNames ?? "").Split(',');
        CAPAdminDAL objDal = new CAPAdminDAL();
        for (int i = 0; i < ids.Length; i++)
        {
            int examId;
            // Blank, non-numeric or 0 ids are skipped, but names still pair by position: ids
            // "0,5,7" with names "X,Mid1,Mid2" name exam 5 Mid1 and exam 7 Mid2.
            if (!int.TryParse(ids[i].Trim(), out examId) || examId == 0)
                continue;
            string message = "";
            DataSet ds = objDal.GetInternalMarks(courseId, branchId, semesterId, section, examId, ref message);
            // A failed load throws instead of returning a message, so one bad exam ends the whole
            // report.
            if (ds == null || ds.Tables.Count < 4)
                throw new Exception("Sorry, error while getting data " + message);
            // A missing name becomes an empty string, shown as an empty exam heading.
            exams.Add(new KeyValuePair<string, DataSet>(i < names.Length ? names[i].Trim() : "", ds));
        }
        return exams;
    }

    /// <summary>Max marks of the subject in the exam (theory or lab), 0 when not set.</summary>
    static int InternalMaxMarks(DataSet exam, DataRow drSubject)
    {
        DataTable dtMax = exam.Tables[2];
        // The third table holds the max marks; theory subjects read TheoryMarks and every other
        // subject type reads LabMarks.
        string column = drSubject["SubjectType"].ToString() == "T" ? "TheoryMarks" : "LabMarks";
        // An empty table or DBNull gives 0, which adds nothing to the report maxima.
        return dtMax.Rows.Count > 0 && dtMax.Rows[0][column] != DBNull.Value ? Convert.ToInt32(dtMax.Rows[0][column]) : 0;
    }

    static DataRow[] InternalMarksOf(DataSet exam, DataRow drStudent, DataRow drSubject)
    {
        // Marks are matched by roll number, with quotes doubled for the filter, and SubjectId;
        // callers total every matching row.
        return exam.Tables[3].Select("RollNo='" + drStudent["RollNo"].ToString().Replace("'", "''") + "' And SubjectId=" + drSubject["SubjectId"]);
    }

    static string InternalMarksText(DataRow[] marks)
    {
        // No row shows '-', a negative mark shows 'A', anything else the number as stored.
        if (marks.Length == 0)
            return "-";
        double value = Convert.ToDouble(marks[0]["Marks"]);
        return value < 0 ? "A" : value.ToString();
    }

    /// <summary>The students listed: hostellers only when asked; by roll number, or by the Total column
    /// when sorting is "asc" or "desc".</summary>
    static DataRow[] SortInternalStudents(DataTable dtStudents, bool hostelers, string sorting)
    {
        // Sorting is case-insensitive; any value other than asc or desc falls back to roll number
        // order.
        string order = (sorting ?? "").Trim().ToLower();
        // Hostellers are the students whose roomno is not '-'; ordering by Total needs that
        // column, which every caller adds first, and ties on Total fall back to RollNo.
        return dtStudents.Select(hostelers ? "roomno<>'-'" : "", order == "asc" || order == "desc" ? "Total " + order + ", RollNo" : "RollNo");
    }

    static string InternalStudentHead(bool isShowName, bool hostelers)
    {
        return "<td class='headcellBorder'>Sl.No</td><td class='headcellBorder' align='left'>Roll.No</td>"
            + (isShowName ? "<td class='headcellBorder' align='left'>Student Name</td>" : "")
            + (hostelers ? "<td class='headcellBorder' align='left'>Hostel/Room.No</td>" : "");
    }

    static string InternalStudentCells(DataRow dr, int slNo, bool isShowName, bool hostelers)
    {
        // The roll number goes through AppendProfileLink, while the name and hostel/room text are
        // HTML-encoded.
        return "<tr><td class='cellBorder'>" + slNo + "</td><td align='left' class='cellBorder'>" + AppendProfileLink(dr["RollNo"].ToString(), true) + "</td>"
            + (isShowName ? "<td align='left' class='cellBorder'>" + HttpUtility.HtmlEncode(dr["StudentName"].ToString()) + "</td>" : "")
            + (hostelers ? "<td align='left' class='cellBorder'>" + HttpUtility.HtmlEncode(dr["hostelname"] + "/" + dr["roomno"]) + "</td>" : "");
    }

    static string ClassText(string course, string branch, string semester)
    {
        return HttpUtility.HtmlEncode(course + " / " + branch + " / " + semester);
    }

    /// <summary>The marks of the exams (one column per subject and exam; 'A' absent, '-' not entered),
    /// with each student's total and percentage of the max marks. Subjects without marks only when
    /// showAllSubjects.</summary>
    public string ShowSemesterInternalMarks(int courseId, int branchId, int semesterId, int section, string examIds, string examNames, string course, string branch, string semester, bool isShowName, string sorting, bool hostelers, bool showAllSubjects)
    {
        List<KeyValuePair<string, DataSet>> exams = InternalMarksOfExams(courseId, branchId, semesterId, section, examIds, examNames);
        if (exams.Count == 0)
            return "<span class='style24'>Select the exams</span>";
        // Students and subjects come from the first exam only; the other exams contribute marks
        // looked up by roll number and subject.
        DataTable dtStudents = exams[0].Value.Tables[1];
        List<DataRow> subjects = new List<DataRow>();
        bool anyMarks = false;
        // A subject counts as having marks when any exam has any row for it; only such subjects
        // are listed unless showAllSubjects is set.
        foreach (DataRow drSubject in exams[0].Value.Tables[0].Rows)
        {
            bool hasMarks = false;
            foreach (KeyValuePair<string, DataSet> exam in exams)
                if (exam.Value.Tables[3].Select("SubjectId=" + drSubject["SubjectId"]).Length > 0)
                    hasMarks = true;
            anyMarks |= hasMarks;
            if (hasMarks || showAllSubjects)
                subjects.Add(drSubject);
        }
        // When no subject has marks in any exam, a message replaces the report even if
        // showAllSubjects is set.
        if (!anyMarks)
            return "<span class='style24'>Marks not entered !</span>";
        // The maximum is summed over every listed subject and exam: 3 subjects in 2 exams of 20
        // each give 120.
        int maxMarks = 0;
        foreach (DataRow drSubject in subjects)
            foreach (KeyValuePair<string, DataSet> exam in exams)
                maxMarks += InternalMaxMarks(exam.Value, drSubject);
        // Total is added to the first exam's student table so the sort below can order by it.
        dtStudents.Columns.Add("Total", typeof(double));
        foreach (DataRow dr in dtStudents.Rows)
        {
            double total = 0;
            // Every mark row over the listed subjects and exams adds to the total, with absent
            // (negative) marks counted as 0.
            foreach (DataRow drSubject in subjects)
                foreach (KeyValuePair<string, DataSet> exam in exams)
                    foreach (DataRow drMarks in InternalMarksOf(exam.Value, dr, drSubject))
                        total += Math.Max(0, Convert.ToDouble(drMarks["Marks"]));
            dr["Total"] = total;
        }
        StringBuilder sb = new StringBuilder("<div id='tblReport' style='background-color:White'>");
        string names = string.Join(", ", exams.ConvertAll(e => e.Key).ToArray());
        sb.Append(ReportHead("INTERNAL MARKS (" + HttpUtility.HtmlEncode(names) + ") : " + ClassText(course, branch, semester)));
        sb.Append("<table cellspacing='0' cellpadding='1' border='0' id='tblMarks'><tr class='reportHeading2WithBackground'>" + InternalStudentHead(isShowName, hostelers));
        foreach (DataRow drSubject in subjects)
            sb.Append("<td align='center' colspan='" + exams.Count + "' class='headcellBorder'>" + HttpUtility.HtmlEncode(drSubject["ShortForm"].ToString()) + "</td>");
        sb.Append("<td class='headcellBorder'>Total<br>[ " + maxMarks + " ]</td><td class='headcellBorder'>%</td></tr>");
        // A second header row naming each exam under every subject appears only with more than one
        // exam; its blank cell spans the 2 to 4 student columns.
        if (exams.Count > 1)
        {
            sb.Append("<tr class='reportHeading2WithBackground'><td class='headcellBorder' colspan='" + (2 + (isShowName ? 1 : 0) + (hostelers ? 1 : 0)) + "'>&nbsp;</td>");
            foreach (DataRow drSubject in subjects)
                foreach (KeyValuePair<string, DataSet> exam in exams)
                    sb.Append("<td class='headcellBorder'>" + HttpUtility.HtmlEncode(exam.Key) + "</td>");
            sb.Append("<td colspan='2' class='headcellBorder'>&nbsp;</td></tr>");
        }
        int i = 1;
        // Serial numbers follow the sorted order, starting at 1.
        foreach (DataRow dr in SortInternalStudents(dtStudents, hostelers, sorting))
        {
            sb.Append(InternalStudentCells(dr, i++, isShowName, hostelers));
            foreach (DataRow drSubject in subjects)
                foreach (KeyValuePair<string, DataSet> exam in exams)
                    sb.Append("<td class='cellBorder'>" + InternalMarksText(InternalMarksOf(exam.Value, dr, drSubject)) + "</td>");
            double total = Convert.ToDouble(dr["Total"]);
            // The percentage is total over maximum to two places, so 45 of 60 gives 75.00; with a
            // maximum of 0 the cell stays blank.
            sb.Append("<td class='cellBorder'>" + total + "</td><td class='cellBorder'>" + (maxMarks > 0 ? (total / maxMarks * 100).ToString("0.00") : "") + "</td></tr>");
        }
        sb.Append("</table></div><br>");
        sb.Append(AppendUtilityButtons(true, "_onCancelClick()"));
        return sb.ToString();
    }

    /// <summary>Final internal marks: the average of the exams' marks in each subject, rounded up.</summary>
    public string ShowSemesterFinalInternalMarks(int courseId, int branchId, int semesterId, int section, string examIds, string examNames, string course, string branch, string semester, string sectionName, bool isShowName, string sorting)
    {
        return ShowFinalInternalMarks(courseId, branchId, semesterId, section, examIds, examNames, course, branch, semester, sectionName, isShowName, sorting, false);
    }

    /// <summary>Final internal marks as the university (JNTU) gives them: the best of the exams' marks in
    /// each subject.</summary>
    public string ShowSemesterFinalInternalMarks_JNTU(int courseId, int branchId, int semesterId, int section, string examIds, string examNames, string course, string branch, string semester, string sectionName, bool isShowName, string sorting)
    {
        return ShowFinalInternalMarks(courseId, branchId, semesterId, section, examIds, examNames, course, branch, semester, sectionName, isShowName, sorting, true);
    }

    // Absent and not entered count 0; a subject all of whose marks are absent shows 'A', with none '-'.
    string ShowFinalInternalMarks(int courseId, int branchId, int semesterId, int section, string examIds, string examNames, string course, string branch, string semester, string sectionName, bool isShowName, string sorting, bool best)
    {
        List<KeyValuePair<string, DataSet>> exams = InternalMarksOfExams(courseId, branchId, semesterId, section, examIds, examNames);
        if (exams.Count == 0)
            return "<span class='style24'>Select the exams</span>";
        // All subjects of the first exam are listed here, whether or not any marks exist for them.
        DataTable dtStudents = exams[0].Value.Tables[1];
        DataTable dtSubjects = exams[0].Value.Tables[0];
        dtStudents.Columns.Add("Total", typeof(double));
        Dictionary<string, string> finals = new Dictionary<string, string>();
        bool anyMarks = false;
        foreach (DataRow dr in dtStudents.Rows)
        {
            double total = 0;
            foreach (DataRow drSubject in dtSubjects.Rows)
            {
                // For each student and subject this tracks the sum of non-negative marks, the top
                // mark starting at 0, the rows found and how many of them were absent.
                double sum = 0, top = 0;
                int found = 0, absent = 0;
                foreach (KeyValuePair<string, DataSet> exam in exams)
                {
                    foreach (DataRow drMarks in InternalMarksOf(exam.Value, dr, drSubject))
                    {
                        double value = Convert.ToDouble(drMarks["Marks"]);
                        found++;
                        if (value < 0)
                            absent++;
                        sum += Math.Max(0, value);
                        top = Math.Max(top, value);
                    }
                }
                // Average divides by the number of exams, not the rows found, then rounds up:
                // marks 7 and absent over 2 exams give ceil(7/2) = 4. Best takes the highest mark,
                // 7 here; an all-absent subject gives 0 either way.
                double final = best ? top : Math.Ceiling(sum / exams.Count);
                // The cell is '-' with no row, 'A' when every row is absent, else the final value;
                // a key is set for every student and subject, so the lookup when rendering always
                // finds one.
                finals[dr["RollNo"] + "|" + drSubject["SubjectId"]] = found == 0 ? "-" : absent == found ? "A" : final.ToString();
                // The total also adds the final for '-' and 'A' cells, where it is 0.
                total += final;
                anyMarks |= found > 0;
            }
            dr["Total"] = total;
        }
        if (!anyMarks)
            return "<span class='style24'>Marks not entered !</span>";
        int maxMarks = 0;
        // The maximum mirrors the marks: best adds each subject's largest exam maximum, average
        // adds their sum divided by the exam count and rounded up, so maxima 20 and 25 give 25 or
        // ceil(45/2) = 23.
        foreach (DataRow drSubject in dtSubjects.Rows)
        {
            int subjectMax = 0;
            foreach (KeyValuePair<string, DataSet> exam in exams)
                subjectMax = best ? Math.Max(subjectMax, InternalMaxMarks(exam.Value, drSubject)) : subjectMax + InternalMaxMarks(exam.Value, drSubject);
            maxMarks += best ? subjectMax : (int)Math.Ceiling((double)subjectMax / exams.Count);
        }
        string names = string.Join(", ", exams.ConvertAll(e => e.Key).ToArray());
        StringBuilder sb = new StringBuilder("<div id='tblReport' style='background-color:White'>");
        // The section name is appended only when it is not blank.
        sb.Append(ReportHead("FINAL INTERNAL MARKS (" + (best ? "BEST OF " : "AVERAGE OF ") + HttpUtility.HtmlEncode(names) + ") : "
            + ClassText(course, branch, semester) + (sectionName != null && sectionName.Trim() != "" ? " - " + HttpUtility.HtmlEncode(sectionName) : "")));
        // This report has no hostel column, and the sort below applies no hostel filter.
        sb.Append("<table cellspacing='0' cellpadding='1' border='0' id='tblMarks'><tr class='reportHeading2WithBackground'>" + InternalStudentHead(isShowName, false));
        foreach (DataRow drSubject in dtSubjects.Rows)
            sb.Append("<td align='center' class='headcellBorder'>" + HttpUtility.HtmlEncode(drSubject["ShortForm"].ToString()) + "</td>");
        sb.Append("<td class='headcellBorder'>Total<br>[ " + maxMarks + " ]</td></tr>");
        int i = 1;
        foreach (DataRow dr in SortInternalStudents(dtStudents, false, sorting))
        {
            sb.Append(InternalStudentCells(dr, i++, isShowName, false));
            foreach (DataRow drSubject in dtSubjects.Rows)
                sb.Append("<td class='cellBorder'>" + finals[dr["RollNo"] + "|" + drSubject["SubjectId"]] + "</td>");
            sb.Append("<td class='cellBorder'>" + dr["Total"] + "</td></tr>");
        }
        sb.Append("</table></div><br>");
        sb.Append(AppendUtilityButtons(true, "_onCancelClick()"));
        return sb.ToString();
    }

    /// <summary>The students whose marks in one subject (over the exams; absent counts 0) compare with
    /// searchMarks by compareOperator (&lt;, &lt;=, &gt;, &gt;=, =, &lt;&gt;): their count, and the list
    /// when showDetails.</summary>
    public string ShowSemesterInternalMarks_Subject(int courseId, int branchId, int semesterId, int section, string examId, string examName, string course, string branch, string semester, bool isShowName, string sorting, string subjectName, int searchMarks, string compareOperator, int subjectId, bool hostelers, bool showDetails)
    {
        // The operator is trimmed; any value other than the five named ones, empty included, falls
        // through to the inequality test.
        string op = (compareOperator ?? "").Trim();
        List<KeyValuePair<string, DataSet>> exams = InternalMarksOfExams(courseId, branchId, semesterId, section, examId, examName);
        if (exams.Count == 0)
            return "<span class='style24'>Select the exams</span>";
        // The subject must be one of the first exam's subjects, else a prompt is returned instead
        // of a report.
        DataRow[] drSubjects = exams[0].Value.Tables[0].Select("SubjectId=" + subjectId);
        if (drSubjects.Length == 0)
            return "<span class='style24'>Select the subject</span>";
        DataRow drSubject = drSubjects[0];
        DataTable dtStudents = exams[0].Value.Tables[1];
        dtStudents.Columns.Add("Total", typeof(double));
        // Found marks the students to list; a student with no mark row in any exam never matches,
        // even for < or <>.
        dtStudents.Columns.Add("Found", typeof(bool));
        foreach (DataRow dr in dtStudents.Rows)
        {
            double total = 0;
            bool found = false;
            foreach (KeyValuePair<string, DataSet> exam in exams)
                foreach (DataRow drMarks in InternalMarksOf(exam.Value, dr, drSubject))
                {
                    total += Math.Max(0, Convert.ToDouble(drMarks["Marks"]));
                    found = true;
                }
            dr["Total"] = total;
            // With searchMarks 10 and operator '<', a student totalling 7 over the exams matches
            // and one totalling 12 does not.
            dr["Found"] = found && (op == "<" ? total < searchMarks : op == "<=" ? total <= searchMarks : op == ">" ? total > searchMarks
                : op == ">=" ? total >= searchMarks : op == "=" ? total == searchMarks : total != searchMarks);
        }
        List<DataRow> students = new List<DataRow>();
        // Filtering after sorting keeps the matching students in sort order for numbering.
        foreach (DataRow dr in SortInternalStudents(dtStudents, hostelers, sorting))
            if ((bool)dr["Found"])
                students.Add(dr);
        string names = string.Join(", ", exams.ConvertAll(e => e.Key).ToArray());
        StringBuilder sb = new StringBuilder("<div id='tblReport' style='background-color:White'>");
        sb.Append(ReportHead("INTERNAL MARKS (" + HttpUtility.HtmlEncode(names) + ") IN " + HttpUtility.HtmlEncode(subjectName) + " : " + ClassText(course, branch, semester)));
        // The count line is written even when showDetails is off or no student matches.
        sb.Append("<div class='reportHeading'>" + students.Count + " student(s) scored " + HttpUtility.HtmlEncode(op) + " " + searchMarks + "</div>");
        // The detail table appears only when showDetails is set and at least one student matches.
        if (showDetails && students.Count > 0)
        {
            sb.Append("<table cellspacing='0' cellpadding='1' border='0' id='tblMarks'><tr class='reportHeading2WithBackground'>" + InternalStudentHead(isShowName, hostelers));
            foreach (KeyValuePair<string, DataSet> exam in exams)
                sb.Append("<td class='headcellBorder'>" + HttpUtility.HtmlEncode(exam.Key) + "</td>");
            sb.Append("<td class='headcellBorder'>Total</td></tr>");
            int i = 1;
            foreach (DataRow dr in students)
            {
                sb.Append(InternalStudentCells(dr, i++, isShowName, hostelers));
                foreach (KeyValuePair<string, DataSet> exam in exams)
                    sb.Append("<td class='cellBorder'>" + InternalMarksText(InternalMarksOf(exam.Value, dr, drSubject)) + "</td>");
                sb.Append("<td class='cellBorder'>" + dr["Total"] + "</td></tr>");
            }
            sb.Append("</table>");
        }
        sb.Append("</div><br>");
        sb.Append(AppendUtilityButtons(true, "_onCancelClick()"));
        return sb.ToString();
    }

    /// <summary>The subject drop-down of the class (value SubjectId), running the script on change; its
    /// first option is "-All-" (0) when showAll, else "-Select-" (0) when showSelect.</summary>
    public string ShowSubjects(int courseId, int branchId, int semesterId, bool showAll, string script, bool showSelect)
    {
        DataTable dt = new CAPAdminDAL().GetSubjects(courseId, branchId, semesterId);
        // The script is attribute-encoded into the onchange handler.
        StringBuilder sb = new StringBuilder("<select id='ddlSubject' onchange='" + HttpUtility.HtmlAttributeEncode(script) + "'>");
        // showAll wins over showSelect; with neither set, the first subject is the first option.
        if (showAll)
            sb.Append("<option value='0'>-All-</option>");
        else if (showSelect)
            sb.Append("<option value='0'>-Select-</option>");
        foreach (DataRow dr in dt.Rows)
            sb.Append("<option value='" + dr["SubjectId"] + "'>" + HttpUtility.HtmlEncode(dr["SubjectName"].ToString()) + "</option>");
        sb.Append("</select>");
        return sb.ToString();
    }
}
