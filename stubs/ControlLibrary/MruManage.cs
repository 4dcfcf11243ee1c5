// Stand-in for the maker's ControlLibrary, which can't be had here: MruManage and MRUFile, the
// recent-files list, written from the calls of Settings and MainWindow.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ControlLibrary
{
    #region MRUFile
    public class MRUFile
    {
        public string file;

        public MRUFile(string file)
        {
            this.file = file;
        }
    }
    #endregion

    #region MruManage
    public class MruManage
    {
        string _folder = string.Empty;
        int _max = 10;
        ItemCollection? _menu;
        readonly Dictionary<string, string> _icons = new(StringComparer.OrdinalIgnoreCase);

        public List<MRUFile> List { get; } = new();
        public int Count => List.Count;
        /// <summary>
        /// Raised by a click on a recent file's menu item, with the file's path as sender.
        /// </summary>
        public event RoutedEventHandler? ClickEvent;

        /// <summary>
        /// Empties the list; relative names added later are taken from folder, and at most max
        /// files are kept.
        /// </summary>
        public void Initialize(string folder, int max)
        {
            _folder = folder;
            _max = max;
            List.Clear();
        }

        public void AddIcon(string ext, string packUri) => _icons[ext] = packUri;

        /// <summary>
        /// The menu that Update(string) refreshes.
        /// </summary>
        public void SetMenu(ItemCollection items) => _menu = items;

        /// <summary>
        /// Appends a file while the settings load; a listed one, or one past max, is passed over.
        /// </summary>
        public void Add(string file)
        {
            if (string.IsNullOrEmpty(file) || _max <= List.Count)
                return;
            file = Path.Combine(_folder, file);
            if (!List.Any(m => Same(m.file, file)))
                List.Add(new MRUFile(file));
        }

        /// <summary>
        /// Puts file first, moving it when listed, keeps max files and refreshes the menu.
        /// </summary>
        public void Update(string file)
        {
            file = Path.Combine(_folder, file);
            List.RemoveAll(m => Same(m.file, file));
            List.Insert(0, new MRUFile(file));
            if (_max < List.Count)
                List.RemoveRange(_max, List.Count - _max);
            Refresh();
        }

        /// <summary>
        /// Appends one MenuItem per file to items, after a Separator when separator is set.
        /// </summary>
        public void Update(ItemCollection items, bool separator)
        {
            if (separator && 0 < List.Count)
                items.Add(new Separator());
            int no = 1;
            foreach (var mru in List)
            {
                var path = mru.file;
                var item = new MenuItem { Header = $"_{no++} {path.Replace("_", "__")}" };
                if (_icons.TryGetValue(Path.GetExtension(path), out var uri))
                    item.Icon = new Image { Source = new BitmapImage(new Uri(uri)), Width = 16, Height = 16 };
                item.Click += (s, e) => ClickEvent?.Invoke(path, e);
                items.Add(item);
            }
        }

        /// <summary>
        /// When listed files no longer exist, asks in a box owned by owner whether to drop them.
        /// </summary>
        public void CheckMRU(Window owner, string title)
        {
            var missing = List.Where(m => !File.Exists(m.file)).ToList();
            if (0 == missing.Count)
                return;
            var text = "次のファイルが見つかりません。履歴から削除しますか？\n\n"
                        + string.Join("\n", missing.Select(m => m.file));
            if (MessageBoxResult.Yes != MessageBox.Show(owner, text, title, MessageBoxButton.YesNo, MessageBoxImage.Question))
                return;
            List.RemoveAll(missing.Contains);
            Refresh();
        }

        static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        void Refresh()
        {
            if (null == _menu)
                return;
            _menu.Clear();
            Update(_menu, false);
        }
    }
    #endregion
}
