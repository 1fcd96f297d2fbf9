/*
 * Serves the internal-marks report page. After the selector is tied to client functions, most Ajax
 * methods return HTML built by General: single-exam, cumulative, final and per-subject reports,
 * plus an exam checklist and a subject list. SendMarksSMS has its own flow. It loads per-student
 * marks from CAPAdminDAL, and SendSMS writes one message per student with a parent's number, sends
 * them through a GSM modem and fills a result table. The fields objGSM, sbFailedList and
 * currentRow carry state between SendMarksSMS and SendSMS within one call.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Text;
using Ajax;
using NsCAPDAL;
using System.Data;
public class Examinations_internalmarks_report : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    CAPAdminDAL objDal;
    /// <summary>
    /// SendSMS creates and opens this only when there are messages to send, using the values from
    /// GetModemData. The finally block in SendMarksSMS closes it.
    /// </summary>
    GsmComm.GsmCommunication.GsmCommMain objGSM;
    General objGen;
    /// <summary>
    /// Written by both SMS methods. It holds one row per send attempt, successes included, plus any
    /// error rows, and is closed with &lt;/table&gt; before being returned.
    /// </summary>
    StringBuilder sbFailedList;
    /// <summary>
    /// SendMarksSMS sets this to 0 before SendSMS, which advances it through every student row.
    /// </summary>
    int currentRow;
    string _examName;
    protected System.Web.UI.WebControls.Label lblError;
    protected coursebranchsemester_ascx CourseBranchSemester1;

    protected void Page_Load(object sender, EventArgs e)
    {
        Utility.RegisterTypeForAjax(typeof(Examinations_internalmarks_report));
        if (!IsPostBack)
        {
            objDal = new CAPAdminDAL();
            try
            {
                HtmlGenericControl MasterBody = (HtmlGenericControl)Master.FindControl("MasterBody");
                if (MasterBody != null)
                    MasterBody.Attributes.Add("onload", "_onBodyLoad()");
                // Course and semester changes refresh both exams and subjects. A branch change
                // refreshes only subjects, because FillSubjects also takes the branch.
                CourseBranchSemester1.CourseMethods = "_onCancelClick();_fillExamTypes();_fillSubjects()";
                CourseBranchSemester1.BranchMethods = "_onCancelClick();_fillSubjects()";
                CourseBranchSemester1.SemesterMethods = "_onCancelClick();_fillExamTypes();_fillSubjects()";
                CourseBranchSemester1.SectionMethods = "_onCancelClick()";
             }
            catch (Exception ex)
            {
                lblError.Text = "Error : " + ex.Message;
            }
        }
       
    }
    [AjaxMethod(HttpSessionStateRequirement.Read)]
    public string ShowInternalMarks(int CourseId, int BranchId, int SemesterId, int Section, int ExamId, string ExamName, string Course, string Branch, string Semester,bool isShowName ,string sorting,bool hostelers,bool showallsubjects)
    {
        objGen = new General();
        // The single id is turned into the string form that ShowCumulativeInternalMarks also
        // passes, so both reports share one General method.
        string exams = ExamId.ToString();
        return objGen.ShowSemesterInternalMarks(CourseId, BranchId, SemesterId, Section, exams, ExamName, Course, Branch, Semester, isShowName, sorting,hostelers,showallsubjects);
    }
    /// <summary>
    /// Each checkbox stores its exam id in the title attribute for _onChkChkd. A fixed last row
    /// with id -2 stands for Final, the same id the entry page routes to final marks.
    /// </summary>
    [AjaxMethod]
    public string FillExamNames(int CourseId, int SemesterId)
    {
        StringBuilder sbTable = new StringBuilder();
        objDal = new CAPAdminDAL();
        DataTable dt = objDal.GetInternalExams(CourseId, SemesterId).Tables[0];
        sbTable.Append("<table width='50%' class='popupTable' cellspacing='0' id='tblExams'>");
        sbTable.Append("<tr class='gvHeaderStyle' align='left'><td></td><td>Semester Exams</td></tr>");
        foreach (DataRow dr in dt.Rows)
        {
            sbTable.Append("<tr align='left'><td><input type='checkbox' title='" + dr["ExamId"].ToString() + "' onclick='_onChkChkd(this)'/></td>");
            sbTable.Append("<td>" + dr["ExamName"].ToString() + "</td></tr>");
        }
        sbTable.Append("<tr align='left'><td><input type='checkbox' title='-2' onclick='_onChkChkd(this)'/></td>");
        sbTable.Append("<td>Final</td></tr>");
        sbTable.Append("</table>");
        return sbTable.ToString();

    }
    /// <summary>
    /// Columns from index 5 on are taken as subject names, so a 9-column result gives 4 subjects.
    /// SendSMS reads RollNo, StudentName and the two mobile number columns by name. A null result
    /// returns just the empty table, and an empty one returns a no-marks row.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.Read)]
    public string SendMarksSMS(int CourseId, int BranchId, int SemesterId, int Section, int ExamId, 
        string ExamName,string ExamHeld,int MaxMarks)
    {
        if (Session["LevelId"] == null)
            return "SE";
        sbFailedList = new StringBuilder();
        sbFailedList.Append("<table width='90%' style='background-color:White' cellspacing='1' cellpadding='2'>");
        objDal = new CAPAdminDAL();
        DataTable dtStudents = objDal.SendMarksSMS(CourseId, BranchId, SemesterId, Section, ExamId);
        if (dtStudents != null)
        {
            if (dtStudents.Rows.Count > 0)
            {
                _examName = ExamName;
                int subjectsCount = dtStudents.Columns.Count - 5;
                string[] arrSubject = new string[subjectsCount];
                DataRow dr = dtStudents.Rows[0];
                int index = 0;
                try
                {
                    for (int i = 5; i < dtStudents.Columns.Count; i++)
                    {
                        arrSubject[index] = dtStudents.Columns[i].ColumnName;
                        index++;
                    }
                    currentRow = 0;
                    int[] arrModem = objDal.GetModemData();
                    SendSMS(dtStudents, arrModem, arrSubject,ExamName,ExamHeld,MaxMarks);
                }
                catch (Exception ex)
                {
                    sbFailedList.Append("<tr class='reportData1'><td colspan='4'>Error : " + ex.Message + "</td></tr>");
                }
                finally
                {
                    // This close runs whether SendSMS returns normally or GetModemData or SendSMS
                    // throws.
                    if (objGSM != null && objGSM.IsOpen())
                        objGSM.Close();
                }
            }
            else
                sbFailedList.Append("<tr class='reportData1'><td colspan='4'>No " + ExamName + " marks </td></tr>");

        }
        sbFailedList.Append("</table>");
        return sbFailedList.ToString();
    }
    /// <summary>
    /// Works in two passes. First it builds a message, number, roll number and name per student,
    /// with empty strings where no parent number exists. Then it opens the modem and sends every
    /// non-empty message, adding one result row per attempt.
    /// </summary>
    private void SendSMS(DataTable _dtStudents, int[] arrModem, string[] _arrSubjects, string examName,string examHeld, int maxMarks)
    {
        try
        {
            int studentsCount = _dtStudents.Rows.Count;

           
            int subjectCount = 0;
            int arrLength = _arrSubjects.Length;
            string[] arrMessages = new string[studentsCount];
            string[] arrCellNos = new string[studentsCount];
            string[] arrRollNos = new string[studentsCount];
            string[] arrStudentNames = new string[studentsCount];
            DataRow dr;
            string cellNo;
            StringBuilder sbMessage ;
            string subjectName;
            while (currentRow < _dtStudents.Rows.Count)
            {
                dr = _dtStudents.Rows[currentRow];
                cellNo = "";
                // The father's number is used first, and the mother's only when the father's is
                // null. A non-null but empty father number leaves cellNo empty, so that student
                // gets no message.
                if (dr["FatherMobileNumber"] != DBNull.Value)
                    cellNo = dr["FatherMobileNumber"].ToString();
                else if (dr["MotherMobileNumber"] != DBNull.Value)
                    cellNo = dr["MotherMobileNumber"].ToString();
                if (cellNo != "")
                {
                    sbMessage = new StringBuilder();
                    subjectCount = 0;
                    // Subjects with null marks are left out. Each listed subject ends with ', ',
                    // giving for example MATHS:18, PHY:22, .
                    for (; subjectCount < arrLength; subjectCount++)
                    {
                        subjectName = _arrSubjects[subjectCount];
                        if (dr[subjectName] != DBNull.Value)
                            sbMessage.Append(subjectName + ":" + dr[subjectName].ToString() + ", ");
                    }
                    // Entries are indexed by currentRow, which equals the row index because it
                    // starts from 0.
                    arrMessages[currentRow] = "Dear Parent, your daughter " + dr["StudentName"].ToString() + " scored the following marks in the " +
                        examName + " conducted in " + examHeld + "(Max:" + maxMarks + ")" + sbMessage.ToString();                        
                    arrCellNos[currentRow] = cellNo;
                    arrRollNos[currentRow] = dr["RollNo"].ToString();
                    arrStudentNames[currentRow] = dr["StudentName"].ToString();
                }
                else
                {
                    
                    arrMessages[currentRow] = "";
                    arrCellNos[currentRow] = "";
                    arrRollNos[currentRow] = "";
                    arrStudentNames[currentRow] = "";
                }
                currentRow += 1;
            }
            if (objGSM == null)
            {
                // The first three values from GetModemData go to the GsmCommMain constructor in
                // that order.
                objGSM = new GsmComm.GsmCommunication.GsmCommMain(arrModem[0], arrModem[1], arrModem[2]);
                objGSM.Open();
            }
            else if (!objGSM.IsOpen())
                objGSM.Open();
            for (int i = 0; i < arrMessages.Length; i++)
            {
                if (arrMessages[i] != "")
                {
                    try
                    {
                        // A failed send is logged as Failed and the modem is reopened if it
                        // closed, so later messages are still attempted.
                        GsmComm.PduConverter.SmsSubmitPdu objPdu = new GsmComm.PduConverter.SmsSubmitPdu(arrMessages[i], arrCellNos[i]);
                        objGSM.SendMessage(objPdu);
                        sbFailedList.Append("<tr><td class='reportData1'>" + arrRollNos[i] + "</td><td>" + arrStudentNames[i] + "</td><td>" + arrCellNos[i] + "</td><td>Send successfully</td></tr>");

                    }
                    catch
                    {
                        sbFailedList.Append("<tr><td class='reportData1'>" + arrRollNos[i] + "</td><td>" + arrStudentNames[i] + "</td><td>" + arrCellNos[i] + "</td><td>Failed</td></tr>");
                        if (!objGSM.IsOpen())
                            objGSM.Open();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // An exception outside the per-message try ends the run, for example while building
            // messages or opening the modem. Rows for messages already sent stay in the table.
            sbFailedList.Append("<tr><td colspan='3' class='reportData1'>Error : " + ex.Message + "</td></tr>");
            if (objGSM != null && objGSM.IsOpen())
                objGSM.Close();
        }
    }
    [AjaxMethod(HttpSessionStateRequirement.Read)]
    public string ShowCumulativeInternalMarks(int courseId, int branchId, int semesterId, int section, string examIds,string examNames, string course, string branch, string semester, bool isShowName, string sorting, bool hostelers, bool showallsubjects)
    {
        objGen = new General();
        return objGen.ShowSemesterInternalMarks(courseId, branchId, semesterId, section, examIds, examNames, course, branch, semester, isShowName, sorting, hostelers, showallsubjects);
    }
    /// <summary>
    /// RType F1 selects ShowSemesterFinalInternalMarks, and every other value selects the _JNTU
    /// variant. Both take the same arguments.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.Read)]
    public string ShowFinalInternalMarks(int CourseId, int BranchId, int SemesterId, int Section,string RType, string examIds, string examNames, string Course, string Branch, string Semester,string SectionName, bool isShowName, string sorting)
    {
        if (Session["LevelId"] != null)
        {
            objGen = new General();
            if (RType == "F1")
                return objGen.ShowSemesterFinalInternalMarks(CourseId, BranchId, SemesterId, Section,
                examIds, examNames, Course, Branch, Semester,SectionName ,isShowName, sorting);
            else
                return objGen.ShowSemesterFinalInternalMarks_JNTU(CourseId, BranchId, SemesterId, Section,
                examIds, examNames, Course, Branch, Semester,SectionName  , isShowName, sorting);
        }
        else
            return "SE";
    }
    /// <summary>
    /// The search filter is passed through, with searchMarks placed before compareOperator in the
    /// General call, unlike the order in this signature.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string ShowSubjectInternalMarks(int CourseId, int BranchId, int SemesterId, int Section, string ExamId, string ExamName, string Course, string Branch, string Semester, bool isShowName, string sorting, string subjectName,string compareOperator, int searchMarks, int subjectId,bool hostelers, bool showdetails)
    {
        if (Session["LevelId"] != null)
        {
            objGen = new General();
            return objGen.ShowSemesterInternalMarks_Subject(CourseId, BranchId, SemesterId, Section, ExamId, ExamName, Course, Branch, Semester, isShowName, sorting, subjectName, searchMarks, compareOperator,subjectId,hostelers,showdetails);
        }
        else
            return "SE";
    }
    /// <summary>
    /// Has no session check. It passes the cancel handler name and two fixed flags to
    /// General.ShowSubjects.
    /// </summary>
    [AjaxMethod]
    public string FillSubjects(int courseId, int branchId, int semesterId)
    {
        General objGen = new General();
        return objGen.ShowSubjects(courseId, branchId, semesterId, false, "_onCancelClick()",true);
    }
}
