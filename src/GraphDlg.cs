/*
 * Shows ranking history as a line chart in a WPF window that hosts a Windows Forms chart control.
 * Regist loads ranking entries from files into _vList, and Tally fills the checkable list and
 * selects the items to plot. Both should run before the window loads, because Draw runs on Loaded
 * and plots only the selected list items. Keyboard shortcuts and a custom system menu (opened with
 * Alt+Space or through the window message hook) lead to clipboard copy, CSV or JSON export,
 * printing and the about dialog. A theme change or the OK button rebuilds the chart.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Collections.ObjectModel;
using Codeplex.Data;
using Microsoft.Win32;
using ControlLibrary;
using Rankings.Properties;
using DataVisualization = System.Windows.Forms.DataVisualization.Charting;

namespace Rankings
{
	/// <summary>
	/// グラフ
	/// </summary>
	public partial class GraphDlg : Window
	{
		/// <summary>
		/// グラフ用データ
		/// </summary>
		public class GraphItem
		{
			/// <summary>表示文字列</summary>
			public string name;
			/// <summary>表示フラグ</summary>
			public bool sel;
		}
		/// <summary>
		/// ハンドル
		/// </summary>
		private IntPtr Handle { get { return new WindowInteropHelper(this).Handle; } }
		/// <summary>
		/// システムメニュー
		/// </summary>
		private ContextMenu SystemMenu { get { return this.Resources["systemMenu"] as ContextMenu; } }
		/// <summary>
		/// ウィンドウテーマ
		/// </summary>
		private ColorTheme _Theme = new ColorTheme();
		/// <summary>
		/// 凡例の表示
		/// </summary>
		private bool _Hanrei = true;
		/// <summary>
		/// パラメータ
		/// </summary>
		private List<Aggregate> _vList = new List<Aggregate>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GraphDlg()
		{
			// listBox is created by InitializeComponent, so this call has to come before the
			// listBox settings below.
			InitializeComponent();
			// Work that needs the window handle waits for Loaded, because the HWND behind Handle
			// does not exist yet inside the constructor.
			Loaded += GraphDlg_Loaded;
			KeyDown += GraphDlg_KeyDown;
			// Extended mode lets the user pick several names with Shift or Ctrl, and Draw makes
			// one series for each selected item.
			listBox.SelectionMode = SelectionMode.Extended;
			Title = Properties.Resources.TITLE;
		}
		/// <summary>
		/// ウィンドウのロード時処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void GraphDlg_Loaded(object sender, RoutedEventArgs e)
		{
			_Theme.Setup(this, false, true, true);
			// Sends raw window messages to WndProc so that system-menu and theme messages can be
			// caught.
			HwndSource.FromHwnd(Handle).AddHook(WndProc);

			// The checkbox starts from the legend flag, and OKButton_Click reads it back into
			// _Hanrei.
			hanrei.IsChecked = _Hanrei;

			// グラフを作成
			Draw();
		}
		/// <summary>
		/// メニューの位置を更新します。
		/// </summary>
		/// <param name="popupSize"></param>
		/// <param name="targetSize"></param>
		/// <param name="offset"></param>
		/// <returns></returns>
		public CustomPopupPlacement[] placePopup(Size popupSize, Size targetSize, Point offset)
		{
			// A single placement at offset (0,0) puts the menu at the top-left corner of the
			// placement target, which is this window.
			var placement1 = new CustomPopupPlacement(new Point(0, 0), PopupPrimaryAxis.Vertical);
			return new CustomPopupPlacement[] { placement1 };
		}
		/// <summary>
		/// システムメニューを表示します。
		/// </summary>
		private void ShowContextMenu()
		{
			// The resource lookup uses "as", so the result is null when the resource is missing or
			// is not a ContextMenu; then nothing is shown.
			if (SystemMenu == null) {
				return;
			}
			// メニューの表示先を指定
			SystemMenu.PlacementTarget = this;
			SystemMenu.Placement = PlacementMode.Custom;
			SystemMenu.CustomPopupPlacementCallback = placePopup;
			// 状態によりメニュー制御
			var maxiumize = WindowState.Maximized == WindowState;
			(SystemMenu.Items[0] as MenuItem).IsEnabled = maxiumize;
			(SystemMenu.Items[1] as MenuItem).IsEnabled = !maxiumize;
			(SystemMenu.Items[2] as MenuItem).IsEnabled = !maxiumize;
			(SystemMenu.Items[4] as MenuItem).IsEnabled = !maxiumize;

			// Before this line, item 0 is enabled only while maximized and items 1, 2 and 4 only
			// while not maximized; item 3 is not changed.
			SystemMenu.IsOpen = true;
		}
		/// <summary>
		/// キーダウン
		/// </summary>
		/// <param name="e"></param>
		protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
		{
			// With Alt held, Space arrives through SystemKey. The equality test on Modifiers means
			// Alt must be the only modifier, and marking the event handled keeps the key from
			// reaching default processing.
			if (System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Alt && e.SystemKey == System.Windows.Input.Key.Space) {
				ShowContextMenu();
				e.Handled = true;
				return;
			}
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Windowsメッセージ受信
		/// </summary>
		/// <param name="hwnd"></param>
		/// <param name="msg"></param>
		/// <param name="wParam"></param>
		/// <param name="lParam"></param>
		/// <returns></returns>
		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			// Every message first goes to Win32API.SystemMenu with ShowContextMenu as the
			// callback. When the theme check then reports a change, the chart is rebuilt so its
			// colours follow the new theme.
			Win32API.SystemMenu(() => ShowContextMenu(), msg, wParam, ref handled);
			if (_Theme.CheckTheme(this, msg, lParam, true)) {
				Draw();
				handled = true;
			}
			return IntPtr.Zero;
		}
		/// <summary>
		/// グラフを作成
		/// </summary>
		private void Draw()
		{
			// コントロールの取得
			var chart = ((System.Windows.Forms.Integration.WindowsFormsHost)grid1.Children[0]).Child as DataVisualization.Chart;

			// 初期化
			chart.ChartAreas.Clear();
			// Draw runs again after theme changes and on OK, so areas, series and legends are
			// cleared first; otherwise series would pile up.
			chart.Series.Clear();
			chart.Legends.Clear();

			// カラー
			var foreColor = _Theme.DarkMode ? System.Drawing.Color.White : System.Drawing.Color.Black;
			// The dark theme uses RGB (51,51,51) as the background; otherwise WhiteSmoke is used.
			var backColor = _Theme.DarkMode ? System.Drawing.Color.FromArgb(51, 51, 51) : System.Drawing.Color.WhiteSmoke;

			// チャート領域
			var chartArea = chart.ChartAreas.Add("Ranking");
			// The area is named "Ranking" because the legend docks to it by that name below.
			chartArea.BackColor = backColor;
			chart.BackColor = backColor;

			// X軸
			chartArea.AxisX.MajorGrid.Enabled = true;
			chartArea.AxisX.MajorGrid.LineDashStyle = DataVisualization.ChartDashStyle.Dot;
			chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.Gray;
			chartArea.AxisX.LineColor = foreColor;
			chartArea.AxisX.LabelStyle.ForeColor = foreColor;
			chartArea.AxisX.MajorTickMark.LineColor = foreColor;
			// Y軸
			chartArea.AxisY.Minimum = 0.5;
			// The minimum of 0.5 leaves half a step above rank 1. The -0.5 offset cancels that
			// half step so interval marks fall on multiples of 50, and the reversed axis puts rank
			// 1 at the top.
			chartArea.AxisY.Interval = 50;
			chartArea.AxisY.IntervalOffset = -0.5;
			chartArea.AxisY.IsReversed = true;
			chartArea.AxisY.MajorGrid.Enabled = false;
			chartArea.AxisY.MinorGrid.Enabled = false;
			chartArea.AxisY.LineColor = foreColor;
			chartArea.AxisY.LabelStyle.ForeColor = foreColor;
			chartArea.AxisY.MajorTickMark.LineColor = foreColor;

			// 系列
			foreach (var name in listBox.GetSelectedList()) {
				// Each series is named after the item's ValueMember. Series names must be unique
				// within a chart, and Tally builds the items from distinct names.
				var series = new DataVisualization.Series() {
					Name = (string)name.ValueMember,
					ChartType = DataVisualization.SeriesChartType.Line,
					MarkerStyle = DataVisualization.MarkerStyle.Circle,
					MarkerSize = 8
				};
				// Points are added in date order, so the line connects the entries chronologically
				// whatever order _vList holds them in.
				foreach (var d in _vList.Where(n => n.Name == (string)name.ValueMember).OrderBy(n => n.Date)) {
					var pos = series.Points.AddXY(d.Date, d.Rank);
					var rank = string.Format(Properties.Resources.G_Rank, d.Rank);
					// The tooltip shows the date, the display name and the rank formatted through
					// the G_Rank resource.
					series.Points[pos].ToolTip = string.Format("{0:yyyy/MM/dd}\n{1}: {2}", d.Date, name.DisplayMember, rank);
					// A first place is drawn as a larger gold star: size 15 instead of the series'
					// size-8 circle.
					if (1 == d.Rank) {
						series.Points[pos].MarkerStyle = DataVisualization.MarkerStyle.Star5;
						series.Points[pos].MarkerSize = 15;
						series.Points[pos].MarkerColor = System.Drawing.Color.Gold;
					}
				}
				chart.Series.Add(series);
			}

			// 名称欄（X軸）
			chartArea.AxisX.Title = Properties.Resources.G_Date;
			chartArea.AxisX.TitleForeColor = foreColor;
			// 名称欄（Y軸）
			chartArea.AxisY.Title = Properties.Resources.G_Ranking;
			chartArea.AxisY.TitleForeColor = foreColor;
			// Stacked orientation writes the Y-axis title one character per line down the axis.
			chartArea.AxisY.TextOrientation = DataVisualization.TextOrientation.Stacked;

			//凡例の表示
			if (_Hanrei) {
				// A legend is added only while _Hanrei is true, so turning it off simply leaves
				// the cleared legend list empty.
				var legend = new DataVisualization.Legend();
				legend.DockedToChartArea = "Ranking";
				legend.Alignment = System.Drawing.StringAlignment.Far;
				legend.Font = new System.Drawing.Font("メイリオ", 8, System.Drawing.FontStyle.Regular);
				legend.BackColor = backColor;
				legend.ForeColor = foreColor;
				chart.Legends.Add(legend);
			}
		}
		/// <summary>
		/// キーダウン時処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void GraphDlg_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			switch (e.Key) {
			case System.Windows.Input.Key.Escape:
				Close();
				break;
			case System.Windows.Input.Key.C:
				// Ctrl+C copies the chart. C without Ctrl is still marked handled but does
				// nothing, while F, P and V act with or without modifiers.
				if (System.Windows.Input.ModifierKeys.Control == System.Windows.Input.Keyboard.Modifiers) {
					GetClipbord();
				}
				e.Handled = true;
				break;
			case System.Windows.Input.Key.F:
				FileSave();
				break;
			case System.Windows.Input.Key.P:
				Printout();
				break;
			case System.Windows.Input.Key.V:
				App.AboutDlg(Handle);
				break;
			}
		}
		/// <summary>
		/// クリップボードへ保存
		/// </summary>
		private void GetClipbord()
		{
			// コントロールの取得
			var chart = ((System.Windows.Forms.Integration.WindowsFormsHost)grid1.Children[0]).Child as DataVisualization.Chart;
			// The chart is rendered as a BMP into memory and a Bitmap is built from that stream.
			// The stream is disposed once the clipboard call returns.
			using (var stream = new MemoryStream()) {
				chart.SaveImage(stream, System.Drawing.Imaging.ImageFormat.Bmp);
				Clipboard.SetDataObject(new System.Drawing.Bitmap(stream));
			}
		}
		/// <summary>
		/// ファイルへ保存
		/// </summary>
		private void FileSave()
		{
			var dlg = new SaveFileDialog() {
				OverwritePrompt = true,
				Filter = Properties.Resources.DSP_FILE_EXT_JONSON + "|" + Properties.Resources.DSP_FILE_EXT_CSV,
			};
			// ShowDialog returns a nullable bool, and only an explicit false (cancel) ends the
			// save here.
			if (false == dlg.ShowDialog()) {
				return;
			}

			try {
				// The extension is compared case-insensitively, so "A.CSV" also writes CSV. Any
				// other extension, or none, writes JSON.
				if (".csv" == Path.GetExtension(dlg.FileName).ToLower()) {
					ConvertCsv(dlg.FileName);
				} else {
					ConvertJson(dlg.FileName);
				}
			} catch (Exception ex) {
				// Errors from either writer are caught here and shown with the message text, so a
				// failed save leaves the window open.
				MsgBox.Show(this, Properties.Resources.MSG_FILESAVE_FAILED + "\n" + ex.Message, Properties.Resources.TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}
		/// <summary>
		/// Csv形式へ変換
		/// </summary>
		/// <param name="file"></param>
		private void ConvertCsv(string file)
		{
			// The CSV is written in Shift_JIS with "\n" line endings, and it overwrites any
			// existing file.
			var stream = new StreamWriter(file, false, Encoding.GetEncoding("shift_jis"));
			var list = listBox.GetSelectedList();
			var line = "Date,";
			foreach (var name in list) {
				line += string.Format("{0},", name);
			}
			stream.Write(line + "\n");
			// Each distinct date becomes one row, with one column per selected name in list order.
			foreach (var date in _vList.Select(n => n.Date).OrderBy(n => n.Date).Distinct()) {
				line = date.ToString("yyyy/MM/dd,");
				foreach (var name in list) {
					try {
						// First throws when a name has no entry for that date, and the empty catch
						// leaves the cell blank. For example, ranks 3 and none on one day give
						// "2020/01/01,3,,".
						var d = _vList.First(n => n.Date == date && n.Name == (string)name.ValueMember);
						line += d.Rank.ToString();
					} catch { }
					line += ",";
				}
				stream.Write(line + "\n");
			}
			stream.Close();
		}
		/// <summary>
		/// Json形式へ変換
		/// </summary>
		/// <param name="file"></param>
		private void ConvertJson(string file)
		{
			// Writes one JSON array with one object per entry, grouped by name and then ordered by
			// date. The first flag keeps a comma out of the front, so two entries give
			// "[{...},{...}]".
			var stream = new StreamWriter(file);
			var list = listBox.GetSelectedList();
			stream.Write("[");
			var first = true;
			foreach (var name in list) {
				foreach (var d in _vList.Where(n => n.Name == (string)name.ValueMember).OrderBy(n => n.Date)) {
					var data = new { date = d.Date.ToString("yyyy/MM/dd"), rank = d.Rank, name = name, };
					stream.Write((first ? "" : ",") + DynamicJson.Serialize(data));
					first = false;
				}
			}
			stream.Write("]");
			stream.Close();
		}
		/// <summary>
		/// 出力
		/// </summary>
		private void Printout()
		{
			((DataVisualization.Chart)((System.Windows.Forms.Integration.WindowsFormsHost)grid1.Children[0]).Child).Printing.Print(true);
		}
		/// <summary>
		/// ファイルを読み込みます。
		/// </summary>
		/// <param name="files"></param>
		/// <returns></returns>
		public bool Regist(string[] files)
		{
			// Each file's entries are appended to _vList. Loading stops at the first failed file
			// and returns false, but entries from files already loaded stay in the list.
			var doc = new Document();
			foreach (var f in files) {
				if (!doc.Load(f, _vList)) {
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// 一覧を作成します。
		/// </summary>
		public void Tally(List<string> vSoft)
		{
			var data = new ObservableCollection<CheckedListBoxItem>();
			// One item per distinct name, each checked at first.
			foreach (var x in _vList.Select(n => n.Name).Distinct()) {
				data.Add(new CheckedListBoxItem(x, x, true));
			}
			// 63本制限
			if (0 < vSoft.Count) {
				foreach (var item in data) {
					var c = vSoft.Where(n => item.DisplayMember == n).Count();
					if (0 == c) {
						item.IsChecked = false;
					}
				}
			}
			// Checked items are added to the selection after ItemsSource is set, because Draw and
			// the exports read the selection, not the check state.
			listBox.ItemsSource = data;
			foreach (var item in data) {
				if (item.IsChecked) {
					listBox.SelectedItems.Add(item);
				}
			}
		}
		/// <summary>
		/// リストの展開時に選択位置まで移動する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Expander_Expanded(object sender, RoutedEventArgs e)
		{
			// リストが選択済みなら
			if (0 <= listBox.SelectedIndex) {
				// 選択位置までスクロールする
				listBox.ScrollIntoView(listBox.SelectedItem);
			}
		}
		/// <summary>
		/// 元のサイズに戻す
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Restores_Click(object sender, RoutedEventArgs e)
		{
			// The system-menu items send WM_SYSCOMMAND to this window, so restore, move, size,
			// minimize and maximize act as in the native system menu.
			Win32API.SendMessage(Handle, Win32API.WM_SYSCOMMAND, new IntPtr(Win32API.SC_RESTORE), IntPtr.Zero);
		}
		/// <summary>
		/// 移動
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Move_Click(object sender, RoutedEventArgs e)
		{
			Win32API.SendMessage(Handle, Win32API.WM_SYSCOMMAND, new IntPtr(Win32API.SC_MOVE), IntPtr.Zero);
		}
		/// <summary>
		/// サイズ変更
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Size_Click(object sender, RoutedEventArgs e)
		{
			Win32API.SendMessage(Handle, Win32API.WM_SYSCOMMAND, new IntPtr(Win32API.SC_SIZE), IntPtr.Zero);
		}
		/// <summary>
		/// 最小化
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Minimum_Click(object sender, RoutedEventArgs e)
		{
			Win32API.SendMessage(Handle, Win32API.WM_SYSCOMMAND, new IntPtr(Win32API.SC_MINIMIZE), IntPtr.Zero);
		}
		/// <summary>
		/// 最大化
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Maximum_Click(object sender, RoutedEventArgs e)
		{
			Win32API.SendMessage(Handle, Win32API.WM_SYSCOMMAND, new IntPtr(Win32API.SC_MAXIMIZE), IntPtr.Zero);
		}
		/// <summary>
		/// バージョン情報
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Version_Click(object sender, RoutedEventArgs e)
		{
			App.AboutDlg(Handle);
		}
		/// <summary>
		/// クリップボードへ保存
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Clipbord_Click(object sender, RoutedEventArgs e)
		{
			GetClipbord();
		}
		/// <summary>
		/// ファイルへ保存
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FileSave_Click(object sender, RoutedEventArgs e)
		{
			FileSave();
		}
		/// <summary>
		/// 出力
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Print_Click(object sender, RoutedEventArgs e)
		{
			Printout();
		}
		/// <summary>
		/// 閉じる
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Close_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
		/// <summary>
		/// OKボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			// Copies the legend checkbox into _Hanrei and redraws, so the legend setting takes
			// effect only when OK is pressed.
			_Hanrei = hanrei.IsChecked.Value;
			Draw();
		}
	}
}
