/*
 * Main window of a ranking tracker. It keeps a Document whose RankList is bound to the list view,
 * and entries come from dropped .url shortcuts or from clipboard text containing site addresses,
 * each fetched through VectorRank.Analyze. Selected entries can be refreshed on a background task;
 * while that runs, the _threadhold flag makes most commands return early, and the run's final
 * dispatch to UpdateItem(false) clears it. LoadFile and SaveFile handle documents, prompting for a
 * path when given an empty one and refreshing the title and MRU list. WndProc receives WM_COPYDATA
 * file names, clipboard notifications and theme messages, and settings keep the window position
 * and last document between sessions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32;

using ControlLibrary;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using DataFormats = System.Windows.DataFormats;
using DragEventArgs = System.Windows.DragEventArgs;
using DragDropEffects = System.Windows.DragDropEffects;

namespace Rankings
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Applied to the window in Loaded and consulted in WndProc, which marks theme-related
        /// messages as handled when CheckTheme returns true.
        /// </summary>
        private readonly ColorTheme _Theme = new ControlLibrary.ColorTheme();
        /// <summary>
        /// Owns the ranking list bound to listView, plus the file name, the Modify flag and the
        /// Error text shown after a failed load or save.
        /// </summary>
        private readonly Document _Document = new Document();
        /// <summary>
        /// Re-read on every access; it is IntPtr.Zero until the native window exists, so Win32
        /// calls using it run in SourceInitialized, Loaded or later.
        /// </summary>
        private IntPtr Handle => new WindowInteropHelper(this).Handle;
        /// <summary>
        /// Null if the resource is not a ContextMenu. Other code relies on its layout: item 4 is a
        /// submenu enabled on open, and item 5 holds the MRU entries.
        /// </summary>
        private ContextMenu SystemMenu => Resources["systemMenu"] as ContextMenu;

        /// <summary>
        /// Repeated clicks on one header cycle Ascending, then Descending, then Orignal (no sort),
        /// then Ascending again.
        /// </summary>
        enum SortType
        {
            Ascending,
            Descending,
            Orignal,
        }

        /// <summary>
        /// True from UpdateItem_Click until UpdateItem(false) runs at the end of UpdateRank; while
        /// set, loading, saving, sorting, copying, deleting and new URLs are ignored.
        /// </summary>
        private bool _threadhold = false;
        /// <summary>
        /// Header and arrow adorner of the active sort, so the adorner can be removed from the
        /// right header on the next click.
        /// </summary>
        private GridViewColumnHeader _CurSortCol;
        private SortAdorner _CurAdorner;
        private SortType _CurSortType = SortType.Orignal;
        /// <summary>
        /// Created for each update run, cancelled by the S key or by closing, and disposed in
        /// UpdateItem(false).
        /// </summary>
        private System.Threading.CancellationTokenSource _cancelSource;

        public MainWindow()
        {
            InitializeComponent();
            Loaded += MainWindow_Loaded;
            KeyDown += MainWindow_KeyDown;

            Title = Properties.Resources.TITLE;

            // ファイルドラッグイベントの宣言
            AllowDrop = true;    // DragDropイベントを呼ぶには必ずTrueにしておく
            DragOver += RankFile_DragOver;
            Drop += RankFile_Drop;

            // The native handle exists at this point, so the style can be changed before the
            // window is shown.
            SourceInitialized += (s, e) =>
            {
                const int GWL_STYLE = -16;
                const uint WS_MAXIMIZEBOX = 0x00010000;
                // Clearing WS_MAXIMIZEBOX from the style removes the caption's maximize button;
                // afterwards the saved position from settings is applied.
                var val = (uint)Win32API.GetWindowLongPtr(Handle, GWL_STYLE);
                val &= ~WS_MAXIMIZEBOX;
                Win32API.SetWindowLongPtr(Handle, GWL_STYLE, val);

                Win32API.SetWindowPosition(Properties.Settings.Default.MainWindow, this);
            };

            Closing += (s, e) =>
            {
                // Every way of closing (menu, Escape, the close button, Alt+F4) asks here before
                // unsaved changes are discarded.
                if (_Document.Modify)
                {
                    var ret = MsgBox.Show(this, Properties.Resources.MSG_CLOSE_WITHOUT_SAVE,
                                            Properties.Resources.TITLE, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                    if(MessageBoxResult.No == ret) {
                        e.Cancel = true;
                        return;
                    }
                }
                // Cancelling lets UpdateRank stop at its next check of the token instead of
                // starting another fetch.
                if(_threadhold) {
                    _cancelSource.Cancel();
                    System.Threading.Thread.Sleep(10);
                }
                // Window position and document name are copied into settings first so SaveSetting
                // stores the current values.
                UpdateData();
                Properties.Settings.Default.SaveSetting();
                // Pairs with AddClipboardFormatListener in Loaded.
                Win32API.RemoveClipboardFormatListener(Handle);
            };
            // Column index 4 is stretched to fill whatever width the earlier columns leave.
            // Example: an 800-wide view with columns of 100, 150, 80 and 120 leaves 350 for it; if
            // nothing is left, it keeps its width.
            listView.SizeChanged += (s, e) =>
            {
                if (e.WidthChanged)
                {
                    var width = listView.ActualWidth;
                    var i = 0;
                    foreach (var item in (listView.View as GridView).Columns)
                    {
                        if(4 == i && 0 < width) {
                            item.Width = width;
                            break;
                        }
                        width -= item.ActualWidth;
                        i++;
                    }
                }
            };

            Properties.Settings.Default.MRUManage.ClickEvent += MRUFile_Click;
            // The MRU manager fills the submenu at index 5 and reports clicks to MRUFile_Click
            // with the file path as sender.
            Properties.Settings.Default.MRUManage.SetMenu((SystemMenu.Items[5] as MenuItem).Items);
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _Theme.Setup(this, false, true, false);

            Properties.Settings.Default.MRUManage.CheckMRU(this, Properties.Resources.TITLE);
            // WndProcのフック
            HwndSource.FromHwnd(Handle).AddHook(WndProc);
            Win32API.AddClipboardFormatListener(Handle);

            UpdateContextMenu();
            // Binding the list view to RankList makes items added or removed there appear without
            // manual refresh.
            listView.DataContext = _Document.RankList;

            // A command-line file name wins over the last saved document; a path that no longer
            // exists is skipped silently.
            var file = string.IsNullOrEmpty(App.argName) ? Properties.Settings.Default.Document : App.argName;
            if (System.IO.File.Exists(file)) {
                LoadFile(file);
            }
            listView.PreviewMouseWheel += listView_PreviewMouseWheel;
        }

        private void RankFile_DragOver(object sender, DragEventArgs e)
        {
            // Only file drops get the copy cursor; anything else shows no-drop, and Handled stops
            // further routing.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }

        // ドロップされた時のイベントハンドラ
        private void RankFile_Drop(object sender, DragEventArgs e)
        {
            // Drops are ignored while an update run is modifying entries.
            if(_threadhold) {
                return;
            }
            if (!(e.Data.GetData(DataFormats.FileDrop) is string[] data)) {
                return;
            }
            // Exactly one file is accepted; several files produce a message and nothing is loaded.
            if (1 < data.Length)
            {
                MsgBox.Show(this, Properties.Resources.MSG_MULTIPLE_FILES, Properties.Resources.TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            var file = data[0];
            // Lowercasing lets ".URL" or ".Rank" match the comparisons below.
            var ext = System.IO.Path.GetExtension(file).ToLower();
            // URLファイル
            if (".url" == ext)
            {
                // The shortcut's target address goes through AddUrl, which fetches it before the
                // item appears.
                var url = ShortCut.GetLinkFile(file);
                AddUrl(url);
            }
            else if (".rank" != ext || !System.IO.File.Exists(file))
            {
                MsgBox.Show(this, Properties.Resources.MSG_DONOT_EXPANSION, Properties.Resources.TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                LoadFile(file);
            }
        }

        // クリップボードが更新されたら、URL判定
        private void OnClipboardUpdate()
        {
            if(_threadhold) {
                return;
            }
            try
            {
                if (!Clipboard.ContainsText()) {
                    return;
                }
                var list = Clipboard.GetText();
                var url = string.Empty;
                // Splitting on '\n' alone leaves a trailing '\r', which CheckURLData trims.
                foreach (var data in list.Split('\n'))
                {
                    if (CheckURLData(data, out url)) {
                        AddUrl(url);
                    }
                }
            }
            catch(Exception)
            {
            }
        }

        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // F10 reaches WPF as a system key, with e.Key set to Key.System, so it is taken from
            // SystemKey to reach its case.
            var key = (e.SystemKey == System.Windows.Input.Key.F10) ? System.Windows.Input.Key.F10 : e.Key;
            switch(key)
            {
            // Closing goes through the Closing handler, which may cancel it.
            case System.Windows.Input.Key.Escape:
                Close();
                return;
            case System.Windows.Input.Key.F4:    // グラフ表示
                GraphView_Click(this, null);
                return;
            case System.Windows.Input.Key.F5:    // ランキング更新
                UpdateItem_Click(this, null);
                return;
            case System.Windows.Input.Key.F6:    // ランキングのページ表示
                OpenPage_Click(this, null);
                return;
            case System.Windows.Input.Key.F7:    // 全選択
                listView.SelectAll();
                return;
            case System.Windows.Input.Key.F8:    // ランキングファイルオープン
                OpenFile_Click(this, null);
                return;
            case System.Windows.Input.Key.F9:    // 上書き
                SaveFile_Click(this, null);
                return;
            case System.Windows.Input.Key.F10:    // 名前を付けて保存
                // Saves to the document's NewFile path; SaveFile opens a dialog if that is empty.
                SaveFile(_Document.NewFile);
                return;
            // S only cancels a running update; it does not save.
            case System.Windows.Input.Key.S:
                if(_threadhold) {
                    _cancelSource.Cancel();
                    System.Threading.Thread.Sleep(10);
                }
                e.Handled = true;
                break;
            case System.Windows.Input.Key.H:
                VectorPage_Click(this, null);
                e.Handled = true;
                break;
            case System.Windows.Input.Key.C:
                // C and X act only with Ctrl alone held; Ctrl+X deletes the selected items without
                // copying them.
                if (Keyboard.Modifiers == ModifierKeys.Control) {
                    CopyItem_Click(this, null);
                }
                e.Handled = true;
                break;
            case System.Windows.Input.Key.X:
                if (Keyboard.Modifiers == ModifierKeys.Control) {
                    DeleteItem_Click(this, null);
                }
                break;
            // V opens the about dialog, the same as the Version menu item.
            case System.Windows.Input.Key.V:
                App.AboutDlg(Handle);
                e.Handled = true;
                break;
            }
        }

        /// <summary>
        /// Captures the state written to settings on close: window placement and the current
        /// document path.
        /// </summary>
        private void UpdateData()
        {
            Properties.Settings.Default.MainWindow = Win32API.GetWindowPosition(this);
            Properties.Settings.Default.Document = _Document.FileName;
        }

        /// <summary>
        /// Move, Size and Minimum post the matching system command to the window itself, so the
        /// custom menu behaves like the native system menu.
        /// </summary>
        private void Move_Click(object sender, RoutedEventArgs e)
        {
            Win32API.SendMessage(Handle, Win32API.WM_SYSCOMMAND, (IntPtr)Win32API.SC_MOVE, IntPtr.Zero);
        }

        private void Size_Click(object sender, RoutedEventArgs e)
        {
            Win32API.SendMessage(Handle, Win32API.WM_SYSCOMMAND, (IntPtr)Win32API.SC_SIZE, IntPtr.Zero);
        }

        private void Minimum_Click(object sender, RoutedEventArgs e)
        {
            Win32API.SendMessage(Handle, Win32API.WM_SYSCOMMAND, (IntPtr)Win32API.SC_MINIMIZE, IntPtr.Zero);
        }

        private void OpenFile_Click(object sender, RoutedEventArgs e)
        {
            if(_threadhold) {
                return;
            }
            // An empty path makes LoadFile show the open dialog.
            LoadFile(string.Empty);
        }

        private void VectorPage_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.vector.co.jp/magazine/softnews/?tab");
        }

        private void Version_Click(object sender, RoutedEventArgs e)
        {
            App.AboutDlg(Handle);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // The Closing handler asks about unsaved changes.
            Close();
        }

        // メニューのポップアップ処理
        public CustomPopupPlacement[] placePopup(Size popupSize, Size targetSize, Point offset)
        {
            var placement = new CustomPopupPlacement(new Point(0, 0), PopupPrimaryAxis.Vertical);
            return new[] { placement };
        }

        /// <summary>
        /// Opens the resource menu in place of the native system menu; the MRU submenu is cleared,
        /// refilled and enabled only when the MRU holds entries.
        /// </summary>
        private void ShowContextMenu()
        {
            if(null == SystemMenu) {
                return;
            }
            SystemMenu.PlacementTarget = this;
            SystemMenu.Placement = PlacementMode.Custom;
            SystemMenu.CustomPopupPlacementCallback = placePopup;
            var subMenu = SystemMenu.Items[4] as MenuItem;
            subMenu.IsEnabled = true;
            subMenu = SystemMenu.Items[5] as MenuItem;
            subMenu.IsEnabled = (0 < Properties.Settings.Default.MRUManage.Count);
            subMenu.Items.Clear();
            Properties.Settings.Default.MRUManage.Update(subMenu.Items, false);
            SystemMenu.IsOpen = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Alt+Space arrives as a system key; handling it here opens the custom menu instead of
            // the native one.
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == System.Windows.Input.Key.Space)
            {
                ShowContextMenu();
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Win32API.SystemMenu sees every message first and receives ShowContextMenu, so it can
            // open the custom menu and set handled.
            Win32API.SystemMenu(ShowContextMenu, msg, wParam, ref handled);
            // WM_COPYDATAメッセージ
            if (Win32API.WM_COPYDATA == msg)
            {
                var file = Win32API.ReceiveString(lParam);
                LoadFile(file);
                handled = true;
            }
            else if (Win32API.WM_CLIPBOARDUPDATE == msg)
            {
                OnClipboardUpdate();
                handled = true;
            }
            else if(_Theme.CheckTheme(this, msg, lParam, false))
            {
                handled = true;
            }
            // Zero is returned for every message; only the handled flag tells WPF whether to keep
            // processing it.
            return IntPtr.Zero;
        }

        /// <summary>
        /// Steps run in order: busy check, unsaved-changes prompt, file dialog when no path is
        /// given, then Document.Load. Success updates the title and moves the file into the MRU
        /// list; failure shows Document.Error.
        /// </summary>
        private void LoadFile(string file)
        {
            // A file sent by another instance while an update runs is ignored, like a drop.
            if(_threadhold) {
                return;
            }
            if (_Document.Modify)
            {
                var ret = MsgBox.Show(this, Properties.Resources.MSG_OPEN_WITHOUT_SAVE,
                                        Properties.Resources.TITLE, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                if(MessageBoxResult.No == ret) {
                    return;
                }
            }
            if (string.IsNullOrEmpty(file))
            {
                if(!SelectOpen(out var ofd, Properties.Resources.DSP_OPEN_FILE, false)) {
                    return;
                }
                file = ofd.FileName;
            }
            if (_Document.Load(file))
            {
                UpdateTitle();
                Properties.Settings.Default.MRUManage.Update(_Document.FileName);
            }
            else
            {
                MsgBox.Show(this, _Document.Error,
                    Properties.Resources.TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void UpdateTitle()
        {
            // Example: TITLE, a file "weekly.rank" and 12 items give "TITLE : weekly (12件)", with
            // " *" appended when there are unsaved changes.
            Title = string.Format("{0} : {1} ({2}件)", Properties.Resources.TITLE, System.IO.Path.GetFileNameWithoutExtension(_Document.FileName), _Document.RankList.Count());
            if (_Document.Modify) {
                Title += " *";
            }
        }

        /// <summary>
        /// Each header's Tag names the property to sort by. Clicking the active header advances its
        /// SortType; any other header starts at Ascending. Errors while sorting are swallowed,
        /// leaving whatever sort state was reached.
        /// </summary>
        private void SortClick(object sender, RoutedEventArgs e)
        {
            if(_threadhold) {
                return;
            }
            // ヘッダークリックのイベントが出る
            var  headerClicked = (e.OriginalSource as GridViewColumnHeader);
            if(null == headerClicked) {
                return;
            }

            var key = headerClicked.Tag as string;

            try {
                if (null != _CurSortCol)
                {
                    if (null != _CurAdorner)
                    {
                        // The arrow is removed from the previous header before the old sort
                        // descriptions are cleared.
                        AdornerLayer.GetAdornerLayer(_CurSortCol).Remove(_CurAdorner);
                    }
                    // 現在のソート設定をクリアする
                    listView.Items.SortDescriptions.Clear();
                }

                SortType sortType = SortType.Ascending;
                // すでにクリック済みの場合
                if (_CurSortCol == headerClicked)
                {
                    if(SortType.Ascending == _CurSortType)  {
                        sortType = SortType.Descending;
                    }
                    else if(SortType.Descending == _CurSortType) {
                        sortType = SortType.Orignal;
                    }
                }

                _CurSortCol = headerClicked;
                _CurSortType = sortType;

                if (SortType.Orignal != sortType)
                {
                    // ソート列の登録
                    if ("Rank" == key) {
                        // The Rank column sorts by the No property.
                        key = "No";
                    }
                    var listSortDirection = (SortType.Ascending == sortType) ? ListSortDirection.Ascending : ListSortDirection.Descending;
                    _CurAdorner = new SortAdorner(_CurSortCol, listSortDirection);
                    AdornerLayer.GetAdornerLayer(_CurSortCol).Add(_CurAdorner);
                    // ソートの設定
                    listView.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription(key, listSortDirection));
                }
                // Refresh re-applies the sort descriptions, or restores list order when none
                // remain.
                listView.Items.Refresh();
			} catch (Exception){
			}
            // Keeps the selected row visible after rows move.
            if(listView.SelectedItem != null) {
                listView.ScrollIntoView(listView.SelectedItem);
            }
        }

        /// <summary>
        /// Returns true only when key is the Tag of the active sort header and its state is not
        /// Orignal.
        /// </summary>
        public bool SortColumn(string key)
        {
            if(null == _CurSortCol || key != (string)_CurSortCol.Tag) {
                return false;
            }
            return !(SortType.Orignal == _CurSortType);
        }

        private void MRUFile_Click(object sender, RoutedEventArgs e)
        {
            if(_threadhold) {
                return;
            }
            // The MRU manager passes the chosen path as sender; anything that is not a string is
            // ignored.
            if (!(sender is string file)) {
                return;
            }
            LoadFile(file);
        }

        /// <summary>
        /// An empty path opens a save dialog with no preset name. On success the title is rebuilt
        /// from the new file name and Modify state; on failure Document.Error is shown.
        /// </summary>
        private void SaveFile(string file)
        {
            if(_threadhold) {
                return;
            }
            if (string.IsNullOrEmpty(file))
            {
                if(!SelectSave(out var dlg, string.Empty)) {
                    return;
                }
                file = dlg.FileName;
            }
            if (_Document.Save(file))
            {
                UpdateTitle();
            }
            else
            {
                MsgBox.Show(this, _Document.Error,
                    Properties.Resources.TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void SaveFile_Click(object sender, RoutedEventArgs e)
        {
            if(_threadhold) {
                return;
            }
            // With Shift held, the document saves straight to NewFile. Otherwise the save dialog
            // always opens, prefilled with the current file.
            if (ModifierKeys.Shift == Keyboard.Modifiers)
            {
                SaveFile(_Document.NewFile);
                return;
            }
            if(!SelectSave(out var ofd, _Document.FileName)) {
                return;
            }
            SaveFile(ofd.FileName);
        }

        private void ListView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Refreshes enabled states from the current selection just before the menu shows.
            UpdateContextMenu();
        }

        private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only double-clicks whose original source is a Grid or TextBlock open pages; clicks
            // on other elements are ignored.
            var isGrid = e.OriginalSource is Grid;
            var isText = e.OriginalSource is TextBlock;

            if(!isGrid && !isText) {
                return;
            }
            OpenPage_Click(this, new RoutedEventArgs());
        }

        private void listView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Libs.LVWheel decides the scrolling; the event is marked handled only when it returns
            // true.
            if (Libs.LVWheel(sender as ListView, e)) {
                e.Handled = true;
            }
        }

        // VectorランキングページURL判定
        private bool CheckURLData(string data, out string url)
        {
            url = string.Empty;
            const string VCCOM = "http://www.vector.co.jp/";
            const string VCCOMs = "https://www.vector.co.jp/";
            char[] TrimChars = { ',', '\r', '\n' };
            var index = data.IndexOf(VCCOM);
            if (0 <= index)
            {
                url = data.Substring(index).TrimEnd(TrimChars);
                return true;
            }
            index = data.IndexOf(VCCOMs);
            if (0 <= index)
            {
                url = data.Substring(index).TrimEnd(TrimChars);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Enables items by selection count: copy, update and delete need one or more, openpage
        /// exactly one, and allsel needs fewer than all rows.
        /// </summary>
        private void UpdateContextMenu()
        {
            if(_threadhold) {
                return;
            }
            if(!(Resources["popMenu"] is ContextMenu conMenu)) {
                return;
            }
            // 動的に無効化
            var count = listView.SelectedItems.Count;
            var list = new List<object>();
            foreach (var item in conMenu.Items)
            {
                if(!(item is MenuItem menu)) {
                    continue;
                }
                switch (menu.Name)
                {
                case "openfile":
                    continue;
                case "graph":
                    continue;
                // 一つ以上選択した場合に有効
                case "copy":
                case "update":
                case "delete":
                    menu.IsEnabled = 0 < count;
                    continue;
                case "openpage":
                    menu.IsEnabled = 1 == count;
                    continue;
                case "allsel":
                    // An empty list selects 0 of 0 rows, so allsel is disabled.
                    menu.IsEnabled = count != listView.Items.Count;
                    continue;
                // MenuItems with any other Name are collected and removed before MRUManage.Update
                // writes into the same collection; items that are not MenuItems stay.
                default:
                    list.Add(item);
                    break;
                }
            }
            // Removal happens in a second loop because changing Items while iterating them throws.
            foreach(var item in list) {
                conMenu.Items.Remove(item);
            }

            Properties.Settings.Default.MRUManage.Update(conMenu.Items, false);
            listView.ContextMenu = conMenu;
        }

        private void Allselect_Click(object sender, RoutedEventArgs e)
        {
            if(_threadhold) {
                return;
            }
            listView.SelectAll();
        }

        private void CopyItem_Click(object sender, RoutedEventArgs e)
        {
            if(_threadhold) {
                return;
            }
            if (0 == listView.SelectedItems.Count)
            {
                MsgBox.Show(this, Properties.Resources.MSG_NO_SELECTDATA, Properties.Resources.TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            var clip = string.Empty;
            // Walks Items, not SelectedItems, so lines follow the displayed sort order. Each
            // selected row becomes "Rank,Name,Ver,Date,URL" plus '\n'.
            foreach (var item in listView.Items)
            {
                if (0 <= listView.SelectedItems.IndexOf(item)) {
                    var ranking = item as RankItem;
                    clip += ranking.Rank + "," + ranking.Name + "," + ranking.Ver + "," + ranking.Date + "," + ranking.URL + "\n";
                }

            }
            System.Windows.Clipboard.SetText(clip);
        }

        /// <summary>
        /// A URL already in the list is ignored. Otherwise the page is fetched synchronously and a
        /// failed fetch shows a message without adding anything.
        /// </summary>
        private void AddUrl(string url)
        {
            if (null != _Document.RankList.FirstOrDefault(item => item.URL == url)) {
                return;
            }
            var rank = new VectorRank();
            var data = new VectorRank.SoftRanking();
            // Analyze runs inside Task.Run, so its continuations don't need the waiting UI thread;
            // the window does not respond until the fetch ends.
            System.Threading.Tasks.Task.Run(async () => {
                data = await rank.Analyze(url, data, VectorRank.RankType.NONE);
            }).Wait();
            if(!data.Result) {
                MsgBox.Show(this, Properties.Resources.MSG_DNOTOPEN_WEBPAGE, Properties.Resources.TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            // Mark is NEW only when the title is ranked first.
            var item = new RankItem() {
                No = data.Rank,
                Max = data.Max,
                Mark = (uint)((1 == data.Rank) ? Document.RANK.NEW : Document.RANK.NONE),
                Name = data.rData.Name,
                Date = data.rData.Date,
                Ver = data.rData.Ver,
                URL = url,
                DTM = DateTime.Now,
            };
            // The bound list shows the new item at once. Modify makes close and load ask before
            // discarding it.
            _Document.RankList.Add(item);
            _Document.Modify = true;
            UpdateTitle();
        }

        private void UpdateItem_Click(object sender, RoutedEventArgs e)
        {
            if(_threadhold) {
                return;
            }
            if (0 == listView.SelectedItems.Count)
            {
                MsgBox.Show(this, Properties.Resources.MSG_NO_SELECTDATA, Properties.Resources.TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // The selection is copied because UpdateItem removes selected entries while the run
            // proceeds.
            var list = new List<object>();
            foreach (var item in listView.SelectedItems) {
                list.Add(item);
            }
            try {
                // The flag is set before the task starts, so commands are blocked from the first
                // item on. The task is not awaited; UpdateRank reports its end through
                // UpdateItem(false).
                _threadhold = true;
                _cancelSource = new System.Threading.CancellationTokenSource();
                System.Threading.Tasks.Task.Run(() => UpdateRank(list, _cancelSource.Token));
            } catch (Exception){
            }
        }

        /// <summary>
        /// Runs off the UI thread. Each list entry leads to one UpdateItem(true) dispatch,
        /// including skipped ones: non-RankItem entries and items already checked today.
        /// Cancellation is checked before each entry, and UpdateItem(false) follows the loop,
        /// including after a cancel.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateRank(List<object> list, System.Threading.CancellationToken token)
        {
            var rank = new VectorRank();
            var data = new VectorRank.SoftRanking();
            var func = new System.Action<bool>(UpdateItem);
            foreach (var selected in list)
            {
                if(token.IsCancellationRequested) {
                    break;
                }
                if (!(selected is RankItem item) || item.DTM.Date == DateTime.Today) {
                    // Dispatcher.Invoke is synchronous, so the loop waits until the UI has applied
                    // each step.
                    Dispatcher.Invoke(func, true);
                    continue;
                }
                // The same result object is passed into each call and reassigned from it. A failed
                // fetch leaves the item as it was.
                data = await rank.Analyze(item.URL, data, VectorRank.RankType.NONE);
                if (data.Result) {
                    _Document.UpdateItem(item, data);
                }
                Dispatcher.Invoke(func, true);
            }
            Dispatcher.Invoke(func, false);
        }

        // スレッドのディスパッチ処理
        private void UpdateItem(bool up)
        {
            if(up) {
                // Each processed item drops the first selected entry, so the selection shrinks to
                // show what is still pending. The user may have cleared it meanwhile.
                if (0 < listView.SelectedItems.Count) {
                    listView.SelectedItems.RemoveAt(0);
                }
                listView.Items.Refresh();
            } else {
                // The selection is cleared and the cancellation source disposed before the flag is
                // reset. A new run then creates a fresh source.
                listView.SelectedIndex = -1;
                _cancelSource.Dispose();
                _threadhold = false;
                // The title picks up the modified marker after refreshed items.
                UpdateTitle();
            }
        }

        /// <summary>
        /// Each selected item's URL is handed to Process.Start. The first failure stops the loop,
        /// leaving pages already opened, and shows the error text.
        /// </summary>
        private void OpenPage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var item in listView.SelectedItems)
                {
                    if (!(item is RankItem rItem)) {
                        continue;
                    }
                    System.Diagnostics.Process.Start(rItem.URL);
                }
            }
            catch(Exception ex)
            {
                MsgBox.Show(this, Properties.Resources.MSG_DNOTOPEN_WEBPAGE + "\n" + ex.Message, Properties.Resources.TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Graphs the selected items by name. The user picks rank files in rounds until declining
        /// to add more. Cancelling the first dialog exits; a later cancel proceeds with the files
        /// registered so far. A Regist failure aborts with a message.
        /// </summary>
        private void GraphView_Click(object sender, RoutedEventArgs e)
        {
            if(_threadhold) {
                return;
            }
            // グラフする項目の取得
            var list = new List<string>();
            foreach (var item in listView.SelectedItems)
            {
                var rankItem = item as RankItem;
                list.Add(rankItem.Name);
            }

            // retry stays true only until one round of files is registered.
            var retry = true;
            var dlg = new GraphDlg();
            while (true)
            {
                if (!SelectOpen(out var ofd, Properties.Resources.DSP_GRAPH_SELECT, true))
                {
                    if (retry) {
                        return;
                    }
                    break;
                }
                // 結果を渡して初期化
                if (!dlg.Regist(ofd.FileNames))
                {
                    MsgBox.Show(this, Properties.Resources.MSG_GRAPH_AGGREGATE, Properties.Resources.TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                retry = false;
                if (MessageBoxResult.Yes != MsgBox.Show(this, Properties.Resources.MSG_GRAPH_ADDFILE, Properties.Resources.TITLE, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No))
                {
                    break;
                }
            }
            // Tally receives the selected names, which may be empty, before the dialog opens
            // modally over this window.
            dlg.Tally(list);
            dlg.Owner = this;
            dlg.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            dlg.ShowDialog();
        }

        private void DeleteItem_Click(object sender, RoutedEventArgs e)
        {
            if(_threadhold) {
                return;
            }
            if (0 == listView.SelectedItems.Count)
            {
                MsgBox.Show(this, Properties.Resources.MSG_NO_SELECTDATA, Properties.Resources.TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            // 次の行に進む前に選択解除されるので、事前に取っておく
            var list = new List<object>();
            foreach (var item in listView.SelectedItems) {
                list.Add(item);
            }

            // Each removal from the bound list drops its row; Modify makes close and load ask
            // before discarding the change.
            foreach (var item in list)
            {
                var rItem = item as RankItem;
                _Document.RankList.Remove(rItem);
                _Document.Modify = true;
            }
            UpdateTitle();
        }

        #region SelectFile
        /// <summary>
        /// Returns true only when the user confirms; ShowDialog's null result counts as cancel.
        /// Multiselect allows several files for the graph dialog.
        /// </summary>
        private bool SelectOpen(out OpenFileDialog ofd, string title, bool multi)
        {
            ofd = new OpenFileDialog()
            {
                Title = title,
                Multiselect = multi,
                Filter = Properties.Resources.DSP_FILE_EXT_RANKING + "|" + Properties.Resources.DSP_FILE_EXT_ALL,
            };
            // OKの場合
            return ofd.ShowDialog() ?? false;
        }
        /// <summary>
        /// Offers only the ranking filter and prompts before overwriting. A non-empty path presets
        /// the folder and file name.
        /// </summary>
        private bool SelectSave(out SaveFileDialog sfd, string file)
        {
            sfd = new SaveFileDialog()
            {
                OverwritePrompt = true,
                Filter = Properties.Resources.DSP_FILE_EXT_RANKING,
            };
            if(!string.IsNullOrEmpty(file)) {
                sfd.InitialDirectory = System.IO.Path.GetDirectoryName(file);
                sfd.FileName = System.IO.Path.GetFileName(file);
            }
            // OKの場合
            return sfd.ShowDialog() ?? false;
        }
        #endregion
    }
}
