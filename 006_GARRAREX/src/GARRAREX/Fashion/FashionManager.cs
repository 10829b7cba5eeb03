using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using Cysharp.Threading.Tasks;
using Brivator;
using GARRAREX.Contests;
using GARRAREX.WebService;
using UnityEngine;

namespace GARRAREX.Fashion
{
	/// <summary>
	/// The fashion feature: whether it is open to the player, the player's fashion XP (its own level
	/// track beside the main XP), star power, the texts the fashion screens
	/// share (ranks, times left).
	/// </summary>
	public class FashionManager : MonoBehaviour
	{
		/// <summary>The custom image cache of the contest entries' photos.</summary>
		public string CACHE_NAME = "fashion";

		private const string k_XPType = "fashion";

		public enum eBonusType
		{
			Unknown,
			FXP,
			Coins,
			Gems,
			BuildTokens,
			SuperBuildTokens,
		}

		/// <summary>Whether fashion is open and, when closed by the level, the level it opens at.</summary>
		public struct Availability
		{
			public bool Enabled;
			public bool FeatureOff;
			public int RequiredLevel;
		}

		/// <summary>The player's fashion XP and the bounds of the level it is in.</summary>
		public class FashionXPData
		{
			public int Level;
			public int XP;
			public int LevelXPMin;
			public int LevelXPMax;
			public bool ReachedMaxLevel => LevelXPMax <= LevelXPMin;

			/// <summary>How far through its level the XP is, 0 to 1 (1 at the top level).</summary>
			public float XPFill => ReachedMaxLevel ? 1f : Mathf.Clamp01((float)(XP - LevelXPMin) / (LevelXPMax - LevelXPMin));
		}

		/// <summary>The player's voting progress ("voting": "percentage" towards the vote bonus, 0 to 1 or more, and "bonus_available").</summary>
		public class FashionVotingData
		{
			public float Percentage;
			public bool BonusAvailable;
		}

		/// <summary>The vote bonus on offer ("vote_bonus": "available", "end" in unix seconds, 0 for no end).</summary>
		public class FashionVoteBonusData
		{
			public bool Available;
			public DateTime End;

			public bool IsBonusAvailable()
			{
				return Available && (End == DateTime.MinValue || WebServices.ServerTime < End);
			}
		}

		public FashionXPData FXPData { get; private set; } = new FashionXPData();
		public int StarPower { get; private set; }
		public bool IsLoading { get; private set; }
		public bool IsAvailable => IsEnabled().Enabled;

		public FashionVotingData VotingData { get; private set; } = new FashionVotingData();
		public FashionVoteBonusData VoteBonusData { get; private set; }
		public FeaturedEntry _FeaturedEntry { get; private set; }

		public event Action OnContestAvailabilityChanged;

		/// <summary>While a contest's outfit is being made: thirty and five minutes before its submissions close, and when they have.</summary>
		public event Action<State_CompetitionDressing.TimerState> OnTimerTick;

		private Coroutine m_ContestTimeout;

		private bool m_RewardWaiting;
		private readonly List<ContestGroup> m_ContestGroups = new List<ContestGroup>();

		public bool HasContests => m_ContestGroups.Count > 0;

		/// <summary>Fashion opens when the configuration switches it on ("fashion_enabled") and the player's level reaches "fashion_min_level".</summary>
		public static Availability IsEnabled()
		{
			Availability availability = new Availability();
			Services.Configuration.GetValue("fashion_enabled", out bool enabled, true);
			Services.Configuration.GetValue("fashion_min_level", out availability.RequiredLevel, 0);
			availability.FeatureOff = !enabled;
			availability.Enabled = enabled && Services.XPManager.Level >= availability.RequiredLevel;
			return availability;
		}

		/// <summary>Explains why fashion is closed.</summary>
		public void GenerateAvailabilityPopup(Availability availability)
		{
			if (availability.Enabled)
			{
				return;
			}

			string body = availability.FeatureOff
				? LocalisationKeys.FashionFeatureDisabled.Localise()
				: LocalisationKeys.FashionTierLockInfo.Localise().Replace("<LEVEL>", availability.RequiredLevel.ToString());
			PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, string.Empty, body);
		}

