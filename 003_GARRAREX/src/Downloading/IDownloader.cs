using System;
using System.Collections.Generic;
using GARRAREX.Async;

namespace GARRAREX.Downloading
{
    /// <summary>
    /// Loads files for the URL schemes it supports; DownloadManager picks a downloader by scheme.
    /// </summary>
    public interface IDownloader
    {
        /// <summary>
        /// What a load checks: an expected CRC-32 of the body (0 checks nothing), the ETag the
        /// caller already holds (the server may answer 304), and whether every state change is
        /// logged.
        /// </summary>
        public struct Options
        {
            public uint CRC;
            public string ETag;
            public bool ForceLogging;
        }

        string[] SupportedProtocols { get; }

        void LoadConfiguration(IDictionary<string, object> configuration);

        Future<Download> LoadAsync(Uri uri, in Options options, Action<Future<Download>> callback = null);

        DownloaderStatistics GetStatistics();
    }
}
