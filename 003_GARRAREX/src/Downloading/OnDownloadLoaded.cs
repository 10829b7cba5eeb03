using GARRAREX.Async;

namespace GARRAREX.Downloading
{
	/// <summary>Heard when a download has finished, with its future (resolved or rejected).</summary>
	public delegate void OnDownloadLoaded(Future<Download> download);
}
