using System;
using System.Data;
using MySqlConnector;

namespace NsCAPDAL
{
    /// <summary>Internal marks: exams, marks entry, import and deletion (db/06-internalmarks.sql).</summary>
    public partial class CAPAdminDAL
    {
        /// <summary>Tables: exams {ExamId, ExamName, InternalId, InternalType, SequenceOrder}.</summary>
        public DataSet GetInternalExams(int courseId, int semesterId)
        {
            return DBHelper.GetDataSet("uspGetInternalExams", new MySqlParameter("p_CourseId", courseId), new MySqlParameter("p_SemesterId", semesterId));
        }

        public DataTable GetSubjects(int courseId, int branchId, int semesterId)
        {
            return DBHelper.GetDataTable("uspGetSemesterSubjects", new MySqlParameter("p_CourseId", courseId),
                new MySqlParameter("p_BranchId", branchId), new MySqlParameter("p_SemesterId", semesterId));
        }

        /// <summary>Tables: subjects, students, max and pass marks, marks {SubjectId, RollNo, Marks}; null
        /// (and the message) on an error.</summary>
        public DataSet GetInternalMarks(int courseId, int branchId, int semesterId, int section, int examId, ref string message)
        {
            try
            {
                return DBHelper.GetDataSet("uspGetInternalMarks", new MySqlParameter("p_CourseId", courseId), new MySqlParameter("p_BranchId", branchId),
                    new MySqlParameter("p_SemesterId", semesterId), new MySqlParameter("p_SectionId", section), new MySqlParameter("p_ExamId", examId));
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return null;
            }
        }

        /// <summary>Tables: subjects, students, marks (one column per SubjectCode), max marks, final marks,
        /// history; tableName: the table the marks are kept in. x: 0, the only value its callers give.</summary>
        public DataSet GetInternalMarks(int courseId, int branchId, int semesterId, int section, int examId, ref string tableName, int x)
        {
            MySqlParameter table = new MySqlParameter("p_TableName", MySqlDbType.VarChar, 50) { Direction = ParameterDirection.Output };
            DataSet ds = DBHelper.GetDataSet("uspGetInternalMarksEntry", new MySqlParameter("p_CourseId", courseId), new MySqlParameter("p_BranchId", branchId),
                new MySqlParameter("p_SemesterId", semesterId), new MySqlParameter("p_SectionId", section), new MySqlParameter("p_ExamId", examId), table);
            tableName = Convert.ToString(table.Value);
            return ds;
        }

        /// <summary>Stores the imported marks of the class's students (rows whose roll number is not of the
        /// class are not stored); "" when the import ran, else the error.</summary>
        public string ImportMarks(int courseId, int branchId, int semesterId, int section, int examId, DataTable dtMarks)
        {
            return DBHelper.InTransaction(delegate(MySqlConnection con, MySqlTransaction tran)
            {
                foreach (DataRow dr in dtMarks.Rows)
                    DBHelper.ExecuteProcedure(con, tran, "uspImportInternalMark", new MySqlParameter("p_CourseId", courseId),
                        new MySqlParameter("p_BranchId", branchId), new MySqlParameter("p_SemesterId", semesterId), new MySqlParameter("p_SectionId", section),
                        new MySqlParameter("p_ExamId", examId), new MySqlParameter("p_RollNo", dr["RollNo"]), new MySqlParameter("p_SubjectId", dr["SubjectId"]),
                        new MySqlParameter("p_Marks", dr["Marks"]));
            });
        }

        /// <summary>Runs the delete batch (Transact-SQL) and stores the marks (RollNo, ExamId, SubjectId,
        /// Marks; a null mark only clears the stored one) in tableName, in one transaction; "" when saved.</summary>
        public string SaveInternalMarks(string tableName, DataTable dtMarks, string deleteQuery)
        {
            return DBHelper.InTransaction(delegate(MySqlConnection con, MySqlTransaction tran)
            {
                if (!string.IsNullOrEmpty(deleteQuery))
                    DBHelper.ExecuteTSql(con, tran, deleteQuery);
                foreach (DataRow dr in dtMarks.Rows)
                {
                    using (MySqlCommand cmd = new MySqlCommand("DELETE FROM " + tableName + " WHERE RollNo = @RollNo AND ExamId = @ExamId AND SubjectId = @SubjectId", con, tran))
                    {
                        cmd.Parameters.AddWithValue("@RollNo", dr["RollNo"]);
                        cmd.Parameters.AddWithValue("@ExamId", dr["ExamId"]);
                        cmd.Parameters.AddWithValue("@SubjectId", dr["SubjectId"]);
                        cmd.ExecuteNonQuery();
                        if (dr["Marks"] == DBNull.Value)
                            continue;
                        cmd.CommandText = "INSERT INTO " + tableName + " (RollNo, ExamId, SubjectId, Marks) VALUES (@RollNo, @ExamId, @SubjectId, @Marks)";
                        cmd.Parameters.AddWithValue("@Marks", dr["Marks"]);
                        cmd.ExecuteNonQuery();
                    }
                }
            });
        }
    }
}
