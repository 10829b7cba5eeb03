using System;
using System.Collections.Generic;
using Brivator;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

/// <summary>
/// Picks friends for something (a gift, a message): a list with a name filter and the filters
/// the arrows step through. Next hands the chosen friends to the FriendSelectorData's callback.
/// </summary>
public class State_FriendSelector : GameState
{
	public enum Style
	{
		None,
		Gift,
		Selector,
	}

	public enum FilterType
	{
		None = 0,
		Friends,
		RecentlySeen,
		All,
	}

	private static readonly FilterType[] s_Filters = { FilterType.Friends, FilterType.RecentlySeen, FilterType.All };

	private FriendSelectorData m_Data;
	private Panel_FriendSelector m_Panel;
	private FilterType m_Filter = FilterType.Friends;
	private string m_NameFilter = string.Empty;

	public State_FriendSelector()
	{
		Id = "State_FriendSelector";
	}

	public override void AttachData(object obj)
	{
		if (obj is FriendSelectorData data)
		{
			m_Data = data;
		}
	}

	protected override void OnEnter()
	{
		if (m_Data == null)
		{
			m_OwningManager.PopExact<State_FriendSelector>();
			return;
		}

		m_Filter = m_Data.Filter == FilterType.None ? FilterType.Friends : m_Data.Filter;

		m_Panel = Services.UIManager.Push<Panel_FriendSelector>();
		m_Panel.Style = m_Data.Style;
		m_Panel.BackPressed = OnBackPressed;
		m_Panel.NextPressed = OnNextPressed;
		m_Panel.PreviousFilterPressed = () => StepFilter(-1);
		m_Panel.NextFilterPressed = () => StepFilter(1);
		m_Panel.EditFilterEnd = OnEditFilterEnd;
		m_Panel.ClearFilterPressed = OnClearFilter;
		m_Panel.FriendPressed = OnFriendPressed;
		m_Panel.EmptyPressed = OnEmptyPressed;
		m_Panel.ToggleFilterButtons(true);
		m_Panel.ToggleNextButton(true);
		m_Panel.ToggleResetFilter(false);

		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);

		// The list shows what is known now, and again once the friends list is read.
		Reload();
		FriendsManager.LoadFriends(true, Reload, false, false);
	}

	protected override void OnExit()
	{
		if (m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			Services.UIManager.Pop(m_Panel, true);
			m_Panel = null;
		}
	}

	protected override void OnSuspend()
	{
		m_Panel.Hide(false, false);
	}

	protected override void OnResume()
	{
		m_Panel.Show(false);
		Reload();
	}

	private List<Friend> GetFriends()
	{
		List<Friend> list;
		switch (m_Filter)
		{
			case FilterType.RecentlySeen:
				// Friends seen before, the most recent first.
				list = FriendsManager.FriendsList.FindAll(f => f.Online || f.LastSeen > 0);
				list.Sort((x, y) =>
				{
					int online = y.Online.CompareTo(x.Online);
					return online != 0 ? online : y.LastSeen.CompareTo(x.LastSeen);
				});
				break;
			case FilterType.All:
				list = FriendsManager.FriendsList;
				list.AddRange(FriendsManager.RequestReceived);
				list.AddRange(FriendsManager.RequestSent);
				list.Sort((x, y) => string.Compare(x.Nickname, y.Nickname, StringComparison.OrdinalIgnoreCase));
				break;
			default:
				list = FriendsManager.FriendsList;
				list.Sort((x, y) => string.Compare(x.Nickname, y.Nickname, StringComparison.OrdinalIgnoreCase));
				break;
		}

		if (!string.IsNullOrEmpty(m_NameFilter))
		{
			list = list.FindAll(f => (f.Nickname ?? string.Empty).IndexOf(m_NameFilter, StringComparison.OrdinalIgnoreCase) >= 0);
		}
		return list;
	}

	private void Reload()
	{
		if (m_Panel == null)
		{
			return;
		}
		List<Friend> friends = GetFriends();
		// Chosen friends who left the list are no longer chosen.
		m_Data.Selected.RemoveAll(s => !FriendsManager.IsFriend(s.SouqaID) && m_Filter != FilterType.All);
		m_Panel.UpdateFilterTitle(Localisation.GetText("FriendSelector_Filter_" + m_Filter));
		m_Panel.UpdateData(friends, m_Data.Selected);
	}

	private void StepFilter(int step)
	{
		int index = Array.IndexOf(s_Filters, m_Filter);
		index = (index + step + s_Filters.Length) % s_Filters.Length;
		m_Filter = s_Filters[index];
		Reload();
	}

	private void OnEditFilterEnd(string text)
	{
		m_NameFilter = text?.Trim() ?? string.Empty;
		m_Panel.ToggleResetFilter(!string.IsNullOrEmpty(m_NameFilter));
		Reload();
	}

	private void OnClearFilter()
	{
		m_NameFilter = string.Empty;
		m_Panel.ResetFilterText();
		m_Panel.ToggleResetFilter(false);
		Reload();
	}

	/// <summary>
	/// A gift goes to one friend, so picking another replaces the choice; otherwise the choices add
	/// up to LimitSelection (-1: no limit).
	/// </summary>
	private void OnFriendPressed(Friend friend)
	{
		if (friend == null)
		{
			return;
		}

		if (m_Data.Selected.Contains(friend))
		{
			m_Data.Selected.Remove(friend);
		}
		else
		{
			if (m_Data.Style == Style.Gift)
			{
				m_Data.Selected.Clear();
			}
			else if (m_Data.LimitSelection >= 0 && m_Data.Selected.Count >= m_Data.LimitSelection)
			{
				return;
			}
			m_Data.Selected.Add(friend);
		}
		m_Panel.RefreshData(m_Data.Selected);
	}

	private void OnNextPressed()
	{
		if (m_Data.Selected.Count == 0)
		{
			return;
		}
		List<Friend> selected = new List<Friend>(m_Data.Selected);
		m_OwningManager.PopExact<State_FriendSelector>();
		m_Data.PerformCallback(selected);
	}

	private void OnBackPressed()
	{
		m_OwningManager.PopExact<State_FriendSelector>();
		m_Data.PerformBackCallback();
	}

	/// <summary>
	/// The empty list's button: no friends yet, so the friends screen opens.
	/// </summary>
	private void OnEmptyPressed()
	{
		m_OwningManager.PopExact<State_FriendSelector>();
		Services.GameStateManager.Push<State_Friends>();
	}
}
