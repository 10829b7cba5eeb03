/*
 * Builds a Contest from the server's dictionary for one contest level. Each key is read with
 * GetValidEntry into a field, and nested dictionaries become ContestEntry, ContestBackdrop,
 * ContestPrerequisite, ContestPrize and ContestReward objects. The three unix-second timestamps
 * become two UTC EventDate periods that share their middle value. Optional parts that are absent
 * leave their object fields null and their lists empty.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Contests
{
	/// <summary>
	/// One level of a contest group: its entry fee, the avatars it accepts, its voting and result
	/// periods, and the player's own entry once made.
	/// </summary>
	public class Contest
	{
		/// <summary>
		/// The avatars a contest accepts.
		/// </summary>
		public enum eGender
		{
			Male,
			Female,
			Any
		}

		public int ContestID;
		public int ContestGroup;
		public eContestLevel ContestLevel;
		public string Title;
		public string Description;
		public string ImageURL;
		public int EntryFee;
		public eGender Gender;
		public bool AllowHiddenItems;
		public bool AllowUnClothedAvakins;
		public EventDate VoteDate;
		public EventDate ResultDate;
		public ContestEntry UserEntry;
		public bool HasRewardWaiting;
		public List<ContestBackdrop> BackDrops = new List<ContestBackdrop>();
		public List<string> RestrictedTags = new List<string>();
		public List<string> ExcludedTags = new List<string>();
		public List<string> DisabledIds = new List<string>();
		public List<ContestPrerequisite> RequirementList = new List<ContestPrerequisite>();
		public ContestPrize Prize;
		public ContestReward RewardData;

		/// <summary>
		/// A contest the player has not entered has no "entry" key, so UserEntry stays null.
		/// </summary>
		public bool HasEntryData => UserEntry != null;
		public bool HasRequirements => RequirementList.Count > 0;

		/// <summary>
		/// From the server's contest ("id", "group_id", "level", "title", "description", "image_url",
		/// "entry_fee", "gender", "allow_hidden_items", "allow_unclothed", "voting_start", "results_start",
		/// "results_end" as unix seconds, "entry", "reward_waiting", "backdrops", "restricted_tags",
		/// "excluded_tags", "disabled_category_ids", "requirements", "prize", "reward").
		/// </summary>
		public Contest(Dictionary<string, object> data)
		{
			data.GetValidEntry("id", out ContestID);
			data.GetValidEntry("group_id", out ContestGroup);
			// The level arrives as a number and is cast to eContestLevel, with Bronze's number
			// passed as the call's default.
			data.GetValidEntry("level", out int level, (int)eContestLevel.Bronze);
			ContestLevel = (eContestLevel)level;
			data.GetValidEntry("title", out Title);
			data.GetValidEntry("description", out Description);
			data.GetValidEntry("image_url", out ImageURL);
			data.GetValidEntry("entry_fee", out EntryFee);
			// Enum.TryParse ignores case here, so a server value of "female" or "FEMALE" sets
			// Female; Any's name is passed as the call's default.
			data.GetValidEntry("gender", out string gender, eGender.Any.ToString());
			Enum.TryParse(gender, true, out Gender);
			data.GetValidEntry("allow_hidden_items", out AllowHiddenItems);
			data.GetValidEntry("allow_unclothed", out AllowUnClothedAvakins);
			data.GetValidEntry("voting_start", out long votingStart);
			data.GetValidEntry("results_start", out long resultsStart);
			data.GetValidEntry("results_end", out long resultsEnd);
			// results_start closes voting and opens results. For example, voting_start 1000,
			// results_start 2000 and results_end 3000 give a VoteDate from 1000 to 2000 and a
			// ResultDate from 2000 to 3000, in seconds.
			VoteDate = new EventDate(FromUnix(votingStart), FromUnix(resultsStart));
			ResultDate = new EventDate(FromUnix(resultsStart), FromUnix(resultsEnd));
			if (data.GetValidEntry("entry", out Dictionary<string, object> entry))
			{
				UserEntry = new ContestEntry(entry);
			}
			data.GetValidEntry("reward_waiting", out HasRewardWaiting);
			if (data.GetValidEntry("backdrops", out Dictionary<string, object>[] backdrops))
			{
				foreach (Dictionary<string, object> backdrop in backdrops)
				{
					BackDrops.Add(new ContestBackdrop(backdrop));
				}
			}
			// The lists are created empty with the object and are only appended to, so a missing
			// key leaves an empty list rather than null.
			if (data.GetValidEntry("restricted_tags", out string[] restrictedTags))
			{
				RestrictedTags.AddRange(restrictedTags);
			}
			if (data.GetValidEntry("excluded_tags", out string[] excludedTags))
			{
				ExcludedTags.AddRange(excludedTags);
			}
			if (data.GetValidEntry("disabled_category_ids", out string[] disabledIds))
			{
				DisabledIds.AddRange(disabledIds);
			}
			if (data.GetValidEntry("requirements", out Dictionary<string, object>[] requirements))
			{
				foreach (Dictionary<string, object> requirement in requirements)
				{
					RequirementList.Add(new ContestPrerequisite(requirement));
				}
			}
			if (data.GetValidEntry("prize", out Dictionary<string, object> prize))
			{
				Prize = new ContestPrize(prize);
			}
			if (data.GetValidEntry("reward", out Dictionary<string, object> reward))
			{
				RewardData = new ContestReward(reward);
			}
		}

		/// <summary>
		/// DateTimeOffset.FromUnixTimeSeconds throws ArgumentOutOfRangeException for seconds
		/// outside the range DateTime can hold. Its result is read as UTC, so the periods are
		/// compared in UTC.
		/// </summary>
		private static DateTime FromUnix(long seconds)
		{
			return DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
		}
	}
}