		/// <summary>Fetches the player's fashion XP ("fashion" in the XP answer) and star power.</summary>
		public void RegisterXP()
		{
			RegisterXPAsync().Forget();
		}

		private async UniTaskVoid RegisterXPAsync()
		{
			IsLoading = true;
			bool wasAvailable = IsAvailable;
			IWebRequest request = await WebServices.GetXP().ToUniTask();
			IsLoading = false;
			if (request.ResponseStatus != eResponseStatus.Successful || !request.ResponseData.GetValidEntry("xp", out Dictionary<string, object> xp))
			{
				return;
			}

			if (xp.GetValidEntry(k_XPType, out Dictionary<string, object> fashion))
			{
				FashionXPData data = new FashionXPData();
				fashion.GetValidEntry("Xp", out data.XP);
				fashion.GetValidEntry("Level", out data.Level);
				fashion.GetValidEntry("LevelXp", out data.LevelXPMin);
				fashion.GetValidEntry("NextLevelXp", out data.LevelXPMax);
				fashion.GetValidEntry("StarPower", out int starPower, StarPower);
				fashion.GetValidEntry("RewardWaiting", out m_RewardWaiting, m_RewardWaiting);
				FXPData = data;
				StarPower = starPower;
			}

			await LoadContestsAsync();
			if (wasAvailable != IsAvailable)
			{
				OnContestAvailabilityChanged?.Invoke();
			}
		}

		/// <summary>
		/// The contest groups ("groups": "id", "title", "description", "image_url", the periods'
		/// bounds "submit_start", "voting_start", "results_start", "results_end" in unix seconds, and
		/// their "contests").
		/// </summary>
		private async UniTask LoadContestsAsync()
		{
			IWebRequest request = await WebServices.FashionContestList().ToUniTask();
			if (request.ResponseStatus != eResponseStatus.Successful || !request.ResponseData.GetValidEntry("groups", out Dictionary<string, object>[] groups))
			{
				return;
			}

			if (request.ResponseData.GetValidEntry("voting", out Dictionary<string, object> voting))
			{
				FashionVotingData votingData = new FashionVotingData();
				voting.GetValidEntry("percentage", out votingData.Percentage);
				voting.GetValidEntry("bonus_available", out votingData.BonusAvailable);
				VotingData = votingData;
			}
			VoteBonusData = null;
			if (request.ResponseData.GetValidEntry("vote_bonus", out Dictionary<string, object> voteBonus))
			{
				FashionVoteBonusData bonusData = new FashionVoteBonusData();
				voteBonus.GetValidEntry("available", out bonusData.Available);
				voteBonus.GetValidEntry("end", out long end);
				bonusData.End = end > 0 ? FromUnix(end) : DateTime.MinValue;
				VoteBonusData = bonusData;
			}
			_FeaturedEntry = request.ResponseData.GetValidEntry("featured", out Dictionary<string, object> featured) ? new FeaturedEntry(featured) : null;

			m_ContestGroups.Clear();
			foreach (Dictionary<string, object> data in groups)
			{
				ContestGroup group = new ContestGroup();
				data.GetValidEntry("id", out int groupId);
				group.GroupId = groupId;
				data.GetValidEntry("title", out group.Title);
				data.GetValidEntry("description", out group.Description);
				data.GetValidEntry("image_url", out group.ImageURL);
				data.GetValidEntry("submit_start", out long submitStart);
				data.GetValidEntry("voting_start", out long votingStart);
				data.GetValidEntry("results_start", out long resultsStart);
				data.GetValidEntry("results_end", out long resultsEnd);
				group.SetEventDate(ContestGroup.DateType.Submit, new EventDate(FromUnix(submitStart), FromUnix(votingStart)));
				group.SetEventDate(ContestGroup.DateType.Voting, new EventDate(FromUnix(votingStart), FromUnix(resultsStart)));
				group.SetEventDate(ContestGroup.DateType.Results, new EventDate(FromUnix(resultsStart), FromUnix(resultsEnd)));
				if (data.GetValidEntry("contests", out Dictionary<string, object>[] contests))
				{
					foreach (Dictionary<string, object> contest in contests)
					{
						group.ContestList.Add(new Contest(contest));
					}
				}
				m_ContestGroups.Add(group);
			}
		}

