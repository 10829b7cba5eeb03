/*
 * Lists people from FriendsManager in one view at a time (the friends, pending and blocked tabs,
 * or a name search over all three), keeps a multi-selection by person id, and pushes
 * State_FriendsDetails for one person or for the selection. OnEnter picks the start tab, builds
 * m_Data, hands it to the panel, subscribes to FriendsManager events and starts a friends load
 * whose callback refreshes the list and opens a deeplinked person. The events and the details
 * actions only set m_Dirty; ActiveUpdate then rebuilds the list. The panel asks for cells by index
 * into m_Data, so the list it was last given and m_Data must stay the same list.
 */
using System;
using System.Collections.Generic;
using Brivator;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

/// <summary>
/// The friends screen: the friends, the friend requests and the blocked players, one tab each, and
/// a search over everyone in those lists. A row opens the person's details; ticking several rows
/// opens the group actions for them.
/// </summary>
public class State_Friends : GameState
{
	/// <summary>
	/// Friend, Pending and Blocked are tabs; Search is a view reached only by searching. The names
	/// are also built into the localisation key "Friends_Empty_{0}", so renaming a value changes
	/// which text is looked up.
	/// </summary>
	public enum ButtonType
	{
		Friend,
		Pending,
		Blocked,
		Search,
	}

	/// <summary>
	/// Opens the screen on a tab, and on a person's details when an id is given.
	/// </summary>
	public class DeeplinkInfo
	{
		public ButtonType Type { get; }
		public string UserId { get; }

		public DeeplinkInfo(ButtonType type, string userId = null)
		{
			Type = type;
			UserId = userId;
		}
	}

	private Panel_Friends m_Panel;
	private ButtonType m_Type = ButtonType.Friend;
	/// <summary>
	/// The tab that back returns to from a search; search itself is never stored here.
	/// </summary>
	private ButtonType m_LastTab = ButtonType.Friend;
	private DeeplinkInfo m_Deeplink;
	private string m_SearchText = string.Empty;
	private List<FriendFriendCellDataWrapper> m_Data = new List<FriendFriendCellDataWrapper>();
	private readonly List<FriendFriendCellDataWrapper> m_MultiSelection = new List<FriendFriendCellDataWrapper>();
	/// <summary>
	/// Set by the FriendsManager events and by OnDetailsAction, cleared by ActiveUpdate when it
	/// rebuilds.
	/// </summary>
	private bool m_Dirty;

	public State_Friends()
	{
		Id = "State_Friends";
	}

	public override void AttachData(object obj)
	{
		if (obj is DeeplinkInfo deeplink)
		{
			m_Deeplink = deeplink;
		}
	}

	protected override void OnEnter()
	{
		// A Search deeplink opens the friends tab instead, since no search text exists yet.
		m_Type = m_Deeplink != null && m_Deeplink.Type != ButtonType.Search ? m_Deeplink.Type : ButtonType.Friend;
		m_LastTab = m_Type;

		m_Panel = Services.UIManager.Push<Panel_Friends>();
		m_Panel.OnCellCreated = OnCellCreated;
		m_Panel.OnButtonPressed = OnTabPressed;
		m_Panel.OnSearchUserName = OnSearchUserName;
		m_Panel.OnExternalInvitePressed = OnExternalInvitePressed;
		m_Panel.OnBackPressed = OnBackPressed;
		m_Panel.MultiSelectHeader.OnGroupAction = OnGroupAction;
		m_Panel.MultiSelectHeader.OnUnselectAction = ClearSelection;

		// m_Data must be built before Initialise, which takes it as the first content.
		BuildData();
		m_Panel.Initialise(m_Data.CastToInterface());
		UpdateView();

		FriendsManager.OnFriendStateChange += OnFriendStateChange;
		FriendsManager.OnOnlineCountChanged += OnOnlineCountChanged;
		FriendsManager.OnRequestsOrPendingChanged += OnRequestsOrPendingChanged;
		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);

