using System;
using System.Data;
using MySqlConnector;

namespace NsCAPDAL
{
    /// <summary>Exam registrations (by subject, by day), hall tickets, regulations and subjects.</summary>
    public partial class CAPAdminDAL
    {
        public DataTable GetRegulations(int courseId)
        {
            return DBHelper.GetDataTable("uspGetRegulations", new MySqlParameter("pCourseId", courseId));
        }

        /// <summary>Students {RollNo, StudentName} registered for the subject in the latest exam of the type.</summary>
        public DataTable GetExamRegisteredStudents(int subjectId, char examType)
        {
            return DBHelper.GetDataTable("uspGetExamRegisteredStudentsBySubject", new MySqlParameter("pSubjectId", subjectId),
                new MySqlParameter("pExamType", examType.ToString()));
        }

        /// <summary>Tables: subjects {SubjectId, ShortForm, SubjectName, EDate, ETime}, registrations
        /// {RollNo, StudentName, FatherName, SubjectId} in the latest exam of the type.</summary>
        public DataSet GetExamRegisteredStudents(int courseId, int branchId, int semesterId, int section, string regulation, char examType)
        {
            string heldMonthYear = string.Empty;
            return GetExamRegisteredStudents(courseId, branchId, semesterId, section, regulation, examType, ref heldMonthYear);
        }

        /// <summary>As above; text is set to that exam as &lt;type&gt;&lt;MM&gt;&lt;yyyy&gt; ("" when there is none).</summary>
        public DataSet GetExamRegisteredStudents(int courseId, int branchId, int semesterId, int section, string regulation, char examType, ref string text)
        {
            MySqlParameter heldMonthYear = new MySqlParameter("pHeldMonthYear", MySqlDbType.VarChar) { Direction = ParameterDirection.Output };
            DataSet ds = DBHelper.GetDataSet("uspGetExamRegistrations", new MySqlParameter("pCourseId", courseId),
                new MySqlParameter("pBranchId", branchId), new MySqlParameter("pSemesterId", semesterId), new MySqlParameter("pSectionId", section),
                new MySqlParameter("pRegulation", regulation), new MySqlParameter("pExamType", examType.ToString()), heldMonthYear);
            text = Convert.ToString(heldMonthYear.Value);
            return ds;
        }

        /// <summary>Receipts for exams of the type taken between the dates (yyyy-MM-dd). Tables: receipts
        /// {RollNo, StudentName, DayReceiptNo, EmployeeName, ReceiptAmount}, lines {RollNo, DayReceiptNo,
        /// RefSerialNo, Amount, FineAmount}, exams {SlNo, SemesterName}, registrations {RollNo, SlNo,
        /// SubjectId}, subjects {SubjectId, ShortForm}.</summary>
        public DataSet GetExamRegisteredStudents(string fromDate, string toDate, char examType)
        {
            return DBHelper.GetDataSet("uspGetDayRegistrations", new MySqlParameter("pFromDate", fromDate),
                new MySqlParameter("pToDate", toDate), new MySqlParameter("pExamType", examType.ToString()));
        }
    }
}
