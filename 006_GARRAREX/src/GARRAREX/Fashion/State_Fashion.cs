using GARRAREX.UI.Panels;
using GARRAREX.WebService;

namespace GARRAREX.Fashion
{
	/// <summary>
	/// The fashion hub: its front panel, and from there the contests open for entries. It checks
	/// fashion is open to the player first (else explains why and leaves). Pushed from the front
	/// end, or by a fashion deep link (a DeepLinkObject; "Group" with a group id opens that group's
	/// contests at once, "Vote" the voting and "Leaderboard" the leaderboards, as the front's buttons do).
	/// </summary>
	public class State_Fashion : State
	{
		private Panel_FashionFront m_Panel;
		private Panel_FashionLeaderboardStarPower m_StarPowerPanel;
		private DeepLinkObject m_DeepLink;

		public State_Fashion()
		{
			Id = GetType().Name;
		}

		public override void AttachData(object obj)
		{
			m_DeepLink = obj as DeepLinkObject;
		}

		protected override void OnEnter()
		{
			FashionManager.Availability availability = FashionManager.IsEnabled();
			if (!availability.Enabled)
			{
				Services.FashionManager.GenerateAvailabilityPopup(availability);
				m_OwningManager.Pop(null, true);
				return;
			}

			m_Panel = Services.UIManager.Push<Panel_FashionFront>();
			m_Panel.OnExitAction = Exit;
			m_Panel.OnCompetitionAction = OpenCompetitions;
			m_Panel.OnVotingAction = OpenVoting;
			m_Panel.OnLeaderboardAction = OpenLeaderboards;
			m_Panel.OnStarPowerAction = OpenStarPower;
			Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, Exit);

			if (m_DeepLink != null)
			{
				if (m_DeepLink.Type == "Group" && m_DeepLink.Data is int groupId)
				{
					m_OwningManager.Push<State_FashionCompetitionFront>(new FashionData(Exit, groupId));
				}
				else if (m_DeepLink.Type == "Vote")
				{
					OpenVoting();
				}
				else if (m_DeepLink.Type == "Leaderboard")
				{
					OpenLeaderboards();
				}
				else
				{
					LogService.LogWarning("State_Fashion: deep link page not opened here: " + m_DeepLink.Type);
				}
				m_DeepLink = null;
			}
		}

		protected override void OnExit()
		{
			CloseStarPower();
			if (m_Panel != null)
			{
				Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
				Services.UIManager.Pop(m_Panel);
				m_Panel = null;
			}
		}

		protected override void OnSuspend()
		{
			if (m_Panel != null)
			{
				m_Panel.Hide(false, false);
			}
		}

		protected override void OnResume()
		{
			if (m_Panel != null)
			{
				m_Panel.Show(false);
			}
		}

		private void OpenCompetitions()
		{
			m_OwningManager.Push<State_FashionCompetitionFront>(new FashionData(Exit, null));
		}

		private void OpenVoting()
		{
			m_OwningManager.Push<State_FashionVoting>(new FashionData(Exit, null));
		}

		private void OpenLeaderboards()
		{
			m_OwningManager.Push<State_FashionLeaderboards>();
		}

		/// <summary>The star power leaderboard, over the fashion front until its back; its rows come with the server's answer.</summary>
		private void OpenStarPower()
		{
			if (m_StarPowerPanel != null)
			{
				return;
			}

			m_StarPowerPanel = Services.UIManager.Push<Panel_FashionLeaderboardStarPower>();
			m_StarPowerPanel.OnBackAction = CloseStarPower;
			Services.UIManager.PushSpinner(Id);
			WebServices.FashionStarPowerLeaderboard().OnFinished = request =>
			{
				Services.UIManager.PopSpinner(Id);
				if (m_StarPowerPanel == null)
				{
					return;
				}
				if (request.ResponseStatus != eResponseStatus.Successful)
				{
					PopupController.ShowErrorPopup(LocalisationKeys.Error, LocalisationKeys.GenericError);
					CloseStarPower();
					return;
				}
				m_StarPowerPanel.Initialise(new StarPowerLeaderboard(request.ResponseData));
			};
		}

		private void CloseStarPower()
		{
			if (m_StarPowerPanel != null)
			{
				Services.UIManager.Pop(m_StarPowerPanel);
				m_StarPowerPanel = null;
			}
		}

		/// <summary>
		/// Leaves fashion altogether, from whichever of its states is on top.
		/// </summary>
		private void Exit()
		{
			m_OwningManager.PopUntil<State_Fashion>();
			m_OwningManager.Pop(null, true);
		}
	}
}
