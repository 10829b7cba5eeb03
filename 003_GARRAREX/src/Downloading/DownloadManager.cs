/*
 * Routes downloads by URI scheme to registered IDownloader instances and keeps running download
 * statistics. The constructor registers a file-system downloader and a BestHTTP downloader that
 * share one cancellation token, which is cancelled when the service is unregistered. LoadAsync
 * picks the downloader for the scheme, and LoadConfiguration passes settings to each distinct
 * downloader once. DownloadStat accumulates per-type, per-file and overall totals that
 * GenerateStat writes out as CSV, and both the downloaders' statistics events and DownloadStat
 * raise OnFileDownloaded.
 */
using GARRAREX.Async;
using GARRAREX.Utils;
using Cysharp.Text;
using System;
using System.Text;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Threading;

namespace GARRAREX.Downloading
{
	[ServiceImplementation]
	public sealed class DownloadManager : IOnServiceUnregistered
	{
		#region Variables
		/// <summary>
		/// Per-extension tally of the number of downloads and their summed bytes; ToString yields
		/// the two CSV columns, for example "3,2048".
		/// </summary>
		public class FileData {
			public int m_Total;
			public long m_TotalBytes;

			public override string ToString()
			{
				return ZString.Format("{0},{1}", m_Total, m_TotalBytes);
			}
		}
		#endregion

		private readonly CancellationTokenSource m_CancellationTokenSource;
		private readonly KeyValueEnumerableDictionary<string, IDownloader> m_DownloaderList = new KeyValueEnumerableDictionary<string, IDownloader>();
		private readonly object m_lock = new object();

		Dictionary<string, FileData> m_FileTypes = null;
		Dictionary<string, long> m_FileList = null;
		int m_TotalFilesDownloaded = 0;
		long m_TotalBytesDownloaded = 0;
		long m_MaxFileSize = 0;
		/// <summary>
		/// Starts at long.MaxValue so the first positive size becomes the minimum; GenerateStat
		/// prints long.MaxValue if no positive size was recorded.
		/// </summary>
		long m_MinFileSize = long.MaxValue;
		public bool IsSaveStatsAvailable { get; set; } = true;

		public Dictionary<string, FileData> FileTypes { get { return m_FileTypes; } }
		public Dictionary<string, long> FileList { get { return m_FileList; } }
		public int TotalFilesDownloaded { get { return m_TotalFilesDownloaded; } }
		public long TotalBytesDownloaded { get { return m_TotalBytesDownloaded; } }

		public event DownloaderStatistics.OnFileDownloadedHandler OnFileDownloaded;

		#region Methods
		public void AllowDownloadStats(bool enable)
		{
			IsSaveStatsAvailable = enable;
		}

		public DownloadManager()
		{
			m_CancellationTokenSource = new CancellationTokenSource();
			// Registration order matters, because a protocol already claimed by an earlier
			// downloader is not taken over by a later one.
			RegisterDownloader(new FileSystem.FileSystemDownloader(m_CancellationTokenSource.Token));
			RegisterDownloader(new BestHTTP.BestHTTPDownloader(m_CancellationTokenSource.Token));
			m_FileTypes = new Dictionary<string, FileData>();
			m_FileList = new Dictionary<string, long>();
		}

		void IOnServiceUnregistered.OnUnregisteredFromServiceLocator(ServiceLocator serviceLocator)
		{
			// Cancels the token that every downloader built in the constructor was given.
			m_CancellationTokenSource.Cancel();
		}
		#endregion

		private void RegisterDownloader(IDownloader downloader)
		{
			if(downloader == null)
			{
				throw new ArgumentNullException(nameof(downloader));
			}

			bool registeredHandler = false;

			for(int i = 0; i < downloader.SupportedProtocols.Length; ++i)
			{
				string protocol = downloader.SupportedProtocols[i];

				// The first registration for a protocol wins, and a duplicate only logs a warning.
				if(!m_DownloaderList.ContainsKey(protocol))
				{
					m_DownloaderList.Add(protocol, downloader);
					registeredHandler = true;
				}
				else
				{
					LogService.LogWarning(ZString.Format("DownloadManager::RegisterDownloader - Downloader already registered for {0}", protocol));
				}
			}

			// Subscribes only if this downloader took at least one protocol, forwarding its
			// file-downloaded events to OnFileDownloaded.
			if(registeredHandler)
			{
				downloader.GetStatistics().OnFileDownloadedEvent += (url, bytesDownloaded, duration) => OnFileDownloaded?.Invoke(url, bytesDownloaded, duration);
			}
		}

		public bool UnregisterDownloader(string protocol)
		{
			return m_DownloaderList.Remove(protocol);
		}

		public bool GetDownloader<T>(string protocol, out T downloader) where T : class, IDownloader
		{
			bool success = false;
			downloader = default;

			if(!string.IsNullOrEmpty(protocol))
			{
				lock(m_lock)
				{
					if(m_DownloaderList.TryGetValue(protocol, out IDownloader value))
					{
						// The out value is null and the result false when the protocol is empty,
						// unregistered, or its downloader is not a T.
						downloader = value as T;
						success = (downloader != null);
					}
				}
			}

			return success;
		}

