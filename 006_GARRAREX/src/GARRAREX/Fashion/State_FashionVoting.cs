/*
 * Runs voting on one contest through stacked panels: the front opens Judge, and Judge asks the
 * server for pairs, casts votes and collects the bonus. NextPair is the single route to a new
 * pair, and it fetches the bonus instead whenever the voting data says one is available. After the
 * bonus panel, Continue calls NextPair again. m_Busy keeps pair and bonus requests from
 * overlapping. Callbacks that arrive after Judge is closed are dropped.
 */
using System.Collections.Generic;
using GARRAREX.Contests;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

namespace GARRAREX.Fashion
{
	/// <summary>
	/// Voting: the first contest open for votes (its front, then Judge), two entries of others at a
	/// time; a vote scores the chosen one and fills the voting bonus, which, once earned, is
	/// collected from its gift boxes (Panel_FashionBonus). Pushed with a FashionData whose Back
	/// leaves fashion.
	/// </summary>
	public class State_FashionVoting : State
	{
		private const string IdKey = "State_FashionVoting";

		private Panel_FashionVotingFront m_Panel;
		private Panel_FashionVotingDetails m_DetailsPanel;
		private Panel_FashionBonus m_BonusPanel;
		private FashionData m_Data;
		private Contest m_Contest;
		/// <summary>
		/// True while a pair or bonus request is running; NextPair returns early then, so repeated
		/// skips or scores start no second request.
		/// </summary>
		private bool m_Busy;

		public State_FashionVoting()
		{
			Id = GetType().Name;
		}

		public override void AttachData(object obj)
		{
			m_Data = obj as FashionData;
		}

		protected override void OnEnter()
		{
			List<ContestGroup> groups = Services.FashionManager.GetLiveContestGroups(ContestGroup.DateType.Voting);
			// Only the first contest of the first voting group is used; with no groups, or an
			// empty first group, the state says so and pops.
			m_Contest = groups.Count > 0 && groups[0].ContestList.Count > 0 ? groups[0].ContestList[0] : null;
			if (m_Contest == null)
			{
				Services.NUXManager.OpenNUX(new string[] { LocalisationKeys.FashionWarningNoVotesAvailable.LocaliseWithReplacement("<TIME>", string.Empty) });
				m_OwningManager.Pop(null, true);
				return;
			}

			m_Panel = Services.UIManager.Push<Panel_FashionVotingFront>();
			m_Panel.OnBackAction = Back;
			m_Panel.OnExitAction = Exit;
			m_Panel.OnInfoAction = OnInfo;
			m_Panel.OnVoteAction = OpenDetails;
			m_Panel.Setup(m_Contest);
			Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, Back);
		}

		protected override void OnExit()
		{
			// The bonus panel is pushed last, so it is popped first, before Judge and the front.
			if (m_BonusPanel != null)
			{
				Services.UIManager.Pop(m_BonusPanel);
				m_BonusPanel = null;
			}
			CloseDetails();
			if (m_Panel != null)
			{
				Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
				Services.UIManager.Pop(m_Panel);
				m_Panel = null;
			}
		}

		private void OnInfo()
		{
			Services.NUXManager.OpenNUX(new string[] { m_Contest.Description });
		}

		/// <summary>Judge: the head-to-head view of the contest and its first pair.</summary>
		private void OpenDetails()
		{
			if (m_DetailsPanel != null)
			{
				return;
			}

			m_DetailsPanel = Services.UIManager.Push<Panel_FashionVotingDetails>();
			m_DetailsPanel.OnBackAction = CloseDetails;
			m_DetailsPanel.OnExitAction = Exit;
			m_DetailsPanel.OnInfoAction = OnInfo;
			m_DetailsPanel.OnVoteAction = OnVote;
			// A skip passes the pair shown, so the server can answer with another; a score request
			// passes none.
			m_DetailsPanel.OnSkipAction = (a, b) => NextPair(false, a, b);
			m_DetailsPanel.OnScoreAction = forceScore => NextPair(forceScore);
			m_DetailsPanel.SetContestDetails(m_Contest);
			NextPair(true);
		}

		private void CloseDetails()
		{
			if (m_DetailsPanel != null)
			{
				Services.UIManager.Pop(m_DetailsPanel);
				m_DetailsPanel = null;
			}
		}

