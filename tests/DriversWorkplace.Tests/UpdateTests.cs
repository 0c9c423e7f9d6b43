using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using Xunit;
using ZALTANO.DriversWorkSpace;

namespace DriversWorkplace.Tests
{
    public class UpdateTests : IDisposable
    {
        private static readonly string ExeFolder = Path.GetDirectoryName(typeof(Updater).Assembly.Location);
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "dw-update-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The lock file is relative to the working directory; Dispose deletes it only if the test
        /// created it.
        /// </summary>
        private readonly bool m_lockExisted = File.Exists("lock");

        public void Dispose()
        {
            // Without the zip an Update.exe left waiting for this process could not install or restart anything.
            if (Directory.Exists(Path.Combine(ExeFolder, "Update")))
                Directory.Delete(Path.Combine(ExeFolder, "Update"), true);
            foreach (var process in UpdatersWaitingForThisProcess())
                process.Kill();
            File.Delete(Path.Combine(ExeFolder, "Update.exe"));
            if (!m_lockExisted)
                File.Delete("lock");
            if (Directory.Exists(m_folder))
                Directory.Delete(m_folder, true);
        }

        // Update.exe processes started with this process's id (Mono names them mono-sgen: found by command line).
        private static Process[] UpdatersWaitingForThisProcess()
        {
            // /proc cmdline separates arguments with NUL, so this matches an argument ending in
            // Update.exe followed by exactly this process id; the trailing NUL keeps pid 12 from
            // matching 123.
            var marker = "Update.exe\0" + Process.GetCurrentProcess().Id + "\0";
            return Array.FindAll(Process.GetProcesses(), process =>
            {
                // A process may exit between listing and reading its cmdline; it then counts as no
                // updater.
                try { return File.ReadAllText("/proc/" + process.Id + "/cmdline").Contains(marker); }
                catch (IOException) { return false; }
            });
        }

        [Fact]
        public void UpdateExeWaitsForClientInstallsZipAndRestartsClient()
        {
            byte[] zip;
            using (var stream = new MemoryStream())
            {
                // The archive must be disposed before ToArray so the zip is complete.
                using (var archive = new ZipArchive(stream, ZipArchiveMode.Create))
                using (var writer = new StreamWriter(archive.CreateEntry("Images/Logo.txt").Open()))
                    writer.Write("новый");
                zip = stream.ToArray();
            }

            Updater.InitializeUpdate(zip);
            Updater.RunUpdate();

            Assert.Equal(zip, File.ReadAllBytes(Path.Combine(ExeFolder, "Update", "Update.zip")));
            var started = Assert.Single(UpdatersWaitingForThisProcess());
            // The updater RunUpdate started would wait on this test process, so it is stopped and
            // a copy is run instead.
            started.Kill();
            started.WaitForExit();

            // The written Update.exe is run in a copy of the program's folder, where a script stands in for
            // DriversWorkplace.exe (so no client starts), for a client process that ends a second later.
            Directory.CreateDirectory(Path.Combine(m_folder, "Update"));
            Directory.CreateDirectory(Path.Combine(m_folder, "Images"));
            File.Copy(Path.Combine(ExeFolder, "Update.exe"), Path.Combine(m_folder, "Update.exe"));
            File.Copy(Path.Combine(ExeFolder, "Update", "Update.zip"), Path.Combine(m_folder, "Update", "Update.zip"));
            File.WriteAllText(Path.Combine(m_folder, "Images", "Logo.txt"), "старый");
            var client = Path.Combine(m_folder, "DriversWorkplace.exe");
            File.WriteAllText(client, "#!/bin/sh\necho \"$@\" > \"$0.args\"\n");
            Process.Start("chmod", "+x " + client).WaitForExit();
            var clientProcess = Process.Start("sleep", "1");

            var updater = Process.Start(new ProcessStartInfo(Path.Combine(m_folder, "Update.exe"), clientProcess.Id.ToString()) { UseShellExecute = false });
            Assert.True(updater.WaitForExit(30000));

            // The updater must not finish before the client it waits for has ended.
            Assert.True(clientProcess.HasExited);
            Assert.Equal("новый", File.ReadAllText(Path.Combine(m_folder, "Images", "Logo.txt")));
            Assert.False(File.Exists(Path.Combine(m_folder, "Update", "Update.zip")));
            // The script may write its arguments after the updater exits, so this polls up to 50 ×
            // 100 ms = 5 s.
            for (int i = 0; i < 50 && !File.Exists(client + ".args"); i++)
                System.Threading.Thread.Sleep(100);
            Assert.Equal("/AfterUpdate", File.ReadAllText(client + ".args").Trim());
        }
    }
}
