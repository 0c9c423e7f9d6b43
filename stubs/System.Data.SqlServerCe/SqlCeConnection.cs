// Stand-in for System.Data.SqlServerCe.SqlCeConnection of SQL Server Compact.
// It reads the connection string as SQL Server Compact does ("DataSource= path; ...") and opens the
// file as an SQLite database through Mono.Data.Sqlite; the path's backslashes become this machine's separator.
using System;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection : IDisposable
    {
        private readonly SqliteConnection m_connection;

        public SqlCeConnection(string connectionString)
        {
            var builder = new SqliteConnectionStringBuilder();
            builder.DataSource = GetDataSource(connectionString);
            // SQL Server Compact opens only an existing file: CreateDatabase makes it.
            builder.FailIfMissing = true;
            m_connection = new SqliteConnection(builder.ConnectionString);
        }

        internal SqliteConnection Connection
        {
            get { return m_connection; }
        }

        public void Open()
        {
            try
            {
                m_connection.Open();
            }
            catch (Exception ex)
            {
                throw new SqlCeException(ex.Message, ex);
            }
        }

        public void Dispose()
        {
            m_connection.Dispose();
        }

        internal static string GetDataSource(string connectionString)
        {
            foreach (var part in connectionString.Split(';'))
            {
                int index = part.IndexOf('=');
                if (index < 0) continue;
                string key = part.Substring(0, index).Replace(" ", "");
                if (string.Equals(key, "DataSource", StringComparison.OrdinalIgnoreCase))
                    return part.Substring(index + 1).Trim().Replace('\\', Path.DirectorySeparatorChar);
            }
            throw new ArgumentException("The connection string names no DataSource.", "connectionString");
        }
    }
}
