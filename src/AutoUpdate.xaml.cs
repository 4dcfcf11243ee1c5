/*
 * Runs an unattended refresh of the saved ranking document in a small window that the user cannot
 * close. The constructor wires a BackgroundWorker and starts it at once, and DoWork blocks on the
 * async Update. Update loads the document named in settings, refreshes each item not already
 * checked today, saves under the dated NewFile name and points the settings at that file. Progress
 * shows how many items are left, and on completion Report shows any error before the window closes
 * itself.
 */
using ControlLibrary;
using LoadingRing;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;

namespace Rankings
{
    /// <summary>
    /// AutoUpdate.xaml の相互作用ロジック
    /// </summary>
    public partial class AutoUpdate : Window
    {
        #region IntPtr hwnd
        IntPtr Handle => new WindowInteropHelper(this).Handle;
        #endregion

        #region member
        BackgroundWorker _worker = new();
        Document _Document = new();
        #endregion

        #region 構築
        public AutoUpdate()
        {
            InitializeComponent();

            _worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkeCompleted);
            _worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            _worker.WorkerReportsProgress = true;

            // 作成ハンドル
            this.SourceInitialized += (s, e) =>
            {
////////////////////////////////// 表示位置
                int p_x = 0;
                int p_y = 0;
                // The window goes at the main window's saved normal top-left corner, or at 0,0
                // when no placement is stored. SetWindowPos keeps it topmost without resizing it
                // or taking focus.
                if (0 < Properties.Settings.Default.MainWindow.Length)
                {
                    WINDOWPLACEMENT p = WINDOWPLACEMENT.CreateFromCsv(Properties.Settings.Default.MainWindow);
                    p_x = p.rcNormalPosition_left;
                    p_y = p.rcNormalPosition_top;
                }
                Win32API.SetWindowPos(Handle, Win32API.HWND_TOPMOST, p_x, p_y, 0, 0,
                        0x0001 | 0x0010);   // SWP_NOSIZE | SWP_NOACTIVATE

////////////////////////////////// 閉じる禁止
                uint dwStyle = (uint)Win32API.GetWindowLongPtr(Handle, Win32API.GWL_STYLE);
                // Clearing WS_SYSMENU removes the caption's close button and system menu. Together
                // with the hook, which swallows Alt+F4, this means the window closes only when the
                // worker finishes.
                dwStyle &= ~Win32API.WS_SYSMENU;
                Win32API.SetWindowLongPtr(Handle, Win32API.GWL_STYLE, dwStyle);
                HwndSource.FromHwnd(Handle).AddHook(WndProc);
            };
////////////////////////////////// MouseLeftButton Down
            this.MouseLeftButtonDown += (se, ex) =>
            {
                DragMove();
            };
////////////////////////// バックグランド 開始
            _worker.RunWorkerAsync();
        }
        #endregion
        #region Callback

        ///// <summary>
        ///// Window メッセージ処理
        ///// </summary>
        ///// <param name="hwnd">ウィンドウ</param>
        ///// <param name="msg">メッセージ(Message)</param>
        ///// <param name="wParam">メッセージ(Message)情報（UINT型）</param>
        ///// <param name="lParam">メッセージ(Message)情報（UINT型）</param>
        ///// <param name="handled">このメッセージを処理済みにするか</param>
        ///// <returns>メッセージ処理結果（ウィンドウプロシージャの戻り値です）</returns>
        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == Win32API.WM_SYSKEYDOWN && wParam.ToInt32() == 0x73)
            {// __alt + F4__ のメッセージを無効化する 
                handled = true;
            }
            // Every other message goes on to normal handling; only the Alt+F4 key-down is marked
            // handled.
            return IntPtr.Zero;
        }

        #region Update
        async Task<string> Update()
        {
            if (!_Document.Load(Properties.Settings.Default.Document))
                return Properties.Resources.MSG_DOCTOPEN_FAILED;

            // A document already saved today has the dated name that NewFile would give. A second
            // run on the same day therefore stops here rather than overwrite the file it just
            // loaded.
            if (_Document.FileName.Equals(_Document.NewFile, StringComparison.OrdinalIgnoreCase))
                return Properties.Resources.MSG_SAMEFILE_FAILED;

            int count = _Document.RankList.Count;
            VectorRank vRank = new();
            VectorRank.SoftRanking rank = new();
            foreach (var item in _Document.RankList)
            {
                System.Threading.Thread.Sleep(1);
                // Reports the number of items left, counting down, so with three items the ring
                // shows 3, 2, 1. Items skipped below are still counted.
                _worker.ReportProgress(count--);
                if (item.DTM.Date == DateTime.Today)
                    continue;
                // The previous result is passed back in to be reused, so each item is updated from
                // the latest fetch. A failed fetch leaves the item as it was.
                rank = await vRank.Analyze(item.URL, rank, VectorRank.RankType.WIN);

                if (rank.Result)
                    _Document.UpdateItem(item, rank);
            }

            // Save stores the new path in FileName, so the settings written next point at the
            // dated file and the following run loads it.
            if (!_Document.Save(_Document.NewFile))
                return Properties.Resources.MSG_DOCTSAVE_FAILED;

            Properties.Settings.Default.Document = _Document.FileName;
            Properties.Settings.Default.SaveSetting();
            return string.Empty;
        }
        #endregion
        #endregion

        #region BackgroundWorker
        void worker_DoWork(object? sender, DoWorkEventArgs e)
        {
            try
            {
                // Update is awaited on a pool thread and blocked on here, so its returned message
                // becomes the worker's Result. An exception from Wait arrives wrapped, and
                // GetBaseException unwraps it.
                Task.Run(async () => { e.Result = await Update(); }).Wait();
            }
            catch (Exception ex)
            {
                // An exception is reported with its message, so the run is not shown as a success.
                e.Result = ex.GetBaseException().Message;
            }
        }
        void worker_RunWorkeCompleted(object? sender, RunWorkerCompletedEventArgs e)
        {
            Action<object> report = Report;
            // Report runs on the window's dispatcher with the result string, and Close follows
            // only after Report returns.
            Dispatcher.Invoke(report, e.Result);
            Close();
        }
        void Report(object? obj)
        {
            Loading.Visibility = Visibility.Hidden;
            // A null or empty result means success and shows nothing; any other string is shown as
            // an error.
            if (obj != null)
            {
                string? msg = obj as string;
                if (!string.IsNullOrEmpty(msg))
                    MsgBox.Show(this, msg, Properties.Resources.TITLE
                                , MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        void worker_ProgressChanged(object?  sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage carries the remaining item count, not a percentage.
            Loading.Text = $"{e.ProgressPercentage}";
        }
        #endregion
    }
}