		/// <summary>Takes the player's voting progress from an answer ("percentage", "bonus_available").</summary>
		public void UpdateVotingData(Dictionary<string, object> voting)
		{
			FashionVotingData votingData = new FashionVotingData();
			voting.GetValidEntry("percentage", out votingData.Percentage);
			voting.GetValidEntry("bonus_available", out votingData.BonusAvailable);
			VotingData = votingData;
		}

		private static DateTime FromUnix(long seconds)
		{
			return DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
		}

		/// <summary>The contest groups whose period of that type is open now, in the server's order.</summary>
		public List<ContestGroup> GetLiveContestGroups(ContestGroup.DateType type)
		{
			return m_ContestGroups.FindAll(group => group.ContestEventDate(type) != null && group.ContestEventDate(type).Live());
		}

		public ContestGroup GetContestGroup(int id)
		{
			return m_ContestGroups.Find(group => group.GroupId == id);
		}

		/// <summary>Whether any contest group is in its period of that type now.</summary>
		public bool Available(ContestGroup.DateType type)
		{
			return m_ContestGroups.Exists(group => group.ContestEventDate(type) != null && group.ContestEventDate(type).Live());
		}

		/// <summary>The soonest period of that type still to come; null when none is.</summary>
		public EventDate Upcoming(ContestGroup.DateType type)
		{
			EventDate soonest = null;
			foreach (ContestGroup group in m_ContestGroups)
			{
				EventDate date = group.ContestEventDate(type);
				if (date != null && date.Upcoming() && (soonest == null || date.StartTime < soonest.StartTime))
				{
					soonest = date;
				}
			}
			return soonest;
		}

		/// <summary>Fetches the player's entry in a contest into its UserEntry; callback hears whether there is one.</summary>
		public void GetUserContestEntry(Contest contest, Action<bool> callback)
		{
			WebServices.FashionContestEntry(contest.ContestID).OnFinished = request =>
			{
				if (request.ResponseStatus == eResponseStatus.Successful && request.ResponseData.GetValidEntry("entry", out Dictionary<string, object> entry))
				{
					contest.UserEntry = new ContestEntry(entry);
					callback?.Invoke(true);
					return;
				}
				callback?.Invoke(false);
			};
		}

		/// <summary>
		/// Starts the countdown of the contest's submissions (they close when its voting starts):
		/// OnTimerTick hears thirty and five minutes before, and the close. A countdown already
		/// running is replaced.
		/// </summary>
		public void BeginContestTimeout(Contest contest)
		{
			StopContestTimeout();
			m_ContestTimeout = StartCoroutine(ContestTimeout(contest.VoteDate));
		}

		public void StopContestTimeout()
		{
			if (m_ContestTimeout != null)
			{
				StopCoroutine(m_ContestTimeout);
				m_ContestTimeout = null;
			}
		}

		private System.Collections.IEnumerator ContestTimeout(EventDate voteDate)
		{
			State_CompetitionDressing.TimerState told = State_CompetitionDressing.TimerState.None;
			while (true)
			{
				TimeSpan left = voteDate.Upcoming() ? voteDate.TimeLeft() : TimeSpan.Zero;
				State_CompetitionDressing.TimerState state = left <= TimeSpan.Zero ? State_CompetitionDressing.TimerState.Finished
					: left.TotalMinutes <= 5 ? State_CompetitionDressing.TimerState.FiveMinutes
					: left.TotalMinutes <= 30 ? State_CompetitionDressing.TimerState.ThirtyMinutes
					: State_CompetitionDressing.TimerState.None;
				if (state != told)
				{
					told = state;
					OnTimerTick?.Invoke(state);
				}
				if (state == State_CompetitionDressing.TimerState.Finished)
				{
					m_ContestTimeout = null;
					yield break;
				}
				yield return new WaitForSeconds(1f);
			}
		}

