namespace ZALTANO.DriversWorkSpace
{
    using System;
    using System.Data.SqlServerCe;

    /// <summary>
    /// Вспомогательные методы работы с базой данных.
    /// </summary>
    static class DataBaseSupport
    {
        /// <summary>
        /// Проверка существования таблицы.
        /// </summary>
        public static bool TableExists(SqlCeConnection connection, string tableName)
        {
            using (SqlCeCommand command = new SqlCeCommand(
                "SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @name", connection))
            {
                command.Parameters.Add(new SqlCeParameter("@name", tableName));
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Выполнение запроса, не возвращающего данных.
        /// </summary>
        public static int ExecuteNonQuery(SqlCeConnection connection, string sql, params SqlCeParameter[] parameters)
        {
            using (SqlCeCommand command = new SqlCeCommand(sql, connection))
            {
                foreach (SqlCeParameter parameter in parameters)
                    command.Parameters.Add(parameter);
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Выполнение запроса, возвращающего одно значение.
        /// </summary>
        public static object ExecuteScalar(SqlCeConnection connection, string sql)
        {
            using (SqlCeCommand command = new SqlCeCommand(sql, connection))
            {
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Выполнение одного из двух запросов в зависимости от того, возвращает ли строку запрос-условие.
        /// </summary>
        public static int ExecuteConditionalNonQuery(SqlCeConnection connection, string conditionSql,
            string sqlWhenRowExists, string sqlOtherwise)
        {
            return ExecuteNonQuery(connection,
                ExecuteScalar(connection, conditionSql) != null ? sqlWhenRowExists : sqlOtherwise);
        }

        /// <summary>
        /// Значение столбца текущей строки; для DBNull - значение по умолчанию.
        /// </summary>
        public static T GetValue<T>(SqlCeDataReader reader, string columnName)
        {
            object value = reader[columnName];
            return value is DBNull ? default(T) : (T)value;
        }
    }
}
