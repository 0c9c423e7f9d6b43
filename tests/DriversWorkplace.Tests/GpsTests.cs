using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;
using ZALTANO.DriversWorkSpace;
using ZALTANO.Monitoring.DriversWorkSpace;

namespace DriversWorkplace.Tests
{
    public class GpsTests : IDisposable
    {
        /// <summary>
        /// Polling interval in milliseconds. Each test sleeps five intervals so that several polls
        /// have run before it asserts.
        /// </summary>
        private const int Interval = 200;
        private const string Fix15 = "$GPRMC,083015.00,A,5545.6810,N,03736.3450,E,31.8,319.5,140611,,,A*6B";
        private const string Fix16 = "$GPRMC,083016.00,A,5545.6874,N,03736.3354,E,32.1,319.8,140611,,,A*6E";

        /// <summary>
        /// The temp file stands in for the serial port that GpsManager reads its sentences from.
        /// </summary>
        private readonly string m_port = Path.GetTempFileName();
        private readonly List<MonitoringData> m_reports = new List<MonitoringData>();
        private GpsManager m_gps;

        public void Dispose()
        {
            if (m_gps != null) m_gps.Stop();
            File.Delete(m_port);
        }

        /// <summary>
        /// Configures a GpsManager through Program.ApplySettings, reading the temp file as its port,
        /// and passes its reports on as InitializeWorkSpace does.
        /// </summary>
        private void Start(DateTime timeBeginning, DateTime timeEnd, params string[] sentences)
        {
            // Every sentence, the last included, ends in CRLF as a receiver sends it.
            File.WriteAllText(m_port, string.Join("\r\n", sentences) + "\r\n");
            // Load runs first so that the values below override what was loaded, not the other way
            // round.
            Config.Load();
            Config.Settings.CommPort = m_port;
            Config.Settings.BaudRate = 4800;
            Config.Settings.PollingInterval = Interval;
            Config.Settings.TimeBeginning = timeBeginning;
            Config.Settings.TimeEnd = timeEnd;

            m_gps = new GpsManager();
            var flags = BindingFlags.NonPublic | BindingFlags.Static;
            // ApplySettings is invoked only after both static fields are set, so it acts on this
            // GpsManager.
            typeof(Program).GetField("m_messageManager", flags).SetValue(null, new MessageManager());
            typeof(Program).GetField("m_gpsManager", flags).SetValue(null, m_gps);
            typeof(Program).GetMethod("ApplySettings", flags).Invoke(null, null);

            // The handler is attached before Start so that a report raised on the first poll is
            // not lost.
            m_gps.StateChanged += (sender, args) =>
            {
                // Reports arrive while the test thread may be reading, so every access to the list
                // takes the lock.
                lock (m_reports) m_reports.Add(args.MonitoringData);
            };
            m_gps.Start();
        }

        private List<MonitoringData> Reports()
        {
            // The copy is taken under the lock, so the asserts work on a snapshot that cannot
            // change.
            lock (m_reports) return new List<MonitoringData>(m_reports);
        }

        /// <summary>A time of day as SettingsForm stores it (01.01.0001 HH:mm), hours away from now.</summary>
        private static DateTime TimeOfDay(int hours)
        {
            var time = DateTime.Now.AddHours(hours);
            // Seconds are dropped. For example, now 14:37:52 and hours 1 give 0001-01-01 15:37:00.
            return new DateTime(1, 1, 1, time.Hour, time.Minute, 0);
        }

        [Fact]
        public void NmeaFromThePortIsReportedOnceAnIntervalAsTheNewestValidPosition()
        {
            // MinValue for both ends sets no time window, so every position is passed on.
            Start(DateTime.MinValue, DateTime.MinValue,
                "$GPGGA,083015.00,5545.6810,N,03736.3450,E,1,08,0.9,152.0,M,14.0,M,,*6C", Fix15, Fix16);
            Thread.Sleep(Interval * 5);

            // The GGA sentence and Fix15 give no report of their own. Only the newest valid fix,
            // Fix16, is reported.
            var data = Assert.Single(Reports());
            Assert.Equal(new DateTime(2011, 6, 14, 8, 30, 16, DateTimeKind.Utc), data.Time);
            Assert.Equal(DateTimeKind.Utc, data.Time.Kind);
            // The field is ddmm.mmmm: 55° plus 45.6874/60 gives about 55.76146.
            Assert.Equal(55 + 45.6874 / 60, data.Latitude, 9);
            Assert.Equal(37 + 36.3354 / 60, data.Longitude, 9);
            // Knots to km/h: 32.1 × 1.852 = 59.4492.
            Assert.Equal(32.1 * 1.852, data.Speed, 9);
            Assert.Equal(319.8, data.Course, 9);

            // the receiver goes on sending: the next fix comes in the next interval
            File.AppendAllText(m_port, "$GPRMC,083017.00,A,5545.6939,N,03736.3257,E,32.4,320.1,140611,,,A*63\r\n");
            Thread.Sleep(Interval * 5);

            var reports = Reports();
            Assert.Equal(2, reports.Count);
            Assert.Equal(new DateTime(2011, 6, 14, 8, 30, 17, DateTimeKind.Utc), reports[1].Time);
        }

        [Theory]
        // no fix (V): the older valid one is reported
        [InlineData("$GPRMC,083016.00,V,5545.6874,N,03736.3354,E,0.0,,140611,,,N*6B", 15, 55.76135, 37.60575)]
        // bad checksum (6E expected)
        [InlineData("$GPRMC,083016.00,A,5545.6874,N,03736.3354,E,32.1,319.8,140611,,,A*6F", 15, 55.76135, 37.60575)]
        // no checksum is taken; southern and western hemispheres are negative
        [InlineData("$GPRMC,083016.00,A,3352.5000,S,15112.3000,W,0.0,,140611,,,A", 16, -33.875, -151.205)]
        public void InvalidFixesAreSkipped(string sentence, int second, double latitude, double longitude)
        {
            // The expected coordinates come from the same ddmm.mmmm rule: 5545.6810 gives
            // 55.76135, and 3352.5000 S gives -33.875.
            Start(DateTime.MinValue, DateTime.MinValue, Fix15, sentence);
            Thread.Sleep(Interval * 5);

            var data = Assert.Single(Reports());
            Assert.Equal(second, data.Time.Second);
            Assert.Equal(latitude, data.Latitude, 9);
            Assert.Equal(longitude, data.Longitude, 9);
        }

        [Theory]
        [InlineData(1, 2, false)]   // span later today: nothing is passed on
        [InlineData(-1, 1, true)]   // span around now
        [InlineData(2, 1, true)]    // span through midnight, around now
        public void PositionsArePassedOnOnlyBetweenTimeBeginningAndTimeEnd(int beginning, int end, bool reported)
        {
            // When beginning is after end, the window wraps through midnight.
            Start(TimeOfDay(beginning), TimeOfDay(end), Fix15);
            Thread.Sleep(Interval * 5);

            Assert.Equal(reported ? 1 : 0, Reports().Count);
        }
    }
}
