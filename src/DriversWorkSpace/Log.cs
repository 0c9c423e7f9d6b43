namespace ZALTANO.DriversWorkSpace
{
    using System;

    /// <summary>
    /// Журнал работы клиента (таблица Log базы данных).
    /// </summary>
    static class Log
    {
        /// <summary>
        /// Ведение журнала включено.
        /// </summary>
        public static bool Writelogs { get; set; }

        public static void Add(string message)
        {
            Add(message, null);
        }

        public static void Add(Exception exception)
        {
            Add(exception.Message, exception);
        }

        public static void Add(string message, Exception exception)
        {
            if (!Writelogs) return;

            try
            {
                DataBase.ExecuteNonQuery(
                    "INSERT INTO Log(Id, Time, Message, Exception, Sended) VALUES(@Id, @Time, @Message, @Exception, @Sended)",
                    DataBase.GetPair("Id", Guid.NewGuid()),
                    DataBase.GetPair("Time", DateTime.Now),
                    DataBase.GetPair("Message", message),
                    DataBase.GetPair("Exception", exception != null ? exception.ToString() : null),
                    DataBase.GetPair("Sended", 0));
            }
            catch
            {
                // Ошибка записи журнала не должна прерывать работу вызывающего кода.
            }
        }
    }
}
