namespace ZALTANO.DriversWorkSpace
{
    using System;
    using System.Data.SqlServerCe;
    using System.Reflection;
    using System.IO;

    /// <summary>
    /// Обработчик обновлений базы данных.
    /// </summary>
    static class DataBaseUpdater
    {
        internal static string s_dataBasePath;

        /// <summary>
        /// Текущая версия базы данных.
        /// </summary>
        private const string DATABASE_VERSION = "0.0.0.8";

        /// <summary>
        /// Подключение к базе данных драйвера.
        /// </summary>
        static SqlCeConnection s_connection;

        public static void CheckAndUpdateDataBase()
        {
            try
            {
                // Tables are checked only when the Info table was just created or the version
                // differs. With an unchanged version, the tables are assumed to exist already.
                if (OpenOrCreate()) UpdateDataBase();

                // This runs on every start, after any table creation, so the DELETE statements
                // find their tables on a fresh file.
                ClearDataBase();
            }
            catch (Exception exception)
            {
                // Errors are logged and swallowed, so startup continues without a guaranteed
                // schema.
                Log.Add("Ошибка обновления базы данных.", exception);
            }
            finally
            {
                // The connection is disposed even after a failure, so it lives only for the
                // duration of this check.
                if (s_connection != null) s_connection.Dispose();
            }
        }

        /// <summary>
        /// Открытие или создание и открытие базы данных.
        /// </summary>
        /// <returns>Создана новая база данных или версия изменилась.</returns>
        private static bool OpenOrCreate()
        {
            string assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string dataBasePath = string.Format(@"{0}\{1}", assemblyDirectory, "SOLDEREX.DataBase.sdf");
            // A non-empty setting replaces the whole path, not just the folder. It is then used
            // directly as the file path.
            s_dataBasePath = string.IsNullOrEmpty(Config.Settings.DataBaseDirectory) 
                ? dataBasePath : Config.Settings.DataBaseDirectory;
            // AutoShrink Threshold is the percentage of free space at which SQL Server Compact
            // shrinks the file, here 20.
            string connectionString = string.Format("DataSource= {0}; AutoShrink Threshold = {1};",
                s_dataBasePath, 20);
            // The engine creates the file only when it is absent. An existing file is opened as
            // is.
            if (!File.Exists(s_dataBasePath))
            {
                using (SqlCeEngine engine = new SqlCeEngine(connectionString))
                {
                    engine.CreateDatabase();
                }
            }

            s_connection = new SqlCeConnection(connectionString);
            s_connection.Open();
            return CheckAndUpdateDataBaseVersion();
        }

        /// <summary>
        /// Проверка версии базы данных.
        /// </summary>
        /// <returns>Версия изменилась.</returns>
        private static bool CheckAndUpdateDataBaseVersion()
        {
            // A missing Info table means a new or pre-versioning database, which is treated as a
            // version change.
            bool result = !DataBaseSupport.TableExists(s_connection, "Info");

            if (result) DataBaseSupport.ExecuteNonQuery(s_connection,
                "CREATE TABLE Info(" +
                    "Id NVARCHAR(50) PRIMARY KEY, " +
                    "Value NVARCHAR(100) NOT NULL)");
            else
            {
                string version = DataBaseSupport.ExecuteScalar(s_connection,
                    "SELECT Value FROM Info WHERE Id = 'DATABASE_VERSION'") as string;
                // A missing row or any differing text counts as a change, so a downgrade also
                // triggers the table pass.
                result = version == null || version != DATABASE_VERSION;
            }

            return result;
        }

        /// <summary>
        /// Обновление структуры базы данных при необходимости.
        /// </summary>
        private static void UpdateDataBase()
        {
            UpdateTables();

            // The version is written only after the tables stand, so a failed creation is tried
            // again on the next start. This writes it as an update or an insert, depending on
            // whether the row exists. The literal is compared with DATABASE_VERSION on the next
            // start, so both must hold the same text for the check to report no change.
            DataBaseSupport.ExecuteConditionalNonQuery(s_connection,
                "SELECT 1 FROM Info WHERE Id = 'DATABASE_VERSION'",
                "UPDATE Info SET Value = '0.0.0.8' WHERE Id = 'DATABASE_VERSION'",
                "INSERT INTO Info(Id, Value) VALUES ('DATABASE_VERSION','0.0.0.8')");
        }

        /// <summary>
        /// Обновление таблиц базы данных.
        /// </summary>
        private static void UpdateTables()
        {
            // The order of the names matters: each block below refers to its table by index.
            var tableNames = new[]
            {
                "MonitoringData", 
                "UnsentMessages",
                "Log",
                "Cache",
                "UnsentSMSMessages"
            };
            if (!DataBaseSupport.TableExists(s_connection, tableNames[0]))
                DataBaseSupport.ExecuteNonQuery(s_connection,
                            string.Format("CREATE TABLE {0}(" +
                            "Id uniqueidentifier PRIMARY KEY, " +
                            "Value nvarchar(4000), " +
                            "Sended bit)", tableNames[0]));

            if (!DataBaseSupport.TableExists(s_connection, tableNames[1]))
                DataBaseSupport.ExecuteNonQuery(s_connection,
                            string.Format("CREATE TABLE {0}(" +
                            "Id uniqueidentifier PRIMARY KEY, " +
                            "Time datetime, " +
                            "MessageId nvarchar(4000), " +
                            "Sended bit)", tableNames[1]));

            if (!DataBaseSupport.TableExists(s_connection, tableNames[2]))
                DataBaseSupport.ExecuteNonQuery(s_connection,
                    string.Format(@"CREATE TABLE {0}(Id uniqueidentifier PRIMARY KEY
                        , Time datetime
                        , Message nvarchar(4000)
                        , Exception nvarchar(4000)
                        , Sended bit)",tableNames[2]));


            // Cache uses a text key rather than a GUID, and it has no Sended flag, so the size
            // purge never removes it.
            if (!DataBaseSupport.TableExists(s_connection, tableNames[3]))
                DataBaseSupport.ExecuteNonQuery(s_connection,
                    string.Format("CREATE TABLE {0}(Id nvarchar(50) PRIMARY KEY, Value nvarchar(4000))", tableNames[3]));

            if (!DataBaseSupport.TableExists(s_connection, tableNames[4]))
                DataBaseSupport.ExecuteNonQuery(s_connection,
                            string.Format("CREATE TABLE {0}(" +
                            "Id uniqueidentifier PRIMARY KEY, " +
                            "Time datetime, " +
                            "MessageId nvarchar(4000), " +
                            "DeliveryId nvarchar(4000), " +
                            "Sended bit)", tableNames[4]));
        }

        /// <summary>
        /// Проверка объема базы данных и очистка при превышении допустимого объема.
        /// </summary>
        private static void ClearDataBase()
        {
            FileInfo dataBaseFileInfo = new FileInfo(s_dataBasePath);
            // 33554432 bytes is 32 MiB. Only records already marked as sent are deleted, so unsent
            // data survives even when the file stays above this size.
            if (dataBaseFileInfo.Length > 33554432L)
            {
                DataBaseSupport.ExecuteNonQuery(s_connection,
                    "DELETE FROM MonitoringData WHERE Sended = 1");

                DataBaseSupport.ExecuteNonQuery(s_connection,
                    "DELETE FROM UnsentMessages WHERE Sended = 1");

                DataBaseSupport.ExecuteNonQuery(s_connection,
                    "DELETE FROM Log WHERE Sended = 1");
            }
        }
    }
}
