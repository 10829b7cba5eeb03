/*
 * Wraps another downloader to add latency and random failures. LoadAsync queues a task, and a
 * per-frame loop started by the constructor holds each task for a random 500 to 2999 milliseconds.
 * After that wait, the loop either resolves the task's future with a fabricated Download or
 * forwards the request to the inner downloader and relays its result. A per-URI counter caps how
 * many emulated failures each URI can get. Protocols, configuration and statistics come from the
 * inner downloader, so emulated results are not counted in those statistics.
 */
using GARRAREX.Async;
using UnityEngine;
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using System.Threading;

namespace GARRAREX.Downloading.FuzzTesting
{
    public class FuzzyDownloader : IDownloader
    {
        private readonly IDownloader m_InnerDownloader;
        private readonly List<DownloadTask> m_DownloadList;
        /// <summary>
        /// Counts emulated failures per absolute URI; entries are never removed, so the counts last
        /// as long as the downloader.
        /// </summary>
        private readonly Dictionary<string, int> m_FailureDeduplicationMap;

        public string[] SupportedProtocols => m_InnerDownloader.SupportedProtocols;

        public FuzzyDownloader(IDownloader innerDownloader, CancellationToken cancellationToken = default)
        {
            m_InnerDownloader = innerDownloader ?? throw new ArgumentNullException(nameof(innerDownloader));

            m_DownloadList = new List<DownloadTask>();
            m_FailureDeduplicationMap = new Dictionary<string, int>();
            RunLoop(cancellationToken).Forget();
        }

        public void LoadConfiguration(IDictionary<string, object> configuration)
        {
            m_InnerDownloader.LoadConfiguration(configuration);
        }

        public Future<Download> LoadAsync(Uri uri, in IDownloader.Options options = default, Action<Future<Download>> callback = null)
        {
            // Nothing happens until the loop next reaches this task; the options are stored and
            // later passed to the inner downloader unchanged.
            DownloadTask downloadTask = new DownloadTask()
            {
                Future = Future<Download>.Create(callback),
                CurrentState = DownloadTask.State.INITIAL,
                Uri = uri,
                Options = options
            };
            m_DownloadList.Add(downloadTask);

            return downloadTask.Future;
        }

        public DownloaderStatistics GetStatistics()
        {
            return m_InnerDownloader.GetStatistics();
        }

        /// <summary>
        /// Returns true with a fabricated Download when a failure is emulated, and false when the
        /// request should go on to the inner downloader.
        /// </summary>
        private bool TryEmulateFailure(DownloadTask downloadTask, out Download download)
        {
            download = null;

            // When emulating a failure, we select among (NOT_FOUND), (SUCCESS), (CON_ERROR)
            int[] weights = { 70, 0, 0, 100 };
            int totalWeight = 0;
            for (int i = 0; i < weights.Length; i++)
            {
                totalWeight += weights[i];
            }

            // Weighted draw over indices with a total of 170: values 0 to 69 pick index 0, meaning
            // no failure, and values 70 to 169 pass the two zero weights and land on index 3. For
            // 120: it is not below 70, leaving 50, which skips indices 1 and 2 and is below 100,
            // so a connection error is chosen.
            int randomWeight = UnityEngine.Random.Range(0, totalWeight);
            int failureSelection;
            for (failureSelection = 0; failureSelection < weights.Length; failureSelection++)
            {
                if (randomWeight < weights[failureSelection])
                {
                    break;
                }

                randomWeight -= weights[failureSelection];
            }

            // Each failure pick for a URI raises its count. On the fourth pick the choice is
            // turned back into index 0, and because counts only grow, every later pick for that
            // URI passes through too.
            if (failureSelection > 0)
            {
                m_FailureDeduplicationMap.TryGetValue(downloadTask.Uri.AbsoluteUri, out int count);
                count++;
                m_FailureDeduplicationMap[downloadTask.Uri.AbsoluteUri] = count;

                // Limit how often a failure is emulated for the same uri to avoid a dead lock.
                if (count >= 4)
                {
                    failureSelection = 0;
                }
            }

            switch (failureSelection)
            {
                case 1: // NOT_FOUND
                    download = new Download(downloadTask.Uri);
                    download.DownloadState = Download.State.NOT_FOUND;
                    download.ErrorMsg = "Emulated timeout failure.";
                    return true;
                case 2: // SUCCESS
                    download = new Download(downloadTask.Uri);
                    download.DownloadState = Download.State.SUCCESS;
                    download.Data = new byte[5] { 0, 1, 2, 3, 4 };
                    return true;
                case 3: // CONNECTION_ERROR
                    download = new Download(downloadTask.Uri);
                    download.DownloadState = Download.State.CONNECTION_ERROR;
                    download.ErrorMsg = "Emulated network error failure.";
                    return true;
                default: // Do not emulate any failure.
                    return false;
            }
        }

