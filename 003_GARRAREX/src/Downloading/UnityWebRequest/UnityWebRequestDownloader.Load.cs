/*
 * Runs each load as an async loop that is not awaited. LoadAsync creates the future and a
 * DownloadTask. RunAsync sends a GET, checks for cancellation once per player-loop yield, and
 * passes each finished request to Finish. Finish records the outcome in the Download and in the
 * statistics shared by all loads, and reports whether another attempt is worthwhile. When the loop
 * ends, the future is resolved with the last attempt's Download whatever its state. Cancellation
 * aborts the request and cancels the task's completion source instead.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using GARRAREX.Async;
using UnityEngine.Networking;

namespace GARRAREX.Downloading.UnityWebRequest
{
	/// <summary>
	/// Downloads over the engine's UnityWebRequest, one request per load, with up to
	/// MAX_RETRY_COUNT retries on connection and server errors. Status codes map to Download
	/// states as in BestHTTPDownloader.
	/// </summary>
	public partial class UnityWebRequestDownloader
	{
		/// <summary>
		/// Counts retries after the first attempt, so a load makes at most four requests:
		/// RetryCount reaches 1, 2 and 3 on retriable failures, and the fourth failure makes it 4,
		/// which exceeds 3 and ends the loop.
		/// </summary>
		private const int MAX_RETRY_COUNT = 3;

		/// <summary>
		/// One set of counters for every load made by this instance; Finish only ever increments
		/// them.
		/// </summary>
		private readonly DownloaderStatistics m_Statistics = new DownloaderStatistics(nameof(UnityWebRequestDownloader));
		/// <summary>
		/// Fixed at construction and checked by every load, alongside the cancelled flag on the
		/// load's own future.
		/// </summary>
		private readonly CancellationToken m_CancellationToken;

		public UnityWebRequestDownloader(CancellationToken cancellationToken = default)
		{
			m_CancellationToken = cancellationToken;
		}

		public DownloaderStatistics GetStatistics()
		{
			return m_Statistics;
		}

		/// <summary>
		/// Returns at once with an unsettled future; RunAsync settles it later, on the context it
		/// resumes on after each UniTask.Yield.
		/// </summary>
		public Future<Download> LoadAsync(Uri uri, in IDownloader.Options options = default, Action<Future<Download>> callback = null)
		{
			var lFuture = Future<Download>.Create(callback);
			var lTask = new DownloadTask
			{
				CompletionSource = new UniTaskCompletionSource<Download>(),
				CancellationToken = m_CancellationToken,
				Download = new Download(uri),
				RetryCount = 0
			};
			// Started without awaiting so the caller gets the future immediately.
			RunAsync(lTask, options.ETag, lFuture).Forget();
			return lFuture;
		}

		private async UniTaskVoid RunAsync(DownloadTask lTask, string lETag, Future<Download> lFuture)
		{
			// Each pass is one attempt. The state returns to WAITING and a fresh request is built,
			// because the previous request was disposed at the end of its pass.
			while (true)
			{
				m_Statistics.Attempt.Increment(1);
				lTask.Download.DownloadState = Download.State.WAITING;
				lTask.InternalRequest = UnityEngine.Networking.UnityWebRequest.Get(lTask.Download.URI);
				if (!string.IsNullOrEmpty(lETag))
				{
					// Lets a server whose body is unchanged answer 304, which Finish turns into
					// NOT_MODIFIED with no data.
					lTask.InternalRequest.SetRequestHeader("If-None-Match", lETag);
				}

				UnityWebRequestAsyncOperation lOperation = lTask.InternalRequest.SendWebRequest();
				while (!lOperation.isDone)
				{
					if (lFuture.IsCancelled || lTask.CancellationToken.IsCancellationRequested)
					{
						// Abort comes before Dispose so the transfer stops before the request's
						// native resources are released.
						lTask.InternalRequest.Abort();
						lTask.InternalRequest.Dispose();
						lTask.CompletionSource.TrySetCanceled();
						return;
					}
					await UniTask.Yield();
				}

				// Finish reads result, responseCode, headers and data from the request, so it must
				// run before Dispose.
				bool lRetry = Finish(lTask);
				lTask.InternalRequest.Dispose();
				lTask.InternalRequest = null;
				// The increment happens before the comparison. A 503 on every try gives RetryCount
				// values 1, 2, 3 and then 4, and the fourth value stops the loop.
				if (!lRetry || ++lTask.RetryCount > MAX_RETRY_COUNT)
				{
					break;
				}
			}

			// The Download keeps the state of its last attempt; after four connection errors, for
			// example, the future resolves with CONNECTION_ERROR rather than being rejected.
			lTask.CompletionSource.TrySetResult(lTask.Download);
			lFuture.Resolve(lTask.Download);
		}

		/// <summary>
		/// Stores the outcome; true when the error is worth another attempt.
		/// </summary>
		private bool Finish(DownloadTask lTask)
		{
			UnityEngine.Networking.UnityWebRequest lRequest = lTask.InternalRequest;
			// Checked first because a connection error carries no usable status code.
			if (lRequest.result == UnityEngine.Networking.UnityWebRequest.Result.ConnectionError)
			{
				m_Statistics.ConnectionError.Increment(1);
				lTask.Download.DownloadState = Download.State.CONNECTION_ERROR;
				lTask.Download.ErrorMsg = lRequest.error;
				return true;
			}

			long lStatusCode = lRequest.responseCode;
			// Groups codes by hundreds: 404 / 100 is 4 and 503 / 100 is 5. The when clauses then
			// pick out single codes inside a group.
			switch (lStatusCode / 100)
			{
				case 2:
					string lETag = lRequest.GetResponseHeader("ETag");
					if (!string.IsNullOrEmpty(lETag))
					{
						lTask.Download.ETag = lETag;
					}
					// The download handler may be null, so Data can be null and BytesDownloaded
					// then grows by 0.
					lTask.Download.Data = lRequest.downloadHandler?.data;
					m_Statistics.BytesDownloaded.Increment(lTask.Download.Data?.Length ?? 0);
					m_Statistics.Success.Increment(1);
					lTask.Download.DownloadState = Download.State.SUCCESS;
					return false;
				case 3 when lStatusCode == 304:
					m_Statistics.NotModified.Increment(1);
					lTask.Download.DownloadState = Download.State.NOT_MODIFIED;
					return false;
				// 401 and 403 are counted under the same NotFound statistic as 404 but are marked
				// NOT_PERMITTED.
				case 4 when lStatusCode == 401 || lStatusCode == 403:
					m_Statistics.NotFound.Increment(1);
					lTask.Download.DownloadState = Download.State.NOT_PERMITTED;
					return false;
				case 4 when lStatusCode == 404:
					m_Statistics.NotFound.Increment(1);
					lTask.Download.DownloadState = Download.State.NOT_FOUND;
					return false;
				case 5:
					m_Statistics.ServerError.Increment(1);
					lTask.Download.DownloadState = Download.State.SERVER_ERROR;
					lTask.Download.ErrorMsg = "Response Status Code - " + lStatusCode;
					return true;
				// Any other code, such as 302, 400 or 0, is final with UNKNOWN_ERROR and no retry.
				default:
					lTask.Download.DownloadState = Download.State.UNKNOWN_ERROR;
					lTask.Download.ErrorMsg = "Response Status Code - " + lStatusCode;
					return false;
			}
		}
	}
}
