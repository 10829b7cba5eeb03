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
	}
}
