/* OnDemandData.cs */
using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.IAP;
using UnityEngine;

namespace Brivator
{
	public class OnDemandData
	{
		public enum eCategory
		{
			IAPv2,
			IAPMulti,
			Item,
			Info,
			Link,
			Notifications,
			Video,
			NewFeature,
		}

		// Public Properties

		public readonly eCategory Category;
		public readonly string DeepLink;
		public readonly string ContentfulID;
		public readonly string Placement;
		public readonly bool Forever;
		public readonly int Priority;
		public readonly int SessionFrequency;
		public readonly int LifetimeFrequency;
		public readonly DateTime StartDate;
		public readonly DateTime EndDate;
		public readonly Dictionary<string, object> CustomDict;

		public readonly bool IsValid;
		public bool Delete;
		public IAPOffer OverrideIAP;

		/// <summary>
		/// Every key is read with the indexer, so a missing key, an unparsable value or a "custom"
		/// entry that is not a Dictionary&lt;string, object&gt; throws and lands in the catch;
		/// fields assigned before the failure keep their values and the rest stay default.
		/// Enum.Parse here is case-sensitive, so "category" must spell a member exactly, such as
		/// "Video".
		/// </summary>
		public OnDemandData(Dictionary<string, object> dict)
		{
			// Use a try-catch since a new dictionary could contain invalid keys or types
			try
			{
				Category = (eCategory)Enum.Parse(typeof(eCategory), Convert.ToString(dict["category"]));
				DeepLink = Convert.ToString(dict["in_game_deep_link"]);
				ContentfulID = Convert.ToString(dict["contentful_id"]);
				Placement = Convert.ToString(dict["placement"]);
				Forever = Convert.ToBoolean(dict["forever"]);
				Priority = Convert.ToInt32(dict["priority"]);
				SessionFrequency = Convert.ToInt32(dict["session_frequency"]);
				LifetimeFrequency = Convert.ToInt32(dict["lifetime_frequency"]);
				// ToUniversalTime treats a parsed value whose kind is not Utc as local time and
				// shifts it to UTC, so both dates end up in UTC.
				StartDate = Convert.ToDateTime(dict["start_date"]).ToUniversalTime();
				EndDate = Convert.ToDateTime(dict["end_date"]).ToUniversalTime();
				CustomDict = (Dictionary<string, object>)dict["custom"];

				IsValid = true;

			}
			catch (Exception e)
			{
				IsValid = false;
				LogService.LogError($"ERROR: OnDemandManager population: {e.Message}");
			}
		}
	}
}
