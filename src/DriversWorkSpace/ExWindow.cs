/*
 * Brings to the front a window of another running process with a given name. ActivateProcessWindow
 * picks the first such process whose id differs from the current one. WindowFinder then walks the
 * top-level windows through the coredll.dll calls and records one that the process owns, and that
 * window is shown and made foreground. WindowFinder keeps its result and the target process id in
 * static fields that Find and its callback share.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZALTANO.DriversWorkSpace
{
    internal static class ExWindow
    {
        private static class WindowFinder
        {
            /// <summary>
            /// Callback signature for EnumWindows: returning 0 stops the enumeration, and any other
            /// value continues it.
            /// </summary>
            private delegate int CallBackPtr(IntPtr hwnd, IntPtr lParam);
            
            [DllImport("coredll.dll", EntryPoint = "EnumWindows")]
            private static extern int EnumWindows(CallBackPtr callPtr, IntPtr lPar);

            [DllImport("coredll.dll", EntryPoint = "GetWindowThreadProcessId")]
            private static extern int GetWindowThreadProcessId(IntPtr hwnd, out int processId);

            public static IntPtr Window { get; private set; }

            private static object m_sync;
            private static int m_processId;

            static WindowFinder() 
            {
                m_sync = new object();
            }

            /// <summary>
            /// Resets Window first, so IntPtr.Zero afterwards means no window of the process was
            /// found.
            /// </summary>
            public static void Find(Process process) 
            {
                Window = IntPtr.Zero;
                m_processId = process.Id;
                EnumWindows(ProcessWindow, IntPtr.Zero);
            }

            /// <summary>
            /// Called once per top-level window. It stops at the first match, so Window holds the
            /// first window the system reports for that process.
            /// </summary>
            private static int ProcessWindow(IntPtr hwnd, IntPtr lParam)
            {
                int result = 1;
                int processID;
                GetWindowThreadProcessId(hwnd, out processID);
                if (processID == m_processId)
                {
                    Window = hwnd;
                    result = 0;
                }
                return result;
            }
        }

        ///<summary>The show window commands.</summary>
        private enum ShowWindowCommands
        {
            ///<summary>Hide, Win SDK: SW_HIDE</summary>
            Hide = 0,

            ///<summary>Show normal, Win SDK: SW_SHOWNORMAL</summary>
            ShowNormal = 1,

            ///<summary>Show NA, Win SDK: SW_SHOWNA</summary>
            ShowNA = 8,

            ///<summary>Show, Win SDK: SW_SHOW</summary>
            Show = 5
        }

        [DllImport("coredll.dll", EntryPoint = "ShowWindow")]
        private static extern int ShowWindow(IntPtr hWnd, ShowWindowCommands nCmdShow);

        [DllImport("coredll.dll", EntryPoint = "SetForegroundWindow")]
        private static extern int SetForegroundWindow(IntPtr hWnd);

        public static void ActivateProcessWindow(string processName) 
        {
            Process process = null;
            Process currentProcess = Process.GetCurrentProcess();

            List<Process> processes = ExProcess.GetProcesses(processName);
            foreach (var p in processes) 
            {
                // Skips the current process, so the caller never activates its own window.
                if (p.Id != currentProcess.Id) 
                {
                    process = p;
                    break;
                }
            }
            
            if (process != null) 
            {
                WindowFinder.Find(process);
                if (WindowFinder.Window != IntPtr.Zero) 
                {
                    ShowWindow(WindowFinder.Window, ShowWindowCommands.Show);
                    SetForegroundWindow(WindowFinder.Window);
                }
            }
        }
    }
}
