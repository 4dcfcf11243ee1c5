// Stand-in for the maker's ControlLibrary, which can't be had here: ColorTheme, written from the
// calls of MainWindow, GraphDlg and App. It follows Windows' app theme (the registry value
// AppsUseLightTheme) and colours the window; the DLL hook for dark menus is not rebuilt.
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace ControlLibrary
{
    public class ColorTheme
    {
        const string PersonalizeKey = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Themes\Personalize";
        const int DWMWA_USE_IMMERSIVE_DARK_MODE = 20;

        [DllImport("dwmapi.dll")]
        static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        bool _forceDark;
        bool _colors;

        /// <summary>
        /// True when the app theme is dark, as Setup or CheckTheme last read it.
        /// </summary>
        public bool DarkMode { get; private set; }

        static bool SystemDark()
            => Registry.GetValue(PersonalizeKey, "AppsUseLightTheme", 1) is int light && 0 == light;

        /// <summary>
        /// forceDark: dark whatever Windows says; colors: set the window's background and
        /// foreground; titleBar: a dark caption too, where Windows offers one.
        /// </summary>
        public void Setup(Window window, bool forceDark, bool colors, bool titleBar)
        {
            _forceDark = forceDark;
            _colors = colors;
            DarkMode = forceDark || SystemDark();
            if (colors)
            {
                window.Background = DarkMode ? new SolidColorBrush(Color.FromRgb(51, 51, 51)) : SystemColors.WindowBrush;
                window.Foreground = DarkMode ? Brushes.White : SystemColors.WindowTextBrush;
            }
            if (titleBar)
            {
                var dark = DarkMode ? 1 : 0;
                DwmSetWindowAttribute(new WindowInteropHelper(window).Handle, DWMWA_USE_IMMERSIVE_DARK_MODE, ref dark, sizeof(int));
            }
        }

        /// <summary>
        /// On WM_SETTINGCHANGE for "ImmersiveColorSet", re-reads the theme, applies it again and
        /// returns true.
        /// </summary>
        public bool CheckTheme(Window window, int msg, IntPtr lParam, bool titleBar)
        {
            if (Win32API.WM_SETTINGCHANGE != msg || IntPtr.Zero == lParam
                || "ImmersiveColorSet" != Marshal.PtrToStringUni(lParam))
                return false;
            Setup(window, _forceDark, _colors, titleBar);
            return true;
        }

        /// <summary>
        /// The maker's library hooks a system DLL here for dark menus; this stand-in does nothing.
        /// </summary>
        public static void DllHook(bool menu, bool dark)
        {
        }

        /// <summary>
        /// Releases what DllHook took; this stand-in holds nothing.
        /// </summary>
        public static void DllFree()
        {
        }
    }
}
