using System;
using System.Data;
using MySqlConnector;

namespace NsCAPDAL
{
    /// <summary>Internal marks SMS to parents (db/07-internalmarksreport.sql).</summary>
    public partial class CAPAdminDAL
    {
        /// <summary>The class's students with marks in the exam: StudentId, RollNo, StudentName,
        /// FatherMobileNumber, MotherMobileNumber, then one column per subject (its short name).</summary>
        public DataTable SendMarksSMS(int courseId, int branchId, int semesterId, int section, int examId)
        {
            return DBHelper.GetDataTable("uspGetMarksForSMS", new MySqlParameter("p_CourseId", courseId), new MySqlParameter("p_BranchId", branchId),
                new MySqlParameter("p_SemesterId", semesterId), new MySqlParameter("p_SectionId", section), new MySqlParameter("p_ExamId", examId));
        }

        /// <summary>The GSM modem's port, baud rate and time-out; null when none is set.</summary>
        public int[] GetModemData()
        {
            DataTable dt = DBHelper.GetDataTable("uspGetModemData");
            if (dt == null || dt.Rows.Count == 0)
                return null;
            return new int[] { Convert.ToInt32(dt.Rows[0]["Port"]), Convert.ToInt32(dt.Rows[0]["BaudRate"]), Convert.ToInt32(dt.Rows[0]["TimeOut"]) };
        }
    }
}
