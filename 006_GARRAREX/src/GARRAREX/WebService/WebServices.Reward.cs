using System.Collections.Generic;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		/// <summary>The reward wheel's configuration for the scope (login, shop, …).</summary>
		public static IWebRequest RewardSpinnerConfig(Reward.Wheel.eScope scope)
		{
			return Submit("reward/1/spinner/1/config", new Dictionary<string, object> { { "scope", scope.ToString() } });
		}

		/// <summary>Spins the scope's wheel of that type; the answer holds the prize ("prize_index", "balance_update", "balance") and the wheel that follows.</summary>
		public static IWebRequest RewardSpinnerClaim(Reward.Wheel.eScope scope, string type)
		{
			return Submit("reward/1/spinner/1/claim", new Dictionary<string, object> { { "scope", scope.ToString() }, { "type", type } });
		}

		/// <summary>The player's daily bonus weeks: which day is today and the state of each day's reward.</summary>
		public static IWebRequest DailyBonusGet()
		{
			return Submit("reward/1/dailybonus/1/get", null);
		}

		/// <summary>Claims a day of this week's daily bonus; the answer holds the reward ("balance_update", "items") and the "balance" after it.</summary>
		public static IWebRequest DailyBonusClaim(int week, int day)
		{
			return Submit("reward/1/dailybonus/1/claim", new Dictionary<string, object> { { "week", week }, { "day", day } });
		}
	}
}
