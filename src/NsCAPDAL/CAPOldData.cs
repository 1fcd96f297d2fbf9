using System;
using System.Collections.Generic;
using System.Data;
using MySqlConnector;

namespace NsCAPDAL
{
    /// <summary>
    /// Marks kept in the old per-subject-column layout (db/03-oldmarks.sql): each table it returns has
    /// a key column, the exam type, then one column per subject (<ShortForm>_<SubjectId>[_<T/L>]).
    /// The members of each area are in CAPOldData.*.cs.
    /// </summary>
    public partial class CAPOldData
    {
        /// <summary>The subject columns named in the values (in subject id order).</summary>
        static List<string> SubjectColumns(params DataTable[] values)
        {
            List<string> columns = new List<string>();
            foreach (DataTable dt in values)
                foreach (DataRow dr in dt.Rows)
                    if (!columns.Contains(dr["ColumnName"].ToString()))
                        columns.Add(dr["ColumnName"].ToString());
            columns.Sort(delegate(string a, string b)
            {
                int c = SubjectIdOf(a).CompareTo(SubjectIdOf(b));
                return c != 0 ? c : string.CompareOrdinal(a, b);
            });
            return columns;
        }

        /// <summary>
        /// One row per student and exam type: the key column, ExamType, then the given subject columns.
        /// A table with only the key column when there are no subject columns.
        /// </summary>
        static DataTable Pivot(DataTable values, string keyColumn, List<string> columns)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(keyColumn, values.Columns[keyColumn].DataType);
            if (columns.Count == 0)
                return dt;
            dt.Columns.Add("ExamType", typeof(string));
            foreach (string column in columns)
                dt.Columns.Add(column, typeof(short));
            Dictionary<string, DataRow> rows = new Dictionary<string, DataRow>();
            foreach (DataRow dr in values.Rows)
            {
                string key = dr[keyColumn] + "|" + dr["ExamType"];
                DataRow row;
                if (!rows.TryGetValue(key, out row))
                {
                    row = dt.NewRow();
                    row[keyColumn] = dr[keyColumn];
                    row["ExamType"] = dr["ExamType"];
                    dt.Rows.Add(row);
                    rows[key] = row;
                }
                row[dr["ColumnName"].ToString()] = dr["Value"];
            }
            return dt;
        }

        internal static int SubjectIdOf(string column)
        {
            string[] parts = column.Split('_');
            int id;
            return parts.Length > 1 && int.TryParse(parts[1], out id) ? id : 0;
        }

        static DataSet GetOldMarks(int courseId, int branchId, int semesterId, int batch, int sectionId, int marksSemester)
        {
            return DBHelper.GetDataSet("uspGetOldMarks", new MySqlParameter("pCourseId", courseId), new MySqlParameter("pBranchId", branchId),
                new MySqlParameter("pSemesterId", semesterId), new MySqlParameter("pBatch", batch), new MySqlParameter("pSectionId", sectionId),
                new MySqlParameter("pMarksSemester", marksSemester));
        }

        /// <summary>
        /// Tables: the semesters up to semesterId {SemName, SemesterId}; the students {StudentId, RollNo,
        /// StudentName}; then for each semester its marks and its credits, one column per subject.
        /// </summary>
        public DataSet GetAllYearsMarks(int courseId, int branchId, int semesterId, int batch, int sectionId)
        {
            DataSet ds = new DataSet();
            DataTable semesters = DBHelper.GetDataTable("uspGetSemestersUpTo", new MySqlParameter("pCourseId", courseId), new MySqlParameter("pSemesterId", semesterId));
            Add(ds, semesters.Copy());
            foreach (DataRow semester in semesters.Rows)
            {
                DataSet marks = GetOldMarks(courseId, branchId, semesterId, batch, sectionId, Convert.ToInt32(semester["SemesterId"]));
                if (ds.Tables.Count == 1)
                    Add(ds, marks.Tables[0].Copy());
                List<string> columns = SubjectColumns(marks.Tables[1], marks.Tables[2]);
                Add(ds, Pivot(marks.Tables[1], "StudentId", columns));
                Add(ds, Pivot(marks.Tables[2], "StudentId", columns));
            }
            if (ds.Tables.Count == 1)
                Add(ds, GetOldMarks(courseId, branchId, semesterId, batch, sectionId, semesterId).Tables[0].Copy());
            return ds;
        }

        /// <summary>
        /// Tables: the students of the batch {RollNo, StudentName}; their external marks and their internal
        /// marks for the semester {RollNo, ExamType, one column per subject}.
        /// </summary>
        public DataSet GetAluminiMarks(int courseId, int branchId, int semesterId, int batch)
        {
            DataSet marks = GetOldMarks(courseId, branchId, semesterId, batch, 0, semesterId);
            DataSet ds = new DataSet();
            Add(ds, marks.Tables[0].Copy());
            List<string> columns = SubjectColumns(marks.Tables[1]);
            Add(ds, Pivot(Select(marks.Tables[1], "ExamType='E'"), "RollNo", columns));
            Add(ds, Pivot(Select(marks.Tables[1], "ExamType='I'"), "RollNo", columns));
            return ds;
        }

        static void Add(DataSet ds, DataTable dt)
        {
            dt.TableName = "Table" + ds.Tables.Count;
            ds.Tables.Add(dt);
        }

        static DataTable Select(DataTable dt, string filter)
        {
            DataTable result = dt.Clone();
            foreach (DataRow dr in dt.Select(filter))
                result.ImportRow(dr);
            return result;
        }
    }
}
