/*
 * Runs the mail screen as a game state. On entry it pushes the mail panel, wires the panel's
 * callbacks to handlers here, fills the unread badges and loads the list for the starting tab. The
 * list is fetched by a coroutine into OnMessagesRetrieved, which rebuilds m_Messages and reloads
 * the panel's scroll list; OnCellCreated fills each cell as it is created. The single selection
 * and the ticked multi selection are shared state that every press handler keeps in step with the
 * panel's detail view, select-all button and report button. Suspend and resume defer mail updates
 * and list redraws until the state is visible, and exit undoes what entry registered.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using DeepLinking;
using static GARRAREX.ApplicationBackHandler;
using GARRAREX;
using GARRAREX.WebService;
using UnityEngine;

using GARRAREX.Metrics;
using GARRAREX.UserReporting;
using GARRAREX.Usermail;
using GARRAREX.Utils.Extensions;
using StateMachine = GARRAREX.StateMachine;

/// <summary>
/// Mail state with its own state machine, so sub-states such as composing a message are pushed on
/// m_StateMachine, while the close and accept handlers pop this state through m_OwningManager.
/// </summary>
public class State_Mail : GARRAREX.GameStateWithStateMachine
{
	/// <summary>
	/// Used as the state Id, which is also the key passed to the top bar visibility toggles.
	/// </summary>
	private const string IdKey = "State_Mail";

	/// <summary>
	/// Size given to every MessageCellBaseData built in OnMessagesRetrieved, so all message cells
	/// share one size.
	/// </summary>
	private const float MessageCellSize = 128;
	private const string MessageCellIdentifier = "Message";

	private Panel_Mail m_Panel;

	/// <summary>
	/// Messages, Gifts and Invites are the tabs and map to server mail types in
	/// ConvertMessageTypeToMailType; Multi, Empty and None are used here as modes passed to
	/// ShowPanel.
	/// </summary>
	public enum eMessageType
	{
		None = 0,
		Multi,
		Messages,
		Gifts,
		Invites,
		Empty,
		Subscription,
	}

	/// <summary>
	/// Current tab. It is set from the deeplink on entry and changed only by OnTabPressed.
	/// </summary>
	private eMessageType m_MessageType;
	/// <summary>
	/// Set only by OnMailUpdated so the next OnMessagesRetrieved reloads at the current scroll
	/// position; it is reset after every retrieval.
	/// </summary>
	private bool m_KeepMailPos = false;
	/// <summary>
	/// True between OnSuspend and OnResume. While it is set, OnMailUpdated only records
	/// m_UpdatedInSuspend instead of touching the panel.
	/// </summary>
	private bool m_StateSuspended;
	private bool m_UpdatedInSuspend;
	/// <summary>
	/// True when the ticked set holds every message. It decides what the select-all button does
	/// next and picks the delete-all popup text over the counted one.
	/// </summary>
	private bool m_SelectAllActive = false;
	/// <summary>
	/// Set after an email validation reward pushes the prize box state, so OnResume redraws the
	/// list from m_Messages without a new fetch.
	/// </summary>
	private bool m_ShouldRefreshMailList;

	/// <summary>
	/// Replaced with a new list on each retrieval; MultiDeleteMail also removes entries locally
	/// before the server delete returns.
	/// </summary>
	private List<MessageCellBaseData> m_Messages = new List<MessageCellBaseData>();
	/// <summary>
	/// Ticked messages. Entries are the same objects held in m_Messages and are matched by Id,
	/// MailID or Message reference, depending on the handler.
	/// </summary>
	private List<MessageCellBaseData> m_MultiSelection = new List<MessageCellBaseData>();
	/// <summary>
	/// Message shown in the detail view. Accept, decline, delete, reply, collect and the gift
	/// handlers all read it.
	/// </summary>
	private MessageCellBaseData m_SingleSelection;
	/// <summary>
	/// Set through AttachData before entry. It picks the first tab, is honoured by the first
	/// OnMessagesRetrieved only, and is then cleared.
	/// </summary>
	private DeeplinkInfo m_Deeplink = null;

	/// <summary>
	/// Immutable deeplink target: a tab plus an optional mail id. A null or empty id opens the tab
	/// without selecting anything.
	/// </summary>
	public class DeeplinkInfo
	{
		private readonly eMessageType m_Type = eMessageType.Messages;
		public eMessageType Type => m_Type;

		private readonly string m_MessageId = string.Empty;
		public string MessageId => m_MessageId;

		public DeeplinkInfo(eMessageType type, string id)
		{
			m_Type = type;
			m_MessageId = id;
		}
	}

	public State_Mail() : base()
	{
		// Sets the ID for the state
		this.Id = IdKey;
	}

	/// <summary>
	/// Only a DeeplinkInfo is kept; any other object is ignored and the previous value stays.
	/// </summary>
	public override void AttachData(object obj)
	{
		if (obj is DeeplinkInfo deeplinkData) m_Deeplink = deeplinkData;
	}

	protected override void OnEnter()
	{
		// The maintenance handler added here is removed again in OnExit.
		base.OnEnter();
		MaintenanceMonitor.MaintenanceStatusChangedEventHandler += this.DefaultMaintenanceHandler;

		new GARRAREX.Metrics.ClientNavigation(GARRAREX.Metrics.ClientNavigation.eSource.mail, true).Send();
		
		// Paired with UnLockHUB in OnExit.
		GARRAREX.Services.Main.LockHUB(this);
		m_Panel = GARRAREX.Services.UIManager.Push<Panel_Mail>();
		m_Panel.OnCellCreated = OnCellCreated;
		m_Panel.OnTabPressed = OnTabPressed;
		m_Panel.OnNewPressed = OnNewPressed;
		m_Panel.OnDeletePressed = OnDeletePressed;
		m_Panel.OnReplyPressed = OnReplyPressed;
		m_Panel.OnViewInShopPressed = OnViewInShopPressed;
		m_Panel.OnProfileEditPressed = OnProfileEditPressed;
		m_Panel.OnCollectPressed = OnCollectPressed;
		m_Panel.OnAcceptPressed = OnAcceptPressed;
		m_Panel.OnDeclinePressed = OnDeclinePressed;
		m_Panel.OnSelectAllPressed = OnSelectAllPressed;
		m_Panel.OnClosePressed = OnClosePressed;
		m_Panel.OnMultiDeletePressed = OnMultiDeletePressed;
		m_Panel.OnMultiCancelPressed = OnMultiCancelPressed;
		m_Panel.OnReportPressed = OnReportPressed;
		m_Panel.OnProfilePressed = OnProfilePressed;
		m_Panel.OnSubscriptionPressed = OnSubscriptionPressed;
		// Initialise runs after every callback is assigned, so the panel sees the complete set.
		m_Panel.Initialise();

		// Without a deeplink the state opens on the Messages tab.
		m_MessageType = m_Deeplink?.Type ?? eMessageType.Messages;
		
		// Badges start hidden and are only filled below when the mail feature is on.
		m_Panel.SetTopNotification(eMessageType.Messages, false, "");
		m_Panel.SetTopNotification(eMessageType.Gifts, false, "");
		m_Panel.SetTopNotification(eMessageType.Invites, false, "");

		if (GARRAREX.Services.MessageManager.FeatureEnabled)
		{
			OnUnreadMessagesUpdated(GARRAREX.Services.MessageManager.GetUnreadMessageCount(Brivator.Message.eMessageType.normal));
			OnUnreadGiftUpdated(GARRAREX.Services.MessageManager.GetUnreadMessageCount(Brivator.Message.eMessageType.gift));
			OnUnreadInviteUpdated(GARRAREX.Services.MessageManager.GetUnreadMessageCount(Brivator.Message.eMessageType.invite));
			// Subscribed only when the feature is on; OnExit removes it anyway, which is harmless
			// because removing a delegate that was never added does nothing in C#.
			GARRAREX.Services.MessageManager.MailUpdated += OnMailUpdated;

			TaskManager.UpdateDailyTasks("open_mail");
		}
		else
		{
			// With the feature off, the popup's callback is OnClosePressed, so dismissing it
			// leaves this state.
			GARRAREX.Services.MessageManager.DisplayFeatureDisabledPopup(OnClosePressed);
		}
		GARRAREX.Services.UIManager.TopBarManager.AddToQueue(GARRAREX.UI.TopBarManager.Type.Mail);
		GARRAREX.Services.UIManager.TopBarManager.ToggleVisiblity(this.Id, false);

		// Both delegates are keyed by the panel and are deregistered in OnExit before the panel is
		// popped.
		GARRAREX.Services.ApplicationTabHandler.RegisterTabDelegate(m_Panel, m_Panel.HandleTabPress);
		GARRAREX.Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnClosePressed);
		GARRAREX.Services.Main.OnDemandManager.ShowPlacement(Brivator.OnDemandManager.ePlacement.Mail_Launch);
		GARRAREX.Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Items);
		GARRAREX.Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
		GARRAREX.Services.NUXManager.OpenNUX(NUXManager.eActiveProgression.Message);

		// ChangeTab comes last because it needs the initialised panel and m_MessageType.
		ChangeTab(m_MessageType);
		GARRAREX.Services.CameraManager.SignalEnteringRootState();
	}

	protected override void OnExit()
	{
		base.OnExit();
		MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= this.DefaultMaintenanceHandler;
		
		new GARRAREX.Metrics.ClientNavigation(GARRAREX.Metrics.ClientNavigation.eSource.mail, false).Send();

		GARRAREX.Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Items);
		GARRAREX.Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
		GARRAREX.Services.Main.UnLockHUB(this);
		GARRAREX.Services.UIManager.TopBarManager.RemoveFromQueue(GARRAREX.UI.TopBarManager.Type.Mail);
		GARRAREX.Services.UIManager.TopBarManager.ToggleVisiblity(this.Id, true);
		// Stops mail updates reaching a panel that is about to be popped.
		GARRAREX.Services.MessageManager.MailUpdated -= OnMailUpdated;

		// The panel is deregistered and popped only once; clearing m_Panel lets late callbacks
		// such as OnMessagesDeleted see that the screen is gone.
		if (m_Panel != null)
		{
			GARRAREX.Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			GARRAREX.Services.ApplicationTabHandler.DeregisterTabDelegate(m_Panel, m_Panel.HandleTabPress);
			GARRAREX.Services.UIManager.Pop(m_Panel);

			m_Panel = null;
		}
		GARRAREX.Services.CameraManager.SignalExitingRootState();
	}

	/// <summary>
	/// Makes the state visible again and replays any work that was held back while it was
	/// suspended.
	/// </summary>
	protected override void OnResume()
	{
		base.OnResume();

		GARRAREX.Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Items);
		GARRAREX.Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
		GARRAREX.Services.UIManager.TopBarManager.ToggleVisiblity(this.Id, false);
		
		m_StateSuspended = false;
		
		if (m_Panel != null)
		{
			m_Panel.Show();
			if (m_UpdatedInSuspend)
			{
				m_UpdatedInSuspend = false;
				// The missed update runs one frame later as a full update with a refetch, because
				// the mail may have changed while suspended.
				m_Panel.ExecuteNextFrame(OnMailExecuteOnNextFrame);
			}

			// Redraws from the locally held m_Messages without asking the server, resetting the
			// select-all button and showing Empty or Multi by the list count.
			if (m_ShouldRefreshMailList)
			{
				m_ShouldRefreshMailList = false;
				m_Panel.SetSelectAll(GARRAREX.UI.FriendSelectAllButton.State.None);
				m_Panel.SetMultiSelectButtons(m_Messages.Count > 0);
				m_Panel.ShowPanel(m_Messages?.Count <= 0 ? eMessageType.Empty : eMessageType.Multi, m_SingleSelection, m_MultiSelection);
				m_Panel.Reload(GARRAREX.UI.GARRAREXAbstractScrollData.CastToInterface(m_Messages));
			}
		}
	}
	
	protected override void OnSuspend()
	{
		base.OnSuspend();
		
		GARRAREX.Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Items);
		GARRAREX.Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
		GARRAREX.Services.UIManager.TopBarManager.ToggleVisiblity(this.Id, true);
		// From here OnMailUpdated only records that an update was missed.
		m_StateSuspended = true;

		if (m_Panel != null)
		{
			m_Panel.Hide();
		}
	}

	/// <summary>
	/// Fills a scroll cell from m_Messages[index]. The cell is named with the message Id, which
	/// OnSelectAllPressed and OnMultiCancelPressed use to match cells to selections.
	/// </summary>
	private void OnCellCreated(SelectableMessageCell cell, int index)
	{
		cell.name = m_Messages[index].Id;

		string sender = ZString.Format("user://{0}", m_Messages[index].Message.SenderID);
		string sprite = sender;
		if (m_Messages[index].Message.SenderID == "2" || m_Messages[index].Message.SenderID == "6" ||
			m_Messages[index].Message.FromModerator || m_Messages[index].Message.FromAdmin)
		{
			// Messages from the two listed sender ids, or from a moderator or admin, get the admin
			// badge.
			sprite = "local://Mail/admin_badge";

			Dictionary<string, object> extras = m_Messages[index].Message.Extras;
			// When such a message carries extras, a fixed fallback icon and name are used, then
			// overridden by "display_name" and by "display_logo" through GetDisplayLogo when
			// present.
			if (extras != null && extras.Count > 0)
			{
				sprite = "local://Mail/tapjoy-icon";
				sender = "Tapjoy";
				extras.GetValidEntry("display_name", out sender, sender);
				sprite = GetDisplayLogo(extras, sprite);
			}
		}

		cell.Initialise(sender, sprite, m_Messages[index].Message.SenderMessage, m_Messages[index]);
		
		// SentDate is a millisecond offset from the UnixTime seed; for example 86400000 gives one
		// day after the seed, formatted with the localised date format.
		cell.SetDate(GARRAREX.Utils.UnixTime.DateTimeSeed.AddMilliseconds(m_Messages[index].Message.SentDate).ToString(Brivator.Localisation.DateFormat));

		cell.OnPressed = OnMessagePressed;
		cell.OnSelectionPressed = OnMessageSelectionPressed;

		// Selection and tick state are restored from the lists each time, because cells are
		// recreated as the list scrolls or reloads.
		bool isSingular = m_SingleSelection != null && m_SingleSelection.Id == m_Messages[index].Id;
		bool isMulti = m_MultiSelection.Find(m => (m.Id == m_Messages[index].Id)) != null;
		cell.SetSelected(isSingular);
		cell.SetMultiSelected(isMulti);
		cell.SetBgSelection(isSingular || isMulti);
		// The cell takes a "read" flag, so the message's Unread value is inverted.
		cell.UpdateReadState(!m_Messages[index].Message.Unread);
	}

	private void OnUnreadMessagesUpdated(long count)
	{
		// The badge is shown only for a positive count; a count of 0 hides it.
		m_Panel.SetTopNotification(eMessageType.Messages, count > 0, count.ToString());
	}

	private void OnUnreadGiftUpdated(long count)
	{
		m_Panel.SetTopNotification(eMessageType.Gifts, count > 0, count.ToString());
	}

	private void OnUnreadInviteUpdated(long count)
	{
		m_Panel.SetTopNotification(eMessageType.Invites, count > 0, count.ToString());
	}

	/// <summary>
	/// Selection is cleared before the new fetch, and ShowPanel still uses the old tab's message
	/// count until OnMessagesRetrieved runs.
	/// </summary>
	private void ChangeTab(eMessageType type)
	{
		m_SingleSelection = null;
		m_MultiSelection.Clear();

		m_Panel.SetSelectAll(GARRAREX.UI.FriendSelectAllButton.State.None);
		m_Panel.ShowPanel(m_Messages?.Count <= 0 ? eMessageType.Empty : eMessageType.Multi, m_SingleSelection, m_MultiSelection);

		m_Panel.SetTab(type);
		m_Panel.SetButtonHighlight(type);
		RefreshMessages(ConvertMessageTypeToMailType(type));
	}

	private void OnMailExecuteOnNextFrame()
	{
		// Passing false refreshes the unread badges and fetches the list again, since mail content
		// may have changed while the state was suspended.
		OnMailUpdated(false);
	}

	/// <summary>
	/// With readMessage true only the badges are refreshed; with false the current tab is also
	/// fetched again at the same scroll position. While suspended it only sets a flag, which
	/// OnResume replays as a false call.
	/// </summary>
	private void OnMailUpdated(bool readMessage)
	{

		// Guards every panel update, since the panel is null after exit and the message manager
		// may not exist.
		bool HasPanelMessageManager() => m_Panel != null && GARRAREX.Services.Ref.MessageManager.Exists;
		
		void UpdateUnreadCount()
		{
			OnUnreadMessagesUpdated(GARRAREX.Services.MessageManager.GetUnreadMessageCount(Brivator.Message.eMessageType.normal));
			OnUnreadGiftUpdated(GARRAREX.Services.MessageManager.GetUnreadMessageCount(Brivator.Message.eMessageType.gift));
			OnUnreadInviteUpdated(GARRAREX.Services.MessageManager.GetUnreadMessageCount(Brivator.Message.eMessageType.invite));
		}
		
		if (m_StateSuspended)
		{
			m_UpdatedInSuspend = true;
		}
		else
		{
			if (HasPanelMessageManager())
			{
				UpdateUnreadCount();
			}

			if (!readMessage && HasPanelMessageManager())
			{
				m_KeepMailPos = true;
				RefreshMessages(ConvertMessageTypeToMailType(m_MessageType));
			}
		}
	}
	
	/// <summary>
	/// Maps a tab to a server mail type. Multi, Empty, None and Subscription all fall to All.
	/// </summary>
	public GARRAREX.Usermail.UserMailRecord.MailType ConvertMessageTypeToMailType(eMessageType type)
	{
		var mailType = type switch
		{
			eMessageType.Messages => GARRAREX.Usermail.UserMailRecord.MailType.Message,
			eMessageType.Gifts => GARRAREX.Usermail.UserMailRecord.MailType.Gift,
			eMessageType.Invites => GARRAREX.Usermail.UserMailRecord.MailType.Invite,
			_ => GARRAREX.Usermail.UserMailRecord.MailType.All,
		};
		return mailType;
	}

	private void RefreshMessages(GARRAREX.Usermail.UserMailRecord.MailType type)
	{
		// The fetch runs as a coroutine on the panel, so Unity stops it if the panel's object is
		// destroyed.
		m_Panel.StartCoroutine(GARRAREX.Services.MessageManager.GetMessagesOfType(OnMessagesRetrieved, type));
	}

	/// <summary>
	/// Rebuilds m_Messages from the server list, reloads the panel, then applies a pending deeplink
	/// selection.
	/// </summary>
	private void OnMessagesRetrieved(List<Brivator.Message> messages)
	{
		if (messages != null)
		{
			m_Messages = new List<MessageCellBaseData>(messages.Count);
			for (int i = 0; i < messages.Count; i++)
			{
				m_Messages.Add(new MessageCellBaseData(messages[i].MailID, messages[i], MessageCellSize, MessageCellIdentifier));
			}
		}
		else
		{
			// A null result is treated as an empty mailbox.
			m_Messages = new List<MessageCellBaseData>();
		}

		m_Panel.SetMultiSelectButtons(m_Messages.Count > 0);

		// A normal reload resets the scroll and the panel mode; a background refresh reloads in
		// place and leaves the mode as it is.
		if (!m_KeepMailPos)
		{
			m_Panel.Reload(GARRAREX.UI.GARRAREXAbstractScrollData.CastToInterface(m_Messages));
			m_Panel.ShowPanel(m_Messages?.Count > 0 ? eMessageType.Multi : eMessageType.Empty, m_SingleSelection, m_MultiSelection);
		}
		else
		{
			m_Panel.ReloadAtPos(GARRAREX.UI.GARRAREXAbstractScrollData.CastToInterface(m_Messages));
		}


		// The deeplink is applied after the reload so the target cell can be found and marked
		// read; an id that is not in the list is ignored.
		if (m_Deeplink != null && !string.IsNullOrEmpty(m_Deeplink.MessageId))
		{
			MessageCellBaseData targetedMessage = m_Messages.Find(m => m.Id == m_Deeplink.MessageId);
			if (targetedMessage != null)
			{
				SelectSingleSelection(targetedMessage);
			}
		}
		// Cleared whether or not the target was found, so later refreshes never reselect it.
		m_Deeplink = null;
		m_KeepMailPos = false;

		m_Panel.SetEmptyState(m_MessageType);
	}

	private void OnTabPressed(eMessageType type)
	{
		// Pressing the current tab does nothing. A real change drops select-all and hides the
		// report button until a message is selected.
		if (m_MessageType != type)
		{
			m_MessageType = type;
			m_SelectAllActive = false;
			ChangeTab(m_MessageType);
			
			m_Panel.SetReport(false);
		}
	}

	private void OnMessagePressed(MessageCellBaseData data)
	{
		// Clears the multi selections as we've clicked a cell to show a single message
		for (int i = 0; i < m_MultiSelection.Count; i++)
		{
			SelectableMessageCell cell = m_Panel.GetCell<SelectableMessageCell>(m_MultiSelection[i].Message.MailID);
			if (cell != null)
			{
				cell.SetMultiSelected(false);
				cell.SetSelected(false);
				cell.SetBgSelection(false);
			}
		}

		m_MultiSelection.Clear();
		m_SelectAllActive = false;
		m_Panel.SetSelectAll(GARRAREX.UI.FriendSelectAllButton.State.None);

		SelectSingleSelection(data);

		// Checks report feature flag
		GARRAREX.ConfigurationClasses.DisabledFeatures disabledFeatures;
		GARRAREX.ConfigurationClasses.UserReporting userReportConfigs;

		// Config values are read on every press, so the report button reflects the current
		// configuration; the condition matches the one in OnMessageSelectionPressed.
		GARRAREX.Services.Configuration.GetValue("DisabledFeatures", out disabledFeatures);
		GARRAREX.Services.Configuration.GetValue("UserReporting_UGC", out userReportConfigs);
		m_Panel.SetReport(
			m_MessageType != eMessageType.Multi && m_MessageType != eMessageType.None && m_MessageType != eMessageType.Empty
			&& userReportConfigs.Enabled && !disabledFeatures.user_reporting_mail && m_SingleSelection != null
			&& !m_SingleSelection.Message.AutoGenerated && !m_SingleSelection.Message.FromBot
			&& !m_SingleSelection.Message.FromAdmin && !m_SingleSelection.Message.FromModerator
		);
	}

	/// <summary>
	/// Passing null clears the selection, and the panel falls back to Multi or Empty by list count.
	/// Otherwise the message is highlighted and marked read, but only when its cell currently
	/// exists.
	/// </summary>
	private void SelectSingleSelection(MessageCellBaseData data)
	{
		UnselectSingleSelection();

		m_SingleSelection = data;
		if (m_SingleSelection != null)
		{
			SelectableMessageCell cell = m_Panel.GetCell<SelectableMessageCell>(m_SingleSelection.Id);
			if (cell != null)
			{
				cell.SetSelected(true);
				cell.SetBgSelection(true);

				ReadMessage(data, cell);
			}
		}

		// For example, with nothing selected and 4 messages the panel shows Multi; with 0 messages
		// it shows Empty.
		eMessageType type = m_SingleSelection != null ? m_MessageType : m_Messages?.Count > 0 ? eMessageType.Multi : eMessageType.Empty;
		m_Panel.ShowPanel(type, m_SingleSelection, m_MultiSelection);
	}

	/// <summary>
	/// Only changes the old cell's visuals; callers must set m_SingleSelection themselves. Passing
	/// false keeps the background highlight for a cell that stays ticked.
	/// </summary>
	private void UnselectSingleSelection(bool clearPreviousBg = true)
	{
		SelectableMessageCell cell = null;
		if (m_SingleSelection == null)
		{
			return;
		}

		cell = m_Panel.GetCell<SelectableMessageCell>(m_SingleSelection.Id);
		if (cell != null)
		{
			cell.SetSelected(false);
			if (clearPreviousBg)
			{
				cell.SetBgSelection(false);
			}
		}
	}

	/// <summary>
	/// Only acts on unread mail. It uses m_SingleSelection, which SelectSingleSelection has just
	/// set to data.
	/// </summary>
	private void ReadMessage(MessageCellBaseData data, SelectableMessageCell cell)
	{
		if (data.Message.Unread)
		{
			if (data.Message.AutoGenerated)
			{
				Brivator.Hub.CompleteChallenge("Hub_ReadWelcMess", true);
			}

			// The local flag is always cleared, but a reward mail on the Gifts tab keeps its
			// unread look and is not reported to the server.
			m_SingleSelection.Message.Unread = false;
			if (!(m_MessageType == eMessageType.Gifts && data.Message.Object is Brivator.RewardMessage))
			{
				cell.UpdateReadState(true);

				// Calls the server to mark this as read
				GARRAREX.Services.MessageManager.MarkMessageRead(m_SingleSelection.Message.MailID);
			}
		}
	}

	/// <summary>
	/// Toggles a message's tick and keeps the single selection, panel mode, select-all button and
	/// report button in step with the ticked set.
	/// </summary>
	private void OnMessageSelectionPressed(MessageCellBaseData data)
	{
		var cell = m_Panel.GetCell<SelectableMessageCell>(data.Id);
		if (m_MultiSelection.Count == 0) // Select a messasge to start multi selection
		{
			m_MultiSelection.Add(data);
			// The first tick also makes the message the single selection, which marks it read and
			// opens its detail view.
			SelectSingleSelection(data);

			if (cell != null)
			{
				cell.SetMultiSelected(true);
			}
		}
		else if (m_MultiSelection.Count > 0) // Already have multi selected
		{
			MessageCellBaseData targetMessage = m_MultiSelection.Find(m => m.Message.MailID == data.Message.MailID);
			if (targetMessage != null) // Clicked on one inside the items already
			{
				m_MultiSelection.Remove(targetMessage);

				if (cell != null)
				{
					cell.SetMultiSelected(false);
					cell.SetBgSelection(false);
				}
				
				// For example, unticking from 3 to 2 leaves no single selection and shows Multi;
				// unticking from 2 to 1 makes the remaining message the single selection.
				switch (m_MultiSelection.Count)
				{
					case 0: // We removed last multi cell
					{
						SelectSingleSelection(null);
						cell.SetBgSelection(false);
						break;
					}
					case 1: // We removed down to 1, so set it as a single selection
					{
						SelectSingleSelection(m_MultiSelection[0]);
						break;
					}
					default:
					{
						UnselectSingleSelection();
						m_SingleSelection = null;
						m_Panel.ShowPanel(eMessageType.Multi, m_SingleSelection, m_MultiSelection);
						break;
					}
				}
			}
			else // Adding to existing multi selection
			{
				// Adding a second tick ends single view; false keeps the old cell's background
				// because it is still ticked.
				UnselectSingleSelection(false);
				m_SingleSelection = null;

				m_MultiSelection.Add(data);
				m_Panel.ShowPanel(eMessageType.Multi, m_SingleSelection, m_MultiSelection);
				if (cell != null)
				{
					cell.SetMultiSelected(true);
					cell.SetBgSelection(true);
				}
			}
		}

		if (m_MultiSelection.Count == 0)
		{
			m_SelectAllActive = false;
			m_Panel.SetSelectAll(GARRAREX.UI.FriendSelectAllButton.State.None);
		}
		else
		{
			// For example, 5 of 5 ticked shows Positive and 3 of 5 shows Partial.
			m_SelectAllActive = m_MultiSelection.Count == m_Messages.Count;
			m_Panel.SetSelectAll(m_SelectAllActive ? GARRAREX.UI.FriendSelectAllButton.State.Positive
				: GARRAREX.UI.FriendSelectAllButton.State.Partial);
		}
		
		// Checks report feature flag
		GARRAREX.ConfigurationClasses.DisabledFeatures disabledFeatures;
		GARRAREX.ConfigurationClasses.UserReporting userReportConfigs;

		GARRAREX.Services.Configuration.GetValue("DisabledFeatures", out disabledFeatures);
		GARRAREX.Services.Configuration.GetValue("UserReporting_UGC", out userReportConfigs);
		// Report is offered only on a real tab, with reporting enabled in config, a single
		// selection, a mail that is not auto-generated, and a sender that is not a bot, admin or
		// moderator.
		m_Panel.SetReport(
			m_MessageType != eMessageType.Multi && m_MessageType != eMessageType.None && m_MessageType != eMessageType.Empty
			&& userReportConfigs.Enabled && !disabledFeatures.user_reporting_mail && m_SingleSelection != null
			&& !m_SingleSelection.Message.AutoGenerated
			&& !m_SingleSelection.Message.FromBot && !m_SingleSelection.Message.FromAdmin && !m_SingleSelection.Message.FromModerator
		);
	}

	/// <summary>
	/// Toggles between ticking every loaded message and clearing all ticks, then updates the panel
	/// and all existing cells.
	/// </summary>
	private void OnSelectAllPressed()
	{
		// Make the multi selection include every message we currently have
		if (!m_SelectAllActive)
		{
			m_SelectAllActive = true;
			// A copy, so later removals from the tick list do not change m_Messages.
			m_MultiSelection = new List<MessageCellBaseData>(m_Messages);
		}
		else
		{
			m_SelectAllActive = false;
			m_MultiSelection.Clear();
		}

		UnselectSingleSelection();
		m_SingleSelection = null;

		// Ensure to show the correct panel, when theres a single message show the panel for invites or gift
		if (m_MultiSelection.Count == 1)
		{
			if (m_SelectAllActive)
			{
				SelectSingleSelection(m_MultiSelection[0]);
			}

			m_Panel.ShowPanel(m_MultiSelection.Count == 1 ? m_MessageType : eMessageType.None, m_SingleSelection, m_MultiSelection);
		}
		else // No messages or Multiple messages selected
		{
			m_Panel.ShowPanel(m_MultiSelection.Count > 0 ? eMessageType.Multi : eMessageType.Empty, m_SingleSelection, m_MultiSelection);
		}
		
		m_Panel.SetSelectAll(m_MultiSelection.Count > 0 ? GARRAREX.UI.FriendSelectAllButton.State.Positive : GARRAREX.UI.FriendSelectAllButton.State.Negative );
		m_Panel.SetReport(false);

		// Go through all the cells and set them as multi select so they show the tick enabled
		List<SelectableMessageCell> cells = m_Panel.GetCells<SelectableMessageCell>();
		for (int i = 0; i < cells.Count; i++)
		{
			bool isMulti = m_MultiSelection.Find(m => m.Id == cells[i].name) != null;
			cells[i].SetMultiSelected(isMulti);
			cells[i].SetBgSelection(isMulti);
		}
	}

	/// <summary>
	/// Pops this state first, then runs any deep link in the invite, then deletes the invite. If
	/// the state has exited by the time the delete returns, OnMessagesDeleted stops once m_Panel is
	/// null.
	/// </summary>
	private void OnAcceptPressed()
	{
		m_OwningManager.Pop();

		var deepLinkMessage = m_SingleSelection.Message.Object as Brivator.DeepLinkMessage;
		if (deepLinkMessage != null)
		{
			if (deepLinkMessage.Type == Brivator.DeepLinkMessage.eType.scene)
			{
				// For scene deep links the leave-area intention is recorded before the link runs.
				LifeClient.LeaveAreaEvent.Set(LifeClient.LeaveAreaEvent.eIntention.accept_invite);
			}
			deepLinkMessage.Run();
		}

		DeleteMail(m_SingleSelection.Message, true);
	}

	private void OnDeclinePressed()
	{
		DeleteMail(m_SingleSelection.Message, true);
	}

	private void OnNewPressed()
	{
		// Composing is pushed on this state's own state machine.
		m_StateMachine.Push<State_MailNewMessage>();
	}

	private void OnDeletePressed()
	{
		// Only the Yes button runs DeleteMailConfirm; No does nothing.
		PopupController.ShowMessage(PopupDataFactory.eButtonType.NoYes, GARRAREX.LocalisationKeys.DeleteMailTitle.Localise(),
									GARRAREX.LocalisationKeys.DeleteMailMessage.Localise(), DeleteMailConfirm, null);
	}

	private void DeleteMailConfirm()
	{
		DeleteMail(m_SingleSelection.Message, true);
		m_SingleSelection = null;
	}

	/// <summary>
	/// Silent deletes skip pushing the spinner; OnMessagesDeleted pops the "Deleting" spinner in
	/// both cases.
	/// </summary>
	private void DeleteMail(Brivator.Message message, bool silent = false)
	{
		var deleteMsg = new GARRAREX.Usermail.DeleteMsg(message);
		if (!silent)
		{
			GARRAREX.Services.UIManager.PushSpinner("Deleting");
		}
		GARRAREX.Services.MessageManager.DeleteMessage(deleteMsg, OnMessagesDeleted);
	}

	/// <summary>
	/// Removes each message from both local lists before asking the server, so the reload in
	/// OnMessagesDeleted already shows them gone. Matching is by Message reference.
	/// </summary>
	private void MultiDeleteMail(List<Brivator.Message> messages, bool silent = false)
	{
		List<GARRAREX.Usermail.DeleteMsg> deleteMessages = new List<GARRAREX.Usermail.DeleteMsg>(messages.Count);
		foreach (Brivator.Message msg in messages)
		{
			deleteMessages.Add(new GARRAREX.Usermail.DeleteMsg(msg));

			// We remove from the lists so when we get the messages again after deletion we dont need to get resend
			MessageCellBaseData data = m_Messages.Find(m => m.Message == msg);
			if (data != null)
			{
				m_Messages.Remove(data);
			}

			data = m_MultiSelection.Find(m => m.Message == msg);
			if (data != null)
			{
				m_MultiSelection.Remove(data);
			}
		}
		if (!silent)
		{
			GARRAREX.Services.UIManager.PushSpinner("Deleting");
		}

		GARRAREX.Services.MessageManager.DeleteMessages(deleteMessages, OnMessagesDeleted);
	}

	/// <summary>
	/// Redraws from the local m_Messages and resets select-all; it does nothing more when the panel
	/// has already been popped.
	/// </summary>
	private void OnMessagesDeleted()
	{
		GARRAREX.Services.UIManager.PopSpinner("Deleting");

		if (m_Panel == null)
		{
			return;
		}

		m_Panel.SetSelectAll(GARRAREX.UI.FriendSelectAllButton.State.None);
		m_Panel.SetMultiSelectButtons(m_Messages.Count > 0);
		m_Panel.ShowPanel(m_Messages.Count <= 0 ? eMessageType.Empty : eMessageType.Multi, m_SingleSelection, m_MultiSelection);
		m_Panel.Reload(GARRAREX.UI.GARRAREXAbstractScrollData.CastToInterface(m_Messages));
	}

	/// <summary>
	/// Handles the collect button by the reward message's Type. Each branch claims the reward a
	/// different way, and all of them lead to the mail being deleted. Types not listed do nothing.
	/// </summary>
	private void OnCollectPressed()
	{
		if (m_SingleSelection == null)
		{
			return;
		}

		var rewardMessage = m_SingleSelection.Message.Object as Brivator.RewardMessage;

		if (string.Compare(rewardMessage.Type, "tier") == 0)
		{
			GARRAREX.Services.UIManager.PushSpinner(m_Panel.gameObject);

			// Snapshot taken before collecting, so the callback can show only what was gained.
			GARRAREX.Balance initialBalance = new GARRAREX.Balance(GARRAREX.Services.User.Currency);
			Brivator.ChallengeManager.CollectChallengeReward(rewardMessage, (Brivator.User.InventoryChange lInventoryChange) =>
			{
				List<BaseClaimData> items = new List<BaseClaimData>();

				// Make sure we get all currency types
				string[] currenciesText = new[] {
					"crowns",
					"coins",
					"gems",
					"bmachine_normal",
					"bmachine_super"
				};

				foreach (var currency in currenciesText)
				{
					// For example, 100 coins before and 150 after gives a coins claim of 50;
					// currencies that did not rise are left out.
					int currencyGained = GARRAREX.Services.User.Currency.GetValue(currency) - initialBalance.GetValue(currency);
					if (currencyGained > 0)
					{
						items.Add(new CurrencyClaimData(currency, currencyGained));
					}
				}

				if (lInventoryChange.ItemIDs != null && lInventoryChange.ItemIDs.Length > 0)
				{
					List<ShopItem> shopItems = new List<ShopItem>(lInventoryChange.ItemIDs.Length);
					// Empty ids and ids the shop cannot resolve are skipped.
					foreach (string itemID in lInventoryChange.ItemIDs)
					{
						if (!string.IsNullOrEmpty(itemID))
						{
							ShopItem item = GARRAREX.Services.Shop.GetItemSync(itemID);
							if (item != null)
							{
								shopItems.Add(item);
							}
						}
					}

					if (shopItems.Count > 0)
					{
						items.Add(new ShopClaimData(shopItems));
					}
				}

				if (items.Count > 0)
				{
					var panel = GARRAREX.Services.UIManager.Push<GARRAREX.UI.Panels.Panel_AwardItem>();
					panel.Initialise(Brivator.Localisation.GetText("Level_Up_Reward_Message_Generic"), items);
				}

				GARRAREX.Services.UIManager.PopSpinner(m_Panel.gameObject);
			});
			// Issued right away, without waiting for the collect callback.
			DeleteMail(m_SingleSelection.Message, true);
		}
		else if (string.Compare(rewardMessage.Type, "email_validation") == 0 && rewardMessage.RewardList.Count > 0)
		{
			// Only the first reward id is claimed, and the mail is deleted only when the response
			// holds an entry for that id.
			string rewardID = rewardMessage.RewardList[0];

			Brivator.Message rewardMail = m_SingleSelection.Message;
			var rewardRequest = WebServices.RewardReceive(rewardID);
			rewardRequest.OnFinished += delegate (IWebRequest request)
			{
				if (request.ResponseStatus == WebRequestProcessingStatus.WPR_OK && request.ResponseData != null && request.ResponseData.Count > 0)
				{
					if (request.ResponseData.GetValidEntry(rewardID, out Dictionary<string, object> data, null))
					{
						State_PrizeBox.StateData stateData = new State_PrizeBox.StateData
						{
							m_Rewards = GetRewardAmounts(data)
						};

						DeleteMail(rewardMail, true);
						GARRAREX.Services.GameStateManager.Push<State_PrizeBox>(stateData);
						// Makes OnResume redraw the list once the prize box state is popped.
						m_ShouldRefreshMailList = true;
						
						GARRAREX.Services.EarnCoinsManager.RemoveEntry(Brivator.EarnCoinsManager.EarnCoinsType.VerifyEmail);
					}
				}
			};
		}
		else if (string.Compare(rewardMessage.Type, "referer") == 0 || string.Compare(rewardMessage.Type, "referee") == 0)
		{
			// Collected without a callback and deleted immediately.
			Brivator.ChallengeManager.CollectChallengeReward(rewardMessage);
			DeleteMail(m_SingleSelection.Message, true);
		}
		else if (string.CompareOrdinal(rewardMessage.Type, "iap") == 0)
		{
			// These types claim a fixed reward name through RewardReceive; the earn-coins entries
			// below are removed at once, before the response arrives.
			RewardReceive("avakinlife_IAP_Bundle_FirstTime");
		}
		else if (string.CompareOrdinal(rewardMessage.Type, "validate_google") == 0)
		{
			RewardReceive("avakinlife_LINK_GP_Reward");
			GARRAREX.Services.EarnCoinsManager.RemoveEntry(Brivator.EarnCoinsManager.EarnCoinsType.LinkGP);
		}
		else if (string.CompareOrdinal(rewardMessage.Type, "validate_ios") == 0)
		{
			RewardReceive("avakinlife_LINK_iOS_Reward");
			GARRAREX.Services.EarnCoinsManager.RemoveEntry(Brivator.EarnCoinsManager.EarnCoinsType.LinkIOS);
		}
		else if (string.CompareOrdinal(rewardMessage.Type, "validate_apple") == 0)
		{
			RewardReceive("avakinlife_LINK_Apple_Reward");
			GARRAREX.Services.EarnCoinsManager.RemoveEntry(Brivator.EarnCoinsManager.EarnCoinsType.LinkApple);
		}
	}

	/// <summary>
	/// Claims a named reward. The mail is captured at call time, so a later change of selection
	/// cannot change which mail is deleted.
	/// </summary>
	private void RewardReceive(string lRewardName)
	{
		Brivator.Message rewardMail = m_SingleSelection.Message;
		var request = WebServices.RewardReceive(lRewardName);
		request.OnFinished += delegate (IWebRequest lCallbackRequest)
		{
			if (lCallbackRequest.ResponseData != null && lCallbackRequest.ResponseData.Count > 0 &&
				lCallbackRequest.ResponseStatus == WebRequestProcessingStatus.WPR_OK)
			{
				if (lCallbackRequest.ResponseData.GetValidEntry(lRewardName, out Dictionary<string, object> data, null))
				{
					State_PrizeBox.StateData stateData = new State_PrizeBox.StateData
					{
						m_Rewards = GetRewardAmounts(data)
					};

					GARRAREX.Services.GameStateManager.Push<State_PrizeBox>(stateData);
					DeleteMail(rewardMail, true);
				}
			}
			else if (lCallbackRequest.StatusCode == 417)
			{
				DeleteMail(rewardMail, true);
			}
		};
	}

	/// <summary>
	/// Turns a reward response into claim entries for the prize box and updates the inventory from
	/// the same dictionary.
	/// </summary>
	private static List<BaseClaimData> GetRewardAmounts(Dictionary<string, object> lDict)
	{
		List<BaseClaimData> items = new List<BaseClaimData>();

		// "monetary_value2" becomes gems and "monetary_value" becomes coins, each only when
		// positive. For example {"monetary_value":200} gives one coins claim of 200.
		if (lDict.GetValidEntry("monetary_value2", out int gemValue, 0) && gemValue > 0)
		{
			items.Add(new CurrencyClaimData("gems", gemValue, null));
		}

		if (lDict.GetValidEntry("monetary_value", out int coinValue, 0) && coinValue > 0)
		{
			items.Add(new CurrencyClaimData("coins", coinValue, null));
		}

		// Give all items (avatar, house, furniture...)
		if (lDict.GetValidEntry("uniqueIDs", out string[] uniqueIDs))
		{
			foreach (string itemID in uniqueIDs)
			{
				var item = GARRAREX.Services.Shop.GetItemSync(itemID.ToString());
				if (item != null)
				{
					items.Add(new ShopClaimData(new List<ShopItem> { item }));
				}
			}
		}

		// Give coins and items
		string itemLootBoxID = null;
		// "item_ids" may be an array of dictionaries, where the first "unique_id" is the loot box.
		if (lDict.GetValidEntry("item_ids", out Dictionary<string, object>[] itemIds) && itemIds.Length > 0)
		{
			itemIds[0].GetValidEntry("unique_id", out itemLootBoxID);
		}

		// The string-list form is only tried when the dictionary lookup left itemIds null. The
		// last virtual bundle with contents wins, because each match overwrites the id.
		if (itemIds == null && lDict.GetValidEntry("item_ids", out IList<string> itemIDs))
		{
			for (int i = 0; i < itemIDs.Count; i++)
			{
				string itemID = itemIDs[i];
				var item = GARRAREX.Services.Shop.GetItemSync(itemID);
				if (item != null && item.CategoryAsString == "bundle" && item.TypeAsString.Equals("virtual", System.StringComparison.OrdinalIgnoreCase))
				{
					if (item.BundleItems != null && item.BundleItems.Count > 0)
					{
						itemLootBoxID = itemIDs[i];
					}
				}
			}
		}

		if (!string.IsNullOrEmpty(itemLootBoxID))
		{
			var loot = GARRAREX.Services.Shop.GetItemSync(itemLootBoxID);
			if (loot != null)
			{
				items.Add(new ShopClaimData(new List<ShopItem> { loot }));
			}
		}

		// The whole response dictionary is passed on, not only the parts turned into claims.
		GARRAREX.Services.User.UpdateInventoryItems(lDict);

		return items;
	}

	private void OnReplyPressed()
	{
		// The selected message is passed so the compose state can reply to it.
		m_StateMachine.Push<State_MailNewMessage>(m_SingleSelection);
	}

	private void OnProfileEditPressed()
	{
		ProfileEditAsync().Forget();
	}

	/// <summary>
	/// Opens profile editing for a gifted badge or background through a deep link. Non-gift mail
	/// and gifts without an item id are ignored, and other categories are logged as errors.
	/// </summary>
	private async UniTask ProfileEditAsync()
	{
		var giftMsg = m_SingleSelection.Message.Object as Brivator.GiftMessage;
		if (giftMsg == null || string.IsNullOrEmpty(giftMsg.ItemId))
		{
			return;
		}

		var item = await GARRAREX.Services.Shop.GetItem(giftMsg.ItemId);
		if (item != null)
		{
			if (item.Category == ShopItemIndex.BadgeCategory.Index())
			{
				GARRAREX.Services.DeepLinkingService.ProcessDeepLinkAsync(ZString.Format("avakinlife://profile/edit/profile/Badge/{0}", item.ID));
			}
			else if (item.Category == ShopItemIndex.BackgroundCategory.Index())
			{
				GARRAREX.Services.DeepLinkingService.ProcessDeepLinkAsync(ZString.Format("avakinlife://profile/edit/character/Background/{0}", item.ID));
			}
			else
			{
				GARRAREX.LogService.LogError($"Error: Attempted to open profile edit for invalid item: {item.ID}");
			}
		}
	}

	private void OnViewInShopPressed()
	{
		ViewInShopPressedAsync().Forget();
	}

	/// <summary>
	/// Sends a gift to the shop: one id opens that item, several open the multi-item view.
	/// </summary>
	private async UniTask ViewInShopPressedAsync()
	{
		List<string> itemList = null;
		var giftMsg = m_SingleSelection.Message.Object as Brivator.GiftMessage;
		if (giftMsg != null)
		{
			itemList = giftMsg.ItemList;
		}
		else
		{
			return;
		}

		// Ensure we have some item ids to look up
		switch (itemList?.Count)
		{
			case 0: return;
			case 1:
				await ProcessGiftDeeplink(itemList[0]);
				return;
		}

		// The gift has multiple items so we process the item id list
		await ProcessGiftListDeeplink(itemList);
	}
	
	private void OnMultiDeletePressed()
	{
		// For example, 3 ticked messages replace "<TOTAL>" with "3"; with select-all active the
		// delete-all text is used.
		string message = m_SelectAllActive ? GARRAREX.LocalisationKeys.DeleteMailMessageAll.Localise() :
			GARRAREX.LocalisationKeys.DeleteMailMessageMulti.LocaliseWithReplacement("<TOTAL>", m_MultiSelection.Count.ToString());
		PopupController.ShowMessage(PopupDataFactory.eButtonType.NoYes, GARRAREX.LocalisationKeys.DeleteMailTitle.Localise(),
									message, MassDeleteConfirm, null);
	}

	private void MassDeleteConfirm()
	{
		// Messages are copied out before the lists are cleared, because MultiDeleteMail needs
		// them. This delete is not silent, so the spinner shows.
		List<Brivator.Message> messages = m_MultiSelection.Select(m => m.Message).ToList();

		m_SingleSelection = null;
		m_SelectAllActive = false;
		m_MultiSelection.Clear();

		m_Panel.SetSelectAll(GARRAREX.UI.FriendSelectAllButton.State.None);

		MultiDeleteMail(messages);
	}

	/// <summary>
	/// Clears all ticks and the single selection, then shows the Empty mode whatever the list
	/// holds.
	/// </summary>
	private void OnMultiCancelPressed()
	{
		m_SelectAllActive = false;
		m_MultiSelection.Clear();
		m_Panel.SetSelectAll(GARRAREX.UI.FriendSelectAllButton.State.None);

		UnselectSingleSelection();
		m_SingleSelection = null;
		m_Panel.ShowPanel(eMessageType.Empty, m_SingleSelection, m_MultiSelection);

		List<SelectableMessageCell> cells = m_Panel.GetCells<SelectableMessageCell>();
		for (int i = 0; i < cells.Count; i++)
		{
			cells[i].SetBgSelection(false);
			// The list is already empty, so every existing cell is unticked.
			cells[i].SetMultiSelected(m_MultiSelection.Find(m => m.Id == cells[i].name) != null);
		}
	}

	private void OnReportPressed()
	{
		// Sends the reader's log, mail id, tab name and language with the report; OnReportReady
		// then pushes the reporting state.
		if (m_SingleSelection != null)
		{
			Dictionary<string, object> callFields = new Dictionary<string, object>
			{
				{ "log", GARRAREX.Services.Main.ReportEventLogCallback() },
				{ "mail_id", m_SingleSelection.Message.MailID },
				{ "mail_section", m_MessageType.ToString() },
				{ "sfs_language", GARRAREX.Services.LifeClient.LanguageSelection.Selection }
			};

			var requestData = new Data_UserReporting(m_SingleSelection.Message.SenderID, DataReport.eReportLocation.message, callFields, OnReportReady);
			requestData.OnReportComplete = OnReportUserCompleted;
		}
	}

	private static void OnReportReady(DataReport reportData)
	{
		GARRAREX.Services.GameStateManager.Push<State_UserReporting>(reportData);
	}

	private void OnReportUserCompleted(bool bSuccess)
	{
		if (bSuccess)
		{
			// After a successful report the button stays visible but can no longer be pressed.
			m_Panel.SetReportInteractability(false);
		}
	}

	private void OnProfilePressed()
	{
		if (m_SingleSelection != null)
		{
			GARRAREX.Services.GameStateManager.Push<State_Profile>(m_SingleSelection.Message.SenderID);
		}
	}

	private static void OnSubscriptionPressed()
	{
		GARRAREX.Services.GameStateManager.Push<State_Subscription>(new State_Subscription.AttachSubscriptionData(State_Subscription.eEntryLocation.Mail));
	}
	
	private void OnClosePressed()
	{
		m_OwningManager.Pop();
	}

	public static string GetDisplayLogo(Dictionary<string, object> data, string defaultSprite)
	{
		if (data == null || data.Count == 0)
		{
			return defaultSprite;
		}

		if (!data.GetValidEntry("display_logo", out string sprite))
		{
			return defaultSprite;
		}

		if (sprite.Contains("local://") || sprite.Contains("cdn://"))
		{
			return sprite;
		}

		return ZString.Format("local://Mail/{0}", sprite);
	}

	/// <summary>
	/// A bundle with contents goes to the multi-item view; any other known item opens its shop page
	/// by deep link. Unknown ids do nothing.
	/// </summary>
	public static async UniTask ProcessGiftDeeplink(string itemId)
	{
		ShopItem item = await GARRAREX.Services.Shop.GetItem(itemId);
		if (item != null)
		{
			// If the item is a bundle, we process it as a list of deeplinks
			if (item.IsBundle && (item.BundleItems?.Count ?? 0) > 0)
			{
				await ProcessGiftListDeeplink(item.BundleItems.ToList());
			}
			else // Single item
			{
				GARRAREX.Services.DeepLinkingService.ProcessDeepLinkAsync(ZString.Format("avakinlife://shop/item_shop/{0}", itemId));
			}
		}
	}

	/// <summary>
	/// Looks items up one by one in order, skipping unknown ids and bundles, then opens the shop on
	/// the ids that are left. Nothing opens if none are left.
	/// </summary>
	public static async UniTask ProcessGiftListDeeplink(List<string> giftList)
	{
		// This shouldnt happen as we catch it beforehand but ensure we have more than 1 entry before displaying all items feature
		if (giftList == null || giftList.Count <= 1)
		{
			return;
		}

		List<string> shopItemsId = new List<string>(giftList.Count);
		foreach (string id in giftList)
		{
			ShopItem giftItem = await GARRAREX.Services.Shop.GetItem(id);
			if (giftItem != null && !giftItem.IsBundle)
			{
				shopItemsId.Add(giftItem.ID);
			}
		}

		// Ensure we found some valid shop items with those ids to show
		if (shopItemsId.Count > 0)
		{
			var attachmentData = new State_ShopMaster.AttachmentData
			{
				EntranceType = ShopUtils.eShopEntranceType.Item,
				DeeplinkData = new State_ShopMaster.DeeplinkData { Origin = DeepLinking.Service.eOrigin.None, OriginUrl = string.Empty, ItemIds = new List<string>(shopItemsId) }
			};
			GARRAREX.Services.GameStateManager.Push<State_ShopMaster>(attachmentData);
		}
	}
}
