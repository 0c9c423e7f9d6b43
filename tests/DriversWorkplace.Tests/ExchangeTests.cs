using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using Xunit;
using ZALTANO.DriversWorkSpace;
using ZALTANO.DriversWorkSpace.Exchange;
using ZALTANO.Monitoring.DriversWorkSpace;

namespace DriversWorkplace.Tests
{
    /// <summary>
    /// Exchange with the dispatch server stand-in (DispatchServer.exe, started here on a free local port).
    /// "Server away" is the stand-in answering Failed (Failed.txt in its folder): a refused connection would make
    /// MessageManager ask public hosts (SystemHelper.TestInternetConnection).
    /// </summary>
    public class ExchangeTests : IDisposable
    {
        /// <summary>
        /// This is the folder of the program's assembly. Config.Load reads Config.xml from here,
        /// which is why the client test copies it in and Dispose deletes it.
        /// </summary>
        private static readonly string ExeFolder = Path.GetDirectoryName(typeof(Config).Assembly.Location);
        // The build's output folder (the assemblies may run from a shadow copy).
        private static readonly string OutFolder = Path.GetDirectoryName(new Uri(typeof(ExchangeTests).Assembly.CodeBase).LocalPath);
        /// <summary>
        /// {0} is the message kind given as i:type, {1} a fresh Id and {2} the body. The namespace
        /// is the data-contract one of ZALTANO.Monitoring.DriversWorkSpace.
        /// </summary>
        private const string Header = "<ServerMessage xmlns=\"http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace\" "
            + "xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\" i:type=\"{0}\"><Id>{1}</Id>{2}</ServerMessage>";

        private readonly string m_folder;
        private readonly string m_messages;
        private readonly int m_port;
        private readonly Process m_server;
        private readonly List<string> m_serverLines = new List<string>();
        private readonly List<string> m_events = new List<string>();
        private readonly List<Exception> m_errors = new List<Exception>();
        private MessageManager m_manager;
        private Process m_client;

