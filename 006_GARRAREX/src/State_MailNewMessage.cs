/*
 * Builds a mail: recipients come from AttachData (user ids, or the sender of a replied message) or
 * are picked from a friends list sorted by nickname, and Send sends the trimmed-check body to
 * every recipient through MessageManager. BuildFriends runs on enter and again once the friends
 * load ends; it turns the handed-in ids into recipients once and then drops them. ReloadList
 * decides which friends can still be picked and which empty message applies. A successful send
 * shows feedback and pops the state; a failure shows a popup and enables Send again.
 */
using System;
using System.Collections.Generic;
using Brivator;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;

/// <summary>
/// Writes a mail to friends: the recipients picked from the friends list (or handed in), the
/// text, and Send. Pushed with the recipients' user ids (a List&lt;string&gt;) or with the mail
/// being answered (a MessageCellBaseData).
/// </summary>
public class State_MailNewMessage : GameState
{
	/// <summary>
	/// Given to every SelectablePersonScrollData this state creates.
	/// </summary>
	private const float CellSize = 128f;
	private const string CellIdentifier = "Person";

	private Panel_MailNewMessage m_Panel;
	/// <summary>
	/// Ids waiting for BuildFriends; emptied after its first run.
	/// </summary>
	private readonly List<string> m_InitialRecipients = new List<string>();
	private MessageCellBaseData m_Reply;

	private readonly List<SelectablePersonScrollData> m_Friends = new List<SelectablePersonScrollData>();
	private readonly List<SelectablePersonScrollData> m_Recipients = new List<SelectablePersonScrollData>();
	/// <summary>
	/// The panel's cell index points into this list, so it must match what Reload was given.
	/// </summary>
	private List<SelectablePersonScrollData> m_Shown = new List<SelectablePersonScrollData>();
	private string m_Filter = string.Empty;

	public State_MailNewMessage()
	{
		Id = "State_MailNewMessage";
	}

	public override void AttachData(object obj)
	{
		switch (obj)
		{
			case List<string> contacts:
				m_InitialRecipients.AddRange(contacts);
				break;
			case MessageCellBaseData reply:
				m_Reply = reply;
				// A reply whose sender id is empty starts with no recipient.
				if (reply.Message != null && !string.IsNullOrEmpty(reply.Message.SenderID))
				{
					m_InitialRecipients.Add(reply.Message.SenderID);
				}
				break;
		}
	}

	protected override void OnEnter()
	{
		m_Panel = Services.UIManager.Push<Panel_MailNewMessage>();
		m_Panel.OnCellCreated = OnCellCreated;
		m_Panel.OnFilterInputEnded = OnFilterInputEnded;
		m_Panel.OnBodyInputValue = text => UpdateSend();
		m_Panel.OnBodyInputEnded = text => UpdateSend();
		m_Panel.OnRecipientPressed = RemoveRecipient;
		m_Panel.OnCancelFriendPressed = () => m_Panel.SetFriendPanel(false);
		m_Panel.OnAddFriendsPressed = () => m_Panel.SetFriendPanel(false);
		m_Panel.OnMoreFriendsPressed = OnMoreFriendsPressed;
		m_Panel.OnSendPressed = OnSendPressed;
		m_Panel.OnClosePressed = OnClosePressed;
		m_Panel.Initialise();
		m_Panel.SetCloseVsBack(m_Reply != null);

		if (m_Reply != null)
		{
			m_Panel.ShowReply(m_Reply);
		}

		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnClosePressed);

