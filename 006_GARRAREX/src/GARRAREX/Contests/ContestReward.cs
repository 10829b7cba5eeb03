using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Contests
{
	/// <summary>
	/// What the player won in a contest: fashion XP ("fxp") and currencies ("balance").
	/// </summary>
	public class ContestReward
	{
		public int FXP;
		public Balance Balance;

		public bool HasFXP => FXP > 0;
		public bool HasBalance => HasFXP || (Balance != null && Balance.IsPositive);

		public ContestReward(Dictionary<string, object> data)
		{
			data.GetValidEntry("fxp", out FXP);
			data.GetValidEntry("balance", out Dictionary<string, object> balance, new Dictionary<string, object>());
			Balance = new Balance(balance);
		}
	}
}
