using System.Collections.Generic;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		/// <summary>Checks an outfit for a contest: "valid", the "invalid_items", the "failures" ("item_id", "reason") and each requirement's "satisfied".</summary>
		public static IWebRequest FashionContestValidate(int contestId, List<string> items)
		{
			return Submit("fashion/1/contest/1/validate", new Dictionary<string, object> { { "contest_id", contestId }, { "items", items.ToArray() } });
		}

		/// <summary>Enters an outfit and its photo (PNG) into a contest; the answer holds the player's "entry".</summary>
		public static IWebRequest FashionContestSubmit(int contestId, List<string> items, byte[] image)
		{
			return Submit("fashion/1/contest/1/submit", new Dictionary<string, object>
			{
				{ "contest_id", contestId },
				{ "items", (items ?? new List<string>()).ToArray() },
				{ "image", System.Convert.ToBase64String(image) }
			});
		}

		/// <summary>Claims a signed fashion reward; the answer holds what was given and the new balances.</summary>
		public static IWebRequest FashionRewardRedeem(string signature)
		{
			return Submit("fashion/1/reward/1/redeem", new Dictionary<string, object> { { "signature", signature } });
		}
	}
}
