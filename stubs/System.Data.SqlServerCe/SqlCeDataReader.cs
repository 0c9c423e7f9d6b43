// Stand-in for System.Data.SqlServerCe.SqlCeDataReader of SQL Server Compact: reads the rows of an
// SQLite query (Mono.Data.Sqlite). Columns declared uniqueidentifier, datetime and bit come back as
// Guid, DateTime and Boolean.
using System;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeDataReader : IDisposable
    {
        private readonly SqliteDataReader m_reader;

        internal SqlCeDataReader(SqliteDataReader reader)
        {
            m_reader = reader;
        }

        public object this[string name]
        {
            get
            {
                try
                {
                    return m_reader[name];
                }
                catch (SqliteException ex)
                {
                    throw new SqlCeException(ex.Message, ex);
                }
            }
        }

        public bool Read()
        {
            try
            {
                return m_reader.Read();
            }
            catch (SqliteException ex)
            {
                throw new SqlCeException(ex.Message, ex);
            }
        }

        public void Dispose()
        {
            m_reader.Dispose();
        }
    }
}
