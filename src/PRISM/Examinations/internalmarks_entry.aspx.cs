/*
 * Serves the internal-marks entry page. Page_Load registers the class for the Ajax library and, on
 * the first request, ties the course/branch/semester/section selector to client script functions.
 * The Ajax methods are then called from that script. ShowInternalMarks and SaveMarks render and
 * save the marks grid through General, switching to the final-marks path for exam -2.
 * ShowInternalMarks_Old builds its own HTML grid from CAPAdminDAL result tables. ImportMarks turns
 * an uploaded spreadsheet into a marks table for CAPAdminDAL. DeleteInternalMarks builds one
 * delete-and-log command for the chosen subjects. Most methods first check a session value and
 * return the string "SE" when it is missing.
 */
using System;
using System.Data;
using NsCAPDAL;
using Ajax;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI.HtmlControls;
using System.IO;
public class Examinations_internalmarks_entry : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Every method that uses this field assigns a new CAPAdminDAL first, so no method relies on a
    /// value left here by another.
    /// </summary>
    CAPAdminDAL objDal;
    protected coursebranchsemester_ascx CourseBranchSemester1;
    protected System.Web.UI.WebControls.Label lblError;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registration runs on every request, postbacks included, so the page script can always
        // call the [AjaxMethod] members below.
        Utility.RegisterTypeForAjax(typeof(Examinations_internalmarks_entry));
        if (!IsPostBack)
        {
            // The body onload hook is added only when the master page has a MasterBody control;
            // otherwise the page loads without it.
            HtmlGenericControl MasterBody = (HtmlGenericControl)Master.FindControl("MasterBody");
            if (MasterBody != null)
                MasterBody.Attributes.Add("onload", "_onBodyLoad()");
            objDal = new CAPAdminDAL();
            try
            {

                // Course and semester changes also refresh the exam list, because getExamNames
                // depends only on course and semester. Branch and section changes only reset the
                // grid.
                CourseBranchSemester1.CourseMethods = "_onDropDownChange();_fillExamTypes()";
                CourseBranchSemester1.BranchMethods = "_onDropDownChange()";
                CourseBranchSemester1.SemesterMethods = "_onDropDownChange();_fillExamTypes()";
                CourseBranchSemester1.SectionMethods = "_onDropDownChange()";
            }
            catch (Exception ex)
            {
                // Any exception while setting the selector properties is shown in lblError, and
                // the page still loads.
                lblError.Text = "Error : " + ex.Message;
            }
        }
  
    }
    /// <summary>
    /// Builds the marks grid from GetInternalMarks. Tables 0 to 3 hold subjects, students, saved
    /// marks and exam maximums, and any row in table 4 blocks entry. Theory columns come first,
    /// then lab/practical columns. Each header has a hidden T or L span that marks the column kind
    /// for the script.
    /// </summary>
    [AjaxMethod]
    public string ShowInternalMarks_Old(int CourseId, int BranchId, int SemesterId, int Section, int ExamId, bool AllowNew)
    {
        StringBuilder sbTable = new StringBuilder();
        objDal = new CAPAdminDAL();
        string TableName = "";
        // Branch id 3 is sent to the data layer as 0. TableName is filled by the call and later
        // written into the hidden spnTable span.
        DataSet dsDetails = objDal.GetInternalMarks(CourseId, BranchId == 3 ? 0 : BranchId, SemesterId, Section, ExamId, ref TableName,0);
        if (dsDetails != null && dsDetails.Tables.Count>=6)//6th is from tblecaphistory
        {
            // If table 4 has any row, the method returns only the message in the else branch and
            // no editable grid.
            if (dsDetails.Tables[4].Rows.Count == 0)
            {
                DataTable dtSubjects = dsDetails.Tables[0];
                DataTable dtStudents = dsDetails.Tables[1];
                DataTable dtMarks = dsDetails.Tables[2];
                DataTable dtExamMarks = dsDetails.Tables[3];
                DataRow[] drTheory;
                DataRow[] drLab;
                if (dtStudents.Rows.Count > 0)
                {
                    bool isExists;
                    // Maximum marks stay 0 when table 3 has no row. Convert.ToByte throws for
                    // DBNull or values above 255.
                    byte theoryMarks = 0, labMarks = 0;
                    if (dtExamMarks.Rows.Count > 0)
                    {
                        theoryMarks = Convert.ToByte(dtExamMarks.Rows[0]["TheoryMarks"]);
                        labMarks = Convert.ToByte(dtExamMarks.Rows[0]["LabMarks"]);
                    }
                    // Lab and practical subjects share the second column group. A subject of any
                    // other type gets no column at all.
                    drTheory = dtSubjects.Select("SubjectType='T'");
                    drLab = dtSubjects.Select("SubjectType='L' Or SubjectType='P'");
                    sbTable.Append("<div class='profileSubHead' style='text-align:left'>Enter 'A' for absentees</div>");
                    sbTable.Append("<table width='100%' cellspacing='0' cellpadding='1' id='tblMarks'>");
                    sbTable.Append("<tr><td colspan='2' style='border-top-color:#7C9FD7;border-top-width:1px;border-top-style:solid;'>" +
                        "<input type='checkbox' id='chkLab' style='border-width:0' onclick='_onClickCheckBox(this)'>Including lab</td>");
                    // The colspans equal the theory and lab subject counts, so these group headers
                    // line up with the per-subject header cells appended below.
                    sbTable.Append("<td colspan='" + drTheory.Length + "' style='border-left-color:#7C9FD7;border-top-color:#7C9FD7;" +
                      "border-right-color:#7C9FD7;border-left-width:1px;border-top-width:1px;border-right-width:1px;border-left-style:solid;" +
                      "border-top-style:solid;border-right-style:solid'><b>Theory</b><br/>Max.Marks : <span id='spnTheory'>" + theoryMarks + "</span></td>");
                    sbTable.Append("<td colspan='" + drLab.Length + "' style='border-top-color:#7C9FD7;border-right-color:#7C9FD77;" +
                        "border-right-width:1px;border-top-width:1px;border-top-style:solid;border-right-style:solid'><b>Practical</b><br/>Max.Marks : <span id='spnLab'>" + labMarks + "</span></td></tr>");
                    sbTable.Append("<tr class='gvHeaderStyle'><td style='width:10%' align='left'>Roll.No</td>" +
                    "<td style='width:20%' align='left'>Student Name</td>");
                    int j = 0;
                    isExists = true;
                    foreach (DataRow drSubject in drTheory)
                        sbTable.Append("<td style='width:5%'><span>" + drSubject["ShortForm"].ToString() + "</span><span style='display:none'>T</span></td>");
                    foreach (DataRow drSubject in drLab)
                        sbTable.Append("<td style='width:5%'><span>" + drSubject["ShortForm"].ToString() + "</span><span style='display:none'>L</span></td>");
                    sbTable.Append("</tr>");
                    // When no marks are saved yet, the per-student lookup is skipped: theory cells
                    // render empty and lab cells render disabled.
                    if (!(dtMarks.Rows.Count > 0))
                        isExists = false;
                    string mrksVal = "";
                    foreach (DataRow drStudent in dtStudents.Rows)
                    {
                        mrksVal = "";
                        sbTable.Append("<tr><td align='left'>" + drStudent["RollNo"].ToString() + "</td>");
                        sbTable.Append("<td align='left'>" + drStudent["StudentName"].ToString() + "</td>");
                        j = 0;
                        foreach (DataRow drSubject in drTheory)
                        {
                            if (isExists)
                            {
                                string subjectCode = drSubject["SubjectCode"].ToString();
                                // The roll number is quoted into a DataTable filter, and the
                                // lookup is repeated for every subject. For example, roll 21B01
                                // gives the filter RollNo='21B01'.
                                DataRow[] rows = dtMarks.Select("RollNo='" + drStudent["RollNo"].ToString() + "'");
                                mrksVal = "";
                                if (rows.Length > 0)
                                {
                                    // The mark is read from the column named by the subject code,
                                    // so dtMarks has one row per student and one column per
                                    // subject. A stored 250 is shown as A, matching the absentee
                                    // hint above the table.
                                    if (rows[0][subjectCode] != DBNull.Value)
                                        mrksVal = rows[0][subjectCode].ToString();
                                    if (mrksVal == "250")
                                        mrksVal = "A";
                                    sbTable.Append("<td><input type='text' onfocus='_onTBFocus(event)' onblur='_onTBlur(event)' value='" + mrksVal + "' style='width:75%'/></td>");
                                }
                                else
                                    sbTable.Append("<td><input type='text' onfocus='_onTBFocus(event)' onblur='_onTBlur(event)' style='width:75%'/></td>");
                            }
                            else
                                sbTable.Append("<td><input type='text' style='width:75%' onfocus='_onTBFocus(event)' onblur='_onTBlur(event)'/></td>");
                            j = j + 1;
                        }
                        j = 0;
                        foreach (DataRow drSubject in drLab)
                        {
                            if (isExists)
                            {
                                string subjectCode = drSubject["SubjectCode"].ToString();
                                DataRow[] rows = dtMarks.Select("RollNo='" + drStudent["RollNo"].ToString() + "'");
                                mrksVal = "";
                                if (rows.Length > 0)
                                {
                                    // A lab cell whose stored value is null renders disabled. A
                                    // student with no marks row at all still gets an enabled empty
                                    // box.
                                    if (rows[0][subjectCode] != DBNull.Value)
                                    {
                                        mrksVal = rows[0][subjectCode].ToString();
                                        if (mrksVal == "250")
                                            mrksVal = "A";
                                        sbTable.Append("<td><input type='text' value='" + mrksVal + "' onfocus='_onTBFocus(event)' onblur='_onTBlur(event)' style='width:75%'/></td>");
                                        }
                                    else
                                        sbTable.Append("<td><input type='text' style='width:75%' onfocus='_onTBFocus(event)' onblur='_onTBlur(event)' disabled='disabled' /></td>");
                                }
                                else
                                        sbTable.Append("<td><input type='text' style='width:75%' onfocus='_onTBFocus(event)' onblur='_onTBlur(event)'/></td>");
                            }
                            else
                                    sbTable.Append("<td><input type='text' style='width:75%' disabled='disabled'/></td>");
                            j = j + 1;
                        }
                        sbTable.Append("</tr>");
                    }
                    // TableName goes into a hidden span so the page script can read it back. The
                    // Save button renders disabled when AllowNew is false, and Cancel reloads the
                    // grid through _onDropDownChange.
                    sbTable.Append("<tr><td colspan='2'><span id='spnTable' style='display:none'>" + TableName + "</span>");
                    sbTable.Append("<td colspan='" + drTheory.Length + "'><input type='button' class='buttonStyle' value='Save' onclick='_onSaveClick()' " + (AllowNew ? "" : "disabled='disabled'") + ">&nbsp;");
                    sbTable.Append("<input type='button' class='buttonStyle' value='Cancel' onclick='_onDropDownChange()'></td></tr>");
                    sbTable.Append("</table>");
                }
                else
                {
                    sbTable.Append("<span class='style24'>No students...</span>");
                }
            }
            else
            {
                sbTable.Append("<span class='style24'>Best of average calculated to this batch, you can't insert/update internal marks</span>");
            }

        }
        else
        {
            sbTable.Append("<span class='style24'>Sorry, error while getting data</span>");
        }
        return sbTable.ToString();

    }
     /// <summary>
     /// Exam id -2 selects the final-marks view, which takes none of the allow flags. Any other id
     /// goes to the internal-marks grid with the new, edit and delete flags passed through. Without
     /// a LevelId in session, the method returns "SE" instead of HTML.
     /// </summary>
     [AjaxMethod(HttpSessionStateRequirement.Read)]
    public string ShowInternalMarks(int courseId, int branchId, int semesterId, int section
        ,int examId,bool allownew,bool allowedit,bool allowdelete)
    {
        if (Session["LevelId"] != null)
        {
            General objGen = new General();
            if (examId == -2)
                return objGen.ShowStudentsFinalMarks(courseId, branchId, semesterId, section);
            return objGen.ShowStudentsToInternalMarksEntry(courseId, branchId, semesterId, section,
                examId,0, allownew, allowedit, allowdelete);
        }
        else
            return "SE";
    }
    /// <summary>
    /// Uses the same -2 routing and "SE" result as ShowInternalMarks. The three arrays are passed
    /// to General unchanged, and the final-marks save takes no exam id.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.Read)]
    public string SaveMarks(string tableName, int examId, int[] arrSubjectId, string[] arrRollNo, string[] arrMarks)
    {
        if (Session["LevelId"] != null)
        {
            General objGen = new General();
            if (examId == -2)
                return objGen.SaveFinalMarks(tableName, arrSubjectId, arrRollNo, arrMarks);
            return objGen.SaveSemesterInternalMarks(tableName, examId, arrSubjectId, arrRollNo, arrMarks);
        }
        return "SE";
    }
    /// <summary>
    /// Has no session check. It returns whatever HTML General.ShowInternalExams builds for the
    /// course and semester.
    /// </summary>
    [AjaxMethod]
    public string getExamNames(int courseId, int semesterId)
    {
        General objGen = new General();
        return objGen.ShowInternalExams(courseId, semesterId);
    }
    /// <summary>
    /// Reads the spreadsheet stored under TempPhotos as IM_ plus the session id and the given
    /// extension. It converts the sheet into RollNo, ExamId, SubjectId and Marks rows and passes
    /// them to CAPAdminDAL.ImportMarks. The finally block deletes the file whether the import
    /// succeeds, fails or returns early, so each stored file is read at most once.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.Read)]
    public string ImportMarks(int CourseId, int BranchId, int SemesterId, int Section, int ExamId, string FileExtension,string SheetName)
    {
        if (Session["LevelId"] == null)
            return "SE";
        string message = "";
        // Only the extension is taken from FileExtension, so 'marks.xls' gives IM_<session id>.xls
        // inside TempPhotos.
        string filePath = Server.MapPath("..//TempPhotos//IM_" + Session.SessionID + System.IO.Path.GetExtension(FileExtension));
        if (System.IO.File.Exists(filePath))
        {
            // HDR=YES makes the first sheet row the column names. IMEX=1 with
            // ImportMixedTypes=Text reads mixed columns as text, so entries like A can sit next to
            // numbers.
            System.Data.OleDb.OleDbConnection oledb = new System.Data.OleDb.OleDbConnection(
            "Provider=Microsoft.Jet.OLEDB.4.0;data source=" + filePath + ";Extended Properties=\"Excel 8.0;IMEX=1;HDR=YES;TypeGuessRows=0;ImportMixedTypes=Text\"");
            try
            {
                oledb.Open();
                // Closing brackets are removed so the sheet name cannot end the bracketed [name$]
                // reference early. A null name becomes empty.
                string safeSheetName = SheetName == null ? "" : SheetName.Replace("]", "");
                System.Data.OleDb.OleDbDataAdapter myCommand = new System.Data.OleDb.OleDbDataAdapter("select * from [" + safeSheetName + "$]", oledb);
                DataSet ds = new DataSet();
                myCommand.Fill(ds, SheetName);
                DataTable dtExcel = new DataTable(SheetName);
                dtExcel = ds.Tables[0];
                DataTable dtMarks = new DataTable();
                int totalCount = dtExcel.Columns.Count;
                dtMarks.Columns.Add("RollNo", Type.GetType("System.String"));
                dtMarks.Columns.Add("ExamId", Type.GetType("System.Int32"));
                dtMarks.Columns.Add("SubjectId", Type.GetType("System.Int32"));
                dtMarks.Columns.Add("Marks", typeof(double));
                objDal = new CAPAdminDAL();
                DataTable dtSubjects = objDal.GetSubjects(CourseId, BranchId, SemesterId);
                if (dtSubjects != null && dtSubjects.Rows.Count > 0)
                {
                    DataRow dr;
                    // Indexed by spreadsheet column. Columns 0 and 1 are skipped, so subject
                    // columns start at index 2.
                    int[] subjectIds = new int[totalCount];
                    for (int j = 2; j < totalCount; j++)
                    {
                        // Header text is upper-cased and matched against ShortForm. One unknown
                        // header ends the import with a message naming it before any row is read,
                        // and the finally block still deletes the file.
                        string subjectName = dtExcel.Columns[j].ColumnName.ToUpper();
                        if (subjectName != string.Empty)
                        {
                            DataRow[] rows = dtSubjects.Select("ShortForm='" + (subjectName) + "'");
                            if (rows.Length > 0)
                                subjectIds[j] = Convert.ToInt16(rows[0]["SubjectId"]);
                            else
                                return "Please check subject short name " + subjectName + " with database";
                        }
                    }
                    for (int i = 0; i < dtExcel.Rows.Count; i++)// each row (each student)
                    {
                        DataRow drExcel = dtExcel.Rows[i];

                        // ToString of a DBNull cell gives an empty string, so rows with a blank or
                        // missing roll number are skipped.
                        if (drExcel["RollNo"].ToString() != null && drExcel["RollNo"].ToString().Trim() != "")
                        {
                            for (int j = 2; j < totalCount; j++)
                            {
                                // A null cell or the text NH adds no row for that subject. A, a or
                                // 250 becomes -1, a cell of only spaces becomes 0, and other text
                                // is stored trimmed, so ' 17 ' becomes 17. Text that is not a
                                // number makes the Marks assignment throw, and the exception
                                // message is returned.
                                if (drExcel[j] != DBNull.Value && drExcel[j].ToString() != "NH")
                                {
                                    string marks = drExcel[j].ToString().Trim();
                                    if (marks != "")
                                    {
                                        if (marks == "A" || marks == "a" || marks == "250")
                                            marks = "-1";
                                    }
                                    else
                                        marks = "0";
                                    dr = dtMarks.NewRow();
                                    dr["RollNo"] = drExcel["RollNo"].ToString().Trim();
                                    dr["ExamId"] = ExamId;
                                    dr["SubjectId"] = subjectIds[j];
                                    dr["Marks"] = marks;
                                    dtMarks.Rows.Add(dr);
                                }
                            }
                        }
                    }
                    objDal = new CAPAdminDAL();
                    // All rows go to the data layer in one call, and its returned text becomes the
                    // result.
                    message = objDal.ImportMarks(CourseId, BranchId, SemesterId, Section, ExamId, dtMarks);
                }
                else
                    message = "Error when getting subjects/no subjects";
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }
            finally
            {
                // The connection is closed before the delete, so the provider is no longer using
                // the file when it is removed.
                if (oledb.State == ConnectionState.Open)
                    oledb.Close();
                System.IO.File.Delete(filePath);
            }
        }
        else
            message = "File doesn't exist";
        return message;
    }
    /// <summary>
    /// Builds one SQL batch: delete the exam's marks for the given subjects from the named table,
    /// then insert a history row with the user id. The In list starts with 0 so an empty array
    /// still gives valid SQL; subjects [4,7] give SubjectId In(0,4,7).
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.Read)]
    public string DeleteInternalMarks(int examId, string tableName, int[] arrSubjectId)
    {
        if (Session["UserId"] != null)
        {
            // Only names that start with tblInternalMarks followed by letters, digits or
            // underscores pass. A null name skips the check.
            if (tableName != null && !Regex.IsMatch(tableName, @"^tblInternalMarks[A-Za-z0-9_]*$"))
                return "Invalid table name";
            string deleteQuery;
            deleteQuery = "Delete From " + tableName + " Where ExamId=" + examId + " And SubjectId In(0";
            for (int i = 0; i < arrSubjectId.Length; i++)
                deleteQuery += "," + arrSubjectId[i];
            deleteQuery += ") insert into tblecaphistory values('I','D'," + Convert.ToInt16(Session["UserId"]) + ",dbo.ufngetindiantime())";
            // The table is passed with its columns but no rows; the work is carried by
            // deleteQuery.
            DataTable dtMarks = new DataTable();
            dtMarks.Columns.Add("RollNo", typeof(string));
            dtMarks.Columns.Add("ExamId", typeof(short));
            dtMarks.Columns.Add("SubjectId", typeof(short));
            dtMarks.Columns.Add("Marks", typeof(double));
            objDal = new CAPAdminDAL();
            return objDal.SaveInternalMarks(tableName, dtMarks, deleteQuery);
        }
        else
            return "SE";
    }
   
}