		public void LoadConfiguration(IDictionary<string, object> lConfiguration)
		{
			HashSet<IDownloader> uniqueDownloaders = new HashSet<IDownloader>();

			foreach(var downloader in m_DownloaderList)
			{
				var fileDownload = downloader.Value;

				// The HashSet skips a downloader already seen under another protocol key, so each
				// downloader is configured only once.
				if(uniqueDownloaders.Add(fileDownload))
				{
					fileDownload.LoadConfiguration(lConfiguration);
				}
			}
		}

		public Future<Download> LoadAsync(Uri uri, in IDownloader.Options options = default, Action<Future<Download>> callback = null)
		{
			// An unsupported scheme throws here instead of rejecting a future.
			if(!m_DownloaderList.TryGetValue(uri.Scheme, out var downloader))
			{
				throw new Exception("protocol not supported");
			}

			return downloader.LoadAsync(uri, in options, callback);
		}

		public Future<Download> LoadAsync(string url, in IDownloader.Options options = default, Action<Future<Download>> callback = null)
		{
			// Relative or unparseable strings such as "assets/a.png" yield an already rejected
			// future, with the callback handed to Future.Create.
			if(!Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out Uri uri) || !uri.IsAbsoluteUri)
			{
				var future = Future<Download>.Create(callback);

				future.Reject(new Exception("invalid url"));

				return future;
			}

			return LoadAsync(uri, in options, callback);
		}

		/// <summary>
		/// As LoadAsync(url, default, callback), for callers that hand in an OnDownloadLoaded.
		/// </summary>
		public Future<Download> LoadAsync(string url, OnDownloadLoaded onLoaded)
		{
			// Wraps onLoaded in an Action of the same signature; null means no callback.
			return LoadAsync(url, default, onLoaded != null ? new Action<Future<Download>>(onLoaded) : null);
		}

		public void GenerateStat(string lProtocol)
		{
			IDownloader downloader = null;
			// Writes nothing unless a downloader is registered for lProtocol, though the figures
			// written are totals over all downloads.
			if (!GetDownloader(lProtocol, out downloader))
			{
				return;
			}

			StringBuilder aStatistics = new StringBuilder(1024);
			aStatistics.AppendFormat("Total Files Downloaded,{0}",m_TotalFilesDownloaded).AppendLine();
			aStatistics.AppendFormat("Total Bytes Downloaded,{0}", m_TotalBytesDownloaded).AppendLine();
			aStatistics.AppendFormat("Maximum File Size,{0}",m_MaxFileSize).AppendLine();
			aStatistics.AppendFormat("Minimum File Size,{0}", m_MinFileSize).AppendLine().AppendLine();
			aStatistics.Append("File Type, Total Downloaded, Total Bytes").AppendLine();
			foreach (var pair in m_FileTypes)
			{
				aStatistics.AppendFormat("{0},{1}", pair.Key, pair.Value.ToString()).AppendLine();
			}

			aStatistics.AppendLine().Append("File Name, Bytes").AppendLine();
			foreach (var pair in m_FileList)
			{
				aStatistics.AppendFormat("{0},{1}", pair.Key, pair.Value).AppendLine();
			}

			// Overwrites DownloadStat.csv under Application.persistentDataPath on each call.
			File.WriteAllText(ZString.Format("{0}/DownloadStat.csv", Application.persistentDataPath), aStatistics.ToString());
		}

		public void DownloadStat(string url, long bytesDownloaded, long duration)
		{
			if(!string.IsNullOrEmpty(url))
			{
				// The file type is the text after the last '.', then after the last '-':
				// "a.bundle-v2" gives "v2", and a URL ending in '.' gives an empty type that is
				// not tallied.
				string[] aSplit = url.Split('.');
				string aFileType = aSplit[aSplit.Length - 1];
				if (aFileType.Contains("-"))
				{
					var splitType = aFileType.Split('-');
					aFileType = splitType[splitType.Length-1];
				}

				if (aFileType != string.Empty)
				{
					if (!m_FileTypes.ContainsKey(aFileType))
					{
						m_FileTypes.Add(aFileType, new FileData());
					}
					m_FileTypes[aFileType].m_Total++;
					m_FileTypes[aFileType].m_TotalBytes += bytesDownloaded;
				}

				// Only the first size recorded for a URL is kept.
				if(!m_FileList.ContainsKey(url))
				{ 
					m_FileList.Add(url, bytesDownloaded);
				}
			}

			// Zero or negative sizes count as a file but leave the byte total and the size bounds
			// unchanged.
			if (bytesDownloaded > 0)
			{
				if (bytesDownloaded > m_MaxFileSize)
				{
					m_MaxFileSize = bytesDownloaded;
				}

				if (bytesDownloaded < m_MinFileSize)
				{
					m_MinFileSize = bytesDownloaded;
				}

				m_TotalBytesDownloaded += bytesDownloaded;
			}

			m_TotalFilesDownloaded++;

			OnFileDownloaded?.Invoke(url, bytesDownloaded, duration);
		}
	}
}
