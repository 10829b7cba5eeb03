/*
 * Builds a reward either from given amounts or from the server's reward dictionary, reading each
 * field only when present. The Has properties then tell the panel which parts to show. Absent
 * fields leave Balance, XpRewardDict and CustomRewardList null, ItemList empty and XP zero.
 */
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX
{
	/// <summary>
	/// A reward as the award panel shows it: currencies ("balance_update"), shop items ("items"),
	/// XP ("xp") and XP of other kinds ("xp_rewards": kind to amount), and custom rewards
	/// ("custom_rewards": "message" and "icon_url").
	/// </summary>
	public class BaseReward
	{
		public class CustomReward
		{
			public string Message;
			public string IconUrl;
		}

		public Balance Balance { get; }
		public List<string> ItemList { get; } = new List<string>();
		public int XP { get; }
		public Dictionary<string, int> XpRewardDict { get; }
		public List<CustomReward> CustomRewardList { get; }

		/// <summary>
		/// A balance of all zeros counts as none, e.g. "balance_update" with coins 0 and gems 0.
		/// </summary>
		public bool HasBalance => Balance != null && Balance.IsPositive;
		public bool HasItemList => ItemList.Count > 0;
		public bool HasXP => XP > 0;

		public BaseReward(Balance balance, List<string> items, int xp)
		{
			Balance = balance;
			if (items != null)
			{
				ItemList.AddRange(items);
			}
			XP = xp;
		}

		public BaseReward(Dictionary<string, object> data)
		{
			if (data == null)
			{
				// Null data gives an empty reward: no balance, no items, XP 0, both dictionaries
				// null.
				return;
			}

			if (data.GetValidEntry("balance_update", out Dictionary<string, object> balance))
			{
				Balance = new Balance(balance);
			}
			if (data.GetValidEntry("items", out string[] items))
			{
				ItemList.AddRange(items);
			}
			data.GetValidEntry("xp", out int xp);
			XP = xp;
			if (data.GetValidEntry("xp_rewards", out Dictionary<string, object> xpRewards))
			{
				XpRewardDict = new Dictionary<string, int>();
				foreach (KeyValuePair<string, object> xpReward in xpRewards)
				{
					// Each kind is read again as an int; a kind whose amount does not read so is
					// left out.
					if (xpRewards.GetValidEntry(xpReward.Key, out int amount))
					{
						XpRewardDict[xpReward.Key] = amount;
					}
				}
			}
			if (data.GetValidEntry("custom_rewards", out Dictionary<string, object>[] customRewards))
			{
				CustomRewardList = new List<CustomReward>();
				foreach (Dictionary<string, object> customReward in customRewards)
				{
					CustomReward reward = new CustomReward();
					customReward.GetValidEntry("message", out reward.Message);
					customReward.GetValidEntry("icon_url", out reward.IconUrl);
					// Each entry is added, even one lacking "message" or "icon_url".
					CustomRewardList.Add(reward);
				}
			}
		}
	}
}
