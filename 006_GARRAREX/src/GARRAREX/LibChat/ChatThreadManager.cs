using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using GARRAREX.Async;
using GARRAREX.Utils.Extensions;
using LibChat;
using LibChat.API;
using UnityEngine;
using ThreadChangeEvent = ThirdParty.LibChat.API.Events.EventTypes.Events.ThreadChangeEvent;

namespace GARRAREX.LibChat
{
	/// <summary>
	/// The player's chat threads over the LibChat connection: the threads of his itinerary, the
	/// drafts not yet on the server (temp threads), the members seen in them, the unread count,
	/// and the state of the chat service. Screens subscribe to its thread events.
	/// </summary>
	public class ChatThreadManager
	{
		public enum eState
		{
			/// <summary>Not started yet; it starts on the next connection.</summary>
			Uninitialized,
			Loading,
			Available,
			Error,
			/// <summary>The player may not use chat (not verified); it will not start.</summary>
			NotInitialized,
			/// <summary>The chat service is older than this client needs.</summary>
			ServerOutOfDate,
			Uninitialised = Uninitialized,
		}

		public enum eUpdateType
		{
			ThreadAdded,
			ThreadUpdated,
			ThreadRemoved,
			ThreadLeft,
			Reset,
		}

		public enum eRegisterThread
		{
			Success,
			Failed,
			FailedDMNotFriends,
		}

		private readonly LibChatManager m_Context;
		private ILibChatConnection m_Connection;
		private Action<bool> m_InitialisationCallback;
		private Action<eUpdateType, string> m_Events;
		private readonly Dictionary<string, ChatMember> m_Members = new Dictionary<string, ChatMember>();
		private long m_NotificationCount;

		public eState ChatStatus { get; private set; } = eState.Uninitialized;

		public bool IsAvailable => ChatStatus == eState.Available;
		public bool IsInitialising => ChatStatus == eState.Loading;
		public bool CanInitialise => ChatStatus == eState.Uninitialized || ChatStatus == eState.Error;
		public bool IsVersionInvalid => ChatStatus == eState.ServerOutOfDate;
		/// <summary>True once starting chat failed, so a deep link waiting for it gives up.</summary>
		public bool IsDeepLinkFailed => ChatStatus == eState.Error || ChatStatus == eState.NotInitialized || IsVersionInvalid;

		/// <summary>The threads on the server, newest activity first.</summary>
		public List<ChatThread> Threads { get; } = new List<ChatThread>();

		/// <summary>Drafts: threads started here that have no message, so are not on the server yet.</summary>
		public List<ChatThread> TempThreads { get; } = new List<ChatThread>();

		public int ThreadCount => Threads.Count + TempThreads.Count;

		/// <summary>The threads with unread messages; the manager tells LibChatManager on each change.</summary>
		public long NotificationCount
		{
			get { return m_NotificationCount; }
			set
			{
				long count = Math.Max(0, value);
				if (count == m_NotificationCount)
				{
					return;
				}
				m_NotificationCount = count;
				m_Context.OnNotificationCountChange.AttemptInvoke(count);
			}
		}

		public ChatThreadManager(LibChatManager context)
		{
			m_Context = context;
		}

		/// <summary>
		/// A chat time stamp (nanoseconds since 1970, UTC) as a local time.
		/// </summary>
		public static DateTime ConvertTimeStamp(long timeStamp)
		{
			return DateTimeOffset.FromUnixTimeMilliseconds(timeStamp / 1000000L).LocalDateTime;
		}

		#region Start-up

		/// <summary>Called once the start-up ends; null drops a waiting callback.</summary>
		public void SetInitialisationCallback(Action<bool> callback)
		{
			m_InitialisationCallback = callback;
		}

