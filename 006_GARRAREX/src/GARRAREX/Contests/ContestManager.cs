using GARRAREX.WebService;

namespace GARRAREX.Contests
{
	/// <summary>
	/// Asks the server for the fashion contest list ahead of the fashion screens, which read it
	/// through FashionManager.
	/// </summary>
	public class ContestManager
	{
		private static ContestManager s_Instance;

		public static ContestManager Instance => s_Instance ?? (s_Instance = new ContestManager());

		/// <summary>The last request for the list; null until GetContestList is called.</summary>
		public IWebRequest ContestListRequest { get; private set; }

		public IWebRequest GetContestList()
		{
			ContestListRequest = WebServices.FashionContestList();
			return ContestListRequest;
		}
	}
}
