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
                    if (string.Equals(process.ProcessName, processName, StringComparison.OrdinalIgnoreCase))
                        result.Add(process);
                }
                catch (InvalidOperationException)
                {
                    // процесс завершился во время перебора
                }
            }
            return result;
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
