using System.Collections.Generic;

namespace GARRAREX.WebService
{
	/// <summary>
	/// A local answer for the mystery box's odds (the debug panel's "MysteryBox/Register Mock
	/// API"): two currency prizes and one item, in the shape State_MysteryBoxOdds reads ("odds":
	/// type, value, odds as text).
	/// </summary>
	public class MysteryBoxOddsMockEndpoint : MockAPIFunction
	{
		public const string OddsRoute = "shop/1/mysterybox/1/odds";

		public override string Route => OddsRoute;

		public override Dictionary<string, object> Respond(Dictionary<string, object> parameters)
		{
			return new Dictionary<string, object>
			{
				{
					"odds", new Dictionary<string, object>[]
					{
						new Dictionary<string, object> { { "type", "coins" }, { "value", "500" }, { "odds", "0.6" } },
						new Dictionary<string, object> { { "type", "gems" }, { "value", "25" }, { "odds", "0.35" } },
						new Dictionary<string, object> { { "type", "item" }, { "value", "HDzmvSYBCs9NKEJs" }, { "odds", "0.05" } },
					}
				},
			};
		}
	}

	public static partial class WebServices
	{
		/// <summary>Answers the mystery box's odds locally (MysteryBoxOddsMockEndpoint) until deregistered.</summary>
		public static void RegisterMysteryBoxMockAPI()
		{
			RegisterMockAPIFunction(new MysteryBoxOddsMockEndpoint());
		}

		/// <summary>Asks the server for the mystery box's odds again.</summary>
		public static void DeregisterMysteryBoxMockAPI()
		{
			DeregisterMockAPIFunction(MysteryBoxOddsMockEndpoint.OddsRoute);
		}
	}
}
