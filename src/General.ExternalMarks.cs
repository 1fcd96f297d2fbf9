using System;
using System.Collections.Generic;
using System.Data;
using MySqlConnector;

/// <summary>Supplementary exam details of the external marks pages.</summary>
public partial class General
{
    /// <summary>
    /// The max marks (internal and external of the subject's type, in the batch; batch 0: the
    /// semester's) of the subject columns &lt;ShortForm&gt;_&lt;SubjectId&gt;[_&lt;T/L&gt;] of an
    /// older-layout marks table, from column 2 on.
    /// </summary>
    public static double MaxMarks(DataColumnCollection columns, int courseId, int semesterId, int batch)
    {
        DataTable dtMaxMarks = NsCAPDAL.DBHelper.GetDataTable("uspGetBatchSubjectMaxMarks", new MySqlParameter("pCourseId", courseId),
            new MySqlParameter("pSemesterId", semesterId), new MySqlParameter("pBatch", batch));
        double maxMarks = 0;
        for (int j = 2; j < columns.Count; j++)
            foreach (DataRow dr in dtMaxMarks.Select("SubjectId=" + NsCAPDAL.CAPOldData.SubjectIdOf(columns[j].ColumnName)))
                maxMarks += Convert.ToDouble(dr["MaxMarks"]);
        return maxMarks;
    }

    /// <summary>
    /// The supplementary attempts of a batch's students (batch 0: the semester's) in a marks semester's
    /// subjects at one exam held (month and year 0: at all): {StudentId, SubjectId, ShortForm,
    /// MonthAndYear ("Nov-2025"), ObtainedMarks (NA: none)}.
    /// </summary>
    public DataTable ShowStudentsSupplyDetails(int courseId, int branchId, int semesterId, int marksSemester, int batch, int heldMonth, int heldYear)
    {
        return NsCAPDAL.DBHelper.GetDataTable("uspGetStudentsSupplyDetails", new MySqlParameter("pCourseId", courseId),
            new MySqlParameter("pBranchId", branchId), new MySqlParameter("pSemesterId", semesterId), new MySqlParameter("pMarksSemester", marksSemester),
            new MySqlParameter("pBatch", batch), new MySqlParameter("pHeldMonth", heldMonth), new MySqlParameter("pHeldYear", heldYear));
    }

    /// <summary>
    /// The same, one row per student and subject {StudentId, Subject (short form)} with one column per
    /// exam held (named by month and year, in time order) holding the marks obtained, "-1" when the
    /// subject was not failed at that exam.
    /// </summary>
    public DataTable ShowStudentsSupplyDetails(int courseId, int branchId, int semesterId, int marksSemester, int batch)
    {
        DataTable details = ShowStudentsSupplyDetails(courseId, branchId, semesterId, marksSemester, batch, 0, 0);
        DataTable dt = new DataTable();
        dt.Columns.Add("StudentId", typeof(int));
        dt.Columns.Add("Subject", typeof(string));
        foreach (DataRow dr in details.Select("", "HeldYear, HeldMonth"))
            if (!dt.Columns.Contains(dr["MonthAndYear"].ToString()))
                dt.Columns.Add(dr["MonthAndYear"].ToString(), typeof(string));
        Dictionary<string, DataRow> rows = new Dictionary<string, DataRow>();
        foreach (DataRow dr in details.Rows)
        {
            string key = dr["StudentId"] + "|" + dr["SubjectId"];
            DataRow row;
            if (!rows.TryGetValue(key, out row))
            {
                row = dt.NewRow();
                row["StudentId"] = dr["StudentId"];
                row["Subject"] = dr["ShortForm"];
                for (int col = 2; col < dt.Columns.Count; col++)
                    row[col] = "-1";
                dt.Rows.Add(row);
                rows[key] = row;
            }
            row[dr["MonthAndYear"].ToString()] = dr["ObtainedMarks"];
        }
        return dt;
    }
}