		/// <summary>
		/// Checks the service's version, reads the itinerary and builds the threads.
		/// </summary>
		public async UniTask Initialise(ILibChatConnection connection)
		{
			if (!CanInitialise)
			{
				return;
			}

			m_Connection = connection;
			ChatStatus = eState.Loading;
			try
			{
				string version = await m_Context.GetVersionInfoAsync();
				if (Version.TryParse(version, out Version serverVersion) && serverVersion < m_Context.ChatSettings.ClientVersionRequired)
				{
					ChatStatus = eState.ServerOutOfDate;
					FinishInitialisation(false);
					return;
				}

				await m_Context.RequestInitialItinerary();
				ProcessThreads();
				await CheckFriendsEnabled();
				Brivator.FriendsManager.OnFriendStateChange -= OnFriendStateChange;
				Brivator.FriendsManager.OnFriendStateChange += OnFriendStateChange;
				LibChatEventSubscriptionRouter.Unsubscribe<RosterChangeEvent>(OnRosterChange);
				LibChatEventSubscriptionRouter.Subscribe<RosterChangeEvent>(OnRosterChange);
				LibChatEventSubscriptionRouter.Unsubscribe<ThreadChangeEvent>(OnThreadChange);
				LibChatEventSubscriptionRouter.Subscribe<ThreadChangeEvent>(OnThreadChange);
				ChatStatus = eState.Available;
				FinishInitialisation(true);
			}
			catch (Exception exception)
			{
				LogService.LogError(LogSystems.Chat, ZString.Format("ChatThreadManager: initialisation failed: {0}", exception.Message));
				ChatStatus = eState.Error;
				FinishInitialisation(false);
			}
		}

		/// <summary>
		/// Asks the service which friends can chat, so they get a chat id (the new conversation lists only those).
		/// </summary>
		private async UniTask CheckFriendsEnabled()
		{
			var souqaIds = new List<string>();
			foreach (Brivator.Friend friend in Brivator.FriendsManager.FriendsList)
			{
				if (!m_Context.HasChatId(friend.SouqaID))
				{
					souqaIds.Add(friend.SouqaID);
				}
			}
			await m_Context.GetEnabledChatUsers(souqaIds);
		}

		private void OnFriendStateChange(Brivator.Friend friend, Brivator.Friend.eState stateFrom, Brivator.Friend.eState stateTo, bool userAction)
		{
			if (stateTo == Brivator.Friend.eState.friend && m_Connection != null && !m_Context.HasChatId(friend.SouqaID))
			{
				m_Context.GetEnabledChatUsers(new List<string> { friend.SouqaID }).Forget();
			}
		}

		/// <summary>
		/// A thread the player was added to (a DM or group another player started) becomes a ChatThread; a draft of
		/// his own for the same thread, registered later, takes its place in the list (RegisterThread). A group he was
		/// removed from (the library has let it go) is left as his own leave is; another member's removal from a known
		/// thread re-reads its members and tells of the thread as updated.
		/// </summary>
		private void OnRosterChange(RosterChangeEvent rosterChange)
		{
			if (m_Connection?.SessionData != null && rosterChange.RosterAdded != null && rosterChange.RosterAdded.ContainsKey(m_Connection.SessionData.UserId))
			{
				ProcessThreads();
			}
			ChatThread thread = FindChatThread(rosterChange.ThreadId);
			if (m_Connection?.SessionData != null && thread != null && rosterChange.RosterRemoved != null && rosterChange.RosterRemoved.Contains(m_Connection.SessionData.UserId))
			{
				DropThread(thread, eUpdateType.ThreadLeft);
				EmitGlobalEvent(eUpdateType.ThreadRemoved, thread.Id);
			}
			else if (thread != null && rosterChange.RosterRemoved != null && rosterChange.RosterRemoved.Count > 0)
			{
				thread.UpdateChatMemberList();
				EmitGlobalEvent(eUpdateType.ThreadUpdated, thread.Id);
			}
		}

