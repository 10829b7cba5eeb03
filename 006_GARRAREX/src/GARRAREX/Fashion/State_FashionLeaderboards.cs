using System.Collections.Generic;
using GARRAREX.Contests;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

namespace GARRAREX.Fashion
{
	/// <summary>
	/// Results: the leaderboards of the contest groups whose results are out, then of those being
	/// voted on (Panel_FashionLeaderboards). A contest whose results are out and whose reward waits
	/// for the player shows it first (Panel_FashionLeaderboardReward: score, place, reward), and
	/// Continue claims it with the signature the leaderboard gives the player's place.
	/// </summary>
	public class State_FashionLeaderboards : State
	{
		private const string IdKey = "State_FashionLeaderboards";

		private Panel_FashionLeaderboards m_Panel;
		private Panel_FashionLeaderboardReward m_RewardPanel;

		public State_FashionLeaderboards()
		{
			Id = GetType().Name;
		}

		protected override void OnEnter()
		{
			List<ContestGroup> groups = Services.FashionManager.GetLiveContestGroups(ContestGroup.DateType.Results);
			groups.AddRange(Services.FashionManager.GetLiveContestGroups(ContestGroup.DateType.Voting));
			if (groups.Count == 0)
			{
				m_OwningManager.Pop(null, true);
				return;
			}

			m_Panel = Services.UIManager.Push<Panel_FashionLeaderboards>();
			m_Panel.OnBackAction = Back;
			m_Panel.SetupPanel(groups);
			Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, Back);

			foreach (ContestGroup group in Services.FashionManager.GetLiveContestGroups(ContestGroup.DateType.Results))
			{
				Contest contest = group.ContestList.Find(c => c.HasRewardWaiting && c.HasEntryData);
				if (contest != null)
				{
					ShowReward(contest);
					break;
				}
			}
		}

		protected override void OnExit()
		{
			PopReward();
			if (m_Panel != null)
			{
				Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
				Services.UIManager.Pop(m_Panel);
				m_Panel = null;
			}
		}

		/// <summary>The player's place on the contest's board (its stars, rank and signature), then the reward panel.</summary>
		private void ShowReward(Contest contest)
		{
			Services.UIManager.PushSpinner(IdKey);
			WebServices.GetContestLeaderboardRequest(contest.ContestID).OnFinished = request =>
			{
				Services.UIManager.PopSpinner(IdKey);
				if (m_Panel == null || request.ResponseStatus != eResponseStatus.Successful)
				{
					return;
				}
				Leaderboard board = new Leaderboard(contest.ContestID, "global_leaderboard", request.ResponseData);
				LeaderboardEntry place = board.EntryList.Find(entry => entry.UserID == contest.UserEntry.UserID);
				if (place == null || string.IsNullOrEmpty(place.Signature))
				{
					return;
				}

				m_RewardPanel = Services.UIManager.Push<Panel_FashionLeaderboardReward>();
				m_RewardPanel.OnCollectedAction = () => Collect(contest, place.Signature);
				m_RewardPanel.SetupPanel(contest, place.Stars, place.Rank);
			};
		}

		private void Collect(Contest contest, string signature)
		{
			Services.UIManager.PushSpinner(IdKey);
			WebServices.FashionRewardRedeem(signature).OnFinished = request =>
			{
				Services.UIManager.PopSpinner(IdKey);
				if (request.ResponseStatus != eResponseStatus.Successful)
				{
					PopupController.ShowErrorPopup(LocalisationKeys.Error, LocalisationKeys.GenericError);
				}
				else
				{
					contest.HasRewardWaiting = false;
					Services.User.UpdateInventoryItems(request.ResponseData);
					Services.FashionManager.RegisterXP();
				}
				PopReward();
			};
		}

		private void PopReward()
		{
			if (m_RewardPanel != null)
			{
				Services.UIManager.Pop(m_RewardPanel);
				m_RewardPanel = null;
			}
		}

		private void Back()
		{
			m_OwningManager.Pop(null, true);
		}
	}
}
