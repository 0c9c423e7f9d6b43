using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace ZALTANO.DriversWorkSpace
{
    /// <summary>
    /// Поиск запущенных процессов по имени исполняемого файла.
    /// </summary>
    internal static class ExProcess
    {
        /// <summary>
        /// Возвращает запущенные процессы программы (имя с расширением .exe или без него).
        /// </summary>
        public static List<Process> GetProcesses(string name)
        {
            string processName = Path.GetFileNameWithoutExtension(name);
            var result = new List<Process>();
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    if (string.Equals(GetProgramName(process), processName, StringComparison.OrdinalIgnoreCase))
                        result.Add(process);
                }
                catch (SystemException)
                {
                    // процесс завершился во время перебора
                }
            }
            return result;
        }

        /// <summary>
        /// Имя программы процесса. Mono называет другие процессы Mono "mono" или "mono-sgen":
        /// их программа - файл .exe из командной строки.
        /// </summary>
        private static string GetProgramName(Process process)
        {
            string commandLine = "/proc/" + process.Id + "/cmdline";
            if (process.ProcessName.StartsWith("mono") && File.Exists(commandLine))
            {
                foreach (string argument in File.ReadAllText(commandLine).Split('\0'))
                {
                    if (argument.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                        return Path.GetFileNameWithoutExtension(argument.Substring(argument.LastIndexOfAny(new[] { '/', '\\' }) + 1));
                }
            }
            return process.ProcessName;
        }

        /// <summary>
        /// Указывает, запущен ли процесс с таким именем, кроме текущего.
        /// </summary>
        public static bool ExistsProcess(string name)
        {
            int currentId = Process.GetCurrentProcess().Id;
            return GetProcesses(name).Exists(process => process.Id != currentId);
        }
    }
}