		/// <summary>
		/// A thread's data changed on the server (another member renamed the group): its data is read again and the
		/// thread told of as updated, so its cell and settings show its new name.
		/// </summary>
		private void OnThreadChange(ThreadChangeEvent threadChange)
		{
			ChatThread thread = FindChatThread(threadChange.ThreadId);
			if (thread != null)
			{
				thread.GetThreadData(null, true).ContinueWith(_ =>
				{
					thread.OnUpdateAction.AttemptInvoke(ChatThread.eUpdateType.Thread);
					thread.OnUpdateAction.AttemptInvoke(ChatThread.eUpdateType.GroupName);
					EmitGlobalEvent(eUpdateType.ThreadUpdated, thread.Id);
				}).Forget();
			}
		}

		private void FinishInitialisation(bool success)
		{
			Action<bool> callback = m_InitialisationCallback;
			m_InitialisationCallback = null;
			callback.AttemptInvoke(success);
		}

		/// <summary>The player may not chat; the manager will not start.</summary>
		public void SetUserNotVerified()
		{
			ChatStatus = eState.NotInitialized;
			FinishInitialisation(false);
		}

		/// <summary>Drops every thread and member; the next connection starts again.</summary>
		public void Close()
		{
			Brivator.FriendsManager.OnFriendStateChange -= OnFriendStateChange;
			LibChatEventSubscriptionRouter.Unsubscribe<RosterChangeEvent>(OnRosterChange);
			LibChatEventSubscriptionRouter.Unsubscribe<ThreadChangeEvent>(OnThreadChange);
			foreach (ChatThread thread in Threads)
			{
				thread.CleanUpData();
			}
			Threads.Clear();
			TempThreads.Clear();
			m_Members.Clear();
			m_Connection = null;
			m_InitialisationCallback = null;
			ChatStatus = eState.Uninitialized;
			NotificationCount = 0;
			EmitGlobalEvent(eUpdateType.Reset, string.Empty);
		}

		#endregion

		#region Threads

		/// <summary>
		/// Takes the itinerary's threads not yet known as ChatThreads, and recounts the unread ones.
		/// </summary>
		public void ProcessThreads()
		{
			if (m_Connection?.User == null)
			{
				return;
			}

			foreach (global::LibChat.API.Thread thread in m_Connection.User.Itinerary.Values)
			{
				if (thread == null || FindChatThread(thread.Id) != null)
				{
					continue;
				}
				ChatThread chatThread = new ChatThread(thread);
				Threads.Add(chatThread);
				EmitGlobalEvent(eUpdateType.ThreadAdded, chatThread.Id);
			}

			Threads.Sort((x, y) => y.SortValue.CompareTo(x.SortValue));
			UpdateNotificationCount();
		}

		private void UpdateNotificationCount()
		{
			long count = 0;
			foreach (ChatThread thread in Threads)
			{
				if (thread.UnreadCount > 0)
				{
					count++;
				}
			}
			NotificationCount = count;
		}

		public ChatThread FindChatThread(string threadId)
		{
			return string.IsNullOrEmpty(threadId) ? null : Threads.Find(t => t.Id == threadId);
		}

		/// <summary>A draft with exactly these users, of any kind.</summary>
		public ChatThread FindDraftThread(IReadOnlyList<long> userList)
		{
			return TempThreads.Find(t => t.IsMatch(t.ThreadType, userList));
		}

		public void AddTempThread(ChatThread thread)
		{
			if (thread != null && !TempThreads.Contains(thread))
			{
				TempThreads.Insert(0, thread);
				EmitGlobalEvent(eUpdateType.ThreadAdded, thread.Id);
			}
		}

		public void RemoveTempThread(ChatThread thread)
		{
			if (thread != null && TempThreads.Remove(thread))
			{
				EmitGlobalEvent(eUpdateType.ThreadRemoved, thread.Id);
			}
		}

		/// <summary>
		/// Creates a draft on the server (and, for a group, its name, colours and members); it then
		/// moves from the drafts to the threads. The message typed into the draft is handed back.
		/// </summary>
		public void RegisterThread(ChatThread thread, string message, Action<eRegisterThread, ChatThread, string> callback)
		{
			m_Context.StartCoroutine(RegisterThreadRoutine(thread, message, callback));
		}

