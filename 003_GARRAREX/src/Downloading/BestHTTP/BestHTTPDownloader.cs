/*
 * Downloads http and https resources through BestHTTP using a state machine that advances once per
 * frame. LoadAsync only queues a DownloadTask under the write lock and returns its Future, and
 * RunLoop, started by the constructor, advances every queued task once per frame. A task moves
 * from INITIAL to QUEUED once it claims a free bit in m_DownloadChannelMask, which caps
 * concurrency, and then to WAITING once its request is sent. ProcessResponse and
 * RetryOrFailDownload turn the response or the failure into a final state, or send the task back
 * to QUEUED. In a final state RunLoop logs the task, plots a timeline event, frees its request and
 * channel, removes it and resolves the Future.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using BestHTTP;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using UnityEngine;
using GARRAREX.Async;
using GARRAREX.Telemetry;
using GARRAREX.Telemetry.Utils;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.Utils.Hashing;

namespace GARRAREX.Downloading.BestHTTP
{
	public sealed class BestHTTPDownloader : IDownloader
	{
		/// <summary>
		/// Static hook that receives every newly created request before the ETag header is set and
		/// the request is sent.
		/// </summary>
		public static Action<global::BestHTTP.HTTPRequest> ValmetixPrepareRequest;

		private const int MAX_CONCURRENT_DOWNLOAD = 8;
		private const int MAX_RETRY_COUNT = 3;

		public string[] SupportedProtocols => new[] { "http", "https" };

		private readonly ReaderWriterLockSlim m_RWLock;
		private readonly List<DownloadTask> m_DownloadList;
		private readonly DownloaderStatistics m_Statistics;
		private readonly AggregateBitRateMeter m_AggregateDownloadBitRateMeter;
		/// <summary>
		/// Raised from RunLoop with the URL, the bytes received so far, the total length reported
		/// by BestHTTP, and the speed in kilobits per second.
		/// </summary>
		public Action<string, long, long, float> OnDownloadProgress;

		//configuration
		private int m_MinAcceptableTransferRate = DataUtils.GetSizeInBytes(16, DataUnit.KILOBYTES);
		private int m_MaxDurationBelowAcceptableTransferRate = (int)TimeUnit.SECONDS.ToMilliseconds(15);
		private int m_MaxConcurrentDownloads = MAX_CONCURRENT_DOWNLOAD;

		/// <summary>
		/// One bit per concurrent download slot: bit i set means channel i is in use.
		/// </summary>
		private readonly AtomicLong m_DownloadChannelMask = new AtomicLong(0);

		public BestHTTPDownloader(CancellationToken cancellationToken = default)
		{
			// Recursion is allowed, so a thread that already holds the write lock, for example
			// inside a RunLoop pass, can call LoadAsync and take it again.
			m_RWLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
			m_Statistics = new DownloaderStatistics(nameof(BestHTTPDownloader));
			m_AggregateDownloadBitRateMeter = new AggregateBitRateMeter();
			m_DownloadList = new List<DownloadTask>();
			// The loop runs until the token is cancelled, so constructing a downloader is enough
			// to start processing.
			RunLoop(cancellationToken).Forget();
		}

		public void LoadConfiguration(IDictionary<string, object> configuration)
		{
			//minimum transfer rate to check order
			configuration.GetValidEntry("min_acceptable_transfer_rate", out int lMinAcceptableTransferRate, DataUtils.GetSizeInBytes(16, DataUnit.KILOBYTES));
			configuration.GetValidEntry("max_duration_below_acceptable_transfer_rate", out int lMaxDurationBelowAcceptableTransferRate, (int)TimeUnit.SECONDS.ToMilliseconds(15));
			configuration.GetValidEntry("max_concurrent_downloads", out int lMaxConcurrentDownloads, MAX_CONCURRENT_DOWNLOAD);

			m_MinAcceptableTransferRate = lMinAcceptableTransferRate;
			m_MaxDurationBelowAcceptableTransferRate = lMaxDurationBelowAcceptableTransferRate;
			m_MaxConcurrentDownloads = lMaxConcurrentDownloads;
			// The cap keeps every channel bit inside the 64-bit mask and bounds the number of
			// parallel requests.
			if (m_MaxConcurrentDownloads > 16)
				m_MaxConcurrentDownloads = 16;
			
			LogService.Log(ZString.Format("BestHTTPDownloader:configuration [ min_acceptable_transfer_rate={0}, max_duration_below_acceptable_transfer_rate={1}, max_concurrent_downloads={2} ]", m_MinAcceptableTransferRate, m_MaxDurationBelowAcceptableTransferRate, m_MaxConcurrentDownloads));
		}

		public Future<Download> LoadAsync(Uri uri, in IDownloader.Options options = default(IDownloader.Options), Action<Future<Download>> callback = null)
		{
			if (!uri.IsWellFormedOriginalString())
			{
				// A URI whose original string is not well formed is rebuilt from its absolute form
				// with backslashes turned into forward slashes.
				uri = new Uri(uri.AbsoluteUri.Replace('\\', '/'));
			}

			DownloadTask lDownload = new DownloadTask();
			lDownload.Future = Future<Download>.Create(callback);
			lDownload.m_Download = new Download(uri);
			// -1 marks the fields as not yet set: no channel held, no request bound, and no
			// processing time recorded.
			lDownload.m_ChannelIdx = -1;
			lDownload.m_DownloadedBytes = -1;
			lDownload.m_LastProgressTimestamp = -1;
			lDownload.m_RetryCount = 0;
			lDownload.m_ExpectedCRC32 = options.CRC;
			lDownload.m_ETag = options.ETag;
			lDownload.m_Timer = Stopwatch.StartNew();
			lDownload.m_DownloadBitRateMeter = m_AggregateDownloadBitRateMeter;
			lDownload.m_ForceLogging = options.ForceLogging;
			lDownload.DownloadState = Download.State.INITIAL;

			// The write lock guards this Add against other threads; RunLoop holds it while it reads
			// and removes entries.
			m_RWLock.EnterWriteLock();
			try
			{
				m_DownloadList.Add(lDownload);
			}
			finally
			{
				m_RWLock.ExitWriteLock();
			}

			return lDownload.Future;
		}

		Future<Download> IDownloader.LoadAsync(Uri uri, in IDownloader.Options options, Action<Future<Download>> callback)
		{
			return LoadAsync(uri, options, callback);
		}

		class DownloadTask : IDisposable
		{
			/// <summary>
			/// Each task owns one Future, which is resolved once when the task leaves the list
			/// through RunLoop, except when it is cancelled.
			/// </summary>
			public Future<Download> Future;
			public int m_ChannelIdx;
			public Download m_Download;
			public HTTPRequest m_HTTPRequest;
			public long m_DownloadedBytes;
			public long m_downloadSize;
			public long m_LastProgressTimestamp;
			public int m_RetryCount;
			public uint m_ExpectedCRC32;
			public string m_ETag;
			public Stopwatch m_Timer;
			public AggregateBitRateMeter m_DownloadBitRateMeter;
			public bool m_ForceLogging;

			/// <summary>
			/// When m_ForceLogging is set, every state change is logged before it is stored on the
			/// Download.
			/// </summary>
			public Download.State DownloadState
			{
				get => m_Download.DownloadState;
				set
				{
					if (m_ForceLogging)
					{
						LogService.Log(ZString.Format("BestHTTPDownloader: Download {0} changed state from {1} to {2}", m_Download.URL, m_Download.DownloadState, value));
					}

					m_Download.DownloadState = value;
				}
			}

			public string DownloadErrorMsg
			{
				get => m_Download.ErrorMsg;
				set => m_Download.ErrorMsg = value;
			}

			public DownloadTask()
			{
				m_ChannelIdx = -1;
			}

			public void Bind()
			{
				if (m_HTTPRequest != null)
				{
					m_HTTPRequest.OnDownloadProgress += DownloadProgress;
					// Starts the byte count at zero for the new request, so the first progress
					// delta counts from the start of the transfer.
					m_DownloadedBytes = 0;
				}
			}

			private void Unbind()
			{
				if (m_HTTPRequest != null)
				{
					m_HTTPRequest.OnDownloadProgress -= DownloadProgress;
				}
			}

			private void DownloadProgress(HTTPRequest originalRequest, long downloaded, long downloadLength)
			{
				// Only the bytes received since the last callback go to the bit-rate meter, in
				// bits; for example, going from 1000 to 3000 bytes marks 16000 bits.
				long lBytesDownloaded = downloaded - m_DownloadedBytes;
				m_DownloadBitRateMeter.Mark(lBytesDownloaded * 8);
				m_downloadSize = downloadLength;
				m_DownloadedBytes = downloaded;
				if (downloadLength <= 0)
				{
					// With an unknown or zero length, progress stays at 0 instead of dividing by
					// zero; 512 of 2048 bytes gives 0.25.
					Future.Progress = 0;
				}
				else
				{
					Future.Progress = (float)downloaded / downloadLength;
				}
			}

			public void Dispose()
			{
				Unbind();
			}
		}

		private async UniTaskVoid RunLoop(CancellationToken cancellationToken = default)
		{
			while (!cancellationToken.IsCancellationRequested)
			{
				m_RWLock.EnterWriteLock();
				try
				{
				// The whole pass holds the write lock, and RemoveAt(i--) keeps the index on the
				// next element after a removal.
				for (int i = 0; i < m_DownloadList.Count; ++i)
				{
					DownloadTask lDownload = m_DownloadList[i];
					try
					{
						// A cancelled task is aborted only if its request was sent, gives back its
						// channel, and leaves the list without its Future being resolved.
						if (lDownload.Future.IsCancelled)
						{
							if (lDownload.DownloadState == Download.State.WAITING)
							{
								if (lDownload.m_HTTPRequest != null)
								{
									lDownload.m_HTTPRequest.Abort();
									lDownload.m_HTTPRequest.Dispose();
									lDownload.m_HTTPRequest = null;
								}
							}

							if (lDownload.m_ChannelIdx >= 0)
							{
								ReleaseDownloadChannel(ref lDownload, m_DownloadChannelMask);
							}

							m_DownloadList.RemoveAt(i--);
							continue;
						}

						switch (lDownload.DownloadState)
						{
							case Download.State.INITIAL:
							{
								// When no channel is free the task stays INITIAL and tries again
								// on the next frame.
								if (TryAcquireDownloadChannel(ref lDownload, m_DownloadChannelMask))
								{
									lDownload.DownloadState = Download.State.QUEUED;
								}

								break;
							}
							case Download.State.QUEUED:
							{
								// Retries also come back through QUEUED, reusing the channel they
								// already hold.
								DispatchDownloadRequest(ref lDownload);
								lDownload.DownloadState = Download.State.WAITING;
								m_Statistics.Attempt.Increment(1);
								break;
							}
							case Download.State.WAITING:
							{
								CheckHTTPRequestState(ref lDownload);

								// check for HTTP idle
								if (lDownload.m_Download.DownloadState == Download.State.WAITING && lDownload.m_HTTPRequest.State == HTTPRequestStates.Processing)
								{
									if (lDownload.m_LastProgressTimestamp < 0)
									{
										// The timestamp is taken the first time the request is
										// seen processing, and is reset only by a retry, so
										// durations are measured from that moment.
										lDownload.m_LastProgressTimestamp = UnixTime.NowUTCMilliSeconds();
									}

									long lDurationInMs = UnixTime.NowUTCMilliSeconds() - lDownload.m_LastProgressTimestamp;
									if (lDownload.m_LastProgressTimestamp > 0 && lDurationInMs > 0)
									{
										// Bytes times 8000 divided by milliseconds gives bits per
										// second, and dividing by 1024 gives kilobits per second;
										// 1,048,576 bytes over 8000 ms gives 1024. On the first
										// pass the duration is 0, so nothing is raised.
										long lTransferSpeed = lDownload.m_DownloadedBytes * 1000 * 8 / lDurationInMs / 1024;
										OnDownloadProgress?.Invoke(lDownload.m_HTTPRequest.Uri.ToString(), lDownload.m_DownloadedBytes, lDownload.m_downloadSize, lTransferSpeed);
									}

									// check connection is idle for too long
									if (lDurationInMs > m_MaxDurationBelowAcceptableTransferRate && lDownload.m_LastProgressTimestamp > 0)
									{
										// Average bytes per second: 200,000 bytes over 20,000 ms
										// gives 10,000, which is below the 16 KB default and
										// triggers a retry or failure.
										long lAvgTransferSpeed = lDownload.m_DownloadedBytes * 1000 / lDurationInMs;
										if (lAvgTransferSpeed < m_MinAcceptableTransferRate)
										{
											LogService.LogWarning(ZString.Format("BestHTTPDownloader: Download transfer rate is below acceptable threshold {0} : duration = {1}, downloaded = {2}, avg rate = {3} ", lDownload.m_HTTPRequest.Uri, lDurationInMs, lDownload.m_DownloadedBytes, lAvgTransferSpeed));
											RetryOrFailDownload(ref lDownload, Download.State.CONNECTION_ERROR, "Aborted due to connection being idle for too long (speed!)");
										}
									}
								}

								// Any state other than QUEUED or WAITING is final, so the task is
								// finished, logged and removed here.
								if (lDownload.m_Download.DownloadState != Download.State.QUEUED && lDownload.m_Download.DownloadState != Download.State.WAITING)
								{
									if (lDownload.DownloadState == Download.State.SUCCESS)
									{
										LogService.Log(ZString.Format("BestHTTPDownloader: {0} finished with status {1}", lDownload.m_Download.URL, lDownload.DownloadState));
									}
									else
									{
										LogService.LogWarning(ZString.Format("BestHTTPDownloader: {0} finished with status {1}", lDownload.m_Download.URL, lDownload.DownloadState));
									}
									
									long lNowTimestamp = UnixTime.NowUTCMilliSeconds();
									int lResponseBodySize = lDownload.m_Download.Data?.Length ?? 0;
									// The timer is restarted at each dispatch, so the plotted
									// interval covers only the last attempt; the channel index
									// serves as the timeline row.
									m_Statistics.Timeline.PlotEvent(nameof(BestHTTPDownloader), lNowTimestamp - (long)Math.Floor(lDownload.m_Timer.Elapsed.TotalMilliseconds), lNowTimestamp, lDownload.m_ChannelIdx,
										new Timeline.Attribute("url", lDownload.m_Download.URL),
										new Timeline.Attribute("state", lDownload.DownloadState),
										new Timeline.Attribute("response_body_size", lResponseBodySize),
										new Timeline.Attribute("status", lDownload.m_HTTPRequest?.State),
										new Timeline.Attribute("http_status", lDownload.m_HTTPRequest?.Response?.StatusCode),
										new Timeline.Attribute("accept_encoding", (lDownload.m_HTTPRequest?.GetFirstHeaderValue("Accept-Encoding") ?? "").Replace(", ", "#")),
										new Timeline.Attribute("content_encoding", lDownload.m_HTTPRequest?.Response?.GetFirstHeaderValue("content-encoding") ?? "none"				
									));

									// The request and response are disposed and the channel
									// released before the Future is resolved.
									DisposeHttpRequestObject(lDownload);
									ReleaseDownloadChannel(ref lDownload, m_DownloadChannelMask);
									m_DownloadList.RemoveAt(i--);
									lDownload.Future.Resolve(lDownload.m_Download);
								}

								break;
							}
							case Download.State.SUCCESS:
							case Download.State.LENGTH_MISMATCH:
							case Download.State.CRC_MISMATCH:
							case Download.State.AMZ_MD5_MISMATCH:
							case Download.State.NOT_MODIFIED:
							case Download.State.NOT_FOUND:
							case Download.State.NOT_PERMITTED:
							case Download.State.SERVER_ERROR:
							case Download.State.CONNECTION_ERROR:
							case Download.State.UNKNOWN_ERROR:
							{
								// Tasks normally leave the list in the WAITING branch, so reaching
								// this case is logged as an error, and the task is still resolved.
								LogService.LogError("BestHTTPDownloader: Download in final state still in active download list!");
								if (lDownload.m_ChannelIdx >= 0)
								{
									ReleaseDownloadChannel(ref lDownload, m_DownloadChannelMask);
								}
								m_DownloadList.RemoveAt(i--);
								lDownload.Future.Resolve(lDownload.m_Download);
								break;
							}
						}
					}
					catch (Exception lEx)
					{
						// Any exception from one task ends only that task, as UNKNOWN_ERROR, and
						// the pass continues with the remaining tasks.
						LogService.LogError(lEx);

						if (lDownload.m_ChannelIdx >= 0)
						{
							ReleaseDownloadChannel(ref lDownload, m_DownloadChannelMask);
						}

						m_DownloadList.RemoveAt(i--);
						lDownload.m_Download.DownloadState = Download.State.UNKNOWN_ERROR;
						lDownload.Future.Resolve(lDownload.m_Download);
					}
				}

				}
				finally
				{
					m_RWLock.ExitWriteLock();
				}

				m_Statistics.DownloadedBitRate.Update((long)m_AggregateDownloadBitRateMeter.GetAverageBitRate(TimeUnit.SECONDS));
				// Yields to the next frame, so every task advances at most one state per frame.
				await UniTask.Yield(cancellationToken);
			}
		}

		public DownloaderStatistics GetStatistics()
		{
			return m_Statistics;
		}
		
		/// <summary>
		/// Scans the first m_MaxConcurrentDownloads bits for a clear one and sets it atomically;
		/// with a mask of 0b0111 and eight slots, channel 3 is taken and the mask becomes 0b1111.
		/// It returns false when no bit can be set.
		/// </summary>
		private bool TryAcquireDownloadChannel(ref DownloadTask lDownload, AtomicLong downloadChannelMask)
		{
			long lDownloadChannelMask = downloadChannelMask.Value;
			for (int i = 0; i < m_MaxConcurrentDownloads; ++i)
			{
				long lBitMask = 1L << i;
				if ((lDownloadChannelMask & lBitMask) == 0)
				{
					long lNewValue = lDownloadChannelMask | lBitMask;
					if (downloadChannelMask.CompareAndSet(lDownloadChannelMask, lNewValue))
					{
						lDownload.m_ChannelIdx = i;
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Clears the task's bit with a compare-and-set loop, so a concurrent change to the mask is
		/// retried rather than lost; releasing channel 3 turns 0b1111 into 0b0111.
		/// </summary>
		private void ReleaseDownloadChannel(ref DownloadTask lDownload, AtomicLong downloadChannelMask)
		{
			long lBitMask = 1L << lDownload.m_ChannelIdx;
			long lOld, lNew;
			do
			{
				lOld = downloadChannelMask.Value;
				lNew = lOld & ~lBitMask;
			} while (!downloadChannelMask.CompareAndSet(lOld, lNew));
		}

		private static void DisposeHttpRequestObject(DownloadTask lDownload)
		{
			if (lDownload.m_HTTPRequest != null)
			{
				if (lDownload.m_HTTPRequest.Response != null)
				{
					lDownload.m_HTTPRequest.Response.Dispose();
				}

				lDownload.m_HTTPRequest.Dispose();
				lDownload.m_HTTPRequest = null;
			}
		}

		/// <summary>
		/// Each dispatch builds a fresh request, since KillConnection and DisposeHttpRequestObject
		/// drop the previous one.
		/// </summary>
		private void DispatchDownloadRequest(ref DownloadTask lDownload)
		{ 
			// Bind then sets the count to 0; the -1 only covers the gap before the request exists.
			lDownload.m_DownloadedBytes = -1;
			if (lDownload.m_ForceLogging)
			{
				LogService.LogWarning(ZString.Format("BestHTTPDownloader: DispatchDownloadRequest sending request for {0}", lDownload.m_Download.URL));
			}

			lDownload.m_HTTPRequest = new global::BestHTTP.HTTPRequest(lDownload.m_Download.URI); // funny nesting for namespaces so we can have downloader BestHTTPDownloader.BestHTTPDownloader
			ValmetixPrepareRequest?.Invoke(lDownload.m_HTTPRequest);
			lDownload.Bind();

			if (!string.IsNullOrEmpty(lDownload.m_ETag))
			{
				// Sending the known ETag lets the server answer 304, which ProcessResponse maps to
				// NOT_MODIFIED.
				lDownload.m_HTTPRequest.SetHeader("If-None-Match", lDownload.m_ETag);
			}

			lDownload.m_HTTPRequest.Send();
			lDownload.m_Timer = Stopwatch.StartNew();
		}

		/// <summary>
		/// Returns true while the request is still pending; Aborted counts as pending, so no state
		/// change happens here for an aborted request. Failures and finished requests update the
		/// task's state.
		/// </summary>
		private bool CheckHTTPRequestState(ref DownloadTask lDownload)
		{
			HTTPRequestStates lState = lDownload.m_HTTPRequest.State;
			switch (lState)
			{
				case HTTPRequestStates.Initial:
				case HTTPRequestStates.Queued:
				case HTTPRequestStates.Processing:
				case HTTPRequestStates.Aborted:
					return true;
				case HTTPRequestStates.Error:
				case HTTPRequestStates.ConnectionTimedOut:
				case HTTPRequestStates.TimedOut:
					m_Statistics.ConnectionError.Increment(1);
					lDownload.m_HTTPRequest.Abort();
					RetryOrFailDownload(ref lDownload, Download.State.CONNECTION_ERROR, "BestHTTP Request State - " + lDownload.m_HTTPRequest.State);
					return false;
				case HTTPRequestStates.Finished:
					if (lDownload.m_HTTPRequest.Response != null)
					{
						ProcessResponse(ref lDownload);
					}
					else
					{
						m_Statistics.ConnectionError.Increment(1);
						lDownload.m_HTTPRequest.Abort();
						RetryOrFailDownload(ref lDownload, Download.State.CONNECTION_ERROR, "BestHTTP Request State - Null Response");
					}
					return false;
				default:
					return false;
			}
		}

		private void ProcessResponse(ref DownloadTask lDownload)
		{
			HTTPResponse lResponse = lDownload.m_HTTPRequest.Response;
			int lStatusCode = lResponse.StatusCode;
			// The status code is grouped by its hundreds digit: 404 falls into case 4.
			switch (Mathf.FloorToInt(lStatusCode / 100.0f))
			{
				//				ok!
				case 2:
				{
					if (lDownload.m_HTTPRequest.CurrentUri.Scheme.Equals("http") && !lDownload.m_HTTPRequest.CurrentUri.IsLoopback)
					{
						LogService.LogError("Download request is not 'https://' and should be switched: " + lDownload.m_HTTPRequest.CurrentUri);
					}

					// keep old value on empty ETag
					if (lResponse.HasHeader("ETag"))
					{
						lDownload.m_Download.ETag = lResponse.GetFirstHeaderValue("ETag");
					}

					lDownload.m_Download.Data = lResponse.Data;
					if (lResponse.Data != null)
					{
						m_Statistics.BytesDownloaded.Increment(lResponse.Data.Length);
						// A zero expected CRC means no checksum was supplied, so the data is
						// accepted without one.
						if (lDownload.m_ExpectedCRC32 != 0)
						{
							// we can check CRC32
							uint lCRC32 = Crc32.Compute(lResponse.Data);
							if (lDownload.m_ExpectedCRC32 != lCRC32)
							{
								// After a CRC retry the Download keeps the CRC computed last time,
								// so if the same bytes arrive again the task ends as CRC_MISMATCH
								// with that data instead of retrying again.
								if (lDownload.m_Download.CRC32 != 0 && lDownload.m_Download.CRC32 == lCRC32)
								{
									// if we already have a file and the checksum is irrelevant we can still return data
									lDownload.m_Download.Data = lResponse.Data;
									lDownload.DownloadState = Download.State.CRC_MISMATCH;
									break;
								}

								m_Statistics.CRCMismatch.Increment(1);
								lDownload.m_Download.CRC32 = lCRC32;
								RetryOrFailDownload(ref lDownload, Download.State.CRC_MISMATCH, "CRC32 doesn't match expected CRC32");
								// This break leaves the whole status switch, so the success
								// counters and the SUCCESS state below are skipped.
								break;
							}
							else
							{
								lDownload.m_Download.CRC32 = lCRC32;
							}
						}
					}

					m_Statistics.Success.Increment(1);
					m_Statistics.SignalFileDownloaded(lDownload.m_Download.URL, lDownload.m_DownloadedBytes, lDownload.m_Timer.ElapsedMilliseconds);
					lDownload.DownloadState = Download.State.SUCCESS;
					break;
				}
				//				nope
				case 3:
				{
					if (lStatusCode == 304) // not modified
					{
						m_Statistics.NotModified.Increment(1);
						lDownload.DownloadState = Download.State.NOT_MODIFIED;
					}
					else
					{
						LogService.LogError(ZString.Format("BestHTTPDownloader :: unhandled response code - {0}", lStatusCode));
						lDownload.DownloadState = Download.State.UNKNOWN_ERROR;
						lDownload.DownloadErrorMsg = "Response Status Code - " + lStatusCode;
					}

					break;
				}
				// client error
				case 4:
				{
					switch (lStatusCode)
					{
						case 401: // unauthorized
						{
							// 401 and 403 are counted in the NotFound statistic but end as
							// NOT_PERMITTED.
							m_Statistics.NotFound.Increment(1);
							lDownload.DownloadState = Download.State.NOT_PERMITTED;
							break;
						}
						case 403: // forbidden
						{
							m_Statistics.NotFound.Increment(1);
							lDownload.DownloadState = Download.State.NOT_PERMITTED;
							break;
						}
						case 404: // not found
						{
							m_Statistics.NotFound.Increment(1);
							lDownload.DownloadState = Download.State.NOT_FOUND;
							break;
						}
						default:
						{
							LogService.LogError(ZString.Format("BestHTTPDownloader :: unhandled response code - {0}", lStatusCode));
							lDownload.DownloadState = Download.State.UNKNOWN_ERROR;
							lDownload.DownloadErrorMsg = "Response Status Code - " + lStatusCode;
							break;
						}
					}

					break;
				}
				//				server error
				case 5:
				{
					m_Statistics.ServerError.Increment(1);
					LogService.LogError(ZString.Format("BestHTTPDownloader :: unhandled response code - {0}, {1}", lStatusCode, lDownload.m_Download.URI));
					// Only server errors, connection failures, idle transfers and CRC mismatches
					// go through retries; other statuses end the task at once.
					RetryOrFailDownload(ref lDownload, Download.State.SERVER_ERROR, "Response Status Code - " + lStatusCode);
					break;
				}
				default:
				{
					LogService.LogError(ZString.Format("BestHTTPDownloader :: unhandled response code - {0}", lStatusCode));
					lDownload.DownloadState = Download.State.UNKNOWN_ERROR;
					lDownload.DownloadErrorMsg = "Response Status Code - " + lStatusCode;
					break;
				}
			}
		}

		private void RetryOrFailDownload(ref DownloadTask lDownload, Download.State lErrorState, string lErrorMessage)
		{
			LogService.LogWarning(
				ZString.Format("BestHTTPDownloader: RetryOrFailDownload\n{0}\n{1}\n{2}\nRetryCount : {3}",
					lDownload.m_Download.URI,
					lErrorState,
					lErrorMessage,
					lDownload.m_RetryCount)
			);
				
			// Resetting the timestamp restarts the idle measurement for the next attempt.
			lDownload.m_LastProgressTimestamp = -1;
			lDownload.m_DownloadedBytes = 0;
			KillConnection(lDownload);
			// The first three failures requeue the task with logging turned on; the fourth exceeds
			// MAX_RETRY_COUNT and stores the error, so there are at most four attempts.
			if (++lDownload.m_RetryCount <= MAX_RETRY_COUNT)
			{
				// Set before the state change, so the move to QUEUED is itself logged.
				lDownload.m_ForceLogging = true;
				lDownload.DownloadState = Download.State.QUEUED;
			}	
			else
			{
				lDownload.DownloadState = lErrorState;
				lDownload.DownloadErrorMsg = lErrorMessage;
			}
		}

		private static void KillConnection(DownloadTask lDownload)
		{
			if (lDownload.m_HTTPRequest != null)
			{
				lDownload.m_HTTPRequest.Abort();
				lDownload.m_HTTPRequest.Dispose();
				lDownload.m_HTTPRequest = null;
			}
		}
	}
}
