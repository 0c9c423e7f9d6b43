using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using ZALTANO.DriversWorkSpace.Properties;

namespace ZALTANO.DriversWorkSpace
{
    internal static class Updater
    {
        public static void InitializeUpdate(Byte[] binariesData)
        {
            string exeFileName = Assembly.GetExecutingAssembly().Location;
            string updateDirectory = Path.GetDirectoryName(exeFileName) + "\\Update\\";
            string updatePath = updateDirectory + "Update.zip";

            if (!Directory.Exists(updateDirectory)) { Directory.CreateDirectory(updateDirectory); }
            if (File.Exists(updatePath)) { File.Delete(updatePath); }
            
            using (FileStream fsUpdatingFile = File.Create(updatePath))
              fsUpdatingFile.Write(binariesData, 0, binariesData.Length);
      
            KillSendingLogs();
        }

        private static void KillSendingLogs()
        {
            //try to kill sending logs
            FileStream fileStream = null;
            // Retries up to 30 times, one second apart (about 30 s). If every attempt fails, the
            // processes are still killed, with no lock held.
            for (int times = 0; times < 30; times++)
            {
                try
                {
                    // The relative "lock" path resolves against the current working directory, not
                    // the executable's folder. FileShare.None makes this open succeed only while
                    // no other handle holds the file.
                    fileStream = new FileStream("lock", FileMode.OpenOrCreate, FileAccess.Read, FileShare.None);
                }
                catch
                {
                    Thread.Sleep(1000);
                    continue;
                }
                break;
            }

            List<Process> processes = ExProcess.GetProcesses("SendingLogs.exe");
            foreach (Process process in processes)
            {
                process.Kill();
            }
            // The lock is kept until after the kill, so it stays held while SendingLogs.exe
            // processes are being stopped.
            if(fileStream != null) fileStream.Dispose();
            
        }

        public static void RunUpdate()
        {
            string exeFileName = Assembly.GetExecutingAssembly().Location;
            string exeDirectory = Path.GetDirectoryName(exeFileName) + "\\";
            string executablePath = exeDirectory + "Update.exe";

            if (File.Exists(executablePath)) { File.Delete(executablePath); }

            byte[] bytes = Resources.ApplicationUpdater;
            using (FileStream fsUpdatingFile = File.Create(executablePath))
                fsUpdatingFile.Write(bytes, 0, bytes.Length);

            // This process's id is the updater's only argument.
            ProcessStartInfo psiUpdater = new ProcessStartInfo(executablePath, Process.GetCurrentProcess().Id.ToString());            
            Process.Start(psiUpdater);

        }

        public static void FinalizeUpdate()
        {         
            string exeFileName = Assembly.GetExecutingAssembly().Location;
            string executablePath = Path.GetDirectoryName(exeFileName) + "\\Update.exe";
            if (File.Exists(executablePath))
            {
                // Up to 16 tries, 500 ms apart (about 8 s), while Update.exe may still be in use.
                // The file is left in place if every try fails.
                for (int times = 0; times < 16; times++)
                {
                    try
                    {
                        File.Delete(executablePath);
                    }
                    catch
                    {
                        Thread.Sleep(500);
                        continue;
                    }
                    break;
                }
            }
        }

    }
}
