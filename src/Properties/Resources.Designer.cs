namespace Rankings.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラス。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Rankings.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、
        ///   すべての検索リソースの現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   {保存} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string B_Save {
            get {
                return ResourceManager.GetString("B_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {凡例} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string C_Legend {
            get {
                return ResourceManager.GetString("C_Legend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {All Files|*.*} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string DSP_FILE_EXT_ALL {
            get {
                return ResourceManager.GetString("DSP_FILE_EXT_ALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {CSVファイル(*.csv)|*.csv} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string DSP_FILE_EXT_CSV {
            get {
                return ResourceManager.GetString("DSP_FILE_EXT_CSV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {Jonsonファイル(*.json)|*.json} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string DSP_FILE_EXT_JONSON {
            get {
                return ResourceManager.GetString("DSP_FILE_EXT_JONSON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ランキング(*.rankファイル)|*.rank} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string DSP_FILE_EXT_RANKING {
            get {
                return ResourceManager.GetString("DSP_FILE_EXT_RANKING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {表示するグラフを選んでください。} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string DSP_GRAPH_SELECT {
            get {
                return ResourceManager.GetString("DSP_GRAPH_SELECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ランキングファイルを開く} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string DSP_OPEN_FILE {
            get {
                return ResourceManager.GetString("DSP_OPEN_FILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {基本設定} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string EX_Setting {
            get {
                return ResourceManager.GetString("EX_Setting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {日時} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string G_Date {
            get {
                return ResourceManager.GetString("G_Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {順位} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string G_Rank {
            get {
                return ResourceManager.GetString("G_Rank", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ランキング(*.rank)} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string G_Ranking {
            get {
                return ResourceManager.GetString("G_Ranking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {表示グラフ} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string L_DispSel {
            get {
                return ResourceManager.GetString("L_DispSel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ソフト名} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string LV_Name {
            get {
                return ResourceManager.GetString("LV_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {順位} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string LV_Ranking {
            get {
                return ResourceManager.GetString("LV_Ranking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {リリース} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string LV_Release {
            get {
                return ResourceManager.GetString("LV_Release", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {URL} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string LV_URL {
            get {
                return ResourceManager.GetString("LV_URL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {バージョン} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string LV_Version {
            get {
                return ResourceManager.GetString("LV_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {クリップボードにコピー(_C)} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string M_ClipCopy {
            get {
                return ResourceManager.GetString("M_ClipCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {削除(_D)} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string M_Delete {
            get {
                return ResourceManager.GetString("M_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {グラフ(_G...)} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string M_Grapth {
            get {
                return ResourceManager.GetString("M_Grapth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {Webページを開く(_O)} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string M_OpenPage {
            get {
                return ResourceManager.GetString("M_OpenPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ランキング情報ページを開く(_O)} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string M_OpenVector {
            get {
                return ResourceManager.GetString("M_OpenVector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {保存(_S)} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string M_Save {
            get {
                return ResourceManager.GetString("M_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ランキング情報ページに接続できません。} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string MSG_CANNOT_CONNECT {
            get {
                return ResourceManager.GetString("MSG_CANNOT_CONNECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   新しくランキングを作成しようとしています。
        /// 編集した内容が失われますがよろしいですか？ に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string MSG_CLOSE_WITHOUT_SAVE {
            get {
                return ResourceManager.GetString("MSG_CLOSE_WITHOUT_SAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択した履歴を削除しますか？ に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string MSG_DELETE_HISTORY {
            get {
                return ResourceManager.GetString("MSG_DELETE_HISTORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Webブラウザが既定に設定されていないのでWebブラウザを起動できません。 に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string MSG_DNOTOPEN_WEBPAGE {
            get {
                return ResourceManager.GetString("MSG_DNOTOPEN_WEBPAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイルを開くことができませんでした {0} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string MSG_DOCTOPEN_FAILED {
            get {
                return ResourceManager.GetString("MSG_DOCTOPEN_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイルを保存することができませんでした {0} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string MSG_DOCTSAVE_FAILED {
            get {
                return ResourceManager.GetString("MSG_DOCTSAVE_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   最初から選択されているグラフが表示されていません、開くことはできません。 に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string MSG_DONOT_EXPANSION {
            get {
                return ResourceManager.GetString("MSG_DONOT_EXPANSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フィルーバージョンは取得できませんでした。 に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string MSG_FILE_VERSION {
            get {
                return ResourceManager.GetString("MSG_FILE_VERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイルに保存する事ができませんでした。 に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string MSG_FILESAVE_FAILED {
            get {
                return ResourceManager.GetString("MSG_FILESAVE_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   最初から選択されているグラフの他にファイルを選択する必要があります。 に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string MSG_GRAPH_ADDFILE {
            get {
                return ResourceManager.GetString("MSG_GRAPH_ADDFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   複数のソフトウェア名のファイルを選択するとグラフが表示できません。 に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string MSG_GRAPH_AGGREGATE {
            get {
                return ResourceManager.GetString("MSG_GRAPH_AGGREGATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   複数のランキングファイルが見つかりました。 に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string MSG_MULTIPLE_FILES {
            get {
                return ResourceManager.GetString("MSG_MULTIPLE_FILES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示対象が選択されていません。 に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string MSG_NO_SELECTDATA {
            get {
                return ResourceManager.GetString("MSG_NO_SELECTDATA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「はい」表示されているランキング情報を保存せずに開く。
        ///「いいえ」保存をしてから開く。
        ///「キャンセル」開くのを中止する。 に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string MSG_OPEN_WITHOUT_SAVE {
            get {
                return ResourceManager.GetString("MSG_OPEN_WITHOUT_SAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   同じファイルを選択しました 異なるファイルを選択してください。 に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string MSG_SAMEFILE_FAILED {
            get {
                return ResourceManager.GetString("MSG_SAMEFILE_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ディビジョン} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string T_Division {
            get {
                return ResourceManager.GetString("T_Division", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {リリース日時} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string T_Release {
            get {
                return ResourceManager.GetString("T_Release", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {「ソフト名」を入力して下さい。} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string T_SoftName {
            get {
                return ResourceManager.GetString("T_SoftName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ベクターページを開く} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string T_VectorURL {
            get {
                return ResourceManager.GetString("T_VectorURL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {「バージョン」を入力して下さい。} に類似した型指定でないリソースをルックアップします。
        /// </summary>
        public static string T_Version {
            get {
                return ResourceManager.GetString("T_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   タイトルの型指定でないリソースをルックアップします。
        /// </summary>
        public static string TITLE {
            get {
                return ResourceManager.GetString("TITLE", resourceCulture);
            }
        }
    }
}