        public ExchangeTests()
        {
            m_folder = Path.Combine(Path.GetTempPath(), "dw-exchange-" + Guid.NewGuid().ToString("N"));
            m_messages = Path.Combine(m_folder, "Messages");
            Directory.CreateDirectory(m_messages);

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            m_port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var info = new ProcessStartInfo("mono", "DispatchServer.exe " + m_port + " \"" + m_messages + "\"")
            {
                WorkingDirectory = OutFolder,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            m_server = Process.Start(info);
            // The handler runs on another thread, hence the lock. Null marks the end of the
            // output.
            m_server.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (m_serverLines) m_serverLines.Add(e.Data); };
            m_server.BeginOutputReadLine();
            try
            {
                WaitLine("DispatchServer:");
                Config.Load();
                Config.Settings.DataBaseDirectory = m_folder + "\\Exchange.sdf";
                DataBase.Initialize();
            }
            catch
            {
                // xUnit calls no Dispose when the constructor throws, so the server and folder are
                // cleaned up here.
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            if (m_manager != null)
            {
                // The exchange thread is taken before Stop and given up to 10 s to end, so it no
                // longer uses the database when the folder goes.
                var thread = (Thread)Field("m_exchangeMessagesThread");
                m_manager.Stop();
                thread.Join(10000);
            }
            if (m_client != null)
            {
                m_client.Kill();
                m_client.WaitForExit();
                m_client.Dispose();
                File.Delete(Path.Combine(ExeFolder, "Config.xml"));
            }
            m_server.Kill();
            m_server.WaitForExit();
            m_server.Dispose();
            Directory.Delete(m_folder, true);
        }

        [Fact]
        public void ClientRegistersOnFirstStartAndWhenTheServerAsks()
        {
            string client = Path.Combine(m_folder, "Client");
            Directory.CreateDirectory(client);
            // Only the binaries go over, so the client starts with the Config.xml written below
            // and its own database.
            foreach (var file in Directory.GetFiles(OutFolder))
                if (file.EndsWith(".dll") || file.EndsWith(".so") || file.EndsWith("DriversWorkplace.exe"))
                    File.Copy(file, Path.Combine(client, Path.GetFileName(file)));
            // First start: no Id yet; the settings point at the stand-in.
            var storage = new Config.ConfigStorage
            {
                Settings = new Settings { Server = "127.0.0.1", Port = m_port, PortSpecified = true, SendingInterval = 1000, SendingIntervalSpecified = true,
                    DataBaseDirectory = client + "\\Client.sdf" },
                Messages = new List<Message>()
            };
            using (var stream = File.Create(Path.Combine(client, "Config.xml")))
                new XmlSerializer(typeof(Config.ConfigStorage)).Serialize(stream, storage);

            var info = new ProcessStartInfo("mono", "DriversWorkplace.exe") { WorkingDirectory = client, UseShellExecute = false };
            // MONO_IOMAP=all lets Mono open the backslash paths the settings hold, such as the
            // database path.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            m_client = Process.Start(info);

            string registration = WaitLine("RegisterDevice ");
            // The registration carries the version, plus the server and port from the Config.xml
            // above.
            Assert.Contains("softwareVersion=" + Config.GetSoftwareVersion(), registration);
            Assert.Contains("Port=" + m_port + ", ", registration);
            Assert.Contains("Server=127.0.0.1", registration);

            WriteMessage("a", "UpdateMessagesList", "<Message><Id>m1</Id><IsSMS>false</IsSMS><Text>Выехал</Text></Message><UpdateType>Addition</UpdateType>");
            WriteMessage("b", "NeedRegister", "");
            // Only b is awaited; a, written first, must be gone by then.
            WaitLine("  removed b.xml");
            Assert.Contains("  removed a.xml", Lines());
            // The server's request makes a second registration with the same first field as the
            // first one.
            Assert.Equal(registration.Split(',')[0], WaitLine("RegisterDevice ", 2).Split(',')[0]);

            // What the program's handlers saved: the new message and the registration done.
            Wait(() => { try { File.Copy(Path.Combine(client, "Config.xml"), Path.Combine(ExeFolder, "Config.xml"), true); Config.Load(); }
                         catch (IOException) { return false; }
                         // This checks that registration is done and the message saved. A copy
                         // that fails with IOException while the client writes is retried.
                         return !Config.NeedRegistered && Config.Messages.Any(m => m.Text == "Выехал"); });
        }

        /// <summary>
        /// Each kind of server message raises exactly one event. The route time is compared in UTC,
        /// and 4 base64 characters give 3 bytes.
        /// </summary>
        [Theory]
        [InlineData("UpdateMessagesList", "<Message><Id>m1</Id><IsSMS>true</IsSMS><Text>Буду через час</Text></Message><UpdateType>Addition</UpdateType>", "MessagesListUpdated Буду через час True")]
        [InlineData("UpdateMessagesList", "<UpdateType>Clear</UpdateType>", "MessagesListCleared")]
        [InlineData("UpdateSettings", "<Settings><Port>5000</Port><Server>10.0.0.1</Server></Settings>", "SettingsChanged 10.0.0.1:5000")]
        [InlineData("UpdateRoute", "<ApplicationTime>2024-05-01T08:00:00Z</ApplicationTime><Route><RoutePoints>"
            + "<RoutePoint><Index>1</Index><RoutePointId>P1</RoutePointId><State>_</State><Text>ул. Тверская, 1</Text></RoutePoint>"
            + "<RoutePoint><Index>2</Index><RoutePointId>P2</RoutePointId><State>B</State><Text>ул. Арбат, 2</Text></RoutePoint>"
            + "<RoutePoint><Index>3</Index><RoutePointId>P3</RoutePointId><State>X</State><Text>Склад</Text></RoutePoint>"
            + "</RoutePoints></Route>", "RouteUpdated 2024-05-01 08:00 1_ 2B 3X")]
        [InlineData("RemoveRoute", "", "RouteRemoved")]
        [InlineData("UpdatePointVisiting", "<RoutePointId>P2</RoutePointId>", "RoutePointVisited P2")]
        [InlineData("NeedRegister", "", "NeedRegister")]
        [InlineData("UpdateSoftware", "<BinariesData>AQID</BinariesData>", "SoftwareUpdated 3")]
        public void ServerMessageReachesItsEventAndIsConfirmed(string kind, string body, string expected)
        {
            // The message is waiting before the manager starts, and every handler is attached
            // before Start.
            WriteMessage("message", kind, body);
            StartManager();
            m_manager.MessagesListUpdated += m => Event("MessagesListUpdated " + m.Text + " " + m.IsSMS);
            m_manager.MessagesListCleared += () => Event("MessagesListCleared");
            m_manager.SettingsChanged += s => Event("SettingsChanged " + s.Server + ":" + s.Port);
            m_manager.RouteUpdated += (time, route) => Event("RouteUpdated " + time.ToUniversalTime().ToString("yyyy-MM-dd HH:mm")
                + string.Concat(route.RoutePoints.Select(p => " " + p.Index + p.State)));
            m_manager.RouteRemoved += () => Event("RouteRemoved");
            m_manager.RoutePointVisited += id => Event("RoutePointVisited " + id);
            m_manager.NeedRegister += () => Event("NeedRegister");
            m_manager.SoftwareUpdated += data => Event("SoftwareUpdated " + data.Length);
            m_manager.Start();

            WaitLine("  removed message.xml");
            Wait(() => { lock (m_events) return m_events.Count > 0; });
            lock (m_events) Assert.Equal(new[] { expected }, m_events);
            Assert.Empty(m_errors);
        }

        [Fact]
        public void RegistrationMessagesSmsServiceMessagesAndMonitoringDataReachTheServer()
        {
            StartManager();
            // Everything queued before Start is sent once the exchange thread runs.
            m_manager.Register("1.1.0.2", new Settings { Server = "127.0.0.1", Port = m_port, PortSpecified = true });
            m_manager.SendMessage("m1");
            m_manager.SendSMSMessage("m2", "D7");
            m_manager.SendServiceMessage(new RouteGetRoute { HaulId = "H1" });
            m_manager.SendServiceMessage(new RouteGetRoute { HaulId = "H1" });
            m_manager.SendServiceMessage(new RoutePointVisiting { HaulId = "H1", RoutePointId = "P1" });
            m_manager.Start();
            m_manager.SendMonitoringData(new MonitoringData { Time = DateTime.UtcNow, Latitude = 55.75, Longitude = 37.62, Speed = 40, Course = 90 });

            // ws1 is the IdWorkSpace that StartManager sets.
            Assert.Contains("idWorkSpace=ws1, softwareVersion=1.1.0.2, settings={", WaitLine("RegisterDevice "));
            Assert.Contains("idMessage=m1", WaitLine("SendMessage "));
            Assert.Contains("clientMessage=DriversSMSMessage{MessageId=m2, DeliveryId=D7}", WaitLine("SendMessageEx "));
            // A second request for the route is dropped while one waits to be sent.
            Assert.Contains("messages={ClientServiceMessage=RouteGetRoute{HaulId=H1}, ClientServiceMessage=RoutePointVisiting{HaulId=H1, RoutePointId=P1}}",
                WaitLine("SendServiceMessage "));
            Assert.Contains("Latitude=55.75, Longitude=37.62, Speed=40, Course=90", WaitLine("SendRawData "));
            Assert.Empty(m_errors);
        }

        [Fact]
        public void WhileTheServerFailsWhatIsUnsentGoesToTheDatabaseAndIsSentWhenItIsBack()
        {
            File.WriteAllText(Path.Combine(m_messages, "Failed.txt"), "Сервер недоступен");
            StartManager();
            // The minute before unsent data is stored, shortened.
            typeof(MessageManager).GetField("WRITE_FAIL_DATA_TIMEOUT", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(m_manager, TimeSpan.Zero);
            m_manager.SendMessage("m1");
            m_manager.SendSMSMessage("m2", "D7");
            m_manager.SendServiceMessage(new RoutePointCanseling { HaulId = "H1", RoutePointId = "P1" });
            m_manager.Start();
            m_manager.SendMonitoringData(new MonitoringData { Time = DateTime.UtcNow, Latitude = 55.75, Longitude = 37.62 });

            // Each failed item is stored with Sended = 0.
            Wait(() => Count("UnsentMessages", 0) == 1 && Count("UnsentSMSMessages", 0) == 1 && Count("MonitoringData", 0) == 1);
            lock (m_errors) Assert.Contains(m_errors, e => e.Message == "Сервер недоступен");
            Assert.DoesNotContain(Lines(), l => l.StartsWith("SendMessage") || l.StartsWith("SendRawData"));

            File.Delete(Path.Combine(m_messages, "Failed.txt"));
            Assert.Contains("RoutePointCanseling{HaulId=H1, RoutePointId=P1}", WaitLine("SendServiceMessage "));
            Assert.Contains("idMessage=m1", WaitLine("SendMessage "));
            Assert.Contains("DriversSMSMessage{MessageId=m2, DeliveryId=D7}", WaitLine("SendMessageEx "));
            Assert.Contains("Latitude=55.75, Longitude=37.62", WaitLine("SendRawData "));
            // Stored rows are marked sent, not deleted.
            Wait(() => Count("UnsentMessages", 1) == 1 && Count("UnsentSMSMessages", 1) == 1 && Count("MonitoringData", 1) == 1);
            // The trailing space leaves out SendMessageEx, so this checks that m1 went out exactly
            // once.
            Assert.Single(Lines(), l => l.StartsWith("SendMessage "));
        }

        [Fact]
        public void UnsentMonitoringDataIsStoredOnlyUnderTheLockOfItsList()
        {
            File.WriteAllText(Path.Combine(m_messages, "Failed.txt"), "Сервер недоступен");
            StartManager();
            typeof(MessageManager).GetField("WRITE_FAIL_DATA_TIMEOUT", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(m_manager, TimeSpan.Zero);
            m_manager.Start();
            // The test holds the list's lock as SendMonitoringData does while it adds: the failure path waits for it.
            lock (Field("m_syncDataMonitoring"))
            {
                m_manager.SendMonitoringData(new MonitoringData { Time = DateTime.UtcNow, Latitude = 55.75, Longitude = 37.62 });
                // The failure path keeps failing but stores nothing while the lock is held.
                Wait(() => { lock (m_errors) return m_errors.Count >= 2; });
                Thread.Sleep(1000);
                Assert.Equal(0, Count("MonitoringData", 0));
            }
            // Once the lock is released, the row is stored.
            Wait(() => Count("MonitoringData", 0) == 1);
        }

        private void StartManager()
        {
            m_manager = new MessageManager { IdWorkSpace = "ws1", Server = "127.0.0.1", Port = m_port, SleepInterval = 300 };
            m_manager.MonitoringDataCount = 16;
            // Thread aborts are not counted as errors.
            m_manager.Error += e => { if (!(e is ThreadAbortException)) lock (m_errors) m_errors.Add(e); };
        }

        private string[] Lines()
        {
            lock (m_serverLines) return m_serverLines.ToArray();
        }

        private void Event(string text)
        {
            lock (m_events) m_events.Add(text);
        }

        private object Field(string name)
        {
            return typeof(MessageManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_manager);
        }

        private void WriteMessage(string name, string kind, string body)
        {
            // A new Guid as Id makes each file a separate message.
            File.WriteAllText(Path.Combine(m_messages, name + ".xml"), string.Format(Header, kind, Guid.NewGuid(), body));
        }

        private static long Count(string table, int sended)
        {
            return Convert.ToInt64(DataBase.Execute<object>("SELECT COUNT(*) FROM " + table + " WHERE Sended = " + sended));
        }

        /// <summary>
        /// The stand-in's nth line (counting from 1) that starts with start.
        /// </summary>
        private string WaitLine(string start, int nth = 1)
        {
            string line = null;
            // nth counts from 1, and the line is kept once found.
            Wait(() => (line = Lines().Where(l => l.StartsWith(start)).Skip(nth - 1).FirstOrDefault()) != null);
            return line;
        }

        private static void Wait(Func<bool> condition)
        {
            // This polls every 100 ms for up to 30 s, then fails with a message.
            var end = DateTime.UtcNow.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "Не дождались.");
                Thread.Sleep(100);
            }
        }
    }
}