		/// <summary>
		/// Has the server check an outfit for a contest ("valid", the "invalid_items", the
		/// "failures" and each requirement's "satisfied"), updates the contest's requirements and
		/// tells the callback whether the outfit may enter, which items may not and why.
		/// </summary>
		public IWebRequest ValidatePrerequisites(int contestId, List<string> items, Action<bool, string[], List<FailedRequirements>> callback)
		{
			IWebRequest request = WebServices.FashionContestValidate(contestId, items);
			request.OnFinished = finished =>
			{
				if (finished.ResponseStatus != eResponseStatus.Successful)
				{
					callback?.Invoke(false, null, null);
					return;
				}

				Contest contest = null;
				foreach (ContestGroup group in m_ContestGroups)
				{
					contest = contest ?? group.ContestList.Find(c => c.ContestID == contestId);
				}
				if (contest != null && finished.ResponseData.GetValidEntry("requirements", out Dictionary<string, object>[] requirements))
				{
					foreach (Dictionary<string, object> requirement in requirements)
					{
						requirement.GetValidEntry("id", out string id);
						ContestPrerequisite prerequisite = contest.RequirementList.Find(r => r.ID == id);
						if (prerequisite != null)
						{
							requirement.GetValidEntry("satisfied", out prerequisite.Satisfied);
						}
					}
				}

				finished.ResponseData.GetValidEntry("valid", out bool valid);
				finished.ResponseData.GetValidEntry("invalid_items", out string[] invalidItems);
				List<FailedRequirements> failures = null;
				if (finished.ResponseData.GetValidEntry("failures", out Dictionary<string, object>[] failureData))
				{
					failures = new List<FailedRequirements>();
					foreach (Dictionary<string, object> failure in failureData)
					{
						failures.Add(new FailedRequirements(failure));
					}
				}
				callback?.Invoke(valid, invalidItems, failures);
			};
			return request;
		}

		/// <summary>
		/// Claims a fashion reward sent by mail (its signature vouches for it); the balances and
		/// fashion XP are fetched again once it is given.
		/// </summary>
		public static void RedeemFashionReward(GameReward reward)
		{
			WebServices.FashionRewardRedeem(reward.Signature).OnFinished = request =>
			{
				if (request.ResponseStatus != eResponseStatus.Successful)
				{
					LogService.LogError("FashionManager failed to redeem reward: " + request.ExtractResponseErrors());
					return;
				}
				Services.User.UpdateInventoryItems(request.ResponseData);
				Services.FashionManager.RegisterXP();
			};
		}

		/// <summary>Whether a contest reward waits to be collected.</summary>
		public bool ContestRewardWaiting()
		{
			return m_RewardWaiting || m_ContestGroups.Exists(group => group.ContestList.Exists(contest => contest.HasRewardWaiting));
		}

		/// <summary>"1st", "2nd", "3rd", "4th", … ("11th" to "13th" included); 0 or less: "-".</summary>
		public string GetRankText(int rank)
		{
			if (rank <= 0)
			{
				return "-";
			}

			int lastTwo = rank % 100;
			string suffix = lastTwo >= 11 && lastTwo <= 13 ? "th"
				: (rank % 10) == 1 ? "st"
				: (rank % 10) == 2 ? "nd"
				: (rank % 10) == 3 ? "rd"
				: "th";
			return rank + suffix;
		}

		/// <summary>The time left as its two largest units ("2d 5h", "3h 10m", "4m 20s"), after state's text when given.</summary>
		public string GetTime(TimeSpan timeLeft, string state = "")
		{
			if (timeLeft < TimeSpan.Zero)
			{
				timeLeft = TimeSpan.Zero;
			}

			string time = timeLeft.TotalDays >= 1 ? string.Format("{0}d {1}h", (int)timeLeft.TotalDays, timeLeft.Hours)
				: timeLeft.TotalHours >= 1 ? string.Format("{0}h {1}m", (int)timeLeft.TotalHours, timeLeft.Minutes)
				: string.Format("{0}m {1}s", (int)timeLeft.TotalMinutes, timeLeft.Seconds);
			return string.IsNullOrEmpty(state) ? time : state + " " + time;
		}
	}
}
