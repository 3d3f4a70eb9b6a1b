/*
 * Runs the simple and resumable download tasks against an HttpListener that each test instance
 * starts on a free loopback port. A background thread serves /book.bin from a fixed 50,000-byte
 * body, answers any other path with 404, and records each Range header in LastRange so a test can
 * check after the task ends what was asked for. The tests cover falling back to a second address,
 * resuming from a partial file, overwriting a longer old file, and the error text for a missing
 * file.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Dalneto.Utils.Net;
using Xunit;

namespace GarbeLia.Tests.Utils
{
    /// <summary>
    /// The download tasks against an HttpListener on 127.0.0.1 that serves one file and honours
    /// "Range: bytes=N-" with 206 and Content-Range.
    /// </summary>
    public sealed class DownloadTaskTests : IDisposable
    {
        /// <summary>
        /// Each byte is its index mod 251, so byte 20000 is 171 and a chunk written at the wrong
        /// offset no longer matches Body.
        /// </summary>
        static readonly byte[] Body = Enumerable.Range(0, 50000).Select(i => (byte)(i % 251)).ToArray();

        readonly HttpListener _listener = new HttpListener();
        readonly string _base;
        readonly string _dir = Path.Combine(Path.GetTempPath(), "dl-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Set by the server thread on each /book.bin request, and null when no Range header came;
        /// tests read it after Wait returns.
        /// </summary>
        public string LastRange;

        public DownloadTaskTests()
        {
            // Binding port 0 lets the OS pick a free port, which is released and handed to the
            // HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _base = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(_base);
            _listener.Start();
            // A background thread, so a GetContext that is still blocked cannot keep the test
            // process alive.
            new Thread(Serve) { IsBackground = true }.Start();
            Directory.CreateDirectory(_dir);
        }

        void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                // Closing the listener in Dispose makes GetContext throw, which ends the loop.
                try { ctx = _listener.GetContext(); } catch { return; }
                var res = ctx.Response;
                if (ctx.Request.Url.AbsolutePath != "/book.bin")
                {
                    res.StatusCode = 404;
                    res.Close();
                    continue;
                }
                int from = 0;
                LastRange = ctx.Request.Headers["Range"];
                if (LastRange != null)
                {
                    // Only the open-ended form is parsed: for bytes=20000- the start is 20000,
                    // giving status 206, Content-Range bytes 20000-49999/50000 and 30000 bytes
                    // sent from offset 20000.
                    from = int.Parse(LastRange.Substring("bytes=".Length).TrimEnd('-'));
                    res.StatusCode = 206;
                    res.AddHeader("Content-Range", "bytes " + from + "-" + (Body.Length - 1) + "/" + Body.Length);
                }
                res.ContentType = "application/octet-stream";
                res.ContentLength64 = Body.Length - from;
                res.OutputStream.Write(Body, from, Body.Length - from);
                res.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void SimpleDownloadFetchesTheFileAndFallsBackToTheNextAddress()
        {
            var path = Path.Combine(_dir, "simple.bin");
            // The first address returns 404, so completing with the full body shows the task moved
            // on to the second.
            var info = new DownloadTaskInfo(new[] { _base + "missing", _base + "book.bin" }, path);
            var task = new SimpleDownloadTask2(info);
            task.Start();
            task.Wait();

            Assert.Equal(DownloadTask.DownloadState.Completed, info.State);
            Assert.Equal(Body, File.ReadAllBytes(path));
            Assert.Equal(100, info.ProgressPercentage);
        }

        [Fact]
        public void ResumeDownloadAsksForTheRestOfAPartialFile()
        {
            var path = Path.Combine(_dir, "resume.bin");
            File.WriteAllBytes(path, Body.Take(20000).ToArray());
            // The first 20000 bytes are on disk and BytesReceived says so, so the request should
            // start at byte 20000.
            var info = new DownloadTaskInfo(_base + "book.bin", path) { BytesReceived = 20000 };
            var task = new ResumeDownloadTask(info);
            task.Start();
            task.Wait();

            Assert.Equal("bytes=20000-", LastRange);
            Assert.Equal(DownloadTask.DownloadState.Completed, info.State);
            Assert.Equal(Body, File.ReadAllBytes(path));
        }

        [Fact]
        public void ResumeDownloadWithHeadersStillAsksForTheRest()
        {
            var path = Path.Combine(_dir, "resume-headers.bin");
            File.WriteAllBytes(path, Body.Take(20000).ToArray());
            var info = new DownloadTaskInfo(_base + "book.bin", path) { BytesReceived = 20000 };
            // An added header of its own must leave the task's Range header in place, as the
            // assertion below checks.
            info.Headers.Add("X-Auth-User", "member");
            var task = new ResumeDownloadTask(info);
            task.Start();
            task.Wait();

            Assert.Equal("bytes=20000-", LastRange);
            Assert.Equal(Body, File.ReadAllBytes(path));
        }

        [Fact]
        public void ResumeDownloadFromZeroOverALongerOldFileLeavesNoStaleBytes()
        {
            var path = Path.Combine(_dir, "stale-resume.bin");
            // An old file of 51000 zero bytes and no BytesReceived: no Range header is sent, and
            // the result must equal Body exactly, so the extra 1000 bytes have to go.
            File.WriteAllBytes(path, new byte[Body.Length + 1000]);
            var task = new ResumeDownloadTask(new DownloadTaskInfo(_base + "book.bin", path));
            task.Start();
            task.Wait();

            Assert.Null(LastRange);
            Assert.Equal(Body, File.ReadAllBytes(path));
        }

        [Fact]
        public void SimpleDownloadOverALongerOldFileLeavesNoStaleBytes()
        {
            var path = Path.Combine(_dir, "stale-simple.bin");
            File.WriteAllBytes(path, new byte[Body.Length + 1000]);
            var task = new SimpleDownloadTask2(new DownloadTaskInfo(_base + "book.bin", path));
            task.Start();
            task.Wait();

            Assert.Equal(Body, File.ReadAllBytes(path));
        }

        [Fact]
        public void NotFoundBecomesItsWebErrorMessage()
        {
            var info = new DownloadTaskInfo(_base + "nothing.bin", Path.Combine(_dir, "none.bin"));
            var task = new ResumeDownloadTask(info);
            task.Start();
            // The failure comes out of Wait as an AggregateException, and the info is then left in
            // the Error state with the message for a URL that was not found.
            Assert.Throws<AggregateException>(() => task.Wait());

            Assert.Equal(DownloadTask.DownloadState.Error, info.State);
            Assert.Equal("対象の URL が見つかりませんでした。", info.Error);
        }
    }
}
