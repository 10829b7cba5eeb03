/*
 * Wraps deep-link game data as a 144-high "SocialSpot" cell keyed by its link.
 */
using static GARRAREX.Services;

namespace GARRAREX.UI.Travel
{
	public class TravelDeeplinkData : TravelSpotBase
	{
		public DeepLinkTravelGameData Data {get;}

		public TravelDeeplinkData(DeepLinkTravelGameData data) : base(data.Link)
		{
				CellIdentifier = "SocialSpot";
				CellSize = 144;
				Data = data;
		}
	}
}
