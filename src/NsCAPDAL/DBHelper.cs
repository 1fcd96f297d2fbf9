using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace NsCAPDAL
{
    /// <summary>
    /// Connection to the CAPCon database, stored procedure calls, and the one place where the
    /// Transact-SQL batches built by the pages are made runnable on MariaDB.
    /// </summary>
    public static class DBHelper
    {
        public static MySqlConnection GetConnection()
        {
            MySqlConnection con = new MySqlConnection(ConfigurationManager.ConnectionStrings["CAPCon"].ConnectionString);
            con.Open();
            return con;
        }

        /// <summary>Runs a stored procedure and returns all of its result sets.</summary>
        public static DataSet GetDataSet(string procedure, params MySqlParameter[] parameters)
        {
            using (MySqlConnection con = GetConnection())
            using (MySqlCommand cmd = new MySqlCommand(procedure, con))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameters);
                DataSet ds = new DataSet();
                new MySqlDataAdapter(cmd).Fill(ds);
                return ds;
            }
        }

        public static DataTable GetDataTable(string procedure, params MySqlParameter[] parameters)
        {
            DataSet ds = GetDataSet(procedure, parameters);
            return ds.Tables.Count > 0 ? ds.Tables[0] : null;
        }

        public static int ExecuteProcedure(MySqlConnection con, MySqlTransaction tran, string procedure, params MySqlParameter[] parameters)
        {
            using (MySqlCommand cmd = new MySqlCommand(procedure, con, tran))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameters);
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Runs the work in one transaction: "" when it is committed, else the error's message (rolled back).</summary>
        public static string InTransaction(Action<MySqlConnection, MySqlTransaction> work)
        {
            using (MySqlConnection con = GetConnection())
            {
                MySqlTransaction tran = con.BeginTransaction();
                try
                {
                    work(con, tran);
                    tran.Commit();
                    return string.Empty;
                }
                catch (Exception ex)
                {
                    tran.Rollback();
                    return ex.Message;
                }
            }
        }

        static readonly Regex StatementStart = new Regex(@"\G\s*\b(delete|insert|update)\b", RegexOptions.IgnoreCase);

        /// <summary>
        /// Runs a Transact-SQL batch given by page code: statements are written one after another
        /// with no ';' between them, and names may carry owner prefixes (dbo., ECAP.dbo.). The batch
        /// is split into its statements (at delete/insert/update outside quotes and brackets), the
        /// owner prefixes are dropped, table names are written as the database spells them (Transact-SQL
        /// names are not case-sensitive) and each statement runs in the given transaction.
        /// </summary>
        public static void ExecuteTSql(MySqlConnection con, MySqlTransaction tran, string batch)
        {
            foreach (string statement in SplitTSql(TableNamesCase(con, tran, batch)))
            {
                using (MySqlCommand cmd = new MySqlCommand(statement, con, tran))
                    cmd.ExecuteNonQuery();
            }
        }

        static readonly Regex Word = new Regex(@"'[^']*'|\w+");

        static string TableNamesCase(MySqlConnection con, MySqlTransaction tran, string batch)
        {
            Dictionary<string, string> names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (MySqlCommand cmd = new MySqlCommand("SELECT TABLE_NAME FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE()", con, tran))
            using (MySqlDataReader reader = cmd.ExecuteReader())
                while (reader.Read())
                    names[reader.GetString(0)] = reader.GetString(0);
            string name;
            return Word.Replace(batch, m => names.TryGetValue(m.Value, out name) ? name : m.Value);
        }

        public static List<string> SplitTSql(string batch)
        {
            batch = Regex.Replace(batch, @"\b(\w+\.)?dbo\.", "$1", RegexOptions.IgnoreCase);
            List<string> statements = new List<string>();
            StringBuilder current = new StringBuilder();
            int depth = 0;
            bool quoted = false;
            for (int i = 0; i < batch.Length; i++)
            {
                char c = batch[i];
                if (!quoted && depth == 0 && (i == 0 || !char.IsLetterOrDigit(batch[i - 1]) && batch[i - 1] != '_')
                    && current.ToString().Trim().Length > 0 && StatementStart.Match(batch, i).Success)
                {
                    statements.Add(current.ToString().Trim());
                    current.Length = 0;
                }
                if (c == '\'')
                    quoted = !quoted;
                else if (!quoted && c == '(')
                    depth++;
                else if (!quoted && c == ')')
                    depth--;
                if (!quoted && c == ';')
                {
                    if (current.ToString().Trim().Length > 0)
                        statements.Add(current.ToString().Trim());
                    current.Length = 0;
                    continue;
                }
                current.Append(c);
            }
            if (current.ToString().Trim().Length > 0)
                statements.Add(current.ToString().Trim());
            return statements;
        }
    }
}
