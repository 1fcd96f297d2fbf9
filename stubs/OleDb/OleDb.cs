// Stand-in for the Microsoft Jet OLE DB provider's Excel import (System.Data.OleDb), which Mono does
// not implement ("OleDb is not implemented", and its finalizer then kills the process). Compiled into
// the site's assembly, these types win over the framework's (CS0436). They read the workbook named by
// "data source=" in the connection string with ExcelDataReader and answer the queries the pages build:
// "select * from [Sheet$]", "select distinct Col from [Sheet$]" (or a list of columns): the sheet's
// first row gives the column names (an empty one is F<n>, as Jet names it), every value is text, an
// empty cell is DBNull and empty rows are left out.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using ExcelDataReader;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : IDisposable
    {
        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
            State = ConnectionState.Closed;
        }

        public string ConnectionString { get; set; }

        public ConnectionState State { get; private set; }

        internal string DataSource
        {
            get
            {
                Match m = Regex.Match(ConnectionString, @"data source\s*=\s*([^;]*)", RegexOptions.IgnoreCase);
                return m.Success ? m.Groups[1].Value.Trim().Trim('"') : "";
            }
        }

        public void Open()
        {
            // This throws InvalidOperationException, as do the other Jet-style errors in this
            // stub, whereas the real provider reports such failures as OleDbException.
            if (!File.Exists(DataSource))
                throw new InvalidOperationException("The Microsoft Jet database engine cannot open the file '" + DataSource + "'.");
            State = ConnectionState.Open;
        }

        public void Close()
        {
            State = ConnectionState.Closed;
        }

        public void Dispose()
        {
            Close();
        }
    }

    public sealed class OleDbCommand
    {
        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public string CommandText { get; set; }

        public OleDbConnection Connection { get; set; }
    }

    public sealed class OleDbDataAdapter
    {
        static readonly Regex Query = new Regex(@"^\s*select\s+(distinct\s+)?(.+?)\s+from\s+\[(.*)\$\]\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            SelectCommand = new OleDbCommand(selectCommandText, selectConnection);
        }

        public OleDbCommand SelectCommand { get; set; }

        public int Fill(DataSet dataSet, string srcTable)
        {
            DataTable table = dataSet.Tables.Contains(srcTable) ? dataSet.Tables[srcTable] : dataSet.Tables.Add(srcTable);
            return Fill(table);
        }

        public int Fill(DataTable dataTable)
        {
            OleDbConnection con = SelectCommand.Connection;
            // A closed connection throws here, while the real adapter, like any DbDataAdapter,
            // opens a closed connection for the Fill and closes it afterwards.
            if (con == null || con.State != ConnectionState.Open)
                throw new InvalidOperationException("Fill: SelectCommand.Connection property has not been initialized or is not open.");
            Match q = Query.Match(SelectCommand.CommandText);
            if (!q.Success)
                throw new InvalidOperationException("Syntax error in query: " + SelectCommand.CommandText);
            DataTable sheet = ReadSheet(con.DataSource, q.Groups[3].Value);
            string[] columns;
            if (q.Groups[2].Value.Trim() == "*")
            {
                columns = new string[sheet.Columns.Count];
                for (int i = 0; i < columns.Length; i++)
                    columns[i] = sheet.Columns[i].ColumnName;
            }
            else
            {
                columns = q.Groups[2].Value.Split(',');
                for (int i = 0; i < columns.Length; i++)
                {
                    columns[i] = columns[i].Trim().Trim('[', ']');
                    if (!sheet.Columns.Contains(columns[i]))
                        throw new InvalidOperationException("No value given for one or more required parameters.");
                }
            }
            foreach (string c in columns)
                if (!dataTable.Columns.Contains(c))
                    dataTable.Columns.Add(c, typeof(string));
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            int count = 0;
            foreach (DataRow src in sheet.Rows)
            {
                object[] values = new object[columns.Length];
                for (int i = 0; i < columns.Length; i++)
                    values[i] = src[columns[i]];
                if (q.Groups[1].Success && !seen.Add(string.Join("\u0001", Array.ConvertAll(values, v => v == DBNull.Value ? "\u0002" : (string)v))))
                    continue;
                DataRow dr = dataTable.NewRow();
                for (int i = 0; i < columns.Length; i++)
                    dr[columns[i]] = values[i];
                dataTable.Rows.Add(dr);
                count++;
            }
            dataTable.AcceptChanges();
            return count;
        }

        // The named worksheet as text: first row = column names.
        static DataTable ReadSheet(string path, string sheetName)
        {
            using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    if (!string.Equals(reader.Name, sheetName, StringComparison.OrdinalIgnoreCase))
                        continue;
                    DataTable dt = new DataTable(sheetName);
                    if (!reader.Read())
                        return dt;
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        string name = Text(reader.GetValue(i));
                        if (name == null || name.Trim() == "" || dt.Columns.Contains(name.Trim()))
                            name = "F" + (i + 1);
                        dt.Columns.Add(name.Trim(), typeof(string));
                    }
                    while (reader.Read())
                    {
                        DataRow dr = dt.NewRow();
                        bool empty = true;
                        for (int i = 0; i < dt.Columns.Count && i < reader.FieldCount; i++)
                        {
                            string value = Text(reader.GetValue(i));
                            if (value == null || value == "")
                                continue;
                            dr[i] = value;
                            empty = false;
                        }
                        if (!empty)
                            dt.Rows.Add(dr);
                    }
                    return dt;
                } while (reader.NextResult());
            }
            throw new InvalidOperationException("The Microsoft Jet database engine could not find the object '" + sheetName + "$'. Make sure the object exists and that you spell its name and the path name correctly.");
        }

        static string Text(object value)
        {
            if (value == null || value is DBNull)
                return null;
            if (value is double)
                return ((double)value).ToString(CultureInfo.InvariantCulture);
            if (value is DateTime)
                return ((DateTime)value).ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
