using System;
using System.Globalization;
using System.Text;
using System.Threading;
using OpenNETCF.IO.Serial;
using ZALTANO.DriversWorkSpace;

namespace ZALTANO.Monitoring.DriversWorkSpace
{
    /// <summary>
    /// Данные события изменения состояния навигационного приемника.
    /// </summary>
    public class GpsStateChangedEventArgs : EventArgs
    {
        public GpsStateChangedEventArgs(MonitoringData monitoringData)
        {
            MonitoringData = monitoringData;
        }

        /// <summary>
        /// Последнее достоверное показание приемника.
        /// </summary>
        public MonitoringData MonitoringData { get; private set; }
    }

    /// <summary>
    /// Получение данных от навигационного приемника (NMEA 0183) через последовательный порт.
    /// </summary>
    public class GpsManager
    {
        /// <summary>
        /// Интервал в мс. между попытками открыть порт.
        /// </summary>
        private const int OPEN_PORT_TIMEOUT = 5000;
        /// <summary>
        /// Пауза в мс. при отсутствии данных в порту.
        /// </summary>
        private const int NO_DATA_TIMEOUT = 200;
        /// <summary>
        /// Километров в час в одном узле.
        /// </summary>
        private const double KNOT = 1.852;

        /// <summary>
        /// Поток чтения данных из порта.
        /// </summary>
        private Thread m_readThread;
        /// <summary>
        /// Поток оповещения о новых показаниях.
        /// </summary>
        private Thread m_notifyThread;
        /// <summary>
        /// Указывает запущено ли получение данных.
        /// </summary>
        private bool m_started;

        private Port m_port;
        /// <summary>
        /// Порт, об ошибке открытия которого уже сделана запись в журнал.
        /// </summary>
        private string m_failedPort;
        private StringBuilder m_sentence;

        /// <summary>
        /// Последнее достоверное показание, еще не переданное подписчикам.
        /// </summary>
        private MonitoringData m_monitoringData;
        private object m_syncData;

        /// <summary>
        /// Содержит имя порта навигационного приемника.
        /// </summary>
        public string Port { get; set; }
        /// <summary>
        /// Содержит скорость порта навигационного приемника.
        /// </summary>
        public BaudRates BaudRate { get; set; }
        /// <summary>
        /// Содержит интервал в мс. между передачами показаний.
        /// </summary>
        public int Interval { get; set; }
        /// <summary>
        /// Содержит время начала опроса (учитывается только время суток).
        /// </summary>
        public DateTime TimeBeginning { get; set; }
        /// <summary>
        /// Содержит время окончания опроса (учитывается только время суток).
        /// </summary>
        public DateTime TimeEnd { get; set; }

        /// <summary>
        /// Происходит раз в интервал, если за него получено новое достоверное показание.
        /// </summary>
        public event EventHandler<GpsStateChangedEventArgs> StateChanged;

        public GpsManager()
        {
            m_sentence = new StringBuilder(128);
            m_syncData = new object();
        }

        public void Start()
        {
            if (!m_started)
            {
                m_monitoringData = null;
                m_readThread = new Thread(ReadPort);
                m_readThread.IsBackground = true;
                m_readThread.Start();
                m_notifyThread = new Thread(NotifyState);
                m_notifyThread.IsBackground = true;
                m_notifyThread.Start();
                m_started = true;
            }
        }

        public void Stop()
        {
            if (m_started)
            {
                m_notifyThread.Abort();
                m_notifyThread = null;
                m_readThread.Abort();
                m_readThread = null;
                m_started = false;
            }
        }

        private void ReadPort()
        {
            byte[] buffer = new byte[256];
            try
            {
                while (true)
                {
                    try
                    {
                        // порт или скорость изменены в настройках
                        if (m_port != null && (m_port.PortName != Port || m_port.BaudRate != BaudRate))
                        {
                            ClosePort();
                        }
                        if (m_port == null && !OpenPort())
                        {
                            Thread.Sleep(OPEN_PORT_TIMEOUT);
                            continue;
                        }

                        int count = m_port.Read(buffer, 0, buffer.Length);
                        if (count == 0)
                        {
                            Thread.Sleep(NO_DATA_TIMEOUT);
                            continue;
                        }
                        for (int i = 0; i < count; i++)
                        {
                            char c = (char)buffer[i];
                            if (c == '\r' || c == '\n')
                            {
                                if (m_sentence.Length > 0)
                                {
                                    ProcessSentence(m_sentence.ToString());
                                    m_sentence.Length = 0;
                                }
                            }
                            else
                            {
                                m_sentence.Append(c);
                            }
                        }
                    }
                    catch (Exception ex) when (!(ex is ThreadAbortException))
                    {
                        Log.Add("Ошибка чтения данных навигационного приемника из порта " + Port + ".", ex);
                        ClosePort();
                        Thread.Sleep(OPEN_PORT_TIMEOUT);
                    }
                }
            }
            finally
            {
                ClosePort();
            }
        }

