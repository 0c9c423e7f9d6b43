using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using ZALTANO.DriversWorkSpace;
using ZALTANO.DriversWorkSpace.Exchange;

namespace DriversWorkplace.Tests
{
    public class DataBaseTests : IDisposable
    {
        /// <summary>
        /// These are all the tables the updater must create. After it runs, only Info holds a row:
        /// the database version.
        /// </summary>
        private static readonly string[] Tables =
            { "Info", "MonitoringData", "UnsentMessages", "Log", "Cache", "UnsentSMSMessages" };

        private readonly string m_folder;
        private readonly string m_file;

        public DataBaseTests()
        {
            // Each test gets a fresh folder, so no test sees another's database. Dispose removes
            // it.
            m_folder = Path.Combine(Path.GetTempPath(), "dw-db-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_folder);
            m_file = Path.Combine(m_folder, "Test.DataBase.sdf");
            Config.Load();
            // The path as the program's settings write it, with a backslash before the file name.
            Config.Settings.DataBaseDirectory = m_folder + "\\Test.DataBase.sdf";
        }

        public void Dispose()
        {
            // Writelogs is static and some tests turn it on, so it is reset before the next test.
            Log.Writelogs = false;
            Directory.Delete(m_folder, true);
        }

        private static long Count(string sql)
        {
            return Convert.ToInt64(DataBase.Execute<object>(sql));
        }

        /// <summary>
        /// Null is a fresh database. The others leave an old version, no version row or no Info
        /// table, with Cache dropped too. Every case must end in the same state.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("UPDATE Info SET Value = '0.0.0.7' WHERE Id = 'DATABASE_VERSION'")]
        [InlineData("DELETE FROM Info")]
        [InlineData("DROP TABLE Info")]
        public void UpdaterCreatesTablesAndUpgradesAnOldDataBase(string oldState)
        {
            DataBase.Initialize();
            Assert.True(File.Exists(m_file));

            if (oldState != null)
            {
                DataBase.ExecuteNonQuery(oldState);
                DataBase.ExecuteNonQuery("DROP TABLE Cache");
                // This Initialize finds an existing file and has to bring it up to date.
                DataBase.Initialize();
            }

            Assert.Equal("0.0.0.8", DataBase.Execute<string>("SELECT Value FROM Info WHERE Id = 'DATABASE_VERSION'"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM Info"));
            foreach (var table in Tables)
                Assert.Equal(table == "Info" ? 1 : 0, Count("SELECT COUNT(*) FROM " + table));
        }

        /// <summary>
        /// 32 MiB is 33,554,432 bytes. A 34,000,000-byte cache row passes it and purges the sent
        /// rows, while an empty one leaves both.
        /// </summary>
        [Theory]
        [InlineData(0, 2)]
        [InlineData(34000000, 1)]
        public void PurgePast32MiBDeletesOnlySentRows(int cacheBytes, int rowsLeft)
        {
            DataBase.Initialize();
            // Each table gets one sent and one unsent row, so a purge leaves exactly the unsent
            // one.
            foreach (var sended in new[] { 0, 1 })
            {
                DataBase.ExecuteNonQuery("INSERT INTO MonitoringData VALUES(@Id, @Value, @Sended);",
                    DataBase.GetPair("Id", Guid.NewGuid()), DataBase.GetPair("Value", "data"),
                    DataBase.GetPair("Sended", sended));
                DataBase.ExecuteNonQuery("INSERT INTO UnsentMessages VALUES(@Id, @Time, @MessageId, @Sended);",
                    DataBase.GetPair("Id", Guid.NewGuid()), DataBase.GetPair("Time", DateTime.Now),
                    DataBase.GetPair("MessageId", "m"), DataBase.GetPair("Sended", sended));
                DataBase.ExecuteNonQuery("INSERT INTO Log(Id, Time, Message, Sended) VALUES(@Id, @Time, @Message, @Sended)",
                    DataBase.GetPair("Id", Guid.NewGuid()), DataBase.GetPair("Time", DateTime.Now),
                    DataBase.GetPair("Message", "m"), DataBase.GetPair("Sended", sended));
            }
            DataBase.ExecuteNonQuery("INSERT INTO Cache(Id, Value) VALUES (@key, @value)",
                DataBase.GetPair("key", "BIG"), DataBase.GetPair("value", new byte[cacheBytes]));

            // The next start checks the size.
            DataBase.Initialize();

            foreach (var table in new[] { "MonitoringData", "UnsentMessages", "Log" })
            {
                Assert.Equal(rowsLeft, Count("SELECT COUNT(*) FROM " + table));
                Assert.Equal(1, Count("SELECT COUNT(*) FROM " + table + " WHERE Sended = 0"));
            }
            // The purge keeps the cache row that pushed the size over.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM Cache"));
        }

        [Fact]
        public void LogWritesRowsOnlyWhileOnAndNeverThrows()
        {
            DataBase.Initialize();
            // Logging is off here, so this line and the last one leave no row.
            Log.Add("до включения");
            Log.Writelogs = true;
            Log.Add("Запуск клиента.");
            Log.Add("Ошибка.", new InvalidOperationException("сбой"));
            Log.Writelogs = false;
            Log.Add("после выключения");

            var rows = DataBase.Execute("SELECT Time, Message, Exception, Sended FROM Log ORDER BY Time", reader =>
            {
                var result = new List<string>();
                while (reader.Read())
                {
                    Assert.False(DataBaseSupport.GetValue<bool>(reader, "Sended"));
                    Assert.True(DateTime.Now - DataBaseSupport.GetValue<DateTime>(reader, "Time") < TimeSpan.FromMinutes(1));
                    result.Add(DataBaseSupport.GetValue<string>(reader, "Message") + "|" +
                        DataBaseSupport.GetValue<string>(reader, "Exception"));
                }
                return result;
            });

            Assert.Equal(2, rows.Count);
            Assert.Equal("Запуск клиента.|", rows[0]);
            // The exception is stored in its ToString form, type and message first.
            Assert.StartsWith("Ошибка.|System.InvalidOperationException: сбой", rows[1]);

            // A failure to write stays inside Log.
            Log.Writelogs = true;
            DataBase.ExecuteNonQuery("DROP TABLE Log");
            // This must not throw even with the table gone; the test fails if it does.
            Log.Add("без таблицы");
        }

        private static Route MakeRoute(string description)
        {
            return new Route
            {
                RoutePoints = new[]
                {
                    new RoutePoint { Description = description, Index = 1, IndexSpecified = true, HaulId = "H1", RoutePointId = "P1" }
                }
            };
        }

        [Fact]
        public void ShownRouteIsListedAgainAfterRestart()
        {
            DataBase.Initialize();
            // The second save replaces the first: there is one Cache row, and the form shows the
            // later route.
            Program.SaveRouteToDB(MakeRoute("Склад"));
            Program.SaveRouteToDB(MakeRoute("Магазин"));

            using (var form = new HaulForm())
            {
                var point = Assert.Single(form.CurrentRouteData.RoutePoints);
                Assert.Equal("Магазин", point.Description);
                Assert.Equal("P1", point.RoutePointId);
            }
            Assert.Equal(1, Count("SELECT COUNT(*) FROM Cache"));
        }

        [Fact]
        public void CacheErrorsReachTheCallersAsDataExceptionAndAreLogged()
        {
            DataBase.Initialize();
            Log.Writelogs = true;
            // Cache is dropped after Initialize, so both the save and the form's load fail in the
            // database. Neither throws here, and each failure leaves one log row.
            DataBase.ExecuteNonQuery("DROP TABLE Cache");

            Program.SaveRouteToDB(MakeRoute("Склад"));
            using (var form = new HaulForm())
                Assert.Null(form.CurrentRouteData);

            Assert.Equal(1, Count("SELECT COUNT(*) FROM Log WHERE Message = 'Ошибка кеширования маршрута.'"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM Log WHERE Message = 'Ошибка загрузки кешированного маршрута(СУБД).'"));
        }
    }
}
