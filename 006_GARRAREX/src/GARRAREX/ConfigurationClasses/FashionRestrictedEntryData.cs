using System;
using System.Collections.Generic;
using GARRAREX.Contests;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.ConfigurationClasses
{
	/// <summary>
	/// The "FashionContest" configuration: the outfit each gender starts a contest in (slot to
	/// item, "female_default_setup" and "male_default_setup") and the rules an outfit of a contest
	/// that does not allow unclothed avatars must meet ("outfit_rules"), and the fashion level each
	/// contest tier opens at ("tier_locks": tier name to { "fashion_level" }). With
	/// "alternative_vote", voting shows no winner: the pick is always celebrated.
	/// </summary>
	public class FashionRestrictedEntryData
	{
		public Dictionary<string, string> FemaleDefaultSetup = new Dictionary<string, string>();
		public Dictionary<string, string> MaleDefaultSetup = new Dictionary<string, string>();
		public FashionBasicOutfitRules OutfitRules = new FashionBasicOutfitRules();
		public Dictionary<eContestLevel, FashionTierLocking> TierLocks = new Dictionary<eContestLevel, FashionTierLocking>();
		public bool AlternativeVote;

		public void Deserialise(Dictionary<string, object> data)
		{
			FemaleDefaultSetup = ReadSetup(data, "female_default_setup");
			MaleDefaultSetup = ReadSetup(data, "male_default_setup");
			data.GetValidEntry("alternative_vote", out AlternativeVote);
			OutfitRules = new FashionBasicOutfitRules();
			if (data.GetValidEntry("outfit_rules", out Dictionary<string, object> rules))
			{
				OutfitRules.Deserialise(rules);
			}
			TierLocks = new Dictionary<eContestLevel, FashionTierLocking>();
			if (data.GetValidEntry("tier_locks", out Dictionary<string, object> tierLocks))
			{
				foreach (KeyValuePair<string, object> tierLock in tierLocks)
				{
					if (Enum.TryParse(tierLock.Key, true, out eContestLevel level) && tierLock.Value is Dictionary<string, object> lockData)
					{
						FashionTierLocking locking = new FashionTierLocking();
						lockData.GetValidEntry("fashion_level", out locking.FashionLevel);
						TierLocks[level] = locking;
					}
				}
			}
		}

		private static Dictionary<string, string> ReadSetup(Dictionary<string, object> data, string key)
		{
			Dictionary<string, string> setup = new Dictionary<string, string>();
			if (data.GetValidEntry(key, out Dictionary<string, object> slots))
			{
				foreach (KeyValuePair<string, object> slot in slots)
				{
					if (slot.Value is string item)
					{
						setup[slot.Key] = item;
					}
				}
			}
			return setup;
		}
	}
}
