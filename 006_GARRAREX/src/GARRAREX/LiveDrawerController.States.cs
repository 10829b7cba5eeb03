/*
 * Creates and drives the states behind the drawer's page stack: CreateState pairs a new state with
 * that page's cached data and routes its back to Back, EnterPage enters it, SuspendTop and
 * ResumeTop pause or restart the top page around stack changes, and Update ticks only the top
 * state.
 */
using System;
using Brivator.UI.Panels;
using Brivator.UI.Panels.Components;

namespace GARRAREX
{
	public partial class LiveDrawerController
	{
		private LiveDrawerState_Mood.StateData m_MoodData;
		private LiveDrawerState_Interaction.StateData m_InteractionData;
		private LiveDrawerState_HideAvakin.StateData m_HideAvakinData;

		/// <summary>The state that runs a page, with the page's data attached; back on it runs the drawer's back.</summary>
		private State CreateState(ePage page)
		{
			State state;
			StateData data;
			switch (page)
			{
				case ePage.Front:
					state = new LiveDrawerState_Front();
					data = FrontData;
					break;
				case ePage.Mood:
					state = new LiveDrawerState_Mood();
					// Like the public data properties, this is built and wired on first use and
					// then reused by every later Mood state.
					data = m_MoodData ??= Wire(new LiveDrawerState_Mood.StateData());
					break;
				case ePage.Animation:
					state = new LiveDrawerState_Animation();
					data = AnimationData;
					break;
				case ePage.DanceItemPicker:
					state = new global::LiveDrawerState_DanceItemPicker();
					data = DanceItemPickerData;
					break;
				case ePage.Interaction:
					state = new LiveDrawerState_Interaction();
					data = m_InteractionData ??= Wire(new LiveDrawerState_Interaction.StateData());
					break;
				case ePage.HideAvakin:
					state = new LiveDrawerState_HideAvakin();
					data = m_HideAvakinData ??= Wire(new LiveDrawerState_HideAvakin.StateData());
					break;
				case ePage.Alert:
					state = new LiveDrawerState_Alert();
					data = AlertData;
					break;
				default:
					return null;
			}
			// Set on each creation, so back on any page's state goes through Back to the top
			// page's OnBack or a pop.
			data.OnBackPressedEvent = () => Back();
			state.AttachData(data);
			return state;
		}

		private void EnterPage(Page page)
		{
			page.State = CreateState(page.Id);
			page.State?.Enter();
		}

		private void SuspendTop()
		{
			if (m_Pages.Count > 0 && m_Pages[m_Pages.Count - 1].State is State top && top.Internal == State.InternalState.Active)
			{
				top.Suspend();
			}
		}

		private void ResumeTop()
		{
			if (m_Pages.Count > 0 && m_Pages[m_Pages.Count - 1].State is State top && top.Internal == State.InternalState.Suspended)
			{
				top.Resume();
			}
		}

		/// <summary>Takes out the pages that match, leaving the states of those that were running.</summary>
		private void RemovePages(Predicate<Page> match)
		{
			// Walks backwards so RemoveAt never shifts an index still to visit; with [Front, Mood,
			// Front] and Front matched, index 2 goes first, then 0.
			for (int i = m_Pages.Count - 1; i >= 0; i--)
			{
				Page page = m_Pages[i];
				if (match(page))
				{
					m_Pages.RemoveAt(i);
					// A state that was never entered (Internal None) is dropped without Exit.
					if (page.State != null && page.State.Internal != State.InternalState.None)
					{
						page.State.Exit();
					}
				}
			}
		}

		private void Update()
		{
			if (m_Pages.Count > 0)
			{
				m_Pages[m_Pages.Count - 1].State?.Update();
			}
		}
	}
}