		// The callback can arrive after the state has exited, which is why OnFriendsLoaded checks
		// m_Panel.
		FriendsManager.LoadFriends(true, OnFriendsLoaded, false, false);
	}

	protected override void OnExit()
	{
		FriendsManager.OnFriendStateChange -= OnFriendStateChange;
		FriendsManager.OnOnlineCountChanged -= OnOnlineCountChanged;
		FriendsManager.OnRequestsOrPendingChanged -= OnRequestsOrPendingChanged;

		if (m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			Services.UIManager.Pop<Panel_Friends>();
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
		Refresh(true);
	}

	protected override void ActiveUpdate()
	{
		// Friendship changes arrive one at a time; the list is rebuilt once per frame at most.
		if (m_Dirty)
		{
			m_Dirty = false;
			Refresh(true);
		}
	}

	#region Data

	private void OnFriendsLoaded()
	{
		if (m_Panel == null)
		{
			return;
		}

		// false resets the scroll position, since this is the first list with loaded data.
		Refresh(false);

		if (m_Deeplink != null && !string.IsNullOrEmpty(m_Deeplink.UserId))
		{
			Friend friend = FriendsManager.GetPerson(m_Deeplink.UserId);
			if (friend != null)
			{
				OpenDetails(new FriendsDetailData(friend, OnDetailsAction));
			}
		}
		// Cleared whether or not the person was found, so a later load never reopens the details.
		m_Deeplink = null;
	}

	private List<Friend> GetPeople(ButtonType type)
	{
		switch (type)
		{
			case ButtonType.Friend:
				return FriendsManager.FriendsList;
			case ButtonType.Pending:
				// Requests received come first, then those the player sent.
				List<Friend> pending = FriendsManager.RequestReceived;
				pending.AddRange(FriendsManager.RequestSent);
				return pending;
			case ButtonType.Blocked:
				return FriendsManager.BlockedList;
			// Matches a case-insensitive substring of the nickname in the friends, pending and
			// blocked lists, in that order; blank text never gets here because OnSearchUserName
			// rejects it.
			case ButtonType.Search:
				List<Friend> found = new List<Friend>();
				foreach (ButtonType tab in new[] { ButtonType.Friend, ButtonType.Pending, ButtonType.Blocked })
				{
					foreach (Friend friend in GetPeople(tab))
					{
						string name = friend.Nickname ?? string.Empty;
						if (name.IndexOf(m_SearchText, StringComparison.OrdinalIgnoreCase) >= 0)
						{
							found.Add(friend);
						}
					}
				}
				return found;
		}
		return new List<Friend>();
	}

	private void BuildData()
	{
		List<Friend> people = GetPeople(m_Type);
		// Online friends first, then by name.
		people.Sort((x, y) =>
		{
			// Reversed comparison puts online first: x online, y offline gives
			// false.CompareTo(true) = -1, so x sorts before y; equal online states fall back to
			// the nickname, ignoring case.
			int online = y.Online.CompareTo(x.Online);
			return online != 0 ? online : string.Compare(x.Nickname, y.Nickname, StringComparison.OrdinalIgnoreCase);
		});

		// A new list each time, keyed by SouqaID, which is the id the selection and the cells use.
		m_Data = new List<FriendFriendCellDataWrapper>(people.Count);
		for (int i = 0; i < people.Count; i++)
		{
			m_Data.Add(new FriendFriendCellDataWrapper(people[i].SouqaID, people[i]));
		}

		// People who left the list leave the selection.
		m_MultiSelection.RemoveAll(s => m_Data.Find(d => d.Id == s.Id) == null);
	}

	/// <summary>
	/// true keeps the scroll position for background changes (ActiveUpdate, OnResume); false is
	/// used when the view switches to other content.
	/// </summary>
	private void Refresh(bool keepPosition)
	{
		if (m_Panel == null)
		{
			return;
		}

		BuildData();
		if (keepPosition)
		{
			m_Panel.ReloadAtPos(m_Data.CastToInterface());
		}
		else
		{
			m_Panel.Reload(m_Data.CastToInterface());
		}
		UpdateView();
	}

	private void UpdateView()
	{
		m_Panel.SetHeaderText(m_Type);
		m_Panel.ToggleTopSelectionHighlight(m_Type);

		int received = FriendsManager.RequestReceivedCount;
		// The pending badge shows the received count whatever view is open.
		m_Panel.SetTopNotification(ButtonType.Pending, received > 0, received.ToString());

		if (m_Type == ButtonType.Search)
		{
			m_Panel.SetSearchResultText(m_Data.Count);
		}

		// Multi-select is offered only on a non-empty tab, never on search results.
		m_Panel.ToggleMultiSelect(m_Type != ButtonType.Search && m_Data.Count > 0);
		m_Panel.MultiSelectHeader.SetCount(m_Data.Count, m_Type);
		m_Panel.MultiSelectHeader.SelectionCount(m_MultiSelection.Count);
		m_Panel.MultiSelectHeader.UpdateButtonOptions(m_MultiSelection);

		m_Panel.EmptyState.SetActive(m_Data.Count == 0);
		if (m_Data.Count == 0)
		{
			m_Panel.EmptyState.SetText(Localisation.GetText(ZString.Format("Friends_Empty_{0}", m_Type)));
		}
	}

	#endregion

	#region Cells

	private void OnCellCreated(FriendBaseCell cell, int index)
	{
		// Guards against an index outside m_Data, which was rebuilt without the panel having been
		// told.
		if (cell == null || index < 0 || index >= m_Data.Count)
		{
			return;
		}

		FriendFriendCellDataWrapper data = m_Data[index];
		// Cells are named with the person's id, the panel finds them by it.
		cell.name = data.Id;
		string url = ZString.Format("user://{0}", data.Id);
		cell.Initialise(url, url, string.Empty, data);
		cell.OnPressed = OnFriendPressed;
		cell.OnSelectionPressed = OnFriendSelectionPressed;

		// The selection lives here by id, not in the cell, so each created cell reads its ticked
		// state back.
		bool selected = m_MultiSelection.Exists(s => s.Id == data.Id);
		cell.SetMultiSelected(selected);
		cell.SetBgSelection(selected);
	}

	private void OnFriendPressed(SelectablePersonScrollData data)
	{
		if (data?.Person != null)
		{
			OpenDetails(new FriendsDetailData(data.Person, OnDetailsAction));
		}
	}

	private void OnFriendSelectionPressed(SelectablePersonScrollData data)
	{
		FriendFriendCellDataWrapper wrapper = data as FriendFriendCellDataWrapper;
		if (wrapper == null)
		{
			return;
		}

		// A missing id means the row was not ticked, so pressing ticks it; a found one is
		// unticked.
		int index = m_MultiSelection.FindIndex(s => s.Id == wrapper.Id);
		bool selected = index < 0;
		if (selected)
		{
			m_MultiSelection.Add(wrapper);
		}
		else
		{
			m_MultiSelection.RemoveAt(index);
		}

		// The cell is found by the name OnCellCreated gave it; if none is returned, only the list
		// changes and OnCellCreated applies the state later.
		FriendBaseCell cell = m_Panel.GetCell<FriendBaseCell>(wrapper.Id);
		if (cell != null)
		{
			cell.SetMultiSelected(selected);
			cell.SetBgSelection(selected);
		}
		UpdateView();
	}

	private void ClearSelection()
	{
		m_MultiSelection.Clear();
		List<FriendBaseCell> cells = m_Panel.GetCells<FriendBaseCell>();
		for (int i = 0; i < cells.Count; i++)
		{
			cells[i].SetMultiSelected(false);
			cells[i].SetBgSelection(false);
		}
		UpdateView();
	}

	private void OnGroupAction()
	{
		if (m_MultiSelection.Count == 0)
		{
			return;
		}

		// The details state receives plain Friend objects, in the order they were ticked.
		List<Friend> friends = new List<Friend>(m_MultiSelection.Count);
		for (int i = 0; i < m_MultiSelection.Count; i++)
		{
			friends.Add(m_MultiSelection[i].Person);
		}
		OpenDetails(new FriendsDetailData(friends, OnDetailsAction));
	}

	private static void OpenDetails(FriendsDetailData data)
	{
		Services.GameStateManager.Push<State_FriendsDetails>(data);
	}

	/// <summary>
	/// Only marks the list dirty; the rebuild waits for ActiveUpdate.
	/// </summary>
	private void OnDetailsAction()
	{
		m_Dirty = true;
	}

	#endregion

	#region Buttons

	private void OnTabPressed(ButtonType type)
	{
		// Pressing the open tab keeps its scroll position and selection.
		if (type == m_Type)
		{
			return;
		}

		m_Type = type;
		m_LastTab = type;
		// The ticked people belong to the old view, so the selection starts empty.
		m_MultiSelection.Clear();
		Refresh(false);
	}

	private void OnSearchUserName(string text)
	{
		m_SearchText = text?.Trim() ?? string.Empty;
		// Blank text leaves the current view as it is; m_LastTab is not touched, so back returns
		// to the tab used before searching.
		if (string.IsNullOrEmpty(m_SearchText))
		{
			return;
		}

		m_Type = ButtonType.Search;
		m_MultiSelection.Clear();
		Refresh(false);
	}

	private void OnExternalInvitePressed()
	{
		// The invite page is the friend options screen, which the friends area does not own: it
		// is looked up by name as the top bar looks up its menus.
		Type stateType = Array.Find(typeof(State_Friends).Assembly.GetTypes(),
			t => t.Name == "State_FriendOptions" && typeof(State).IsAssignableFrom(t) && !t.IsAbstract);
		// The first concrete State subclass named State_FriendOptions in this assembly is used;
		// without one an error is logged and nothing opens.
		if (stateType == null)
		{
			LogService.LogError("State_Friends: no friend options screen");
			return;
		}
		// Activator.CreateInstance needs a public parameterless constructor on that type.
		Services.GameStateManager.Push((State)Activator.CreateInstance(stateType));
	}

	private void OnBackPressed()
	{
		// Search goes back to the tab it started from; a tab closes the screen.
		if (m_Type == ButtonType.Search)
		{
			// The selection is not cleared here; BuildData drops ids the restored tab does not
			// list.
			m_Type = m_LastTab;
			m_SearchText = string.Empty;
			Refresh(false);
			return;
		}

		m_OwningManager.PopExact<State_Friends>();
	}

	#endregion

	#region Events

	/// <summary>
	/// The arguments are ignored: any change just marks the list for rebuilding.
	/// </summary>
	private void OnFriendStateChange(Friend friend, Friend.eState from, Friend.eState to, bool userAction)
	{
		m_Dirty = true;
	}

	private void OnOnlineCountChanged(int count)
	{
		m_Dirty = true;
	}

	private void OnRequestsOrPendingChanged()
	{
		m_Dirty = true;
	}

	#endregion
}