		BuildFriends();
		FriendsManager.LoadFriends(true, OnFriendsLoaded, false, false);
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
	}

	private void OnFriendsLoaded()
	{
		if (m_Panel != null)
		{
			BuildFriends();
		}
	}

	private void BuildFriends()
	{
		m_Friends.Clear();
		List<Friend> friends = FriendsManager.FriendsList;
		friends.Sort((x, y) => string.Compare(x.Nickname, y.Nickname, StringComparison.OrdinalIgnoreCase));
		foreach (Friend friend in friends)
		{
			// List entries use DratavanID as their Id, and handed-in ids are matched against it;
			// the cell's url uses SouqaID.
			m_Friends.Add(new SelectablePersonScrollData(friend.DratavanID, friend, CellSize, CellIdentifier));
		}

		// Recipients handed in are chosen at once; one who is not a friend is still written to.
		foreach (string id in m_InitialRecipients)
		{
			if (m_Recipients.Exists(r => r.Id == id))
			{
				continue;
			}
			SelectablePersonScrollData data = m_Friends.Find(f => f.Id == id);
			if (data == null)
			{
				// Someone who is not a friend becomes a recipient too, from GetPerson or a Friend
				// made from the id alone.
				Friend person = FriendsManager.GetPerson(id) ?? new Friend(id);
				data = new SelectablePersonScrollData(id, person, CellSize, CellIdentifier);
			}
			AddRecipient(data);
		}
		// Without clearing, the second BuildFriends after the load would re-add a recipient the
		// player had removed meanwhile.
		m_InitialRecipients.Clear();
		ReloadList();
	}

	private void ReloadList()
	{
		// Friends already chosen are left out; a non-empty filter keeps only case-insensitive
		// nickname matches.
		m_Shown = m_Friends.FindAll(f => !m_Recipients.Exists(r => r.Id == f.Id)
			&& (string.IsNullOrEmpty(m_Filter) || (f.Person.Nickname ?? string.Empty).IndexOf(m_Filter, StringComparison.OrdinalIgnoreCase) >= 0));

		// For example with 5 friends all chosen and no filter, the panel shows AllSelected; with
		// the same friends and a filter matching none it shows NoSearchResults.
		if (m_Shown.Count == 0)
		{
			if (m_Friends.Count == 0)
			{
				m_Panel.SetEmptyMessage(Panel_MailNewMessage.eEmptyType.NoFriends);
			}
			else if (!string.IsNullOrEmpty(m_Filter))
			{
				m_Panel.SetEmptyMessage(Panel_MailNewMessage.eEmptyType.NoSearchResults);
			}
			else
			{
				m_Panel.SetEmptyMessage(Panel_MailNewMessage.eEmptyType.AllSelected);
			}
		}

		// The list's scroller runs only once the list is shown, so it is filled when it opens.
		if (m_Panel.FriendSelectOpen)
		{
			m_Panel.Reload(m_Shown.CastToInterface());
		}
		m_Panel.SetAddInteractability(m_Shown.Count > 0);
		UpdateSend();
	}

	private void OnMoreFriendsPressed()
	{
		bool open = !m_Panel.FriendSelectOpen;
		m_Panel.SetFriendPanel(open);
		if (open)
		{
			ReloadList();
		}
	}

	private void OnCellCreated(SelectablePersonCell cell, int index)
	{
		if (cell == null || index < 0 || index >= m_Shown.Count)
		{
			return;
		}
		SelectablePersonScrollData data = m_Shown[index];
		cell.name = data.Id;
		string url = ZString.Format("user://{0}", data.Person.SouqaID);
		cell.Initialise(url, url, string.Empty, data);
		cell.SetChatNew();
		// Pressing a cell chooses that friend, and the reload takes them out of the list.
		cell.OnPressed = AddRecipientAndReload;
	}

	private void OnFilterInputEnded(string text)
	{
		m_Filter = text?.Trim() ?? string.Empty;
		ReloadList();
	}

	private void AddRecipientAndReload(SelectablePersonScrollData data)
	{
		AddRecipient(data);
		ReloadList();
	}

	private void AddRecipient(SelectablePersonScrollData data)
	{
		if (data == null || m_Recipients.Exists(r => r.Id == data.Id))
		{
			return;
		}
		m_Recipients.Add(data);
		m_Panel.AddRecipient(data);
	}

	private void RemoveRecipient(SelectablePersonScrollData data)
	{
		if (data == null)
		{
			return;
		}
		// Removed by id; ReloadList shows them again only if they are in m_Friends and match the
		// filter, so a non-friend recipient does not return.
		m_Recipients.RemoveAll(r => r.Id == data.Id);
		m_Panel.RemoveRecipient(data);
		ReloadList();
	}

	private void UpdateSend()
	{
		// A body of only spaces counts as empty.
		m_Panel.SetSendInteractability(m_Recipients.Count > 0 && !string.IsNullOrEmpty(m_Panel.GetBodyText()?.Trim()));
	}

	private void OnSendPressed()
	{
		string body = m_Panel.GetBodyText();
		if (m_Recipients.Count == 0 || string.IsNullOrEmpty(body?.Trim()))
		{
			return;
		}

		List<string> ids = m_Recipients.ConvertAll(r => r.Id);
		// Disabled while the send runs, so a second press cannot send twice; OnSent re-enables it
		// on failure.
		m_Panel.SetSendInteractability(false);
		Services.MessageManager.SendMessage(ids, body, OnSent);
	}

	private void OnSent(bool success)
	{
		// The reply may come after the state has exited.
		if (m_Panel == null)
		{
			return;
		}
		if (success)
		{
			Services.UIManager.ShowFeedback(Localisation.GetText("Mail_MessageSent"));
			m_OwningManager.PopExact<State_MailNewMessage>();
		}
		else
		{
			FriendShared.DisplayPopup(PopupDataFactory.eButtonType.Confirm, LocalisationKeys.ActionNotCompleteMessage.Localise());
			UpdateSend();
		}
	}

	private void OnClosePressed()
	{
		// With the picker open, close or back only shuts the picker.
		if (m_Panel.FriendSelectOpen)
		{
			m_Panel.SetFriendPanel(false);
			return;
		}
		m_OwningManager.PopExact<State_MailNewMessage>();
	}
}
