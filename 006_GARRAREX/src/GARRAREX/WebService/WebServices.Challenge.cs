using System.Collections.Generic;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		/// <summary>The project's challenges in tiers, each with whether the player completed it, and the server's challenge version.</summary>
		public static IWebRequest ChallengeList(string project, int version)
		{
			return Submit("challenge/1/challenge/1/list", new Dictionary<string, object> { { "project", project }, { "version", version } });
		}
	}
}
