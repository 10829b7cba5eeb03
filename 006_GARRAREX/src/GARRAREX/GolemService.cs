namespace GARRAREX
{
	/// <summary>
	/// The service of golem objects (the games framework's loaded models).
	/// </summary>
	public partial class GolemService
	{
		/// <summary>
		/// Whether golem bundles are kept in the disk cache; set from the remote configuration's
		/// "golem_service.caching_enabled".
		/// </summary>
		public static bool CachingEnabled { get; set; }
	}
}
