using System;
using System.Data;
using MySqlConnector;

namespace NsCAPDAL
{
    public partial class CAPAdminDAL
    {
        /// <summary>Students of a class {StudentId, StudentName, RollNo}; section 0 means every section.</summary>
        public DataTable GetStudentsByCourseBranch(int courseId, int branchId, int semesterId, int sectionId, char type)
        {
            return DBHelper.GetDataTable("uspGetStudentsByCourseBranch", new MySqlParameter("pCourseId", courseId),
                new MySqlParameter("pBranchId", branchId), new MySqlParameter("pSemesterId", semesterId), new MySqlParameter("pSectionId", sectionId));
        }

        /// <summary>
        /// Gives each student of the list the roll number at the same place in the other list (both
        /// comma separated, ending in a comma); all or none are stored.
        /// </summary>
        public string UpdateRollNos(string studentIds, string rollNos, int courseId, int branchId, int semesterId)
        {
            string[] ids = studentIds.TrimEnd(',').Split(',');
            string[] numbers = rollNos.TrimEnd(',').Split(',');
            string error = DBHelper.InTransaction(delegate(MySqlConnection con, MySqlTransaction tran)
            {
                for (int i = 0; i < ids.Length; i++)
                    DBHelper.ExecuteProcedure(con, tran, "uspUpdateRollNo", new MySqlParameter("pStudentId", Convert.ToInt32(ids[i])),
                        new MySqlParameter("pRollNo", numbers[i].Trim()), new MySqlParameter("pCourseId", courseId),
                        new MySqlParameter("pBranchId", branchId), new MySqlParameter("pSemesterId", semesterId));
            });
            return error == string.Empty ? "Roll numbers updated successfully !" : "Roll numbers not updated: " + error;
        }
    }
}
