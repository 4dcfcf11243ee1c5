/*
 * Tests Document's rank files and its update step against a fresh temporary directory per test.
 * SaveSample writes a current-format file through Document.Save itself, while WriteOld writes the
 * raw bytes of files under earlier keys. Each test loads a file back through Document.Load and
 * compares the resulting RankItems, flattened to strings by Fields. UpdateItem is fed a
 * VectorRank.SoftRanking built by hand, so no page is fetched here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Rankings.Properties;
using Xunit;

namespace Rankings.Tests
{
    public class DocumentTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own directory; the GUID
        /// also keeps it apart from VectorRankTests, which uses the same prefix.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "rankings-" + Guid.NewGuid().ToString("N"));

        public DocumentTests() => Directory.CreateDirectory(_dir);

        /// <summary>
        /// Recursive, so every file the test wrote goes with the directory.
        /// </summary>
        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// One pipe-joined string per item lets a whole list be checked with a single Assert.Equal;
        /// DTM goes in as Ticks so the comparison is exact and does not depend on how the culture
        /// formats dates.
        /// </summary>
        static string Fields(RankItem i)
            => string.Join("|", i.No, i.Max, i.Mark, i.Name, i.Ver, i.Date, i.URL, i.DTM.Ticks);

        string SaveSample(string name)
        {
            // The items are added out of No order (3, then 1), and the expected lists keep this
            // order, so Load is expected to preserve file order rather than sort.
            var doc = new Document();
            doc.RankList.Add(new RankItem { No = 3, Max = 120, Mark = (uint)Document.RANK.UP, Name = "ファイル整理くん", Ver = "2.1.0", Date = "2024/11/02", URL = "https://www.vector.co.jp/soft/winnt/util/se100001.html", DTM = new DateTime(2025, 1, 31, 10, 20, 30) });
            doc.RankList.Add(new RankItem { No = 1, Max = 45, Mark = (uint)Document.RANK.NEW, Name = "ダウンロード補助", Ver = "1.12", Date = "2024/08/20", URL = "https://www.vector.co.jp/soft/winnt/net/se100005.html", DTM = new DateTime(2025, 2, 1, 8, 0, 0) });
            var file = Path.Combine(_dir, name);
            Assert.True(doc.Save(file));
            return file;
        }

        /// <summary>
        /// A file of an older key, written as that format lays its items out.
        /// </summary>
        string WriteOld(string name, uint key, int count, Action<BinaryWriter> items)
        {
            var file = Path.Combine(_dir, name);
            // BinaryWriter writes each string length-prefixed in Shift_JIS here, so the Japanese
            // names take the byte form an older file would hold; the using block closes the file
            // before Load opens it.
            using (var bw = new BinaryWriter(new FileStream(file, FileMode.Create), Encoding.GetEncoding("Shift_JIS")))
            {
                // The key and the count are each four bytes; the caller's items follow with no
                // other header.
                bw.Write(key);
                bw.Write(count);
                items(bw);
            }
            return file;
        }

        [Fact]
        public void SaveThenLoadGivesBackEveryField()
        {
            // A stale item and Modify = true are set first, so the asserts show that Load replaces
            // the list rather than appending and that it clears Modify.
            var doc = new Document();
            doc.RankList.Add(new RankItem { No = 7, Max = 9, Name = "古い項目" });
            doc.Modify = true;
            var file = SaveSample("a.rank");

            Assert.True(doc.Load(file));
            Assert.False(doc.Modify);
            Assert.Equal(file, doc.FileName);
            // The expected text fixes the stored marks: RANK.UP comes back as 1 and RANK.NEW as 3.
            Assert.Equal(new[]
            {
                $"3|120|1|ファイル整理くん|2.1.0|2024/11/02|https://www.vector.co.jp/soft/winnt/util/se100001.html|{new DateTime(2025, 1, 31, 10, 20, 30).Ticks}",
                $"1|45|3|ダウンロード補助|1.12|2024/08/20|https://www.vector.co.jp/soft/winnt/net/se100005.html|{new DateTime(2025, 2, 1, 8, 0, 0).Ticks}",
            }, doc.RankList.Select(Fields));
            // NewFile is expected in the loaded file's directory, named "R" plus today's yyyyMMdd
            // plus ".rank".
            Assert.Equal(Path.Combine(_dir, "R" + DateTime.Today.ToString("yyyyMMdd") + ".rank"), doc.NewFile);
        }

        [Fact]
        public void OlderKeysLoadAsTheirFormatsSay()
        {
            // V1: no mark, date or version; the version stands in the name after its last space
            var v1 = WriteOld("v1.rank", 20090503, 1, bw =>
            {
                // The V1 item layout is No, Max, a name with its version, then the URL. "ファイル 整理くん
                // 1.2" is expected to split at its last space only, so the inner space stays in
                // the name.
                bw.Write(5u); bw.Write(80u); bw.Write("ファイル 整理くん 1.2"); bw.Write("http://www.vector.co.jp/soft/se1.html");
            });
            var written = new DateTime(2020, 5, 6, 7, 8, 9);
            // V1 items hold no timestamp, so the file's last-write time is set and DTM is expected
            // to equal it.
            File.SetLastWriteTime(v1, written);
            var doc = new Document();
            Assert.True(doc.Load(v1));
            var item = Assert.Single(doc.RankList);
            Assert.Equal(("ファイル 整理くん", "1.2", 5u, 80u, 0u, written), (item.Name, item.Ver, item.No, item.Max, item.Mark, item.DTM));

            // V2: marks were stored as 10 to 12
            var v2 = WriteOld("v2.rank", 20090523, 4, bw =>
            {
                foreach (var mark in new uint[] { 10, 11, 12, 0 })
                {
                    // The V2 layout is No, Max, Name, URL, then the mark. Marks 10, 11 and 12 are
                    // expected to load as 1, 2 and 3, and 0 stays 0; Ver is "" because V2 stores
                    // none.
                    bw.Write(1u); bw.Write(2u); bw.Write("Name"); bw.Write("url"); bw.Write(mark);
                }
            });
            Assert.True(doc.Load(v2));
            Assert.Equal(new uint[] { 1, 2, 3, 0 }, doc.RankList.Select(i => i.Mark));
            Assert.All(doc.RankList, i => Assert.Equal(("Name", ""), (i.Name, i.Ver)));

            // an unknown key is refused and the list stays
            var unknown = WriteOld("unknown.rank", 20200101, 0, bw => { });
            // The key 20200101 with zero items must fail with MSG_FILE_VERSION and leave the four
            // V2 items loaded before.
            Assert.False(doc.Load(unknown));
            Assert.Equal(Resources.MSG_FILE_VERSION, doc.Error);
            Assert.Equal(4, doc.RankList.Count);
        }

        [Fact]
        public void GraphLoadAddsOneAggregatePerItemOfEachFile()
        {
            var first = SaveSample("a.rank");
            var second = SaveSample("b.rank");
            var list = new List<Aggregate>();
            var doc = new Document();

            // Each file holds the same two items, so two loads give four Aggregates, and Distinct
            // folds them to two lines. Date is expected at midnight of the item's DTM, so 10:20:30
            // shows as 00:00.
            Assert.True(doc.Load(first, list));
            Assert.True(doc.Load(second, list));
            // The missing file returns false, and the count of four shows it adds nothing.
            Assert.False(doc.Load(Path.Combine(_dir, "none.rank"), list));

            Assert.Equal(new[] { "3|ファイル整理くん|2.1.0|2025/01/31 00:00", "1|ダウンロード補助|1.12|2025/02/01 00:00" },
                list.Select(a => $"{a.Rank}|{a.Name}|{a.Ver}|{a.Date:yyyy/MM/dd HH:mm}").Distinct());
            Assert.Equal(4, list.Count);
        }

        /// <summary>
        /// The rows expect these marks: 5 to 1 is NEW, and an item already at 1 is still NEW; 5 to
        /// 3 is UP, 3 to 5 is DOWN, and 4 to 4 is NONE. Modify follows a change of rank or version
        /// only, so rows where just the name changes stay unmodified.
        /// </summary>
        [Theory]
        [InlineData(5u, 1u, "2.1.0", Document.RANK.NEW, true)]
        [InlineData(1u, 1u, "2.1.0", Document.RANK.NEW, false)]
        [InlineData(5u, 3u, "2.1.0", Document.RANK.UP, true)]
        [InlineData(3u, 5u, "2.1.0", Document.RANK.DOWN, true)]
        [InlineData(4u, 4u, "2.1.0", Document.RANK.NONE, false)]
        [InlineData(4u, 4u, "2.2.0", Document.RANK.NONE, true)]
        public void UpdateItemMarksTheChangeAndUpgradesHttp(uint before, uint after, string ver, Document.RANK mark, bool modified)
        {
            var doc = new Document();
            // The URL starts with http, and it is expected back as https whatever the row.
            var item = new RankItem { No = before, Max = 50, Name = "旧名", Ver = "2.1.0", Date = "2024/11/02", URL = "http://www.vector.co.jp/soft/winnt/util/se100001.html" };
            var data = new VectorRank.SoftRanking { Result = true, Rank = after, Max = 50, rData = new VectorRank.SoftData { Name = "新名", Ver = ver, Date = "2024/11/02" } };

            doc.UpdateItem(item, data);

            Assert.Equal((uint)mark, item.Mark);
            Assert.Equal(modified, doc.Modify);
            // No, Name and Ver are taken from the data in every row, even where Modify stays
            // false.
            Assert.Equal((after, "新名", ver), (item.No, item.Name, item.Ver));
            Assert.Equal("https://www.vector.co.jp/soft/winnt/util/se100001.html", item.URL);
        }
    }
}
