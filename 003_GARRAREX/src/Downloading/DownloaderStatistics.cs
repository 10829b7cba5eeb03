/*
 * Holds one timeline, eight counters and one gauge per downloader, registered with TelemetrySystem
 * under names prefixed by className, and derives rates from them. Each rate divides a counter by
 * Attempt. SignalFileDownloaded is how a file-downloaded event reaches subscribers such as
 * DownloadManager, which relays it.
 */
using GARRAREX.Telemetry;
using GARRAREX.Utils;

namespace GARRAREX.Downloading
{
	public class DownloaderStatistics
	{
		public delegate void OnFileDownloadedHandler(string url, long fileSize, long downloadTime);

		//---| Events |---

		public event OnFileDownloadedHandler OnFileDownloadedEvent;

		//---| Public Members |---

		public readonly Timeline Timeline;
		/// <summary>
		/// Denominator of every rate property below; Reset clears it along with the outcome
		/// counters.
		/// </summary>
		public readonly Counter Attempt;
		public readonly Counter NotFound;
		public readonly Counter Success;
		public readonly Counter BytesDownloaded;
		public readonly Counter NotModified;
		public readonly Counter ServerError;
		public readonly Counter ConnectionError;
		public readonly Counter CRCMismatch;
		public readonly Gauge DownloadedBitRate;

		//---| Properties |---
		public float SuccessRate { get { return (float)Success.GetValue () / (float)Attempt.GetValue (); } }
		/// <summary>
		/// Like SuccessRate, these float divisions give NaN (0/0) or infinity rather than throwing
		/// when Attempt is zero.
		/// </summary>
		public float CRCMismatchRate { get { return (float)CRCMismatch.GetValue () / (float)Attempt.GetValue (); } }
		public float NotModifiedRate { get { return (float)NotModified.GetValue () / (float)Attempt.GetValue (); } }
		public float NotFoundRate { get { return (float)NotFound.GetValue () / (float)Attempt.GetValue (); } }
		public float ServerErrorRate { get { return (float)ServerError.GetValue () / (float)Attempt.GetValue (); } }
		public float ConnectionErrorRate { get { return (float)ConnectionError.GetValue () / (float)Attempt.GetValue (); } }
		/// <summary>
		/// Reads the gauge value as a byte count and converts it with DataUtils to
		/// DataUnit.MEGABYTES.
		/// </summary>
		public float DownloadMbps { get { return (float)DataUtils.GetSizeFromBytes((double)DownloadedBitRate.GetValue(), DataUnit.MEGABYTES); } }

		//---| Methods |---

		public DownloaderStatistics(string className)
		{
			// Names are derived from className, so "Http" gives "Http.Attempt" and "Http.Success",
			// while the timeline takes className itself.
			Timeline = TelemetrySystem.Timeline(className);
			Attempt = TelemetrySystem.Counter (className + ".Attempt");
			Success = TelemetrySystem.Counter (className + ".Success");
			NotFound = TelemetrySystem.Counter (className + ".NotFound");
			NotModified = TelemetrySystem.Counter (className + ".NotModified");
			ServerError = TelemetrySystem.Counter (className + ".ServerError");
			ConnectionError = TelemetrySystem.Counter (className + ".ConnectionError");
			CRCMismatch = TelemetrySystem.Counter (className + ".CRCMismatch");
			BytesDownloaded = TelemetrySystem.Counter(className + ".BytesDownloaded");
			DownloadedBitRate = TelemetrySystem.Gauge(className + ".DownloadedBitRate");
		}

		public void SignalFileDownloaded(string url, long fileSize, long downloadTime)
		{
			OnFileDownloadedEvent?.Invoke(url, fileSize, downloadTime);
		}

		public void Reset()
		{
			// BytesDownloaded and DownloadedBitRate are not reset here.
			Attempt.Reset ();
			NotFound.Reset ();
			NotModified.Reset ();
			ServerError.Reset ();
			ConnectionError.Reset ();
			Success.Reset ();
			CRCMismatch.Reset ();
		}
	}
}
