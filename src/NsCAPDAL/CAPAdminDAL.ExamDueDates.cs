using System;
using System.Data;
using MySqlConnector;

namespace NsCAPDAL
{
    /// <summary>Exam due dates and fines (examduedate.aspx) and the subjects of the exam application.</summary>
    public partial class CAPAdminDAL
    {
        /// <summary>Columns: semesterid, semestername.</summary>
        public DataTable getSemesters(int courseId)
        {
            return DBHelper.GetDataTable("uspGetSemesters", new MySqlParameter("pCourseId", courseId));
        }

        /// <summary>The due date (first row, no amount) and then the fine dates with amounts: DueDate, Amount.</summary>
        public DataTable GetExamDueDateAndFine(int courseId, int yearId)
        {
            return DBHelper.GetDataTable("uspGetExamDueDateAndFine", new MySqlParameter("pCourseId", courseId), new MySqlParameter("pYearId", yearId));
        }

        /// <summary>Replaces the due date and fines of the course and year by the rows of dt (SerialNo, DueDate, Amount); "" when saved.</summary>
        public string SaveExamDueDateAndFine(int courseId, int yearId, DataTable dt)
        {
            return DBHelper.InTransaction(delegate(MySqlConnection con, MySqlTransaction tran)
            {
                DBHelper.ExecuteProcedure(con, tran, "uspDeleteExamDueDate", new MySqlParameter("pCourseId", courseId), new MySqlParameter("pYearId", yearId));
                foreach (DataRow dr in dt.Rows)
                {
                    DBHelper.ExecuteProcedure(con, tran, "uspSaveExamDueDate", new MySqlParameter("pCourseId", courseId), new MySqlParameter("pYearId", yearId),
                        new MySqlParameter("pSerialNo", dr["SerialNo"]), new MySqlParameter("pDueDate", dr["DueDate"]), new MySqlParameter("pAmount", dr["Amount"]));
                }
            });
        }

        /// <summary>"" when deleted.</summary>
        public string DeleteExamDueDate(int courseId, int yearId)
        {
            using (MySqlConnection con = DBHelper.GetConnection())
                DBHelper.ExecuteProcedure(con, null, "uspDeleteExamDueDate", new MySqlParameter("pCourseId", courseId), new MySqlParameter("pYearId", yearId));
            return string.Empty;
        }

        /// <summary>Columns: SubjectId, subjectcode, subjectname, sbjecttype (as the callers spell them). Regulation "0" is every regulation.</summary>
        public DataTable GetSubjects(int courseId, int branchId, int semesterId, string regulation)
        {
            return DBHelper.GetDataTable("uspGetSubjectsByRegulation", new MySqlParameter("pCourseId", courseId), new MySqlParameter("pBranchId", branchId),
                new MySqlParameter("pSemesterId", semesterId), new MySqlParameter("pRegulation", regulation));
        }
    }
}
