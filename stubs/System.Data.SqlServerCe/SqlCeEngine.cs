// Stand-in for System.Data.SqlServerCe.SqlCeEngine of SQL Server Compact: creates the database file.
// The file is an SQLite database (Mono.Data.Sqlite), which the other stand-in classes open.
using System;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeEngine : IDisposable
    {
        private readonly string m_path;

        public SqlCeEngine(string connectionString)
        {
            m_path = SqlCeConnection.GetDataSource(connectionString);
        }

        public void CreateDatabase()
        {
            if (File.Exists(m_path))
                throw new SqlCeException("The database file already exists: " + m_path, null);
            try
            {
                SqliteConnection.CreateFile(m_path);
            }
            catch (Exception ex)
            {
                throw new SqlCeException(ex.Message, ex);
            }
        }

        public void Dispose()
        {
        }
    }
}
