/*
 * Runs downloads through DownloadManager against a LocalHttpServer that counts hits per path. The
 * tests cover ETags and 304 responses, status-to-state mapping, retries, CRC checks, cancellation,
 * a fault-injecting wrapper, and local file and "jar:" zip URLs. Each test gets a new server and
 * manager, and Dispose calls the manager's unregister hook directly before stopping the server.
 * Pump advances engine frames until a future settles or a time limit passes. Load and LoadUri wrap
 * LoadAsync with Pump, and Load also requires a successful future, because outcomes such as
 * NOT_FOUND still arrive as successful futures holding a Download.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using GARRAREX.Android;
using GARRAREX.Async;
using GARRAREX.Downloading;
using GARRAREX.Utils.Hashing;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// Jobs F1 and F2 of part 003: downloads through DownloadManager against a local server, and
    /// local and packaged files.
    /// </summary>
    [Collection("Framework")]
    public class DownloadTests : IDisposable
    {
        private readonly LocalHttpServer m_Server = new LocalHttpServer();
        private readonly DownloadManager m_Manager = new DownloadManager();

        public void Dispose()
        {
            ((GARRAREX.IOnServiceUnregistered)m_Manager).OnUnregisteredFromServiceLocator(null);
            m_Server.Dispose();
        }

        /// <summary>
        /// Runs frames of the player loop until the future settles.
        /// </summary>
        internal static void Pump(Future future, int seconds = 20)
        {
            // Wall-clock time bounds the wait however many frames run; the default limit is 20
            // seconds.
            var clock = Stopwatch.StartNew();
            while (!future.IsDone && clock.Elapsed.TotalSeconds < seconds)
            {
                EngineLoop.Frame(0f);
                // The 1 ms sleep between frames keeps the loop from spinning while a request is in
                // flight.
                Thread.Sleep(1);
            }
            // Turns a timeout into a failure with a message instead of a hang.
            Assert.True(future.IsDone, "the future did not settle in time");
        }

        private Download Load(string path, IDownloader.Options options = default)
        {
            Future<Download> future = m_Manager.LoadAsync(m_Server.BaseUrl + path, options);
            Pump(future);
            Assert.True(future.IsSuccess);
            return future.Get();
        }

        [Fact]
        public void F01_DownloadsWithETagAnd304()
        {
            Download first = Load("file");
            Assert.Equal(Download.State.SUCCESS, first.DownloadState);
            Assert.Equal(LocalHttpServer.Body, first.Data);
            Assert.Equal(LocalHttpServer.ETag, first.ETag);

            // The second request sends the first ETag and the CRC of the known body, and the
            // server's 304 response maps to NOT_MODIFIED.
            Download again = Load("file", new IDownloader.Options { ETag = first.ETag, CRC = Crc32.Compute(LocalHttpServer.Body) });
            Assert.Equal(Download.State.NOT_MODIFIED, again.DownloadState);
        }

        [Fact]
        public void F01_StatusCodesMapToStatesAndServerErrorsAreRetried()
        {
            Assert.Equal(Download.State.NOT_FOUND, Load("missing").DownloadState);
            // A 404 is not retried, so the server sees exactly one hit.
            Assert.Equal(1, m_Server.Hits["/missing"]);

            Download broken = Load("broken");
            Assert.Equal(Download.State.SERVER_ERROR, broken.DownloadState);
            // Four hits means the first attempt plus three retries.
            Assert.Equal(4, m_Server.Hits["/broken"]);
        }

        [Fact]
        public void F01_WrongBodyFailsTheCrcCheckAfterOneRetry()
        {
            // No body can match this CRC, so the state is CRC_MISMATCH, yet Data still holds the
            // received bytes. Two hits means one retry.
            Download download = Load("file", new IDownloader.Options { CRC = 0x12345678 });
            Assert.Equal(Download.State.CRC_MISMATCH, download.DownloadState);
            Assert.Equal(LocalHttpServer.Body, download.Data);
            Assert.Equal(2, m_Server.Hits["/file"]);
        }

        [Fact]
        public void F01_CancelledDownloadIsDropped()
        {
            Future<Download> future = m_Manager.LoadAsync(m_Server.BaseUrl + "file");
            // The cancel happens before any frame runs. Three frames then let the manager act on
            // it, and Get returns null for the cancelled future.
            Assert.True(future.AttemptCancel());
            EngineLoop.Frames(3, 0f);
            Assert.True(future.IsCancelled);
            Assert.Null(future.Get());
        }

        [Fact]
        public void F03_FuzzyDownloaderInjectsAtMostThreeFailuresPerUrl()
        {
            // A fixed seed makes the injected failures repeat identically across runs.
            UnityEngine.Random.InitState(3);
            // Fetches the manager's own http downloader so the fuzzy wrapper sends real requests
            // through it.
            m_Manager.GetDownloader("http", out GARRAREX.Downloading.BestHTTP.BestHTTPDownloader inner);
            using var stop = new CancellationTokenSource();
            // The token lets the test stop the wrapper once it has finished.
            var fuzzy = new GARRAREX.Downloading.FuzzTesting.FuzzyDownloader(inner, stop.Token);
            var futures = new System.Collections.Generic.List<Future<Download>>();
            for (int i = 0; i < 8; ++i)
            {
                futures.Add(fuzzy.LoadAsync(new Uri(m_Server.BaseUrl + "file")));
            }
            foreach (Future<Download> future in futures)
            {
                Pump(future);
            }

            int failures = futures.FindAll(f => f.Get().DownloadState == Download.State.CONNECTION_ERROR).Count;
            Assert.InRange(failures, 1, 3);
            Assert.All(futures, f => Assert.Contains(f.Get().DownloadState, new[] { Download.State.CONNECTION_ERROR, Download.State.SUCCESS }));
            // Injected failures never reach the server, so hits equal successes; for example, 2
            // failures leave 6 hits.
            Assert.Equal(8 - failures, m_Server.Hits["/file"]);
            stop.Cancel();
        }

        [Fact]
        public void F02_LoadsLocalFilesAndZipEntries()
        {
            string folder = Path.Combine(Path.GetTempPath(), "f02-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string file = Path.Combine(folder, "local.txt");
                File.WriteAllText(file, "local");
                Download local = LoadUri(new Uri(file).AbsoluteUri);
                Assert.Equal(Download.State.SUCCESS, local.DownloadState);
                Assert.Equal("local", Encoding.ASCII.GetString(local.Data));
                Assert.Equal(Download.State.NOT_FOUND, LoadUri(new Uri(Path.Combine(folder, "none.txt")).AbsoluteUri).DownloadState);

                string apk = Path.Combine(folder, "app.apk");
                // Builds an apk-like zip holding one text entry and one entry that is itself a
                // zip.
                using (ZipArchive zip = ZipFile.Open(apk, ZipArchiveMode.Create))
                {
                    using (var writer = new StreamWriter(zip.CreateEntry("assets/data.txt").Open()))
                    {
                        writer.Write("packaged");
                    }
                    var inner = new MemoryStream();
                    // leaveOpen keeps the MemoryStream usable after the inner archive is disposed.
                    // Disposing writes the archive's central directory, so ToArray must come after
                    // it.
                    using (ZipArchive innerZip = new ZipArchive(inner, ZipArchiveMode.Create, true))
                    using (var writer = new StreamWriter(innerZip.CreateEntry("x.txt").Open()))
                    {
                        writer.Write("nested");
                    }
                    using (Stream entry = zip.CreateEntry("assets/inner.zip").Open())
                    {
                        entry.Write(inner.ToArray(), 0, (int)inner.Length);
                    }
                }

                Download packaged = LoadUri("jar:file://" + apk + "!/assets/data.txt");
                Assert.Equal("packaged", Encoding.ASCII.GetString(packaged.Data));

                // split[0] is the archive and split[1] the entry, matching the two-argument
                // ZipEntryRead.
                string[] split = IOSupport.SplitZipPath("jar:file://" + apk + "!/assets/data.txt");
                Assert.True(IOSupport.ZipEntryRead(split[0], split[1], out byte[] data));
                Assert.Equal("packaged", Encoding.ASCII.GetString(data));
                // The one-argument form reads through the nested archive, taking x.txt from inside
                // assets/inner.zip.
                Assert.True(IOSupport.ZipEntryRead("jar:file://" + apk + "!/assets/inner.zip/x.txt", out byte[] nested));
                Assert.Equal("nested", Encoding.ASCII.GetString(nested));
                Assert.False(IOSupport.ZipEntryExists(apk, "assets/none.txt"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Unlike Load, this does not assert success, so the caller checks the state itself.
        /// </summary>
        private Download LoadUri(string url)
        {
            Future<Download> future = m_Manager.LoadAsync(url);
            Pump(future);
            return future.Get();
        }
    }
}
