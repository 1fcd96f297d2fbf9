/*
 * Defines a data set holding one cheques table with seven typed columns, and a table adapter whose
 * GetData builds a fresh table of that shape and fills it from the stored procedure
 * uspGetExamCellIssuedCheques. It opens the connection through DBHelper, so every call queries the
 * database again.
 */
using System;
using System.Data;
using MySqlConnector;

namespace NsCAPDAL
{
    /// <summary>Typed data set of the exam cell's accounts.</summary>
    public class CAPStoresDAL : DataSet
    {
        public CAPStoresDAL()
        {
            // Each data set gets its own empty table; GetData below fills and returns a separate
            // table, not this one.
            Tables.Add(new ExamCellIssuedChequesDataTable());
        }

        /// <summary>The cheques the exam cell issued, as uspGetExamCellIssuedCheques returns them.</summary>
        public class ExamCellIssuedChequesDataTable : DataTable
        {
            public ExamCellIssuedChequesDataTable()
            {
                TableName = "ExamCellIssuedCheques";
                Columns.Add("ExpId", typeof(int));
                Columns.Add("ExpAmount", typeof(decimal));
                Columns.Add("ExpDate", typeof(DateTime));
                Columns.Add("ChqNo", typeof(string));
                Columns.Add("ChqDate", typeof(DateTime));
                Columns.Add("Encashed", typeof(bool));
                // SQL NULLs arrive as DBNull.Value, so readers of the date columns must check
                // before casting.
                Columns.Add("EncashedDate", typeof(DateTime));
            }
        }
    }
}

namespace NsCAPDAL.CAPStoresDALTableAdapters
{
    public class ExamCellIssuedChequesTableAdapter
    {
        public CAPStoresDAL.ExamCellIssuedChequesDataTable GetData()
        {
            CAPStoresDAL.ExamCellIssuedChequesDataTable table = new CAPStoresDAL.ExamCellIssuedChequesDataTable();
            using (MySqlConnection con = DBHelper.GetConnection())
            using (MySqlCommand cmd = new MySqlCommand("uspGetExamCellIssuedCheques", con))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // Fill matches returned columns to these by name; under the adapter's default
                // MissingSchemaAction.Add, an undeclared column is appended rather than dropped.
                new MySqlDataAdapter(cmd).Fill(table);
            }
            return table;
        }
    }
}
