/*
 * Handles entering, importing and saving external exam marks and grades for a course, branch,
 * semester and batch. The Show methods build HTML grids from the tables returned by
 * CAPAdminDAL.GetExamRegisteredStudents. The page script posts typed values to the Save methods,
 * and the Import methods read an uploaded Excel sheet through the Jet OLE DB provider. Both save
 * and import paths decide pass or fail and credits against pass marks, then hand tables to
 * CAPAdminDAL or CAPOldData; regular exams are followed by SaveAnalysis or SaveAnalysis_Grade for
 * per-section statistics. Every method returns a string, and callers here go on only when it is
 * empty.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text;

using System.Data.OleDb;
using NsCAPDAL;
using Ajax;
using System.Web.SessionState;

public partial class Examinations_externalmarks_entry : System.Web.UI.Page
{
    /// <summary>
    /// Shared data-layer handle. Every Ajax method assigns a new instance before using it, so
    /// nothing is carried between calls. SaveAnalysis and SaveAnalysis_Grade reassign it partway
    /// through their callers; this does no harm, because those callers use it only before making
    /// those calls.
    /// </summary>
    CAPAdminDAL objAdmin;
    /// <summary>
    /// Runs on every request, but only the first load fills the year list. On postbacks ddlYear
    /// keeps the items it already has instead of being rebuilt with duplicates.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Kept outside the IsPostBack check so the page carries the Ajax registration for this
        // type on every request. The client script that calls the [Ajax.AjaxMethod] members
        // depends on it.
        Ajax.Utility.RegisterTypeForAjax(typeof(Examinations_externalmarks_entry));
        if (!IsPostBack)
        {
            // The master page is expected to expose a server-side body element with id MasterBody.
            // If it is missing, the onload hook is simply not added.
            HtmlGenericControl MasterBody = (HtmlGenericControl)Master.FindControl("MasterBody");
            if (MasterBody != null)
            {
                // Attaches the client function _onBodyLoad, which the page script must define, to
                // the body's onload event.
                MasterBody.Attributes.Add("onload", "_onBodyLoad()");
            }
            // The current year comes from General.ConvertUTCTimeToIndianTime, so the first real
            // entry in the list follows that clock rather than the server's local time.
            int year = General .ConvertUTCTimeToIndianTime().Year;
            // The placeholder gets value "0", which no real year can have.
            ddlYear.Items.Add(new ListItem("-Year-", "0"));
            objAdmin = new CAPAdminDAL();
            DataTable dt = objAdmin.GetBatches(0);
            // Keeps only batches strictly before the current year, newest first, because the
            // current year is added on its own just below. With current year Y and batches Y, Y-1,
            // Y-3 and Y+1, the list becomes -Year-, Y, Y-1, Y-3.
            DataRow[] drs = dt.Select("batch<" + year, "batch desc");
            ddlYear.Items.Add(new ListItem(year.ToString(), year.ToString()));
            foreach (DataRow dr in drs)
            {
                ddlYear.Items.Add(new ListItem(dr["batch"].ToString(), dr["batch"].ToString()));
            }
        }
    
    }

     /// <summary>
     /// Builds the grid for entering marks under the batch max-marks scheme. With exactly four
     /// tables it renders a new-entry grid whose header cells are subject dropdowns. With more
     /// tables it renders an update grid whose columns come from the stored supply columns and
     /// whose boxes are prefilled. The outer div title carries the marks table name and the table
     /// title carries the "N" or "U" mode flag.
     /// </summary>
     [Ajax.AjaxMethod]
    public string ShowStudentsToMarksEntry_Old(int CourseId, int BranchId, int SemesterId, int Section, int MarksSemester, bool AllowNew, int batch)
    {
        objAdmin = new CAPAdminDAL();
        StringBuilder markup = new StringBuilder();
        // A max-marks row for the course and batch is required. Without one, the method returns
        // only a prompt linking to the batch regulation page, and no grid.
        DataTable dtMaxMarksbybatch = objAdmin.GetMaxMarksByBatch(CourseId, batch);
        if (dtMaxMarksbybatch != null && dtMaxMarksbybatch.Rows.Count > 0)
        {
            string tableName = "";
            // tableName comes back from the data layer and is put into the div title, so it
            // travels with the rendered grid.
            DataSet dsStudents = objAdmin.GetExamRegisteredStudents(CourseId, BranchId, SemesterId, 0, MarksSemester, out tableName, batch);
            // The table count selects the layout: four tables means no stored supply columns, and
            // more than four means tables 4 and 5 hold them. Fewer than four gives the
            // database-error message.
            int dsCount = dsStudents.Tables.Count;
            if (dsStudents != null && dsCount >= 4)
            {
                DataTable dtStudents = dsStudents.Tables[0];
                DataTable dtAllSubjects = dsStudents.Tables[1];
                DataTable dtRegSubjects = dsStudents.Tables[2];
                DataTable dtInternalMarks = dsStudents.Tables[3];

                // Empty placeholders keep both variables non-null in the four-table layout, where
                // they are never read.
                DataTable dtSupplyInternalMarks = new DataTable();
                DataTable dtSupplyExternalMarks = new DataTable();
                if (dsCount > 4)
                {
                    dtSupplyInternalMarks = dsStudents.Tables[4];
                    dtSupplyExternalMarks = dsStudents.Tables[5];
                }
                markup.Append("<div style='overflow:auto' id='divStudents' title='" + tableName + "'>");
                markup.Append("<div class='profileSubHead'>Enter 'A' for absentees</div>");
                // The "N"/"U" flag in the table title tells the page script whether this is a
                // fresh entry, with subjects picked from dropdowns, or an update of stored
                // columns.
                markup.Append("<table class='popupTable' cellspacing='1' id='tblStudents' cellpadding='2' title='" + ((dsCount == 4) ? "N" : "U") + "'>");
                markup.Append("<tr class='gvHeaderStyle' align='left'><td>Sl.No</td><td>Roll.No</td><td>Student Name</td>");
                // Stays empty for the new-entry layout. In the update layout it records the stored
                // column names in header order, so each row's cells can be filled from the
                // matching columns.
                string[] arrSupplyHeaders = { };
                if (dsCount == 4)
                {
                    // Both maxima are read from the first row of table 3, so in the new-entry
                    // layout that table needs at least one row or the indexer throws.
                    int TheoryMax = Convert.ToInt16(dtInternalMarks.Rows[0]["TMarks"]);
                    int LabMax = Convert.ToInt16(dtInternalMarks.Rows[0]["LMarks"]);
                    // The dropdown markup is built once and repeated in every subject header cell,
                    // so each column lets the user choose any registered subject.
                    string selectMarkup = FillSubjects(dtRegSubjects, TheoryMax, LabMax);
                    foreach (DataRow dr in dtRegSubjects.Rows)
                    {
                        // The hidden span carries data for the page script: SubjectId in its
                        // title, the faculty name in its name attribute, and the credits as its
                        // text.
                        markup.Append("<td>" + selectMarkup + "<span style='display:none' title='" +
                                       dr["SubjectId"].ToString() + "' name='" + dr["Faculty"].ToString() + "'>" + dr["Credits"].ToString() + "</span></td>");
                    }
                }
                else
                {
                    // Stored supply columns after the first two (StudentId and ExamType, which the
                    // row filters below use) are subject columns named ShortForm_SubjectId_Type.
                    arrSupplyHeaders = new string[dtSupplyInternalMarks.Columns.Count - 2];
                    for (int colCount = 2; colCount < dtSupplyInternalMarks.Columns.Count; colCount++)
                    {
                        string colName = dtSupplyInternalMarks.Columns[colCount].ColumnName;
                        // For a column named "DS_12_T" the parts are "DS", "12" and "T". The
                        // subject id 12 is looked up in the registered subjects and "DS" becomes
                        // the header text. A name without an underscore gives subject id 0, which
                        // matches no registered subject.
                        string[] arrEachSubject = colName.Split('_');
                        int subjectId = 0;
                        if (arrEachSubject.Length > 1)
                        {
                            subjectId = Convert.ToInt16(arrEachSubject[1]);
                        }
                        DataRow[] drowRegSubject = dtRegSubjects.Select("SubjectId=" + subjectId);
                        // These defaults apply when the subject is no longer registered. Credits
                        // come from the type suffix (4 for "T", 2 for "L") and stay 4 for any
                        // other suffix or none; the faculty shows as "-".
                        string credits = "4";
                        string facultyName = "-";
                        if (drowRegSubject.Length > 0)
                        {
                            credits = drowRegSubject[0]["Credits"].ToString();
                            facultyName = drowRegSubject[0]["Faculty"].ToString();
                        }
                        else
                        {
                            if (arrEachSubject.Length > 2) {
                                if (arrEachSubject[2] == "T")
                                    credits = "4";
                                else if (arrEachSubject[2] == "L")
                                    credits = "2";
                            }
                        }
                        // The header cell title keeps the full stored column name. The hidden span
                        // carries subject id, faculty and credits, as in the new-entry header.
                        markup.Append("<td title='" + colName + "' style='width:75px'>" + arrEachSubject[0] +
                            "<span style='display:none'  title='" + subjectId + "' name='" + facultyName + "'>" + credits + "</span></td>");
                        // The index is shifted by two because the loop starts at the first subject
                        // column.
                        arrSupplyHeaders[colCount - 2] = colName;
                    }
                }
                markup.Append("</tr>");
                // Serial number shown in the first cell; it counts every student row in both
                // layouts.
                int sno = 1;
                if (dsCount == 4)
                {
                    foreach (DataRow dr in dtStudents.Rows)
                    {
                        // The roll-number cell's title holds StudentId and its box is read-only.
                        // Each subject cell that follows holds two boxes, internal marks first and
                        // external marks second.
                        markup.Append("<tr align='left'><td>" + sno + "</td>");
                        markup.Append("<td title='" + dr["StudentId"].ToString() + "'><input type='text' readonly='readonly' style='width:75px'  value='" +
                           dr["RollNo"] + "'/></td>");
                        markup.Append("<td>" + dr["StudentName"].ToString() + "</td>");
                        foreach (DataRow drSub in dtRegSubjects.Rows)
                        {
                            markup.Append("<td nowrap='nowrap' align='center'>");
                            // Boxes are left empty in the new-entry layout because no marks exist
                            // yet for subjects still to be chosen.
                            markup.Append("<input type='text' style='width:20px;'/>&nbsp;");
                            markup.Append("<input type='text' style='width:20px'>");
                            markup.Append("</td>");
                        }
                        markup.Append("</tr>");
                        sno++;
                    }
                }
                else
                {
                    foreach (DataRow dr in dtStudents.Rows)
                    {
                        // Student ids are numeric, so they go into the Select filters below
                        // without quotes.
                        int studentId = Convert.ToInt32(dr["StudentId"]);
                        markup.Append("<tr align='left'><td>" + sno + "</td>");
                        markup.Append("<td title='" + studentId + "'><input type='text' readonly='readonly' style='width:75px' title='" + studentId +
                           "' value='" + dr["RollNo"] + "'/></td>");
                        markup.Append("<td>" + dr["StudentName"].ToString() + "</td>");
                        // A student's stored marks are split by ExamType: the 'I' row holds
                        // internal marks and the 'E' row external marks, each with one column per
                        // subject. Table 5 has one row per student whose subject columns hold
                        // credits.
                        DataRow[] drowIMarks = dtSupplyInternalMarks.Select("StudentId=" + studentId + " And ExamType='I'");
                        DataRow[] drowEMarks = dtSupplyInternalMarks.Select("StudentId=" + studentId + " And ExamType='E'");
                        DataRow[] drowCredits = dtSupplyExternalMarks.Select("StudentId=" + studentId);
                        // Cells follow arrSupplyHeaders, so each student's values line up with the
                        // header columns. A missing row or a null cell leaves that box empty.
                        for (int i = 0; i < arrSupplyHeaders.Length; i++)
                        {
                            string imarks = ""; string emarks = ""; string credits = "";
                            if (drowIMarks.Length > 0 && drowIMarks[0][arrSupplyHeaders[i]] != DBNull.Value)
                            {
                                imarks = drowIMarks[0][arrSupplyHeaders[i]].ToString();
                            }
                            if (drowEMarks.Length > 0 && drowEMarks[0][arrSupplyHeaders[i]] != DBNull.Value)
                            {
                                emarks = drowEMarks[0][arrSupplyHeaders[i]].ToString();
                            }
                            if (drowCredits.Length > 0 && drowCredits[0][arrSupplyHeaders[i]] != DBNull.Value)
                            {
                                credits = drowCredits[0][arrSupplyHeaders[i]].ToString();
                            }
                            markup.Append("<td nowrap='nowrap' align='center'>");
                            // The stored credits ride in the external box's title. For non-regular
                            // entries, SaveExternalMarks takes per-student credit strings
                            // alongside the marks.
                            markup.Append("<input type='text' style='width:20px;text-align:center;' value='" + imarks + "'/>&nbsp;");
                            markup.Append("<input type='text' style='width:20px;text-align:center' value='" + emarks + "' title='" +
                                        credits + "'/>");
                            markup.Append("</td>");
                        }
                        markup.Append("</tr>");
                        sno++;
                    }
                }
                // Save and Cancel call the client functions _saveMarks and _onCancelClick, which
                // the page script must define.
                markup.Append("</table></div><br>");
                markup.Append("<input type='button' value='Save' onclick='_saveMarks()' class='buttonStyle'/>&nbsp;");
                markup.Append("<input type='button' value='Cancel' onclick='_onCancelClick()' class='buttonStyle'/>");
            }
            else
            {
                // Returned when the student query yields fewer than four tables.
                markup.Append("<span class='style='24'>Sorry, database error...</span>");
            }
        }
        else
        {
            // Returned when no max-marks row exists for the course and batch.
            markup.Append("<div class='style24'>Set batch max marks..click <a href='..\\Admin\\batchregulation.aspx' class='spanLink'>&nbsp;here&nbsp;</a>" +
                "to set</div>");
        }
        return markup.ToString();
    }

     /// <summary>
     /// Builds a select listing every registered subject by short form, with option values like
     /// "DS_12_T" in the form ShortForm_SubjectId_SubjectType. SaveExternalMarks splits this same
     /// underscore format to read the subject type from its last part, so the two must change
     /// together. "-Select-" has value 0, and choosing an option fires the client function
     /// _setSubject.
     /// </summary>
     private string FillSubjects(DataTable TblSubjects, Int32 TheoryMax, Int32 LabMax)
    {
        StringBuilder markup = new StringBuilder();
        markup.Append("<select onchange='_setSubject(this)'><option value='0' >-Select-</option>");
        string idType;
        foreach (DataRow dr in TblSubjects.Rows)
        {
            idType = dr["ShortForm"].ToString() + "_" + dr["SubjectId"] + "_" + dr["SubjectType"];
            markup.Append("<option value='" + idType + "'>" + dr["ShortForm"].ToString() + "</option>");
        }
        markup.Append("</select>");
        return markup.ToString();
    }

    /// <summary>
    /// Saves marks posted from the batch-scheme grid using parallel arrays. arrStudentId[i] pairs
    /// with arrInternalMarks[i], arrExternalMarks[i] and arrStudentsCredits[i], each
    /// pipe-separated; their j-th entry belongs to arrColNames[j], arrCredits[j] and
    /// arrSubjectId[j]. It builds an 'E' and an 'I' marks row and one credits row per student, plus
    /// a list of failed subjects. All of this goes to CAPOldData.InsertExternalMarks, and a
    /// successful save of entry type "R" runs SaveAnalysis.
    /// </summary>
    [Ajax.AjaxMethod]
    public string SaveExternalMarks(string tableName, int[] arrStudentId, string[] arrInternalMarks,
                    string[] arrExternalMarks, string[] arrCredits,
                    string[] arrColNames, string regulation,
                    int[] arrSubjectId, int marksSemester,
                    string[] arrFaculty, string entryType,
                    string[] arrStudentsCredits, int courseId,
                    int currentSemester,int batch,int branchId)
    {
        objAdmin = new CAPAdminDAL();
        string output = string.Empty;
        //get batch exh marks
        DataTable dtBatchMaxExamHeads = objAdmin.GetMaxMarksByBatch (courseId, batch);
        // Only the first max-marks row is used. With no rows the method returns the prompt to set
        // batch max marks and saves nothing.
        if (dtBatchMaxExamHeads .Rows .Count >0 )
        {
            DataRow drMaxMarks = dtBatchMaxExamHeads.Rows[0];
            int ExternalTheoryPass = 0, TheoryPass = 0, ExternalLabPass = 0, LabPass = 0,
                ExternalProjectPass = 0, ProjectPass = 0, MiniProjectPass = 0, ExternalMiniProject = 0,
                ExternalViva = 0, VivaPass = 0, ExternalSeminar = 0, SeminarPass = 0;
            // Each subject type has two thresholds: a minimum external mark and a minimum total of
            // internal plus external. Theory uses ExtTheoryPass and TotalTheoryPass; lab, project,
            // mini project, viva and seminar each have their own pair.
            ExternalTheoryPass = Convert.ToInt16(drMaxMarks["ExtTheoryPass"]);
            TheoryPass = Convert.ToInt16(drMaxMarks["TotalTheoryPass"]);
            ExternalLabPass = Convert.ToInt16(drMaxMarks["ExtLabPass"]);
            LabPass = Convert.ToInt16(drMaxMarks["TotalLabPass"]);
            ExternalProjectPass = Convert.ToInt16(drMaxMarks["ExtProjPass"]);
            ProjectPass = Convert.ToInt16(drMaxMarks["TotalProjPass"]);
            ExternalMiniProject = Convert.ToInt16(drMaxMarks["ExtMiniProj"]);
            MiniProjectPass = Convert.ToInt16(drMaxMarks["TotalMiniProjPass"]);
            ExternalViva = Convert.ToInt16(drMaxMarks["ExtViva"]);
            VivaPass = Convert.ToInt16(drMaxMarks["TotalVivaPass"]);
            ExternalSeminar = Convert.ToInt16(drMaxMarks["ExtSeminar"]);
            SeminarPass = Convert.ToInt16(drMaxMarks["TotalSeminarPass"]);
            DataTable dtInternalMarks = new DataTable();
            DataTable dtExternalMarks = new DataTable();
            DataTable dtCredits = new DataTable();
            // dtInternalMarks holds marks (an 'E' and an 'I' row per student) and dtExternalMarks
            // one credits row per student. dtCredits lists each failed student-subject pair. The
            // first two tables get one column per name in arrColNames.
            dtInternalMarks.Columns.Add("StudentId",Type .GetType ("System.Int32"));
            dtInternalMarks.Columns.Add("ExamType",Type .GetType ("System.Char"));
            dtExternalMarks.Columns.Add("StudentId",Type .GetType ("System.Int32"));
            dtExternalMarks.Columns.Add("ExamType");
            dtCredits.Columns.Add("StudentId",Type .GetType ("System.Int32"));
            dtCredits.Columns.Add("SubjectId",Type .GetType ("System.Int32"));
            dtCredits.Columns.Add("Semester",Type .GetType ("System.Byte"));
            dtCredits.Columns.Add("Regulation",Type .GetType ("System.String"));
            dtCredits.Columns.Add("SubjectName", typeof(string));
            StringBuilder sbColNames = new StringBuilder();
            for (int i = 0; i < arrColNames.Length; i++)
            {
                // Marks use Int16 so -1 for an absentee fits; credits use Byte, which holds the
                // zero or positive counts produced here.
                dtInternalMarks.Columns.Add(arrColNames[i],Type .GetType ("System.Int16"));
                dtExternalMarks.Columns.Add(arrColNames[i],Type .GetType ("System.Byte"));
                // sbColNames becomes a pipe-terminated list such as "DS_12_T|OS_15_L|", passed to
                // InsertExternalMarks as the column list.
                sbColNames.Append(arrColNames[i] + "|");
            }
            int[] arrSubjectCount = new int[arrColNames.Length];
            StringBuilder sbCompleteStudentIds = new StringBuilder();
           
            // Each per-student array needs at least arrStudentId.Length entries, and each split
            // list needs one entry per column. A shorter array throws IndexOutOfRangeException and
            // nothing is saved.
            for (int i = 0; i < arrStudentId.Length; i++)
            {
                // For three subjects, "18|A|-" means 18 marks, absent, and not entered.
                string[] arrInternalsMarks = arrInternalMarks[i].Split('|');
                string[] arrExternalsMarks = arrExternalMarks[i].Split('|');
                string[] arrStudentCredits = arrStudentsCredits[i].Split('|');
                // Ids are joined as "101,102," with a trailing comma and passed to
                // InsertExternalMarks.
                sbCompleteStudentIds.Append(arrStudentId[i] + ",");
                DataRow drwInternalMarks = dtInternalMarks.NewRow();
                DataRow drwInternalsIMarks = dtInternalMarks.NewRow();
                DataRow drwExternalMarks = dtExternalMarks.NewRow();
                drwInternalMarks["StudentId"] = arrStudentId[i];
                // Despite its variable name, this row has ExamType 'E' and collects external
                // marks. drwInternalsIMarks is the 'I' row for internal marks, and
                // drwExternalMarks is the student's credits row.
                drwInternalMarks["ExamType"] = "E";
                drwInternalsIMarks["StudentId"] = arrStudentId[i];
                drwInternalsIMarks["ExamType"] = "I";
                drwExternalMarks["StudentId"] = arrStudentId[i];
                for (int j = 0; j < arrColNames.Length; j++)
                {
                    string col = arrColNames[j];
                    string[] arrcols = col.Split('_');
                    // The subject type is the last underscore-separated part of the column name,
                    // so "DS_12_T" gives 'T'. A name without an underscore is treated as theory.
                    // Convert.ToChar throws unless that last part is exactly one character.
                    Char subType = 'T';
                    if (arrcols.Length > 1)
                    {
                        subType = Convert.ToChar(arrcols[arrcols.Length - 1]);
                    }
                    int IntMarks = 0, extMarks = 0;
                    // Encoding: "-" becomes -2 (not entered) and "A" becomes -1 (absent). Anything
                    // else must parse as a 16-bit integer, or Convert.ToInt16 throws and the whole
                    // call fails before saving.
                    if (arrInternalsMarks[j] != "-")
                    {
                        if (arrInternalsMarks[j] == "A")
                        {
                            IntMarks = -1;
                        }
                        else
                        {
                            IntMarks = Convert.ToInt16(arrInternalsMarks[j]);
                        }
                    }
                    else
                    {
                        IntMarks = -2;
                    }
                    if (arrExternalsMarks[j] != "-")
                    {
                        if (arrExternalsMarks[j] == "A")
                        {
                            extMarks = -1;
                        }
                        else
                        {
                            extMarks = Convert.ToInt16(arrExternalsMarks[j]);
                        }
                    }
                    else
                    {
                        extMarks = -2;
                    }
                    // Negative codes count as zero in the total. Internal 18 with an absent
                    // external (-1) gives 18; internal not entered (-2) with external 30 gives 30.
                    int actMarks = (IntMarks < 0 ? 0 : IntMarks) + (extMarks<0?0:extMarks);
                    int credits = 0;
                    // For non-regular entry types, posted credits are taken as they are, and a
                    // non-zero value skips the checks below. Only when credits are zero, which is
                    // always the case for entry type "R", are they computed from the thresholds.
                    if (entryType != "R")
                    {
                        credits = int.Parse(arrStudentCredits[j]);
                    }
                    // Worked case for theory with ExtTheoryPass 24 and TotalTheoryPass 40.
                    // Internal 18 plus external 26 totals 44 and passes, taking arrCredits[j] or 4
                    // if that is zero. Internal 25 plus external 22 totals 47 but misses the
                    // external minimum, so credits stay 0. Types other than T, L, P, M, S and V
                    // always keep 0.
                    if (credits == 0)
                    {
                        if (subType == 'T')
                        {
                            if (extMarks >= ExternalTheoryPass && actMarks >= TheoryPass)
                            {
                                credits = Convert.ToInt16(arrCredits[j]);
                                // Fallback credits when the posted subject credits are zero: 4 for
                                // theory, 10 for project, and 2 for lab, mini project, seminar and
                                // viva.
                                if (credits == 0)
                                    credits = 4;
                            }
                        }
                        else if (subType == 'L')
                        {
                            if (extMarks >= ExternalLabPass && actMarks >= LabPass)
                            {
                                credits = Convert.ToInt16(arrCredits[j]);
                                if (credits == 0)
                                    credits = 2;
                            }
                        }
                        else if (subType == 'P')
                        {
                            if (extMarks >= ExternalProjectPass && actMarks >= ProjectPass)
                            {
                                credits = Convert.ToInt16(arrCredits[j]);
                                if (credits == 0)
                                    credits = 10;
                            }
                        }
                        else if (subType == 'M')
                        {
                            if (extMarks >= ExternalMiniProject && actMarks >= MiniProjectPass)
                            {
                                credits = Convert.ToInt16(arrCredits[j]);
                                if (credits == 0)
                                    credits = 2;
                            }
                        }
                        else if (subType == 'S')
                        {
                            if (extMarks >= ExternalSeminar && actMarks >= SeminarPass)
                            {
                                credits = Convert.ToInt16(arrCredits[j]);
                                if (credits == 0)
                                    credits = 2;
                            }
                        }
                        else if (subType == 'V')
                        {
                            if (extMarks >= ExternalViva && actMarks >= VivaPass)
                            {
                                credits = Convert.ToInt16(arrCredits[j]);
                                if (credits == 0)
                                    credits = 2;
                            }
                        }
                    }
                    // A not-entered external mark (-2) leaves the cell null instead of storing the
                    // code. Every other value, including -1 for absent, is written.
                    if (extMarks != -2)
                    {
                        drwInternalMarks[arrColNames[j]] = extMarks;
                        arrSubjectCount[j] = arrSubjectCount[j] + 1;
                    }
                    // Same rule for internal marks: -2 leaves the 'I' cell null.
                    if (IntMarks != -2)
                    {
                        drwInternalsIMarks[arrColNames[j]] = IntMarks;
                    }
                    // Credits are written for every subject, so a failed or uncomputed subject
                    // stores 0 rather than null.
                    drwExternalMarks[arrColNames[j]] = credits;                  
                    if (credits == 0)
                    {
                        // Because && binds tighter than ||, this means "an external mark was
                        // entered, or the student was absent in a regular entry". A zero-credit
                        // subject with no external mark, or an absence in a non-regular entry, is
                        // not listed as failed.
                        if (extMarks >= 0 || extMarks == -1 &&  entryType=="R")
                        {
                            DataRow dr2 = dtCredits.NewRow();
                            dr2["StudentId"] = arrStudentId[i];
                            dr2["SubjectId"] = arrSubjectId[j];
                            dr2["Semester"] = marksSemester;
                            dr2["Regulation"] = regulation;
                            // SubjectName is the short form, the part of the column name before
                            // the first underscore.
                            dr2["SubjectName"] = arrColNames[j].Split ('_')[0];
                            dtCredits.Rows.Add(dr2);
                        }
                    }
                }
                // Rows are added only after all subjects are processed, so an exception on any
                // subject propagates before this student has any row in the tables.
                dtInternalMarks.Rows.Add(drwInternalMarks);
                dtInternalMarks.Rows.Add(drwInternalsIMarks);
                dtExternalMarks.Rows.Add(drwExternalMarks);
            }
            CAPOldData objData = new CAPOldData();
            // The fourth argument is always 0. char.Parse throws FormatException unless entryType
            // is exactly one character.
            output = objData.InsertExternalMarks(tableName, dtInternalMarks, dtExternalMarks, 0, sbCompleteStudentIds.ToString(),
                                           dtCredits, marksSemester, sbColNames.ToString(),char.Parse(entryType), batch);
            // The analysis runs only after a clean save of a regular ("R") entry; its message, if
            // any, becomes the result.
            if (output == string.Empty && entryType == "R")
            {
                output = SaveAnalysis(courseId,branchId,currentSemester,marksSemester,batch);
            }
        }
        else
        {
            output = "Please set batch max marks !";
        }
        return output;
        
    }

    /// <summary>
    /// Imports a marks sheet with one row per student. After the max-marks check, it opens the
    /// uploaded Excel file through Jet OLE DB and maps each three-column subject block in the
    /// header to a registered subject. Each row whose RollNo is registered yields 'E' and 'I' mark
    /// rows, a credits row and failed-subject rows. One InsertExternalMarks call saves everything;
    /// an exception is reported with the roll number being processed, and the uploaded file is then
    /// deleted.
    /// </summary>
    [Ajax.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string ImportExternalMarks(int courseId, int branchId, int semesterId,int marksSemester, string fileExtension, string sheetName,
        string regulation,string entryType,int batch)
    {
        // Removing "]" keeps the sheet name from closing the bracketed identifier in the query
        // below.
        sheetName = (sheetName ?? string.Empty).Replace("]", string.Empty);
        string output = "";
        objAdmin = new CAPAdminDAL();
        string tableName = "";
        // Only theory, lab and project thresholds are loaded, so other subject types never pass
        // automatically on this path.
        int extTheoryPass = 0, totTheoryPass = 0, extLabPass = 0, totLabPass = 0, extProjPass = 0, totProjPass=0;
        DataTable dtMaxMarksbybatch = objAdmin.GetMaxMarksByBatch(courseId, batch);
        DataRow drmaxMarksbyBatch;
        if (dtMaxMarksbybatch .Rows .Count >0 )
        {
            drmaxMarksbyBatch = dtMaxMarksbybatch.Rows[0];
                extTheoryPass = Convert.ToInt16(drmaxMarksbyBatch["ExtTheoryPass"]);
                totTheoryPass = Convert.ToInt16(drmaxMarksbyBatch["TotalTheoryPass"]);
                extLabPass = Convert.ToInt16(drmaxMarksbyBatch["ExtLabPass"]);
                totLabPass = Convert.ToInt16(drmaxMarksbyBatch["TotalLabPass"]);
                extProjPass = Convert.ToInt16(drmaxMarksbyBatch["ExtProjPass"]);
                totProjPass = Convert.ToInt16(drmaxMarksbyBatch["TotalProjPass"]);
        }
        else
        {
            // Without a max-marks row, nothing is read or saved.
            return "Please set max marks in administration module...";
        }
        // Tables 0 and 2 supply the registered students and subjects used to resolve roll numbers
        // and subject codes.
        DataSet dsStudentsacctoCourse = objAdmin.GetExamRegisteredStudents(courseId, branchId, semesterId, 0, marksSemester, out tableName,batch);
        DataTable dtStudents = new DataTable();
        DataTable dtRegSubjects = new DataTable ();
        if (dsStudentsacctoCourse != null && dsStudentsacctoCourse.Tables.Count > 0)
        {
            dtStudents = dsStudentsacctoCourse.Tables[0];
            dtRegSubjects = dsStudentsacctoCourse.Tables[2];
            dtMaxMarksbybatch = dsStudentsacctoCourse.Tables[3];
            if (dtMaxMarksbybatch.Rows.Count > 0)
            {
                drmaxMarksbyBatch = dtMaxMarksbybatch.Rows[0];
                Convert.ToInt16(drmaxMarksbyBatch["TMarks"]);
                Convert.ToInt16(drmaxMarksbyBatch["LMarks"]);
            }
        }
        // The uploaded file is expected at the per-session path built by GetImportFilePath. An
        // extension that would leave the temp folder makes it throw before anything is opened.
        string physicalPath = GetImportFilePath(fileExtension);
        // HDR=YES takes the first sheet row as column names. IMEX=1 with ImportMixedTypes=Text
        // returns mixed columns as text, which is why marks are compared as strings like "A" or
        // "AB" before conversion.
        string connectionString = "Provider=Microsoft.Jet.OlEDB.4.0;data source=" + physicalPath + ";Extended Properties='Excel 8.0;HDR=YES;ImportMixedTypes=Text;imex=1'";
        DataTable dtsheetObj = new DataTable(); string distinctSubQuery;
        OleDbDataAdapter da;
        using (OleDbConnection conn = new OleDbConnection(connectionString))
        {
            conn.Open();
            // Jet addresses a worksheet as [Name$]. The whole sheet is read into dtsheetObj, and
            // the connection closes at the end of the using block.
            distinctSubQuery = "Select * From [" + sheetName + "$]";
            da = new OleDbDataAdapter(distinctSubQuery, conn);
            da.Fill(dtsheetObj); 
        }

        DataTable dtInternalMarks = new DataTable();
        DataTable dtExternalMarks = new DataTable();
        DataTable dtCredits = new DataTable();
        dtInternalMarks.Columns.Add("StudentId", Type.GetType("System.Int32"));
        dtInternalMarks.Columns.Add("ExamType", Type.GetType("System.Char"));
        dtExternalMarks.Columns.Add("StudentId", Type.GetType("System.Int32"));
        dtExternalMarks.Columns.Add("ExamType");
        dtCredits.Columns.Add("StudentId", Type.GetType("System.Int32"));
        dtCredits.Columns.Add("SubjectId", Type.GetType("System.Int32"));
        dtCredits.Columns.Add("Semester", Type.GetType("System.Byte"));
        dtCredits.Columns.Add("Regulation", Type.GetType("System.String"));
        // One row per matched subject block, in sheet order. The row loop walks these rows to
        // learn which column name, credits and type belong to each block.
        DataTable dtSubjectColumns = new DataTable();
        dtSubjectColumns.Columns.Add("ColName", Type.GetType("System.String"));
        dtSubjectColumns.Columns.Add("SubjectId", Type.GetType("System.Int16"));
        dtSubjectColumns.Columns.Add("Credits", Type.GetType("System.Int16"));
        dtSubjectColumns.Columns.Add("Faculty", Type.GetType("System.String"));
        dtSubjectColumns.Columns.Add("SubjectType", Type.GetType("System.Char"));
        //each subject in the sheet takes three columns: internal marks, external marks, credits
        for (int col = 2; col < dtsheetObj.Columns.Count; col += 3)
        {
            // The header text is compared with SubjectCode without regard to case, after '#' is
            // turned into '.'; a header "cs#101" matches code "CS.101". Headers that match no
            // registered subject add no columns.
            string colName = dtsheetObj.Columns[col].ColumnName.Replace('#', '.');
            foreach (DataRow drSubject in dtRegSubjects.Rows)
            {
                if (drSubject["SubjectCode"].ToString().ToUpper() == colName.ToUpper())
                {
                    // The matched block is renamed to the ShortForm_SubjectId_SubjectType form,
                    // which becomes the column name in both output tables.
                    colName = drSubject["ShortForm"].ToString() + "_" + drSubject["SubjectId"].ToString() + "_" + drSubject["SubjectType"].ToString();
                    dtInternalMarks.Columns.Add(colName, Type.GetType("System.Int16"));
                    dtExternalMarks.Columns.Add(colName, Type.GetType("System.Byte"));
                    DataRow drColumn = dtSubjectColumns.NewRow();
                    drColumn["ColName"] = colName;
                    drColumn["SubjectId"] = Convert.ToInt16(drSubject["SubjectId"]);
                    drColumn["Credits"] = Convert.ToInt16(drSubject["Credits"]);
                    drColumn["Faculty"] = drSubject["Faculty"].ToString();
                    drColumn["SubjectType"] = drSubject["SubjectType"].ToString();
                    dtSubjectColumns.Rows.Add(drColumn);
                    // Stops at the first registered subject with that code.
                    break;
                }
            }
        }
        // Holds the roll number being processed, so the catch block can report where the import
        // stopped.
        string rollNo = "";
        StringBuilder sbStudentIds = new StringBuilder();
        try
        {
            foreach (DataRow dr in dtsheetObj.Rows)
            {
                rollNo = dr["RollNo"].ToString();
                // Roll numbers not registered for this exam are skipped without a message.
                DataRow[] drwStudent = dtStudents.Select("RollNo='" + rollNo + "'");
                if (drwStudent.Length > 0)
                {
                    int studentId = Convert.ToInt32(drwStudent[0]["StudentId"]);
                    sbStudentIds.Append(studentId + ",");
                    // In this loop, drwExternalMarks is the 'E' marks row in dtInternalMarks and
                    // drwCredits is the credits row in dtExternalMarks.
                    DataRow drwExternalMarks = dtInternalMarks.NewRow();
                    DataRow drwCredits = dtExternalMarks.NewRow();
                    drwExternalMarks["StudentId"] = studentId;
                    drwExternalMarks["ExamType"] = "E";
                    DataRow drwInternalMarks = dtInternalMarks.NewRow();
                    drwInternalMarks["StudentId"] = studentId;
                    drwInternalMarks["ExamType"] = "I";
                    drwCredits["StudentId"] = studentId;
                    // Subject blocks start at column index 2, and each matched subject reads three
                    // consecutive cells: internal, external, credits. The offsets therefore assume
                    // every block in the sheet matched a registered subject.
                    int col = 2;
                    foreach (DataRow drColumn in dtSubjectColumns.Rows)
                    {
                        int IMarks = 0, EMarks = 0, credits = 0;
                        string marks = "";
                        if (dr[col] != DBNull.Value)
                        {
                            marks = dr[col].ToString().Trim();
                        }
                        // Any of these tokens marks the internal mark absent (-1). An empty cell
                        // leaves 0, and any other text must convert to a 16-bit integer or the
                        // import stops in the catch block.
                        if (marks == "A" || marks == "AB" || marks == "-1" || marks == "ABS" || marks == "Absent" || marks == "A-")
                        {
                            IMarks = -1;
                        }
                        else if (marks != "")
                        {
                            IMarks = Convert.ToInt16(dr[col]);
                        }
                        marks = "";
                        col++;
                        // Unlike internal marks, an empty external cell is coded -2 (not entered)
                        // and is later left null; absent tokens give -1.
                        if (dr[col] != DBNull.Value)
                        {
                            marks = dr[col].ToString().Trim();
                            if (marks == "A" || marks == "AB" || marks == "-1" || marks == "ABS" || marks == "Absent" || marks == "A-")
                            {
                                EMarks = -1;
                            }
                            else
                            {
                                EMarks = Convert.ToInt16(dr[col]);
                            }
                        }
                        else
                        {
                            EMarks = -2;
                        }
                        col++;
                        // The total adds the raw codes. Internal 20 with an absent external (-1)
                        // gives 19; with an empty external (-2) it gives 18.
                        int totalMarks = IMarks + EMarks;
                        // Credits come from the sheet when present: "F" means 0, and any other
                        // value must be a number, used as is. Only an empty credits cell triggers
                        // the threshold checks, where a pass takes the registered credits. Mini
                        // projects, seminars and vivas never pass here.
                        if (dr[col] != DBNull.Value)
                        {
                            if (dr[col].ToString().Trim() != "F")
                            {
                                credits = Convert.ToInt16(dr[col]);
                            }
                        }
                        else
                        {
                            char subjectType = Convert.ToChar(drColumn["SubjectType"]);
                            bool passed = false;
                            if (subjectType == 'T')
                            {
                                if (EMarks >= extTheoryPass && totalMarks >= totTheoryPass)
                                {
                                    passed = true;
                                }
                            }
                            else if (subjectType == 'L')
                            {
                                if (EMarks >= extLabPass && totalMarks >= totLabPass)
                                {
                                    passed = true;
                                }
                            }
                            else if (subjectType == 'P' && EMarks >= extProjPass && totalMarks >= totProjPass)
                            {
                                passed = true;
                            }
                            if (passed)
                            {
                                credits = Convert.ToInt16(drColumn["Credits"]);
                            }
                        }
                        col++;
                        string colName = drColumn["ColName"].ToString();
                        // Internal marks are always written (0 for an empty cell), while an
                        // external -2 is left null.
                        drwInternalMarks[colName] = IMarks;
                        if (EMarks != -2)
                        {
                            drwExternalMarks[colName] = EMarks;
                        }
                        drwCredits[colName] = credits;
                        // Every subject ending with 0 credits is listed as failed, including those
                        // with an empty external mark. This failed-subject table has no
                        // SubjectName column.
                        if (credits == 0)
                        {
                            DataRow drwFailed = dtCredits.NewRow();
                            drwFailed["StudentId"] = studentId;
                            drwFailed["SubjectId"] = drColumn["SubjectId"];
                            drwFailed["Semester"] = marksSemester;
                            drwFailed["Regulation"] = regulation;
                            dtCredits.Rows.Add(drwFailed);
                        }
                    }
                    dtInternalMarks.Rows.Add(drwExternalMarks);
                    dtInternalMarks.Rows.Add(drwInternalMarks);
                    dtExternalMarks.Rows.Add(drwCredits);
                }
            }
            StringBuilder sbColNames = new StringBuilder();
            CAPOldData objData = new CAPOldData();
            // Marks, credits and failures for all matched rows are saved in one call; the column
            // list passed is empty on this path.
            output = objData.InsertExternalMarks(tableName, dtInternalMarks, dtExternalMarks, 0, sbStudentIds.ToString(),
                                           dtCredits, marksSemester, sbColNames.ToString(), char.Parse(entryType), batch);
        }
        catch (Exception ex)
        {
            // The message starts with the last roll number read, followed by the exception text.
            output = rollNo + " : " + ex.Message;
        }
        finally
        {
            // The uploaded file is removed whether the save succeeded or threw, so every import
            // needs a fresh upload.
            if (File.Exists(physicalPath))
            {
                File.Delete(physicalPath);
            }
        }
        return output;
    }

    /// <summary>
    /// Renders the supplementary entry grid for stored supply columns. Headers come from the
    /// subject columns of table 4, and failed-subject details for the held month and year come from
    /// General.ShowStudentsSupplyDetails. Internal boxes are always disabled. An external box is
    /// editable and red when the stored credits are "0" or the student has a supply record for that
    /// subject; otherwise it is disabled.
    /// </summary>
    [Ajax.AjaxMethod]
    public string ShowStudentsToSupplyMarksEntry_Old(int CourseId, int BranchId, int SemesterId, int Section, int MarksSemester, bool AllowNew, int batch, int heldMonth, int heldYear)
    {
        objAdmin = new CAPAdminDAL();
        string tableName = "";
        DataSet dsStudents = objAdmin.GetExamRegisteredStudents(CourseId, BranchId, SemesterId, 0, MarksSemester, out tableName,batch);
        StringBuilder markup = new StringBuilder();
        // More than four tables means the stored supply tables 4 and 5 are present; otherwise only
        // the database-error message is returned.
        int dscount = dsStudents.Tables.Count;
        if (dsStudents != null && dscount > 4)
        {
            DataTable dtStudents = dsStudents.Tables[0];
            DataTable dtAllSubjects = dsStudents.Tables[1];
            DataTable dtRegSubjects = dsStudents.Tables[2];
            DataTable dtInternalMarks = dsStudents.Tables[3];
            DataTable dtSupplyInternalMarks = dsStudents.Tables[4];
            DataTable dtSupplyExternalMarks = dsStudents.Tables[5];
            markup.Append("<div class='TableContainer'  id='divStudents' title='" + tableName + "'>");
            markup.Append("<table class='scrollTable'  width='100%' cellspacing='1' id='tblStudents' cellpadding='2' title='U'>");
            markup.Append("<thead class='fixedHeader headerFormat'>");
            markup.Append("<tr  align='left'><td>S.No</td><td>R.No</td><td  style='display:none;'>S.Name</td>");

            string[] arrSupplyHeaders = new string[1];

            arrSupplyHeaders = new string[dtSupplyInternalMarks.Columns.Count - 2];
            // Parallel to arrSupplyHeaders: the subject id of each column, used to find supply
            // records per student.
            int[] arrSubjectId = new int[dtSupplyInternalMarks.Columns.Count - 2];
            for (int colCount = 2; colCount < dtSupplyInternalMarks.Columns.Count; colCount++)
            {
                string colName = dtSupplyInternalMarks.Columns[colCount].ColumnName;
                string[] arrEachSubject = colName.Split('_');
                int subjectId = 0;
                if (arrEachSubject.Length > 1)
                {
                    subjectId = Convert.ToInt16(arrEachSubject[1]);
                }
                DataRow[] drowRegSubject = dtRegSubjects.Select("SubjectId=" + subjectId);
                // Unlike the batch-scheme grid, a subject missing from the registered list shows
                // credits "0" here.
                string credits = "0";
                string facultyName = "-";
                if (drowRegSubject.Length > 0)
                {
                    credits = drowRegSubject[0]["Credits"].ToString();
                    facultyName = drowRegSubject[0]["Faculty"].ToString();
                }
                markup.Append("<td title='" + colName + "' >" + arrEachSubject[0] +
                    "<span style='display:none'  title='" + subjectId + "' name='" + facultyName + "'>" + credits + "</span></td>");
                arrSupplyHeaders[colCount - 2] = colName;
                arrSubjectId[colCount - 2] = subjectId;
            }
            markup.Append("</tr></thead>");
            markup.Append("<tbody class='scrollContent bodyFormat'>");
            int sno = 1;
            General objGeneral = new General();
            // Supply records for this course, branch, semester, batch, and held month and year.
            // Each is matched below by StudentId and SubjectId and may carry ObtainedMarks.
            DataTable dtFailed = objGeneral.ShowStudentsSupplyDetails(CourseId, BranchId, SemesterId,
                                                MarksSemester, batch, heldMonth, heldYear);

            foreach (DataRow dr in dtStudents.Rows)
            {
                // Cells go into a separate buffer because the row's visibility and serial number
                // are decided only after the subject loop.
                StringBuilder sbInMarkup = new StringBuilder();
                int studentId = Convert.ToInt32(dr["StudentId"]);
                sbInMarkup.Append("<td title='" + studentId + "'><input type='text' readonly='readonly' style='width:99%' title='" + studentId +
                   "' value='" + dr["RollNo"] + "'/></td>");
                sbInMarkup.Append("<td style='display:none'>" + dr["StudentName"].ToString() + "</td>");
                DataRow[] drowIMarks = dtSupplyInternalMarks.Select("StudentId=" + studentId + " And ExamType='I'");
                DataRow[] drowEMarks = dtSupplyInternalMarks.Select("StudentId=" + studentId + " And ExamType='E'");
                DataRow[] drowCredits = dtSupplyExternalMarks.Select("StudentId=" + studentId);
                bool allow = false;
                for (int i = 0; i < arrSupplyHeaders.Length; i++)
                {
                    string imarks = ""; string emarks = ""; string credits = "";
                    if (drowIMarks.Length > 0 && drowIMarks[0][arrSupplyHeaders[i]] != DBNull.Value)
                    {
                        imarks = drowIMarks[0][arrSupplyHeaders[i]].ToString();
                    }
                    if (drowEMarks.Length > 0 && drowEMarks[0][arrSupplyHeaders[i]] != DBNull.Value)
                    {
                        emarks = drowEMarks[0][arrSupplyHeaders[i]].ToString();
                    }
                    if (drowCredits.Length > 0 && drowCredits[0][arrSupplyHeaders[i]] != DBNull.Value)
                    {
                        credits = drowCredits[0][arrSupplyHeaders[i]].ToString();
                    }
                    // allow becomes true as soon as one subject column exists, so a row is hidden
                    // only when the stored table has no subject columns.
                    allow = true;
                    DataRow[] drSupply = dtFailed.Select("StudentId=" + studentId + " And SubjectId=" + arrSubjectId[i]);
                    sbInMarkup.Append("<td nowrap='nowrap' align='center'>");
                    sbInMarkup.Append("<input type='text' style='width:20px;text-align:center;' disabled='disabled' value='" + imarks + "'/>&nbsp;");
                    // A subject is open for editing when the student has zero stored credits in it
                    // or a supply record for it.
                    if (credits == "0" || drSupply.Length > 0)
                    {
                        // The supply record's ObtainedMarks replaces the stored external mark,
                        // unless the stored value is "-1" (absent) or the record says "NA". With
                        // stored "35" and ObtainedMarks "40" the box shows 40; with stored "-1" it
                        // shows -1.
                        if (drSupply.Length > 0 && emarks != "-1" && drSupply[0]["ObtainedMarks"].ToString() != "NA")
                        {
                            emarks = drSupply[0]["ObtainedMarks"].ToString();
                        }
                        sbInMarkup.Append("<input type='text' style='width:20px;text-align:center;background-color:Red;color:White' value='" + emarks + "' title='" +
                        credits + "'/>");
                    }
                    else
                    {
                        sbInMarkup.Append("<input type='text' style='width:20px;text-align:center;' disabled='disabled' value='" + emarks + "' title='" +
                        credits + "'/>");
                    }
                    sbInMarkup.Append("</td>");
                }
                if (allow)
                {
                    
                    markup.Append("<tr align='left' ><td>" + sno + "</td>");
                    // Serial numbers count only visible rows.
                    sno++;
                }
                else
                    markup.Append("<tr align='left' style='display:none'><td></td>");
                markup.Append(sbInMarkup.ToString());
                markup.Append("</tr>");
            }
            markup.Append("</tbody></table></div></br>");
            markup.Append("<input type='button' value='Save' onclick='_saveMarks()' class='buttonStyle'/>&nbsp;");
            markup.Append("<input type='button' value='Cancel' onclick='_onCancelClick()' class='buttonStyle'/>");
        }
        else
        {
            markup.Append("<span class='style='24'>Sorry, database error...</span>");
        }
        return markup.ToString();
    }

    #region TO IMPORT EXTERNAL MARKS...JNTU PATTEN OF INTERNALS

    /// <summary>
    /// Imports a sheet with one row per student and subject, holding RollNo, Subject, IMarks,
    /// EMarks and Credits. Three queries on one connection fetch the distinct subjects, the
    /// distinct roll numbers and all rows. Each subject code becomes a column, and every roll
    /// number found in the college data gets an 'E' row, an 'I' row and a credits row. Rows whose
    /// credits read "0" become failures; SaveJNTUMarks saves everything, followed by SaveAnalysis
    /// on success.
    /// </summary>
    [Ajax.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string ImportJNTUMarks_Old(int courseId, int branchId, int semesterId, int marksSemester, string fileExtension, string sheetName,
        string regulation, string entryType,int batch)
    {
        sheetName = (sheetName ?? string.Empty).Replace("]", string.Empty);
        CAPOldData objData = new CAPOldData();
        string output = "";
        objAdmin = new CAPAdminDAL();
        // Table 0 holds students with roll numbers. Table 1, when present, holds the registered
        // subjects that sheet codes are matched against.
        DataSet dsCollegeDetail = objAdmin.GetStudentsMarks(courseId, branchId, semesterId, marksSemester, 'E',batch);
        DataTable dtStudentsWithRollNos = new DataTable();
        DataTable dtRegSubjects = new DataTable();
        if (dsCollegeDetail != null && dsCollegeDetail.Tables.Count > 0)
        {
            dtStudentsWithRollNos = dsCollegeDetail.Tables[0];
            if (dsCollegeDetail.Tables.Count > 1)
            {
                dtRegSubjects = dsCollegeDetail.Tables[1];
            }
        }
        string physicalPath = GetImportFilePath(fileExtension);
        string connectionString = "Provider=Microsoft.Jet.OlEDB.4.0;data source=" + physicalPath + ";Extended Properties='Excel 8.0;HDR=YES;ImportMixedTypes=Text;imex=1'";

        DataTable dtsheetObj; string distinctSubQuery;
        OleDbDataAdapter da;
        using (OleDbConnection conn = new OleDbConnection(connectionString))
        {
            conn.Open();

            // The adapter is reused for the next two queries by changing its CommandText, so all
            // three reads happen before the connection closes.
            distinctSubQuery = "Select Distinct Subject From [" + sheetName + "$]";
            da = new OleDbDataAdapter(distinctSubQuery, conn);
            dtsheetObj = new DataTable();
            da.Fill(dtsheetObj);
            foreach (DataRow drw in dtsheetObj.Rows)
            {
                // CR-LF pairs and surrounding spaces are removed so the codes compare exactly with
                // SubjectCode. AcceptChanges then marks these edits as unchanged.
                drw["Subject"] = drw["Subject"].ToString().Replace(Environment.NewLine, "").Trim();
            }
            dtsheetObj.AcceptChanges();

            distinctSubQuery = "Select Distinct RollNo From [" + sheetName + "$]";
            DataTable dtStudents = new DataTable();
            da.SelectCommand.CommandText = distinctSubQuery;
            da.Fill(dtStudents);
            foreach (DataRow drw in dtStudents.Rows)
            {
                drw["RollNo"] = drw["RollNo"].ToString().Replace(Environment.NewLine, "").Trim();
            }
            dtStudents.AcceptChanges();

            distinctSubQuery = "Select * From [" + sheetName + "$]";
            DataTable dtMarks = new DataTable();
            da.SelectCommand.CommandText = distinctSubQuery;
            da.Fill(dtMarks);
            foreach (DataRow drw in dtMarks.Rows)
            {
                drw["RollNo"] = drw["RollNo"].ToString().Replace(Environment.NewLine, "").Trim();
                drw["Subject"] = drw["Subject"].ToString().Replace(Environment.NewLine, "").Trim();
            }
            dtMarks.AcceptChanges();

            #region ForImport

            DataTable dtInternalMarks = new DataTable();
            DataTable dtCredits = new DataTable();
            DataTable dtInternalMarksBackup = new DataTable();
            DataTable dtFailedStudents = new DataTable();
            dtInternalMarks.Columns.Add("StudentId", Type.GetType("System.Int32"));
            dtInternalMarks.Columns.Add("ExamType", Type.GetType("System.Char"));
            dtInternalMarksBackup.Columns.Add("StudentId", Type.GetType("System.Int32"));
            dtInternalMarksBackup.Columns.Add("ExamType", Type.GetType("System.Char"));
            dtCredits.Columns.Add("StudentId", Type.GetType("System.Int32"));
            dtCredits.Columns.Add("ExamType");
            dtFailedStudents.Columns.Add("StudentId", Type.GetType("System.Int32"));
            dtFailedStudents.Columns.Add("SubjectId", Type.GetType("System.Int32"));
            dtFailedStudents.Columns.Add("Semester", Type.GetType("System.Byte"));
            dtFailedStudents.Columns.Add("Regulation", Type.GetType("System.String"));
            dtFailedStudents.Columns.Add("SubjectName", Type.GetType("System.String"));
            // The arrays are sized by the number of distinct subject values, blanks included.
            // Entries are filled only for non-blank subjects, at the position counted by
            // dtbCounts.
            int distincSubjectsCount = dtsheetObj.Rows.Count;
            string[] arrSubShortNames = new string[distincSubjectsCount];
            int[] arrSubjectIds = new int[distincSubjectsCount];
            int dtbCounts = 0;
            string strColNames = "";
            foreach (DataRow drw in dtsheetObj.Rows)
            {
                string colName;
                colName = "";
                // A blank subject value produces no column and no array entry.
                if (drw["Subject"].ToString() != "")
                {
                    DataRow[] drwRegSubject = dtRegSubjects.Select("SubjectCode='" + drw["Subject"].ToString() + "'");
                    if (drwRegSubject.Length > 0)
                    {
                        Char subjectType = Convert.ToChar(drwRegSubject[0]["SubjectType"]);
                        colName = drwRegSubject[0]["ShortForm"].ToString().Trim() + "_" + drwRegSubject[0]["SubjectId"].ToString() + "_" + subjectType.ToString();
                        arrSubjectIds[dtbCounts] = Convert.ToInt16(drwRegSubject[0]["SubjectId"]);
                        arrSubShortNames[dtbCounts] = drwRegSubject[0]["ShortForm"].ToString().Trim();
                    }
                    else
                    {
                        // One unknown code stops the whole import before any row is read, so
                        // nothing is saved.
                        return drw["Subject"].ToString() + ": No subject code...plz check sheet";
                    }
                    // All three tables get the same column, in this loop's order, which the row
                    // loop relies on.
                    dtInternalMarks.Columns.Add(colName, Type.GetType("System.Int16"));
                    dtInternalMarksBackup.Columns.Add(colName, Type.GetType("System.Int16"));
                    dtCredits.Columns.Add(colName, Type.GetType("System.Int16"));
                    // strColNames becomes a pipe-terminated list of the new column names, passed
                    // to SaveJNTUMarks.
                    strColNames = strColNames + colName + "|";
                    dtbCounts++;
                }
            }
            string tempRollNo = "";
            try
            {
                foreach (DataRow dr in dtStudents.Rows)
                {
                    tempRollNo = dr["RollNo"].ToString();
                    // Roll numbers missing from the college data are skipped without a message.
                    DataRow[] drr = dtStudentsWithRollNos.Select("RollNo='" + tempRollNo + "'");
                    if (drr.Length > 0)
                    {
                        DataRow dr1 = dtInternalMarks.NewRow();
                        DataRow dr2 = dtCredits.NewRow();
                        dr1["StudentId"] = drr[0]["StudentId"];
                        dr1["ExamType"] = "E";
                        DataRow dr4 = dtInternalMarksBackup.NewRow();
                        dr4["StudentId"] = drr[0]["StudentId"];
                        dr4["ExamType"] = "I";
                        dr2["StudentId"] = drr[0]["StudentId"];
                        // j starts at 2 because columns 0 and 1 of all three tables are StudentId
                        // and ExamType. j and i advance only for non-blank subjects, exactly as
                        // columns and array entries were added, so both stay aligned with the
                        // subject order of dtsheetObj.
                        int i = 0; int j = 2;
                        foreach (DataRow drwSubject in dtsheetObj.Rows)
                        {
                            string Subject = drwSubject["Subject"].ToString();
                            if (Subject != "")
                            {
                                // A student with no sheet row for a subject leaves all three cells
                                // null for that column.
                                DataRow[] drSub = dtMarks.Select("RollNo='" + tempRollNo + "' And Subject='" + Subject + "'");
                                if (drSub.Length > 0)
                                {
                                    // Sheet values are assigned as read into Int16 columns. A
                                    // value that does not convert throws, and the catch block
                                    // reports the roll number.
                                    dr1[j] = drSub[0]["EMarks"];
                                    dr4[j] = drSub[0]["IMarks"];
                                    dr2[j] = drSub[0]["Credits"];
                                    // A credits value reading exactly "0" lists the subject as
                                    // failed, with its id and short name taken from the arrays at
                                    // index i. Regulation is not filled on this path.
                                    if (drSub[0]["Credits"].ToString() == "0")
                                    {
                                        DataRow drwFailedStudents = dtFailedStudents.NewRow();
                                        drwFailedStudents["StudentId"] = drr[0]["StudentId"];
                                        drwFailedStudents["SubjectId"] = arrSubjectIds[i];
                                        drwFailedStudents["Semester"] = marksSemester;
                                        drwFailedStudents["SubjectName"] = arrSubShortNames[i];
                                        dtFailedStudents.Rows.Add(drwFailedStudents);
                                    }
                                }
                                j++;
                                i++;
                            }
                        }
                        dtInternalMarks.Rows.Add(dr1);
                        dtInternalMarksBackup.Rows.Add(dr4);
                        dtCredits.Rows.Add(dr2);
                    }
                }
                // Nothing is saved when no sheet roll number matched a student.
                if (dtInternalMarks.Rows.Count > 0)
                {
                    output = objData.SaveJNTUMarks(courseId, branchId, semesterId, marksSemester, dtInternalMarks,
                                                    strColNames, 'E', dtCredits,dtInternalMarksBackup, dtFailedStudents,batch);
                    // The analysis runs only after a clean save.
                    if (output == string.Empty)
                    {
                        output = SaveAnalysis(courseId,branchId,semesterId,marksSemester,batch);
                    }
                }
                else
                {
                    output = "No students..";
                }
            }
            catch (Exception ex)
            {
                output = tempRollNo + " : " + ex.Message;
            }
            #endregion
        }
        return output;
    }

    /// <summary>
    /// Applies supplementary results from a sheet with RollNo, Subject, IMarks, EMarks and Credits
    /// to the stored supply tables 4 and 5. Stored subject columns are first mapped to registered
    /// short forms. Each sheet student's 'I', 'E' and credits rows are then updated, created if
    /// missing, and cleared subjects are collected into deletes for the failed-students table. A
    /// second pass flags zero-credit subjects the sheet left out with -1, and ImportJNTUSupplyMarks
    /// receives everything in one call.
    /// </summary>
    [Ajax.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string ImportSupplyMarks(int courseId, int branchId, int semesterId, int marksSemester, string fileExtension, string sheetName,
        string regulation, string entryType,int batch)
    {
        sheetName = (sheetName ?? string.Empty).Replace("]", string.Empty);
        StringBuilder output = new StringBuilder();
        StringBuilder sbFailedEntries = new StringBuilder();
        string physicalPath = GetImportFilePath(fileExtension);
        string connectionString = "Provider=Microsoft.Jet.OlEDB.4.0;data source=" + physicalPath + ";Extended Properties='Excel 8.0;HDR=YES;ImportMixedTypes=Text;imex=1'";
        DataTable dtsheetObj; string distinctSubQuery;
        OleDbDataAdapter da;
        using (OleDbConnection conn = new OleDbConnection(connectionString))
        {
            conn.Open();
            distinctSubQuery = "Select * From [" + sheetName + "$]";
            da = new OleDbDataAdapter(distinctSubQuery, conn);
            dtsheetObj = new DataTable();
            da.Fill(dtsheetObj);
        }
        // An empty sheet returns a message without touching the database.
        if (dtsheetObj.Rows.Count > 0)
        {
            objAdmin = new CAPAdminDAL();
            string tableName = "";
            DataSet dsStudents = objAdmin.GetExamRegisteredStudents(courseId, branchId, semesterId, 0, marksSemester, out tableName,batch);
            int dscount = dsStudents.Tables.Count;
            if (dsStudents != null && dscount > 4)
            {
                DataTable dtStudents = dsStudents.Tables[0];
                DataTable dtAllSubjects = dsStudents.Tables[1];
                DataTable dtRegSubjects = dsStudents.Tables[2];
                DataTable dtInternalMarks = dsStudents.Tables[3];
                DataTable dtSupplyInternalMarks = dsStudents.Tables[4];
                DataTable dtSupplyExternalMarks = dsStudents.Tables[5];
                // Stored supply marks must already exist; otherwise the method reports that there
                // are no regulation marks.
                if (dtSupplyInternalMarks.Rows.Count > 0)
                {
                    // len counts every column, including the two leading ones, so slots past the
                    // last mapped subject stay null; the later null check passes over them.
                    int len = dtSupplyInternalMarks.Columns.Count;
                    string[] arrSupplyInternals = new string[len];
                    string[] arrSupplyHeaders = new string[len];
                    int id;
                    id = 0;
                    //for the old archived data which has no long subject names..we need to take only short subject names
                    for (int colCount = 2; colCount < dtSupplyInternalMarks.Columns.Count; colCount++)
                    {
                        string colName = dtSupplyInternalMarks.Columns[colCount].ColumnName;
                        string[] arrEachSubject = colName.Split('_');
                        if (arrEachSubject.Length > 0)
                        {
                            // LIKE with a trailing % matches the stored short form as a prefix, so
                            // a stored column "DS_12_T" matches a registered "DS" or "DSA" and the
                            // first match wins. arrSupplyInternals[id] gets the registered short
                            // form and arrSupplyHeaders[id] the stored column name at the same
                            // index.
                            DataRow[] drwRegSubject = dtRegSubjects.Select("ShortForm Like '" + arrEachSubject[0] + "%'");
                            if (drwRegSubject.Length > 0)
                            {
                                arrSupplyInternals[id] =drwRegSubject[0]["ShortForm"].ToString();
                                arrSupplyHeaders[id] = colName;
                                id++;
                            }
                            else
                            {
                                // A stored short form with no registered match stops the import
                                // before any change.
                                return arrEachSubject[0] + " short name changed...please update with this name..";
                            }
                        }
                    }
                    string oldRollNo = "";
                    DataRow[] drwMarks;
                    // ToTable(true, ...) yields each roll number once, even when the sheet has
                    // several subject rows for it.
                    DataTable dtDistinctRollNos = dtsheetObj.DefaultView.ToTable(true, "RollNo");
                    DataRow[] drwSupply = null;
                    DataRow[] drwReg = null;
                    DataRow[] drwCredit = null;
                    foreach (DataRow dr in dtDistinctRollNos.Rows)
                    {
                        oldRollNo = dr["RollNo"].ToString();
                        // Unregistered roll numbers are skipped.
                        DataRow[] drwStudent = dtStudents.Select("RollNo='" + oldRollNo + "'");
                        if (drwStudent.Length > 0)
                        {
                            int studentId = Convert.ToInt32(drwStudent[0]["StudentId"]);
                            drwSupply = dtSupplyInternalMarks.Select("StudentId=" + studentId + " And ExamType='I'");
                            drwReg = dtSupplyInternalMarks.Select("StudentId=" + studentId + " And ExamType='E'");
                            drwCredit = dtSupplyExternalMarks.Select("StudentId=" + studentId);
                            drwMarks = dtsheetObj.Select("RollNo='" + oldRollNo + "'");
                            // A student without a stored 'E' row gets fresh 'E', 'I' and credits
                            // rows. These are selected again so the updates below have rows to
                            // write into.
                            if (drwReg.Length == 0)
                            {
                                DataRow drNew = dtSupplyInternalMarks.NewRow();
                                drNew["StudentId"] = studentId;
                                drNew["ExamType"] = "E";
                                dtSupplyInternalMarks.Rows.Add(drNew);
                                drNew = dtSupplyInternalMarks.NewRow();
                                drNew["StudentId"] = studentId;
                                drNew["ExamType"] = "I";
                                dtSupplyInternalMarks.Rows.Add(drNew);
                                drNew = dtSupplyExternalMarks.NewRow();
                                drNew["StudentId"] = studentId;
                                dtSupplyExternalMarks.Rows.Add(drNew);
                                drwReg = dtSupplyInternalMarks.Select("StudentId=" + studentId + " And ExamType='E'");
                                drwSupply = dtSupplyInternalMarks.Select("StudentId=" + studentId + " And ExamType='I'");
                                drwCredit = dtSupplyExternalMarks.Select("StudentId=" + studentId);
                            }
                            StringBuilder sbSubjectIds = new StringBuilder();
                            foreach (DataRow dr2 in drwMarks)
                            {
                                // Each sheet row is resolved by exact SubjectCode. An unknown code
                                // aborts the import with a message, and nothing is saved.
                                DataRow[] drSubjects1 = dtRegSubjects.Select("SubjectCode='"
                                    + dr2["Subject"].ToString().Trim() + "'");
                                if (drSubjects1.Length > 0)
                                {
                                    string shortName = drSubjects1[0]["ShortForm"].ToString();
                                    // Finds the stored column whose mapped short form equals this
                                    // subject's short form; a subject with no stored column is
                                    // passed over without a message.
                                    for (int i = 0; i < arrSupplyInternals.Length; i++)
                                    {
                                        if (arrSupplyInternals[i] == shortName)
                                        {
                                            int iMarks = 0, credits = 0;
                                            string ext = "";
                                            if (dr2["IMarks"] != DBNull.Value)
                                            {
                                                iMarks = Convert.ToInt16(dr2["IMarks"]);
                                            }
                                            if (dr2["EMarks"] != DBNull.Value)
                                            {
                                                ext = dr2["EMarks"].ToString().Trim();
                                            }
                                            if (dr2["Credits"] != DBNull.Value)
                                            {
                                                credits = Convert.ToInt16(dr2["Credits"]);
                                            }
                                            // Absent tokens become "-1" before storing; other
                                            // external text is written as it stands into the 'E'
                                            // row.
                                            if (ext == "A" || ext == "AB"  || ext == "Absent")
                                                ext = "-1";
                                            // Internal marks are written only when an 'I' row
                                            // exists, while the 'E' and credits rows are always
                                            // written.
                                            if (drwSupply.Length > 0)
                                                drwSupply[0][arrSupplyHeaders[i]] = iMarks;
                                            drwReg[0][arrSupplyHeaders[i]] = ext;
                                            drwCredit[0][arrSupplyHeaders[i]] = credits;
                                            // A subject with zero or negative credits is still
                                            // failed, so its id stays off the delete list.
                                            // Positive credits mean it was cleared.
                                            if (credits <= 0)
                                            {
                                                break;
                                            }
                                            sbSubjectIds.Append(drSubjects1[0]["SubjectId"].ToString() + ",");
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    return "No subject details to code " + dr2["Subject"].ToString();
                                }
                            }
                            if (sbSubjectIds.Length > 0)
                            {
                                // Builds one statement per student, such as "Delete ... Where
                                // StudentId=101 And SubjectId In(12,15,0) "; the trailing 0 closes
                                // the comma-terminated list. All statements are concatenated and
                                // passed to ImportJNTUSupplyMarks together.
                                sbFailedEntries.Append("Delete From ECAP.dbo.tblFailedStudents Where StudentId="
                                    + studentId + " And SubjectId In(" + sbSubjectIds.ToString() + "0) ");
                            }
                            dtSupplyInternalMarks.AcceptChanges();
                            dtSupplyExternalMarks.AcceptChanges();
                        }
                    }
                    // This second pass covers all registered students and sets -1 for every
                    // subject still at credits 0 that the sheet did not address. For a student
                    // missing from the sheet that is every zero-credit column; for a student in
                    // the sheet, only zero-credit subjects without a sheet row. -1 is the credits
                    // value SaveSupplyMarksDetails tests for.
                    foreach(DataRow dr in dtStudents .Rows)
                    {
                        drwMarks = dtsheetObj.Select("RollNo='" + dr["RollNo"].ToString() + "'");
                        drwCredit = dtSupplyExternalMarks.Select("StudentId=" + dr["StudentId"].ToString());
                        if (drwMarks.Length == 0)
                        {
                            if (drwCredit.Length > 0)
                            {
                                // Indexes 2 to len-1 are every subject column of the credits row.
                                // Comparing through ToString means a null credit never equals "0"
                                // and is left alone.
                                for (int i = 2; i < len; i++)
                                {
                                    if (drwCredit[0][i].ToString() == "0")
                                    {
                                        drwCredit[0][i] = -1;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (drwCredit.Length > 0)
                            {
                                for (int i = 0; i < arrSupplyHeaders.Length; i++)
                                {
                                    // Passes over the trailing null slots left when the arrays
                                    // were sized to all columns.
                                    if (arrSupplyHeaders[i] != null)
                                    {
                                        string[] arrSupply = arrSupplyHeaders[i].Split('_');
                                        // Here the short form must match exactly, unlike the
                                        // prefix match used when mapping columns.
                                        DataRow[] drwSupply2 = dtRegSubjects.Select("ShortForm='" + arrSupply[0] + "'");
                                        if (drwSupply2.Length > 0)
                                        {
                                            drwMarks = dtsheetObj.Select("RollNo='" + dr["RollNo"].ToString() + "' And Subject='"
                                                + drwSupply2[0]["SubjectCode"].ToString() + "'");
                                            if (drwMarks.Length == 0)
                                            {
                                                if (drwCredit[0][arrSupplyHeaders[i]].ToString() == "0")
                                                {
                                                    drwCredit[0][arrSupplyHeaders[i]] = -1;
                                                }
                                            } 
                                        }
                                    }
                                }
                            }
                        }
                        dtSupplyExternalMarks.AcceptChanges();
                    }
                    CAPOldData obj = new CAPOldData();
                    // An empty return leaves the output empty; any other text is passed back as it
                    // is.
                    string ret = obj.ImportJNTUSupplyMarks(tableName, dtSupplyInternalMarks, dtSupplyExternalMarks, sbFailedEntries.ToString(),batch);
                    if (ret != "")
                    {
                        output.Append(ret);
                    }
                }
                else
                {
                    output.Append("No regulation marks !");
                }
            }
            else
            {
                output.Append("Sorry database error !");
            }
        }
        else
        {
            output.Append("No supply marks to import !");
        }
        return output.ToString();
    }

    /// <summary>
    /// Records supplementary-exam details from the data returned by CAPOldData.GetExternalMarks.
    /// Table 1 has one row per student with a column per subject, and table 2 has 'E' rows with the
    /// same columns. A cell qualifies when its table 1 value is zero or less, with null counting as
    /// -1, or its 'E' value is -1; each goes into dtData with the held month and year. These rows
    /// are saved with SaveFailedStudentsDetails, then table 1, with cells whose 'E' value was -1
    /// reset to 0, is written back by UpdateCredits.
    /// </summary>
    [Ajax.AjaxMethod]
    public string SaveSupplyMarksDetails(int courseId, int branchId, int semesterId, int marksSemester, int batch, int heldMonth, int heldYear)
    {
        string output = "";
        CAPOldData objData = new CAPOldData();
        string tableName = string.Empty;
        DataSet ds = objData.GetExternalMarks(courseId, branchId, marksSemester, semesterId, 0, batch, out tableName);
        // A null dataset returns an empty result without saving anything.
        if (ds != null)
        {
            DataTable dtOldInternalMarks = ds.Tables[1];
            DataTable dtCredits = ds.Tables[2];
            General obj = new General();
            DataTable dtFailedData = obj.ShowStudentsSupplyDetails(courseId, branchId, semesterId,
                                                marksSemester, batch, heldMonth, heldYear);
            StringBuilder sbStudents = new StringBuilder();
            StringBuilder sbSubjects = new StringBuilder();
            int cols = dtOldInternalMarks.Columns.Count;
            // Subject ids are parsed from column names of the form ShortForm_SubjectId, taking the
            // part after the first underscore. A name without an underscore throws
            // IndexOutOfRangeException; an empty id part leaves 0 and is not listed.
            int[] arrSubjectIds = new int[cols - 2];
            for (int col = 2; col < dtOldInternalMarks.Columns.Count; col++)
            {
                string s = dtOldInternalMarks.Columns[col].ColumnName;
                string[] arrCol = s.Split('_');
                if (arrCol[1] != "")
                {
                    arrSubjectIds[col - 2] = int.Parse(arrCol[1]);
                    // sbSubjects becomes a comma-terminated list such as "12,15,", passed with the
                    // student list to SaveFailedStudentsDetails.
                    sbSubjects.Append(arrCol[1] + ",");
                }
            }

            DataTable dtData = new DataTable();
            dtData.Columns.Add("StudentId", typeof(int));
            dtData.Columns.Add("HeldMonth", typeof(byte));
            dtData.Columns.Add("HeldYear", typeof(short));
            dtData.Columns.Add("SubjectId", typeof(short));
            dtData.Columns.Add("MarksObtained", typeof(short));
            foreach (DataRow row in dtOldInternalMarks.Rows)
            {
                int studentId = Convert.ToInt32(row["StudentId"]);
                sbStudents.Append(studentId.ToString() + ",");
                // The first 'E' row of each student is used, so every student in table 1 needs one
                // in table 2.
                DataRow[] drwMarksRow = dtCredits.Select("StudentId=" + studentId + " And ExamType='E'");
                for (int i = 2; i < cols; i++)
                {
                    DataRow[] drw = dtFailedData.Select("StudentId=" + studentId + " And SubjectId=" + arrSubjectIds[i - 2]);
                    // Null cells count as -1, so they always qualify.
                    int imarks = -1;
                    if (row[i] != DBNull.Value)
                    {
                        imarks = Convert.ToInt16(row[i]);
                    }
                    int credits = 0;
                    if (drwMarksRow[0][i] != DBNull.Value)
                    {
                        credits = Convert.ToInt16(drwMarksRow[0][i]);
                    }
                    // Worked cases: value 0 with 'E' value 35 gives MarksObtained 35. Value 4 with
                    // 'E' value -1 gives MarksObtained -1 and resets the table 1 value to 0. Value
                    // 4 with 'E' value 35 adds nothing.
                    if (imarks <= 0 || credits == -1)
                    {
                        DataRow dr = dtData.NewRow();
                        dr["StudentId"] = studentId;
                        dr["HeldMonth"] = heldMonth;
                        dr["HeldYear"] = heldYear;
                        dr["SubjectId"] = arrSubjectIds[i - 2];
                        if (credits != -1)
                        {
                            if (drwMarksRow[0][i] != DBNull.Value)
                            {
                                // MarksObtained takes the 'E' cell through its string form,
                                // converted by the Int16 column; a null 'E' cell stores 0.
                                dr["MarksObtained"] = drwMarksRow[0][i].ToString();
                            }
                            else
                            {
                                dr["MarksObtained"] = 0;
                            }
                        }
                        else
                        {
                            dr["MarksObtained"] = -1;
                        }
                        dtData.Rows.Add(dr);
                        if (credits == -1)
                            row[i] = 0;
                    }
                }
            }
            dtOldInternalMarks.AcceptChanges();
            // Failed details are saved only when at least one cell qualified; otherwise output
            // stays empty.
            if (dtData.Rows.Count > 0)
            {
                objAdmin = new CAPAdminDAL();
                output = objAdmin.SaveFailedStudentsDetails(sbStudents.ToString(), sbSubjects.ToString(), heldMonth, heldYear, dtData);
            }
            // UpdateCredits runs when the failed details were saved cleanly or when there were
            // none to save.
            if (output == string.Empty)
            {
                output = objData.UpdateCredits(tableName, dtOldInternalMarks);
            }
        }
        return output;
    }
    #endregion

    #region Jntu Autonomous
    /// <summary>
    /// Renders the marks entry grid for the autonomous scheme. It first checks the held month and
    /// year against the regular posting. Subjects are laid out in three groups (theory, lab,
    /// others), each sorted by displayorder. Each header cell is one shared DropDownList rendered
    /// to a string, preselected and disabled when marks exist; each student row has an internal and
    /// an external box per subject, prefilled from table 3.
    /// </summary>
    [Ajax.AjaxMethod]
    public string ShowStudentsToMarksEntry(int CourseId, int BranchId, int SemesterId, int Section, int MarksSemester,
        bool AllowNew, int batch, string examType, int heldmonth, int heldyear)
    {
        objAdmin = new CAPAdminDAL();
        StringBuilder markup = new StringBuilder();
        string tableName = string.Empty;
        DataSet dsStudents = objAdmin.GetExamRegisteredStudents(CourseId, BranchId, SemesterId,
                Section, MarksSemester, out tableName, batch);
        // Needs at least five tables: students, all subjects with pass and max marks, registered
        // subjects, existing marks per student and subject, and held month/year rows. Otherwise
        // the database-error message is returned.
        if (dsStudents != null && dsStudents.Tables.Count >= 5)
        {
            DataTable dtStudents = dsStudents.Tables[0];
            DataTable dtAllSubjects = dsStudents.Tables[1];
            DataTable dtRegSubjects = dsStudents.Tables[2];
            DataTable dtInternalMarks = dsStudents.Tables[3];
            DataTable dtHeldMonthYear = dsStudents.Tables[4];
            // Once regular marks exist, a regular entry must reuse the month and year already
            // recorded for the regular exam. If month 4 is recorded and month 5 is requested, a
            // message is returned instead of a grid. A recorded month or year of zero or less
            // blocks posting altogether.
            if (examType == "R" && dtInternalMarks.Rows.Count > 0)
            {
                DataRow[] regularRow = dtHeldMonthYear.Select("examtype='R'");
                if (regularRow.Length > 0)
                {
                    int heldmonth_r = Convert.ToInt16(regularRow[0]["heldmonth"]);
                    int heldyear_r = Convert.ToInt16(regularRow[0]["heldyear"]);
                    if (heldmonth_r > 0 && heldyear_r > 0)
                    {
                        if (heldmonth_r != heldmonth || heldyear_r != heldyear)
                        {
                            return "<span class='style24'>Regular marks are posted on "
                                + General.GetMonthName(heldmonth_r, true) + " " + heldyear_r.ToString()
                                + ", can't select different month/year for regular marks entry</span>";
                        }
                    }
                    else
                    {
                        return "<span class='style24'>Regular marks are posted on invalid month/year, can't post now.</span>";
                    }
                }

            }
            else if (examType == "S" && dtHeldMonthYear.Rows.Count == 0)
            {
                // A supplementary grid is refused while table 4 has no held rows.
                return "<span class='style24'>First you have to post regular marks.</span>";
            }
            // One control serves every header cell. Each iteration sets its selection, enabled
            // state and the selected item's title, then renders it to HTML, so every loop must
            // reset those settings before rendering.
            DropDownList ddlSubjects = new DropDownList();
            ddlSubjects.DataTextField = "ShortForm";
            ddlSubjects.DataValueField = "SubjectId";
            ddlSubjects.DataSource = dtAllSubjects;
            ddlSubjects.DataBind();
            // The "-Subject-" item has value 0, which SaveMarks skips when a column comes back
            // with it.
            ddlSubjects.Items.Insert(0, new ListItem("-Subject-", "0"));
            System.IO.StringWriter sw = null;
            HtmlTextWriter writer = null;
            string markupDropdown = string.Empty;
            markup.Append("<table class='popupTable' cellpadding='2' cellspacing='0'>");
            markup.Append("<tr><td valign='top' align='left'>");
            markup.Append("<ul>");
            markup.Append("<li>Enter 'A' for absentees</li>");
            markup.Append("<li>Internal Marks:First textbox on each subject</li>");
            markup.Append("<li>External Marks:Second textbox each on subject</li>");
            markup.Append("</ul>");
            markup.Append("</td>");
            markup.Append("<td>");
            markup.Append(ShowSupplyMonthAndYears(dsStudents.Tables[4]));
            markup.Append("</td>");
            markup.Append("</tr>");
            markup.Append("</table><br/>");
            markup.Append("<div id='divStudents' style='width:1000px;overflow-x:scroll'>");
            markup.Append("<table class='dataTable' cellspacing='1' id='tblStudents' cellpadding='2'>");
            markup.Append("<tr class='gvHeaderStyle' align='left' id='trHead'>");
            markup.Append("<td>Sl.No</td>");
            markup.Append("<td>Roll.No</td>");
            markup.Append("<td>Student Name</td>");
            DataRow[] drwTheory = dtAllSubjects.Select("SubjectType='T'", "displayorder");
            DataRow[] drwLab = dtAllSubjects.Select("SubjectType='L'", "displayorder");
            DataRow[] drwOtherSubjects = dtAllSubjects.Select("SubjectType<>'T' And SubjectType<>'L'", "displayorder");
            DataRow[] drwMarks = null;
            int TheoryMax = -1;
            foreach (DataRow dr in drwTheory)
            {
                // The subject's external maximum goes into the selected item's title; for a
                // subject without marks, the placeholder is the selected item.
                TheoryMax = Convert.ToInt16(dr["extmaxmarks"]);
                double Credits = 0;
                if (dr["credits"] != DBNull.Value)
                {
                    Credits = Convert.ToDouble(dr["credits"]);
                }
                ddlSubjects.Enabled = true;
                int index = 0;
                ddlSubjects.SelectedIndex = 0;
                // Any existing marks row for the subject, from any student, fixes the dropdown to
                // that subject and disables it, so posted subjects cannot be swapped.
                drwMarks = dtInternalMarks.Select("SubjectId=" + dr["SubjectId"].ToString());
                if (drwMarks.Length > 0)
                {
                    // If the subject is not in table 1, FindByValue returns null and IndexOf gives
                    // -1, on which the Items indexer below throws.
                    index = ddlSubjects.Items.IndexOf(ddlSubjects.Items.FindByValue(dr["SubjectId"].ToString()));
                    ddlSubjects.Enabled = false;
                }
                ddlSubjects.SelectedIndex = index;
                ddlSubjects.Items[index].Attributes.Add("title", TheoryMax.ToString());
                sw = new System.IO.StringWriter();
                writer = new HtmlTextWriter(sw);
                ddlSubjects.RenderControl(writer);
                markupDropdown = writer.InnerWriter.ToString();
                markup.Append("<td>" + markupDropdown + "</td>");
            }
            TheoryMax = -1;
            foreach (DataRow dr in drwLab)
            {
                TheoryMax = Convert.ToInt16(dr["extmaxmarks"]);
                double Credits = 0;
                if (dr["credits"] != DBNull.Value)
                {
                    Credits = Convert.ToDouble(dr["credits"]);
                }
                ddlSubjects.Enabled = true;
                int index = 0;
                drwMarks = dtInternalMarks.Select("SubjectId=" + dr["SubjectId"].ToString());
                if (drwMarks.Length > 0)
                {
                    index = ddlSubjects.Items.IndexOf(ddlSubjects.Items.FindByValue(dr["SubjectId"].ToString()));
                    ddlSubjects.Enabled = false;
                }
                else if (examType == "S")
                {
                    // In a supplementary grid, lab subjects without marks render disabled, while
                    // theory and other subjects stay selectable.
                    ddlSubjects.Enabled = false;
                }
                ddlSubjects.SelectedIndex = index;
                ddlSubjects.Items[index].Attributes.Add("title", TheoryMax.ToString());
                sw = new System.IO.StringWriter();
                writer = new HtmlTextWriter(sw);
                ddlSubjects.RenderControl(writer);
                markupDropdown = writer.InnerWriter.ToString();
                markup.Append("<td>" + markupDropdown + "</td>");
            }
            TheoryMax = -1;
            foreach (DataRow dr in drwOtherSubjects)
            {
                TheoryMax = Convert.ToInt16(dr["extmaxmarks"]);
                // For other subject types, a held row with the same SubjectType supplies the
                // maximum through its ExtMarks column, replacing extmaxmarks.
                DataRow[] drr = dtHeldMonthYear.Select("SubjectType='" + dr["SubjectType"].ToString() + "'");
                if (drr.Length > 0)
                {
                    TheoryMax = Convert.ToInt16(drr[0]["ExtMarks"]);
                }
                ddlSubjects.Enabled = true;
                int index = 0;
                drwMarks = dtInternalMarks.Select("SubjectId=" + dr["SubjectId"].ToString());
                if (drwMarks.Length > 0)
                {
                    index = ddlSubjects.Items.IndexOf(ddlSubjects.Items.FindByValue(dr["SubjectId"].ToString()));
                    ddlSubjects.Enabled = false;
                }
                ddlSubjects.SelectedIndex = index;
                ddlSubjects.Items[index].Attributes.Add("title", TheoryMax.ToString());
                sw = new System.IO.StringWriter();
                writer = new HtmlTextWriter(sw);
                ddlSubjects.RenderControl(writer);
                markupDropdown = writer.InnerWriter.ToString();
                markup.Append("<td>" + markupDropdown + "</td>");
            }
            markup.Append("</tr>");
            {
                int sno = 1;
                string extMarks = string.Empty;
                markup.Append("<tbody>");
                foreach (DataRow dr in dtStudents.Rows)
                {
                    int studentId = Convert.ToInt32(dr["StudentId"]);
                    // The row title shows roll number and name, and the roll cell's name attribute
                    // carries StudentId for the page script.
                    markup.Append("<tr align='left' title='" + dr["RollNo"].ToString() + ", " + dr["StudentName"].ToString() + "'><td>" + sno + "</td>");
                    markup.Append("<td name='" + dr["StudentId"].ToString() + "'><input type='text' readonly='readonly' style='width:100px'  value='" +
                       dr["RollNo"] + "'/></td>");
                    markup.Append("<td>" + dr["StudentName"].ToString() + "</td>");
                    foreach (DataRow drSub in drwTheory)
                    {
                        drwMarks = dtInternalMarks.Select("StudentId=" + studentId + " And SubjectId=" + drSub["SubjectId"].ToString());
                        markup.Append("<td nowrap='nowrap' align='center'>");
                        if (drwMarks.Length > 0)
                        {
                            // Stored codes become entry text again: -2 (no external) gives an
                            // empty box and -1 shows "A".
                            extMarks = drwMarks[0]["EMarks"].ToString();
                            markup.Append("<input type='text' style='width:20px;' value='" + drwMarks[0]["IMarks"].ToString() + "'/>&nbsp;");
                            markup.Append("<input type='text' style='width:20px' value='");
                            if (extMarks != "-2")
                            {
                                markup.Append(extMarks == "-1" ? "A" : extMarks);
                            }
                            markup.Append("'>");
                        }
                        else
                        {
                            markup.Append("<input type='text' style='width:20px;'/>&nbsp;");
                            markup.Append("<input type='text' style='width:20px'>");
                        }
                        markup.Append("</td>");
                    }
                    foreach (DataRow drSub in drwLab)
                    {
                        drwMarks = dtInternalMarks.Select("StudentId=" + studentId + " And SubjectId=" + drSub["SubjectId"].ToString());
                        markup.Append("<td nowrap='nowrap' align='center'>");
                        if (drwMarks.Length > 0)
                        {
                            extMarks = drwMarks[0]["EMarks"].ToString();
                            markup.Append("<input type='text' style='width:20px;' value='" + drwMarks[0]["IMarks"].ToString() + "'/>&nbsp;");
                            markup.Append("<input type='text' style='width:20px' value='");
                            if (extMarks != "-2")
                            {
                                markup.Append(extMarks == "-1" ? "A" : extMarks);
                            }
                            markup.Append("'>");
                        }
                        else
                        {
                            markup.Append("<input type='text' style='width:20px;'/>&nbsp;");
                            markup.Append("<input type='text' style='width:20px'>");
                        }
                        markup.Append("</td>");
                    }
                    // Other subject types get classes im and em on their boxes; with existing
                    // marks only the internal box has a class.
                    foreach (DataRow drSub in drwOtherSubjects)
                    {
                        markup.Append("<td nowrap='nowrap' align='center'>");
                        drwMarks = dtInternalMarks.Select("StudentId=" + studentId + " And SubjectId=" + drSub["SubjectId"].ToString());
                        if (drwMarks.Length > 0)
                        {
                            extMarks = drwMarks[0]["EMarks"].ToString();
                            markup.Append("<input type='text' class='im' style='width:20px;' value='" + drwMarks[0]["IMarks"].ToString() + "'/>&nbsp;");
                            markup.Append("<input type='text' style='width:20px' value='");
                            if (extMarks != "-2")
                            {
                                markup.Append(extMarks == "-1" ? "A" : extMarks);
                            }
                            markup.Append("'>");
                        }
                        else
                        {
                            markup.Append("<input type='text' class='im' style='width:20px;'/>&nbsp;");
                            markup.Append("<input type='text' class='em' style='width:20px'>");
                        }
                        markup.Append("</td>");
                    }
                    markup.Append("</tr>");
                    sno++;

                }
                markup.Append("</tbody>");
                markup.Append("</table></div><br>");
                markup.Append("<input type='button' value='Save' onclick='saveMarks()' class='buttonStyle'/>&nbsp;");
                markup.Append("<input type='button' value='Cancel' onclick='onCancelClick()' class='buttonStyle'/>");
            }
        }
        else
        {
            markup.Append("<div class='style24'>Sorry, database error</div>");
        }
        return markup.ToString();
    }

    /// <summary>
    /// Saves marks posted from the autonomous grid. arrSubjectId holds each column's dropdown value
    /// (0 when none). arrIMarks[i] and arrEMarks[i] hold comma-separated numeric codes for student
    /// arrStudentId[i], one per column. It records the held month and year, reloads, checks the
    /// supplementary rule, finds the held serial and updates or adds a table 2 row per student and
    /// subject with marks, credits, result and short name. Failures are collected,
    /// SaveExternalMarks runs the delete statement and stores everything, and SaveAnalysis follows
    /// for regular exams.
    /// </summary>
    [Ajax.AjaxMethod]
    public string SaveMarks(int CourseId, int BranchId, int SemesterId, int MarksSemester, bool AllowNew, int batch,
        string examType, int heldMonth, int heldYear, int[] arrSubjectId, int[] arrStudentId, string[] arrIMarks, string[] arrEMarks)
    {
        string output = string.Empty;
        //arrSubjectId length is always constant  for a single student because of dropdown subjects are same for all students
        try
        {
            objAdmin = new CAPAdminDAL();
            //save held details.
            output = objAdmin.SaveExamHeldMonthYear(CourseId, batch, MarksSemester, char.Parse(examType),
                heldMonth, heldYear);
            if (output == string.Empty)
            {
                string tableName = string.Empty;
                DataSet ds = objAdmin.GetExamRegisteredStudents(CourseId, BranchId, SemesterId, 0,MarksSemester, out tableName, batch);
                if(ds!=null && ds.Tables.Count >= 5)
                {
                    DataTable dtStudent = ds.Tables[0];
                    DataTable dtSubject = ds.Tables[1];
                    DataTable dtExternalMarks = ds.Tables[2];
                    DataTable dtInternalMarks = ds.Tables[3];
                    DataTable dtHeldHeadInfo = ds.Tables[4];
                    output = string.Empty;
                    //check whether regular marks are posted or not if supplementary
                    DataRow[] drRegularRow = null;
                    // A supplementary save is refused until some regular held row exists.
                    if (examType == "S")
                    {
                        drRegularRow = dtHeldHeadInfo.Select("examtype='R'");
                        if (drRegularRow.Length == 0)
                        {
                            output = "Please post first regula marks";
                        }
                    }
                    if (output == string.Empty)
                    {
                        int heldSernoFetched = 0;
                        // Only a held row matching exam type, month and year gives a serial
                        // number; zero means none, and the method reports "No held details".
                        drRegularRow = dtHeldHeadInfo.Select("examtype='" + examType + "' and heldmonth=" + heldMonth + " and heldyear=" + heldYear);
                        if (drRegularRow.Length > 0)
                        {
                            heldSernoFetched = Convert.ToInt32(drRegularRow[0]["heldserialno"]);
                        }
                        if (heldSernoFetched > 0)
                        {
                            DataTable dtMarks = new DataTable();
                            dtMarks.Columns.Add("StudentId", typeof(int));
                            dtMarks.Columns.Add("SubjectId", typeof(short));
                            dtMarks.Columns.Add("MarksObtained", typeof(short));
                            dtMarks.Columns.Add("held_serialno", typeof(int));
                            StringBuilder sbInternalQuery = new StringBuilder();
                            // Grows into two deletes in one string, for example "Delete From T
                            // Where SemesterId=3 Delete From tblSupplyMarks Where held_serialno=7
                            // And SubjectId In(0,12,15) And StudentId In(0,101,102)". The leading
                            // 0 lets every id be appended with a comma in front.
                            sbInternalQuery.Append("Delete From " + tableName + " Where SemesterId=" + MarksSemester + " Delete From tblSupplyMarks Where ");
                            sbInternalQuery.Append(" held_serialno=" + heldSernoFetched);
                            sbInternalQuery.Append(" And SubjectId In(0");
                            // Per-column values from table 1: internal, external and aggregate
                            // pass marks, credits and short name. A column with subject 0, or a
                            // subject not found, keeps zeros and a null name.
                            int[] arrSubjectIdIntPassMarks = new int[arrSubjectId.Length];
                            int[] arrSubjectIdExtPassMarks = new int[arrSubjectId.Length];
                            int[] arrSubjectIdAgggregtePassMarks = new int[arrSubjectId.Length];
                            decimal[] arrSubjectCredits = new decimal[arrSubjectId.Length];
                            string[] arrSubjectIdShortNames = new string [arrSubjectId.Length];
                            for (int i = 0; i < arrSubjectId.Length; i++)
                            {
                                if (arrSubjectId[i] > 0)
                                {
                                    DataRow[] drowSubjectDetails = dtSubject.Select("SubjectId=" + arrSubjectId[i]);
                                    if (drowSubjectDetails.Length > 0)
                                    {
                                        arrSubjectIdIntPassMarks[i] = Convert.ToInt16(drowSubjectDetails[0]["intpassmarks"]);
                                        arrSubjectIdExtPassMarks[i] = Convert.ToInt16(drowSubjectDetails[0]["extpassmarks"]);
                                        arrSubjectIdAgggregtePassMarks[i] = Convert.ToInt16(drowSubjectDetails[0]["totalpassmarks"]);
                                        arrSubjectIdShortNames[i] = drowSubjectDetails[0]["ShortForm"].ToString();
                                        arrSubjectCredits[i] =Convert .ToDecimal (drowSubjectDetails[0]["Credits"]);
                                    }
                                    sbInternalQuery.Append("," + arrSubjectId[i].ToString());
                                }
                            }
                            sbInternalQuery.Append(") And StudentId In(0");
                            for (int i = 0; i < arrStudentId.Length; i++)
                            {
                                // Trailing commas are trimmed before splitting, so "18,-1,25,"
                                // gives three values for three columns.
                                string[] arrTempIMarks = arrIMarks[i].TrimEnd(',').Split(',');
                                string[] arrTempEMarks = arrEMarks[i].TrimEnd(',').Split(',');
                                DataRow drowToUpdate = null;
                                for (int j = 0; j < arrSubjectId.Length; j++)
                                {
                                    if (arrSubjectId[j] > 0)
                                    {
                                        int IMarks = Convert.ToInt16(arrTempIMarks[j]);//for absentees we store in db as -1...
                                        int EMarks = Convert.ToInt16(arrTempEMarks[j]);//if emarks=-2,student not reg to avoid check marks limit...
                                        // Entries coded -3 are skipped entirely: no row is touched
                                        // for that student and subject.
                                        if (EMarks != -3)
                                        {
                                            DataRow[] drowRow = dtExternalMarks.Select("StudentId=" + arrStudentId[i] +
                                                " And SubjectId=" + arrSubjectId[j]);
                                            // A pair with no row in table 2 gets a new row;
                                            // otherwise the loaded row is updated in place.
                                            if (drowRow.Length == 0)
                                            {
                                                drowToUpdate = dtExternalMarks.NewRow();
                                                drowToUpdate["StudentId"] = arrStudentId[i];
                                                drowToUpdate["SemesterId"] = MarksSemester;
                                                drowToUpdate["SubjectId"] = arrSubjectId[j];
                                            }
                                            else
                                            {
                                                drowToUpdate = drowRow[0];
                                            }
                                            drowToUpdate["IMarks"] = IMarks;
                                            drowToUpdate["EMarks"] = EMarks;
                                            char result = '-';
                                            // Worked case with internal pass 10, external pass 21
                                            // and aggregate 35. IMarks 15 and EMarks 22 total 37
                                            // and pass, taking the subject's credits. EMarks 20
                                            // fails, sets credits 0 and adds a failure row with
                                            // MarksObtained 20. An absent external (-1) fails
                                            // whenever the external pass mark is zero or more.
                                            if (EMarks != -2)
                                            {
                                                if (IMarks >= arrSubjectIdIntPassMarks[j]
                                                    && EMarks >= arrSubjectIdExtPassMarks[j] &&
                                                    (IMarks + EMarks) >= arrSubjectIdAgggregtePassMarks[j])
                                                {
                                                    drowToUpdate["Credits"] = arrSubjectCredits[j];
                                                    result = 'P';
                                                }
                                                else
                                                {
                                                    result = 'F';
                                                    drowToUpdate["Credits"] = 0;
                                                    DataRow drow = dtMarks.NewRow();
                                                    drow["StudentId"] = arrStudentId[i];
                                                    drow["SubjectId"] = arrSubjectId[j];
                                                    drow["MarksObtained"] = EMarks;
                                                    drow["held_serialno"] = heldSernoFetched;
                                                    dtMarks.Rows.Add(drow);
                                                }
                                            }
                                            else
                                            {
                                                //-2 means no external check whether student registered or not for supply so we nee to check int pasee
                                                if (IMarks >= arrSubjectIdIntPassMarks[j])
                                                {
                                                    result = 'P';
                                                }
                                                else
                                                {
                                                    result = 'F';
                                                }
                                                //External credits 
                                                drowToUpdate["Credits"] = arrSubjectCredits[j];
                                            }
                                            // Short name and result are written in both branches.
                                            drowToUpdate["ShortName"] = arrSubjectIdShortNames[j];
                                            drowToUpdate["Result"] = result;
                                            // New rows get the current held serial. The lookup by
                                            // "result" finds the "Result" column just set, because
                                            // DataRow column lookup falls back to a
                                            // case-insensitive match. So an existing row moves to
                                            // this held serial only when it fails now.
                                            if (drowRow.Length == 0)
                                            {
                                                drowToUpdate["held_serialno"] = heldSernoFetched;
                                                dtExternalMarks.Rows.Add(drowToUpdate);
                                            }
                                            //This is for update..when admin wants to update the fail details for repeated students...
                                            else if (drowToUpdate["result"].ToString().ToUpper() == "F")
                                            {
                                                drowToUpdate["held_serialno"] = heldSernoFetched;
                                            }
                                        }
                                    }
                                }
                                // Every posted student joins the StudentId list, even one whose
                                // entries were all skipped.
                                sbInternalQuery.Append("," + arrStudentId[i].ToString());
                                // Accepting changes per student leaves no pending row states in
                                // the table handed to SaveExternalMarks.
                                dtExternalMarks.AcceptChanges();
                            }
                            sbInternalQuery.Append(")");
                            // The count includes rows loaded from the database, so the table is
                            // saved even if no posted entry changed it.
                            if (dtExternalMarks.Rows.Count > 0)
                            {
                                output = objAdmin.SaveExternalMarks(dtExternalMarks, dtMarks, tableName, sbInternalQuery.ToString(),
                                    char.Parse(examType), batch);
                                if (examType == "R" && output == string.Empty)
                                {
                                    output = SaveAnalysis(CourseId, BranchId, SemesterId, MarksSemester, batch);
                                }
                            }
                            else
                            {
                                output = "Couldn't save marks";
                            }
                        }
                        else
                        {
                            output = "No held details";
                        }
                    }
                }
                else
                {
                    output = "Error while getting details";
                }
            }
        }
        catch (Exception e)
        {
            // Any exception, including a value that is not a number, returns only its message; the
            // held record written earlier remains.
            output = e.Message;
        }
        return output;
    }

    /// <summary>
    /// Renders the supplementary entry grid for the autonomous scheme, loading with mode 'M'. Table
    /// 3 then holds stored marks rows with credits, and only subjects appearing there get a header
    /// column: a disabled dropdown with that subject selected. Only students with at least one
    /// zero-credit row are listed. Each failed subject shows a disabled internal box and a red
    /// external box with the stored mark ("A" for -1); other subjects get an empty cell.
    /// </summary>
    [Ajax.AjaxMethod]
    public string ShowStudentsToSupplyMarksEntry(int CourseId, int BranchId, int SemesterId, int Section, int MarksSemester,
        bool AllowNew, int batch)
    {
        objAdmin = new CAPAdminDAL();
        string tableName = "";
        DataSet dsStudents = objAdmin.GetExamRegisteredStudents(CourseId, BranchId, SemesterId, 0, MarksSemester, 
                out tableName, batch, 'M');//For supply we pass mandatory M to avoid selecting of alread marks[May be some data exists..]
        StringBuilder markup = new StringBuilder();
        int dscount = dsStudents.Tables.Count;
        if (dsStudents != null && dscount >= 5)
        {
            DataTable dtStudents = dsStudents.Tables[0];
            DataTable dtAllSubjects = dsStudents.Tables[1];
            DataTable dtRegSubjects = dsStudents.Tables[2];
            DataTable dtSupplyMarks = dsStudents.Tables[3];

            markup.Append("<table class='popupTable' cellpadding='2' cellspacing='0'>");
            markup.Append("<tr><td valign='top' align='left'>");
            markup.Append("<ul>");
            markup.Append("<li>Enter 'A' for absentees</li>");
            markup.Append("<li>Internal Marks:First textbox on each subject</li>");
            markup.Append("<li>External Marks:Second textbox each on subject</li>");
            markup.Append("</ul>");
            markup.Append("</td>");
            markup.Append("<td>");
            markup.Append(ShowSupplyMonthAndYears(dsStudents.Tables[4]));
            markup.Append("</td>");
            markup.Append("</tr>");
            markup.Append("</table><br/>");
            markup.Append("<div  id='divStudents' style='width:1000px;overflow-x:scroll'>");
            markup.Append("<table   cellspacing='1' id='tblStudents' cellpadding='2' class='popupTable'>");
            markup.Append("<tr class='gvHeaderStyle' align='left' id='trHead'><td >S.No</td><td style='width:100px'>R.No</td><td style='display:none;'>S.Name</td>");

            DataRow[] drowTheory = dtAllSubjects.Select("SubjectType='T'", "displayorder");
            DataRow[] drowLab = dtAllSubjects.Select("SubjectType='L'", "displayorder");
            DataRow[] drowOtherSubjects = dtAllSubjects.Select("SubjectType<>'T' And SubjectType<>'L'", "displayorder");
            DataRow[] drowMarks = null;
            DataRow drow = null;
            DataTable dtSupplySubjects = new DataTable();
            // Clone copies only the schema, so dtSupplySubjects collects just the subjects given a
            // header column, in header order. The row loop follows that same order.
            dtSupplySubjects = dtAllSubjects.Clone();
            System.IO.StringWriter sw = null;
            HtmlTextWriter writer = null;
            DropDownList ddlSubjects = new DropDownList();
            ddlSubjects.DataTextField = "ShortForm";
            ddlSubjects.DataValueField = "SubjectId";
            ddlSubjects.DataSource = dtAllSubjects;
            ddlSubjects.DataBind();
            // Kept disabled throughout, so the header only shows the chosen subject.
            ddlSubjects.Enabled = false;
            string markupDropdown = string.Empty;
            int TheoryMax = -1;
            int index = 0;
            DataRow[] drwDummy = dtSupplyMarks.Select("SubjectType='T'");
            foreach (DataRow dr in drowTheory)
            {
                TheoryMax = Convert.ToInt16(dr["extmaxmarks"]);
                drowMarks = dtSupplyMarks.Select("SubjectId=" + dr["SubjectId"].ToString());
                if (drowMarks.Length > 0)
                {
                    //However index of subeject type is alredy pointing to proper subject..just it has to take in dropdown
                    index = ddlSubjects.Items.IndexOf(ddlSubjects.Items.FindByValue(dr["SubjectId"].ToString()));
                    ddlSubjects.SelectedIndex = index;
                    // The selected item's title carries the subject's external maximum.
                    ddlSubjects.Items[index].Attributes.Add("title", TheoryMax.ToString());
                    sw = new System.IO.StringWriter();
                    writer = new HtmlTextWriter(sw);
                    ddlSubjects.RenderControl(writer);
                    markupDropdown = writer.InnerWriter.ToString();
                    markup.Append("<td>" + markupDropdown + "</td>");
                    drow = dtSupplySubjects.NewRow();
                    drow["SubjectId"] = dr["SubjectId"];
                    drow["ShortForm"] = dr["ShortForm"];
                    dtSupplySubjects.Rows.Add(drow);
                }
            }
            DataRow[] drwLabMarks = dtSupplyMarks.Select("SubjectType='L'");
            TheoryMax = -1;
            foreach (DataRow dr in drowLab)
            {
                TheoryMax = Convert.ToInt16(dr["extmaxmarks"]);
                drowMarks = dtSupplyMarks.Select("SubjectId=" + dr["SubjectId"].ToString());
                if (drowMarks.Length > 0)
                {
                    //However index of subeject type is alredy pointing to proper subject..just it has to take in dropdown
                    index = ddlSubjects.Items.IndexOf(ddlSubjects.Items.FindByValue(dr["SubjectId"].ToString()));
                    ddlSubjects.SelectedIndex = index;
                    ddlSubjects.Items[index].Attributes.Add("title", TheoryMax.ToString());
                    sw = new System.IO.StringWriter();
                    writer = new HtmlTextWriter(sw);
                    ddlSubjects.RenderControl(writer);
                    markupDropdown = writer.InnerWriter.ToString();
                    markup.Append("<td>" + markupDropdown + "</td>");
                    drow = dtSupplySubjects.NewRow();
                    drow["SubjectId"] = dr["SubjectId"];
                    drow["ShortForm"] = dr["ShortForm"];
                    dtSupplySubjects.Rows.Add(drow);
                }
            }
            foreach (DataRow dr in drowOtherSubjects)
            {
                TheoryMax = Convert.ToInt16(dr["extmaxmarks"]);
                drowMarks = dtSupplyMarks.Select("SubjectId=" + dr["SubjectId"].ToString());
                if (drowMarks.Length > 0)
                {
                    //However index of subeject type is alredy pointing to proper subject..just it has to take in dropdown
                    index = ddlSubjects.Items.IndexOf(ddlSubjects.Items.FindByValue(dr["SubjectId"].ToString()));
                    ddlSubjects.SelectedIndex = index;
                    ddlSubjects.Items[index].Attributes.Add("title", TheoryMax.ToString());
                    sw = new System.IO.StringWriter();
                    writer = new HtmlTextWriter(sw);
                    ddlSubjects.RenderControl(writer);
                    markupDropdown = writer.InnerWriter.ToString();
                    markup.Append("<td>" + markupDropdown + "</td>");
                    drow = dtSupplySubjects.NewRow();
                    drow["SubjectId"] = dr["SubjectId"];
                    drow["ShortForm"] = dr["ShortForm"];
                    dtSupplySubjects.Rows.Add(drow);
                }
            }
            markup.Append("</tr>");
            bool markSubject ;
            {
                int sno = 1;
                foreach (DataRow dr in dtStudents.Rows)
                {
                    int studentId = Convert.ToInt32(dr["StudentId"]);
                    // Students with no zero-credit row are left out entirely, so serial numbers
                    // count only listed students.
                    drowMarks = dtSupplyMarks.Select("StudentId=" + studentId + " And Credits=0");
                    if (drowMarks.Length > 0)
                    {
                        markup.Append("<tr align='left' title='" + dr["RollNo"].ToString() + ", " + dr["StudentName"].ToString() + "'><td>" + sno + "</td>");
                        markup.Append("<td name='" + studentId.ToString( ) + "'><input type='text' readonly='readonly' style='width:75px' title='" + studentId +
                            "' value='" + dr["RollNo"] + "'/></td>");
                        markup.Append("<td style='display:none'>" + dr["StudentName"].ToString() + "</td>");
                        foreach (DataRow drowSubject in dtSupplySubjects.Rows)
                        {
                            //This is the point where for each row we see whether subjects exist in failed list..or not..if exist..then take.
                            //otherwise dummy textboxs.
                            markSubject = false;
                            // Looks for this header subject among the student's zero-credit rows;
                            // the first match renders the boxes.
                            foreach (DataRow drSupply in drowMarks)
                            {
                                if (drowSubject["SubjectId"].ToString() == drSupply["SubjectId"].ToString())
                                {
                                    markup.Append("<td nowrap='nowrap'>");
                                    markup.Append("<input type='text' style='width:20px' disabled='disabled' value='" + drSupply["IMarks"].ToString() + "'>");
                                    markup.Append("<input type='text' style='width:20px;background-color:Red;color:White' value='");
                                    if (drSupply["EMarks"].ToString() == "-1")
                                    {
                                        markup.Append("A");
                                    }
                                    else
                                    {
                                        markup.Append(drSupply["EMarks"].ToString());
                                    }
                                    markup.Append("'>");
                                    markup.Append("</td>");
                                    markSubject = true;
                                    break;
                                }
                            }
                            if (!markSubject)
                            {
                                markup.Append("<td></td>");
                            }
                        }
                        markup.Append("</tr>");
                        sno++;
                    }
                }
                markup.Append("</table></div></br>");
                markup.Append("<input type='button' value='Save' onclick='saveMarks()' class='buttonStyle'/>&nbsp;");
                markup.Append("<input type='button' value='Cancel' onclick='_onCancelClick()' class='buttonStyle'/>");
            }
        }
        else
        {
            markup.Append("<span class='style='24'>Sorry, database error...</span>");
        }
        return markup.ToString();
    }

    /// <summary>
    /// Imports autonomous marks from a sheet with RollNo, Subject, IMarks, EMarks and Credits. It
    /// writes the held record, reloads in mode 'M', checks the supplementary rule and held serial,
    /// and builds the delete statement from the distinct subject codes. Each sheet row then updates
    /// or adds a table 3 row with marks, credits and result, listing failures in dtMarks.
    /// SaveExternalMarks stores it all, with SaveAnalysis for regular exams; an unknown roll number
    /// or code, or an external mark over the maximum, returns at once with nothing saved except the
    /// held record.
    /// </summary>
    [Ajax.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string ImportJNTUMarks(int courseId, int branchId, int semesterId, int marksSemester, string fileExtension, string sheetName,
        string examType, int batch,int heldMonth,int heldYear)
    {
        sheetName = (sheetName ?? string.Empty).Replace("]", string.Empty);
        objAdmin = new CAPAdminDAL();
        string output = string.Empty;
        output = objAdmin.SaveExamHeldMonthYear(courseId, batch, marksSemester, char.Parse(examType),
                heldMonth, heldYear);
        if (output == string.Empty)
        {
            string tableName = string.Empty;
            DataSet ds;
            int returnTables;
            try
            {
                ds = objAdmin.GetExamRegisteredStudents(courseId, branchId, semesterId, 0, marksSemester, out tableName, batch,'M');
                returnTables = ds.Tables.Count;
                if (ds != null && returnTables >= 5)
                {
                    DataTable dtStudents = ds.Tables[0];
                    DataTable dtSubject = ds.Tables[1];
                    DataTable dtExternalMarks = ds.Tables[2];
                    DataTable dtInternalMarks = ds.Tables[3];
                    DataTable dtHeldHeadInfo = ds.Tables[4];
                    output = string.Empty;
                    //check whether regular marks are posted or not if supplementary
                    DataRow[] drRegularRow = null;
                    if (examType == "S")
                    {
                        drRegularRow = dtHeldHeadInfo.Select("examtype='R'");
                        if (drRegularRow.Length == 0)
                        {
                            output = "Please post first regula marks";
                        }
                    }
                    if (output == string.Empty)
                    {
                        int heldSernoFetched = 0;
                        drRegularRow = dtHeldHeadInfo.Select("examtype='" + examType + "' and heldmonth=" + heldMonth + " and heldyear=" + heldYear);
                        if (drRegularRow.Length > 0)
                        {
                            heldSernoFetched = Convert.ToInt32(drRegularRow[0]["heldserialno"]);
                        }
                        if (heldSernoFetched > 0)
                        {
                            string physicalPath = GetImportFilePath(fileExtension);
                            // IMEX=1 with ImportMixedTypes=Text returns mixed columns as text, so
                            // marks arrive as strings such as "AB" or "35".
                            string connectionString = "Provider=Microsoft.Jet.OlEDB.4.0;data source=" + physicalPath +
                                ";Extended Properties=\"Excel 8.0;IMEX=1;HDR=YES;TypeGuessRows=0;ImportMixedTypes=Text\"";
                            using (OleDbConnection conn = new OleDbConnection(connectionString))
                            {
                                conn.Open();
                                string query = "Select * From [" + sheetName + "$]";
                                OleDbDataAdapter da = new OleDbDataAdapter(query, conn);
                                DataTable dtFailedData = new DataTable();
                                da.SelectCommand.CommandText = query;
                                da.Fill(dtFailedData);
                                if (dtFailedData.Rows.Count > 0)
                                {
                                    foreach(DataRow dr in dtFailedData.Rows)
                                    {
                                        // CR-LF pairs and surrounding spaces are removed so the
                                        // values match RollNo and SubjectCode exactly in the
                                        // filters below.
                                        dr["RollNo"] = dr["RollNo"].ToString().Replace(Environment.NewLine, "").Trim();
                                        dr["Subject"] = dr["Subject"].ToString().Replace(Environment.NewLine, "").Trim();
                                    }
                                    dtFailedData.AcceptChanges();
                                    DataRow[] drwSubjectsByCode = null;
                                    DataTable dtMarks = new DataTable();
                                    dtMarks.Columns.Add("StudentId", typeof(int));
                                    dtMarks.Columns.Add("SubjectId", typeof(short));
                                    dtMarks.Columns.Add("MarksObtained", typeof(short));
                                    dtMarks.Columns.Add("held_serialno", typeof(int));
                                    StringBuilder sbInternalQuery = new StringBuilder();
                                    // Unlike SaveMarks, no StudentId list is added, so the
                                    // supply-marks delete covers every student for this held
                                    // serial and the subjects found in the sheet.
                                    sbInternalQuery.Append("Delete From " + tableName + " Where SemesterId=" + marksSemester + " Delete From tblSupplyMarks Where ");
                                    sbInternalQuery.Append(" held_serialno=" + heldSernoFetched);
                                    sbInternalQuery.Append(" And SubjectId In(0");
                                    DataView dv1 = dtFailedData.DefaultView;
                                    // Distinct subject codes from the sheet. Codes not registered
                                    // are left out here and then stop the import in the row loop.
                                    DataTable dtSubCodeGroup = dv1.ToTable(true, "Subject");
                                    foreach (DataRow dr in dtSubCodeGroup.Rows)
                                    {
                                        drwSubjectsByCode = dtSubject.Select("SubjectCode='" + dr["Subject"].ToString() + "'");
                                        if (drwSubjectsByCode.Length > 0)
                                        {
                                            sbInternalQuery.Append("," + drwSubjectsByCode[0]["SubjectId"].ToString());
                                        }
                                    }
                                    sbInternalQuery.Append(")");
                                    string rollNo = string.Empty;
                                    int studentId = 0;
                                    foreach (DataRow dr in dtFailedData.Rows)
                                    {
                                        // Rows with a blank roll number are skipped.
                                        if (dr["RollNo"].ToString().Trim() != string.Empty)
                                        {
                                            // Consecutive rows with the same roll number reuse the
                                            // last student id; a roll number that comes back later
                                            // is simply looked up again.
                                            if (rollNo != dr["RollNo"].ToString().Trim())
                                            {
                                                rollNo = dr["RollNo"].ToString().Trim();
                                                drwSubjectsByCode = dtStudents.Select("RollNo='" + rollNo + "'");
                                                if (drwSubjectsByCode.Length > 0)
                                                {
                                                    studentId = Convert.ToInt32(drwSubjectsByCode[0]["StudentId"]);
                                                }
                                                else
                                                {
                                                    return "Roll.No " + rollNo + " doesn't exist in ECAP";
                                                }
                                            }
                                            drwSubjectsByCode = dtSubject.Select("SubjectCode='" + dr["Subject"].ToString() + "'");
                                            if (drwSubjectsByCode.Length > 0)
                                            {
                                                char subjectType = Convert.ToChar(drwSubjectsByCode[0]["SubjectType"]);
                                                int subjectId = Convert.ToInt16(drwSubjectsByCode[0]["SubjectId"]);
                                                int intPassMarks = Convert.ToInt16(drwSubjectsByCode[0]["intpassmarks"]);
                                                int extMaxMarks = Convert.ToInt16(drwSubjectsByCode[0]["extmaxmarks"]);
                                                int extPassMarks = Convert.ToInt16(drwSubjectsByCode[0]["extpassmarks"]);
                                                int totalPassMarks = Convert.ToInt16(drwSubjectsByCode[0]["totalpassmarks"]);
                                                bool allow = true;
                                                if (allow)
                                                {
                                                    string abbName = drwSubjectsByCode[0]["shortform"].ToString();
                                                    decimal defaultCredits = 0;
                                                    if (drwSubjectsByCode[0]["credits"] != DBNull.Value)
                                                    {
                                                        defaultCredits = Convert.ToDecimal(drwSubjectsByCode[0]["credits"]);
                                                    }
                                                    // Existing marks rows are keyed by student and
                                                    // subject; a missing pair becomes a new row for this
                                                    // semester.
                                                    drwSubjectsByCode = dtInternalMarks.Select("StudentId=" + studentId + " And SubjectId=" + subjectId);
                                                    DataRow drwToInsert = null;
                                                    if (drwSubjectsByCode.Length == 0)
                                                    {
                                                        drwToInsert = dtInternalMarks.NewRow();
                                                        drwToInsert["StudentId"] = studentId;
                                                        drwToInsert["SemesterId"] = marksSemester;
                                                        drwToInsert["SubjectId"] = subjectId;
                                                    }
                                                    else
                                                    {
                                                        drwToInsert = drwSubjectsByCode[0];
                                                    }
                                                    //External Marks
                                                    decimal credits = 1;
                                                    if (dr["Credits"].ToString().Trim() != String.Empty)
                                                    {
                                                        credits = Convert.ToDecimal (dr["Credits"]);
                                                    }
                                                    // An empty external cell gives -2 (no external
                                                    // exam), and "A" or "AB" give -1. Any other text
                                                    // must be a 16-bit number, or the catch block
                                                    // returns the conversion message.
                                                    int EMarks = -2;
                                                    string strEMarks = dr["EMarks"].ToString().Trim().ToUpper();
                                                    if (strEMarks == "A" || strEMarks == "AB")
                                                    {
                                                        EMarks = -1;
                                                    }
                                                    else if (strEMarks != String.Empty)
                                                    {
                                                        EMarks = Convert.ToInt16(strEMarks);
                                                    }
                                                    int IMarks = 0;
                                                    // An empty internal cell gives 0; "A" or "AB" give
                                                    // -1.
                                                    if (dr["Imarks"].ToString().Trim() != String.Empty)
                                                    {
                                                        if (dr["Imarks"].ToString().Trim().ToUpper() == "A" || dr["Imarks"].ToString().Trim().ToUpper()=="AB")
                                                        {
                                                            IMarks = -1;
                                                        }
                                                        else
                                                        {
                                                            IMarks =Convert.ToInt16 (dr["imarks"]);
                                                        }
                                                    }

                                                    DataRow[] drMinMaxMarks = dtExternalMarks.Select("SubjectType='" + subjectType + "'");
                                                    char result = '-';
                                                    // Checked before the pass rules. The codes -1 and -2
                                                    // get through whenever the maximum is zero or more.
                                                    if (EMarks > extMaxMarks)
                                                    {
                                                        return "Max.Marks should be " + extMaxMarks + " for " + dr["RollNo"].ToString() + ", " + dr["Subject"].ToString();
                                                    }
                                                    if (EMarks != -2)
                                                    {
                                                        // With internal pass 10, external pass 21 and
                                                        // aggregate 35, marks 16 and 20 total 36 but fail on
                                                        // the external minimum, so credits become 0 and the
                                                        // result is 'F'.
                                                        if (IMarks < intPassMarks || EMarks < extPassMarks || IMarks + EMarks < totalPassMarks)
                                                        {
                                                            credits = 0;
                                                            result = 'F';
                                                        }
                                                        else
                                                        {
                                                            result = 'P';
                                                            if (credits == 0 || dr["Credits"].ToString().Trim() == String.Empty)
                                                                credits = defaultCredits;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        //external absent...so we checked only int pass marks
                                                        if (IMarks < intPassMarks)
                                                        {
                                                            // With no external mark, only the internal minimum
                                                            // decides, and a pass takes the subject's credits.
                                                            result = 'F';
                                                        }
                                                        else
                                                        {
                                                            result = 'P';
                                                            //ext. credits get
                                                            credits = defaultCredits;
                                                        }
                                                    }
                                                    drwToInsert["IMarks"] = IMarks;
                                                    drwToInsert["EMarks"] = EMarks;
                                                    drwToInsert["Credits"] = credits;
                                                    drwToInsert["Result"] = result;
                                                    // New rows receive the held serial and are added. An
                                                    // existing row takes this held serial only when its
                                                    // new result is 'F', through the case-insensitive
                                                    // column lookup.
                                                    if (drwSubjectsByCode.Length == 0)
                                                    {
                                                        drwToInsert["held_serialno"] = heldSernoFetched;
                                                        dtInternalMarks.Rows.Add(drwToInsert);
                                                    }
                                                    //This is for update..when admin wants to update the fail details for repeated students...
                                                    else if (drwToInsert["result"].ToString().ToUpper() == "F")
                                                    {
                                                        drwToInsert["held_serialno"] = heldSernoFetched;
                                                    }
                                                    // Each failure is listed with the external code as
                                                    // MarksObtained, so -1 or -2 can appear there.
                                                    if (result == 'F')
                                                    {
                                                        DataRow drwFailedStudents = dtMarks.NewRow();
                                                        drwFailedStudents["StudentId"] = studentId;
                                                        drwFailedStudents["SubjectId"] = subjectId;
                                                        drwFailedStudents["MarksObtained"] = EMarks;
                                                        drwFailedStudents["held_serialno"] = heldSernoFetched;
                                                        dtMarks.Rows.Add(drwFailedStudents);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                return "Subject code " + dr["Subject"].ToString() + " doesn't exist in ECAP";
                                            }
                                        }
                                    }
                                    // The count includes rows already loaded into table 3, so rows
                                    // from earlier postings are passed on as well.
                                    if (dtInternalMarks.Rows.Count > 0)
                                    {
                                        output = objAdmin.SaveExternalMarks(dtInternalMarks, dtMarks, tableName, sbInternalQuery.ToString(),
                                            char.Parse(examType), batch);
                                        if (examType == "R" && output == string.Empty)
                                        {
                                            output = SaveAnalysis(courseId, branchId, semesterId, marksSemester, batch);
                                        }
                                    }
                                    else
                                    {
                                        output = "Error while add marks...";
                                    }
                                }
                                else
                                {
                                    output = "No marks in excel sheet";
                                }
                            }
                        }
                        else
                        {
                            output = "No held details";
                        }
                    }
                }
                else
                {
                    output = "Error while getting details";
                }
            }
            catch (Exception e)
            {
                output = e.Message;
            }
        }
        return output;
    }

    /// <summary>
    /// Returns a small table with one line per held month/year row, showing the month as its
    /// number. With no rows it returns an empty string and nothing is shown.
    /// </summary>
    private string ShowSupplyMonthAndYears(DataTable DtMonthAndYear)
    {
        StringBuilder markup = new StringBuilder();
        if (DtMonthAndYear.Rows.Count > 0)
        {
            markup.Append("<table cellpadding='2' cellspacing='0' id='tblMonthYear' class='popupTable'>");
            markup.Append("<tr class='gvHeaderStyle'><td colspan='2' align='left'>Previous Held Details</td></tr>");
            markup.Append("<tr class='gvHeaderStyle'><td align='center'>Month</td><td align='center'>Year</td></tr>");
            foreach (DataRow dr in DtMonthAndYear.Rows)
            {
                markup.Append("<tr><td>" + dr["HeldMonth"].ToString() + "</td>");
                markup.Append("<td>" + dr["HeldYear"].ToString() + "</td>");
                markup.Append("</tr>");
            }
            markup.Append("</table>");
        }
        return markup.ToString();
    }
    #endregion

    #region UTILITY

    /// <summary>
    /// Builds the path of a session's uploaded import file: "EM_" plus the session id plus
    /// fileExtension, inside TempPhotos one level above the page. Both paths are normalized with
    /// GetFullPath, and the file's directory must equal the folder, compared without case. ".xls"
    /// is accepted, while "\..\..\a.xls" resolves outside the folder and raises ArgumentException.
    /// Session.SessionID needs session state, which the calling import methods request as
    /// ReadWrite.
    /// </summary>
    private string GetImportFilePath(string fileExtension)
    {
        string folder = Path.GetFullPath(HttpContext.Current.Server.MapPath("..\\TempPhotos"));
        string physicalPath = Path.GetFullPath(folder + "\\EM_" + Session.SessionID + fileExtension);
        if (!string.Equals(Path.GetDirectoryName(physicalPath), folder.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))
        {
            throw new ArgumentException("Invalid file extension", "fileExtension");
        }
        return physicalPath;
    }

    /// <summary>
    /// Rebuilds per-section, per-subject statistics from the stored marks after a regular save and
    /// writes them with SaveFacultyAnalysys. Table 0 gives each student's section, table 1 one row
    /// per student and subject with EMarks, Total and result, table 2 the subject names, and table
    /// 5 the faculty per subject and section. Exceptions are caught and returned as a message,
    /// since the caller's save has already completed.
    /// </summary>
    private string SaveAnalysis(int courseId, int branchId, int semesterId, int marksSemester,int batch)
    {
        //this is for faculty feedback
        //computed on
        //semester id
        //section id
        //subject id
        //no of reg:(no of registered i.e., eomarks is not null)
        //no of attend (eomarks is not null,no of failed(eomarks<maxmarksrequired)
        //average marks,maximum marks.
        string output = string.Empty;
        try
        {
            objAdmin = new CAPAdminDAL();
            string tableName = string.Empty;
            DataSet ds = objAdmin.GetExternalMarks(courseId, branchId, marksSemester, semesterId, true,out tableName,batch);
            if (ds != null)
            {
                DataTable dtAllInternalMarks = ds.Tables[0];
                DataTable dtAllSubjects = ds.Tables[2];
                DataTable dtAllStudents = ds.Tables[1];
                DataTable dtAllFaculty = ds.Tables[5];
                // The statistics go to the table named after the marks table with "Marks" replaced
                // by "FAnalysis", so "XMarks" becomes "XFAnalysis".
                tableName = tableName.Replace("Marks", "FAnalysis");

                DataView dv1 = dtAllInternalMarks.DefaultView;
                // Distinct sections come from table 0, so a section with no rows there gets no
                // statistics.
                DataTable dtDistinctSections = dv1.ToTable(true, "SectionId");

                DataTable dtf = new DataTable();
                dtf.Columns.Add("SemesterId", typeof(byte));
                dtf.Columns.Add("SectionId", typeof(byte));
                dtf.Columns.Add("SubjectName", System.Type.GetType("System.String"));
                dtf.Columns.Add("Faculty", System.Type.GetType("System.String"));
                dtf.Columns.Add("NoOfReg", System.Type.GetType("System.Int16"));
                dtf.Columns.Add("NoOfAttend", System.Type.GetType("System.Int16"));
                dtf.Columns.Add("NoOfPass", System.Type.GetType("System.Int16"));dtf.Columns.Add("HighMark", System.Type.GetType("System.Int16"));
                dtf.Columns.Add("facultyid", typeof(Int16));
                dtf.Columns.Add("subjectid", typeof(Int16));
                dtf.Columns.Add("minmarks", typeof(Int16));
                dtf.Columns.Add("avgmarks", typeof(Int16));
                dtf.Columns.Add("maxobtainedgrade", typeof(string));
                // A SectionId column is added to table 1 and filled from table 0 by StudentId, so
                // the section filters below can run on table 1 alone.
                dtAllStudents.Columns.Add("SectionId", typeof(Byte));
                foreach (DataRow d1 in dtAllInternalMarks.Rows)
                {
                    d1["RollNo"].ToString();
                    DataRow[] drwTemp = dtAllStudents.Select("StudentId='" + d1["StudentId"].ToString() + "'");
                    foreach (DataRow d2 in drwTemp) { d2["SectionId"] = d1["SectionId"]; }
                }
                dtAllStudents.AcceptChanges();
                {
                    DataView dv = dtAllStudents.DefaultView;
                    // Distinct subjects are taken across all sections, so every section gets a row
                    // for every subject, possibly with zero counts.
                    DataTable dtDistinctSubjects = dv.ToTable(true, "SubjectId");
                    {
                        foreach (DataRow dr3 in dtDistinctSections.Rows)
                        {
                            int sid = Convert.ToInt16(dr3["SectionId"]);
                            {
                                foreach (DataRow d1 in dtDistinctSubjects .Rows)
                                {
                                    int subjectid = Convert.ToInt16(d1["subjectid"]);
                                    // Subjects missing from table 2 are skipped.
                                    DataRow[] drSub = dtAllSubjects.Select("SubjectId=" + subjectid);
                                    if (drSub.Length > 0)
                                    {
                                        {
                                            DataRow drow = dtf.NewRow();
                                            string sub = drSub[0]["ShortForm"].ToString();
                                            string LecturerName = "-";
                                            int facultyId = 0;
                                            // Faculty is matched where SectionName equals the
                                            // numeric section id; without a match the row keeps
                                            // "-" and id 0.
                                            DataRow[] drFaculty = dtAllFaculty.Select("SubjectId=" +
                                            Convert.ToInt16(drSub[0]["SubjectId"]) + " And SectionName=" + sid.ToString());
                                            if (drFaculty.Length > 0)
                                            {
                                                facultyId = Convert.ToInt16(drFaculty[0]["employeeid"]);
                                                LecturerName = drFaculty[0]["EmployeeName"].ToString();
                                            }
                                            drow["SemesterId"] = marksSemester;
                                            drow["SectionId"] = sid;
                                            drow["SubjectName"] = sub;
                                            drow["Faculty"] = LecturerName;
                                            // Registered counts rows whose EMarks is neither null
                                            // nor -2, so absentees (-1) are included. Attended
                                            // excludes -1 as well.
                                            DataRow[] drwResult = dtAllStudents.Select("EMarks Is Not Null And EMarks<>-2 And  SectionId=" + sid +
                                                " And SubjectId=" + subjectid.ToString ());
                                            drow["NoOfReg"] = drwResult.Length;
                                            drwResult = dtAllStudents.Select("EMarks Is Not Null And EMarks<>-2 And EMarks<>-1 And SectionId=" + sid +
                                                " And SubjectId=" + subjectid.ToString () );
                                            drow["NoOfAttend"] = drwResult.Length;
                                            // The average divides the Total sum of attending
                                            // students by the attended count from the select just
                                            // above, so that select must stay directly before this
                                            // one. Totals 40, 50 and 60 average 50. With nobody
                                            // attending the sum is DBNull and avgmarks stays null,
                                            // so no division happens.
                                            object avgmark = dtAllStudents.Compute("sum(total)", "emarks is not null and emarks>=0 and sectionid=" + sid + " and subjectid=" + subjectid.ToString());
                                            if (avgmark != null && avgmark !=DBNull.Value)
                                                drow["avgmarks"] = Convert .ToDouble (avgmark)/drwResult .Length ;

                                            // The pass count uses the stored result 'P' with a
                                            // non-null EMarks.
                                            drwResult = dtAllStudents.Select("EMarks Is Not Null And result='P' And SectionId=" + sid +
                                                " And SubjectId=" + subjectid.ToString());
                                            drow["NoOfPass"] = drwResult.Length;
                                            // The highest and lowest Total include absentees'
                                            // rows, since only null and -2 are excluded.
                                            object maxvalue = dtAllStudents.Compute("Max(Total)", "EMarks Is Not Null and emarks<>-2 And SectionId=" + sid +
                                                " And SubjectId=" + subjectid.ToString());
                                            if (maxvalue != null && maxvalue != DBNull.Value)
                                                drow["HighMark"] = maxvalue;
                                            drow["facultyid"] = facultyId;
                                            drow["subjectid"] = d1["subjectid"];
                                            
                                            object minvalue = dtAllStudents.Compute("min(Total)", "EMarks Is Not Null and emarks<>-2 And SectionId=" + sid +
                                                " And SubjectId=" + subjectid.ToString ());
                                            if (minvalue != null && minvalue != DBNull.Value)
                                                drow["minmarks"] = minvalue;
                                            dtf.Rows.Add(drow);
                                        }
                                    }
                                }
                            }
                        }
                        //we are taking tabel name to put in faculty analysis.
                        //just like other procedures.
                        tableName = tableName.Replace("Marks", "FAnalysis");
                        output = objAdmin.SaveFacultyAnalysys(dtf, tableName, marksSemester,0);
                    }
                }
            }
            else
            {
                output = "Error when save faculty analysis";
            }
        }
        catch(Exception e)
        {
            output = "Erro when save analysis :" + e.Message ;
        }
        return output;
    }

    #endregion

    #region Grading
    /// <summary>
    /// Renders the grade entry grid, the grading counterpart of ShowStudentsToMarksEntry, loading
    /// with mode 'G' and the requested section. It applies the same held month/year checks and the
    /// same three subject groups, with one shared dropdown per header cell. Each subject gets a
    /// two-character grade box prefilled from table 3's grade column. SGPA and CGPA header cells
    /// are appended, but rows add no cells under them.
    /// </summary>
    [Ajax.AjaxMethod]
    public string ShowStudentsToGradesEntry(int CourseId, int BranchId, int SemesterId, int Section, int MarksSemester, bool AllowNew, int batch,
        string examType, int heldmonth, int heldyear)
    {
        objAdmin = new CAPAdminDAL();
        StringBuilder markup = new StringBuilder();
        string tableName = string.Empty;
        DataSet dsStudents = objAdmin.GetExamRegisteredStudents(CourseId, BranchId, SemesterId, Section, MarksSemester, 
                                                out tableName, batch,'G');
        if (dsStudents != null && dsStudents.Tables.Count >= 5)
        {
            DataTable dtStudents = dsStudents.Tables[0];
            DataTable dtAllSubjects = dsStudents.Tables[1];
            DataTable dtMarks = dsStudents.Tables[3];
            DataTable dtHeldMonthYear = dsStudents.Tables[4];
            // As in the marks grid, once regular grades exist, a regular entry must reuse the
            // recorded held month and year.
            if (examType == "R" && dtMarks.Rows.Count > 0)
            {
                DataRow[] regularRow = dtHeldMonthYear.Select("examtype='R'");
                if (regularRow.Length > 0)
                {
                    int heldmonth_r = Convert.ToInt16(regularRow[0]["heldmonth"]);
                    int heldyear_r = Convert.ToInt16(regularRow[0]["heldyear"]);
                    if (heldmonth_r > 0 && heldyear_r > 0)
                    {
                        if (heldmonth_r != heldmonth || heldyear_r != heldyear)
                        {
                            return "<span class='style24'>Regular marks are posted on "
                                + General.GetMonthName(heldmonth_r, true) + " " + heldyear_r.ToString()
                                + ", can't select different month/year for regular marks entry</span>";
                        }
                    }
                    else
                    {
                        return "<span class='style24'>Regular marks are posted on invalid month/year, can't post now.</span>";
                    }
                }

            }
            else if (examType == "S" && dtMarks.Rows.Count == 0)
            {
                return "<span class='style24'>First you have to post regular marks.</span>";
            }
            DropDownList ddlSubjects = new DropDownList();
            ddlSubjects.DataTextField = "ShortForm";
            ddlSubjects.DataValueField = "SubjectId";
            ddlSubjects.DataSource = dtAllSubjects;
            ddlSubjects.DataBind();
            ddlSubjects.Items.Insert(0, new ListItem("-Subject-", "0"));
            System.IO.StringWriter sw = null;
            HtmlTextWriter writer = null;
            string markupDropdown = string.Empty;
            markup.Append("<table class='popupTable' cellpadding='2' cellspacing='0'>");
            markup.Append("<tr>");
            markup.Append("<td>");
            markup.Append(ShowSupplyMonthAndYears(dsStudents.Tables[4]));
            markup.Append("</td>");
            markup.Append("</tr>");
            markup.Append("</table><br/>");
            markup.Append("<div style='overflow:auto' id='divStudents'>");
            markup.Append("<table class='popupTable' cellspacing='1' id='tblStudents' cellpadding='2'>");
            markup.Append("<tr class='gvHeaderStyle' align='left'><td>Sl.No</td><td>Roll.No</td><td>Student Name</td>");
            DataRow[] drwTheory = dtAllSubjects.Select("SubjectType='T'", "displayorder");
            DataRow[] drwLab = dtAllSubjects.Select("SubjectType='L'", "displayorder");
            DataRow[] drwOtherSubjects = dtAllSubjects.Select("SubjectType<>'T' And SubjectType<>'L'", "displayorder");
            DataRow[] drwMarks = null;
            // TheoryMax stays -1 in this grid, so every selected item gets the title "-1".
            int TheoryMax = -1;
            int index = 0;
            foreach (DataRow dr in drwTheory)
            {
                ddlSubjects.Enabled = true;
                index = 0;
                ddlSubjects.SelectedIndex = 0;
                drwMarks = dtMarks.Select("SubjectId=" + dr["SubjectId"].ToString());
                if (drwMarks.Length > 0)
                {
                    index = ddlSubjects.Items.IndexOf(ddlSubjects.Items.FindByValue(dr["SubjectId"].ToString()));
                    ddlSubjects.Enabled = false;
                }
                ddlSubjects.SelectedIndex = index;
                ddlSubjects.Items[index].Attributes.Add("title", TheoryMax.ToString());
                sw = new System.IO.StringWriter();
                writer = new HtmlTextWriter(sw);
                ddlSubjects.RenderControl(writer);
                markupDropdown = writer.InnerWriter.ToString();
                markup.Append("<td>" + markupDropdown + "</td>");
            }
            TheoryMax = -1;
            foreach (DataRow dr in drwLab)
            {
                ddlSubjects.Enabled = true;
                index = 0;
                drwMarks = dtMarks.Select("SubjectId=" + dr["SubjectId"].ToString());
                if (drwMarks.Length > 0)
                {
                    index = ddlSubjects.Items.IndexOf(ddlSubjects.Items.FindByValue(dr["SubjectId"].ToString()));
                    ddlSubjects.Enabled = false;
                }
                else if (examType == "S")
                {
                    ddlSubjects.Enabled = false;
                }
                ddlSubjects.SelectedIndex = index;
                ddlSubjects.Items[index].Attributes.Add("title", TheoryMax.ToString());
                sw = new System.IO.StringWriter();
                writer = new HtmlTextWriter(sw);
                ddlSubjects.RenderControl(writer);
                markupDropdown = writer.InnerWriter.ToString();
                markup.Append("<td>" + markupDropdown + "</td>");
            }
            TheoryMax = -1;
            foreach (DataRow dr in drwOtherSubjects)
            {
                ddlSubjects.Enabled = true;
                index = 0;
                drwMarks = dtMarks.Select("SubjectId=" + dr["SubjectId"].ToString());
                if (drwMarks.Length > 0)
                {
                    index = ddlSubjects.Items.IndexOf(ddlSubjects.Items.FindByValue(dr["SubjectId"].ToString()));
                    ddlSubjects.Enabled = false;
                }
                ddlSubjects.SelectedIndex = index;
                ddlSubjects.Items[index].Attributes.Add("title", TheoryMax.ToString());
                sw = new System.IO.StringWriter();
                writer = new HtmlTextWriter(sw);
                ddlSubjects.RenderControl(writer);
                markupDropdown = writer.InnerWriter.ToString();
                markup.Append("<td>" + markupDropdown + "</td>");
            }
            markup.Append("<td>SGPA</td>");
            markup.Append("<td>CGPA</td>");
            markup.Append("</tr>");
            {
                int sno = 1;
                foreach (DataRow dr in dtStudents.Rows)
                {
                    int studentId = Convert.ToInt32(dr["StudentId"]);
                    markup.Append("<tr align='left'><td>" + sno + "</td>");
                    markup.Append("<td name='" + dr["StudentId"].ToString() + "'><input type='text' readonly='readonly' style='width:100px'  value='" +
                       dr["RollNo"] + "'/></td>");
                    markup.Append("<td>" + dr["StudentName"].ToString() + "</td>");
                    foreach (DataRow drSub in drwTheory)
                    {
                        drwMarks = dtMarks.Select("StudentId=" + studentId + " And SubjectId=" + drSub["SubjectId"].ToString());
                        // The name='grade' attribute marks the cell as a grade cell for the page
                        // script.
                        markup.Append("<td nowrap='nowrap' align='center' name='grade'>");
                        if (drwMarks.Length > 0)
                        {
                            markup.Append("<input type='text' style='width:20px;text-align:center' value='" + drwMarks[0]["grade"].ToString() + "' maxlength='2' title='grade'/>&nbsp;");
                        }
                        else
                        {
                            markup.Append("<input type='text' style='width:20px;text-align:center' title='grade' maxlength='2'/>");
                        }
                        markup.Append("</td>");
                    }
                    foreach (DataRow drSub in drwLab)
                    {
                        drwMarks = dtMarks.Select("StudentId=" + studentId + " And SubjectId=" + drSub["SubjectId"].ToString());
                        markup.Append("<td nowrap='nowrap' align='center' name='grade'>");
                        if (drwMarks.Length > 0)
                        {
                            markup.Append("<input type='text' style='width:20px;text-align:center' value='" + drwMarks[0]["grade"].ToString() + "' maxlength='2' title='grade'/>");
                        }
                        else
                        {
                            markup.Append("<input type='text' style='width:20px;text-align:center' title='grade' maxlength='2'/>");
                        }
                        markup.Append("</td>");
                    }
                    foreach (DataRow drSub in drwOtherSubjects)
                    {
                        drwMarks = dtMarks.Select("StudentId=" + studentId + " And SubjectId=" + drSub["SubjectId"].ToString());
                        markup.Append("<td nowrap='nowrap' align='center' name='grade'>");
                        if (drwMarks.Length > 0)
                        {
                            markup.Append("<input type='text' class='im' style='width:20px;text-align:center' value='" + drwMarks[0]["grade"].ToString() + "' maxlength='2' title='grade'/>");
                        }
                        else
                        {
                            markup.Append("<input type='text' class='em' style='width:20pxtext-align:center' title='grade' maxlength='2' >");
                        }
                        markup.Append("</td>");
                    }
                    markup.Append("</tr>");
                    sno++;
                }
                markup.Append("</table></div><br>");
                markup.Append("<input type='button' value='Save' onclick='saveGrades()' class='buttonStyle'/>&nbsp;");
                markup.Append("<input type='button' value='Cancel' onclick='onCancelClick()' class='buttonStyle'/>");
            }
        }
        else
        {
            markup.Append("<div class='style24'>Sorry, database error</div>");
        }
        return markup.ToString();
    }

    /// <summary>
    /// Saves grades posted from the grade grid. arrGrade[i] is a comma-separated list for student
    /// arrStudentId[i], one entry per column of arrSubjectId, with "-" meaning no grade. After the
    /// held record and serial lookup, each graded pair updates or adds a table 2 row. F or AB gives
    /// result 'F', credits 0 and a failure row with MarksObtained -2; any other grade passes with
    /// the subject's credits. SaveExternalMarks stores the table, and SaveAnalysis_Grade follows
    /// for regular exams.
    /// </summary>
    [Ajax.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string SaveStudentsGrades(int CourseId, int BranchId, int SemesterId, int MarksSemester, bool AllowNew,
        int batch, string examType, int heldMonth, int heldYear, int[] arrSubjectId, int[] arrStudentId, string[] arrGrade)
    {
        string output = string.Empty;
        //arrSubjectId length is always constant  for a single student because of dropdown subjects are same for all students
        try
        {
            objAdmin = new CAPAdminDAL();
            //save held details.
            output = objAdmin.SaveExamHeldMonthYear(CourseId, batch, MarksSemester, char.Parse(examType),
                heldMonth, heldYear);
            if (output == string.Empty)
            {
                string tableName = string.Empty;
                DataSet ds = objAdmin.GetExamRegisteredStudents(CourseId, BranchId, SemesterId,
                                    0, MarksSemester, out tableName, batch,'G');
                if (ds != null && ds.Tables.Count >= 5)
                {
                    DataTable dtMarks = new DataTable();
                    dtMarks.Columns.Add("StudentId", typeof(int));
                    dtMarks.Columns.Add("SubjectId", typeof(short));
                    dtMarks.Columns.Add("MarksObtained", typeof(short));
                    dtMarks.Columns.Add("held_serialno", typeof(int));
                    DataTable dtStudent = ds.Tables[0];
                    DataTable dtSubject = ds.Tables[1];
                    DataTable dtExternalMarks = ds.Tables[2];
                    DataTable dtInternalMarks = ds.Tables[3];
                    DataTable dtHeldHeadInfo = ds.Tables[4];
                    output = string.Empty;
                    //check whether regular marks are posted or not if supplementary
                    DataRow[] drRegularRow = null;
                    // Supplementary grades are refused until a regular held row exists.
                    if (examType == "S")
                    {
                        drRegularRow = dtHeldHeadInfo.Select("examtype='R'");
                        if (drRegularRow.Length == 0)
                        {
                            output = "Please post first regula marks";
                        }
                    }
                    if (output == string.Empty)
                    {
                        int heldSernoFetched = 0;
                        drRegularRow = dtHeldHeadInfo.Select("examtype='" + examType + "' and heldmonth=" + heldMonth + " and heldyear=" + heldYear);
                        if (drRegularRow.Length > 0)
                        {
                            heldSernoFetched = Convert.ToInt32(drRegularRow[0]["heldserialno"]);
                        }
                        if (heldSernoFetched > 0)
                        {
                            StringBuilder sbInternalQuery = new StringBuilder();
                            // The delete clears the whole semester in the marks table and the held
                            // serial's supply rows for the posted subjects. Unlike the marks path,
                            // no student list is added.
                            sbInternalQuery.Append("delete from " + tableName + " where semesterid=" + MarksSemester);
                            sbInternalQuery.Append(" Delete From tblSupplyMarks Where ");
                            sbInternalQuery.Append(" held_serialno=" + heldSernoFetched);
                            sbInternalQuery.Append(" And SubjectId In(0");
                            int[] arrSubjectIdIntPassMarks = new int[arrSubjectId.Length];
                            int[] arrSubjectIdExtPassMarks = new int[arrSubjectId.Length];
                            int[] arrSubjectIdAggregatePassMarks = new int[arrSubjectId.Length];
                            decimal[] arrSubjectCredits = new decimal[arrSubjectId.Length];
                            string[] arrSubjectIdShortNames = new string[arrSubjectId.Length];
                            for (int i = 0; i < arrSubjectId.Length; i++)
                            {
                                if (arrSubjectId[i] > 0)
                                {
                                    DataRow[] drowSubjectDetails = dtSubject.Select("SubjectId=" + arrSubjectId[i]);
                                    if (drowSubjectDetails.Length > 0)
                                    {
                                        arrSubjectIdShortNames[i] = drowSubjectDetails[0]["ShortForm"].ToString();
                                        arrSubjectCredits[i] = Convert.ToDecimal(drowSubjectDetails[0]["credits"]);
                                    }
                                    sbInternalQuery.Append("," + arrSubjectId[i].ToString());
                                }
                            }
                            sbInternalQuery.Append(")");
                            for (int i = 0; i < arrStudentId.Length; i++)
                            {
                                // "A,B+,-," trims to three entries: A, B+ and no grade.
                                string[] arrTempEgrades = arrGrade[i].TrimEnd(',').Split(',');
                                DataRow drowToUpdate = null;
                                for (int j = 0; j < arrSubjectId.Length; j++)
                                {
                                    if (arrSubjectId[j] > 0)
                                    {
                                        DataRow[] drStudent = dtExternalMarks.Select("StudentId=" + arrStudentId[i] +
                                                " And SubjectId=" + arrSubjectId[j]);
                                        if (arrTempEgrades[j] != "-")
                                        {
                                            if (drStudent.Length == 0)
                                            {
                                                drowToUpdate = dtExternalMarks.NewRow();
                                                drowToUpdate["StudentId"] = arrStudentId[i];
                                                drowToUpdate["SemesterId"] = MarksSemester;
                                                drowToUpdate["SubjectId"] = arrSubjectId[j];
                                            }
                                            else
                                            {
                                                drowToUpdate = drStudent[0];
                                            }
                                            // Grades are stored in upper case, so "b+" becomes
                                            // "B+" and passes.
                                            arrTempEgrades[j] = arrTempEgrades[j].ToUpper();
                                            drowToUpdate["grade"] = arrTempEgrades[j];
                                            char result = 'P';
                                            // Any grade other than F and AB passes, and only its
                                            // text is stored.
                                            if (arrTempEgrades[j] != "F" && arrTempEgrades[j] != "AB")
                                            {
                                                drowToUpdate["Credits"] = arrSubjectCredits[j];
                                                result = 'P';
                                            }
                                            else
                                            {
                                                drowToUpdate["Credits"] = 0;
                                                DataRow drow = dtMarks.NewRow();
                                                drow["StudentId"] = arrStudentId[i];
                                                drow["SubjectId"] = arrSubjectId[j];
                                                drow["MarksObtained"] = -2;
                                                drow["held_serialno"] = heldSernoFetched;
                                                dtMarks.Rows.Add(drow);
                                                result = 'F';
                                            }

                                            drowToUpdate["ShortName"] = arrSubjectIdShortNames[j];
                                            drowToUpdate["Result"] = result;
                                            // Same held serial rule as the marks path: new rows
                                            // take it, and existing rows take it only when they
                                            // fail now.
                                            if (drStudent.Length == 0)
                                            {
                                                drowToUpdate["held_serialno"] = heldSernoFetched;
                                                dtExternalMarks.Rows.Add(drowToUpdate);
                                            }
                                            //This is for update..when admin wants to update the fail details for repeated students...
                                            else if (drowToUpdate["result"].ToString().ToUpper() == "F")
                                            {
                                                drowToUpdate["held_serialno"] = heldSernoFetched;
                                            }
                                        }
                                        else if (examType == "R" && drStudent.Length > 0)
                                        {
                                            //in regular case..if in repeat..teacher removed the grades..means..
                                            //not to write the subject..so we remove that row also ..so this condition.
                                            dtExternalMarks.Rows.Remove(drStudent[0]);
                                        }
                                    }
                                }
                                // Accepting changes per student commits additions and removals
                                // before the next student's selects.
                                dtExternalMarks.AcceptChanges();
                            }
                            dtExternalMarks.AcceptChanges();
                            output = objAdmin.SaveExternalMarks(dtExternalMarks, dtMarks, tableName, sbInternalQuery.ToString(),
                                char.Parse(examType), batch);
                            if (examType == "R" && output == string.Empty)
                            {
                                output = SaveAnalysis_Grade(CourseId, BranchId, SemesterId, MarksSemester, batch);
                            }
                        }
                        else
                        {
                            output = "No held details";
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            output = e.Message;
        }
        return output;
    }

    /// <summary>
    /// Imports grades from a sheet with RollNo, subcode and grade columns, following the same
    /// sequence as ImportJNTUMarks. That means the held record, a reload in mode 'G', the
    /// supplementary check and held serial, and a delete statement built from the distinct subject
    /// codes. Each sheet row then becomes one row in table 2. A grade longer than two characters,
    /// an unknown roll number or an unknown subject code returns at once with nothing saved.
    /// </summary>
    [Ajax.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string ImportMarks_Grading(int courseId, int branchId, int semesterId, int marksSemester, string fileExtension, string sheetName,
        string examType, int batch, int heldMonth, int heldYear)
    {
        sheetName = (sheetName ?? string.Empty).Replace("]", string.Empty);
        objAdmin = new CAPAdminDAL();
        string output = string.Empty;
        output = objAdmin.SaveExamHeldMonthYear(courseId, batch, marksSemester, char.Parse(examType),
                heldMonth, heldYear);
        if (output == string.Empty)
        {
            try
            {
                string tableName = string.Empty;
                DataSet ds = objAdmin.GetExamRegisteredStudents(courseId, branchId, semesterId, 0, marksSemester, out tableName, batch,'G');
                //returnTables is deciding factor for exising reg student subjects from out put dataset..
                int returnTables = ds.Tables.Count;
                if (ds != null && returnTables >= 5)
                {
                    DataTable dtStudents = ds.Tables[0];
                    DataTable dtSubject = ds.Tables[1];
                    DataTable dtExternalMarks = ds.Tables[2];
                    DataTable dtInternalMarks = ds.Tables[3];
                    DataTable dtHeldHeadInfo = ds.Tables[4];
                    output = string.Empty;
                    //check whether regular marks are posted or not if supplementary
                    DataRow[] drRegularRow = null;
                    if (examType == "S")
                    {
                        drRegularRow = dtHeldHeadInfo.Select("examtype='R'");
                        if (drRegularRow.Length == 0)
                        {
                            output = "Please post first regula marks";
                        }
                    }
                    if (output == string.Empty)
                    {
                        int heldSernoFetched = 0;
                        drRegularRow = dtHeldHeadInfo.Select("examtype='" + examType + "' and heldmonth=" + heldMonth + " and heldyear=" + heldYear);
                        if (drRegularRow.Length > 0)
                        {
                            heldSernoFetched = Convert.ToInt32(drRegularRow[0]["heldserialno"]);
                        }
                        if (heldSernoFetched > 0)
                        {
                            string physicalPath = GetImportFilePath(fileExtension);
                            string connectionString = "Provider=Microsoft.Jet.OlEDB.4.0;data source=" + physicalPath +
                                ";Extended Properties='Excel 8.0;HDR=YES;ImportMixedTypes=Text;imex=1;TypeGuessRows=0'";
                            using (OleDbConnection conn = new OleDbConnection(connectionString))
                            {
                                conn.Open();
                                string query = "Select * From [" + sheetName + "$]";
                                OleDbDataAdapter da = new OleDbDataAdapter(query, conn);
                                DataTable dtData = new DataTable();
                                da.SelectCommand.CommandText = query;
                                da.Fill(dtData);
                                if (dtData.Rows.Count > 0)
                                {
                                    DataTable dtMarks = new DataTable();
                                    dtMarks.Columns.Add("StudentId", typeof(int));
                                    dtMarks.Columns.Add("SubjectId", typeof(short));
                                    dtMarks.Columns.Add("MarksObtained", typeof(short));
                                    dtMarks.Columns.Add("held_serialno", typeof(int));
                                    foreach (DataRow dr in dtData.Rows)
                                    {
                                        dr["RollNo"] = dr["RollNo"].ToString().Replace(Environment.NewLine, "").Trim();
                                        // Roll number and subject code are cleaned so they compare
                                        // exactly in the filters.
                                        dr["subcode"] = dr["subcode"].ToString().Replace(Environment.NewLine, "").Trim();
                                    }
                                    dtData.AcceptChanges();
                                    DataRow[] drwSubjectsByCode = null;
                                    
                                    StringBuilder sbInternalQuery = new StringBuilder();
                                    sbInternalQuery.Append("delete from " + tableName + " where semesterid=" + marksSemester);
                                    sbInternalQuery.Append(" delete from tblsupplymarks where ");
                                    sbInternalQuery.Append(" held_serialno=" + heldSernoFetched);
                                    sbInternalQuery.Append(" And SubjectId In(0");
                                    DataView dv1 = dtData.DefaultView;
                                    //This fetches list of distinct subjects which comprised in excel sheet
                                    DataTable dtSubCodeGroup = dv1.ToTable(true, "subcode");
                                    foreach (DataRow dr in dtSubCodeGroup.Rows)
                                    {
                                        drwSubjectsByCode = dtSubject.Select("SubjectCode='" + dr["subcode"].ToString() + "'");
                                        if (drwSubjectsByCode.Length > 0)
                                        {
                                            sbInternalQuery.Append("," + drwSubjectsByCode[0]["SubjectId"].ToString());
                                        }
                                    }
                                    sbInternalQuery.Append(")");
                                    string rollNo = string.Empty;
                                    int studentId = 0;
                                    foreach (DataRow dr in dtData.Rows)
                                    {
                                        // Consecutive rows with the same roll number reuse the id
                                        // already looked up.
                                        if (rollNo != dr["RollNo"].ToString().Trim())
                                        {
                                            rollNo = dr["RollNo"].ToString().Trim();
                                            drwSubjectsByCode = dtStudents.Select("RollNo='" + rollNo + "'");
                                            if (drwSubjectsByCode.Length > 0)
                                            {
                                                studentId = Convert.ToInt32(drwSubjectsByCode[0]["StudentId"]);
                                            }
                                            else
                                            {
                                                return "Roll.No " + rollNo + " doesn't exist in ECAP";
                                            }
                                        }
                                        //here again it is unnecessary for grading..but fetrch for excel file insertion to avoid corruption
                                        drwSubjectsByCode = dtSubject.Select("SubjectCode='" + dr["subcode"].ToString() + "'");
                                        if (drwSubjectsByCode.Length > 0)
                                        {
                                            int subjectId = Convert.ToInt16(drwSubjectsByCode[0]["SubjectId"]);
                                            decimal defaultCredits = 0;
                                            if (drwSubjectsByCode[0]["credits"] != DBNull.Value)
                                            {
                                                defaultCredits = Convert.ToDecimal(drwSubjectsByCode[0]["credits"]);
                                            }
                                            drwSubjectsByCode = dtExternalMarks.Select("StudentId=" + studentId + " And SubjectId=" + subjectId);
                                            DataRow drwToInsert = null;
                                            //This is pointing subject row insertion in the regsub
                                            if (drwSubjectsByCode.Length == 0)
                                            {
                                                drwToInsert = dtExternalMarks.NewRow();
                                                drwToInsert["StudentId"] = studentId;
                                                drwToInsert["SemesterId"] = marksSemester;
                                                drwToInsert["SubjectId"] = subjectId;
                                            }
                                            else
                                            {
                                                drwToInsert = drwSubjectsByCode[0];
                                            }
                                            //we are fetching credits by grade level
                                            decimal credits = defaultCredits;
                                            
                                            string grade = dr["grade"].ToString().Trim().ToUpper();
                                            char result = '-';
                                            // The length is checked after trimming and
                                            // upper-casing, so "B+" is accepted and "AB+"
                                            // rejected.
                                            if(grade.Length>2)
                                            {
                                                return "Grade length should less than 3 roll.no:"+rollNo + ", " + dr["subcode"].ToString();
                                            }
                                            if (grade == "F" || grade=="AB")
                                            {
                                                credits = 0;
                                                result = 'F';
                                            }
                                            else if(grade!=string.Empty)
                                            {
                                                result = 'P';
                                            }
                                            drwToInsert["credits"] = credits;
                                            drwToInsert["grade"] = grade;
                                            drwToInsert["Result"] = result;
                                            if (drwSubjectsByCode.Length == 0)
                                            {
                                                drwToInsert["held_serialno"] = heldSernoFetched;
                                                dtExternalMarks.Rows.Add(drwToInsert);
                                            }
                                            //This is for update..when admin wants to update the fail details for repeated students...
                                            else if (drwToInsert["result"].ToString().ToUpper() == "F")
                                            {
                                                drwToInsert["held_serialno"] = heldSernoFetched;
                                            }
                                            if (result == 'F')
                                            {
                                                DataRow drwFailedStudents = dtMarks.NewRow();
                                                drwFailedStudents["StudentId"] = studentId;
                                                drwFailedStudents["SubjectId"] = subjectId;
                                                // Graded failures carry -2 as MarksObtained, as in
                                                // SaveStudentsGrades.
                                                drwFailedStudents["MarksObtained"] = -2;
                                                drwFailedStudents["held_serialno"] = heldSernoFetched;
                                                dtMarks.Rows.Add(drwFailedStudents);
                                            }
                                        }
                                        else
                                        {
                                            return "Subject code " + dr["subcode"].ToString() + " doesn't exist in ECAP";
                                        }
                                    }
                                    dtExternalMarks.AcceptChanges();
                                    // The count includes loaded rows, so earlier postings are
                                    // passed on too.
                                    if (dtExternalMarks.Rows.Count > 0)
                                    {
                                        output = objAdmin.SaveExternalMarks(dtExternalMarks, dtMarks, tableName, sbInternalQuery.ToString(),
                                            char.Parse(examType), batch);
                                        if (examType == "R" && output == string.Empty)
                                        {
                                            output = SaveAnalysis_Grade(courseId, branchId, semesterId, marksSemester, batch);
                                        }                                        
                                    }
                                    else
                                    {
                                        output = "No marks to import";
                                    }
                                }
                                else
                                {
                                    output = "No data in excel";
                                }
                            }
                        }
                        else
                        {
                            output = "No held details";
                        }
                    }
                }
                else
                {
                    output = "Error while getting data";
                }
            }
            catch (Exception e)
            {
                output = e.Message;
            }
        }
        return output;
    }

    /// <summary>
    /// Renders the supplementary grade grid from the 'G' load, using table 1 as the subject list.
    /// Columns are the subjects, grouped theory, lab and others, that have any row in table 3. Only
    /// students with at least one 'F' grade get a row: each F subject shows its grade in a red box,
    /// and other columns get an empty cell. With no 'F' rows at all it returns the text "No supply
    /// students".
    /// </summary>
    [Ajax.AjaxMethod]
    public string ShowStudentsToSupplyGradesEntry(int CourseId, int BranchId, int SemesterId, int Section, int MarksSemester,
        bool AllowNew, int batch)
    {
        objAdmin = new CAPAdminDAL();
        string tableName = "";
        DataSet dsStudents = objAdmin.GetExamRegisteredStudents(CourseId, BranchId, SemesterId, 0, MarksSemester, out tableName, batch,'G');
        StringBuilder markup = new StringBuilder();
        int dscount = dsStudents.Tables.Count;
        if (dsStudents != null && dscount >= 5)
        {
            DataTable dtStudents = dsStudents.Tables[0];
            DataTable dtRegSubjects = dsStudents.Tables[1];
            DataTable dtSupplyMarks = dsStudents.Tables[3];
            DataRow[] drwGrades = null;
            // Only grade 'F' counts here, so a student whose only failures are 'AB' is not listed.
            drwGrades = dtSupplyMarks.Select("grade='F'");
            if (drwGrades.Length > 0)
            {
                markup.Append("<table class='popupTable' cellpadding='2' cellspacing='0'>");
                markup.Append("<tr>");
                markup.Append("<td>");
                markup.Append(ShowSupplyMonthAndYears(dsStudents.Tables[4]));
                markup.Append("</td>");
                markup.Append("</tr>");
                markup.Append("</table><br/>");
                markup.Append("<div  id='divStudents' style='width:1000px:overflow-x:scroll'>");
                markup.Append("<table  width='95%' cellspacing='1' class='popupTable' id='tblStudents' cellpadding='2'>");
                markup.Append("<tr  align='left' class='gvHeaderStyle'><td>S.No</td><td>R.No</td><td  style='display:none;'>S.Name</td>");

                DataRow[] drowTheory = dtRegSubjects.Select("SubjectType='T'", "displayorder");
                DataRow[] drowLab = dtRegSubjects.Select("SubjectType='L'", "displayorder");
                DataRow[] drowOtherSubjects = dtRegSubjects.Select("SubjectType<>'T' And SubjectType<>'L'", "displayorder");
                DataRow[] drowMarks = null;
                DataRow drow = null;
                DataTable dtSupplySubjects = new DataTable();
                dtSupplySubjects = dtRegSubjects.Clone();
                System.IO.StringWriter sw = null;
                HtmlTextWriter writer = null;
                DropDownList ddlSubjects = new DropDownList();
                ddlSubjects.DataTextField = "ShortForm";
                ddlSubjects.DataValueField = "SubjectId";
                ddlSubjects.DataSource = dtRegSubjects;
                ddlSubjects.DataBind();
                ddlSubjects.Enabled = false;
                string markupDropdown = string.Empty;
                int TheoryMax = -1;
                int index = 0;
                foreach (DataRow dr in drowTheory)
                {
                    drwGrades = dtSupplyMarks.Select("SubjectId=" + dr["SubjectId"].ToString());
                    if (drwGrades.Length > 0)
                    {
                        //However index->index of ddllsujbect is alredy pointing to proper subject..just it has to take in dropdown
                        index = ddlSubjects.Items.IndexOf(ddlSubjects.Items.FindByValue(dr["SubjectId"].ToString()));
                        ddlSubjects.SelectedIndex = index;
                        // Titles differ by group: theory and other subjects carry -1, labs their
                        // extmaxmarks.
                        ddlSubjects.Items[index].Attributes.Add("title", TheoryMax.ToString());
                        sw = new System.IO.StringWriter();
                        writer = new HtmlTextWriter(sw);
                        ddlSubjects.RenderControl(writer);
                        markupDropdown = writer.InnerWriter.ToString();
                        markup.Append("<td>" + markupDropdown + "</td>");
                        drow = dtSupplySubjects.NewRow();
                        drow["SubjectId"] = dr["SubjectId"];
                        drow["ShortForm"] = dr["ShortForm"];
                        dtSupplySubjects.Rows.Add(drow);
                    }
                }
                TheoryMax = -1;
                foreach (DataRow dr in drowLab)
                {
                    TheoryMax = Convert.ToInt16(dr["extmaxmarks"]);
                    drwGrades = dtSupplyMarks.Select("SubjectId=" + dr["SubjectId"].ToString());
                    if (drwGrades.Length > 0)
                    {
                        //However index of subeject type is alredy pointing to proper subject..just it has to take in dropdown
                        index = ddlSubjects.Items.IndexOf(ddlSubjects.Items.FindByValue(dr["SubjectId"].ToString()));
                        ddlSubjects.SelectedIndex = index;
                        ddlSubjects.Items[index].Attributes.Add("title", TheoryMax.ToString());
                        sw = new System.IO.StringWriter();
                        writer = new HtmlTextWriter(sw);
                        ddlSubjects.RenderControl(writer);
                        markupDropdown = writer.InnerWriter.ToString();
                        markup.Append("<td>" + markupDropdown + "</td>");
                        drow = dtSupplySubjects.NewRow();
                        drow["SubjectId"] = dr["SubjectId"];
                        drow["ShortForm"] = dr["ShortForm"];
                        dtSupplySubjects.Rows.Add(drow);
                    }
                }
                foreach (DataRow dr in drowOtherSubjects)
                {
                    TheoryMax = -1;
                    drwGrades = dtSupplyMarks.Select("SubjectId=" + dr["SubjectId"].ToString());
                    if (drwGrades.Length > 0)
                    {
                        //However index of subeject type is alredy pointing to proper subject..just it has to take in dropdown
                        index = ddlSubjects.Items.IndexOf(ddlSubjects.Items.FindByValue(dr["SubjectId"].ToString()));
                        ddlSubjects.SelectedIndex = index;
                        ddlSubjects.Items[index].Attributes.Add("title", TheoryMax.ToString());
                        sw = new System.IO.StringWriter();
                        writer = new HtmlTextWriter(sw);
                        ddlSubjects.RenderControl(writer);
                        markupDropdown = writer.InnerWriter.ToString();
                        markup.Append("<td>" + markupDropdown + "</td>");
                        drow = dtSupplySubjects.NewRow();
                        drow["SubjectId"] = dr["SubjectId"];
                        drow["ShortForm"] = dr["ShortForm"];
                        dtSupplySubjects.Rows.Add(drow);
                    }
                }
                markup.Append("</tr>");
                bool markSubject;
                {
                    int sno = 1;
                    foreach (DataRow dr in dtStudents.Rows)
                    {
                        int studentId = Convert.ToInt32(dr["StudentId"]);
                        drwGrades = dtSupplyMarks.Select("StudentId=" + studentId + " And grade='F'");
                        if (drwGrades.Length > 0)
                        {
                            markup.Append("<tr align='left' title='" + dr["rollno"].ToString() + ", " + dr["studentname"].ToString() + "'><td>" + sno + "</td>");
                            markup.Append("<td name='" + studentId.ToString() + "'><input type='text' readonly='readonly' style='width:100px' title='" + studentId +
                               "' value='" + dr["RollNo"] + "'/></td>");
                            markup.Append("<td style='display:none'>" + dr["StudentName"].ToString() + "</td>");
                            foreach (DataRow drowSubject in dtSupplySubjects.Rows)
                            {
                                //This is the point where for each row we see whether subjects exist in failed list..or not..if exist..then take.
                                //otherwise dummy textboxs.
                                markSubject = false;
                                foreach (DataRow drSupply in drwGrades)
                                {
                                    if (drowSubject["SubjectId"].ToString() == drSupply["SubjectId"].ToString())
                                    {
                                        markup.Append("<td nowrap='nowrap' name='grade'>");
                                        //Just a textbox with red color is sufficient to indicate supplimentary folks..
                                        markup.Append("<input type='text' style='width:30px;background-color:Red;color:White;text-align:center' value='" + drSupply["grade"].ToString() + "' title='grade'>");
                                        markup.Append("</td>");
                                        markSubject = true;
                                        break;
                                    }
                                }
                                if (!markSubject)
                                {
                                    markup.Append("<td name='grade'></td>");
                                }
                            }
                            markup.Append("</tr>");
                            sno++;
                        }
                    }
                    markup.Append("</table></div></br>");
                    markup.Append("<input type='button' value='Save' onclick='saveGrades()' class='buttonStyle'/>&nbsp;");
                    markup.Append("<input type='button' value='Cancel' onclick='_onCancelClick()' class='buttonStyle'/>");
                }
            }
            else
            {
                markup.Append("No supply students");
            }
        }
        else
        {
            markup.Append("<span class='style='24'>Sorry, database error...</span>");
        }
        return markup.ToString();
    }

    [Ajax.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string ImportMarks_GradingMarks(int courseId, int branchId, int semesterId, int marksSemester, string fileExtension,
        string sheetName, string examType, int batch, int heldMonth, int heldYear)
    {
        CAPOldData objData = new CAPOldData();
        objAdmin = new CAPAdminDAL();
        return string.Empty;
    }

    /// <summary>
    /// The grade counterpart of SaveAnalysis, writing the same statistics table. Per section and
    /// subject it counts registered students (any grade), attended (not AB) and passed (neither F
    /// nor AB). HighMark holds the number of students with the top grade, and maxobtainedgrade the
    /// most frequent non-F grade. The grade list comes from GetExternalGrades for the regulation of
    /// the first subject row.
    /// </summary>
    private string SaveAnalysis_Grade(int courseId, int branchId, int semesterId, int marksSemester, int batch)
    {
        //this is for faculty feedback
        //computed on
        //semester id
        //section id
        //subject id
        //no of reg:(no of registered i.e., grade is not null)
        //no of attend, no of pass and the most obtained grade.
        string output = string.Empty;
        try
        {
            objAdmin = new CAPAdminDAL();
            string tableName = string.Empty;
            DataSet ds = objAdmin.GetExternalMarks(courseId, branchId, marksSemester, semesterId, true,out tableName,batch);
            if (ds != null)
            {
                DataTable dtAllInternalMarks = ds.Tables[0];
                DataTable dtAllSubjects = ds.Tables[2];
                DataTable dtAllStudents = ds.Tables[1];
                DataTable dtAllFaculty = ds.Tables[5];
                tableName = tableName.Replace("Marks", "FAnalysis");
                DataTable dtDistinctSections = dtAllInternalMarks.DefaultView.ToTable(true, "SectionId");

                string regulation = string.Empty;
                if (dtAllSubjects.Rows.Count > 0)
                {
                    regulation = dtAllSubjects.Rows[0]["regulation"].ToString();
                }
                DataTable dtGradesList = objAdmin.GetExternalGrades(courseId, regulation);
                // Keeps only grades with positive grade points, highest first. The first is taken
                // as the top grade, so at least one must exist or the indexer throws and the catch
                // returns its message.
                DataRow[] drwGrades = dtGradesList.Select("gradepoints>0", "gradepoints desc");

                DataTable dtf = new DataTable();
                dtf.Columns.Add("SemesterId", typeof(byte));
                dtf.Columns.Add("SectionId", typeof(byte));
                dtf.Columns.Add("SubjectName", System.Type.GetType("System.String"));
                dtf.Columns.Add("Faculty", System.Type.GetType("System.String"));
                dtf.Columns.Add("NoOfReg", System.Type.GetType("System.Int16"));
                dtf.Columns.Add("NoOfAttend", System.Type.GetType("System.Int16"));
                dtf.Columns.Add("NoOfPass", System.Type.GetType("System.Int16")); dtf.Columns.Add("HighMark", System.Type.GetType("System.Int16"));
                dtf.Columns.Add("facultyid", typeof(Int16));
                dtf.Columns.Add("subjectid", typeof(Int16));
                dtf.Columns.Add("minmarks", typeof(Int16));
                dtf.Columns.Add("avgmarks", typeof(Int16));
                dtf.Columns.Add("maxobtainedgrade", typeof(string));
                dtAllStudents.Columns.Add("SectionId", typeof(Byte));
                foreach (DataRow d1 in dtAllInternalMarks.Rows)
                {
                    d1["RollNo"].ToString();
                    DataRow[] drwTemp = dtAllStudents.Select("StudentId='" + d1["StudentId"].ToString() + "'");
                    foreach (DataRow d2 in drwTemp) { d2["SectionId"] = d1["SectionId"]; }
                }
                dtAllStudents.AcceptChanges();

                {
                    DataView dv = dtAllStudents.DefaultView;
                    DataTable dtDistinctSubjects = dv.ToTable(true, "SubjectId");
                    {
                        foreach (DataRow dr3 in dtDistinctSections.Rows)
                        {
                            int sid = Convert.ToInt16(dr3["SectionId"]);
                            {
                                foreach (DataRow d1 in dtDistinctSubjects.Rows)
                                {
                                        int subjectid = Convert.ToInt16(d1["subjectid"]);
                                        DataRow[] drSub = dtAllSubjects.Select("SubjectId=" + subjectid);
                                        if (drSub.Length > 0)
                                        {
                                            {
                                                DataRow drow = dtf.NewRow();
                                                string sub = drSub[0]["ShortForm"].ToString();
                                                string LecturerName = "-";
                                                int facultyId = 0;
                                                DataRow[] drFaculty = dtAllFaculty.Select("SubjectId=" +
                                                Convert.ToInt16(drSub[0]["SubjectId"]) + " And SectionName=" + sid.ToString());
                                                if (drFaculty.Length > 0)
                                                {
                                                    facultyId = Convert.ToInt16(drFaculty[0]["employeeid"]);
                                                    LecturerName = drFaculty[0]["EmployeeName"].ToString();
                                                }
                                                drow["SemesterId"] = marksSemester;
                                                drow["SectionId"] = sid;
                                                drow["SubjectName"] = sub;
                                                drow["Faculty"] = LecturerName;
                                                DataRow[] drwResult = dtAllStudents.Select("grade Is Not Null And  SectionId=" + sid +
                                                    " And SubjectId=" + subjectid.ToString());
                                                drow["NoOfReg"] = drwResult.Length;
                                                // Attended excludes AB; passed, just below, excludes
                                                // both F and AB.
                                                drwResult = dtAllStudents.Select("grade Is Not Null And grade<>'AB' And SectionId=" + sid +
                                                    " And SubjectId=" + subjectid.ToString());
                                                drow["NoOfAttend"] = drwResult.Length;

                                                drwResult = dtAllStudents.Select("grade Is Not Null And grade<>'F' and grade<>'AB' And SectionId=" + sid +
                                                    " And SubjectId=" + subjectid.ToString());
                                                drow["NoOfPass"] = drwResult.Length;
                                                // Here HighMark stores a count: the number of
                                                // students in the section holding the top grade.
                                                drwResult = dtAllStudents.Select("grade='" + drwGrades[0]["gradeletter"].ToString() + "'  And SectionId=" + sid +
                                                    " And SubjectId=" + subjectid.ToString());
                                                drow["HighMark"] = drwResult.Length;
                                                drow["facultyid"] = facultyId;
                                                drow["subjectid"] = d1["subjectid"];
                                                string highestGrade=string.Empty;int hg=0;
                                                // The most frequent grade wins, and because the
                                                // comparison is strict, ties keep the earlier,
                                                // higher-point grade. Counts A 5, B 7, C 7 give B.
                                                // With no graded students, highestGrade stays empty.
                                                foreach(DataRow dr2 in drwGrades)
                                                {
                                                    if(dr2["gradeletter"].ToString().ToUpper()!="F")
                                                    {
                                                        drwResult = dtAllStudents.Select("grade='" + dr2["gradeletter"].ToString() + "'" +
                                                            " and sectionid=" + sid + " and subjectid=" + subjectid.ToString());
                                                        if(drwResult.Length>hg)
                                                        {
                                                            hg=drwResult.Length;
                                                            highestGrade=dr2["gradeletter"].ToString();
                                                        }
                                                    }
                                                }
                                                drow["maxobtainedgrade"] = highestGrade;
                                                dtf.Rows.Add(drow);
                                            }
                                        }
                                }
                            }
                        }
                        //we are taking tabel name to put in faculty analysis.
                        //just like other procedures.
                        output = objAdmin.SaveFacultyAnalysys(dtf, tableName, marksSemester,0);
                    }
                }
            }
            else
            {
                output = "Error when save faculty analysis";
            }
        }
        catch (Exception e)
        {
            output = "Erro when save analysis :" + e.Message;
        }
        return output;
    }
    #endregion
    #region General
    /// <summary>
    /// Deletes stored external marks for a course, branch, semester, batch, held month/year and
    /// exam type through DeleteExternalMarks, passing the session's user id. Without a UserId in
    /// session it returns "SE" and deletes nothing.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string DeleteMarks(int courseid,int branchid,int markssemester,int batch, int heldmonth, int heldyear, string examype)
    {
        if (Session["UserId"] != null)
        {
            objAdmin = new CAPAdminDAL();
            // The user id must fit in Int16 and examype must be a single character, or the
            // conversion throws.
            return objAdmin.DeleteExternalMarks(courseid, branchid, markssemester, batch, heldmonth, heldyear,
            Convert.ToInt16(Session["UserId"]), char.Parse(examype ));
        }
        return "SE";
    }
    #endregion
}
