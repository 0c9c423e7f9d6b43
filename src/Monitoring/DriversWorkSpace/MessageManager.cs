using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Serialization;
using System.IO.Compression;
using System.IO;
using ZALTANO.DriversWorkSpace;
using ZALTANO.DriversWorkSpace.Exchange;

using Settings = ZALTANO.DriversWorkSpace.Exchange.Settings;
using System.IO.Ports;
using System.Data;
using System.Net;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace ZALTANO.Monitoring.DriversWorkSpace
{
    /// <summary>
    /// Управление сообщениями.
    /// </summary>
    public class MessageManager
    {
        /// <summary>
        /// Содержит размер пачки данных с данными мониторинга, отсылаемой за один запрос.
        /// </summary>
        private const int SEND_DATA_COUNT = 128;

        /// <summary>
        /// How long sending must keep failing before queued data is written to the local database.
        /// </summary>
        private readonly TimeSpan WRITE_FAIL_DATA_TIMEOUT = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Поток обмена данными с сервером.
        /// </summary>
        private Thread m_exchangeMessagesThread;
        /// <summary>
        /// Set by the calling threads and read and cleared by the exchange thread, hence volatile.
        /// </summary>
        private volatile bool m_forceExchange;
        /// <summary>
        /// Указывает запущен ли процесс обмена сообщениями.
        /// </summary>
        private bool m_started;

        /// <summary>
        /// Список данных для отсылки серверу.
        /// </summary>
        private List<MonitoringData> m_monitoringData;
        /// <summary>
        /// Guards m_monitoringData. The exchange thread holds it for a whole send, so
        /// SendMonitoringData waits during that time.
        /// </summary>
        private object m_syncDataMonitoring;

        /// <summary>
        /// Очередь сообщений для отсылки.
        /// </summary>
        private List<MessageRecord> m_messages;

        /// <summary>
        /// Очередь сообщений для отсылки.
        /// </summary>
        private List<MessageSMSRecord> m_SMSMessages;

        /// <summary>
        /// Очередь служебных сообщений для отсылки.
        /// </summary>
        public List<ClientServiceMessage> m_serviceMessages;

        /// <summary>
        /// Указывает необходимо ли регистрировать устройство.
        /// </summary>
        private bool m_needRegister;
        private string m_version;
        private Settings m_settings;
        private object m_syncRegister;

        /// <summary>
        /// Set when records were written to the database or at Start; cleared once the database has
        /// no unsent rows.
        /// </summary>
        private bool m_hasUnsentData;
        private bool m_hasUnsentMessages;
        private bool m_hasUnsentSMSMessages;

        /// <summary>
        /// Time of the first exchange failure in the current run of failures, or null.
        /// </summary>
        private DateTime? m_sendDataFailMark = null;
        private DateTime? m_sendMessagesFailMark = null;
        private DateTime? m_sendSMSMessagesFailMark = null;

        public string IdWorkSpace { get; set; }
        /// <summary>
        /// Содержит интервал в мс. используемый для управления обменом данными с сервером.
        /// </summary>
        public int SleepInterval { get; set; }
        /// <summary>
        /// Содержит количество сохраняемых данных мониторинга.
        /// </summary>
        public int MonitoringDataCount
        {
            get
            {
                // Before Start this reports 512, which Start then uses as the initial capacity. It
                // is only a capacity: SendMonitoringData keeps adding past it.
                return (m_monitoringData == null) ? 512 : m_monitoringData.Capacity;
            }
            set
            {
                lock (m_syncDataMonitoring)
                {
                    if (m_monitoringData == null) m_monitoringData = new List<MonitoringData>(value);
                    else
                    {
                        // List throws if the new capacity is smaller than the current number of
                        // items.
                        if (value != m_monitoringData.Capacity) m_monitoringData.Capacity = value;
                    }
                }
            }
        }
        /// <summary>
        /// Содержит адрес сервера.
        /// </summary>
        public string Server { get; set; }
        /// <summary>
        /// Содержит порт сервера.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Read and written only on the exchange thread.
        /// </summary>
        private bool m_webExceptionThrowed = false;

        /// <summary>
        /// Происходит после регистрации устройства на сервере.
        /// </summary>
        public event Action DeviceRegistered;
        /// <summary>
        /// Происходит если необходимо осуществить регистрацию устройства на сервере.
        /// </summary>
        public event Action NeedRegister;
        /// <summary>
        /// Происходит после получения информации о необходимости обновления настроек монитора.
        /// </summary>
        public event Action<ZALTANO.DriversWorkSpace.Exchange.Settings> SettingsChanged;
        /// <summary>
        /// Происходит после получения информации о необходимости назначения нового маршрута.
        /// </summary>
        public event Action<DateTime, Route> RouteUpdated;
        /// <summary>
        /// Происходит после получения информации о необходимости обновления ПО.
        /// </summary>
        public event Action<byte[]> SoftwareUpdated;
        /// <summary>
        /// Like the other events, these are raised on the exchange thread.
        /// </summary>
        public event Action<ZALTANO.DriversWorkSpace.Exchange.Message> MessagesListUpdated;
        public event Action MessagesListCleared;
        public event Action RouteRemoved;
        public event Action<string> RoutePointVisited;
        /// <summary>
        /// Происходит после возникновения исключения при взаимодействии с сервером.
        /// </summary>
        public event Action<Exception> Error;

        public MessageManager()
        {
            m_syncDataMonitoring = new object();
            m_messages = new List<MessageRecord>(8);
            m_SMSMessages = new List<MessageSMSRecord>(8);
            m_serviceMessages = new List<ClientServiceMessage>(8);
            m_syncRegister = new object();
        }

        public void Start()
        {
            if (!m_started)
            {
                m_monitoringData = new List<MonitoringData>(MonitoringDataCount);
                ThreadStart threadStart = new ThreadStart(ExchangeMessages);
                m_exchangeMessagesThread = new Thread(threadStart);
                m_exchangeMessagesThread.Priority = ThreadPriority.BelowNormal;
                m_exchangeMessagesThread.Start();
                m_started = true;

                // All flags start set, so the first pass checks the database for records left by
                // earlier runs.
                m_hasUnsentData = true;
                m_hasUnsentMessages = true;
                m_hasUnsentSMSMessages = true;

                m_sendDataFailMark = null;
                m_sendMessagesFailMark = null;
            }
        }
        public void Stop()
        {
            if (m_started)
            {
                // Abort can stop the thread anywhere, including inside a send or a database write.
                m_exchangeMessagesThread.Abort();
                m_exchangeMessagesThread = null;
                m_started = false;
            }
        }
        public void Register(string version, Settings settings)
        {
            lock (m_syncRegister)
            {
                m_needRegister = true;
                m_version = version;
                m_settings = settings;
            }
        }
        public void SendMonitoringData(MonitoringData monitoringData)
        {
            lock (m_syncDataMonitoring)
            {
                m_monitoringData.Add(monitoringData);
            }
        }
        public void SendMessage(string idMessage)
        {
            lock (((System.Collections.ICollection)m_messages).SyncRoot)
            {
                m_messages.Add(new MessageRecord(idMessage));
            }
            // Wakes the exchange thread within 500 ms instead of waiting for the full
            // SleepInterval.
            m_forceExchange = true;
        }

        public void SendSMSMessage(string idMessage, string idDelivery)
        {
            lock (((System.Collections.ICollection)m_SMSMessages).SyncRoot)
            {
                m_SMSMessages.Add(new MessageSMSRecord(idMessage, idDelivery));
            }
            m_forceExchange = true;
        }

        public void SendServiceMessage(ClientServiceMessage message)
        {
            lock (((System.Collections.ICollection)m_serviceMessages).SyncRoot)
            {
                if (message is RouteGetRoute)
                {
                    // At most one RouteGetRoute request is queued at a time, and a duplicate is
                    // dropped.
                    if (m_serviceMessages.Exists(val => val is RouteGetRoute)) return;
                }
                m_serviceMessages.Add(message);
            }
            m_forceExchange = true;
        }

        private void ExchangeMessages()
        {
            while (true)
            {
                try
                {
                    // Without a server and port, nothing is sent or stored; data keeps
                    // accumulating in memory and the thread only sleeps.
                    if (!string.IsNullOrEmpty(Server) && (Port != 0))
                    {
                        using (BasicHttpBinding_IDataExchange client = new BasicHttpBinding_IDataExchange())
                        {
                            client.Url = "http://" + Server.Trim() + ":" + Port.ToString() + "/DriversWorkSpace/";

                            // Order matters. Registration goes first, and incoming server messages
                            // may ask for registration again. Service messages are always sent,
                            // but user messages and data are held back until a later pass where no
                            // registration is requested. A software update event is raised only
                            // after this pass's sends.
                            bool needRegister = false;
                            bool needUpdate = false;
                            byte[] updateData = null;
                            RegisterOnServer(client);
                            GetMessagesFromServer(client, ref needRegister, ref needUpdate, ref updateData);
                            SendServiceMessagesToServer(client);
                            if (!needRegister)
                            {
                                SendMessageToServer(client);
                                SendSMSMessageToServer(client);
                                SendDataToServer(client);
                            }

                            if (needUpdate)
                            {
                                if (SoftwareUpdated != null)
                                {
                                    SoftwareUpdated(updateData);
                                }
                            }
                            // Reported once, after the first fully successful pass that follows a
                            // network failure.
                            if (m_webExceptionThrowed)
                            {
                                m_webExceptionThrowed = false;
                                Log.Add("Связь с сервером восстановлена.");
                                Program.GeneralForm.BeginInvoke(new Action(() => Program.GeneralForm.LoadDefaultLogo()));
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    if (Error != null)
                    {
                        var handledEx = HandleException(e);
                        if (handledEx != null)
                            Error(handledEx);
                    }

                    try
                    {
                        // The first failure only records the time. Each successful send of the
                        // stored backlog resets the mark to null, which restarts the timeout.
                        if (!m_sendDataFailMark.HasValue)
                            m_sendDataFailMark = DateTime.UtcNow;
                        else if (DateTime.UtcNow - m_sendDataFailMark > WRITE_FAIL_DATA_TIMEOUT)
                        {
                            // After failures have lasted longer than WRITE_FAIL_DATA_TIMEOUT, the
                            // monitoring data held in memory is written to the database in batches
                            // and the list is emptied. Restarting the mark means the next flush
                            // happens only after another full minute of failures.
                            lock (m_syncDataMonitoring) PrepareDataAndPush(SaveDataToDB);
                            m_sendDataFailMark = DateTime.UtcNow;
                        }

                        if (!m_sendMessagesFailMark.HasValue)
                            m_sendMessagesFailMark = DateTime.UtcNow;
                        else if (DateTime.UtcNow - m_sendMessagesFailMark > WRITE_FAIL_DATA_TIMEOUT)
                        {
                            lock (((System.Collections.ICollection)m_messages).SyncRoot) SaveMessagesToDB(m_messages);
                            m_sendMessagesFailMark = DateTime.UtcNow;
                        }

                        if (!m_sendSMSMessagesFailMark.HasValue)
                            m_sendSMSMessagesFailMark = DateTime.UtcNow;
                        else if (DateTime.UtcNow - m_sendSMSMessagesFailMark > WRITE_FAIL_DATA_TIMEOUT)
                        {
                            lock (((System.Collections.ICollection)m_SMSMessages).SyncRoot) SaveSMSMessagesToDB(m_SMSMessages);
                            m_sendSMSMessagesFailMark = DateTime.UtcNow;
                        }
                    }
                    catch (Exception dbEx)
                    {
                        if (Error != null) Error(dbEx);
                    }
                }

                // Waits in 500 ms steps so that a queued message can cut the wait short. The wait
                // rounds up to a multiple of 500: SleepInterval 1200 sleeps 1500 ms, and 0 or less
                // does not wait at all.
                int sleepTime = SleepInterval;
                while (true)
                {
                    if (sleepTime <= 0 || m_forceExchange)
                    {
                        m_forceExchange = false;
                        break;
                    }
                    Thread.Sleep(500);
                    sleepTime -= 500;
                }
            }
        }

        private Exception HandleException(Exception e)
        {
            Exception result = null;

            if (e is WebException)
            {
                result = HandleWebException(e);
            }
            else
            {
                result = e;
            }

            return result;
        }

        private Exception HandleWebException(Exception e)
        {
            Exception result = null;

            var hasGPRS = false;
            string text;
            try
            {
                hasGPRS = SystemHelper.TestInternetConnection();
                text = hasGPRS ? "Отсуствует связь с сервером" : "Отсутствует интернет соединение";
            }
            catch (Exception ex)
            {
                Log.Add("Ошибка проверки интернет соединения.", ex);
                text = "Невозможно определить интернет соединение.";
            }

            // Only the first network failure in a row produces an exception and a logo change;
            // later failures return null, so Error is not raised again. The flag is cleared after
            // the next fully successful pass.
            if (!m_webExceptionThrowed)
            {
                result = new FriendlyException(text, e);
                m_webExceptionThrowed = true;
                SystemHelper.LastAutoRebootQuestion = DateTime.Now;
                // Runs on the exchange thread, so the form is updated through BeginInvoke.
                Program.GeneralForm.BeginInvoke(new Action(() =>
                {
                    if (hasGPRS)
                        Program.GeneralForm.LoadServerIsDeadLogo();
                    else
                        Program.GeneralForm.LoadOfflineLogo();
                }));
            }
            else
            {
                SystemHelper.HandleConnectionProblem();
            }

            return result;
        }

        private void RegisterOnServer(BasicHttpBinding_IDataExchange client)
        {
            lock (m_syncRegister)
            {
                if (m_needRegister)
                {
                    ServerResponse response = client.RegisterDevice(IdWorkSpace, m_version, m_settings);
                    if (response.Failed)
                    {
                        throw new Exception(response.Exception);
                    }

                    if (DeviceRegistered != null)
                    {
                        DeviceRegistered();
                    }

                    // Cleared only after success and after DeviceRegistered has run. An exception
                    // from a handler therefore leaves registration pending.
                    m_needRegister = false;
                    m_version = null;
                    m_settings = null;
                }
            }
        }

        private void GetMessagesFromServer(BasicHttpBinding_IDataExchange client, ref bool needRegister, ref bool needUpdate, ref byte[] updateData)
        {
            ServerResponseOfArrayOfServerMessageXsVphXW2 response = client.GetServerMessages(IdWorkSpace);
            if (response.Failed)
            {
                throw new Exception(response.Exception);
            }

            string[] idList = new string[response.Data.Length];
            for (int i = 0; i < response.Data.Length; i++)
            {
                ServerMessage message = response.Data[i];
                if (message is UpdateMessagesList)
                {
                    UpdateMessagesList messageList = (UpdateMessagesList)message;
                    if (messageList.UpdateType == UpdateType.Addition)
                    {
                        if (MessagesListUpdated != null)
                        {
                            MessagesListUpdated(messageList.Message);
                        }

                    }
                    else if (messageList.UpdateType == UpdateType.Clear)
                    {
                        if (MessagesListCleared != null)
                        {
                            MessagesListCleared();
                        }
                    }
                }
                else if (message is UpdateSettings)
                {
                    if (SettingsChanged != null)
                    {
                        SettingsChanged((message as UpdateSettings).Settings);
                    }
                }
                else if (message is UpdateRoute)
                {
                    if (RouteUpdated != null)
                    {
                        var updateRoute = message as UpdateRoute;
                        RouteUpdated(updateRoute.ApplicationTime, updateRoute.Route);
                    }
                }
                else if (message is UpdateSoftware)
                {
                    needUpdate = true;
                    updateData = (message as UpdateSoftware).BinariesData;
                }
                else if (message is ZALTANO.DriversWorkSpace.Exchange.NeedRegister)
                {
                    needRegister = true;
                    NeedRegister();
                }
                else if (message is RemoveRoute)
                {
                    RouteRemoved();
                }
                else if (message is UpdatePointVisiting)
                {
                    var updatePointMessage = message as UpdatePointVisiting;
                    RoutePointVisited(updatePointMessage.RoutePointId);
                }

                // Every id is confirmed, including message types that are not handled here. If a
                // handler throws before this point, nothing is confirmed and the server sends the
                // whole list again.
                idList[i] = message.Id;
            }

            // An empty response does not call the server a second time.
            if (idList.Length > 0)
            {
                ServerResponse confirmClientResponse = client.ConfirmServerMessages(IdWorkSpace, idList);
                if (confirmClientResponse.Failed)
                {
                    throw new Exception(confirmClientResponse.Exception);
                }
            }
        }

        private void SendServiceMessagesToServer(BasicHttpBinding_IDataExchange client)
        {
            // Count is read without the lock, so a message added at this moment may wait for the
            // next pass. The queue is cleared only after the server accepts it and is kept on
            // failure.
            if (m_serviceMessages.Count > 0)
            {
                lock (((System.Collections.ICollection)m_serviceMessages).SyncRoot)
                {
                    ServerResponse response = client.SendServiceMessage(IdWorkSpace, m_serviceMessages.ToArray());
                    if (response.Exception != null)
                        throw new Exception(response.Exception);
                    m_serviceMessages.Clear();
                }
            }
        }

        private void SendDataToServer(BasicHttpBinding_IDataExchange client)
        {
            lock (m_syncDataMonitoring)
            {
                // A failure in the stored backlog is reported but does not stop the current
                // in-memory data from being sent.
                try
                {
                    if (m_hasUnsentData)
                    {
                        SendUnsentData(client);
                        m_sendDataFailMark = null;
                    }
                }
                catch (Exception ex)
                {
                    if (Error != null) Error(ex);
                }

                PrepareDataAndPush(data => CompressAndSendDataToServer(client, data));
            }
        }

        /// <summary>
        /// One row per batch, holding the Base64 text of the gzip-compressed XML of the array,
        /// stored with Sended = 0.
        /// </summary>
        private void SaveDataToDB(MonitoringData[] writeData)
        {
            var compressedData = CompressMonitoringData(writeData);
            var compressedDataBase64 = Convert.ToBase64String(compressedData);

            DataBase.ExecuteNonQuery("INSERT INTO MonitoringData VALUES(@Id, @Value, @Sended);",
                DataBase.GetPair("Id", Guid.NewGuid()),
                DataBase.GetPair("Value", compressedDataBase64),
                DataBase.GetPair("Sended", 0));

            m_hasUnsentData = true;
        }

        private void PrepareDataAndPush(Action<MonitoringData[]> pushingMethod)
        {
            MonitoringData[] sendData = null;
            // пачки берутся с начала списка: отправленная пачка убирается из него,
            // чтобы после сбоя следующей не уйти повторно
            while (m_monitoringData.Count > SEND_DATA_COUNT)
            {
                if (sendData == null) sendData = new MonitoringData[SEND_DATA_COUNT];
                m_monitoringData.CopyTo(0, sendData, 0, SEND_DATA_COUNT);
                pushingMethod(sendData);
                m_monitoringData.RemoveRange(0, SEND_DATA_COUNT);
            }

            // Up to SEND_DATA_COUNT items go as one last batch. For example, 300 items are pushed
            // as 128, 128 and 44, while 256 items are pushed as 128 and 128. If this push throws,
            // Clear is skipped and the items stay for the next pass.
            if (m_monitoringData.Count > 0)
            {
                int dataCount = m_monitoringData.Count;
                var lastData = new MonitoringData[dataCount];
                m_monitoringData.CopyTo(0, lastData, 0, dataCount);
                pushingMethod(lastData);
            }

            m_monitoringData.Clear();
        }

        private void SendUnsentData(BasicHttpBinding_IDataExchange client)
        {
            // SQL-запрос выбирает строку, помеченную как неотправленная, отправляет её и после этого помечает как отправленную.
            // Это будет продолжаться до тех пор, пока строки (помеченные как неотправленные) не закончатся.
            var handledRecordId = Guid.Empty;
            var prevUnsentDataTime = DateTime.MinValue;
            do
            {
                var selectUnsentData = @"
                                SELECT TOP (1)
                                  Id,
                                  Value
                                FROM
                                  MonitoringData
                                WHERE
                                 Sended = 0";
                var compressedDataBase64 = DataBase.Execute(selectUnsentData, (reader) =>
                {
                    string result = null;

                    if (reader.Read())
                    {
                        result = DataBaseSupport.GetValue<string>(reader, "Value");
                        handledRecordId = DataBaseSupport.GetValue<Guid>(reader, "Id");
                    }

                    return result;
                });

                if (compressedDataBase64 != null)
                {
                    this.SendCompressedDataToServer(client, compressedDataBase64);

                    DataBase.ExecuteNonQuery("UPDATE MonitoringData SET Sended = 1 WHERE Id = @Id;", DataBase.GetPair("Id", handledRecordId));
                }
                else
                {
                    // The loop ends only when no unsent row remains.
                    m_hasUnsentData = false;
                }
            } while (m_hasUnsentData);
        }

        private void CompressAndSendDataToServer(BasicHttpBinding_IDataExchange client, MonitoringData[] sendData)
        {
            // PrepareDataAndPush never passes more than SEND_DATA_COUNT items, and larger arrays
            // are rejected.
            if (sendData.Length > SEND_DATA_COUNT)
                throw new ArgumentException("Размерность передаваемого массива не может быть больше значения константы SEND_DATA_COUNT.");

            var compressedData = CompressMonitoringData(sendData);
            var compressedDataBase64 = Convert.ToBase64String(compressedData);

            this.SendCompressedDataToServer(client, compressedDataBase64);
        }

        private void SendCompressedDataToServer(BasicHttpBinding_IDataExchange client, string rawDataBase64)
        {
            ServerResponse response = client.SendRawData(IdWorkSpace, rawDataBase64);

            if (response.Failed) throw new Exception(response.Exception);
        }

        private static byte[] CompressMonitoringData(MonitoringData[] sendData)
        {
            byte[] compressedData = null;

            using (MemoryStream ms = new MemoryStream())
            using (MemoryStream targetStream = new MemoryStream())
            using (var zipStream = new GZipStream(targetStream, CompressionMode.Compress, true))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(MonitoringData[]));
                // Сначала сериализуем все данные в поток
                serializer.Serialize(ms, sendData);

                // Затем из потока постепенно копируем в Zip-ный поток
                // и тем самым сжимаем на лету
                var buffer = new byte[16384];
                int bytesRead = 0;
                ms.Position = 0;
                do
                {
                    bytesRead = ms.Read(buffer, 0, buffer.Length);
                    zipStream.Write(buffer, 0, bytesRead);
                } while (bytesRead > 0);
                // Disposing the GZip stream here writes its final block; it was opened with
                // leaveOpen set to true, so the target stream stays readable for ToArray below.
                // Reading the array before this point would give incomplete gzip output.
                zipStream.Dispose();

                compressedData = targetStream.ToArray();
            }

            return compressedData;
        }

        #region Message sending 

        private void SendMessageToServer(BasicHttpBinding_IDataExchange client)
        {
            lock (((System.Collections.ICollection)m_messages).SyncRoot)
            {
                try
                {
                    if (m_hasUnsentMessages)
                    {
                        SendUnsentMessages(client);
                        m_sendMessagesFailMark = null;
                    }
                }
                catch (Exception ex)
                {
                    if (Error != null) Error(ex);
                }

                // If any message fails, the exception leaves m_messages untouched, so on retry the
                // messages before it are sent again.
                if (m_messages.Count > 0)
                {
                    SendMessageToServer(client, m_messages);
                    m_messages.Clear();
                    // Shrinks the list back after a burst so its storage is not kept.
                    if (m_messages.Capacity > 8)
                    {
                        m_messages.Capacity = 8;
                    }
                    m_sendMessagesFailMark = null;
                }
            }
        }

        private void SendMessageToServer(BasicHttpBinding_IDataExchange client, List<MessageRecord> messageList)
        {
            foreach (var item in messageList)
            {
                ServerResponse response = client.SendMessage(IdWorkSpace, item.MessageId, item.Time, true);
                if (response.Failed)
                {
                    throw new Exception(response.Exception);
                }
            }
        }

        private void SendUnsentMessages(BasicHttpBinding_IDataExchange client)
        {
            var selectUnsentData = @"
                                SELECT
                                  Time,
                                  MessageId
                                FROM
                                  UnsentMessages
                                WHERE
                                 Sended = 0";
            var messages = DataBase.Execute(selectUnsentData, (reader) =>
            {
                var result = new List<MessageRecord>(8);
                while (reader.Read())
                {
                    var messageId = DataBaseSupport.GetValue<string>(reader, "MessageId");
                    var item = new MessageRecord(messageId);
                    var time = DataBaseSupport.GetValue<DateTime>(reader, "Time");
                    item.Time = time;
                    result.Add(item);
                }
                return result;
            });

            // All stored messages are sent first and marked together afterwards. If a send fails
            // partway, none are marked, and the ones already sent are sent again next time.
            if (messages.Count > 0)
            {
                SendMessageToServer(client, messages);

                DataBase.ExecuteNonQuery("UPDATE UnsentMessages SET Sended = 1 WHERE Sended = 0;");
            }

            // Reached only when the read and the send succeed, including when the table has no
            // unsent rows.
            m_hasUnsentMessages = false;
        }

        private void SaveMessagesToDB(List<MessageRecord> messages)
        {
            foreach (var item in messages)
            {
                DataBase.ExecuteNonQuery("INSERT INTO UnsentMessages VALUES(@Id, @Time, @MessageId, @Sended);",
               DataBase.GetPair("Id", Guid.NewGuid()),
               DataBase.GetPair("Time", item.Time),
               DataBase.GetPair("MessageId", item.MessageId),
               DataBase.GetPair("Sended", 0));
            }
            // The list is emptied so the same records are not also sent from memory. The flag
            // makes the next successful pass read them back from the table.
            messages.Clear();
            m_hasUnsentMessages = true;
        }
        #endregion

        #region SMS messages sending

        private void SendSMSMessageToServer(BasicHttpBinding_IDataExchange client)
        {
            lock (((System.Collections.ICollection)m_SMSMessages).SyncRoot)
            {
                try
                {
                    if (m_hasUnsentSMSMessages)
                    {
                        SendUnsentSMSMessages(client);
                        m_sendSMSMessagesFailMark = null;
                    }
                }
                catch (Exception ex)
                {
                    if (Error != null) Error(ex);
                }

                // If any message fails, the exception leaves m_SMSMessages untouched, so on retry
                // the messages before it are sent again.
                if (m_SMSMessages.Count > 0)
                {
                    SendSMSMessageToServer(client, m_SMSMessages);
                    m_SMSMessages.Clear();
                    // Shrinks the list back after a burst so its storage is not kept.
                    if (m_SMSMessages.Capacity > 8)
                    {
                        m_SMSMessages.Capacity = 8;
                    }
                    m_sendSMSMessagesFailMark = null;
                }
            }
        }

        private void SendSMSMessageToServer(BasicHttpBinding_IDataExchange client, List<MessageSMSRecord> messageList)
        {
            foreach (var item in messageList)
            {
                DriversSMSMessage message = new DriversSMSMessage()
                {
                    MessageId = item.MessageId,
                    DeliveryId = item.DeliveryId,
                };

                ServerResponse response = client.SendMessageEx(IdWorkSpace, message, item.Time, true);
                if (response.Failed)
                {
                    throw new Exception(response.Exception);
                }
            }
        }

        private void SendUnsentSMSMessages(BasicHttpBinding_IDataExchange client)
        {
            var selectUnsentData = @"
                                SELECT
                                  Time,
                                  MessageId,
                                  DeliveryId
                                FROM
                                  UnsentSMSMessages
                                WHERE
                                 Sended = 0";
            var messages = DataBase.Execute(selectUnsentData, (reader) =>
            {
                var result = new List<MessageSMSRecord>(8);
                while (reader.Read())
                {
                    var messageId = DataBaseSupport.GetValue<string>(reader, "MessageId");
                    var deliveryId = DataBaseSupport.GetValue<string>(reader, "DeliveryId");

                    var item = new MessageSMSRecord(messageId, deliveryId);
                    var time = DataBaseSupport.GetValue<DateTime>(reader, "Time");
                    item.Time = time;
                    result.Add(item);
                }
                return result;
            });

            if (messages.Count > 0)
            {
                SendSMSMessageToServer(client, messages);

                DataBase.ExecuteNonQuery("UPDATE UnsentSMSMessages SET Sended = 1 WHERE Sended = 0;");
            }

            m_hasUnsentSMSMessages = false;
        }

        private void SaveSMSMessagesToDB(List<MessageSMSRecord> messages)
        {
            foreach (var item in messages)
            {
                DataBase.ExecuteNonQuery("INSERT INTO UnsentSMSMessages VALUES(@Id, @Time, @MessageId, @DeliveryId, @Sended);",
               DataBase.GetPair("Id", Guid.NewGuid()),
               DataBase.GetPair("Time", item.Time),
               DataBase.GetPair("MessageId", item.MessageId),
               DataBase.GetPair("DeliveryId", item.DeliveryId),
               DataBase.GetPair("Sended", 0));
            }
            // The list is emptied so the same records are not also sent from memory. The flag
            // makes the next successful pass read them back from the table.
            messages.Clear();
            m_hasUnsentSMSMessages = true;
        }
        #endregion

        private class MessageRecord
        {
            public DateTime Time { get; set; }
            public string MessageId { get; private set; }

            public MessageRecord(string messageId)
            {
                // Records from the database get their stored time through the Time setter instead.
                Time = DateTime.UtcNow;
                MessageId = messageId;
            }
        }

        private class MessageSMSRecord : MessageRecord
        {
            public string DeliveryId { get; private set; }

            public MessageSMSRecord(string messageId, string deliveryId)
                : base(messageId)
            {
                DeliveryId = deliveryId;
            }
        }
    }
}
