/*
 * Runs VectorRank.Analyze against SiteServer, hosted in this process on a loopback port and built
 * from a five-line TSV, so every expected rank can be worked out from the download counts. Each
 * test gets its own server and directory, and Dispose closes the listener and deletes the files.
 * The last test replays a whole load, analyze, update and save cycle and reads the saved file
 * back.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using VectorSite;
using Xunit;

namespace Rankings.Tests
{
    /// <summary>
    /// VectorRank against the site stand-in, started in-process on a free port.
    /// </summary>
    public class VectorRankTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "rankings-" + Guid.NewGuid().ToString("N"));
        readonly SiteServer _site;
        readonly string _base;

        public VectorRankTests()
        {
            Directory.CreateDirectory(_dir);
            // Each line holds id, os, category, name, version, date and downloads, separated by
            // tabs; "Mail & <Feed>" makes the page carry escaped text.
            var tsv = Path.Combine(_dir, "softs.tsv");
            // util: 2, 1, 3; net: 5, 4; the whole winnt area: 5, 2, 4, 1, 3
            File.WriteAllLines(tsv, new[]
            {
                "1\twinnt\tutil\tファイル整理くん\t2.1.0\t2024/11/02\t5400",
                "2\twinnt\tutil\tQuick Rename\t1.4\t2025/01/15\t8200",
                "3\twinnt\tutil\tディスク見張り番\t0.9.8\t2023/06/30\t1200",
                "4\twinnt\tnet\tMail & <Feed>\t3.0.2\t2025/03/01\t6100",
                "5\twinnt\tnet\tダウンロード補助\t1.12\t2024/08/20\t9800",
            }, Encoding.UTF8);
            // Port 0 lets the system pick a free port. The listener is stopped again so
            // HttpListener can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // SiteServer reads the TSV in its constructor, so the file has to be written first.
            _site = new SiteServer(port, tsv);
            _site.Start();
            // No trailing slash, since Page appends paths that begin with "/".
            _base = $"http://127.0.0.1:{port}";
        }

        public void Dispose()
        {
            _site.Dispose();
            Directory.Delete(_dir, true);
        }

        string Page(string category, int id) => $"{_base}/soft/winnt/{category}/se{id}.html";

        [Fact]
        public async Task NoneRanksWithinTheCategoryAndReadsThePage()
        {
            // With NONE, util sorted by downloads is 2 (8200), 1 (5400), 3 (1200), so id 1 is rank
            // 2 of 3.
            var data = await new VectorRank().Analyze(Page("util", 1), new VectorRank.SoftRanking(), VectorRank.RankType.NONE);

            Assert.Equal((true, 2u, 3u), (data.Result, data.Rank, data.Max));
            Assert.Equal(("ファイル整理くん", "2.1.0", "2024/11/02"), (data.rData.Name, data.rData.Ver, data.rData.Date));
        }

        [Fact]
        public async Task WinRanksWithinTheOsAreaAndUnescapesText()
        {
            // With WIN, the whole winnt area is 5, 2, 4, 1, 3, so id 4 is rank 3 of 5; its name
            // arrives as "Mail &amp; &lt;Feed&gt;" and must come back unescaped.
            var data = await new VectorRank().Analyze(Page("net", 4), new VectorRank.SoftRanking(), VectorRank.RankType.WIN);

            Assert.Equal((true, 3u, 5u), (data.Result, data.Rank, data.Max));
            Assert.Equal("Mail & <Feed>", data.rData.Name);
        }

        [Fact]
        public async Task ATitleMissingFromTheListHeldFromThePreviousCallRanksZero()
        {
            // the list of the previous call is reused, not fetched again
            var data = new VectorRank.SoftRanking { ListUrl = _base + "/vpack/filearea/winnt/util/" };
            // The held list has one entry and does not contain id 1, so the page reads fine but
            // the rank is 0, and Max is the held list's count of 1.
            data.List.Add("/soft/winnt/util/se2.html");

            data = await new VectorRank().Analyze(Page("util", 1), data, VectorRank.RankType.NONE);

            Assert.Equal((true, 0u, 1u), (data.Result, data.Rank, data.Max));
        }

        [Fact]
        public async Task APageThatIsNotThereGivesResultFalse()
        {
            var rank = new VectorRank();
            var data = await rank.Analyze(Page("util", 1), new VectorRank.SoftRanking(), VectorRank.RankType.NONE);

            // Id 999 answers 404, and Rank and Name are expected empty rather than carried over
            // from the first call.
            data = await rank.Analyze(Page("util", 999), data, VectorRank.RankType.NONE);

            Assert.Equal((false, 0u, ""), (data.Result, data.Rank, data.rData.Name));
        }

        [Fact]
        public async Task AnUnattendedUpdateSavesTheNewRanks()
        {
            var file = Path.Combine(_dir, "R20250101.rank");
            var old = new Document();
            // Yesterday's ranks were 3 and 2 of 4, and the first item's version and date are
            // stale.
            old.RankList.Add(new RankItem { No = 3, Max = 4, Name = "ファイル整理くん", Ver = "2.0.0", Date = "2024/01/01", URL = Page("util", 1), DTM = DateTime.Today.AddDays(-1) });
            old.RankList.Add(new RankItem { No = 2, Max = 4, Name = "ダウンロード補助", Ver = "1.12", Date = "2024/08/20", URL = Page("net", 5), DTM = DateTime.Today.AddDays(-1) });
            Assert.True(old.Save(file));

            // as AutoUpdate.Update does it
            var doc = new Document();
            Assert.True(doc.Load(file));
            var vRank = new VectorRank();
            var rank = new VectorRank.SoftRanking();
            foreach (var item in doc.RankList)
            {
                // The same SoftRanking is passed back each time, so the winnt area list fetched
                // for the first item can serve the second.
                rank = await vRank.Analyze(item.URL, rank, VectorRank.RankType.WIN);
                doc.UpdateItem(item, rank);
            }
            Assert.True(doc.Save(doc.NewFile));

            var saved = new Document();
            Assert.True(saved.Load(doc.NewFile));
            // The expected ranks are id 1 falling from 3 to 4 of 5, which marks DOWN and takes the
            // page's version and date, and id 5 rising from 2 to 1, which marks NEW. "https" plus
            // Substring(4) turns each http URL into https.
            Assert.Equal(new[]
            {
                $"4|5|{(uint)Document.RANK.DOWN}|ファイル整理くん|2.1.0|2024/11/02|https{Page("util", 1).Substring(4)}",
                $"1|5|{(uint)Document.RANK.NEW}|ダウンロード補助|1.12|2024/08/20|https{Page("net", 5).Substring(4)}",
            }, saved.RankList.Select(i => string.Join("|", i.No, i.Max, i.Mark, i.Name, i.Ver, i.Date, i.URL)));
            // Only the date is compared, since DTM is expected to carry the time of the update.
            Assert.All(saved.RankList, i => Assert.Equal(DateTime.Today, i.DTM.Date));
        }
    }
}
