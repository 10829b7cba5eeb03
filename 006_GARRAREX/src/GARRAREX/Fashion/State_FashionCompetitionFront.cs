using System.Collections.Generic;
using GARRAREX.Contests;
using GARRAREX.UI.Panels;

namespace GARRAREX.Fashion
{
	/// <summary>
	/// The contest groups open for entries, one at a time (left and right move between them), and
	/// the chosen group's tiers; picking a tier dresses for it (State_CompetitionDressing). Pushed
	/// with a FashionData whose Back leaves fashion and whose Data may be a group id to start at.
	/// </summary>
	public class State_FashionCompetitionFront : State
	{
		private Panel_FashionCompetitionFront m_Panel;
		private Panel_FashionCompetitionTiers m_TiersPanel;
		private FashionData m_Data;
		private List<ContestGroup> m_Groups = new List<ContestGroup>();
		private int m_Index;

		public State_FashionCompetitionFront()
		{
			Id = GetType().Name;
		}

		public override void AttachData(object obj)
		{
			if (obj is FashionData data)
			{
				m_Data = data;
			}
		}

		protected override void OnEnter()
		{
			m_Groups = Services.FashionManager.GetLiveContestGroups(ContestGroup.DateType.Submit);
			if (m_Groups.Count == 0)
			{
				Services.NUXManager.OpenNUX(new string[] { LocalisationKeys.FashionWarningNoContestAvailable.LocaliseWithReplacement("<TIME>", string.Empty) });
				m_OwningManager.Pop(null, true);
				return;
			}

			m_Index = 0;
			if (m_Data != null && m_Data.Data is int groupId)
			{
				m_Index = System.Math.Max(0, m_Groups.FindIndex(group => group.GroupId == groupId));
			}

			m_Panel = Services.UIManager.Push<Panel_FashionCompetitionFront>();
			m_Panel.OnExitAction = OnExitPressed;
			m_Panel.OnBackAction = OnBackPressed;
			m_Panel.OnInfoAction = OnInfoPressed;
			m_Panel.OnCompetitionAction = OnGroupChosen;
			m_Panel.OnDirectionPressed = OnDirectionPressed;
			m_Panel.Setup(m_Groups[m_Index], m_Index, m_Groups.Count);
			Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);
		}

		protected override void OnExit()
		{
			CloseTiers();
			if (m_Panel != null)
			{
				Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
				Services.UIManager.Pop(m_Panel);
				m_Panel = null;
			}
		}

		protected override void OnSuspend()
		{
			m_TiersPanel?.Hide(false, false);
			m_Panel?.Hide(false, false);
		}

		protected override void OnResume()
		{
			m_Panel?.Show(false);
			if (m_TiersPanel != null)
			{
				m_TiersPanel.Show(false);
				m_TiersPanel.RefreshCells();
			}
		}

		/// <summary>
		/// True moves to the next group (as the left swipe does), false to the previous one.
		/// </summary>
		private void OnDirectionPressed(bool next)
		{
			int index = next ? m_Index + 1 : m_Index - 1;
			if (m_Panel.IsTransitioning || index < 0 || index >= m_Groups.Count)
			{
				return;
			}

			m_Index = index;
			m_Panel.Transititon(next, m_Groups[m_Index], m_Index, m_Groups.Count);
		}

		private void OnGroupChosen(ContestGroup group)
		{
			if (m_TiersPanel != null)
			{
				return;
			}

			m_TiersPanel = Services.UIManager.Push<Panel_FashionCompetitionTiers>();
			m_TiersPanel.OnExitAction = OnExitPressed;
			m_TiersPanel.OnBackAction = CloseTiers;
			m_TiersPanel.OnInfoAction = OnInfoPressed;
			m_TiersPanel.OnCompetitionAction = OnContestChosen;
			m_TiersPanel.GenerateList(group);
		}

		private void OnContestChosen(Contest contest)
		{
			m_OwningManager.Push<State_CompetitionDressing>(new FashionData(m_Data?.Back, contest));
		}

		private void CloseTiers()
		{
			if (m_TiersPanel != null)
			{
				Services.UIManager.Pop(m_TiersPanel);
				m_TiersPanel = null;
			}
		}

		/// <summary>
		/// Shows the current group's description.
		/// </summary>
		private void OnInfoPressed()
		{
			Services.NUXManager.OpenNUX(new string[] { m_Groups[m_Index].Description });
		}

		private void OnBackPressed()
		{
			if (m_TiersPanel != null)
			{
				CloseTiers();
				return;
			}
			m_OwningManager.Pop(null, true);
		}

		private void OnExitPressed()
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
