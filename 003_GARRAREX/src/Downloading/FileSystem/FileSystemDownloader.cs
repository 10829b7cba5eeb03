/*
 * Serves file and jar URIs by polling one UnityEngine.WWW request per task from a per-frame loop
 * that the constructor starts and that runs until the token is cancelled. LoadAsync only appends a
 * task to a shared list. Each pass, the loop moves the first eight entries through QUEUED, WAITING
 * and a finished state, then removes each finished task and resolves its future with the Download.
 * Attempts, successes and not-found results are counted in the statistics.
 */
using GARRAREX.Async;
using BestHTTP;
using System;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using Debug = UnityEngine.Debug;

namespace GARRAREX.Downloading.FileSystem
{
    public class FileSystemDownloader : IDownloader
    {
        /// <summary>
        /// Bounds how many list entries each pass inspects, and so how many requests are open at
        /// once: with ten queued tasks, indices 0 to 7 get requests on the first pass, and tasks 8
        /// and 9 stay QUEUED until earlier entries are removed and shift them down.
        /// </summary>
        private const int MAX_CONCURRENT_DOWNLOAD = 8;

        private readonly List<DownloadTask> m_DownloadList;
        private readonly DownloaderStatistics m_Statistics;

        public string[] SupportedProtocols => new string[] { "file", "jar" };

        public FileSystemDownloader(CancellationToken cancellationToken = default)
        {
            m_Statistics = new DownloaderStatistics("FileSystemDownloader");
            m_DownloadList = new List<DownloadTask>();
            // Starts polling at once as fire-and-forget; the token given here is what stops it.
            RunLoop(cancellationToken).Forget();
        }

        public void LoadConfiguration(IDictionary<string, object> configuration)
        {
        }

        /**
		 * It's possible a client call this multiple times for same url, and each gets own response.
		 *
		 * uri can be in either of two formats,
		 *
		 * file://<path>   For loading from file system
		 *      or
         * jar://<path>    For loading from .jar asset bundle (android only)
		 */
        public Future<Download> LoadAsync(Uri uri, in IDownloader.Options options, Action<Future<Download>> callback = null)
        {
            // Options are not read and no request is made here; the next loop pass that reaches
            // this entry creates it.
            DownloadTask downloadTask = new DownloadTask()
            {
                Future = Future<Download>.Create(callback),
                Download = new Download(uri)
                {
                    DownloadState = Download.State.QUEUED
                },
                RetryCount = 0
            };
            m_DownloadList.Add(downloadTask);

            return downloadTask.Future;
        }

        public DownloaderStatistics GetStatistics()
        {
            return m_Statistics;
        }

        private async UniTaskVoid RunLoop(CancellationToken cancellationToken = default)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                // The bound is re-checked after each removal, so when an entry leaves, the next
                // queued one slides into the window and is handled in the same pass.
                for (int i = 0; i < m_DownloadList.Count && i < MAX_CONCURRENT_DOWNLOAD; i++)
                {
                    try
                    {
                        DownloadTask downloadTask = m_DownloadList[i];

                        // A cancelled future drops the task whatever its state; a WAITING task
                        // holds a live request that is disposed first, and the future is not
                        // resolved.
                        if (downloadTask.Future.IsCancelled)
                        {
                            // In case the task has already been queued
                            if(downloadTask.Download.DownloadState == Download.State.WAITING &&
                                downloadTask.InternalRequest != null)
                            {
                                downloadTask.InternalRequest.Dispose();
                                downloadTask.InternalRequest = null;
                            }

                            m_DownloadList.RemoveAt(i--);
                            continue;
                        }

                        // Advance according to the download state
                        switch (downloadTask.Download.DownloadState)
                        {
                            // INITIAL and QUEUED both open the request from the Download URL and
                            // count one attempt; the result is polled from the next pass on.
                            case Download.State.INITIAL:            /* Fallthrough */
                            case Download.State.QUEUED:
                                downloadTask.InternalRequest = new UnityEngine.WWW(downloadTask.Download.URL);

                                m_Statistics.Attempt.Increment();
                                downloadTask.Download.DownloadState = Download.State.WAITING;
                                break;
                            case Download.State.WAITING:
                                if (downloadTask.InternalRequest.isDone)
                                {
                                    // A null or empty error string counts as success; any error,
                                    // whatever its cause, is reported as NOT_FOUND.
                                    if(string.IsNullOrEmpty(downloadTask.InternalRequest.error))
                                    {
                                        downloadTask.Download.Data = downloadTask.InternalRequest.bytes;

                                        // Free native file pointer
                                        downloadTask.InternalRequest.Dispose();

                                        m_Statistics.Success.Increment();
                                        downloadTask.Download.DownloadState = Download.State.SUCCESS;
                                    }
                                    else 
                                    {
                                        downloadTask.InternalRequest.Dispose();
                                        m_Statistics.NotFound.Increment();
                                        downloadTask.Download.DownloadState = Download.State.NOT_FOUND;
                                    }
                                }

                                break;

                            // Each finished state is handed to the caller unchanged; this loop
                            // itself only produces SUCCESS and NOT_FOUND.
                            case Download.State.SUCCESS:            /* Fallthrough */
                            case Download.State.NOT_MODIFIED:
                            case Download.State.NOT_FOUND:
                            case Download.State.NOT_PERMITTED:
                            case Download.State.CONNECTION_ERROR:
                            case Download.State.UNKNOWN_ERROR:
                                // Mismatch and server error states are intentionally left unhandled.
                                m_DownloadList.RemoveAt(i--);
                                downloadTask.Future.Resolve(downloadTask.Download);    
                                break;
                        }
                    }
                    catch(Exception exception)
                    {
                        // The error is logged and the loop goes on to the next index rather than
                        // stopping.
                        Debug.LogError($"FileSystemDownloader: Exception during download processing: {exception}");
                    }
                }

                // Waits for the next frame; once the token is cancelled, the loop ends here.
                await UniTask.Yield(cancellationToken);
            }
        }

        class DownloadTask
        {
            public Future<Download> Future;    // Used to construct downloaded data
            public Download Download;          // Holds downloaded data

            public UnityEngine.WWW InternalRequest;
            public int RetryCount;
        }

        Future<Download> IDownloader.LoadAsync(Uri uri, in IDownloader.Options options, Action<Future<Download>> callback)
        {
            return LoadAsync(uri, in options, callback);
        }
    }
}
