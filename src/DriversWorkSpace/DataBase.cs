namespace ZALTANO.DriversWorkSpace
{
    using System;
    using System.Data;
    using System.Data.SqlServerCe;

    /// <summary>
    /// Доступ к локальной базе данных.
    /// </summary>
    static class DataBase
    {
        /// <summary>
        /// Проверка и обновление базы данных перед началом работы.
        /// </summary>
        public static void Initialize()
        {
            DataBaseUpdater.CheckAndUpdateDataBase();
        }

        /// <summary>
        /// Выполнение запроса, возвращающего одно значение; при отсутствии строки - значение по умолчанию.
        /// </summary>
        public static T Execute<T>(string sql)
        {
            return Run(connection =>
            {
                object value = DataBaseSupport.ExecuteScalar(connection, sql);
                return value == null || value is DBNull ? default(T) : (T)value;
            });
        }

        /// <summary>
        /// Выполнение запроса и чтение его результата обработчиком.
        /// </summary>
        public static T Execute<T>(string sql, Func<SqlCeDataReader, T> readerHandler)
        {
            return Run(connection =>
            {
                using (SqlCeCommand command = new SqlCeCommand(sql, connection))
                using (SqlCeDataReader reader = command.ExecuteReader())
                {
                    return readerHandler(reader);
                }
            });
        }

        /// <summary>
        /// Выполнение запроса, не возвращающего данных.
        /// </summary>
        public static void ExecuteNonQuery(string sql, params SqlCeParameter[] parameters)
        {
            Run(connection => DataBaseSupport.ExecuteNonQuery(connection, sql, parameters));
        }

        /// <summary>
        /// Параметр запроса @name со значением value.
        /// </summary>
        public static SqlCeParameter GetPair(string name, object value)
        {
            return new SqlCeParameter("@" + name, value);
        }

        private static T Run<T>(Func<SqlCeConnection, T> action)
        {
            try
            {
                using (SqlCeConnection connection = new SqlCeConnection(string.Format(
                    "DataSource= {0}; AutoShrink Threshold = {1};", DataBaseUpdater.s_dataBasePath, 20)))
                {
                    connection.Open();
                    return action(connection);
                }
            }
            catch (SqlCeException ex)
            {
                // Вызывающий код перехватывает ошибки базы данных как DataException.
                throw new DataException(ex.Message, ex);
            }
        }
    }
}
