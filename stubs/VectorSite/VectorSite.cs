// Stand-in for the Vector download site, which can't be reached from here: a small HTTP server on
// http://127.0.0.1:<port>/ only, serving the two kinds of page that src/VectorRank.cs reads, built
// from a tab-separated file (id, os, category, name, version, date, downloads; one software a line).
//   VectorSite.exe <port> <softs.tsv>
// - software page /soft/{os}/{category}/se{id}.html:
//   <div class="breadcrumb"><a href="/vpack/filearea/{os}/">...</a> &gt; <a href="/vpack/filearea/{os}/{category}/">...</a></div>,
//   <h1>{name}</h1>, and a table holding <th>バージョン</th><td>{version}</td> and
//   <th>公開日</th><td>{yyyy/MM/dd}</td>;
// - ranking list /vpack/filearea/{os}/ and /vpack/filearea/{os}/{category}/:
//   <ol class="ranking"> of <li><a href="/soft/{os}/{category}/se{id}.html">{name}</a></li>,
//   ordered by downloads, most first.
// Text is HTML-escaped; pages are UTF-8, with the charset in Content-Type. Anything else is 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace VectorSite
{
    public class Soft
    {
        public string Id = "", Os = "", Category = "", Name = "", Version = "", Date = "";
        public long Downloads;
        public string Path => $"/soft/{Os}/{Category}/se{Id}.html";
    }

    /// <summary>
    /// The site on http://127.0.0.1:port/, serving from Start until Dispose.
    /// </summary>
    public class SiteServer : IDisposable
    {
        readonly HttpListener _listener = new();
        readonly List<Soft> _softs;

        public SiteServer(int port, string tsvFile)
        {
            _softs = File.ReadAllLines(tsvFile, Encoding.UTF8)
                        .Where(line => 0 < line.Trim().Length)
                        .Select(line => line.Split('\t'))
                        .Select(f => new Soft { Id = f[0], Os = f[1], Category = f[2], Name = f[3], Version = f[4], Date = f[5], Downloads = long.Parse(f[6]) })
                        .ToList();
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Serve);
        }

        public void Dispose() => _listener.Close();

        async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;     // 停止した
                }
                var body = Page(context.Request.Url.AbsolutePath);
                var bytes = Encoding.UTF8.GetBytes(body ?? Html("Not Found", "<p>Not Found</p>"));
                var response = context.Response;
                response.StatusCode = null == body ? 404 : 200;
                response.ContentType = "text/html; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
        }

        string? Page(string path)
        {
            var soft = _softs.FirstOrDefault(s => s.Path == path);
            if (null != soft)
            {
                return Html(soft.Name,
                    $"<div class=\"breadcrumb\"><a href=\"/vpack/filearea/{H(soft.Os)}/\">{H(soft.Os)}</a> &gt; " +
                    $"<a href=\"/vpack/filearea/{H(soft.Os)}/{H(soft.Category)}/\">{H(soft.Category)}</a></div>\n" +
                    $"<h1>{H(soft.Name)}</h1>\n<table>\n" +
                    $"<tr><th>バージョン</th><td>{H(soft.Version)}</td></tr>\n" +
                    $"<tr><th>公開日</th><td>{H(soft.Date)}</td></tr>\n</table>");
            }
            var m = Regex.Match(path, @"^/vpack/filearea/([^/]+)/(?:([^/]+)/)?$");
            if (!m.Success)
                return null;
            var os = m.Groups[1].Value;
            var category = m.Groups[2];
            var list = _softs.Where(s => s.Os == os && (!category.Success || s.Category == category.Value))
                            .OrderByDescending(s => s.Downloads).ToList();
            return 0 == list.Count ? null : Html(path,
                "<ol class=\"ranking\">\n"
                + string.Concat(list.Select(s => $"<li><a href=\"{H(s.Path)}\">{H(s.Name)}</a></li>\n"))
                + "</ol>");
        }

        static string H(string text)
            => text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");

        static string Html(string title, string body)
            => $"<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>{H(title)}</title></head>\n<body>\n{body}\n</body></html>\n";
    }

    static class Program
    {
        static int Main(string[] args)
        {
            if (2 != args.Length || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("usage: VectorSite.exe <port> <softs.tsv>");
                return 2;
            }
            using var site = new SiteServer(port, args[1]);
            site.Start();
            Console.WriteLine($"VectorSite: serving http://127.0.0.1:{port}/");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
