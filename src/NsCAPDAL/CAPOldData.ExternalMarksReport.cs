using System;
using System.Collections.Generic;
using System.Data;

namespace NsCAPDAL
{
    public partial class CAPOldData
    {
        /// <summary>
        /// Tables: the students {StudentId, RollNo, StudentName}; their marks of the marks semester
        /// {StudentId, ExamType 'E'/'I', one column per subject}; their credits {StudentId, ExamType, the
        /// same columns}.
        /// </summary>
        public DataSet GetExternalMarks(int courseId, int branchId, int marksSemester, int semesterId, int section, int batch)
        {
            DataSet marks = GetOldMarks(courseId, branchId, semesterId, batch, section, marksSemester);
            List<string> columns = SubjectColumns(marks.Tables[1], marks.Tables[2]);
            DataSet ds = new DataSet();
            Add(ds, marks.Tables[0].Copy());
            Add(ds, Pivot(marks.Tables[1], "StudentId", columns));
            Add(ds, Pivot(marks.Tables[2], "StudentId", columns));
            return ds;
        }
    }
}
