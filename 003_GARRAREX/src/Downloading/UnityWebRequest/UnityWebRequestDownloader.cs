/*
 * Adapts a UnityWebRequest-based downloader to IDownloader for the http and https schemes.
 * LoadConfiguration ignores its settings, and the explicit interface LoadAsync forwards unchanged
 * to the class's own LoadAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using GARRAREX.Async;

namespace GARRAREX.Downloading.UnityWebRequest
{
	public partial class UnityWebRequestDownloader : IDownloader
	{
		#region Variables

		/// <summary>
		/// State carried through one request, including its retry count.
		/// </summary>
		private class DownloadTask
		{
			public UniTaskCompletionSource<Download> CompletionSource;
			public CancellationToken CancellationToken;
			public Download Download;
			public UnityEngine.Networking.UnityWebRequest InternalRequest;
			public int RetryCount;
		}

		#endregion

		public string[] SupportedProtocols { get { return new string[] { "http", "https" }; } }

		public void LoadConfiguration(IDictionary<string, object> configuration)
		{
		}

		Future<Download> IDownloader.LoadAsync(Uri uri, in IDownloader.Options options, Action<Future<Download>> callback)
		{
			return LoadAsync(uri, options, callback);
		}
	}
}
