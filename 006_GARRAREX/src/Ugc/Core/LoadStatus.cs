namespace Ugc.Core
{
	/// <summary>
	/// Where a piece of UGC data is in its loading: not asked for, on its way, there, or failed.
	/// </summary>
	public enum LoadStatus
	{
		DEFAULT,
		NOT_LOADED,
		LOADING,
		READY,
		FAILED
	}
}
