using System.Collections.Generic;
using GARRAREX.WebService;

namespace GARRAREX.Models.Playground.Templates.AdTokens
{
	/// <summary>
	/// Asks the playground's ad token service for a token to watch a rewarded advert for coins;
	/// the answer says whether an advert may be served (see ServeService). The other rewards ask
	/// the same way on their own routes.
	/// </summary>
	public class AdWatchRewardRequest : WebRequest
	{
		private const string k_Route = "playground/1/adtoken/1/";
		private const eWebRequestType k_RequestType = eWebRequestType.RequiresSession | eWebRequestType.RawJSONContent | eWebRequestType.Microservice;

		public AdWatchRewardRequest() : this("coins")
		{
		}

		/// <summary>A token request for the reward named.</summary>
		protected AdWatchRewardRequest(string reward) : base(k_Route + reward, new Dictionary<string, object>(), k_RequestType)
		{
		}
	}

	/// <summary>A token for the advert that opens a second mystery box.</summary>
	public class AdSecondMysteryBoxOpenRequest : AdWatchRewardRequest
	{
		public AdSecondMysteryBoxOpenRequest() : base("mysterybox")
		{
		}
	}

	/// <summary>A token for the advert that shortens a build machine's time.</summary>
	public class AdBuildTimeRequest : AdWatchRewardRequest
	{
		public AdBuildTimeRequest() : base("buildtime")
		{
		}
	}

	/// <summary>A token for the advert that doubles the daily coins.</summary>
	public class AdDailyCoinsRequest : AdWatchRewardRequest
	{
		public AdDailyCoinsRequest() : base("dailycoins")
		{
		}
	}

	/// <summary>A token for the advert of the coins found in a scene.</summary>
	public class InSceneCoinRequest : AdWatchRewardRequest
	{
		public InSceneCoinRequest() : base("inscene")
		{
		}
	}
}