        private bool OpenPort()
        {
            string portName = Port;
            Port port = new Port(portName, BaudRate);
            try
            {
                port.Open();
            }
            catch (Exception ex)
            {
                if (portName != m_failedPort)
                {
                    Log.Add("Не удалось открыть порт навигационного приемника " + portName + ".", ex);
                    m_failedPort = portName;
                }
                return false;
            }
            m_failedPort = null;
            m_sentence.Length = 0;
            m_port = port;
            return true;
        }

        private void ClosePort()
        {
            if (m_port != null)
            {
                m_port.Close();
                m_port = null;
            }
        }

        private void NotifyState()
        {
            while (true)
            {
                Thread.Sleep(Interval);

                MonitoringData monitoringData;
                lock (m_syncData)
                {
                    monitoringData = m_monitoringData;
                    m_monitoringData = null;
                }
                if (monitoringData != null && IsScheduled(DateTime.Now) && StateChanged != null)
                {
                    StateChanged(this, new GpsStateChangedEventArgs(monitoringData));
                }
            }
        }

        /// <summary>
        /// Указывает попадает ли время в расписание опроса. Если время начала и окончания совпадают, опрос круглосуточный.
        /// </summary>
        private bool IsScheduled(DateTime time)
        {
            TimeSpan beginning = TimeBeginning.TimeOfDay;
            TimeSpan end = TimeEnd.TimeOfDay;
            TimeSpan now = time.TimeOfDay;

            if (beginning == end) return true;
            if (beginning < end) return now >= beginning && now < end;
            // расписание переходит через полночь
            return now >= beginning || now < end;
        }

        private void ProcessSentence(string sentence)
        {
            MonitoringData monitoringData = ParseRMC(sentence);
            if (monitoringData != null)
            {
                lock (m_syncData)
                {
                    m_monitoringData = monitoringData;
                }
            }
        }

        /// <summary>
        /// Разбирает предложение $GPRMC. Возвращает null для других предложений, при неверной контрольной сумме
        /// и для недостоверных данных.
        /// </summary>
        private static MonitoringData ParseRMC(string sentence)
        {
            if (!sentence.StartsWith("$GPRMC,")) return null;

            int checksumIndex = sentence.IndexOf('*');
            if (checksumIndex >= 0)
            {
                int checksum = 0;
                for (int i = 1; i < checksumIndex; i++)
                {
                    checksum ^= sentence[i];
                }
                int expected;
                if (!int.TryParse(sentence.Substring(checksumIndex + 1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out expected)
                    || expected != checksum) return null;
                sentence = sentence.Substring(0, checksumIndex);
            }

            // $GPRMC,время,статус,широта,N/S,долгота,E/W,скорость в узлах,курс,дата,...
            string[] fields = sentence.Split(',');
            if (fields.Length < 10 || fields[2] != "A") return null;

            try
            {
                string time = fields[1];
                string date = fields[9];
                MonitoringData monitoringData = new MonitoringData();
                monitoringData.Time = new DateTime(2000 + ParseInt(date, 4), ParseInt(date, 2), ParseInt(date, 0), 0, 0, 0, DateTimeKind.Utc)
                    .AddHours(ParseInt(time, 0))
                    .AddMinutes(ParseInt(time, 2))
                    .AddSeconds(ParseDouble(time.Substring(4)));
                monitoringData.Latitude = ParseCoordinate(fields[3]) * (fields[4] == "S" ? -1 : 1);
                monitoringData.Longitude = ParseCoordinate(fields[5]) * (fields[6] == "W" ? -1 : 1);
                monitoringData.Speed = ParseDouble(fields[7]) * KNOT;
                monitoringData.Course = ParseDouble(fields[8]);
                return monitoringData;
            }
            catch (Exception)
            {
                // поврежденное предложение
                return null;
            }
        }

        private static int ParseInt(string value, int index)
        {
            return int.Parse(value.Substring(index, 2), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Пустое поле (например, курс на стоянке) считается нулем.
        /// </summary>
        private static double ParseDouble(string value)
        {
            return value.Length == 0 ? 0 : double.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Переводит координату из вида (d)ddmm.mmmm в градусы.
        /// </summary>
        private static double ParseCoordinate(string value)
        {
            double coordinate = double.Parse(value, CultureInfo.InvariantCulture);
            double degrees = Math.Floor(coordinate / 100);
            return degrees + (coordinate - degrees * 100) / 60;
        }
    }
}
