/*
 * Wraps one chat-library thread, either a direct message or a group, for the game's chat screens.
 * It starts from an existing server thread, or from a local draft that RegisterThread turns into a
 * server thread, with FinaliseThread then adding the name, colours and members for groups.
 * OpenThread runs as a coroutine that opens the thread, syncs the roster, fetches history, can
 * post a first message, checks for blocked or unfriended members and finally moves the read
 * cursor. Library events mark the UI dirty or queue dirty TSNs and raise HandleDelivery, and the
 * UI then calls UpdateOnScreenData to rebuild an ordered list of cell data (name headers, day
 * separators, posts, roster changes, temporary posts, a load-history cell) from the thread's
 * messages. Most server calls return a Task that is bridged into a Future through ContinueWith and
 * HandleTaskComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Brivator;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Async.Tasks;
using GARRAREX.UI.Data;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using LibChat.API;
using LibChat.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ThirdParty.LibChat.API.Events.EventTypes.Events;
using UnityEngine;
using Cursor = LibChat.API.Cursor;
using Message = LibChat.API.Message;
using Thread = LibChat.API.Thread;
using ThreadType = LibChat.API.ThreadType;
namespace GARRAREX.LibChat
{
    public class ChatThread
    {
        /// <summary>
        /// Passed to OnUpdateAction so listeners know which part of the thread changed. The three
        /// aliases at the end share the numeric values of Thread, Roster and ThreadCell, so either
        /// name compares equal.
        /// </summary>
        public enum eUpdateType {
            Thread,
            Roster,
            Color,
            GroupName,
            UnreadCount,
            ThreadCell,
            IsTyping,
            TemporaryMessageUpdate,
            // The cells' names: the thread's last message, its members and the cell's last-message line.
            lastMsg = Thread,
            Members = Roster,
            LastMesageData = ThreadCell,
        }
        /// <summary>
        /// Outcome passed to the OpenThread callback; Empty has the same value as Success, so the
        /// two cannot be told apart.
        /// </summary>
        public enum eOpenThread {
            Success,
            Blocked,
            Delete,
            Failed,
            NotValid,
            // The conversation screen's name for an open that went through.
            Empty = Success,
        }
        /// <summary>
        /// Passed through HandleDelivery. Full comes from deliveries and temporary-post creation or
        /// removal, Onscreen from replace and delete events, and TemporaryMessageTimeout from
        /// timed-out temporary posts.
        /// </summary>
        public enum eChatUpdate {
            Full,
            Onscreen,
            TemporaryMessageTimeout,
        }
        /// <summary>
        /// The member order matters because IsLive tests InternalState &gt;= Live, so any state
        /// declared after Live would also count as live.
        /// </summary>
        private enum eInternalState {
            Error,
            Unregistered,
            Registering,
            Live,
        }
        /// <summary>
        /// Random GUID made only by the draft constructor; Id returns it only while no server
        /// thread exists.
        /// </summary>
        private readonly string m_Id;
        /// <summary>
        /// Localised text that replaces a deleted message's body in its cell, resolved once in each
        /// constructor.
        /// </summary>
        private readonly string DeletedMessageLoca;
        // Needs to be a method not a prop for invoking
        public Action<eUpdateType> OnUpdateAction;
        /// <summary>
        /// Raised by the event handlers and by RemoveTemporaryMessage to ask the UI for a rebuild
        /// of the given kind.
        /// </summary>
        public Action<eChatUpdate> HandleDelivery;
        /// <summary>
        /// Set only by the draft constructor; ThreadType falls back to it while Thread is null.
        /// </summary>
        private ThreadType CreateType { get; }
        private eInternalState InternalState { get; set; }
        private Thread Thread { get; set; }
        public bool HasThread => Thread != null;
        /// <summary>
        /// Without a server thread, the manager's configured maximum is used instead.
        /// </summary>
        public int MaxMembers => Thread?.MaxMembers ?? (int)Services.LibChatManager.Info.ThreadMaxMembers;
        public string Id => Thread == null ? m_Id : Thread.Id;
        public List<long> DirectMessageSouqaIds => Thread?.DirectMessageMemberSouqaIds;
        public global::LibChat.API.ThreadType ThreadType => Thread?.ThreadType ?? CreateType;
        public string Name { get; private set; }
        public List<long> UserList { get; private set; }
        /// <summary>
        /// Zero for drafts; otherwise the thread's Updated value cast to long, which SortValue uses
        /// for ordering.
        /// </summary>
        public long LastAccessed {
            get {
                if (Thread == null) return 0;
                return (long)Thread.Updated;
            }
        }
        public bool IsOpen => Thread?.IsOpen ?? false;
        public bool IsLive => InternalState >= eInternalState.Live;
        public bool IsDraft => InternalState == eInternalState.Unregistered;
        /// <summary>
        /// A missing CanPost flag counts as no permission; CanEdit below follows the same rule.
        /// </summary>
        private bool CanPost {
            get {
                if (Thread?.CanPost != null) {
                    return Thread.CanPost.Value;
                }
                return false;
            }
        }
        private bool CanEdit {
            get {
                if (Thread?.CanEdit != null) {
                    return Thread.CanEdit.Value;
                }
                return false;
            }
        }
        /// <summary>
        /// Replacing and deleting need both the edit right and a timeout supplied by the thread; a
        /// null timeout turns the flag off.
        /// </summary>
        public bool CanReplace => CanEdit && ReplaceTimeout != null;
        public bool CanDelete => CanEdit && DeleteTimeout != null;
        public ulong? ReplaceTimeout => Thread?.ReplaceTimes;
        public ulong? DeleteTimeout => Thread?.DeleteTimes;
        /// <summary>
        /// The setter writes back into Thread.NewPosts and raises an UnreadCount update; with no
        /// thread the assignment is dropped and nobody is notified.
        /// </summary>
        public long UnreadCount {
            get => Thread?.NewPosts ?? 0;
            private set {
                if (Thread != null) {
                    Thread.NewPosts = value;
                    OnUpdateAction.AttemptInvoke(eUpdateType.UnreadCount);
                }
            }
        }
        /// <summary>
        /// Reads Thread with no null check, so it is only usable once a server thread exists, as in
        /// UpdateThreadData.
        /// </summary>
        public JToken MetaData => Thread.MetaData;
        /// <summary>
        /// -1 means no cached id; only OnUserIdReceived sets it.
        /// </summary>
        private long CachedDirectUserId { get; set; } = -1;
        public GroupThreadData ThreadData { get; set; }
        /// <summary>
        /// True before the first build of cell data and whenever an event has set m_UIUpdate.
        /// </summary>
        public bool RefreshOnScreenData => m_UIData == null || m_UIUpdate;
        /// <summary>
        /// Thread.Messages is a SortedDictionary, so LastOrDefault picks the last Post, Join or
        /// Leave in key order; with none, the default pair's Value is null, and with no thread the
        /// null-conditional chain gives null.
        /// </summary>
        public Message LastMessage => Thread?.Messages.Where(x => x.Value.MessageType == MessageType.Post || 
                                                                  x.Value.MessageType == MessageType.Join || x.Value.MessageType == MessageType.Leave).LastOrDefault().Value;
        /// <summary>
        /// Unlike LastMessage, this takes the first entry in key order whatever its type.
        /// </summary>
        public Message FirstMessage => Thread?.Messages?.Count > 0 ? Thread.Messages.First().Value : null;
        public long MinTsn => Thread?.MinTsn ?? 1;
        public bool LoadingHistory { get; set; } = false;
        /// <summary>
        /// Drafts get long.MaxValue, which is larger than any LastAccessed value, so they order
        /// ahead of every registered thread on this key.
        /// </summary>
        public long SortValue {
            get {
                if (IsDraft) {
                    return long.MaxValue;
                }
                return LastAccessed;
            }
        }
        public ChatTyping ChatTyping { get; }
        public float ChatWidth { get; set; }
        /// <summary>
        /// Drafts always report true. A registered thread reports true only when its noise level is
        /// Normal, and a null thread gives false because null never equals Normal.
        /// </summary>
        public bool Notifications {
            get {
                if (!IsDraft) {
                    return Thread?.NoiseLevel == global::Chat.Obj.RosterUser.Types.NoiseLevel.Normal;
                }
                return true;
            }
        }
        #region prefsKeys
        
        /// <summary>
        /// Per-user PlayerPrefs key that holds a JSON dictionary of thread ids whose group
        /// blocked-member warning was accepted.
        /// </summary>
        private static string BlockedPlayerPrefKey => $"{BlockedPrefSave}_{Services.User.UserID}";
        #endregion
        /// <summary>
        /// TSNs already turned into cells; UpdateOnScreenData uses it to add only new messages, and
        /// CleanUpData clears it.
        /// </summary>
        private HashSet<long> m_displayedMessages = new HashSet<long>();
        /// <summary>
        /// TSNs named by replace and delete events that still need their cells updated;
        /// HandleDirtyTsn empties it.
        /// </summary>
        private HashSet<long> m_DirtyTsns = new HashSet<long>();
        /// <summary>
        /// Message At values are in nanoseconds, so a grouping timeout in seconds is multiplied by
        /// this; for example, 300 s becomes 300,000,000,000.
        /// </summary>
        private const long NanosecondSecond = 1000000000L;
        /// <summary>
        /// Prefix for name-header cell ids, followed by the message TSN.
        /// </summary>
        private const string NameId = "name_";
        /// <summary>
        /// Extra height added to chat text cells in CalculateSize; system lines get none.
        /// </summary>
        private const float ChatPaddingSize = 20f;
        private const string BlockedPrefSave = "block_thread";
        /// <summary>
        /// Prefix for day-separator cell ids, followed by the message TSN.
        /// </summary>
        private const string DateId = "new_day_";
        /// <summary>
        /// The cell list handed to the UI; null means it must be built from scratch.
        /// </summary>
        private List<ChatBaseCellData> m_UIData;
        /// <summary>
        /// One load-history cell, reused across rebuilds and reinserted only while older history
        /// remains.
        /// </summary>
        private ChatCellLoadHistoryData m_LoadData;
        /// <summary>
        /// Set by events that need a rebuild; UpdateOnScreenData clears it after building.
        /// </summary>
        private bool m_UIUpdate;
        /// <summary>
        /// Set when temporary cells were removed, so the next build reports a change even with no
        /// pending temporary posts.
        /// </summary>
        private bool m_DeletedTemporaryMessage = false;
        /// <summary>
        /// Wraps an existing server thread, which is live at once. Name starts as the thread id
        /// until UpdateThreadData reads the real name, and the list capacity only sizes the initial
        /// buffer.
        /// </summary>
        public ChatThread(Thread thread)
        {
            Thread = thread;
            InternalState = eInternalState.Live;
            Name = Thread.Id;
            UserList = new List<long>(Thread.ThreadType == ThreadType.DirectMessage ? 2 : 8);
            ChatTyping = new ChatTyping(this);
            DeletedMessageLoca = LocalisationKeys.ChatMessageDeleted.Localise();
        }
        /// <summary>
        /// Builds a local draft with no server thread. CreateType must be assigned first, because
        /// the ThreadType used for the list capacity reads it while Thread is null.
        /// </summary>
        public ChatThread(ThreadType threadType)
        {
            CreateType = threadType;
            InternalState = eInternalState.Unregistered;
            m_Id = Guid.NewGuid().ToString();
            UserList = new List<long>(ThreadType == ThreadType.DirectMessage ? 2 : 8);
            ChatTyping = new ChatTyping(this);
            DeletedMessageLoca = LocalisationKeys.ChatMessageDeleted.Localise();
        }
        /// <summary>
        /// A null timeout means no limit and a zero timeout means never. Otherwise the age must
        /// stay below the timeout minus the settings adjustment; for example, a timeout of 600 and
        /// an adjustment of 10 allow ages up to 589.
        /// </summary>
        public bool CanReplaceSince(ulong timeSince, ChatSettings settings)
        {
            return ReplaceTimeout == null || (ReplaceTimeout != 0 && timeSince < (ReplaceTimeout - settings.EditTimeoutAdjustment));
        }
        /// <summary>
        /// Same rule as CanReplaceSince, applied to DeleteTimeout.
        /// </summary>
        public bool CanDeleteSince(ulong timeSince, ChatSettings settings)
        {
            return DeleteTimeout == null || (DeleteTimeout != 0 && timeSince < (DeleteTimeout - settings.EditTimeoutAdjustment));
        }
        /// <summary>
        /// Coroutine that creates the server thread for a draft. It runs only from Unregistered
        /// with no thread, and Registering blocks a second run while the request is pending. A
        /// failed request returns the state to Unregistered so it can be retried, and a successful
        /// request with a null result sets Error.
        /// </summary>
        public IEnumerator RegisterThread()
        {
            if (Services.LibChatManager == null)
            {
                // Application shutting or exiting, don't log.
                yield break;
            }
            if (Thread != null || InternalState != eInternalState.Unregistered)
            {
                yield break;
            }
            InternalState = eInternalState.Registering;
            Future<Thread> registerTask = null;
            // A DM is created for the other member taken from UserList. A group is created with no
            // data; its name, colours and members come later from FinaliseThread.
            switch (ThreadType)
            {
                case ThreadType.DirectMessage:
                    registerTask = Services.LibChatManager.CreateDirectThread(DirectMessageUsersId(), null);
                    break;
                case ThreadType.Group:
                    registerTask = Services.LibChatManager.CreateGroupThread(null);
                    break;
                default:
                    // Any other type throws when the coroutine is advanced, after the state has
                    // already been set to Registering.
                    throw new ArgumentOutOfRangeException(
                        ZString.Format("Error: Unable to register thread of type:{0}", ThreadType));
            }
            if (registerTask == null)
            {
                LogService.LogError(ZString.Format("Error: User cannot generate {0} thread", ThreadType));
                InternalState = eInternalState.Unregistered;
                yield break;
            }
            // WaitUntil re-checks the future every frame until it completes.
            yield return new WaitUntil(() => registerTask.IsDone);
            if (registerTask.IsSuccess)
            {
                Thread = registerTask.Get();
                InternalState = Thread != null ? eInternalState.Live : eInternalState.Error;
            }
            else
            {
                InternalState = eInternalState.Unregistered;
                LibChatManager.LogFutureFailure("ChatThread: Failure to register thread", registerTask);
                // The failure popup text depends on whether a DM or a group was being created.
                FriendShared.DisplayPopup(PopupDataFactory.eButtonType.Confirm, ThreadType == ThreadType.DirectMessage
                    ? LocalisationKeys.ChatErrorDmCreate.Localise()
                    : LocalisationKeys.ChatErrorGroupCreate.Localise());
            }
        }
        /// <summary>
        /// Second registration step for groups, run after RegisterThread has produced a thread. It
        /// writes the name and colours, then adds the members. A failed data write sets Error but
        /// does not stop the member step.
        /// </summary>
        public IEnumerator FinaliseThread()
        {
            if (Services.LibChatManager == null)
            {
                yield break;
            }
            if (ThreadType != ThreadType.Group)
            {
                // Only group threads are registered in two steps.
                yield break;
            }
            // set thread data
            var threadDataTask = SetThreadData(Name, ThreadData?.icon_colors);
            yield return new WaitUntil(() => threadDataTask.IsDone);
            if (!threadDataTask.IsSuccess)
            {
                LibChatManager.LogFutureFailure("ChatThread: Failed setting thread data", threadDataTask);
                InternalState = eInternalState.Error;
            }
            if (UserList != null && UserList.Count > 0)
            {
                // add group thread users, skip custom ids because group threads don't support them
                var souqaIds = new List<string>(UserList.Count);
                foreach (var userId in UserList)
                {
                    if (userId >= 0)
                    {
                        // Members are sent as decimal strings of their ids.
                        souqaIds.Add(userId.ToString());
                    }
                }
                // On success, OnRosterCompleteCallback resyncs UserList from the returned roster.
                var rosterTask = GroupAddUserRange(souqaIds);
                yield return new WaitUntil(() => rosterTask.IsDone);
                if (!rosterTask.IsSuccess)
                {
                    InternalState = eInternalState.Error;
                    LibChatManager.LogFutureFailure("ChatThread: Adding users to the group thread failed with",
                        rosterTask);
                }
            }
            else
            {
                // A group with no members is treated as a failed registration.
                LogService.LogError("Error: Register group thread with zero users is not allowed");
                InternalState = eInternalState.Error;
            }
        }
        /// <summary>
        /// Coroutine that opens a registered thread and reports through the callback. The spinner
        /// keyed by the thread id is popped on every exit path after it is pushed. The history,
        /// optional first message, unread bookkeeping and blocked check run in that order, and the
        /// cursor update comes last, after the callback.
        /// </summary>
        public IEnumerator OpenThread(Action<eOpenThread, string> callback, string message = null)
        {
            if (Thread == null || !IsLive)
            {
                string failedString = Thread == null ? "OpenThreadError: The thread was null when trying to open it" : "OpenThreadError: The threads IsLive bool was not set to true when trying to open it";
                callback.AttemptInvoke(eOpenThread.Failed, failedString);
                yield break;
            }
            // Only a ThreadData that exists and reports invalid stops the open; a null ThreadData
            // passes.
            if (ThreadData != null && ThreadData.IsValid == false)
            {
                string invalidString = ThreadData != null ? "OpenThreadError: The thread data was not null when trying to open it, it should be null" : "OpenThreadError: The treads data was not valid when trying to open it" ;
                callback.AttemptInvoke(eOpenThread.NotValid, invalidString);
                yield break;
            }
            Services.UIManager.PushSpinner(Thread.Id);
            var startTime = Time.realtimeSinceStartup;
            LogService.Log("Chat", ZString.Format("OpenThread - Started:{0}", Id));
            // Start the open thread task
            var openTask = OpenThreadTask();
            yield return new WaitUntil(() => openTask.IsDone);
            if (!openTask.IsSuccess)
            {
                LibChatManager.LogFutureFailure("ChatThread: Unable to Open Thread", openTask);
                Services.UIManager.PopSpinner(Thread.Id);
                callback.AttemptInvoke(eOpenThread.Failed, "OpenThreadError: The open thread task was not a success!");
                yield break;
            }
            // Sync our local UI Player cache with the people in this conversation
            SyncChatMemberList();
            // Ask the chat service to fetch whatever history it has.
            var historyTask = GetInitialHistory(Services.LibChatManager.ChatSettings.InitialSize);
            yield return new WaitUntil(() => historyTask.IsDone);
            if (!historyTask.IsSuccess)
            {
                LibChatManager.LogFutureFailure("ChatThread: Unable to fetch chat history", historyTask);
                Services.UIManager.PopSpinner(Thread.Id);
                callback.AttemptInvoke(eOpenThread.Failed, "OpenThreadError: History request Api call was not a success for some reason");
                yield break; // Current chat failed to load,
            }
            if (Thread.Messages != null && Thread.Messages.Count > 0)
            {
                LogService.Log("Chat", ZString.Format("GetHistory - Success - Message Count: {0}", Thread.Messages.Count));
            }
            else
            {
                LogService.Log("Chat", "GetHistory - Success - Message Count: ZERO");
            }
            // Post the initial message to the server.
            if (!string.IsNullOrEmpty(message))
            {
                var messageTask = SendMessage(message);
                yield return new WaitUntil(() => messageTask.IsDone);
                if (messageTask.IsSuccess)
                {
                    LogService.Log("Chat", "ChatThread: Initial Message Sent");
                }
                else
                {
                    // Not fatal.
                    LibChatManager.LogFutureFailure("ChatThread: Failed Sending initial message", messageTask);
                }
            }
            // The global notification count drops by one per thread with unread posts, not by the
            // number of posts; UnreadCount itself is zeroed later by UpdateOnScreenData.
            if (UnreadCount > 0)
            {
                Services.LibChatManager.ChatManager.NotificationCount--;
            }
            LogService.Log("Chat", ZString.Format("OpenThread - Completed Timed: {0}", Time.realtimeSinceStartup - startTime));
            Services.UIManager.PopSpinner(Thread.Id);
            OnUpdateAction.AttemptInvoke(eUpdateType.ThreadCell);


            //Check for blocked members or unfriended dms
            eOpenThread shouldOpen = eOpenThread.Success;
            var blockTask = CheckForBlockedMember();
            if (blockTask != null)
            {
                yield return new WaitUntil(() => blockTask.IsDone);
                // Waits for the popup answer: Delete for a blocked or unfriended DM, Success or
                // Blocked for a group.
                shouldOpen = blockTask.Get();
                if (shouldOpen == eOpenThread.Delete)
                {
                    // A failed delete is only logged; the callback still receives Delete.
                    var deleteTask = DeleteDirectThread();
                    yield return new WaitUntil(() => deleteTask.IsDone);
                    if (!deleteTask.IsSuccess)
                    {
                        LibChatManager.LogFutureFailure("ChatThread: Unable to deleted dm thread due to friendship state change", deleteTask);
                    }
                }
            }
            
            // The string is a placeholder that is passed on every path that gets this far.
            callback.AttemptInvoke(shouldOpen, "The opening of the thread was a success, we will never see this string");
            
            /*The time it takes to update your cursor on the server, should never impact the open chat
             * processes were, the chatwindow can open, and server does not catch updates
             * do not be tempted to add this back into the other coroutine, I had multiple occurrences
             * of taking seconds just to update cursor (even on a 40+ conversations, so
             * it SHOULD be okay). It's because of lag on the backend from what our senior devs have analysed
             * so it's just never viable to have this operation take more than 30ms, and it possibly will sometimes*/
            yield return UpdateCursorPosition();
        }
        // Close the group chat room connection
        public async UniTask<bool> CloseThreadAsync()
        {
            if (Thread == null || !Thread.IsOpen)
            {
                return false;
            }
            CleanUpData();
            if (Services.LibChatManager.WebSocketState == WebConnectionState.CONNECTED)
            {
                var task = Thread.Close();
                await task;
                if (task.IsCompleted)
                {
                    LibChatEventSubscriptionRouter.Unsubscribe<DeliveryEvent>(OnDeliveryEvent);
                    LibChatEventSubscriptionRouter.Unsubscribe<TypingEvent>(OnTypingEvent);
                    LibChatEventSubscriptionRouter.Unsubscribe<ReplacedMessageEvent>(OnMessageReplacedEvent);
                    LibChatEventSubscriptionRouter.Unsubscribe<DeletedMessageEvent>(OnMessageDeleteEvent);
                    LibChatEventSubscriptionRouter.Unsubscribe<TemporaryPostCreatedOrUpdatedEvent>(OnTemporaryPostMessageCreated);
                    LibChatEventSubscriptionRouter.Unsubscribe<TemporaryPostMessageTimedOutEvent>(OnTemporaryPostTimedOut);
                }
                return task.IsCompleted;
            }

            // Prevent the main thread from processing updates for this room.
            Services.LibChatManager.ThreadClosed = this;

            return false;
        }
        /// <summary>
        /// Drafts and threads without a server thread always report User; otherwise the id is
        /// resolved to a chat member and looked up in the roster.
        /// </summary>
        public AuthLevel GetUsersAuthLevel(string userId)
        {
            if (IsDraft || Thread == null)
            {
                return AuthLevel.User;
            }
            var member = Services.LibChatManager.ChatManager.GetMember(userId);
            return GetUsersAuthLevel(member);
        }
        /// <summary>
        /// Same as the string overload, but resolves the member from a numeric user id.
        /// </summary>
        public AuthLevel GetUsersAuthLevel(long userId)
        {
            if (IsDraft || Thread == null)
            {
                return AuthLevel.User;
            }
            var member = Services.LibChatManager.ChatManager.GetMember(userId);
            return GetUsersAuthLevel(member);
        }
        /// <summary>
        /// Matches the roster by the member's ChatId; an unknown member or one not on the roster
        /// counts as User.
        /// </summary>
        private AuthLevel GetUsersAuthLevel(ChatMember member)
        {
            if (member == null)
            {
                return AuthLevel.User;
            }
            foreach (var user in Thread.ThreadRoster.Roster)
            {
                if (user.Key.Id == member.ChatId)
                {
                    return user.Value.AuthLevel;
                }
            }
            return AuthLevel.User;
        }
        /// <summary>
        /// Any level other than User counts, so owners also have admin rights.
        /// </summary>
        public bool HasAdminRights(long userId)
        {
            return GetUsersAuthLevel(userId) != AuthLevel.User;
        }
        public bool IsOwner(long userId)
        {
            return GetUsersAuthLevel(userId) == AuthLevel.Owner;
        }
        /// <summary>
        /// Order-insensitive comparison: same type, same count, and each given id present in
        /// UserList; for example, [5, 9] matches a UserList of [9, 5]. A null or empty list never
        /// matches.
        /// </summary>
        public bool IsMatch(ThreadType threadType, IReadOnlyList<long> userList)
        {
            if (userList == null || userList.Count == 0)
            {
                return false;
            }
            if (ThreadType != threadType)
            {
                return false;
            }
            if (UserList.Count != userList.Count)
            {
                return false;
            }
            for (var i = 0; i < userList.Count; i++)
            {
                if (!UserList.Contains(userList[i]))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Keeps UserList free of repeats and, for a live DM, also adds the id to the thread's own
        /// DM member list.
        /// </summary>
        public void AddUserId(long userId)
        {
            if (!UserList.Contains(userId))
            {
                UserList.Add(userId);
            }
            if (Thread != null && Thread.ThreadType == ThreadType.DirectMessage)
            {
                if (!Thread.DirectMessageMemberSouqaIds.Contains(userId))
                {
                    Thread.DirectMessageMemberSouqaIds.Add(userId);
                }
            }
        }
        /// <summary>
        /// Returns the DM member who is not the local user: from UserList for a draft, from the
        /// thread's DM ids once registered. For example, with the local user 7 and members [7, 42]
        /// it returns 42. It returns -1 for non-DM threads or when no other member exists.
        /// </summary>
        public long DirectMessageUsersId()
        {
            if (ThreadType != ThreadType.DirectMessage)
            {
                // This should never be used for anything other than a direct thread.
                LogService.LogError( "This should never be used for anything other than a direct thread.");
                return -1;
            }
            if (Thread == null)
            {
                for (int i = 0; i < UserList.Count; i++)
                {
                    if (UserList[i] != Services.User.UserID)
                    {
                        return UserList[i];
                    }
                }
                // This should never happen
                LogService.LogError( "returned -1 for the direct message user id! This should not happen.");
                return -1;
            }
            for (int i = 0; i < Thread.DirectMessageMemberSouqaIds.Count; i++)
            {
                if (Thread.DirectMessageMemberSouqaIds[i] != Services.User.UserID)
                {
                    return Thread.DirectMessageMemberSouqaIds[i];
                }
            }
            return -1;
        }
        public void SetName(string name)
        {
            Name = name;
        }
        /// <summary>
        /// Parses the thread's MetaData into GroupThreadData and takes the display name from it; it
        /// needs a server thread because MetaData reads Thread directly.
        /// </summary>
        public void UpdateThreadData()
        {
            var data = new GroupThreadData(MetaData);
            SetName(data.thread_name);
            ThreadData = data;
        }
        /// <summary>
        /// Only raises a GroupName update so listeners redraw the DM title.
        /// </summary>
        public void UpdateDmUser()
        {
            OnUpdateAction.AttemptInvoke(eUpdateType.GroupName);
        }
        /// <summary>
        /// Returns null with no thread. The callback receives the fetched data before
        /// UpdateThreadData refreshes Name and ThreadData from MetaData.
        /// </summary>
        public async UniTask<JToken> GetThreadData(Action<JToken> callback = null, bool reRequestThread = false)
        {
            if (Thread == null)
            {
                return null;
            }
            JToken result = await Thread.GetLatestData(reRequestThread);
            callback?.Invoke(result);
            UpdateThreadData();
            return result;
        }
        /// <summary>
        /// Success needs the put to complete with a non-null result; only then are Name and
        /// ThreadData refreshed and a GroupName update raised.
        /// </summary>
        public async UniTask<bool> SetThreadDataAsync(string name, string[] colors)
        {
            var data = new GroupThreadData(name, colors);
            var serialized = JToken.FromObject(data);
            var task = Thread.PutData(serialized);
            await task;
            if (task.IsCompleted && task.Result != null)
            {
                UpdateThreadData();
                OnUpdateAction.AttemptInvoke(eUpdateType.GroupName);
                
                return true;
            }
            return false;
        }
        [Obsolete("Use SetThreadDataAsync version")]
        public Future<JToken> SetThreadData(string name, string[] colors)
        {
            var data = new GroupThreadData(name, colors);
            var serialized = JToken.FromObject(data);
            var task = Thread.PutData(serialized);
            var future = Future<JToken>.Create(OnThreadDataUpdatedCallback);
            task.ContinueWith(ContinueWithThreadData, future);
            return future;
        }
        /// <summary>
        /// Does nothing when the member is unknown; otherwise recolours the member and raises a
        /// Color update.
        /// </summary>
        public void UpdateChatColor(long userId, Color color)
        {
            var member = Services.LibChatManager.ChatManager.GetMember(userId);
            if (member != null)
            {
                member.SetColor(color);
                OnUpdateAction.AttemptInvoke(eUpdateType.Color);
            }
        }
        /// <summary>
        /// Only sent for a live, open thread. The future is never returned, so the caller gets no
        /// result either way.
        /// </summary>
        public void SendIsTyping()
        {
            if (InternalState != eInternalState.Live || !HasThread || !Thread.IsOpen)
            {
                return;
            }
            var task = Thread.TypingMessageAsync();
            if (!task.IsCompleted)
            {
                var future = Future.Create();
                task.ContinueWith(OnTaskCompleteCallback, future);
            }
        }
        /// <summary>
        /// Returns null for non-live threads and for DMs, which cannot be left; otherwise the
        /// future completes when the leave task ends.
        /// </summary>
        public Future LeaveThread(Action<Future> callback = null)
        {
            if (InternalState != eInternalState.Live)
            {
                return null;
            }
            if (ThreadType == ThreadType.DirectMessage)
            {
                return null;
            }
            var task = Thread.LeaveGroupAsync();
            var future = Future.Create(callback);
            task.ContinueWith(OnTaskCompleteCallback, future);
            return future;
        }
        /// <summary>
        /// Reads Thread directly; OnDeliveryEvent calls it fire-and-forget on every delivery.
        /// </summary>
        public async UniTask BumpThread()
        {
            await Thread.Bump();
        }
        /// <summary>
        /// On success the roster is resynced into UserList through OnRosterCompleteCallback.
        /// </summary>
        public Future GetRoster(Action<Future> callback = null)
        {
            var task = Thread.ThreadRoster.GetRosterAsync();
            var future = Future.Create(callback);
            task.ContinueWith(OnRosterCompleteCallback, future);
            return future;
        }
        /// <summary>
        /// Deletion goes through the manager by thread id; groups get null here and use
        /// DeleteGroupThread instead.
        /// </summary>
        public Future DeleteDirectThread(Action<Future> callback = null)
        {
            if (ThreadType == ThreadType.DirectMessage)
            {
                return Services.LibChatManager.DeleteDirectMessageThreadByThreadId(Thread.Id, callback);
            }
            return null;
        }
        public async UniTask<bool> DeleteGroupThread()
        {
            if (Thread == null)
            {
                return false;
            }
            var task = Thread.DeleteGroupThread();
            await task;
            return task.IsCompleted;
        }
        /// <summary>
        /// Each pair is a member id with its new level; returns false with no thread.
        /// </summary>
        public async UniTask<bool> GroupChangeUserRoles(List<(string, AuthLevel)> souqaIdsToAuthLevel)
        {
            if (Thread == null)
            {
                return false;
            }
            var task = Thread.ThreadRoster.GroupChangeUserAuthLevelAsync(souqaIdsToAuthLevel);
            await task;
            return task.IsCompleted;
        }
        /// <summary>
        /// Awaitable form of GroupAddUserRange that resyncs the member list itself after the add
        /// completes.
        /// </summary>
        public async UniTask<bool> GroupAddUserRangeTask(List<string> userList)
        {
            if (Thread == null)
            {
                return false;
            }
            var task = Thread.ThreadRoster.GroupAddRangeAsync(userList);
            await task;
            if (task.IsCompleted)
            {
                SyncChatMemberList();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Future form; returns null with no thread, and a successful add resyncs members through
        /// OnRosterCompleteCallback.
        /// </summary>
        public Future GroupAddUserRange(List<string> userList, Action<Future> callback = null)
        {
            if (Thread == null)
            {
                return null;
            }
            var task = Thread.ThreadRoster.GroupAddRangeAsync(userList);
            var future = Future.Create(callback);
            task.ContinueWith(OnRosterCompleteCallback, future);
            return future;
        }
        /// <summary>
        /// Same flow as GroupAddUserRange, removing the listed members instead.
        /// </summary>
        public Future GroupRemoveUserRange(List<string> userList, Action<Future> callback = null)
        {
            if (Thread == null)
            {
                return null;
            }
            var task = Thread.ThreadRoster.GroupRemoveRangeAsync(userList);
            var future = Future.Create(callback);
            task.ContinueWith(OnRosterCompleteCallback, future);
            return future;
        }
        public void UpdateChatMemberList()
        {
            SyncChatMemberList();
        }
        /// <summary>
        /// Returns false with no thread; otherwise awaits the noise-level change.
        /// </summary>
        public async UniTask<bool> SetNoiseLevel(bool noisy)
        {
            if (Thread == null)
            {
                return false;
            }
            var task = Thread.SetNoiseLevel(noisy);
            await task;
            return task.IsCompleted;
        }
        /// <summary>
        /// Fetches count messages from seq, which defaults to 0; LoadHistoryCoroutine passes the
        /// load cell's LoadTsn, one below the oldest loaded TSN.
        /// </summary>
        public Future GetHistory(int count, long seq = 0, Action<Future> callback = null)
        {
            var task = Thread.GetHistoryAsync(count, seq);
            var future = Future.Create(callback);
            task.ContinueWith(OnTaskCompleteCallback, future);
            return future;
        }
        /// <summary>
        /// Used only by OpenThread for the first page; results land in Thread.Messages.
        /// </summary>
        private Future GetInitialHistory(int count, Action<Future> callback = null)
        {
            var task = Thread.GetInitialHistoryAsync(count);
            var future = Future.Create(callback);
            task.ContinueWith(OnTaskCompleteCallback, future);
            return future;
        }
        /// <summary>
        /// For each dirty TSN that has both a message and a message cell, the last entry in the
        /// message's Updates decides the change. Delete swaps in the localised deleted text and
        /// marks the cell Deleted; Replace reparses the post data and marks it Edited; both
        /// recompute the cell size. TSNs without a message or cell are dropped because the set is
        /// cleared afterwards, and the method returns true whenever the set was non-empty.
        /// </summary>
        private bool HandleDirtyTsn(SortedDictionary<long, Message> messages, ChatCell_Message textObj) {
            if (messages == null) {
                throw new ArgumentNullException(nameof(messages));
            }
            if (m_DirtyTsns == null || m_DirtyTsns.Count == 0) {
                return false;
            }
            foreach (var tsn in m_DirtyTsns) {
                Message message = null;
                if (messages.ContainsKey(tsn)) {
                    message = messages[tsn];
                }
                var chatBaseCellData = m_UIData.FirstOrDefault(x => x.Tsn == tsn && x is ChatCellMessageData);
                if (message == null) {
                    continue;
                }
                var messageData = chatBaseCellData as ChatCellMessageData;
                if (messageData == null) {
                    continue;
                }
                if (message.Updates == null || message.Updates.Count == 0) {
                    continue;
                }
                if (message.Updates.Last().MessageType == MessageType.Delete) {
                    messageData.Message.Deleted = true;
                    messageData.Message.Message = DeletedMessageLoca;
                    messageData.CellSize = CalculateSize(textObj, messageData.Message.Message, true);
                    continue;
                }
                if (message.Updates.Last().MessageType == MessageType.Replace) {
                    var messageObj = new MessageData(((PostMessage)message).Data);
                    messageData.Message.Edited = true;
                    messageData.Message.Message = messageObj.text;
                    messageData.CellSize = CalculateSize(textObj, messageData.Message.Message, true);
                }
            }
            m_DirtyTsns.Clear();
            return true;
        }
        /// <summary>
        /// The out array is copied before HandleDirtyTsn empties the set, so it names every TSN
        /// that was processed.
        /// </summary>
        public bool UpdateDirtyTsn(ChatCell_Message textObj, out long[] uiData) {
            if (m_DirtyTsns == null || m_DirtyTsns.Count == 0) {
                uiData = null;
                return false;
            }
            uiData = m_DirtyTsns.ToArray();
            HandleDirtyTsn(Thread.Messages, textObj);
            return false;
        }
        /// <summary>
        /// Update-type messages (delete, replace, nick, typing, cursor) never become cells of their
        /// own, and join and leave are hidden in DMs.
        /// </summary>
        private bool ProcessMessage(Message message)
        {
            if (message.MessageType == MessageType.Delete ||
                message.MessageType == MessageType.Replace ||
                message.MessageType == MessageType.Nick ||
                message.MessageType == MessageType.TypingStatus ||
                message.MessageType == MessageType.Cursor)
            {
                // Message should not be added to the chat room
                return false;
            }
            if (message.MessageType == MessageType.Join ||
                message.MessageType == MessageType.Leave)
            {
                if (ThreadType == ThreadType.DirectMessage)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Builds or extends the cell list and returns whether anything visible changed; uiData is
        /// set on every path, even the early returns. Only messages not yet displayed are added,
        /// plus the lowest and highest displayed ones, which are revisited to carry grouping state
        /// across rounds. Afterwards it zeroes the unread count, adds the load-history cell when
        /// needed, appends pending temporary posts and sorts everything by TSN.
        /// </summary>
        public bool UpdateOnScreenData(
            ChatCell_Message textObj,
            Action<ChatCellMessageData> openReactions,
            Action<ChatCellMessageData> openMessageOptions,
            out List<ChatBaseCellData> uiData)
        {
            uiData = m_UIData;
            if (Thread == null)
            {
                return false;
            }
            if (!RefreshOnScreenData)
            {
                return false;
            }
            var messageUpdated = false;
            if (m_UIData == null)
            {
                m_UIData = new List<ChatBaseCellData>(100);
            }
            var messages = Thread.Messages;
            ChatMember lastUser = null;
            // Temporary cells whose tracking id now appears on a real message are dropped before
            // the real message is added.
            RemoveReceivedTemporaryPostMessages();
            if (messages != null && messages.Count > 0)
            {
                var lastAt = 0L;
                // Replace and delete updates on cells already shown count as a change.
                messageUpdated = HandleDirtyTsn(messages, textObj);
                // Remove load history added chat element if there is one
                if (m_LoadData != null && m_UIData.Contains(m_LoadData))
                {
                    m_UIData.Remove(m_LoadData);
                }
                //set up the min and max so we know which historical messages we will ignore this round.
                var lastDisplayedLowTsn = -1L;
                var lastDisplayedHighTsn = -1L;
              
                //In order to prevent race condition, with other users messages, we can get historical messages newer than our own
                //history can support,  we have list the latest tsn, and the oldest tsn of our new updated server.
                //The reason our code is smart enough to do this, is because we implemented items to be able to be put
                //back into the history in Client and be persisted through maintaining which tsns we have displayed,
                //and which we have missed. If not bugs occur on reopening history chat rooms.

                if (m_UIData.Count > 0)
                {
                    // Takes the TSN of the first cell that is not a name header, that is, the
                    // oldest displayed message.
                    lastDisplayedLowTsn = m_UIData[0] is ChatCellNameData ? m_UIData[1].Tsn : m_UIData[0].Tsn;
                    for (int i = m_UIData.Count - 1; i >=0 ; i--)
                    {
                        // Temporary cells carry borrowed TSNs, so the highest displayed TSN is
                        // taken from the last non-temporary cell.
                        if ((m_UIData[i] is TemporaryChatCellMessageData)==false)
                        {
                            lastDisplayedHighTsn = m_UIData[i].Tsn;
                            LogService.Log($"TSN info When updating UI, highTsn:{lastDisplayedHighTsn} lowTsn {lastDisplayedLowTsn})");
                            break;
                        }
                    }
                }
                

                // Ascending order makes older history be added before the low boundary message is
                // revisited.
                List<Message> orderedMessages = messages.Values.Where(y =>
                        !m_displayedMessages.Contains(y.Tsn) || y.Tsn == lastDisplayedLowTsn || y.Tsn == lastDisplayedHighTsn).OrderBy(x => x.Tsn).ToList();
                for (var index = 0; index < orderedMessages.Count; index++)
                {
                    //add possible new items,,edited items,,deleted items
                    var message = orderedMessages[index];
                    if (ProcessMessage(message))
                    {
                        // Revisiting the newest displayed post restores lastAt and lastUser, so
                        // new messages group with it and no repeat name header is added.
                        if (message.Tsn == lastDisplayedHighTsn)
                        {
                            if (message.MessageType == MessageType.Post)
                            {
                                lastAt = message.At;
                                lastUser = Services.LibChatManager.ChatManager.GetOrCreateMember(message.User);
                            }
                        }
                        else if (message.Tsn == lastDisplayedLowTsn)
                        {
                            var messageDay = ChatThreadManager.ConvertTimeStamp(message.At);
                            if (message.At - lastAt > NanosecondSecond * Services.LibChatManager.ChatSettings.MessageGroupingTimeout)
                            {
                                var lastDay = ChatThreadManager.ConvertTimeStamp(lastAt);
                                if (messageDay.Day != lastDay.Day && lastAt > 0)
                                {
                                    m_UIData.Add(new ChatCellNewDayData($"{DateId}{message.Tsn}", message.Tsn, messageDay));
                                }
                            }
                        }
                        else
                        {
                            // Guard against adding a cell twice for the same TSN.
                            if (m_displayedMessages.Contains(message.Tsn))
                            {
                                LogService.LogError("Tried to display a message that should already be displayed..");
                                continue;
                            }
                            m_displayedMessages.Add(message.Tsn);
                            AddUIData(message, ref lastUser, ref m_UIData, ref lastAt, textObj, openReactions, openMessageOptions);
                            messageUpdated = true;
                        }
                    }
                }
            }


            // Show that a user has read some messages
            m_UIUpdate = false;
            UnreadCount = 0;

            //add variable for loadHistory cell
            var firstMessage = FirstMessage;
            var mOptions = global::LibChat.ConnectionFactory.GetDefaultOptions;
            //we have NOT met the MinTsn yet
            if (firstMessage?.Tsn > MinTsn && m_UIData.Count - mOptions.MessageBlockSize > 0)
            {
                if (m_LoadData == null)
                {
                    m_LoadData = new ChatCellLoadHistoryData("history")
                    {
                        OnLoadHistory = OnLoadHistory
                    };
                }
                m_LoadData.LoadTsn = firstMessage.Tsn - 1;
                m_UIData.Insert(0, m_LoadData);
            }

            // Add temporary messages and sort
            if (Thread.MessageDispatcher.TemporaryPostMessages.Count > 0 || m_DeletedTemporaryMessage)
            {
                messageUpdated = true;
                m_DeletedTemporaryMessage = false;
            }

            AppendTemporaryPostMessages(textObj, openReactions, openMessageOptions, ref lastUser);

            // OrderBy is stable, so cells sharing a TSN keep their insertion order: a day
            // separator, then the name header, then the message. Temporary posts, which take the
            // last message's TSN, therefore stay after it.
            m_UIData = m_UIData.OrderBy(x => x.Tsn).ToList();

            uiData = m_UIData;
            return messageUpdated;
        }

        /// <summary>
        /// For each pending temporary post, an existing cell with the same tracking id only has its
        /// TimedOut flag synced. Otherwise new cells are appended, using the last real message's
        /// TSN and timestamp so headers and day separators are decided relative to it. The post's
        /// Tsn is overwritten as a side effect.
        /// </summary>
        private void AppendTemporaryPostMessages(ChatCell_Message textObj, Action<ChatCellMessageData> openReactions, Action<ChatCellMessageData> openMessageOptions, ref ChatMember lastUser)
        {
            foreach (global::LibChat.API.TemporaryPostMessage tpMessage in Thread.MessageDispatcher.TemporaryPostMessages.Values)
            {
                bool foundTrackingId = false;
                for (int i = m_UIData.Count - 1; i >= 0; i--)
                {
                    if (m_UIData[i] is TemporaryChatCellMessageData tcm && tcm.TrackingId == tpMessage.TrackingId)
                    {
                        if (tcm.TimedOut != tpMessage.TimedOut)
                        {
                            tcm.TimedOut = tpMessage.TimedOut;
                        }
                        foundTrackingId = true;
                    }
                }

                //We Need To Add New UI Element
                if (!foundTrackingId)
                {
                    var lastMessage = LastMessage;
                    tpMessage.Tsn = lastMessage?.Tsn ?? 0;
                    long lastAt = lastMessage?.At ?? 0;

                    AddUIData(tpMessage, ref lastUser, ref m_UIData, ref lastAt, textObj, openReactions, openMessageOptions);
                }
            }
        }
        /// <summary>
        /// Removes the message, name-header and day-separator cells of one temporary post. They are
        /// gathered first because the list cannot change while it is being enumerated, and the flag
        /// makes the next build report a change.
        /// </summary>
        private void DeleteTemporaryMessageUIData(string trackingId)
        {
            List<ChatBaseCellData> deletedItems = new List<ChatBaseCellData>();
            foreach (var chatBaseCellData in m_UIData)
            {
                if (chatBaseCellData is TemporaryChatCellMessageData firstCheck &&
                    firstCheck.TrackingId == trackingId)
                {
                    deletedItems.Add(chatBaseCellData);
                    m_DeletedTemporaryMessage = true;
                }
                if (chatBaseCellData is ChatCellTempNameData tempName &&
                    tempName.TrackingId == trackingId)
                {
                    deletedItems.Add(chatBaseCellData);
                    m_DeletedTemporaryMessage = true;
                }
                if (chatBaseCellData is ChatCellTempNewDayData tempNewDay &&
                    tempNewDay.TrackingId == trackingId)
                {
                    deletedItems.Add(chatBaseCellData);
                    m_DeletedTemporaryMessage = true;
                }
            }
            foreach (var deletedItem in deletedItems)
            {
                m_UIData.Remove(deletedItem);
            }
        }

        /// <summary>
        /// Same removal as DeleteTemporaryMessageUIData, but for every temporary cell whose
        /// tracking id appears on any message in the thread, meaning the server copy has arrived.
        /// Each cell scans the whole message dictionary.
        /// </summary>
        private void RemoveReceivedTemporaryPostMessages()
        {
            SortedDictionary<long, Message> msgs = Thread.Messages;

            List<ChatBaseCellData> cellsToRemove = new List<ChatBaseCellData>();
            foreach (var chatBaseCellData in m_UIData)
            {
                if (chatBaseCellData is TemporaryChatCellMessageData tempMessage &&
                    msgs.Any(x => x.Value.TrackingId == tempMessage.TrackingId))
                {
                    cellsToRemove.Add(chatBaseCellData);
                    m_DeletedTemporaryMessage = true;
                }
                if (chatBaseCellData is ChatCellTempNameData tempName &&
                    msgs.Any(x => x.Value.TrackingId == tempName.TrackingId))
                {
                    cellsToRemove.Add(chatBaseCellData);
                    m_DeletedTemporaryMessage = true;
                }
                if (chatBaseCellData is ChatCellTempNewDayData tempNewDay &&
                    msgs.Any(x => x.Value.TrackingId == tempNewDay.TrackingId))
                {
                    cellsToRemove.Add(chatBaseCellData);
                    m_DeletedTemporaryMessage = true;
                }
            }

            foreach (var cell in cellsToRemove)
            {
                m_UIData.Remove(cell);
            }
        }
        /// <summary>
        /// Returns null for blank text, or when the thread is not live or cannot post. Otherwise
        /// the trimmed text is wrapped as MessageData JSON and posted, and the future completes
        /// with the post task.
        /// </summary>
        public Future SendMessage(string message, Action<Future> callback = null)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                return null;
            }
            if (!IsLive || !CanPost)
            {
                LogService.LogError(ZString.Format("Error - Unable to SendMessage: isLive:{0} - canPost:{1}",
                    IsLive,
                    CanPost));
                return null;
            }
            message = message.Trim();
            var messageData = JObject.FromObject(new MessageData(message));
            var task = Thread.PostMessage(messageData);
            var future = Future.Create(callback);
            task.ContinueWith(OnTaskCompleteCallback, future);
            return future;
        }
        /// <summary>
        /// Drops the post from the dispatcher and its cells from the list, then forces a full
        /// rebuild.
        /// </summary>
        public void RemoveTemporaryMessage(string trackingId) {
            Thread.MessageDispatcher.RemoveTemporaryMessage(trackingId);
            DeleteTemporaryMessageUIData(trackingId);
            m_UIUpdate = true;
            HandleDelivery.AttemptInvoke(eChatUpdate.Full);
        }
        public async UniTask RepostTemporaryMessage(string trackingId)
        {
            await Thread.MessageDispatcher.RepostTemporaryMessage(trackingId);
        }

        /// <summary>
        /// Shows a confirmation popup; only the delete button starts ConfirmDeleteMessage,
        /// fire-and-forget, while cancel does nothing.
        /// </summary>
        public void DeleteMessage(ChatCellMessageData messageData)
        {
            PopupData popup = new PopupData
            {
                PreferedWidth = PopupData.ExtraSmallSize.x,
                PreferedHeight = PopupData.ExtraSmallSize.y,
                VisualStyle = PopupData.Style.eTheme.White,
                AutoDismiss = true,
                TopData = new PopupTopData_Generic
                {
                    Title = LocalisationKeys.ChatDeleteMsgTitle.Localise()
                },
                BodyData = new PopupBodyData_Message
                {
                    Text = LocalisationKeys.ChatDeleteMsgMessage.Localise()
                },
                BottomData = new PopupBottomData_ColoredButton
                {
                    ButtonDataList =
                    {
                        new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.Cancel.Localise(),
                            PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline, null),
                        new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.ChatDeleteButton.Localise(),
                            "FF5A00".FromHexString(), () => ConfirmDeleteMessage(messageData).Forget(), true) {
                            m_CustomTextColor = Color.white
                    }
                    }
                }
            };
            
            PopupController.Show(popup);
        }
        
        /// <summary>
        /// Rechecks rights at confirm time: it fails when deletion is not allowed or the message
        /// age has reached DeleteTimeout, which is compared here without the settings adjustment.
        /// </summary>
        private async UniTaskVoid ConfirmDeleteMessage(ChatCellMessageData data)
        {
            if (!CanDelete || data.Message.TimeSince() >= DeleteTimeout)
            {
                FriendShared.DisplayPopup(PopupDataFactory.eButtonType.OK,
                    LocalisationKeys.ChatErrorDeleteMsg.Localise());
                return;
            }
            LogService.Log("Chat", "Deleting Message");
            var result = await Thread.DeleteMessage((ulong)data.Tsn);
            // Only Error.Error is shown to the user; any other error ends silently here.
            if (result.Error != global::Chat.Api.Error.None)
            {
                if (result.Error == global::Chat.Api.Error.Error)
                {
                    FriendShared.DisplayPopup(PopupDataFactory.eButtonType.OK,
                        LocalisationKeys.ChatErrorDeleteMsg.Localise());
                }
            }
        }
        /// <summary>
        /// Wraps the text like SendMessage and replaces the message whose sequence number is seq,
        /// returning the server response to the caller.
        /// </summary>
        public async Task<global::Chat.Api.Pub.Response> EditMessage(long seq, string message)
        {
            LogService.Log("Chat", "Editing Message");
            var messageData = JObject.FromObject(new MessageData(message));
            return await Thread.UpdateMessage((ulong)seq, messageData);
        }
        /// <summary>
        /// Forces the next UpdateOnScreenData to rebuild from scratch; dirty TSNs and the
        /// load-history cell are kept.
        /// </summary>
        public void CleanUpData()
        {
            m_UIData = null;
            m_displayedMessages.Clear();
            m_UIUpdate = true;
        }
        /// <summary>
        /// Appends the cells for one message to data, tracking grouping through lastUser and
        /// lastAt. A gap above the grouping timeout starts a new time block and forces a name
        /// header. lastAt moves only when a block starts, so it marks the block's start, not the
        /// previous message; with a 300 s timeout, posts at 0, 200, 400 and 600 s start blocks at 0
        /// and 400 only.
        /// </summary>
        private void AddUIData(
            Message message,
            ref ChatMember lastUser,
            ref List<ChatBaseCellData> data,
            ref long lastAt,
            ChatCell_Message textObj,
            Action<ChatCellMessageData> openReactions,
            Action<ChatCellMessageData> openMessageOptions)
        {
            var messageDay = ChatThreadManager.ConvertTimeStamp(message.At);
            var hasShortTail = false;
            if (message.At - lastAt > NanosecondSecond * Services.LibChatManager.ChatSettings.MessageGroupingTimeout)
            {
                hasShortTail = true;
                var isTemporary = message.MessageType == MessageType.TemporaryPost;
                var lastDay = ChatThreadManager.ConvertTimeStamp(lastAt);
                // A separator needs a real earlier time (lastAt > 0) and a differing Day value. A
                // trailing separator is replaced first, so two separators never sit next to each
                // other; in DMs, join and leave messages get none.
                if (messageDay.Day != lastDay.Day && lastAt > 0)
                {
                    if (ThreadType == ThreadType.DirectMessage)
                    {
                        if (message.MessageType != MessageType.Join && message.MessageType != MessageType.Leave)
                        {
                            var lastData = data.Last();
                            if (lastData is ChatCellNewDayData || lastData is ChatCellTempNewDayData)
                            {
                                data.RemoveLast();
                            }
                            if (isTemporary)
                            {
                                data.Add(new ChatCellTempNewDayData($"{DateId}{message.Tsn}", message.Tsn, messageDay, message.TrackingId));
                            }
                            else
                            {
                                data.Add(new ChatCellNewDayData($"{DateId}{message.Tsn}", message.Tsn, messageDay));
                            }
                        }
                    }
                    else
                    {
                        var lastData = data.Last();
                        if (lastData is ChatCellNewDayData || lastData is ChatCellTempNewDayData)
                        {
                            data.RemoveLast();
                        }
                        if (isTemporary)
                        {
                            data.Add(new ChatCellTempNewDayData($"{DateId}{message.Tsn}", message.Tsn, messageDay, message.TrackingId));
                        }
                        else
                        {
                            data.Add(new ChatCellNewDayData($"{DateId}{message.Tsn}", message.Tsn, messageDay));
                        }
                    }
                }
                lastAt = message.At;
            }
            switch (message.MessageType)
            {
                case MessageType.Post:
                    {
                        var markedDeleted = false;
                        var markedEdited = false;
                        var hasUpdates = message.Updates != null && message.Updates.Count > 0;
                        var postMessage = (PostMessage)message;
                        // Case when someone deleted
                        if (postMessage.Data == null)
                        {
                            if (hasUpdates && message.Updates.Last().MessageType == MessageType.Delete)
                            {
                                markedDeleted = true;
                            }
                            else
                            {
                                return;
                            }
                        }
                        else if (hasUpdates)
                        {
                            markedEdited = message.Updates.Last().MessageType == MessageType.Replace;
                        }
                        var existingUser = Services.LibChatManager.ChatManager.GetOrCreateMember(message.User);
                        // Should the throw away the preceding message
                        if (hasShortTail || lastUser != existingUser || lastUser == null)
                        {
                            // First message of block, we want to add an extra layer for timestamp messages
                            data.Add(new ChatCellNameData($"{NameId}{message.Tsn}", message.Tsn, existingUser, messageDay));
                        }
                        lastUser = existingUser;
                        var messageObj = markedDeleted ? new MessageData(DeletedMessageLoca) : new MessageData(postMessage.Data);
                        var cellSize = CalculateSize(textObj, messageObj.text, true);
                        var chatCell = new ChatCellMessageData(this, message.Tsn, cellSize, new ChatMessage(message.Count, message.User.Id, messageObj.text, messageDay, hasShortTail, markedDeleted, markedEdited), existingUser, ChatWidth);
                        chatCell.SetTriggers(openReactions, openMessageOptions);
                        data.Add(chatCell);
                        break;
                    }
                // Temporary posts get the temporary header and separator cell types tagged with
                // the tracking id, so DeleteTemporaryMessageUIData and
                // RemoveReceivedTemporaryPostMessages can find them.
                case MessageType.TemporaryPost:
                    {
                        var temporaryPost = (TemporaryPostMessage)message;
                        var existingUser = Services.LibChatManager.ChatManager.GetOrCreateMember(message.User);
                        // Should the throw away the preceding message
                        if (hasShortTail || lastUser != existingUser || lastUser == null)
                        {
                            // First message of block, we want to add an extra layer for timestamp messages
                            data.Add(new ChatCellTempNameData($"{NameId}{message.Tsn}", message.Tsn, existingUser, messageDay, message.TrackingId));
                        }
                        lastUser = existingUser;
                        var messageObj = new MessageData(temporaryPost.Data);
                        var cellSize = CalculateSize(textObj, messageObj.text, true);
                        var chatMessage = new ChatMessage(message.Count, message.User.Id, messageObj.text, messageDay, hasShortTail, false, false);
                        chatMessage.Animate = false;
                        var chatCell = new TemporaryChatCellMessageData(this, message.Tsn, cellSize, chatMessage, existingUser, ChatWidth, temporaryPost.TrackingId, temporaryPost.TimedOut);
                        chatCell.SetTriggers(openReactions, openMessageOptions);
                        data.Add(chatCell);
                        break;
                    }
                case MessageType.Join:
                    {
                        if (ThreadType == ThreadType.DirectMessage)
                        {
                            return;
                        }
                        var joinMessage = (JoinMessage)message;
                        var memberUser = Services.LibChatManager.ChatManager.GetOrCreateMember(joinMessage.User);
                        ChatMember joinOrigin = null;
                        if (joinMessage.Originiator != null)
                        {
                            joinOrigin = Services.LibChatManager.ChatManager.GetOrCreateMember(joinMessage.Originiator);
                        }
                        // System lines use the member's ExternalId at the system font size, with
                        // no chat padding.
                        var nameSize = CalculateSize(textObj, message.User.ExternalId, false);
                        data.Add(new ChatCellRosterData(joinMessage.Tsn.ToString(), message.Tsn, nameSize, memberUser, joinOrigin, ChatCellRosterData.RosterChangeType.Join, ChatWidth));
                        lastUser = null;
                        break;
                    }
                case MessageType.Leave:
                    {
                        if (ThreadType == ThreadType.DirectMessage)
                        {
                            return;
                        }
                        var memberUser = Services.LibChatManager.ChatManager.GetOrCreateMember(message.User);
                        var nameSize = CalculateSize(textObj, message.User.ExternalId, false);
                        data.Add(new ChatCellRosterData(message.Tsn.ToString(), message.Tsn, nameSize, memberUser, ChatCellRosterData.RosterChangeType.Leave, ChatWidth));
                        lastUser = null;
                        break;
                    }
                case MessageType.AuthChange:
                    {
                        var authChangeMessage = (AuthChangeMessage)message;
                        // Every change is shown except owner-to-user; AuthChange is not filtered
                        // by ProcessMessage and does not count toward LastMessage.
                        if (authChangeMessage.From != AuthLevel.Owner || authChangeMessage.To != AuthLevel.User)
                        {
                            var memberUser = Services.LibChatManager.ChatManager.GetOrCreateMember(message.User);
                            var nameSize = CalculateSize(textObj, message.User.ExternalId, false);
                            data.Add(new ChatCellRosterData(message.Tsn.ToString(), message.Tsn, nameSize, memberUser, ChatCellRosterData.RosterChangeType.AuthChange, ChatWidth, authChangeMessage.From, authChangeMessage.To));
                            lastUser = null;
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// Set as the load-history cell's handler; requests are ignored while LoadingHistory is
        /// true.
        /// </summary>
        private void OnLoadHistory(long minTsn)
        {
            if (!LoadingHistory)
            {
                Services.LibChatManager.StartCoroutine(LoadHistoryCoroutine(minTsn));
            }
        }
        /// <summary>
        /// Fetches ChatSettings.UpdateSize older messages ending at minTsn. Only a failure clears
        /// LoadingHistory here; the flag is otherwise left for callers through its public setter.
        /// </summary>
        private IEnumerator LoadHistoryCoroutine(long minTsn)
        {
            LogService.Log($"TOMAS : LoadHistoryCoroutine : {minTsn}");
            LoadingHistory = true;
            var task = GetHistory(Services.LibChatManager.ChatSettings.UpdateSize, minTsn);
            yield return task;
            if (task.IsFailure)
            {
                LoadingHistory = false;
            }
        }
        /// <summary>
        /// Each delivery marks the list dirty, bumps the thread, asks for a full rebuild, ends the
        /// typing indicator for the last message's author and emits a global ThreadUpdated event
        /// for this thread.
        /// </summary>
        private void OnDeliveryEvent(DeliveryEvent args)
        {
            m_UIUpdate = true;
            BumpThread().Forget();
            HandleDelivery.AttemptInvoke(eChatUpdate.Full);
            ChatTyping.FinishedTyping(LastMessage?.User?.Id);
            Services.LibChatManager.ChatManager.EmitGlobalEvent(ChatThreadManager.eUpdateType.ThreadUpdated, Id);
        }
        /// <summary>
        /// Only the targeted TSNs are queued, and an Onscreen update lets HandleDirtyTsn patch
        /// existing cells without a full rebuild.
        /// </summary>
        private void OnMessageReplacedEvent(ReplacedMessageEvent replacedMessageEvent)
        {
            m_DirtyTsns.AddRangeSafe(replacedMessageEvent.Targets.ToArray());
            HandleDelivery.AttemptInvoke(eChatUpdate.Onscreen);
        }
        private void OnMessageDeleteEvent(DeletedMessageEvent deletedMessageEvent)
        {
            m_DirtyTsns.AddRangeSafe(deletedMessageEvent.Targets.ToArray());
            HandleDelivery.AttemptInvoke(eChatUpdate.Onscreen);
        }
        private void OnTypingEvent(TypingEvent typingEvent)
        {
            // A member's read cursor moving comes as a TypingEvent too (the library's HandleCursorChangeNotification): it is no typing.
            if (typingEvent.EventType != global::LibChat.API.EventType.Typing)
            {
                return;
            }
            // Clears m_UIUpdate, then hands the event to ChatTyping.
            m_UIUpdate = false;
            ChatTyping.HandleIsTyping(typingEvent);
        }
        /// <summary>
        /// A new or updated temporary post needs a full rebuild so AppendTemporaryPostMessages can
        /// add or refresh its cell.
        /// </summary>
        private void OnTemporaryPostMessageCreated(TemporaryPostCreatedOrUpdatedEvent temporaryPostOrUpdatedEvent)
        {
            m_UIUpdate = true;
            HandleDelivery.AttemptInvoke(eChatUpdate.Full);
        }
        /// <summary>
        /// The rebuild syncs the TimedOut flag onto the existing temporary cell.
        /// </summary>
        private void OnTemporaryPostTimedOut(TemporaryPostMessageTimedOutEvent temporaryPostEvent)
        {
            m_UIUpdate = true;
            HandleDelivery.AttemptInvoke(eChatUpdate.TemporaryMessageTimeout);
        }
        
        /// <summary>
        /// A non-negative id is cached and a GroupName update raised. A failed lookup or negative
        /// id falls back to fetching the roster.
        /// </summary>
        private void OnUserIdReceived(Future<long> result)
        {
            if (result.IsSuccess)
            {
                var userId = result.Get();
                if (userId >= 0)
                {
                    CachedDirectUserId = userId;
                    OnUpdateAction.AttemptInvoke(eUpdateType.GroupName);
                    return;
                }
                LogService.LogWarning("Chat", "Thread Cell: cached version doesn't contain correct userId");
            }
            else
            {
                LogService.Log("Chat", ZString.Format("Thread Cell: Failed getting userId from cache {0}", result));
            }
            GetRoster();
        }
        /// <summary>
        /// Maps the put task onto the Future&lt;JToken&gt;. IsFaulted is checked first because a
        /// faulted task also reports IsCompleted.
        /// </summary>
        private bool ContinueWithThreadData(Task<JToken> task, object future)
        {
            var asyncResult = future as Future<JToken>;
            if (asyncResult == null)
            {
                return false;
            }
            if (task.IsFaulted)
            {
                LogService.LogError(ZString.Format("Chat Thread: Failed getting thread data: {0}", task.Exception));
                asyncResult.Reject(task.Exception);
            }
            else if (task.IsCompleted)
            {
                asyncResult.Resolve(task.Result);
            }
            else if (task.IsCanceled)
            {
                asyncResult.AttemptCancel();
            }
            return false;
        }
        /// <summary>
        /// Subscribes the six handlers that CloseThreadAsync removes, then opens the thread; the
        /// future completes with the open task.
        /// </summary>
        private Future OpenThreadTask()
        {
            if (Thread == null)
            {
                return null;
            }
            LibChatEventSubscriptionRouter.Subscribe<DeliveryEvent>(OnDeliveryEvent);
            LibChatEventSubscriptionRouter.Subscribe<TypingEvent>(OnTypingEvent);
            LibChatEventSubscriptionRouter.Subscribe<ReplacedMessageEvent>(OnMessageReplacedEvent);
            LibChatEventSubscriptionRouter.Subscribe<DeletedMessageEvent>(OnMessageDeleteEvent);
            LibChatEventSubscriptionRouter.Subscribe<TemporaryPostCreatedOrUpdatedEvent>(OnTemporaryPostMessageCreated);
            LibChatEventSubscriptionRouter.Subscribe<TemporaryPostMessageTimedOutEvent>(OnTemporaryPostTimedOut);
            var task = Thread.Open();
            var future = Future<Thread>.Create();
            task.ContinueWith(OnTaskCompleteCallback, future);
            return future;
        }
        /// <summary>
        /// Rebuilds UserList from the roster by parsing each entry's ExternalId as a long and also
        /// registers each roster entry as a chat member. Entries with an empty ExternalId add no
        /// id, and a parse failure is caught per entry and written to the console so the rest still
        /// load. It can run from a task continuation through OnRosterCompleteCallback, so the
        /// Roster update is sent to the main thread.
        /// </summary>
        private void SyncChatMemberList()
        {
            LogService.Log("Chat", ZString.Format("SyncChatMemberList:{0}", Id));
            // Drafts, non-live threads and empty rosters leave UserList untouched.
            if (IsDraft || !IsLive || Thread?.ThreadRoster.Roster == null || Thread.ThreadRoster.Roster.Count == 0)
            {
                return;
            }
            if (UserList == null)
            {
                UserList = new List<long>(Thread.ThreadRoster.Roster.Count);
            }
            else
            {
                UserList.Clear();
            }
            LogService.Log("Chat", ZString.Format("\tRoster Count:{0}", Thread.ThreadRoster.Roster.Count));
            foreach (var roster in Thread.ThreadRoster.Roster)
            {
                try
                {
                    // AddUserId also keeps a live DM's member list in step.
                    var value = string.IsNullOrEmpty(roster.Key.ExternalId) ? (long?)null : long.Parse(roster.Key.ExternalId);
                    if (value != null)
                    {
                        AddUserId(value.Value);
                    }
                    LogService.Log("Chat", ZString.Format("\tUserId:{0} - AuthLevel:{1}", value, roster.Value.AuthLevel));
                    Services.LibChatManager.ChatManager.GetOrCreateMember(roster.Key);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            if (OnUpdateAction != null)
            {
                new ActionTask(() => OnUpdateAction.AttemptInvoke(eUpdateType.Roster), "ChatThread").ExecuteOnMainThread();
            }
        }
        /// <summary>
        /// Returns the read cursor stored on the roster for the given chat id, or null when the id
        /// is empty or not found.
        /// </summary>
        private Cursor GetCursorData(string chatId)
        {
            if (string.IsNullOrEmpty(chatId))
            {
                return null;
            }
            foreach (var roster in Thread.ThreadRoster.Roster)
            {
                if (roster.Key.Id == chatId)
                {
                    return roster.Value.Cursor;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns null with no thread; otherwise the future completes with the cursor change task.
        /// </summary>
        private Future SetCursorPosition(long seq)
        {
            if (Thread == null)
            {
                return null;
            }
            LogService.Log("Chat", "Cursor sent");
            var task = Thread.CursorChangeAsync(seq);
            var future = Future<Thread>.Create();
            task.ContinueWith(OnTaskCompleteCallback, future);
            return future;
        }
        /// <summary>
        /// Moves the player's read cursor to the last Post, Join or Leave message, but only when no
        /// cursor is stored or it points elsewhere; for example, a stored TSN of 40 with a last
        /// message of 45 sends 45. A failure is only logged.
        /// </summary>
        private IEnumerator UpdateCursorPosition()
        {
            if (LastMessage == null)
            {
                yield break;
            }
            var chatId = Services.LibChatManager.GetPlayersChatId();
            var playerSavedPosition = GetCursorData(chatId);
            if (playerSavedPosition == null || playerSavedPosition.Tsn != LastMessage.Tsn)
            {
                LogService.Log("Chat", ZString.Format("Update Cursor Position: {0}", LastMessage.Tsn));
                var cursorTask = SetCursorPosition(LastMessage.Tsn);
                yield return new WaitUntil(() => cursorTask.IsDone);
                if (!cursorTask.IsSuccess)
                {
                    LibChatManager.LogFutureFailure("ChatThread : unable to set cursor position", cursorTask);
                }
            }
        }
        /// <summary>
        /// Members are resynced only when the roster task completed.
        /// </summary>
        private void OnRosterCompleteCallback(Task rosterTask, object future)
        {
            if (HandleTaskComplete(rosterTask, future))
            {
                SyncChatMemberList();
            }
        }
        private void OnThreadDataUpdatedCallback(Future future)
        {
            if (future.IsSuccess)
            {
                OnUpdateAction.AttemptInvoke(eUpdateType.GroupName);
            }
        }
        /// <summary>
        /// Drops HandleTaskComplete's result; used when no follow-up depends on success.
        /// </summary>
        private static void OnTaskCompleteCallback(Task chatTask, object future)
        {
            HandleTaskComplete(chatTask, future);
        }
        /// <summary>
        /// Returns true only on the completed path, after completing the future. A fault rejects
        /// the future with the task's exception, and a state object that is not a Future makes the
        /// method return false without touching it.
        /// </summary>
        private static bool HandleTaskComplete(Task task, object future)
        {
            var asyncResult = future as Future;
            if (asyncResult == null)
            {
                return false;
            }
            if (task.IsFaulted)
            {
                asyncResult.Reject(task.Exception);
            }
            else if (task.IsCompleted)
            {
                asyncResult.Complete();
                return true;
            }
            else if (task.IsCanceled)
            {
                asyncResult.AttemptCancel();
            }
            return false;
        }
        /// <summary>
        /// Returns the measured CellHeight plus padding for chat text, never less than 70; for
        /// example, a measured 40 plus 20 padding gives 60, which becomes 70.
        /// </summary>
        private static float CalculateSize(ChatCell_Message msgCell, string message, bool isChat)
        {
            var fontSize = isChat
                ? Services.LibChatManager.ChatSettings.ChatFontSize
                : Services.LibChatManager.ChatSettings.SystemFontSize;
            var width = msgCell.CellHeight(message, fontSize) +
                        (isChat ? ChatPaddingSize : 0);
            return Mathf.Max(70, width);
        }

        /// <summary>
        /// Returns a future only when a popup is shown, and null otherwise. For a DM the popup
        /// appears when the other user is blocked or no longer a friend, and confirming resolves
        /// Delete. For a group it appears when any member is blocked and the warning was not
        /// already accepted: yes resolves Success and records the acceptance, no resolves Blocked.
        /// </summary>
        private Future<eOpenThread> CheckForBlockedMember()
        {
            switch (ThreadType)
            {
                case ThreadType.DirectMessage:
                {
                    var userId = DirectMessageUsersId();
                    // An unknown other member skips the check.
                    if (userId == -1)
                    {
                        return null;
                    }
                    bool isBlocked = FriendsManager.IsBlocked(userId.ToString());
                    if (!isBlocked && FriendsManager.IsFriend(userId.ToString()))
                    {
                        return null;
                    }
                    Future<eOpenThread> dmFuture = Future<eOpenThread>.Create();
                    PopupController.Show(FriendShared.SetupPopup(
                        PopupDataFactory.eButtonType.Confirm,
                        isBlocked ? LocalisationKeys.ChatDmBlockedUser.Localise() : LocalisationKeys.ChatDmUnfriendUser.Localise(),
                        () => { dmFuture.Resolve(eOpenThread.Delete); })
                    );
                    return dmFuture;
                }
                case ThreadType.Group:
                {
                    if (UserList == null || UserList.Count == 0)
                    {
                        return null;
                    }
                    
                    bool anyBlocked = false;
                    foreach (var uid in UserList)
                    {
                        if (FriendsManager.IsBlocked(uid.ToString()))
                        {
                            anyBlocked = true;
                            break;
                        }
                    }
                    // An accepted warning suppresses the popup; once no member is blocked any
                    // longer, the record is removed so a later block warns again.
                    if (HasShownBlockedMessage())
                    {
                        if (!anyBlocked)
                        {
                            RemoveShownBlockedMessage();                    
                        }
                        return null;
                    }
                    
                    if (anyBlocked)
                    {
                        // Admins see different text in a taller popup, 550 rather than 450.
                        bool isAdmin = HasAdminRights(Services.User.UserID);
                        var groupFuture = Future<eOpenThread>.Create();
                        var popup = FriendShared.SetupPopup(
                        PopupDataFactory.eButtonType.NoYes,
                        isAdmin ? LocalisationKeys.ChatGroupBlockedUserAdmin.Localise() : LocalisationKeys.ChatGroupBlockedUser.Localise(),
                            () =>
                            {
                                groupFuture.Resolve(eOpenThread.Success);
                                SaveShownBlockedMessage();
                            },
                            () => { groupFuture.Resolve(eOpenThread.Blocked); });
                        popup.PreferedHeight = isAdmin ? 550 : 450;
                        PopupController.Show(popup);
                        return groupFuture;
                    }
                    break;
                }
                default:
                    break;
            }
            return null;
        }
        /// <summary>
        /// True only when the stored JSON parses and contains this thread's id.
        /// </summary>
        private bool HasShownBlockedMessage()
        {
            if (!PlayerPrefs.HasKey(BlockedPlayerPrefKey))
            {
                return false;
            }
            var data = PlayerPrefs.GetString(BlockedPlayerPrefKey).GetJsonData();
            return data?.ContainsKey(Id) ?? false;
        }
        /// <summary>
        /// Removes this thread's id, and deletes the whole key when the stored value does not parse
        /// or no ids remain.
        /// </summary>
        private void RemoveShownBlockedMessage()
        {
            if (!PlayerPrefs.HasKey(BlockedPlayerPrefKey))
            {
                return;
            }
            var data = PlayerPrefs.GetString(BlockedPlayerPrefKey).GetJsonData();
            if (data == null)
            {
                PlayerPrefs.DeleteKey(BlockedPlayerPrefKey);
                return;
            }
            data.Remove(Id);
            if (data.Count > 0)
            {
                PlayerPrefs.SetString(BlockedPlayerPrefKey, data.GetJsonString());
                PlayerPrefs.Save();
            }
            else
            {
                PlayerPrefs.DeleteKey(BlockedPlayerPrefKey);
            }
        }
        /// <summary>
        /// Adds this thread's id with the current server time in ticks as its value, starting a new
        /// dictionary when none is stored or it fails to parse.
        /// </summary>
        private void SaveShownBlockedMessage()
        {
            Dictionary<string, object> data = null;
            if (PlayerPrefs.HasKey(BlockedPlayerPrefKey))
            {
                data = PlayerPrefs.GetString(BlockedPlayerPrefKey).GetJsonData();
            }
            if (data == null)
            {
                data = new Dictionary<string, object>();
            }
            data.Add(Id, WebServices.ServerTime.Ticks);
            PlayerPrefs.SetString(BlockedPlayerPrefKey, data.GetJsonString());
            PlayerPrefs.Save();
        }
    }
}
