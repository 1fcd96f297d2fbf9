using System;
using System.Collections.Generic;
using System.Data;
using MySqlConnector;

namespace NsCAPDAL
{
    public partial class CAPOldData
    {
        /// <summary>
        /// GetExamRegisteredStudents of a batch in the old layout: its tables 4 and 5 (marks and credits
        /// values) become one column per subject, or are dropped when there are none.
        /// </summary>
        internal static void SubjectColumnTables(DataSet ds)
        {
            DataTable marks = ds.Tables[4], credits = ds.Tables[5];
            List<string> columns = SubjectColumns(marks, credits);
            ds.Tables.Remove(credits);
            ds.Tables.Remove(marks);
            if (columns.Count == 0)
                return;
            Add(ds, Pivot(marks, "StudentId", columns));
            Add(ds, Pivot(credits, "StudentId", columns));
        }

        /// <summary>
        /// Stores the students' marks (rows {StudentId, ExamType 'E'/'I', one column per subject}) and
        /// credits (rows {StudentId, ExamType, the same columns}) of the marks semester, and puts the
        /// failed subjects {StudentId, SubjectId, Semester, Regulation[, SubjectName]} on their failed list
        /// in place of the saved subjects; "" when done.
        /// </summary>
        public string InsertExternalMarks(string tableName, DataTable dtInternal, DataTable dtExternal, int x, string studentIds,
            DataTable dtCredits, int marksSemester, string colNames, char entryType, int batch)
        {
            return SaveSubjectColumns(marksSemester, null, dtExternal, dtCredits, dtInternal);
        }

        /// <summary>The same for the university's results: external marks, credits and internal marks tables.</summary>
        public string SaveJNTUMarks(int courseId, int branchId, int semesterId, int marksSemester, DataTable dtMarks, string colNames, char examType,
            DataTable dtCredits, DataTable dtInternalBackup, DataTable dtFailed, int batch)
        {
            return SaveSubjectColumns(marksSemester, null, dtCredits, dtFailed, dtMarks, dtInternalBackup);
        }

        /// <summary>Supplementary results: runs the given batch (Transact-SQL) and stores the marks and credits tables.</summary>
        public string ImportJNTUSupplyMarks(string tableName, DataTable supplyInternal, DataTable supplyExternal, string sql, int batch)
        {
            return SaveSubjectColumns(0, sql, supplyExternal, null, supplyInternal);
        }

        /// <summary>Stores the credits table {StudentId, ExamType, one column per subject}.</summary>
        public string UpdateCredits(string tableName, DataTable dt)
        {
            return SaveSubjectColumns(0, null, dt, null);
        }

        /// <summary>
        /// In one transaction: runs the Transact-SQL batch if any, stores the values of the marks tables
        /// (rows by ExamType) and of the credits table (semester 0: the semester of each column's subject),
        /// then, when a failed list is given, replaces the credits table's students' failed subjects among its columns.
        /// </summary>
        static string SaveSubjectColumns(int marksSemester, string sql, DataTable credits, DataTable failed, params DataTable[] marks)
        {
            return DBHelper.InTransaction(delegate(MySqlConnection con, MySqlTransaction tran)
            {
                if (!string.IsNullOrEmpty(sql))
                    DBHelper.ExecuteTSql(con, tran, sql);
                foreach (DataTable dt in marks)
                    foreach (DataRow dr in dt.Rows)
                        for (int col = 2; col < dt.Columns.Count; col++)
                            DBHelper.ExecuteProcedure(con, tran, "uspSaveOldMarks", new MySqlParameter("pStudentId", dr["StudentId"]),
                                new MySqlParameter("pSemesterId", marksSemester), new MySqlParameter("pExamType", dr["ExamType"].ToString()),
                                new MySqlParameter("pColumnName", dt.Columns[col].ColumnName), new MySqlParameter("pMarks", dr[col]));
                foreach (DataRow dr in credits.Rows)
                    for (int col = 2; col < credits.Columns.Count; col++)
                    {
                        DBHelper.ExecuteProcedure(con, tran, "uspSaveOldCredits", new MySqlParameter("pStudentId", dr["StudentId"]),
                            new MySqlParameter("pSemesterId", marksSemester), new MySqlParameter("pColumnName", credits.Columns[col].ColumnName),
                            new MySqlParameter("pCredits", dr[col]));
                        if (failed != null)
                            DBHelper.ExecuteProcedure(con, tran, "uspDeleteFailedStudent", new MySqlParameter("pStudentId", dr["StudentId"]),
                                new MySqlParameter("pSubjectId", SubjectIdOf(credits.Columns[col].ColumnName)));
                    }
                if (failed != null)
                {
                    foreach (DataRow dr in failed.Rows)
                        DBHelper.ExecuteProcedure(con, tran, "uspInsertFailedStudent", new MySqlParameter("pStudentId", dr["StudentId"]),
                            new MySqlParameter("pSubjectId", dr["SubjectId"]), new MySqlParameter("pSemester", dr["Semester"]),
                            new MySqlParameter("pRegulation", dr["Regulation"]),
                            new MySqlParameter("pSubjectName", failed.Columns.Contains("SubjectName") ? dr["SubjectName"] : DBNull.Value));
                }
            });
        }

        /// <summary>
        /// Tables: the students {StudentId, RollNo, StudentName}; their credits {StudentId, ExamType, one
        /// column per subject}; their marks {StudentId, ExamType 'E'/'I', the same columns}; both keep their
        /// StudentId and ExamType columns when there are no marks. tableName is the batch's marks table.
        /// </summary>
        public DataSet GetExternalMarks(int courseId, int branchId, int marksSemester, int semesterId, int section, int batch, out string tableName)
        {
            MySqlParameter table = CAPAdminDAL.TableNameParameter();
            DBHelper.GetDataSet("uspExternalMarksTable", new MySqlParameter("pBatch", batch), table);
            tableName = table.Value.ToString();
            DataSet marks = GetOldMarks(courseId, branchId, semesterId, batch, section, marksSemester);
            List<string> columns = SubjectColumns(marks.Tables[1], marks.Tables[2]);
            DataSet ds = new DataSet();
            Add(ds, marks.Tables[0].Copy());
            Add(ds, Pivot(marks.Tables[2], "StudentId", columns));
            Add(ds, Pivot(marks.Tables[1], "StudentId", columns));
            for (int t = 1; t < 3 && columns.Count == 0; t++)
                ds.Tables[t].Columns.Add("ExamType", typeof(string));
            return ds;
        }
    }
}
