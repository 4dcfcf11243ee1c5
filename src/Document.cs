/*
 * Keeps a list of ranking entries and reads and writes it as a binary file with Shift_JIS strings.
 * Load accepts files with any of six format keys and fills in what older layouts lack, while Save
 * writes only the newest layout, so a load followed by a save upgrades a file. UpdateItem merges a
 * fresh fetch into an entry, setting its mark from the change in rank. NewFile derives a dated
 * name beside the current file, and the second Load overload turns a file into Aggregate rows.
 */
using ControlLibrary;
using Rankings.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace Rankings
{
    #region RankItem
    public class RankItem
    {
        public uint Mark { get; set; }
        public uint No { get; set; }
        public uint Max { get; set; }
        /// <summary>
        /// Shown as number over total, so No 3 and Max 120 give "3/120".
        /// </summary>
        public string Rank { get => $"{No}/{Max}"; }
        public string Name { get; set; } = string.Empty;
        public string Ver { get; set; } = string.Empty;
        public string Date { get; set; } = string.Empty;
        public string URL { get; set; } = string.Empty;
        public DateTime DTM { get; set; }
        public static int gridType => (int)ExpanderType.ListView;
    }
    #endregion

    #region class Document
    public partial class Document
    {
        #region Format
        /// <summary>
        /// The key opens every file and names its layout. Keys rise with each layout, so Load
        /// compares them with &lt; and &lt;=. RANKING_VERSION_NG is true for any key outside these
        /// six, and a file with such a key is refused.
        /// </summary>
        const uint RANKING_DOCUMENT_KEY = 20190120;

        // ファイルの版判定
        bool RANKING_VERSION_NG(uint key)
            => ((key != RANKING_DOCUMENT_KEY)
                && (key != RANKING_DOCUMENT_KEY_V5)
                && (key != RANKING_DOCUMENT_KEY_V4)
                && (key != RANKING_DOCUMENT_KEY_V3)
                && (key != RANKING_DOCUMENT_KEY_V2)
                && (key != RANKING_DOCUMENT_KEY_V1));

        const uint RANKING_DOCUMENT_KEY_V5 = 20160630;
        const uint RANKING_DOCUMENT_KEY_V4 = 20100516;
        const uint RANKING_DOCUMENT_KEY_V3 = 20091020;
        const uint RANKING_DOCUMENT_KEY_V2 = 20090523;
        const uint RANKING_DOCUMENT_KEY_V1 = 20090503;
        #endregion

        #region RANK
        /// <summary>
        /// 順位の変化: the values of Mark. NONE to NEW line up with IMAGE_, and BOUND counts them.
        /// </summary>
        public enum RANK { NONE, UP, DOWN, NEW, BOUND }
        #endregion

        #region member
        public ObservableCollection<RankItem> RankList { get; set; }
        public string FileName { get; private set; }
        public string Error { get; private set; }
        /// <summary>
        /// Load clears it before parsing, a successful Save clears it, and UpdateItem raises it.
        /// </summary>
        public bool Modify { get; set; }

        #region NewFile
        public string NewFile
        {
            get
            {
                // Builds a name in the current file's folder from today's date with a custom date
                // format. It is empty when no file has been named yet.
                return !string.IsNullOrEmpty(FileName)
                    ? Path.Combine(Path.GetDirectoryName(FileName)
                        , string.Format("{0:RyyyyMMdd.rank}", DateTime.Today)) : "";
            }
        }
        #endregion
        #endregion

        #region public method
        public Document()
        {
            RankList = new();
        }
        #region Save
        /// ファイルに保存
        /// <param name="file">フルパス</param>
        public bool Save(string file)
        {
            try
            {
                // FileName takes the target before the stream opens, so it names that path even
                // when writing then fails.
                FileName = file;
                using BinaryWriter bw = new BinaryWriter(new FileStream(file, FileMode.Create, FileAccess.Write), Encoding.GetEncoding("Shift_JIS"));
                bool result = Save(bw);
                if (result)
                    Modify = false;

                return result;
            }
            catch (Exception ex)
            {
                Error = $"{Resources.MSG_DOCTSAVE_FAILED}\n{ex.Message}";
                return false;
            }
        }
        bool Save(BinaryWriter bw)
        {
            // Writes the record order that Load reads for the current key: No, Max, Name, URL,
            // Mark, Date, Ver, then DTM as ticks.
            bw.Write(RANKING_DOCUMENT_KEY);
            bw.Write(RankList.Count);
            foreach (var item in RankList)
            {
                bw.Write(item.No);
                bw.Write(item.Max);
                bw.Write(item.Name);
                bw.Write(item.URL);
                bw.Write(item.Mark);
                bw.Write(item.Date);
                bw.Write(item.Ver);
                bw.Write(item.DTM.Ticks);
            }
            return true;
        }
        #endregion
        #region Load
        /// ファイルから復元
        /// <param name="file">フルパス</param>
        public bool Load(string file)
        {
            try
            {
                FileName = file;
                FileInfo fi = new FileInfo(file);
                using BinaryReader br = new BinaryReader(new FileStream(file, FileMode.Open, FileAccess.Read), Encoding.GetEncoding("Shift_JIS"));
                Modify = false;

                return Load(br, fi.LastWriteTime);
            }
            catch (Exception ex)
            {
                Error = $"{Resources.MSG_DOCTOPEN_FAILED}\n{ex.Message}";
                return false;
            }
        }
        /// <summary>
        /// Reads a file into RankList without touching FileName or Modify. It appends one Aggregate
        /// per entry to vList, keeping only the date part of DTM.
        /// </summary>
        public bool Load(string file, List<Aggregate> vList)
        {
            try
            {
                FileInfo fi = new FileInfo(file);
                using BinaryReader br = new BinaryReader(new FileStream(file, FileMode.Open, FileAccess.Read), Encoding.GetEncoding("Shift_JIS"));
                if (!Load(br, fi.LastWriteTime))
                    return false;

                foreach (var item in RankList)
                {
                    Aggregate a = new() { Rank = item.No, Name = item.Name, Ver = item.Ver, Date = item.DTM.Date };
                    vList.Add(a);
                }
            }
            catch (Exception ex)
            {
                Error = $"{Resources.MSG_DOCTOPEN_FAILED}\n{ex.Message}";
                return false;
            }
            return true;
        }
        bool Load(BinaryReader br, DateTime fwt)
        {
            uint rdk = br.ReadUInt32();
            if (RANKING_VERSION_NG(rdk))
            {
                Error = Resources.MSG_FILE_VERSION;
                return false;
            }
            RankList.Clear();
            // Every entry starts with No, Max, Name and URL, and the fields after them depend on
            // the key. DTM falls back to the file's last write time when the layout stores none.
            int size = br.ReadInt32();
            for (int i = 0; i < size; i++)
            {
                RankItem item = new();
                item.No = br.ReadUInt32();
                item.Max = br.ReadUInt32();
                item.Name = br.ReadString();
                item.URL = br.ReadString();
                item.DTM = fwt;
                if (RANKING_DOCUMENT_KEY_V2 <= rdk)
                {
                    item.Mark = br.ReadUInt32();
                    if (RANKING_DOCUMENT_KEY_V2 == rdk)
                    {
                        // Key V2 files stored marks 10 to 12; these are mapped to UP, DOWN and NEW.
                        if (10 == item.Mark) item.Mark = (uint)RANK.UP;
                        if (11 == item.Mark) item.Mark = (uint)RANK.DOWN;
                        if (12 == item.Mark) item.Mark = (uint)RANK.NEW;
                    }
                    // Date exists only after V3 and Ver only after V4, so V2 and V3 files leave
                    // both empty and V4 files leave Ver empty.
                    if (RANKING_DOCUMENT_KEY_V3 < rdk)
                        item.Date = br.ReadString();

                    if (RANKING_DOCUMENT_KEY_V4 < rdk)
                        item.Ver = br.ReadString();
                }

                // Before V5 the version sat at the end of the name, so "Tool 1.2" splits at the
                // last space into Name "Tool" and Ver "1.2". A name with no space, or whose only
                // space comes first, stays whole.
                if (rdk < RANKING_DOCUMENT_KEY_V5)
                {
                    int pos = item.Name.LastIndexOf(' ');
                    if (0 < pos)
                    {
                        item.Ver = item.Name.Substring(pos + 1);
                        item.Name = item.Name.Substring(0, pos);
                    }
                }

                if (Document.RANKING_DOCUMENT_KEY <= rdk)
                {
                    item.DTM = new DateTime(br.ReadInt64());
                }

                RankList.Add(item);
            }
            return true;
        }
        #endregion
        #endregion

        #region RankList 更新
        public void UpdateItem(RankItem item, VectorRank.SoftRanking data)
        {
            // Modify is raised for a new version or date, or for a change in rank or total; a new
            // name alone does not raise it.
            if (item.Ver != data.rData.Ver || item.Date != data.rData.Date)
                Modify = true;

            if (item.No != data.Rank || item.Max != data.Max)
            {
                // Rank 1 is NEW. Otherwise a smaller number than before is UP and a larger one is
                // DOWN, so going from 5 to 3 gives UP. An unchanged No with a new Max gives NONE.
                item.Mark = (uint)(1 == data.Rank ? RANK.NEW :
                    item.No > data.Rank ? RANK.UP :
                    item.No < data.Rank ? RANK.DOWN : RANK.NONE);
                item.No = data.Rank;
                item.Max = data.Max;
                Modify = true;
            }
            else
                item.Mark = (uint)(1 == data.Rank ? RANK.NEW : RANK.NONE);

            item.Name = data.rData.Name;
            item.Date = data.rData.Date;
            item.Ver = data.rData.Ver;
            // DTM records this update, and Update compares it with today's date to skip entries
            // already refreshed.
            item.DTM = DateTime.Now;

            // Only a URL beginning with http: is rewritten to https:, and the rest of it is kept
            // as it is.
            if (item.URL.IndexOf("http:") == 0)
                item.URL = "https:" + item.URL.Substring("http:".Length);
        }
        #endregion
    }
    #endregion

    #region Aggregate
    public class Aggregate
    {
        public uint Rank { get; set; }
        public string Name { get; set; }
        public string Ver { get; set; }
        public DateTime Date { get; set; }
    }
    #endregion
}
