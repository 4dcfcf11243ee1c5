using ControlLibrary;
using System;
using System.IO;
using System.Xml;

namespace Rankings.Properties
{
    internal sealed class Settings : ViewModelBase
    {

        /// <summary>
        /// 設定インスタンスを取得する
        /// </summary>
        static Settings defaultInstance = new Settings();
        public static Settings Default { get { return defaultInstance; } }

        private const string _strFileName = "Setting.xml";
        private const int MRUCount = 10;

        #region フィールド
        private int Version;                    // バージョン
        public string MainWindow { get; set; } = string.Empty; // ウィンドウズ位置
        public string Document { get; set; } = string.Empty; // 直近開いたドキュメント
        public MruManage MRUManage { get; private set; } = new MruManage(); // 直近で開いたファイル
        #endregion

        public Settings()
        {
        }



        /// <summary>
        /// 設定内容を保存する
        /// </summary>
        public void SaveSetting()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "    ";

            string _strPath = Path.Combine(App.WorkPath, _strFileName);
            try
            {
                using (XmlWriter writer = XmlWriter.Create(_strPath, settings))
                {
                    writer.WriteStartElement("Settings");
                    writer.WriteElementString("Version", string.Format("{0}", App.VerInfo.VersionNum));
                    writer.WriteElementString("MainWindow", MainWindow);
                    writer.WriteElementString("Document", Document);
                    writer.WriteStartElement("MRUFiles");
                    foreach (MRUFile mu in MRUManage.List)
                    {
                        writer.WriteElementString("File", mu.file);
                    }
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
            }
            catch
            {
                //ファイルが失敗した場合は何も出来ない
            }
        }

        /// <summary>
        /// ファイルから設定を読み込む
        /// </summary>
        public void LoadSetting()
        {
            MRUManage.Initialize(App.WorkPath, MRUCount);
            MRUManage.AddIcon(".rank", "pack://application:,,,/Resources/Vector.png");

            string _strPath = Path.Combine(App.WorkPath, _strFileName);
            try
            {
                using (XmlReader xmlRead = XmlReader.Create(_strPath))
                {
                    while (xmlRead.Read())//elementを順に見ていき
                    {
                        //タグだとわかれば
                        if (xmlRead.NodeType == XmlNodeType.Element)
                        {
                            GetSettings(xmlRead);
                        }
                    }
                }
            }
            catch
            {
                RankingReg reg = new RankingReg();
                if (reg.LoadRegistry())
                {
                    MainWindow = reg.WindowPlacement;
                    Document = reg.Document;
                    foreach (var mru in reg.vMRUList)
                    {
                        MRUManage.Add(mru);
                    }
                }
            }
        }
        private void GetSettings(XmlReader reader)
        {
            while (reader.Read())
            {
                // ノード終了タグかどうか
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Settings")
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "Version":
                            Version = Libs.CheckValue(reader.ReadString(), Version);
                            break;
                        case "WindowPlacement":
                            MainWindow = Libs.CheckValue(reader.ReadString(), MainWindow); break;
                        case "MainWindow":
                            MainWindow = Libs.CheckValue(reader.ReadString(), MainWindow); break;
                        case "Document":
                            Document = Libs.CheckValue(reader.ReadString(), Document); break;
                        case "MRUFiles":
                            if (reader.NodeType != XmlNodeType.EndElement)
                            {
                                int serial = 1;
                                while (reader.Read())
                                {
                                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "MRUFiles")
                                    {
                                        break;
                                    }
                                    if (reader.NodeType == XmlNodeType.Element)
                                    {
                                        string tag = $"MRU{serial++:00}";
                                        if (reader.Name == tag)
                                        {
                                            string file_s = reader.ReadString();
                                            if (0 < file_s.Length)
                                            {
                                                MRUManage.Add(file_s);
                                            }
                                        }
                                        else if ("File" == reader.Name)
                                        {
                                            MRUManage.Add(reader.ReadString());
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }
    }
}
