// Reads a software page of the Vector site and its place in a ranking list. The page format,
// the same one that stubs/VectorSite serves:
// - software page /soft/{os}/{category}/se{id}.html:
//   <div class="breadcrumb"><a href="/vpack/filearea/{os}/">...</a> &gt; <a href="/vpack/filearea/{os}/{category}/">...</a></div>,
//   <h1>{name}</h1>, and a table holding <th>バージョン</th><td>{version}</td> and
//   <th>公開日</th><td>{yyyy/MM/dd}</td>;
// - ranking list /vpack/filearea/{os}/ and /vpack/filearea/{os}/{category}/:
//   <ol class="ranking"> of <li><a href="/soft/{os}/{category}/se{id}.html">{name}</a></li>,
//   most downloaded first.
// Text is HTML-escaped in the pages and unescaped when read; pages are UTF-8, with the charset in
// Content-Type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Rankings
{
    public class VectorRank
    {
        #region 型
        /// <summary>
        /// NONE ranks within the software's category, WIN within the whole OS area.
        /// </summary>
        public enum RankType { NONE, WIN }

        public class SoftData
        {
            public string Name { get; set; } = string.Empty;
            public string Date { get; set; } = string.Empty;
            public string Ver { get; set; } = string.Empty;
        }

        public class SoftRanking
        {
            public bool Result { get; set; }
            public uint Rank { get; set; }
            public uint Max { get; set; }
            public SoftData rData { get; set; } = new();
            /// <summary>
            /// The ranking list last read (its URL and the page paths in rank order), reused by the
            /// next call that needs the same list.
            /// </summary>
            public string ListUrl { get; set; } = string.Empty;
            public List<string> List { get; set; } = new();
        }
        #endregion

        #region member
        static readonly HttpClient _Client = new();
        static readonly Regex _Breadcrumb = new(@"<div class=""breadcrumb"">(.*?)</div>", RegexOptions.Singleline);
        static readonly Regex _Href = new(@"<a href=""([^""]*)""");
        static readonly Regex _Name = new(@"<h1>(.*?)</h1>", RegexOptions.Singleline);
        static readonly Regex _Ranking = new(@"<ol class=""ranking"">(.*?)</ol>", RegexOptions.Singleline);
        #endregion

        #region Analyze
        /// <summary>
        /// Fills data with the page's name, version and date, and its 1-based Rank (0 when not
        /// listed) in a list of Max entries. A page or list that can't be fetched or read leaves
        /// Result false.
        /// </summary>
        public async Task<SoftRanking> Analyze(string url, SoftRanking data, RankType type)
        {
            data.Result = false;
            data.Rank = 0;
            data.Max = 0;
            data.rData = new();
            try
            {
                var page = new Uri(url);
                var html = await _Client.GetStringAsync(page);
                var name = _Name.Match(html);
                var links = _Href.Matches(_Breadcrumb.Match(html).Groups[1].Value);
                if (!name.Success || 0 == links.Count)
                    return data;
                data.rData.Name = Text(name.Groups[1].Value);
                data.rData.Ver = Text(Cell(html, "バージョン"));
                data.rData.Date = Text(Cell(html, "公開日"));

                // 先頭のリンクは OS 全体、最後はソフトのカテゴリ
                var list = new Uri(page, Text(links[RankType.WIN == type ? 0 : links.Count - 1].Groups[1].Value));
                if (data.ListUrl != list.AbsoluteUri)
                {
                    var ranking = _Ranking.Match(await _Client.GetStringAsync(list));
                    if (!ranking.Success)
                        return data;
                    data.List = _Href.Matches(ranking.Groups[1].Value).Cast<Match>()
                                    .Select(m => new Uri(list, Text(m.Groups[1].Value)).AbsolutePath).ToList();
                    data.ListUrl = list.AbsoluteUri;
                }
                data.Max = (uint)data.List.Count;
                data.Rank = (uint)(data.List.IndexOf(page.AbsolutePath) + 1);
                data.Result = true;
            }
            catch (Exception)
            {
                // 取得・解析できない場合は Result が false のまま
            }
            return data;
        }

        static string Cell(string html, string header)
            => Regex.Match(html, "<th>" + header + @"</th>\s*<td>(.*?)</td>", RegexOptions.Singleline).Groups[1].Value;

        static string Text(string html) => WebUtility.HtmlDecode(html.Trim());
        #endregion
    }
}
