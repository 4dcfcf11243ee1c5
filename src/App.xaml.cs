/*
 * Starts the program and holds its app-wide static state. OnStartup loads settings and reads the
 * command-line switches, and it shuts down at once when the _currentApp check fails. Only after
 * that check does it set the resource culture, hook the color theme and create the jump list. With
 * /upd it opens only the AutoUpdate window; otherwise it slices the mark strip into _vMark, which
 * is indexed by RANK value, and opens MainWindow. OnExit releases the _currentApp check and the
 * theme hook.
 */
using ControlLibrary;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Reflection;

namespace Rankings
{
    public partial class App
    {
        #region inner_class member
        CurrentApp _currentApp = new CurrentApp();
        #endregion

        #region private member
        const string AppID = "MelvoLia.Rankings.v1";
        const string MxKey = "MELVOLIA.Rankings";
        #endregion

        #region ArgName
        public static string argName { get; private set;  } = string.Empty;

		#region WorkPath
		public static string WorkPath { get; private set; } = string.Empty;
        #endregion
        #endregion

        #region VersionInfo
        public static VersionInfo VerInfo { get; private set; }
                = new VersionInfo(Assembly.GetExecutingAssembly());
        #endregion

        #region _vMark
        /// <summary>
        /// Holds one 16x20 image for each RANK value below BOUND, filled in OnStartup; in /upd mode
        /// the entries stay null.
        /// </summary>
        public static BitmapSource[] _vMark { get; private set; }
                = new BitmapSource[(uint)Document.RANK.BOUND];
        #endregion

        #region OnStartup Override
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            WorkPath = AssemblyData.GetFilePath(Assembly.GetExecutingAssembly(), "");
            Rankings.Properties.Settings.Default.LoadSetting();

            string cultureCode = string.Empty;
            bool bAuto = false;
            // Switches are case-insensitive and may come in any order. Any other argument that
            // names an existing file becomes argName, so the last such file wins, and anything
            // else is ignored.
            foreach (string arg in e.Args)
            {
                switch (arg.ToLower())
                {
                case "/ja":
                    cultureCode = "ja-JP";
                    break;
                case "/en":
                    cultureCode = "en-US";
                    break;
                case "/upd":
                    bAuto = true;
                    break;
                default:
                    if (File.Exists(arg))
                        argName = arg;
                    break;
                }
            }
            if (!_currentApp.CheckCurrent(MxKey, argName, true))
            {
                this.Shutdown();
                return;
            }

            Rankings.Properties.Resources.Culture = Lang.SetCultureInfo(cultureCode);
            ColorTheme.DllHook(false, true);
            JumpAPI.CreateJumpList(AppID);
////////////////////////////////////// 画像一覧 作成
            if (bAuto)
            {
                AutoUpdate autoUpdate = new AutoUpdate();
                autoUpdate.Show();
                return;
            }

            BitmapImage bitmapImage = new BitmapImage(new Uri("pack://application:,,,/Resources/image20.png"));
            // Slice i is taken at x = 16 * i, so with four RANK values below BOUND the slices
            // start at 0, 16, 32 and 48.
            for (int i = 0; i < _vMark.Length; i++)
                _vMark[i] = new CroppedBitmap(bitmapImage
                                    , new Int32Rect(16 * i, 0, 16, 20));

            MainWindow mainWindow = new MainWindow();
            mainWindow.Show();
        }
        #endregion

        #region OnExit Override
        protected override void OnExit(ExitEventArgs e)
        {
            _currentApp.Close();
            ColorTheme.DllFree();
            base.OnExit(e);
        }
        #endregion

        #region 当アプリケーション情報
        public static void AboutDlg(IntPtr hwnd)
        {
            VerInfo.Title = Rankings.Properties.Resources.TITLE + " Version " + VerInfo.VersionStr;
            VerInfo.VectorUrl = "https://downloads.example/soft/rankings.html";
            VerInfo.Copyright = "Copyright 2009-2025.";
            VerInfo.IconImage = new BitmapImage(new System.Uri("pack://application:,,,/Resources/Rankings.ico"));
            new AboutDialog(VerInfo).Show3(hwnd, (Stream?)null);
        }
        #endregion
    }
}