        private async UniTaskVoid RunLoop(CancellationToken cancellationToken = default)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                for (int i = 0; i < m_DownloadList.Count; i++)
                {
                    DownloadTask downloadTask = m_DownloadList[i];
                    switch (downloadTask.CurrentState)
                    {
                        case DownloadTask.State.INITIAL:
                            // Random.Range with integer bounds excludes the top value, so the
                            // delay is 500 to 2999 milliseconds. It runs on unscaled time, so a
                            // changed time scale does not stretch it.
                            TimeSpan delayDuration = TimeSpan.FromMilliseconds(UnityEngine.Random.Range(500, 3000));
                            downloadTask.Delay = UniTask.Delay(delayDuration, DelayType.UnscaledDeltaTime, PlayerLoopTiming.Update, cancellationToken);
                            downloadTask.CurrentState = DownloadTask.State.DELAYING;
                            break;
                        case DownloadTask.State.DELAYING:
                            // The delay is polled through its status rather than awaited, so other
                            // tasks keep being served meanwhile.
                            if (downloadTask.Delay.Status == UniTaskStatus.Succeeded)
                            {
                                // When exiting the delayed period, switch states.
                                if (TryEmulateFailure(downloadTask, out Download emulatedDownload))
                                {
                                    downloadTask.Future.Resolve(emulatedDownload);
                                    downloadTask.CurrentState = DownloadTask.State.COMPLETED;
                                    // Removing with i-- keeps the index on the entry that shifted
                                    // into this slot.
                                    m_DownloadList.RemoveAt(i);
                                    i--;
                                }
                                else
                                {
                                    // The caller's callback stays on the outer future; the inner
                                    // request gets no callback and is polled instead.
                                    downloadTask.InnerFuture = m_InnerDownloader.LoadAsync(downloadTask.Uri, downloadTask.Options);
                                    downloadTask.CurrentState = DownloadTask.State.DOWNLOADING;
                                }
                            }
                            break;
                        case DownloadTask.State.DOWNLOADING:
                            if (downloadTask.InnerFuture.IsDone)
                            {
                                // Inner failures are passed on as rejections, while error states
                                // inside a resolved Download reach the caller as resolved futures.
                                if (downloadTask.InnerFuture.IsFailure)
                                {
                                    downloadTask.Future.Reject(downloadTask.InnerFuture.GetFailure());
                                }
                                else
                                {
                                    downloadTask.Future.Resolve(downloadTask.InnerFuture.Get());
                                }

                                downloadTask.CurrentState = DownloadTask.State.COMPLETED;
                                m_DownloadList.RemoveAt(i);
                                i--;
                            }
                            break;
                        default:
                            break;
                    }
                }

                // Waits one frame; pending delays share this token and are cancelled along with
                // the loop.
                await UniTask.Yield(cancellationToken);
            }
        }

        /// <summary>
        /// Per-request record: Delay is set on entering DELAYING and InnerFuture on entering
        /// DOWNLOADING. COMPLETED is set just before removal, so the loop never finds a task in
        /// that state.
        /// </summary>
        class DownloadTask
        {
            public enum State
            {
                INITIAL,
                DELAYING,
                DOWNLOADING,
                COMPLETED
            }

            public Future<Download> Future;
            public Future<Download> InnerFuture;
            public State CurrentState;

            public Uri Uri;
            public IDownloader.Options Options;

            public UniTask Delay;
        }

        Future<Download> IDownloader.LoadAsync(Uri uri, in IDownloader.Options options, Action<Future<Download>> callback)
        {
            return LoadAsync(uri, options, callback);
        }
    }
}
