/*
 * Runs the settings screen for one existing chat thread as a state. On entry it pushes the edit
 * panel, wires the panel's buttons to handlers here, builds the member rows for a direct message
 * or a group, and subscribes to thread, friend and chat-manager events that rebuild or close the
 * screen; OnExit removes those subscriptions and pops the panel. Leave, delete and remove actions
 * go through confirmation popups whose buttons call the chat manager or the thread, with callbacks
 * that show feedback or an error. Member details, adding users, owner selection and renaming run
 * as child states pushed on m_StateMachine, while closing pops this state from m_OwningManager.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using EnhancedUI.EnhancedScroller;
using LibChat.API;
using Brivator;
using GARRAREX.Async;
using GARRAREX.LibChat;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;

namespace GARRAREX.LibChat
{
	public class State_ConversationEdit : StateWithStateMachine
	{
		private const string IdKey = "State_ConversationEdit";

		private Panel_ConversationEdit m_Panel;

		/// <summary>
		/// Set only through AttachData; OnEnter reads it without a null check, so a thread must be
		/// attached before the state is entered.
		/// </summary>
		private ChatThread m_EditThread;

		/// <summary>
		/// Rebuilt as a fresh list by the two Generate methods. OnCellCreated indexes it with the
		/// scroller's cell index, so it has to match the rows last passed to the panel.
		/// </summary>
		private List<ScrollerCellInfo> m_ScrollData;

		public State_ConversationEdit() { Id = IdKey; }

		public override void AttachData(object obj)
		{
			// Any object that is not a ChatThread is ignored and leaves the previous thread in
			// place.
			var chatThread = obj as ChatThread;
			if (chatThread != null)
			{
				m_EditThread = chatThread;
			}
		}

		protected override void OnEnter()
		{
			base.OnEnter();

			// A draft removes the state at once, and none of the panel setup or subscriptions
			// below take place.
			if (m_EditThread.IsDraft)
			{
				m_OwningManager.PopExact<State_ConversationEdit>();
				return;
			}

			// Spawn UI
			m_Panel = Services.UIManager.Push<Panel_ConversationEdit>();
			m_Panel.Initialise(m_EditThread);
			m_Panel.OnExitAction = OnExitPressed;
			m_Panel.OnEditGroupAction = OnEditGroupPressed;
			m_Panel.OnNotificationAction = OnNotificationPressed;
			m_Panel.OnAddUserAction = OnAddUserPressed;
			m_Panel.OnCellCreated = OnCellCreated;
			// Direct messages get only a leave action, while groups get leave and delete. Each
			// case builds its own rows before the reload at the end.
			switch (m_EditThread.ThreadType)
			{
				case ThreadType.DirectMessage:
					GenerateDmScrollData();
					m_Panel.OnLeaveThreadAction = OnLeaveDmAction;
					break;
				case ThreadType.Group:
					GenerateGroupScrollData();
					m_Panel.OnLeaveThreadAction = OnLeaveGroupAction;
					m_Panel.OnDeleteThreadAction = OnDeleteThreadAction;
					break;
			}

			// Device back goes to the same handler as the exit button and pops this state.
			Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnExitPressed, true);
			Services.LibChatManager.ChatManager.SubscribeToEvents(ThreadEvents);
			FriendsManager.OnFriendStateChange += OnFriendStateChange;
			m_EditThread.OnUpdateAction += OnUpdateAction;

			// The first fill is not instant, unlike the reloads after member changes, which also
			// keep the scroll position.
			ReloadScroller(false);
		}

		protected override void OnExit()
		{
			base.OnExit();

			// OnEnter returns before a panel exists for drafts, so the panel teardown is guarded.
			if (m_Panel != null)
			{
				Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
				Services.UIManager.Pop<Panel_ConversationEdit>(true);
			}

			if (m_EditThread != null)
			{
				m_EditThread.OnUpdateAction -= OnUpdateAction;
			}

			FriendsManager.OnFriendStateChange -= OnFriendStateChange;
			Services.LibChatManager.ChatManager.UnsubscribeToEvents(ThreadEvents);
		}

		protected override void OnSuspend()
		{
			base.OnSuspend();

			if (m_Panel != null)
			{
				// The panel is hidden, not popped, while a child state (details, add users,
				// rename) is on top, and OnResume shows it again.
				m_Panel.Hide(false);
			}
		}

		protected override void OnResume()
		{
			base.OnResume();

			if (m_Panel != null)
			{
				m_Panel.Show();
			}
		}

		#region Events

		private void OnUpdateAction(ChatThread.eUpdateType updateType)
		{
			// Only a name change redraws the top bar here.
			if (updateType == ChatThread.eUpdateType.GroupName)
			{
				m_Panel.ChatGroupTopBar.Initialise(m_EditThread);
			}
		}

		private void ThreadEvents(ChatThreadManager.eUpdateType updateType, string threadId)
		{
			// Events arrive for every thread the chat manager reports. Only those whose id matches
			// the edited thread are acted on.
			if (m_EditThread.Id != threadId)
			{
				// Not my thread.
			}
			else
			{
				switch (updateType)
				{
					case ChatThreadManager.eUpdateType.ThreadRemoved:
						// When the thread is removed, an open rename child state is popped first,
						// then this state closes itself.
						m_StateMachine.PopExact<State_ConversationGroupNameEdit>();
						m_OwningManager.PopExact<State_ConversationEdit>();
						break;
					case ChatThreadManager.eUpdateType.ThreadAdded:
					case ChatThreadManager.eUpdateType.ThreadUpdated:
						// An added or updated thread rebuilds the member rows and reloads in
						// place.
						OnUpdatedUserCompleted();
						break;
				}
			}
		}

		#endregion

		#region Functions

		/// <summary>
		/// Looks the person up with the user id as a string key. If the id is unknown, it creates
		/// and registers an entry with the given nickname, so later lookups return that entry.
		/// Group members are passed with an empty nickname.
		/// </summary>
		private static Friend GetFriend(long userId, string nickName = "")
		{
			Friend friend = FriendsManager.GetPerson(userId.ToString());
			if (friend == null)
			{
				friend = new Friend(userId.ToString(), nickName, false);
				FriendsManager.AddPerson(friend);
			}

			return friend;
		}

		#endregion

		#region User Actions

		/// <summary>
		/// Reached only through the owner-selection child state's completion callback, so the owner
		/// leaves after another owner has been picked.
		/// </summary>
		private void LeaveThreadAfterOwnerAssigned()
		{
			Services.LibChatManager.ChatManager.LeaveThread(m_EditThread, OnLeaveThreadCallback);
		}

		private void LeaveThread()
		{
			// Every member, admin or not, and either side of a direct message, leaves through the
			// chat manager. The callback then shows feedback or an error.
			Services.LibChatManager.ChatManager.LeaveThread(m_EditThread, OnLeaveThreadCallback);
		}

		private void DeleteGroupThread() { Services.LibChatManager.ChatManager.DeleteGroupThread(m_EditThread, OnDeleteGroupThreadCallback); }

		/// <summary>
		/// Used when the current user owns a group that has other members. It opens the add-users
		/// state in owner-selection mode, and completion leads to LeaveThreadAfterOwnerAssigned.
		/// </summary>
		private void AssignOwnership()
		{
			var attachData = new AttachData(m_EditThread, State_ConversationAddUsers.eSelectionType.Owner, OnOwnershipCompleted);
			m_StateMachine.Push<State_ConversationAddUsers>(attachData);
		}

		private async UniTask SetNotificationLevel(bool state)
		{
			// The toggle is disabled while the request is pending and re-enabled once the await
			// returns, whatever the result.
			m_Panel.SetNotificationToggle(false);
			if (await m_EditThread.SetNoiseLevel(state))
			{
				// On success the thread's own update event is raised so its listeners refresh. The
				// icon here then follows the thread's new notification setting.
				m_EditThread.OnUpdateAction.Invoke(ChatThread.eUpdateType.ThreadCell);
				m_Panel.SetNotificationIcon(m_EditThread.Notifications);
			}

			m_Panel.SetNotificationToggle(true);
		}

		#endregion

		#region Grid Functions

		private void OnCellCreated(EnhancedScrollerCellView cell, int index)
		{
			var personCell = cell as SelectablePersonCell;
			if (personCell != null)
			{
				// Only wrapper rows are set up, and the cell object is renamed to the row id.
				var data = m_ScrollData[index] as ChatFriendCellDataWrapper;
				if (data != null)
				{
					string url = ZString.Format("user://{0}", m_ScrollData[index].Id);
					AuthLevel authLevel = m_EditThread.GetUsersAuthLevel(data.Person.UserID);
					bool isBlocked = FriendsManager.IsBlocked(data.Person.SouqaID);

					cell.name = data.Id;
					personCell.Initialise(url, url, string.Empty, data);
					// The current user's row opens the colour picker handler. Every other row
					// opens that person's details.
					if (data.IsUser)
					{
						personCell.OnCustomButtonPressed = OnColourPickerPressed;
					}
					else
					{
						personCell.OnCustomButtonPressed = OnPersonPressed;
					}

					personCell.SetChatEdit(data.IsUser, authLevel, isBlocked);
				}
			}
		}

		private void OnPersonPressed(SelectablePersonScrollData data)
		{
			if (data.Person != null)
			{
				AuthLevel myLevel = m_EditThread.GetUsersAuthLevel(Services.User.UserID);
				AuthLevel theirLevel = m_EditThread.GetUsersAuthLevel(data.Person.UserID);

				// Both the viewer's and the pressed person's auth levels go to the details state.
				// The direct-message and remove callbacks are attached only for groups.
				var attach = new FriendsDetailChat(data.Person, myLevel, theirLevel, m_EditThread.ThreadType);
				if (m_EditThread.ThreadType == ThreadType.Group)
				{
					attach.OnDirectMessageAction = OnDirectMessageAction;
					attach.OnRemoveFromGroupAction = OnRemoveFromGroupAction;
				}

				m_StateMachine.Push<State_FriendsDetails>(attach);
			}
		}

		private void OnColourPickerPressed(ScrollerCellInfo data)
		{
		}

		/// <summary>
		/// By default the reload is instant and starts from the top.
		/// </summary>
		private void ReloadScroller(bool instant = true, bool keepPosition = false) { m_Panel.Reload(m_ScrollData.CastToInterface<ScrollerCellInfo>(), instant, keepPosition); }

		private void GenerateDmScrollData()
		{
			m_ScrollData = new List<ScrollerCellInfo>();

			// The direct-message list always has exactly two rows: the current user first, then
			// the other participant.
			Friend mainUser = GetFriend(Services.User.UserID, Services.User.Nickname);
			m_ScrollData.Add(new ChatFriendCellDataWrapper(Services.User.SouqaID, mainUser));

			Friend otherUser = GetFriend(m_EditThread.DirectMessageUsersId());
			m_ScrollData.Add(new ChatFriendCellDataWrapper(otherUser.SouqaID, otherUser));
		}

		private void GenerateGroupScrollData()
		{
			m_ScrollData = new List<ScrollerCellInfo>();

			// Works on a copy, so removing entries leaves the thread's own list untouched.
			var userList = new List<long>(m_EditThread.UserList);

			// First move the admin users to the top
			for (int i = 0; i < userList.Count; i++)
			{
				// Any level other than NoAccess counts as admin here. RemoveAt shifts later items
				// down, so i steps back to recheck the item that moved into slot i.
				if (m_EditThread.GetUsersAuthLevel(userList[i]) != AuthLevel.NoAccess)
				{
					m_ScrollData.Add(new ChatFriendCellDataWrapper(userList[i].ToString(), GetFriend(userList[i])));
					userList.RemoveAt(i);
					i--;
				}
			}

			// Now move the NoAccess users to the bottom
			foreach (long user in userList)
			{
				// What remains keeps its original order. For example, members A (NoAccess), B
				// (admin), C (NoAccess), D (admin) produce the rows B, D, A, C.
				m_ScrollData.Add(new ChatFriendCellDataWrapper(user.ToString(), GetFriend(user)));
			}
		}

		#endregion

		#region Action Events

		private void OnExitPressed() { m_OwningManager.PopExact<State_ConversationEdit>(); }

		private void OnLeaveGroupAction()
		{
			// The popup is not opened for a thread that is not live or is not a group.
			if (!m_EditThread.IsLive || m_EditThread.ThreadType != ThreadType.Group)
				return;

			// This is true only when the current user owns the group and someone else is still in
			// it. An owner of a three-member group gets Continue, which leads to AssignOwnership.
			// A non-owner, or an owner alone, gets Leave, which calls LeaveThread directly.
			bool moreThanOneUser = m_EditThread.IsOwner(Services.User.UserID) && m_EditThread.UserList.Count > 1;
			string title = LocalisationKeys.ChatLeaveGroupTitle.LocaliseWithReplacement("<GROUP>", m_EditThread.Name);
			string message = moreThanOneUser ? LocalisationKeys.ChatLeaveGroupAssignOwner.Localise() : LocalisationKeys.ChatLeaveGroupMessage.Localise();

			var popupData = new PopupData { PreferedWidth = PopupData.ExtraSmallSize.x, PreferedHeight = 450, VisualStyle = PopupData.Style.eTheme.White, AutoDismiss = true };
			popupData.TopData = new PopupTopData_Generic { Title = title };
			popupData.BodyData = new PopupBodyData_Message { Text = message };

			var bottomData = new PopupBottomData_ColoredButton();
			bottomData.ButtonDataList.Add(new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.Cancel, PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline));

			if (moreThanOneUser)
			{
				bottomData.ButtonDataList.Add(new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.Continue, "FF5A00".FromHexString(), AssignOwnership) { m_CustomTextColor = Color.white });
			}
			else
			{
				bottomData.ButtonDataList.Add(new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.Leave, "FF5A00".FromHexString(), LeaveThread) { m_CustomTextColor = Color.white });
			}

			popupData.BottomData = bottomData;

			PopupController.Show(popupData);
		}

		private void OnDeleteThreadAction()
		{
			if (!m_EditThread.IsLive || m_EditThread.ThreadType != ThreadType.Group)
				return;

			// The confirm button calls DeleteGroupThread, and its callback reports the outcome.
			string title = LocalisationKeys.ChatDeleteGroupTitle.LocaliseWithReplacement("<GROUP>", m_EditThread.Name);
			string message = LocalisationKeys.ChatDeleteGroupDescription.Localise();

			var popupData = new PopupData { PreferedWidth = PopupData.ExtraSmallSize.x, PreferedHeight = 450, VisualStyle = PopupData.Style.eTheme.White, AutoDismiss = true };
			popupData.TopData = new PopupTopData_Generic { Title = title };
			popupData.BodyData = new PopupBodyData_Message { Text = message };

			var bottomData = new PopupBottomData_ColoredButton
			{
				ButtonDataList =
				{
					new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.Cancel, PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline),
					new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.Delete, "FF5A00".FromHexString(), DeleteGroupThread) { m_CustomTextColor = Color.white }
				}
			};
			popupData.BottomData = bottomData;

			PopupController.Show(popupData);
		}

		private void OnLeaveDmAction()
		{
			if (!m_EditThread.IsLive || m_EditThread.ThreadType != ThreadType.DirectMessage)
				return;

			string message = LocalisationKeys.ChatLeaveDmQuestion.Localise();

			var popupData = new PopupData { PreferedWidth = PopupData.ExtraSmallSize.x, PreferedHeight = PopupData.ExtraSmallSize.y, VisualStyle = PopupData.Style.eTheme.White, AutoDismiss = true };
			popupData.BodyData = new PopupBodyData_Message { Text = message };

			var bottomData = new PopupBottomData_ColoredButton
			{
				ButtonDataList =
				{
					new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.Cancel, PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline),
					new PopupBottomData_ColoredButton.ColoredButtonData(Localisation.GetText("Leave"), "FF5A00".FromHexString(), LeaveThread) { m_CustomTextColor = Color.white }
				}
			};
			popupData.BottomData = bottomData;

			PopupController.Show(popupData);
		}

		/// <summary>
		/// Shared by the plain leave and the leave after owner assignment. On success it shows
		/// feedback for the thread type and pops State_ConversationNew from the owning manager. On
		/// failure only an error popup appears.
		/// </summary>
		private void OnLeaveThreadCallback(bool successful)
		{
			if (successful)
			{
				switch (m_EditThread.ThreadType)
				{
					case ThreadType.DirectMessage:
						Services.UIManager.ShowFeedback(Localisation.GetText("Chat_LeaveDMFeedback"));
						break;
					case ThreadType.Group:
						Services.UIManager.ShowFeedback(Localisation.GetText("Chat_LeaveGroupFeedback"));
						break;
				}

				m_OwningManager.PopExact<State_ConversationNew>();
			}
			else
			{
				FriendShared.DisplayPopup(PopupDataFactory.eButtonType.Confirm, Localisation.GetText("Chat_ErrorLeaveGroup"));
			}
		}

		private void OnDeleteGroupThreadCallback(bool successful)
		{
			if (successful)
			{
				Services.UIManager.ShowFeedback(Localisation.GetText("Chat_DeleteGroupFeedback"));
				m_OwningManager.PopExact<State_ConversationNew>();
			}
			else
			{
				FriendShared.DisplayPopup(PopupDataFactory.eButtonType.Confirm, Localisation.GetText("Chat_DeleteGroupError"));
			}
		}

		/// <summary>
		/// The task is started and not awaited.
		/// </summary>
		private void OnDirectMessageAction(Friend friend) { OpenChatDirectMessageAsync(friend.UserID).Forget(); }

		private async UniTask OpenChatDirectMessageAsync(long userId)
		{
			await Services.LibChatManager.OpenOrStartDirectMessageThread(userId);
		}

		/// <summary>
		/// Reached from the member-details state, which gets this callback only for groups.
		/// </summary>
		private void OnRemoveFromGroupAction(Friend friend)
		{
			if (friend == null)
				return;

			string title = LocalisationKeys.ChatRemoveUserTitle.LocaliseWithReplacement("<USERNAME>", friend.Nickname);
			string message = LocalisationKeys.ChatRemoveUserDescription.Localise();

			var popupData = new PopupData { PreferedWidth = PopupData.ExtraSmallSize.x, PreferedHeight = 450, VisualStyle = PopupData.Style.eTheme.White, AutoDismiss = true };
			popupData.TopData = new PopupTopData_Generic { Title = title };
			popupData.BodyData = new PopupBodyData_Message { Text = message };

			var bottomData = new PopupBottomData_ColoredButton
			{
				ButtonDataList =
				{
					new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.Cancel.Localise(), PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline),
					new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.Remove.Localise(), "FF5A00".FromHexString(), () =>
					{
						// The user is removed by SouqaID in a one-element list. The closure uses
						// the friend the popup was built for.
						m_EditThread.GroupRemoveUserRange(new List<string> { friend.SouqaID }, OnRemoveComplete);
					}) { m_CustomTextColor = Color.white }
				}
			};
			popupData.BottomData = bottomData;

			PopupController.Show(popupData);
		}

		private void OnRemoveComplete(Future removeTask)
		{
			// On success the member rows are rebuilt and the details child state closes. On
			// failure only an error is logged.
			if (removeTask.IsSuccess)
			{
				OnUpdatedUserCompleted();
				m_StateMachine.PopExact<State_FriendsDetails>();
			}
			else
			{
				LogService.LogError(ZString.Format("ChatManager: Remove Task Failed:{0}", m_EditThread.Id));
			}
		}

		private void OnColourReturnAction(Color? selectedColour)
		{
			if (selectedColour != null)
			{
				Color oldColour = LifeSettings.ChatColour;
				if (oldColour != selectedColour && m_EditThread.IsLive)
				{
					Color saveChatColour = selectedColour.Value;
					// Alpha is forced to 1 so the saved colour is opaque. The setting is saved
					// before being sent to the thread for the current user; nothing happens if no
					// colour came back, the colour is unchanged, or the thread is not live.
					saveChatColour.a = 1;

					LifeSettings.ChatColour = saveChatColour;
					LifeSettings.SaveSettings();
					m_EditThread.UpdateChatColor(Services.User.UserID, LifeSettings.ChatColour);
				}
			}
		}

		private void OnAddUserPressed(RectTransform btnRectTransform)
		{
			// At or above the member limit only a tooltip appears. Otherwise the add-users state
			// opens in friend-selection mode and calls OnUpdatedUserCompleted when done.
			if (m_EditThread.UserList.Count >= m_EditThread.MaxMembers)
			{
				Panel_TextTooltip.Spawn(btnRectTransform, m_Panel, string.Empty, LocalisationKeys.ChatGroupMaxToolTip);
			}
			else
			{
				var attachState = new AttachData(m_EditThread, State_ConversationAddUsers.eSelectionType.Friend, OnUpdatedUserCompleted);
				m_StateMachine.Push<State_ConversationAddUsers>(attachState);
			}
		}

		/// <summary>
		/// Called from thread events, from add-users completion and after a member is removed. It
		/// rebuilds all rows for the thread type and reloads instantly, keeping the scroll
		/// position.
		/// </summary>
		private void OnUpdatedUserCompleted()
		{
			if (m_EditThread.ThreadType == ThreadType.DirectMessage)
			{
				GenerateDmScrollData();
			}
			else
			{
				GenerateGroupScrollData();
			}
			ReloadScroller(true, true);
		}

		private void OnOwnershipCompleted() { LeaveThreadAfterOwnerAssigned(); }

		private void OnNotificationPressed(bool state) { SetNotificationLevel(state).Forget(); }

		private void OnEditGroupPressed() { m_StateMachine.Push<State_ConversationGroupNameEdit>(m_EditThread); }

		#endregion

		#region Friend change events

		private void OnFriendStateChange(Friend friend, Friend.eState previousState, Friend.eState nextState, bool userAction)
		{
			// Reacts when any friend becomes blocked, not only members of this thread. The message
			// and height depend on whether the current user has admin rights here: 550 for admins,
			// otherwise 450.
			if (nextState == Friend.eState.blocked)
			{
				bool myState = m_EditThread.HasAdminRights(Services.User.UserID);

				string message = myState ? LocalisationKeys.ChatGroupOnBlockedAdmin.Localise() : LocalisationKeys.ChatGroupOnBlockedUser.Localise();
				var popup = FriendShared.SetupPopup(PopupDataFactory.eButtonType.OK, message);
				popup.PreferedHeight = myState ? 550 : 450;
				PopupController.Show(popup);
			}
		}

		#endregion
	}
}
