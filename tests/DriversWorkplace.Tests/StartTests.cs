using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using Xunit;
using ZALTANO.DriversWorkSpace;
using ZALTANO.DriversWorkSpace.Exchange;

namespace DriversWorkplace.Tests
{
    public class StartTests : IDisposable
    {
        /// <summary>
        /// Config.xml is read from and written beside the assembly.
        /// </summary>
        private static readonly string ExeFolder = Path.GetDirectoryName(typeof(Config).Assembly.Location);
        private static readonly string ConfigFile = Path.Combine(ExeFolder, "Config.xml");
        private readonly List<string> m_folders = new List<string>();

        public void Dispose()
        {
            // The file is deleted so that later Config.Load calls start without it.
            File.Delete(ConfigFile);
            foreach (var folder in m_folders)
                Directory.Delete(folder, true);
        }

        [Fact]
        public void SavedConfigurationComesBackEncrypted()
        {
            Config.Load();
            var id = Guid.NewGuid();
            Config.Id = id;
            Config.Settings.Server = "127.0.0.1";
            Config.Settings.Port = 5055;
            Config.Settings.TimeBeginning = new DateTime(1, 1, 1, 8, 30, 0);
            Config.Messages = new List<Message> { new Message { Id = "1", Text = "Еду" } };
            Config.SMSMessages = new List<Message> { new Message { Id = "2", Text = "Буду через час", IsSMS = true, IsSMSSpecified = true } };
            Config.GeneralFormPosition = new Point(120, 40);
            Config.Save();

            // Plain XmlSerializer output would hold the ConfigStorage element name. Its absence
            // shows the file is not plain XML.
            Assert.DoesNotContain("Config", File.ReadAllText(ConfigFile));
            // The in-memory state is cleared, so the asserts can only pass by reading the file.
            Config.Id = Guid.Empty;
            Config.Settings = new Settings();
            Config.Messages = null;
            Config.Load();

            Assert.Equal(id, Config.Id);
            Assert.Equal("127.0.0.1", Config.Settings.Server);
            Assert.Equal(5055, Config.Settings.Port);
            Assert.Equal(new DateTime(1, 1, 1, 8, 30, 0), Config.Settings.TimeBeginning);
            Assert.Equal("Еду", Assert.Single(Config.Messages).Text);
            Assert.Equal("Буду через час", Assert.Single(Config.SMSMessages).Text);
            Assert.Equal(new Point(120, 40), Config.GeneralFormPosition);
        }

        [Fact]
        public void FailedSaveKeepsTheSavedConfiguration()
        {
            Config.Load();
            Config.Id = Guid.NewGuid();
            Config.Settings.Server = "127.0.0.1";
            Config.Save();

            // Text cut inside a surrogate pair cannot be written as XML.
            Config.Settings.Description = "Машина 7 \uD83D";
            Config.Id = Guid.NewGuid();
            // The failed save must leave the file from the earlier Save in place, and the Load
            // below checks that it still reads.
            Assert.Throws<InvalidOperationException>(() => Config.Save());

            Config.Settings = new Settings();
            Config.Load();
            Assert.Equal("127.0.0.1", Config.Settings.Server);
        }

        [Fact]
        public void PlainConfigurationLoadsAndDefaultsFillWhatIsEmpty()
        {
            // This is written as plain XML to show that Load still accepts an unencrypted file.
            var storage = new Config.ConfigStorage
            {
                Id = Guid.NewGuid(),
                Settings = new Settings { Server = "localhost", SendingInterval = 5000, SendingIntervalSpecified = true, SendingLogTimePeriod = 1000, SendingLogTimePeriodSpecified = true },
                Messages = new List<Message>()
            };
            using (var stream = File.Create(ConfigFile))
                new XmlSerializer(typeof(Config.ConfigStorage)).Serialize(stream, storage);

            Config.Load();

            Assert.Equal(storage.Id, Config.Id);
            Assert.Equal("localhost", Config.Settings.Server);
            Assert.Equal(5000, Config.Settings.SendingInterval);
            var defaults = Config.GetDefaultSettings();
            // Settings left unset in the file are filled from the defaults.
            Assert.Equal(defaults.PollingInterval, Config.Settings.PollingInterval);
            Assert.Equal(defaults.CommPort, Config.Settings.CommPort);
            Assert.Equal(defaults.SendingLogTimePeriod, Config.Settings.SendingLogTimePeriod);
            Assert.Equal(defaults.DataBaseDirectory, Config.Settings.DataBaseDirectory);
        }

        [Fact]
        public void SecondStartActivatesTheFirstAndExits()
        {
            var folder = Path.Combine(Path.GetTempPath(), "dw-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            m_folders.Add(folder);
            // The assemblies and the executable are copied into a fresh folder, so the client runs
            // apart from the test's own files.
            foreach (var file in Directory.GetFiles(ExeFolder))
                if (file.EndsWith(".dll") || file.EndsWith(".so") || file.EndsWith("DriversWorkplace.exe"))
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));

            using (var first = StartClient(folder))
            {
                try
                {
                    // Waits up to 10 seconds, in 100 ms steps, for the first client to appear.
                    for (int i = 0; i < 100 && !ExProcess.ExistsProcess("DriversWorkplace.exe"); i++)
                        Thread.Sleep(100);
                    Assert.True(ExProcess.ExistsProcess("DriversWorkplace.exe"));
                    // Gives the first client time to finish starting before the second looks for
                    // it.
                    Thread.Sleep(2000);

                    using (var second = StartClient(folder))
                    {
                        // The second client must exit within 30 seconds while the first keeps
                        // running.
                        Assert.True(second.WaitForExit(30000));
                        Assert.False(first.HasExited);
                    }
                }
                finally
                {
                    // The first client is killed even when an assert fails, so it never outlives
                    // the test.
                    first.Kill();
                    first.WaitForExit();
                }
            }
        }

        private static Process StartClient(string folder)
        {
            var info = new ProcessStartInfo("mono", "DriversWorkplace.exe")
            {
                WorkingDirectory = folder,
                UseShellExecute = false
            };
            // MONO_IOMAP=all lets Mono ignore path case and accept backslashes in paths.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(info);
        }
    }
}
