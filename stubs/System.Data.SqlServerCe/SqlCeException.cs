// Stand-in for System.Data.SqlServerCe.SqlCeException, the error of SQL Server Compact.
// Here it carries the error of SQLite (Mono.Data.Sqlite), which does the work of the engine.
using System;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public class SqlCeException : DbException
    {
        public SqlCeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
