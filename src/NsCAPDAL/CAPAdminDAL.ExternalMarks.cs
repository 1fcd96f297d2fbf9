using System;
using System.Data;
using MySqlConnector;

namespace NsCAPDAL
{
    public partial class CAPAdminDAL
    {
        /// <summary>The batches {batch} of a course (0: of every course), latest first.</summary>
        public DataTable GetBatches(int courseId)
        {
            return DBHelper.GetDataTable("uspGetBatches", new MySqlParameter("pCourseId", courseId));
        }

        /// <summary>
        /// One row (none when not set) of the batch's internal max marks {TMarks, LMarks} and external
        /// and total pass marks per subject type {ExtTheoryPass, TotalTheoryPass, ExtLabPass, ...}.
        /// </summary>
        public DataTable GetMaxMarksByBatch(int courseId, int batch)
        {
            return DBHelper.GetDataTable("uspGetMaxMarksByBatch", new MySqlParameter("pCourseId", courseId), new MySqlParameter("pBatch", batch));
        }

        /// <summary>
        /// Marks entry of a batch's marks semester (db/08-externalmarks.sql, uspGetExamRegisteredStudents);
        /// tableName is the batch's marks table.
        /// </summary>
        public DataSet GetExamRegisteredStudents(int courseId, int branchId, int semesterId, int section, int marksSemester, out string tableName, int batch)
        {
            DataSet ds = ExamRegisteredStudents(courseId, branchId, semesterId, section, marksSemester, batch, "", out tableName);
            if (ds.Tables.Count == 6)
                CAPOldData.SubjectColumnTables(ds);
            return ds;
        }

        /// <summary>The same for supply marks ('M') or grades ('G').</summary>
        public DataSet GetExamRegisteredStudents(int courseId, int branchId, int semesterId, int section, int marksSemester, out string tableName, int batch, char type)
        {
            return ExamRegisteredStudents(courseId, branchId, semesterId, section, marksSemester, batch, type.ToString(), out tableName);
        }

        static DataSet ExamRegisteredStudents(int courseId, int branchId, int semesterId, int section, int marksSemester, int batch, string type, out string tableName)
        {
            MySqlParameter table = TableNameParameter();
            DataSet ds = DBHelper.GetDataSet("uspGetExamRegisteredStudents", new MySqlParameter("pCourseId", courseId), new MySqlParameter("pBranchId", branchId),
                new MySqlParameter("pSemesterId", semesterId), new MySqlParameter("pSectionId", section), new MySqlParameter("pMarksSemester", marksSemester),
                new MySqlParameter("pBatch", batch), new MySqlParameter("pType", type), table);
            tableName = table.Value.ToString();
            return ds;
        }

        internal static MySqlParameter TableNameParameter()
        {
            MySqlParameter table = new MySqlParameter("pTableName", MySqlDbType.VarChar, 40);
            table.Direction = ParameterDirection.Output;
            return table;
        }

        /// <summary>Records an exam held of the batch's marks semester; "" when done.</summary>
        public string SaveExamHeldMonthYear(int courseId, int batch, int marksSemester, char examType, int heldMonth, int heldYear)
        {
            return DBHelper.GetDataTable("uspSaveExamHeldMonthYear", new MySqlParameter("pCourseId", courseId), new MySqlParameter("pBatch", batch),
                new MySqlParameter("pSemesterId", marksSemester), new MySqlParameter("pExamType", examType.ToString()),
                new MySqlParameter("pHeldMonth", heldMonth), new MySqlParameter("pHeldYear", heldYear)).Rows[0]["Message"].ToString();
        }

        /// <summary>
        /// In one transaction: runs the delete batch (Transact-SQL), stores the marks rows of the batch
        /// and the failed subjects {StudentId, SubjectId, MarksObtained, held_serialno}; "" when done.
        /// </summary>
        public string SaveExternalMarks(DataTable marks, DataTable failed, string tableName, string sql, char examType, int batch)
        {
            return DBHelper.InTransaction(delegate(MySqlConnection con, MySqlTransaction tran)
            {
                DBHelper.ExecuteTSql(con, tran, sql);
                foreach (DataRow dr in marks.Rows)
                    DBHelper.ExecuteProcedure(con, tran, "uspInsertExternalMarks", new MySqlParameter("pBatch", batch),
                        new MySqlParameter("pStudentId", dr["StudentId"]), new MySqlParameter("pSemesterId", dr["SemesterId"]),
                        new MySqlParameter("pSubjectId", dr["SubjectId"]), new MySqlParameter("pIMarks", Value(dr, "IMarks")),
                        new MySqlParameter("pEMarks", Value(dr, "EMarks")), new MySqlParameter("pGrade", Value(dr, "grade")),
                        new MySqlParameter("pCredits", Value(dr, "Credits")), new MySqlParameter("pShortName", Value(dr, "ShortName")),
                        new MySqlParameter("pResult", Value(dr, "Result")), new MySqlParameter("pHeldSerialNo", Value(dr, "held_serialno")));
                foreach (DataRow dr in failed.Rows)
                    DBHelper.ExecuteProcedure(con, tran, "uspInsertSupplyMarks", new MySqlParameter("pStudentId", dr["StudentId"]),
                        new MySqlParameter("pSubjectId", dr["SubjectId"]), new MySqlParameter("pMarksObtained", dr["MarksObtained"]),
                        new MySqlParameter("pHeldSerialNo", dr["held_serialno"]));
            });
        }

        static object Value(DataRow dr, string column)
        {
            return dr.Table.Columns.Contains(column) ? dr[column] : DBNull.Value;
        }

