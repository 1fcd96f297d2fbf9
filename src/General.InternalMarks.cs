/*
 * Builds the internal marks entry screen as an HTML string and turns the entered marks back into
 * rows to save. ShowMarksEntry reads one data set from CAPAdminDAL.GetInternalMarks. It stops when
 * that set is short, or when its fifth table has rows for any exam but the final one (-2).
 * Otherwise it lays out one text box per student and subject, with subject ids in the header and
 * the table name in a hidden footer span. SaveSemesterInternalMarks takes marks as a flat array,
 * student by student, and builds one DataTable row per student and subject for SaveInternalMarks.
 */
using System;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using NsCAPDAL;

/// <summary>Internal marks entry: the marks table of a class for one exam (or the final marks), its
/// save, and the exam list.</summary>
public partial class General
{
    /// <summary>
    /// Passes straight through to ShowMarksEntry; x reaches GetInternalMarks unchanged.
    /// </summary>
    public string ShowStudentsToInternalMarksEntry(int courseId, int branchId, int semesterId, int section, int examId, int x, bool allowNew, bool allowEdit, bool allowDelete)
    {
        return ShowMarksEntry(courseId, branchId, semesterId, section, examId, x, allowNew, allowEdit, allowDelete);
    }

    /// <summary>The final internal marks (exam -2) of the class, for entry.</summary>
    public string ShowStudentsFinalMarks(int courseId, int branchId, int semesterId, int section)
    {
        // The final marks screen always allows new entries and edits but never shows Delete, and
        // passes x as 0.
        return ShowMarksEntry(courseId, branchId, semesterId, section, -2, 0, true, true, false);
    }