		private IEnumerator RegisterThreadRoutine(ChatThread thread, string message, Action<eRegisterThread, ChatThread, string> callback)
		{
			string draftId = thread.Id;
			yield return thread.RegisterThread();
			if (thread.IsLive)
			{
				yield return thread.FinaliseThread();
			}

			if (!thread.IsLive || !thread.HasThread)
			{
				callback?.Invoke(eRegisterThread.Failed, thread, message);
				yield break;
			}

			TempThreads.Remove(thread);
			int known = Threads.FindIndex(t => t.Id == thread.Id);
			if (known < 0)
			{
				Threads.Insert(0, thread);
			}
			else
			{
				Threads[known] = thread;
			}
			EmitGlobalEvent(eUpdateType.ThreadRemoved, draftId);
			EmitGlobalEvent(eUpdateType.ThreadAdded, thread.Id);
			callback?.Invoke(eRegisterThread.Success, thread, message);
		}

		/// <summary>
		/// Leaves a thread; the callback hears whether it worked. The thread is left (the chat screen
		/// lets it go) and so removed (its settings close).
		/// </summary>
		public void LeaveThread(ChatThread thread, Action<bool> callback)
		{
			Future future = thread?.LeaveThread(f =>
			{
				if (f.IsSuccess)
				{
					DropThread(thread, eUpdateType.ThreadLeft);
					EmitGlobalEvent(eUpdateType.ThreadRemoved, thread.Id);
				}
				callback.AttemptInvoke(f.IsSuccess);
			});
			if (future == null)
			{
				callback.AttemptInvoke(false);
			}
		}

		public void DeleteGroupThread(ChatThread thread, Action<bool> callback)
		{
			DeleteGroupThreadAsync(thread, callback).Forget();
		}

		private async UniTaskVoid DeleteGroupThreadAsync(ChatThread thread, Action<bool> callback)
		{
			bool success = thread != null && await thread.DeleteGroupThread();
			if (success)
			{
				// Like a left thread: the chat screen lets it go, its settings close.
				DropThread(thread, eUpdateType.ThreadLeft);
				EmitGlobalEvent(eUpdateType.ThreadRemoved, thread.Id);
			}
			callback.AttemptInvoke(success);
		}

		private void DropThread(ChatThread thread, eUpdateType updateType)
		{
			if (Threads.Remove(thread))
			{
				thread.CleanUpData();
			}
			UpdateNotificationCount();
			EmitGlobalEvent(updateType, thread.Id);
		}

		#endregion

		#region Members

		public ChatMember GetMember(string chatId)
		{
			return !string.IsNullOrEmpty(chatId) && m_Members.TryGetValue(chatId, out ChatMember member) ? member : null;
		}

		public ChatMember GetMember(long userId)
		{
			foreach (ChatMember member in m_Members.Values)
			{
				if (member.UserId == userId)
				{
					return member;
				}
			}
			return null;
		}

		/// <summary>The member for a chat user, made (white, named by his user id) the first time.</summary>
		public ChatMember GetOrCreateMember(global::LibChat.API.ChatUser user)
		{
			ChatMember member = GetMember(user.Id);
			if (member == null)
			{
				long? userId = long.TryParse(user.ExternalId, out long id) ? id : null;
				member = new ChatMember(userId, user.Id, Color.white);
				m_Members[user.Id] = member;
			}
			return member;
		}

		#endregion

		#region Events

		public void SubscribeToEvents(Action<eUpdateType, string> handler)
		{
			m_Events -= handler;
			m_Events += handler;
		}

		public void UnsubscribeToEvents(Action<eUpdateType, string> handler)
		{
			m_Events -= handler;
		}

		public void EmitGlobalEvent(eUpdateType updateType, string threadId)
		{
			if (updateType == eUpdateType.ThreadUpdated)
			{
				UpdateNotificationCount();
			}
			m_Events?.Invoke(updateType, threadId);
		}

		#endregion
	}
}
