/*
 * Runs a procedure or command on a MySQL connection from DBHelper, passing each SqlParameter's
 * value under its name without the leading '@', and returns a DataSet holding the result sets it
 * fills.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MySqlConnector;
using NsCAPDAL;

/// <summary>Runs a stored procedure (or a command) against CAPCon and returns its result sets.</summary>
public class DataAccessClass
{
    public DataSet GetTable(string procedure, CommandType type, SqlParameter[] parameters)
    {
        using (MySqlConnection con = DBHelper.GetConnection())
        using (MySqlCommand cmd = new MySqlCommand(procedure, con))
        {
            cmd.CommandType = type;
            // An empty array adds no parameters, and a null array throws here.
            foreach (SqlParameter p in parameters)
                cmd.Parameters.AddWithValue(p.ParameterName.TrimStart('@'), p.Value);
            DataSet ds = new DataSet();
            new MySqlDataAdapter(cmd).Fill(ds);
            return ds;
        }
    }
}