    /// <summary>The students with one mark box per subject (theory, then lab/project), the stored marks
    /// filled in ('A' = absent); lab boxes are open while "Including lab" is ticked. The header carries
    /// each subject's id, the footer the table name for the save.</summary>
    string ShowMarksEntry(int courseId, int branchId, int semesterId, int section, int examId, int x, bool allowNew, bool allowEdit, bool allowDelete)
    {
        StringBuilder sbTable = new StringBuilder();
        string tableName = "";
        // tableName comes back through ref and is written into the hidden spnTable span, so the
        // save can name the same table.
        DataSet dsDetails = new CAPAdminDAL().GetInternalMarks(courseId, branchId, semesterId, section, examId, ref tableName, x);
        // Fewer than six tables returns an error before any table is indexed.
        if (dsDetails == null || dsDetails.Tables.Count < 6)
            return "<span class='style24'>Sorry, error while getting data</span>";
        // Any row in the fifth table locks entry for regular exams; the final marks screen (-2)
        // skips this lock.
        if (examId != -2 && dsDetails.Tables[4].Rows.Count > 0)
            return "<span class='style24'>Best of average calculated to this batch, you can't insert/update internal marks</span>";
        DataTable dtSubjects = dsDetails.Tables[0];
        DataTable dtStudents = dsDetails.Tables[1];
        DataTable dtMarks = dsDetails.Tables[2];
        DataTable dtExamMarks = dsDetails.Tables[3];
        if (dtStudents.Rows.Count == 0)
            return "<span class='style24'>No students...</span>";
        // Max marks stay 0 when the fourth table is empty; they are only displayed here, never
        // checked against entered marks.
        int theoryMarks = 0, labMarks = 0;
        if (dtExamMarks.Rows.Count > 0)
        {
            theoryMarks = Convert.ToInt32(dtExamMarks.Rows[0]["TheoryMarks"]);
            labMarks = Convert.ToInt32(dtExamMarks.Rows[0]["LabMarks"]);
        }
        // Theory subjects come first, then lab and project together; the header and every student
        // row walk these same two arrays, so the columns line up.
        DataRow[] drTheory = dtSubjects.Select("SubjectType='T'");
        DataRow[] drLab = dtSubjects.Select("SubjectType='L' Or SubjectType='P'");
        // Whether any mark row exists decides which right enables Save and whether delete
        // checkboxes appear.
        bool isExists = dtMarks.Rows.Count > 0;
        bool labExists = false;
        // The marks table has one column per SubjectCode; the lab box is ticked, and lab inputs
        // enabled, when any student has a non-null value in any lab or project column.
        foreach (DataRow drSubject in drLab)
            if (dtMarks.Select("[" + drSubject["SubjectCode"].ToString() + "] Is Not Null").Length > 0)
                labExists = true;
        sbTable.Append("<div class='profileSubHead' style='text-align:left'>" + (examId == -2 ? "Final internal marks. " : "") + "Enter 'A' for absentees</div>");
        sbTable.Append("<table width='100%' cellspacing='0' cellpadding='1' id='tblMarks'>");
        sbTable.Append("<tr><td colspan='2'><input type='checkbox' id='chkLab' style='border-width:0' onclick='_onClickCheckBox(this)'" + (labExists ? " checked='checked'" : "") + ">Including lab</td>");
        sbTable.Append("<td colspan='" + drTheory.Length + "'><b>Theory</b><br/>Max.Marks : <span id='spnTheory'>" + theoryMarks + "</span></td>");
        sbTable.Append("<td colspan='" + drLab.Length + "'><b>Practical</b><br/>Max.Marks : <span id='spnLab'>" + labMarks + "</span></td></tr>");
        sbTable.Append("<tr class='gvHeaderStyle'><td style='width:10%' align='left'>Roll.No</td><td style='width:20%' align='left'>Student Name</td>");
        // Theory headers carry type T, and both lab and project headers carry type L.
        foreach (DataRow drSubject in drTheory)
            sbTable.Append(SubjectHead(drSubject, "T", allowDelete && isExists));
        foreach (DataRow drSubject in drLab)
            sbTable.Append(SubjectHead(drSubject, "L", allowDelete && isExists));
        sbTable.Append("</tr>");
        foreach (DataRow drStudent in dtStudents.Rows)
        {
            string rollNo = drStudent["RollNo"].ToString();
            // Quotes are doubled so a roll number containing ' still forms a valid Select filter.
            DataRow[] rows = dtMarks.Select("RollNo='" + rollNo.Replace("'", "''") + "'");
            sbTable.Append("<tr><td align='left'>" + HttpUtility.HtmlEncode(rollNo) + "</td>");
            sbTable.Append("<td align='left'>" + HttpUtility.HtmlEncode(drStudent["StudentName"].ToString()) + "</td>");
            foreach (DataRow drSubject in drTheory)
                sbTable.Append(MarksBox(rows, drSubject, true));
            // Lab boxes start disabled unless lab marks already exist; theory boxes are always
            // enabled.
            foreach (DataRow drSubject in drLab)
                sbTable.Append(MarksBox(rows, drSubject, labExists));
            sbTable.Append("</tr>");
        }
        sbTable.Append("<tr><td colspan='2'><span id='spnTable' style='display:none'>" + HttpUtility.HtmlEncode(tableName) + "</span></td>");
        // Save uses allowEdit when marks exist and allowNew otherwise; for example allowNew true
        // and allowEdit false on a class with marks gives a disabled Save.
        sbTable.Append("<td colspan='" + (drTheory.Length + drLab.Length) + "'><input type='button' class='buttonStyle' value='Save' onclick='_onSaveClick()' " + ((isExists ? allowEdit : allowNew) ? "" : "disabled='disabled'") + ">&nbsp;");
        sbTable.Append("<input type='button' class='buttonStyle' value='Cancel' onclick='_onDropDownChange()'>");
        if (allowDelete && isExists)
            sbTable.Append("&nbsp;<input type='button' class='buttonStyle' value='Delete' onclick='_onDeleteClick()'>");
        sbTable.Append("</td></tr></table>");
        return sbTable.ToString();
    }

    /// <summary>
    /// The title attribute holds the SubjectId and a hidden span holds the type; the optional
    /// checkbox's value is the SubjectId whose marks it marks for deletion.
    /// </summary>
    static string SubjectHead(DataRow drSubject, string type, bool deleteBox)
    {
        return "<td style='width:5%' title='" + drSubject["SubjectId"] + "'><span>" + HttpUtility.HtmlEncode(drSubject["ShortForm"].ToString()) + "</span><span style='display:none'>" + type + "</span>"
            + (deleteBox ? "<br/><input type='checkbox' value='" + drSubject["SubjectId"] + "' style='border-width:0' title='Delete these marks'/>" : "") + "</td>";
    }

