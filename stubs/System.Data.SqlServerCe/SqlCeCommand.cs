// Stand-in for System.Data.SqlServerCe.SqlCeCommand, SqlCeParameter and SqlCeParameterCollection of
// SQL Server Compact. The command runs on SQLite (Mono.Data.Sqlite); the SQL Server Compact forms
// the program's SQL uses, SELECT TOP (n) and INFORMATION_SCHEMA.TABLES, are turned into SQLite's.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeParameter
    {
        public SqlCeParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public string ParameterName { get; set; }

        public object Value { get; set; }
    }

    public class SqlCeParameterCollection
    {
        private readonly SqliteCommand m_command;

        internal SqlCeParameterCollection(SqliteCommand command)
        {
            m_command = command;
        }

        public void Add(SqlCeParameter parameter)
        {
            // This Add returns nothing; SQL Server Compact's Add(SqlCeParameter) returns the
            // parameter it added.
            m_command.Parameters.Add(new SqliteParameter(parameter.ParameterName, parameter.Value));
        }
    }

    public class SqlCeCommand : IDisposable
    {
        private static readonly Regex s_top = new Regex(@"^(\s*SELECT\s+)TOP\s*\(\s*(\d+)\s*\)(.*?)[\s;]*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Regex s_tables = new Regex(@"INFORMATION_SCHEMA\.TABLES", RegexOptions.IgnoreCase);

        private readonly SqliteCommand m_command;

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            m_command = new SqliteCommand(ToSqlite(commandText), connection.Connection);
            Parameters = new SqlCeParameterCollection(m_command);
        }

        public SqlCeParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery()
        {
            try
            {
                return m_command.ExecuteNonQuery();
            }
            catch (SqliteException ex)
            {
                throw new SqlCeException(ex.Message, ex);
            }
        }

        public object ExecuteScalar()
        {
            try
            {
                return m_command.ExecuteScalar();
            }
            catch (SqliteException ex)
            {
                throw new SqlCeException(ex.Message, ex);
            }
        }

        public SqlCeDataReader ExecuteReader()
        {
            try
            {
                return new SqlCeDataReader(m_command.ExecuteReader());
            }
            catch (SqliteException ex)
            {
                throw new SqlCeException(ex.Message, ex);
            }
        }

        public void Dispose()
        {
            m_command.Dispose();
        }

        private static string ToSqlite(string sql)
        {
            sql = s_tables.Replace(sql, "(SELECT name AS TABLE_NAME FROM sqlite_master WHERE type = 'table')");
            return s_top.Replace(sql, "$1$3 LIMIT $2");
        }
    }
}
