// Stand-in for the maker's ControlLibrary, which can't be had here: Win32API and WINDOWPLACEMENT,
// written from the members that Rankings calls. Each member calls the real Windows API through
// P/Invoke, so it builds anywhere and works where WPF runs.
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace ControlLibrary
{
    #region WINDOWPLACEMENT
    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
        public int length;
        public int flags;
        public int showCmd;
        public int ptMinPosition_x;
        public int ptMinPosition_y;
        public int ptMaxPosition_x;
        public int ptMaxPosition_y;
        public int rcNormalPosition_left;
        public int rcNormalPosition_top;
        public int rcNormalPosition_right;
        public int rcNormalPosition_bottom;

        /// <summary>
        /// length,flags,showCmd,minX,minY,maxX,maxY,left,top,right,bottom; a missing or bad value
        /// reads as 0.
        /// </summary>
        public static WINDOWPLACEMENT CreateFromCsv(string csv)
        {
            var v = new int[11];
            var parts = (csv ?? string.Empty).Split(',');
            for (int i = 0; i < v.Length && i < parts.Length; i++)
                int.TryParse(parts[i].Trim(), out v[i]);
            return new WINDOWPLACEMENT
            {
                length = v[0], flags = v[1], showCmd = v[2],
                ptMinPosition_x = v[3], ptMinPosition_y = v[4],
                ptMaxPosition_x = v[5], ptMaxPosition_y = v[6],
                rcNormalPosition_left = v[7], rcNormalPosition_top = v[8],
                rcNormalPosition_right = v[9], rcNormalPosition_bottom = v[10],
            };
        }

        public string ToCsv()
            => string.Join(",", length, flags, showCmd, ptMinPosition_x, ptMinPosition_y,
                ptMaxPosition_x, ptMaxPosition_y, rcNormalPosition_left, rcNormalPosition_top,
                rcNormalPosition_right, rcNormalPosition_bottom);
    }
    #endregion

    #region Win32API
    public static class Win32API
    {
        #region 定数
        public const int GWL_STYLE = -16;
        public const uint WS_SYSMENU = 0x00080000;
        public static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);

        public const int WM_SETTINGCHANGE = 0x001A;
        public const int WM_COPYDATA = 0x004A;
        public const int WM_NCRBUTTONUP = 0x00A5;
        public const int WM_SYSKEYDOWN = 0x0104;
        public const int WM_SYSCOMMAND = 0x0112;
        public const int WM_CLIPBOARDUPDATE = 0x031D;

        public const int SC_SIZE = 0xF000;
        public const int SC_MOVE = 0xF010;
        public const int SC_MINIMIZE = 0xF020;
        public const int SC_MAXIMIZE = 0xF030;
        public const int SC_KEYMENU = 0xF100;
        public const int SC_RESTORE = 0xF120;

        const int HTCAPTION = 2;
        const int VK_SPACE = 0x20;
        const int SW_SHOWMINIMIZED = 2;
        const int SW_SHOWNORMAL = 1;
        #endregion

        #region COPYDATASTRUCT
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }
        #endregion

        #region API
        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
        static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        static extern int GetWindowLong32(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        static extern int SetWindowLong32(IntPtr hWnd, int nIndex, int dwNewLong);
        [DllImport("user32.dll")]
        static extern bool GetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);
        [DllImport("user32.dll")]
        static extern bool SetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);
        [DllImport("user32.dll")]
        static extern short GetKeyState(int nVirtKey);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll")]
        public static extern bool AddClipboardFormatListener(IntPtr hwnd);
        [DllImport("user32.dll")]
        public static extern bool RemoveClipboardFormatListener(IntPtr hwnd);

        public static IntPtr GetWindowLongPtr(IntPtr hWnd, int nIndex)
            => 8 == IntPtr.Size ? GetWindowLongPtr64(hWnd, nIndex) : new IntPtr(GetWindowLong32(hWnd, nIndex));

        public static IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, long dwNewLong)
            => 8 == IntPtr.Size ? SetWindowLongPtr64(hWnd, nIndex, new IntPtr(dwNewLong))
                                : new IntPtr(SetWindowLong32(hWnd, nIndex, (int)dwNewLong));
        #endregion

        #region ウィンドウ位置
        public static string GetWindowPosition(Window window)
        {
            var p = new WINDOWPLACEMENT { length = Marshal.SizeOf(typeof(WINDOWPLACEMENT)) };
            GetWindowPlacement(new WindowInteropHelper(window).Handle, ref p);
            return p.ToCsv();
        }

        /// <summary>
        /// Puts back a placement from GetWindowPosition; an empty text leaves the window where it
        /// is, and a minimized one opens normal.
        /// </summary>
        public static void SetWindowPosition(string csv, Window window)
        {
            if (string.IsNullOrEmpty(csv))
                return;
            var p = WINDOWPLACEMENT.CreateFromCsv(csv);
            p.length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));
            if (SW_SHOWMINIMIZED == p.showCmd)
                p.showCmd = SW_SHOWNORMAL;
            SetWindowPlacement(new WindowInteropHelper(window).Handle, ref p);
        }
        #endregion

        #region システムメニュー
        /// <summary>
        /// Calls show for Alt+Space (SC_KEYMENU while Space is down) and for a right click on the
        /// caption, and marks the message handled so the native menu stays closed.
        /// </summary>
        public static void SystemMenu(Action show, int msg, IntPtr wParam, ref bool handled)
        {
            var keyMenu = WM_SYSCOMMAND == msg && SC_KEYMENU == (wParam.ToInt64() & 0xFFF0)
                            && 0 != (GetKeyState(VK_SPACE) & 0x8000);
            var caption = WM_NCRBUTTONUP == msg && HTCAPTION == wParam.ToInt64();
            if (keyMenu || caption)
            {
                show();
                handled = true;
            }
        }
        #endregion

        #region WM_COPYDATA
        public static string ReceiveString(IntPtr lParam)
        {
            var cds = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
            return Marshal.PtrToStringUni(cds.lpData, cds.cbData / 2).TrimEnd('\0');
        }
        #endregion
    }
    #endregion
}