    static string MarksBox(DataRow[] rows, DataRow drSubject, bool enabled)
    {
        string mrksVal = "";
        // Only the first matching mark row is read; no row or a DBNull value leaves the box empty.
        if (rows.Length > 0 && rows[0][drSubject["SubjectCode"].ToString()] != DBNull.Value)
            mrksVal = rows[0][drSubject["SubjectCode"].ToString()].ToString();
        // A stored value of 250 is displayed as 'A', the same letter typed for absentees.
        if (mrksVal == "250")
            mrksVal = "A";
        return "<td><input type='text' onfocus='_onTBFocus(event)' onblur='_onTBlur(event)' value='" + mrksVal + "' style='width:75%'" + (enabled ? "" : " disabled='disabled'") + "/></td>";
    }

    /// <summary>Saves the marks of one exam: marks[i * subjectIds.Length + j] is the mark of rollNos[i]
    /// in subjectIds[j] ('A' = absent, empty = none); "" when saved.</summary>
    public string SaveSemesterInternalMarks(string tableName, int examId, int[] subjectIds, string[] rollNos, string[] marks)
    {
        // The table name must start with tblInternalMarks followed only by letters, digits or
        // underscores; null or anything else returns an error string before any data is read.
        if (tableName == null || !Regex.IsMatch(tableName, @"^tblInternalMarks[A-Za-z0-9_]*$"))
            return "Invalid table name";
        DataTable dtMarks = new DataTable();
        dtMarks.Columns.Add("RollNo", typeof(string));
        dtMarks.Columns.Add("ExamId", typeof(int));
        dtMarks.Columns.Add("SubjectId", typeof(int));
        dtMarks.Columns.Add("Marks", typeof(double));
        // One row is added for every student and subject pair, even when its mark is empty.
        for (int i = 0; i < rollNos.Length; i++)
        {
            for (int j = 0; j < subjectIds.Length; j++)
            {
                // Marks are flat and student-major: with 3 subjects, rollNos[1] in subjectIds[2]
                // reads marks[1*3+2], which is marks[5]; a null entry counts as empty.
                string mark = (marks[i * subjectIds.Length + j] ?? "").Trim();
                DataRow dr = dtMarks.NewRow();
                dr["RollNo"] = rollNos[i];
                dr["ExamId"] = examId;
                dr["SubjectId"] = subjectIds[j];
                // Absent, in either case, is stored as -1; an empty mark leaves Marks as DBNull;
                // any other text is converted by the double column on assignment.
                if (mark == "A" || mark == "a")
                    dr["Marks"] = -1;
                else if (mark != "")
                    dr["Marks"] = mark;
                dtMarks.Rows.Add(dr);
            }
        }
        return new CAPAdminDAL().SaveInternalMarks(tableName, dtMarks, "");
    }

    public string SaveFinalMarks(string tableName, int[] subjectIds, string[] rollNos, string[] marks)
    {
        // Final marks are saved under exam id -2, the value the Final option and the entry screen
        // use.
        return SaveSemesterInternalMarks(tableName, -2, subjectIds, rollNos, marks);
    }

    /// <summary>The exam drop-down of the marks entry: the course and semester's exams and "Final" (-2).</summary>
    public string ShowInternalExams(int courseId, int semesterId)
    {
        DataSet ds = new CAPAdminDAL().GetInternalExams(courseId, semesterId);
        // The leading 0 option stands for no exam chosen.
        StringBuilder sb = new StringBuilder("<select id='ddlExam' onchange='_onDropDownChange()'><option value='0'>-Select Exam-</option>");
        foreach (DataRow dr in ds.Tables[0].Rows)
            sb.Append("<option value='" + dr["ExamId"] + "'>" + HttpUtility.HtmlEncode(dr["ExamName"].ToString()) + "</option>");
        // Final is appended last with value -2, which ShowMarksEntry treats as the final marks.
        sb.Append("<option value='-2'>Final</option></select>");
        return sb.ToString();
    }
}
