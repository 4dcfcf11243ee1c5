// Stand-in for the maker's ControlLibrary, which can't be had here: the small helpers that
// Rankings calls (AssemblyData, Lang, JumpAPI, MsgBox, ShortCut, Libs, ViewModelBase and
// ExpanderType), each written from its callers.
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shell;

namespace ControlLibrary
{
    #region ExpanderType
    public enum ExpanderType
    {
        ListView,
    }
    #endregion

    #region ViewModelBase
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string name = "")
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
    #endregion

    #region AssemblyData
    public static class AssemblyData
    {
        /// <summary>
        /// name in the assembly's folder; "" gives the folder itself.
        /// </summary>
        public static string GetFilePath(Assembly assembly, string name)
            => Path.Combine(Path.GetDirectoryName(assembly.Location), name);
    }
    #endregion

    #region Lang
    public static class Lang
    {
        /// <summary>
        /// "" keeps the current UI culture; otherwise the thread's UI culture becomes code.
        /// </summary>
        public static CultureInfo SetCultureInfo(string code)
        {
            if (string.IsNullOrEmpty(code))
                return CultureInfo.CurrentUICulture;
            var culture = new CultureInfo(code);
            Thread.CurrentThread.CurrentUICulture = culture;
            return culture;
        }
    }
    #endregion

    #region JumpAPI
    public static class JumpAPI
    {
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        static extern int SetCurrentProcessExplicitAppUserModelID(string appID);

        public static void CreateJumpList(string appId)
        {
            SetCurrentProcessExplicitAppUserModelID(appId);
            var jumpList = new JumpList { ShowRecentCategory = true };
            JumpList.SetJumpList(Application.Current, jumpList);
            jumpList.Apply();
        }
    }
    #endregion

    #region MsgBox
    public static class MsgBox
    {
        public static MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button,
                MessageBoxImage image, MessageBoxResult defaultResult = MessageBoxResult.None)
            => MessageBox.Show(owner, text, caption, button, image, defaultResult);
    }
    #endregion

    #region ShortCut
    public static class ShortCut
    {
        /// <summary>
        /// The URL= value of an Internet Shortcut (.url) file, or "" when it has none.
        /// </summary>
        public static string GetLinkFile(string path)
        {
            foreach (var line in File.ReadAllLines(path))
            {
                if (line.StartsWith("URL=", StringComparison.OrdinalIgnoreCase))
                    return line.Substring(4).Trim();
            }
            return string.Empty;
        }
    }
    #endregion

    #region Libs
    public static class Libs
    {
        public static int CheckValue(string text, int current)
            => int.TryParse(text, out var value) ? value : current;

        public static string CheckValue(string text, string current)
            => text ?? current;

        /// <summary>
        /// Shift+wheel scrolls the list sideways and returns true; any other wheel returns false.
        /// </summary>
        public static bool LVWheel(ListView listView, MouseWheelEventArgs e)
        {
            if (ModifierKeys.Shift != Keyboard.Modifiers)
                return false;
            var viewer = FindScrollViewer(listView);
            if (null == viewer)
                return false;
            if (0 < e.Delta)
                viewer.LineLeft();
            else
                viewer.LineRight();
            return true;
        }

        static ScrollViewer? FindScrollViewer(DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var viewer = child as ScrollViewer ?? FindScrollViewer(child);
                if (null != viewer)
                    return viewer;
            }
            return null;
        }
    }
    #endregion
}
