// Stand-in for the maker's ControlLibrary, which can't be had here: CurrentApp, the single-instance
// guard, written from App's calls. It holds a named mutex and hands a second start's file to the
// running instance as WM_COPYDATA through the real Windows API.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace ControlLibrary
{
    public class CurrentApp
    {
        Mutex? _mutex;

        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        static extern bool IsIconic(IntPtr hWnd);
        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        const int SW_RESTORE = 9;

        /// <summary>
        /// True for the first instance. A later one sends file (when given) to the running
        /// instance's main window, brings that window forward when activate is set, and gets false.
        /// </summary>
        public bool CheckCurrent(string key, string file, bool activate)
        {
            _mutex = new Mutex(true, key, out bool createdNew);
            if (createdNew)
                return true;
            _mutex.Dispose();
            _mutex = null;

            var current = Process.GetCurrentProcess();
            foreach (var process in Process.GetProcessesByName(current.ProcessName))
            {
                var hwnd = process.MainWindowHandle;
                if (current.Id == process.Id || IntPtr.Zero == hwnd)
                    continue;
                if (!string.IsNullOrEmpty(file))
                    SendString(hwnd, file);
                if (activate)
                {
                    if (IsIconic(hwnd))
                        ShowWindow(hwnd, SW_RESTORE);
                    SetForegroundWindow(hwnd);
                }
                break;
            }
            return false;
        }

        public void Close()
        {
            if (null == _mutex)
                return;
            _mutex.ReleaseMutex();
            _mutex.Dispose();
            _mutex = null;
        }

        static void SendString(IntPtr hwnd, string text)
        {
            var cds = new Win32API.COPYDATASTRUCT
            {
                cbData = (text.Length + 1) * 2,
                lpData = Marshal.StringToHGlobalUni(text),
            };
            var lParam = Marshal.AllocHGlobal(Marshal.SizeOf(cds));
            try
            {
                Marshal.StructureToPtr(cds, lParam, false);
                Win32API.SendMessage(hwnd, Win32API.WM_COPYDATA, IntPtr.Zero, lParam);
            }
            finally
            {
                Marshal.FreeHGlobal(lParam);
                Marshal.FreeHGlobal(cds.lpData);
            }
        }
    }
}
