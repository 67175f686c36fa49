// Stand-in for the Data Access Application Block's SqlHelper and for SQL Server, neither of which
// is on these machines. It runs the program's own T-SQL on SQLite through Mono.Data.Sqlite: the
// connection string's Data Source is a folder, and the command's leading "use <name>" picks the
// file <name>.db in it. Each "declare @X <type> set @X=@Y" becomes parameter @X with @Y's value
// (a tinyint out of 0-255 raises SQL Server's overflow error), and "insert [t]" runs as
// "insert into [t]"; nothing else is translated.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

public sealed class SqlHelper
{
    const string Declare = @"declare\s+(@\w+)\s+(\w+)(\(\d+\))?\s+set\s+\1\s*=\s*(@\w+)";

    public static object ExecuteScalar(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
    {
        using (SqliteCommand command = Prepare(connectionString, commandText, commandParameters))
        using (command.Connection)
            return command.ExecuteScalar();
    }

    public static int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
    {
        using (SqliteCommand command = Prepare(connectionString, commandText, commandParameters))
        using (command.Connection)
            return command.ExecuteNonQuery();
    }

    static SqliteCommand Prepare(string connectionString, string commandText, SqlParameter[] commandParameters)
    {
        DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
        string folder = Path.GetFullPath(builder["Data Source"].ToString());
        if (!Directory.Exists(folder))
            throw new Exception("The server was not found: " + folder);
        Match use = Regex.Match(commandText, @"^\s*use\s+(\w+)", RegexOptions.IgnoreCase);
        string database = Path.Combine(folder, use.Groups[1].Value + ".db");
        if (!File.Exists(database))
            throw new Exception("Could not locate entry in sysdatabases for database '" + use.Groups[1].Value + "'.");

        Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (SqlParameter parameter in commandParameters)
            values[parameter.ParameterName] = parameter.Value;
        string text = commandText.Substring(use.Length);
        foreach (Match declare in Regex.Matches(text, Declare, RegexOptions.IgnoreCase))
        {
            object value = values[declare.Groups[4].Value];
            if (declare.Groups[2].Value.ToLower() == "tinyint" && (Convert.ToInt64(value) < 0 || Convert.ToInt64(value) > 255))
                throw new Exception("Arithmetic overflow error for data type tinyint, value = " + value + ".");
            values[declare.Groups[1].Value] = value;
        }
        text = Regex.Replace(text, Declare, "", RegexOptions.IgnoreCase);
        text = Regex.Replace(text, @"\binsert\s+(?=\[)", "insert into ", RegexOptions.IgnoreCase);

        SqliteConnection connection = new SqliteConnection("Data Source=" + database);
        connection.Open();
        SqliteCommand command = new SqliteCommand(text, connection);
        foreach (KeyValuePair<string, object> value in values)
            if (Regex.IsMatch(text, value.Key + @"\b"))
                command.Parameters.Add(new SqliteParameter(value.Key, value.Value));
        return command;
    }
}