		/// <summary>The next pair to judge (another pair than the one skipped, where there is one); with none left, says so and goes back to the contest's front. The earned bonus comes first.</summary>
		private void NextPair(bool forceScore, ContestEntry skippedA = null, ContestEntry skippedB = null)
		{
			// Does nothing once Judge is closed or while a request runs.
			if (m_DetailsPanel == null || m_Busy)
			{
				return;
			}
			// An available bonus comes before the next pair; the pair is only fetched when
			// OnBonusCollected calls back here.
			if (Services.FashionManager.VotingData.BonusAvailable)
			{
				CollectBonus();
				return;
			}

			m_Busy = true;
			Services.UIManager.PushSpinner(IdKey);
			// Without a skipped pair both ids go as 0, as on the first call from OpenDetails.
			WebServices.FashionVotePair(m_Contest.ContestID, skippedA?.EntryID ?? 0, skippedB?.EntryID ?? 0).OnFinished = request =>
			{
				m_Busy = false;
				Services.UIManager.PopSpinner(IdKey);
				// Busy and spinner are cleared first, so a closed Judge does not leave them set.
				if (m_DetailsPanel == null)
				{
					return;
				}
				if (request.ResponseStatus != eResponseStatus.Successful || !request.ResponseData.GetValidEntry("entries", out Dictionary<string, object>[] entries))
				{
					PopupController.ShowErrorPopup(LocalisationKeys.Error, LocalisationKeys.GenericError);
					CloseDetails();
					return;
				}
				// Fewer than two entries means nothing is left to judge; entries past the second
				// are ignored.
				if (entries.Length < 2)
				{
					Services.NUXManager.OpenNUX(new string[] { LocalisationKeys.FashionWarningNoVotesAvailable.LocaliseWithReplacement("<TIME>", string.Empty) });
					CloseDetails();
					return;
				}
				m_DetailsPanel.Setup(new ContestEntry[] { new ContestEntry(entries[0]), new ContestEntry(entries[1]) }, forceScore);
			};
		}

		/// <summary>Sends the vote; the scores shown are those after it, and the bonus meter fills to the player's progress.</summary>
		private void OnVote(ContestEntry selected, ContestEntry other)
		{
			// Votes take no busy flag or spinner, so a vote can run alongside a pair request.
			WebServices.FashionVoteCast(m_Contest.ContestID, selected.EntryID, other.EntryID).OnFinished = request =>
			{
				if (m_DetailsPanel == null)
				{
					return;
				}
				if (request.ResponseStatus != eResponseStatus.Successful)
				{
					PopupController.ShowErrorPopup(LocalisationKeys.Error, LocalisationKeys.GenericError);
					return;
				}
				if (request.ResponseData.GetValidEntry("voting", out Dictionary<string, object> voting))
				{
					Services.FashionManager.UpdateVotingData(voting);
				}
				// The chosen entry's score is raised locally by one rather than read from the
				// answer.
				selected.Score++;
				m_DetailsPanel.SetupScore(false);
			};
		}

		/// <summary>Collects the earned bonus and shows it behind the gift box the player picks.</summary>
		private void CollectBonus()
		{
			m_Busy = true;
			Services.UIManager.PushSpinner(IdKey);
			WebServices.FashionVoteBonus().OnFinished = request =>
			{
				m_Busy = false;
				Services.UIManager.PopSpinner(IdKey);
				// On failure the voting data is not updated, so the bonus stays available and the
				// next NextPair asks for it again.
				if (request.ResponseStatus != eResponseStatus.Successful || !request.ResponseData.GetValidEntry("bonus", out Dictionary<string, object> bonus))
				{
					PopupController.ShowErrorPopup(LocalisationKeys.Error, LocalisationKeys.GenericError);
					return;
				}
				if (request.ResponseData.GetValidEntry("voting", out Dictionary<string, object> voting))
				{
					Services.FashionManager.UpdateVotingData(voting);
				}
				if (request.ResponseData.GetValidEntry("balance", out Dictionary<string, object> balance))
				{
					Services.User.UpdateInventoryItems(balance);
				}
				// A missing type falls back to the name of Coins; TryParse ignores case, and an
				// unknown name leaves bonusType at the enum's default value.
				bonus.GetValidEntry("type", out string type, FashionManager.eBonusType.Coins.ToString());
				bonus.GetValidEntry("value", out int value);
				System.Enum.TryParse(type, true, out FashionManager.eBonusType bonusType);

				// Judge may have been closed while the request ran, hence the null check.
				m_DetailsPanel?.HideCards();
				m_BonusPanel = Services.UIManager.Push<Panel_FashionBonus>();
				m_BonusPanel.SetBonus(value, bonusType);
				m_BonusPanel.OnContinueAction = OnBonusCollected;
			};
		}

		private void OnBonusCollected()
		{
			if (m_BonusPanel != null)
			{
				Services.UIManager.Pop(m_BonusPanel);
				m_BonusPanel = null;
			}
			// The bonus panel is gone before the next pair is asked for.
			NextPair(true);
		}

		private void Back()
		{
			// Back closes Judge first and otherwise leaves only this state; Exit uses the flow's
			// Back to leave fashion.
			if (m_DetailsPanel != null)
			{
				CloseDetails();
				return;
			}
			m_OwningManager.Pop(null, true);
		}

		private void Exit()
		{
			if (m_Data?.Back != null)
			{
				m_Data.Back();
				return;
			}
			m_OwningManager.Pop(null, true);
		}
	}
}
