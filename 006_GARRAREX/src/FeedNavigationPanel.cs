/*
 * Tracks which of the two feed tabs is current and reports tab presses. A press only raises
 * OnStateSelected, so the highlight moves only when the listener calls ChangeState.
 */
using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// The feed's navigation bar: the news feed and events tabs, the current one highlighted.
/// Pressing a tab reports it through OnStateSelected.
/// </summary>
public class FeedNavigationPanel : MonoBehaviour
{
	public enum State
	{
		Newsfeed,
		Events,
	}

	[SerializeField] private GARRAREXButton m_BtnNewsfeed = null;
	[SerializeField] private GARRAREXButton m_BtnEvents = null;
	[SerializeField] private GameObject m_NewsfeedHighlight = null;
	[SerializeField] private GameObject m_EventsHighlight = null;

	public Action<State> OnStateSelected;

	public State CurrentState { get; private set; } = State.Newsfeed;

	/// <summary>
	/// Applies the stored state, which is Newsfeed unless ChangeState ran first.
	/// </summary>
	public void Initialise()
	{
		ChangeState(CurrentState);
	}

	/// <summary>
	/// Makes the current tab's button non-interactable, so the shown tab cannot be pressed again;
	/// any unassigned reference is skipped.
	/// </summary>
	public void ChangeState(State state)
	{
		CurrentState = state;
		if (m_NewsfeedHighlight != null)
		{
			m_NewsfeedHighlight.SetActive(state == State.Newsfeed);
		}
		if (m_EventsHighlight != null)
		{
			m_EventsHighlight.SetActive(state == State.Events);
		}
		if (m_BtnNewsfeed != null)
		{
			m_BtnNewsfeed.SetInteractable(state != State.Newsfeed);
		}
		if (m_BtnEvents != null)
		{
			m_BtnEvents.SetInteractable(state != State.Events);
		}
	}

	public void OnBtnNewsfeed()
	{
		OnStateSelected.AttemptInvoke(State.Newsfeed);
	}

	public void OnBtnEvents()
	{
		OnStateSelected.AttemptInvoke(State.Events);
	}
}
