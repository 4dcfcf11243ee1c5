// Stand-in for the maker's ControlLibrary, which can't be had here: VersionInfo and AboutDialog,
// written from the members that App and Settings use.
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;

namespace ControlLibrary
{
    #region VersionInfo
    public class VersionInfo
    {
        public VersionInfo(Assembly assembly)
        {
            var version = assembly.GetName().Version;
            VersionStr = version.ToString();
            // 1.2.3.x gives 10203
            VersionNum = version.Major * 10000 + version.Minor * 100 + version.Build;
        }
        public string VersionStr { get; }
        public int VersionNum { get; }
        public string Title { get; set; } = string.Empty;
        public string VectorUrl { get; set; } = string.Empty;
        public string Copyright { get; set; } = string.Empty;
        public ImageSource? IconImage { get; set; }
    }
    #endregion

    #region AboutDialog
    public class AboutDialog : Window
    {
        readonly VersionInfo _info;

        public AboutDialog(VersionInfo info)
        {
            _info = info;
            Title = info.Title;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// Shows the dialog modally, owned by the window handle; a given stream's text is shown
        /// under the copyright.
        /// </summary>
        public void Show3(IntPtr owner, Stream? text)
        {
            var panel = new StackPanel { Margin = new Thickness(16) };
            if (null != _info.IconImage)
                panel.Children.Add(new Image { Source = _info.IconImage, Width = 32, Height = 32, HorizontalAlignment = HorizontalAlignment.Left });
            panel.Children.Add(new TextBlock { Text = _info.Title, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 8, 0, 4) });
            panel.Children.Add(new TextBlock { Text = _info.Copyright });
            var link = new Hyperlink(new Run(_info.VectorUrl));
            link.Click += (s, e) => System.Diagnostics.Process.Start(_info.VectorUrl);
            panel.Children.Add(new TextBlock(link) { Margin = new Thickness(0, 4, 0, 0) });
            if (null != text)
            {
                using var reader = new StreamReader(text);
                panel.Children.Add(new TextBox { Text = reader.ReadToEnd(), IsReadOnly = true, MaxHeight = 200, Margin = new Thickness(0, 8, 0, 0), VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            }
            var ok = new Button { Content = "OK", Width = 80, IsDefault = true, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            ok.Click += (s, e) => Close();
            panel.Children.Add(ok);
            Content = panel;

            new WindowInteropHelper(this).Owner = owner;
            ShowDialog();
        }
    }
    #endregion
}
