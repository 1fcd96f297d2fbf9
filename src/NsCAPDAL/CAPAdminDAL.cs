using System;
using System.Data;
using MySqlConnector;

namespace NsCAPDAL
{
    /// <summary>
    /// Data access of the exam cell pages: each method runs its stored procedure (db/) and returns the
    /// tables in the order its callers read them. The members of each area are in CAPAdminDAL.*.cs.
    /// </summary>
    public partial class CAPAdminDAL
    {
        public CAPAdminDAL()
        {
        }

        public DataTableCollection GetCourses(bool allCourses)
        {
            return DBHelper.GetDataSet("uspGetCourses").Tables;
        }

        /// <summary>Tables: branches {BranchId, BranchName, Branch}, semesters {SemesterId, SemesterName, Batch}.</summary>
        public DataSet GetBranchesAndSemestersByCourseId(int courseId)
        {
            return DBHelper.GetDataSet("uspGetBranchesAndSemestersByCourseId", new MySqlParameter("CourseId", courseId));
        }

        public DataTable GetSections()
        {
            return DBHelper.GetDataTable("uspGetSections");
        }
    }
}
