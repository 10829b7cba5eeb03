using System;
using System.Collections.Generic;
using System.Globalization;
using GARRAREX.Utils.Extensions;

namespace Brivator
{
	/// <summary>
	/// The mail a subscriber gets with a subscription's rewards: an XP boost, items (id to name)
	/// and currency amounts (currency key to amount).
	/// </summary>
	public class SubscriptionMessage
	{
		public bool XpBoostEnabled { get; private set; }

		public float XpBoostFactor { get; private set; } = 1f;

		public Dictionary<string, string> ItemsIDToNames { get; private set; } = new Dictionary<string, string>();

		/// <summary>Currency key to amount; null when the mail gives no currency.</summary>
		public Dictionary<string, int> MonetaryValues { get; private set; }

		public SubscriptionMessage(Dictionary<string, object> lData)
		{
			if (lData == null)
			{
				return;
			}
			lData.GetValidEntry("xp_boost_enabled", out bool xpBoostEnabled, false);
			XpBoostEnabled = xpBoostEnabled;
			if (lData.TryGetValue("xp_boost_factor", out object factor) && factor != null)
			{
				XpBoostFactor = Convert.ToSingle(factor, CultureInfo.InvariantCulture);
			}
			if (lData.TryGetValue("items", out object items) && items is Dictionary<string, object> itemNames)
			{
				foreach (KeyValuePair<string, object> pair in itemNames)
				{
					ItemsIDToNames[pair.Key] = pair.Value as string ?? string.Empty;
				}
			}
			if (lData.TryGetValue("monetary_values", out object values) && values is Dictionary<string, object> amounts && amounts.Count > 0)
			{
				MonetaryValues = new Dictionary<string, int>();
				foreach (KeyValuePair<string, object> pair in amounts)
				{
					MonetaryValues[pair.Key] = Convert.ToInt32(pair.Value, CultureInfo.InvariantCulture);
				}
			}
		}
	}
}
