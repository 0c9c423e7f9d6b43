/*
 * Keeps the application's persisted state in static fields and stores it as XOR-scrambled XML
 * beside the executing assembly. Every public setter takes the shared lock, stores a value that
 * differs and calls OnChanged, which marks the state dirty and restarts a one-shot 30-second
 * timer. When the timer fires, Save writes a snapshot only if something is still dirty. Load reads
 * the file, accepting either plain or scrambled XML, pushes the values through the setters, fills
 * gaps with SetDefaultIfEmpty and then clears the dirty flag, so loading alone writes nothing.
 * Ordinary and SMS messages are held in separate lists but share one list in the file, and IsSMS
 * splits them again on load.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using ZALTANO.DriversWorkSpace.Exchange;

namespace ZALTANO.DriversWorkSpace
{
    public static class Config
    {
        /// <summary>
        /// Snapshot that XmlSerializer writes and reads; Save copies each static value into one
        /// instance of it, and Load copies the values back out through the setters.
        /// </summary>
        [Serializable]
        public class ConfigStorage
        {
            public Guid Id { get; set; }
            public bool NeedRegistered { get; set; }
            public string Version { get; set; }
            public Settings Settings { get; set; }
            public List<Message> Messages { get; set; }
            public string CityGuideDirectory { get; set; }
            public Point GeneralFormPosition { get; set; }
        }

        /// <summary>
        /// One lock shared by every setter, Save and Load. Setters call OnChanged while holding it,
        /// and Load calls setters while holding it; this works because Monitor locks can be
        /// re-entered on the same thread.
        /// </summary>
        private static object m_syncSave = new object();
        /// <summary>
        /// Key used by CryptData; its UTF-8 bytes are cycled over the file contents.
        /// </summary>
        private const string m_encryptKey = "ENCRYPTION_KEY_PLACEHOLDER";

        private static Guid m_id;
        private static bool m_needRegistered;
        private static string m_version;
        private static Settings m_settings;
        private static List<Message> m_messages;
        /// <summary>
        /// Kept apart from m_messages in memory, but written into the same Messages list in the
        /// file.
        /// </summary>
        private static List<Message> m_SMSMessages;
        private static string m_cityGuideDirectory;
        private static Point m_generalFormPosition;

        public static Guid Id
        {
            get { return m_id; }
            set
            {
                lock (m_syncSave)
                {
                    // The comparison keeps a repeated assignment from marking the state dirty and
                    // from pushing the auto-save back.
                    if (value != m_id)
                    {
                        m_id = value;
                        OnChanged();
                    }
                }
            }
        }

        public static bool NeedRegistered
        {
            get { return m_needRegistered; }
            set
            {
                lock (m_syncSave)
                {
                    if (value != m_needRegistered)
                    {
                        m_needRegistered = value;
                        OnChanged();
                    }
                }
            }
        }

        public static string Version
        {
            get { return m_version; }
            set
            {
                lock (m_syncSave)
                {
                    if (value != m_version)
                    {
                        m_version = value;
                        OnChanged();
                    }
                }
            }
        }

        public static Settings Settings
        {
            get { return m_settings; }
            set
            {
                lock (m_syncSave)
                {
                    if (value != m_settings)
                    {
                        m_settings = value;
                        OnChanged();
                    }
                }
            }
        }

        public static List<Message> Messages
        {
            // Returns a copy, so callers can change the returned list without touching the stored
            // one or triggering OnChanged; a missing list reads as empty.
            get
            {
                if (m_messages != null)
                    return new List<Message>(m_messages);
                else
                    return new List<Message>();
            }
            set
            {
                lock (m_syncSave)
                {
                    // This is a reference comparison: passing back the same list instance counts
                    // as no change, while a fresh copy with equal contents counts as a change.
                    if (value != m_messages)
                    {
                        m_messages = value;
                        OnChanged();
                    }
                }
            }
        }

        public static List<Message> SMSMessages
        {
            get
            {
                if (m_SMSMessages != null)
                    return new List<Message>(m_SMSMessages);
                else
                    return new List<Message>();
            }
            set
            {
                lock (m_syncSave)
                {
                    if (value != m_SMSMessages)
                    {
                        m_SMSMessages = value;
                        OnChanged();
                    }
                }
            }
        }

        public static string CityGuideDirectory
        {
            get { return m_cityGuideDirectory; }
            set
            {
                lock (m_syncSave)
                {
                    if (value != m_cityGuideDirectory)
                    {
                        m_cityGuideDirectory = value;
                        OnChanged();
                    }
                }
            }
        }

        public static Point GeneralFormPosition
        {
            get { return m_generalFormPosition; }
            set
            {
                lock (m_syncSave)
                {
                    if (value != m_generalFormPosition)
                    {
                        m_generalFormPosition = value;
                        OnChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Dirty flag. OnChanged sets it; a successful Save and the end of Load clear it; Save
        /// writes nothing while it is false.
        /// </summary>
        private static bool m_changed;
        private static bool Changed
        {
            get { return m_changed; }
            set { m_changed = value; }
        }

        /// <summary>
        /// One-shot timer created on the first change and pushed back on each later one; its
        /// callback runs Save on a thread-pool thread.
        /// </summary>
        private static Timer m_autoSave;

        /// <summary>
        /// Does nothing unless the state is dirty. It builds the snapshot under the lock,
        /// serializes it to memory, scrambles it with CryptData, writes it to a side file and then
        /// swaps that file in. If any step throws, the exception leaves Save and Changed stays
        /// true.
        /// </summary>
        public static void Save()
        {
            lock (m_syncSave)
            {
                if (Config.Changed)
                {
                    string fileName = GetConfigFileName();
                    string newFileName = fileName + ".new";

                    ConfigStorage storage = new ConfigStorage();
                    storage.Id = Config.Id;
                    storage.NeedRegistered = Config.NeedRegistered;
                    storage.Version = Config.Version;

                    // storage.Settings is the same object as the static Settings, so the Specified
                    // flags below are also set on the live settings. With these flags true,
                    // XmlSerializer writes the matching values even when they hold defaults.
                    storage.Settings = Config.Settings;
                    storage.Settings.IndividualSettingsSpecified = true;
                    storage.Settings.SendingIntervalSpecified = true;
                    storage.Settings.PollingIntervalSpecified = true;
                    storage.Settings.StoringIntervalSpecified = true;
                    storage.Settings.PortSpecified = true;
                    storage.Settings.BaudRateSpecified = true;
                    storage.Settings.TerminalIsAliveTimePeriodSpecified = true;
                    storage.Settings.SendingLogTimePeriodSpecified = true;
                    storage.Settings.TimeBeginningSpecified = true;
                    storage.Settings.TimeEndSpecified = true;
                    // The getter returns a copy, so appending the SMS messages here leaves
                    // m_messages unchanged while the file receives both kinds in one list.
                    storage.Messages = Config.Messages;
                    storage.Messages.AddRange(Config.SMSMessages);
                    storage.CityGuideDirectory = Config.CityGuideDirectory;
                    storage.GeneralFormPosition = Config.GeneralFormPosition;

                    //сохраняем в файл
                    XmlSerializer xSer = new XmlSerializer(typeof(Config.ConfigStorage));
                    byte[] buffer = null;
                    using (MemoryStream stream = new MemoryStream())
                    {
                        xSer.Serialize(stream, storage);
                        buffer = stream.ToArray();
                    }

                    // Scrambles the serialized bytes in place before they reach disk.
                    CryptData(buffer);

                    //прежний файл заменяется только записанным целиком новым
                    using (FileStream stream = System.IO.File.Create(newFileName))
                    {
                        stream.Write(buffer, 0, buffer.Length);
                    }
                    if (System.IO.File.Exists(fileName))
                    {
                        // File.Replace needs the destination to exist, so the first save uses Move
                        // instead; the null argument keeps no backup copy.
                        System.IO.File.Replace(newFileName, fileName, null);
                    }
                    else
                    {
                        System.IO.File.Move(newFileName, fileName);
                    }

                    Changed = false;
                }
            }
        }

        /// <summary>
        /// Reads the whole file and first tries it as plain XML; if that throws, it XORs the bytes
        /// back and tries again, so an unscrambled file also loads. Any failure is logged, and
        /// SetDefaultIfEmpty still runs afterwards.
        /// </summary>
        public static void Load()
        {
            lock (m_syncSave)
            {
                string fileName = GetConfigFileName();
                if (System.IO.File.Exists(fileName))
                {
                    try
                    {
                        //загружаем из файла
                        ConfigStorage storage = null;
                        XmlSerializer xSer = new XmlSerializer(typeof(Config.ConfigStorage));

                        byte[] buffer = null;
                        using (FileStream stream = System.IO.File.OpenRead(fileName))
                        {
                            buffer = new byte[stream.Length];
                            stream.Read(buffer, 0, buffer.Length);
                        }

                        try
                        {
                            using (MemoryStream stream = new MemoryStream(buffer))
                            {
                                storage = (ConfigStorage)xSer.Deserialize(stream);
                            }
                        }
                        catch
                        {
                            // CryptData is its own inverse: XOR with the same key bytes at the
                            // same positions restores what Save scrambled.
                            CryptData(buffer);
                            using (MemoryStream stream = new MemoryStream(buffer))
                            {
                                storage = (ConfigStorage)xSer.Deserialize(stream);
                            }
                        }

                        Config.Id = storage.Id;
                        Config.NeedRegistered = storage.NeedRegistered;
                        Config.Version = storage.Version;
                        Config.Settings = storage.Settings;
                        // Splits the single stored list back into ordinary and SMS messages by
                        // IsSMS.
                        Config.Messages = storage.Messages.Where(val => val.IsSMS == false).ToList();
                        Config.SMSMessages = storage.Messages.Where(val => val.IsSMS == true).ToList();
                        Config.CityGuideDirectory = storage.CityGuideDirectory;
                        Config.GeneralFormPosition = storage.GeneralFormPosition;
                    }
                    catch (Exception ex)
                    {
                        Log.Add("ошибка при инициализации файла настроек. Были загружены настройки по умолчанию.", ex);
                    }
                }
                SetDefaultIfEmpty();

                // The setters above and in SetDefaultIfEmpty marked the state dirty and armed the
                // timer; clearing the flag here means that timer finds nothing to save.
                Changed = false;
            }
        }

        /// <summary>
        /// Intervals are in milliseconds: 60000 is one minute, 1000 is one second and 300000 is
        /// five minutes. The database path names a file in the assembly's directory.
        /// </summary>
        public static Settings GetDefaultSettings()
        {
            return new Settings()
            {
                IndividualSettings = false,
                SendingInterval = 60000,
                PollingInterval = 1000,
                StoringInterval = 86400000, //24 часа
                Password = "PASSWORD_PLACEHOLDER",
                CommPort = "COM1",
                BaudRate = 4800,
                SendingLogTimePeriod = 300000, //5 минут
                TerminalIsAliveTimePeriod = 300000,
                DataBaseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\UTL.DataBase.sdf"
            };
        }

        /// <summary>
        /// Fills zero or empty fields from GetDefaultSettings, and replaces a missing Settings
        /// object outright. Field assignments change the Settings object directly without calling
        /// OnChanged; only replacing Settings or a list goes through a setter.
        /// </summary>
        public static void SetDefaultIfEmpty()
        {
            Settings settings = GetDefaultSettings();

            if (Config.Settings != null)
            {
                if (Config.Settings.SendingInterval == 0)
                    Config.Settings.SendingInterval = settings.SendingInterval;

                if (Config.Settings.PollingInterval == 0)
                    Config.Settings.PollingInterval = settings.PollingInterval;

                if (Config.Settings.StoringInterval == 0)
                    Config.Settings.StoringInterval = settings.StoringInterval;

                if (string.IsNullOrEmpty(Config.Settings.CommPort))
                    Config.Settings.CommPort = settings.CommPort;

                if (Config.Settings.BaudRate == 0)
                    Config.Settings.BaudRate = settings.BaudRate;

                // Any value up to one minute is treated as unset: 60000 becomes 300000, while
                // 60001 is kept.
                if (Config.Settings.SendingLogTimePeriod <= 60000) //1 min
                    Config.Settings.SendingLogTimePeriod = settings.SendingLogTimePeriod;

                if (Config.Settings.TerminalIsAliveTimePeriod <= 60000) //1 min
                    Config.Settings.TerminalIsAliveTimePeriod = settings.TerminalIsAliveTimePeriod;

                if (string.IsNullOrEmpty(Config.Settings.DataBaseDirectory))
                    Config.Settings.DataBaseDirectory = settings.DataBaseDirectory;
            }
            else
            {
                Config.Settings = settings;
            }

            if (Config.Messages == null)
            {
                Config.Messages = new List<Message>();
            }
            if (Config.SMSMessages == null)
            {
                Config.SMSMessages = new List<Message>();
            }
        }

        public static string GetSoftwareVersion()
        {
            return "1.1.0.2";
        }

        /// <summary>
        /// XOR in place: byte i is combined with key byte i mod the key length, and the index wraps
        /// to 0 at the end of the key. Applying it twice to a buffer therefore restores the
        /// original bytes.
        /// </summary>
        private static void CryptData(byte[] buffer)
        {
            byte[] key = System.Text.Encoding.UTF8.GetBytes(Config.m_encryptKey);
            int num = 0;
            for (int i = 0; i < buffer.Length; ++i)
            {
                buffer[i] ^= key[num];
                ++num;
                if (num == key.Length)
                    num = 0;
            }
        }

        /// <summary>
        /// Builds the path of Config.xml in the directory of the executing assembly, so the file
        /// sits next to the program.
        /// </summary>
        private static string GetConfigFileName()
        {
            string exeFileName = Assembly.GetExecutingAssembly().Location;
            string path = Path.GetDirectoryName(exeFileName);
            string fileName = path + "\\Config.xml";

            return fileName;
        }

        /// <summary>
        /// Marks the state dirty and schedules Save 30 seconds ahead with no repeat. Each later
        /// change restarts the countdown, so a burst of changes ends in one write 30 seconds after
        /// the last change. It is called only from setters holding m_syncSave, so the timer is
        /// created once.
        /// </summary>
        private static void OnChanged()
        {
            Changed = true;
            if (m_autoSave == null)
            {
                m_autoSave = new Timer(state =>
                {
                    Save();
                }, null, 30000, Timeout.Infinite);
            }
            else
            {
                m_autoSave.Change(30000, Timeout.Infinite);
            }
        }
    }
}
