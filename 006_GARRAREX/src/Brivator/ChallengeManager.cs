using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

namespace Brivator
{
	/// <summary>
	/// The player's challenges: each project's tiers as the server lists them, and the set of
	/// challenge ids completed (from that list, and those completed on this device since). A
	/// completed challenge is awarded once on the server, which gives its reward.
	/// </summary>
	public static class ChallengeManager
	{
		private static readonly Dictionary<string, ChallengeData> s_Projects = new Dictionary<string, ChallengeData>();
		private static readonly HashSet<string> s_Completed = new HashSet<string>();

		/// <summary>
		/// While set, challenge completion popups wait (tutorials and the front end's queue set it).
		/// </summary>
		public static bool LockChallengePopups { get; set; }

		public static List<ChallengeData> ChallengeList { get; } = new List<ChallengeData>();

		/// <summary>
		/// Asks the server for the project's challenges at the configuration's challenge version
		/// ("Versions.Challenge"). The server answers with its own version: challenges of another
		/// version are not taken, and a failed request leaves the project out.
		/// </summary>
		public static async UniTask LoadChallengeData(string project, int version)
		{
			s_Projects.Remove(project);
			IWebRequest request = WebServices.ChallengeList(project, version);
			await request.UniTask;
			if (request.ResponseStatus != eResponseStatus.Success)
			{
				LogService.LogError("ChallengeManager failed to load challenges of " + project + ": " + request.ExtractResponseErrors());
				return;
			}

			request.ResponseData.GetValidEntry("version", out int serverVersion, -1);
			if (serverVersion != version)
			{
				LogService.LogWarning("ChallengeManager: challenge version " + serverVersion + " of " + project + " does not match the client's " + version);
				return;
			}

			s_Projects[project] = new ChallengeData(project, request.ResponseData);
		}

		/// <summary>
		/// Rebuilds ChallengeList from the loaded projects and takes their completed challenges in
		/// place of the last account's.
		/// </summary>
		public static void ProcessList()
		{
			ChallengeList.Clear();
			s_Completed.Clear();
			foreach (ChallengeData data in s_Projects.Values)
			{
				ChallengeList.Add(data);
				foreach (ChallengeTier tier in data.ChallengeTierList)
				{
					foreach (Challenge challenge in tier.Challenges)
					{
						if (challenge.Completed)
						{
							s_Completed.Add(challenge.Name);
						}
					}
				}
			}
		}

		public static bool IsChallengeComplete(string challengeID)
		{
			return s_Completed.Contains(challengeID);
		}

		/// <summary>
		/// Marks the challenge completed and has the server award it (once, quietly).
		/// </summary>
		public static void AddCompletedChallenge(string challengeID)
		{
			if (!s_Completed.Add(challengeID))
			{
				return;
			}

			foreach (ChallengeData data in ChallengeList)
			{
				foreach (ChallengeTier tier in data.ChallengeTierList)
				{
					foreach (Challenge challenge in tier.Challenges)
					{
						if (challenge.Name == challengeID)
						{
							challenge.Completed = true;
						}
					}
				}
			}

			WebServices.AwardReward(challengeID, true, true);
		}

		/// <summary>
		/// Claims each reward the message lists; the callback gets what the last answer changed in
		/// the inventory (nothing when the message lists no reward or a claim fails).
		/// </summary>
		public static async void CollectChallengeReward(RewardMessage rewardMessage, Action<User.InventoryChange> callback = null)
		{
			User.InventoryChange change = new User.InventoryChange();
			if (rewardMessage.RewardList != null)
			{
				foreach (string rewardID in rewardMessage.RewardList)
				{
					IWebRequest request = WebServices.RewardReceive(rewardID);
					await request.UniTask;
					if (request.ResponseStatus != eResponseStatus.Success)
					{
						LogService.LogError("ChallengeManager failed to collect reward " + rewardID + ": " + request.ExtractResponseErrors());
						continue;
					}

					s_Completed.Add(rewardID);
					change = Services.User.UpdateInventoryItems(request.ResponseData);
				}
			}

			callback?.Invoke(change);
		}
	}
}