        /// <summary>
        /// Marks of a batch's marks semester for the faculty analysis (uspGetExternalMarksForAnalysis);
        /// tableName is the batch's marks table.
        /// </summary>
        public DataSet GetExternalMarks(int courseId, int branchId, int marksSemester, int semesterId, bool flag, out string tableName, int batch)
        {
            MySqlParameter table = TableNameParameter();
            DataSet ds = DBHelper.GetDataSet("uspGetExternalMarksForAnalysis", new MySqlParameter("pCourseId", courseId), new MySqlParameter("pBranchId", branchId),
                new MySqlParameter("pMarksSemester", marksSemester), new MySqlParameter("pSemesterId", semesterId), new MySqlParameter("pBatch", batch), table);
            tableName = table.Value.ToString();
            return ds;
        }

        /// <summary>Replaces the faculty analysis of the marks semester kept under the table name; "" when done.</summary>
        public string SaveFacultyAnalysys(DataTable dtf, string tableName, int marksSemester, int x)
        {
            return DBHelper.InTransaction(delegate(MySqlConnection con, MySqlTransaction tran)
            {
                DBHelper.ExecuteProcedure(con, tran, "uspDeleteFacultyAnalysis", new MySqlParameter("pAnalysisTable", tableName),
                    new MySqlParameter("pSemesterId", marksSemester));
                foreach (DataRow dr in dtf.Rows)
                    DBHelper.ExecuteProcedure(con, tran, "uspInsertFacultyAnalysis", new MySqlParameter("pAnalysisTable", tableName),
                        new MySqlParameter("pSemesterId", dr["SemesterId"]), new MySqlParameter("pSectionId", dr["SectionId"]),
                        new MySqlParameter("pSubjectId", dr["subjectid"]), new MySqlParameter("pSubjectName", dr["SubjectName"]),
                        new MySqlParameter("pFaculty", dr["Faculty"]), new MySqlParameter("pFacultyId", dr["facultyid"]),
                        new MySqlParameter("pNoOfReg", dr["NoOfReg"]), new MySqlParameter("pNoOfAttend", dr["NoOfAttend"]),
                        new MySqlParameter("pNoOfPass", dr["NoOfPass"]), new MySqlParameter("pHighMark", dr["HighMark"]),
                        new MySqlParameter("pMinMarks", dr["minmarks"]), new MySqlParameter("pAvgMarks", dr["avgmarks"]),
                        new MySqlParameter("pMaxObtainedGrade", dr["maxobtainedgrade"]));
            });
        }

        /// <summary>The grade scale {gradeletter, gradepoints, frompercent, topercent} of a course's regulation.</summary>
        public DataTable GetExternalGrades(int courseId, string regulation)
        {
            return DBHelper.GetDataTable("uspGetExternalGrades", new MySqlParameter("pCourseId", courseId), new MySqlParameter("pRegulation", regulation));
        }

        /// <summary>Deletes the marks a branch's students got at an exam held of the batch's marks semester; "" when done.</summary>
        public string DeleteExternalMarks(int courseId, int branchId, int marksSemester, int batch, int heldMonth, int heldYear, short userId, char examType)
        {
            return DBHelper.GetDataTable("uspDeleteExternalMarks", new MySqlParameter("pCourseId", courseId), new MySqlParameter("pBranchId", branchId),
                new MySqlParameter("pSemesterId", marksSemester), new MySqlParameter("pBatch", batch), new MySqlParameter("pHeldMonth", heldMonth),
                new MySqlParameter("pHeldYear", heldYear), new MySqlParameter("pUserId", userId),
                new MySqlParameter("pExamType", examType.ToString())).Rows[0]["Message"].ToString();
        }

        /// <summary>Old layout import: students {RollNo, StudentId} and the marks semester's subjects {SubjectCode, SubjectType, ShortForm, SubjectId}.</summary>
        public DataSet GetStudentsMarks(int courseId, int branchId, int semesterId, int marksSemester, char examType, int batch)
        {
            return DBHelper.GetDataSet("uspGetStudentsMarks", new MySqlParameter("pCourseId", courseId), new MySqlParameter("pBranchId", branchId),
                new MySqlParameter("pSemesterId", semesterId), new MySqlParameter("pMarksSemester", marksSemester), new MySqlParameter("pBatch", batch));
        }

        /// <summary>
        /// Old layout: replaces the supplementary marks of the students' subjects (lists "1,2,") at the
        /// exam held by the rows {StudentId, HeldMonth, HeldYear, SubjectId, MarksObtained}; "" when done.
        /// </summary>
        public string SaveFailedStudentsDetails(string studentIds, string subjectIds, int heldMonth, int heldYear, DataTable dtData)
        {
            return DBHelper.InTransaction(delegate(MySqlConnection con, MySqlTransaction tran)
            {
                foreach (string studentId in studentIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    foreach (string subjectId in subjectIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        DBHelper.ExecuteProcedure(con, tran, "uspDeleteFailedStudentDetails", new MySqlParameter("pStudentId", Convert.ToInt32(studentId)),
                            new MySqlParameter("pSubjectId", Convert.ToInt32(subjectId)), new MySqlParameter("pHeldMonth", heldMonth),
                            new MySqlParameter("pHeldYear", heldYear));
                foreach (DataRow dr in dtData.Rows)
                    DBHelper.ExecuteProcedure(con, tran, "uspInsertFailedStudentDetails", new MySqlParameter("pStudentId", dr["StudentId"]),
                        new MySqlParameter("pSubjectId", dr["SubjectId"]), new MySqlParameter("pHeldMonth", dr["HeldMonth"]),
                        new MySqlParameter("pHeldYear", dr["HeldYear"]), new MySqlParameter("pMarksObtained", dr["MarksObtained"]));
            });
        }
    }
}
