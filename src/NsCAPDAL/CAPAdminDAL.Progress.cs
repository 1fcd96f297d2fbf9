using System;
using System.Data;
using System.Globalization;
using MySqlConnector;

namespace NsCAPDAL
{
    public partial class CAPAdminDAL
    {
        /// <summary>
        /// The progress report of a class (section 0: all sections): the marks of the exams in examIds
        /// (a comma list) and the attendance before monthYear ("dd-MMM-yyyy"; "" or "0": all). The
        /// tables are described at uspGenerateProgressReport (db/11-progress.sql).
        /// </summary>
        public DataSet GenerateProgressReport(int courseId, int branchId, int semesterId, int section, string examIds, string monthYear)
        {
            return GenerateProgressReport(courseId, branchId, semesterId, section, string.Empty, examIds, monthYear);
        }

        /// <summary>The progress report of one student (his class is found from the roll number).</summary>
        public DataSet GenerateProgressReport(string rollNo, string examIds, string monthYear)
        {
            return GenerateProgressReport(0, 0, 0, 0, rollNo, examIds, monthYear);
        }

        DataSet GenerateProgressReport(int courseId, int branchId, int semesterId, int section, string rollNo, string examIds, string monthYear)
        {
            object tillDate = DBNull.Value;
            if (monthYear != string.Empty && monthYear != "0")
                tillDate = DateTime.ParseExact(monthYear, "dd-MMM-yyyy", CultureInfo.CurrentCulture);
            return DBHelper.GetDataSet("uspGenerateProgressReport",
                new MySqlParameter("pCourseId", courseId), new MySqlParameter("pBranchId", branchId),
                new MySqlParameter("pSemesterId", semesterId), new MySqlParameter("pSectionId", section),
                new MySqlParameter("pRollNo", rollNo), new MySqlParameter("pExamIds", examIds),
                new MySqlParameter("pTillDate", tillDate));
        }
    }
}
