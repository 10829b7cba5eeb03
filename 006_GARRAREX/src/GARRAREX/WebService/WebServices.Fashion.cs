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

		/// <summary>Enters an outfit and its photo (PNG) into a contest; the answer holds the player's "entry" and the "balance" after the fee.</summary>
		public static IWebRequest FashionContestSubmit(int contestId, List<string> items, byte[] image)
		{
			return Submit("fashion/1/contest/1/submit", new Dictionary<string, object>
			{
				{ "contest_id", contestId },
				{ "items", (items ?? new List<string>()).ToArray() },
				{ "image", System.Convert.ToBase64String(image) }
			});
		}

		/// <summary>Two entries of a contest for the player to judge, another pair than the one skipped where there is one ("entries"; an empty list when none is left).</summary>
		public static IWebRequest FashionVotePair(int contestId, long skipId = 0, long skipOtherId = 0)
		{
			return Submit("fashion/1/vote/1/pair", new Dictionary<string, object> { { "contest_id", contestId }, { "skip_id", skipId }, { "skip_other_id", skipOtherId } });
		}

		/// <summary>A vote for one entry over the other; the answer holds the player's "voting" progress.</summary>
		public static IWebRequest FashionVoteCast(int contestId, long entryId, long otherId)
		{
			return Submit("fashion/1/vote/1/cast", new Dictionary<string, object> { { "contest_id", contestId }, { "entry_id", entryId }, { "other_id", otherId } });
		}

		/// <summary>Collects the voting bonus: the answer holds the "bonus" ("type", "value"), the "balance" and the "voting" progress.</summary>
		public static IWebRequest FashionVoteBonus()
		{
			return Submit("fashion/1/vote/1/bonus", null);
		}

		/// <summary>The players with the most star power ("entries": "rank", "user_id", "star_power", "xp_level").</summary>
		public static IWebRequest FashionStarPowerLeaderboard()
		{
			return Submit("fashion/1/starpower/1/leaderboard", null);
		}

		/// <summary>Claims a signed fashion reward; the answer holds what was given and the new balances.</summary>
		public static IWebRequest FashionRewardRedeem(string signature)
		{
			return Submit("fashion/1/reward/1/redeem", new Dictionary<string, object> { { "signature", signature } });
		}
	}
}
