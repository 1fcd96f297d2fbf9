using System;
using System.Data;
using MySqlConnector;

namespace NsCAPDAL
{
    public partial class CAPAdminDAL
    {
        /// <summary>
        /// External marks of a batch's students (db/10-externalmarksreport.sql, uspGetExternalMarks) in one
        /// marks semester, or in every semester up to semesterId when marksSemester is -1.
        /// </summary>
        public DataSet GetExternalMarks(int courseId, int branchId, int marksSemester, int semesterId, int section, int batch)
        {
            return GetExternalMarks(courseId, branchId, marksSemester, semesterId, section, batch, 0);
        }

        /// <summary>The same for one subject (0: every subject).</summary>
        public DataSet GetExternalMarks(int courseId, int branchId, int marksSemester, int semesterId, int section, int batch, int subjectId)
        {
            return DBHelper.GetDataSet("uspGetExternalMarks", new MySqlParameter("pCourseId", courseId), new MySqlParameter("pBranchId", branchId),
                new MySqlParameter("pMarksSemester", marksSemester), new MySqlParameter("pSemesterId", semesterId), new MySqlParameter("pSectionId", section),
                new MySqlParameter("pBatch", batch), new MySqlParameter("pSubjectId", subjectId));
        }

        /// <summary>The credits {SemesterId, TotalCredits} of a branch's semester (-1: of every semester) in the batch's regulation.</summary>
        public DataTable GetSemesterCredits(int courseId, int branchId, int semesterId, int batch)
        {
            return DBHelper.GetDataTable("uspGetSemesterCredits", new MySqlParameter("pCourseId", courseId), new MySqlParameter("pBranchId", branchId),
                new MySqlParameter("pSemesterId", semesterId), new MySqlParameter("pBatch", batch));
        }

        /// <summary>The grade scale {gradeletter, gradepoints, frompercent, topercent} of the batch's regulation.</summary>
        public DataTable GetExternalGrades(int courseId, int batch)
        {
            return DBHelper.GetDataTable("uspGetBatchExternalGrades", new MySqlParameter("pCourseId", courseId), new MySqlParameter("pBatch", batch));
        }
    }
}
