/*
 * Wraps one group's chat connection and turns its channel events into a flat list of scroller
 * rows: date headers, user headers, message cells and a history-request row. The constructor
 * builds the client, and ConnectToChannel subscribes to the channel named after the group id and
 * sets EventHolder, which every scroll builder reads. Channel callbacks raise a pending
 * UpdateType, and GenerateScrollData consumes it to pick a full rebuild, an append of new
 * messages, or a prepend of older history. ChatScrollData, FirstCell, LastCell, LastDate,
 * HistoryCell and ShowTimeStamp are state shared by those builders and AddMessage. AddMessage
 * relies on LastDate and LastCell to decide which header rows to insert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrunoMikoski.DebugTools;
using ChatClient;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using JetBrains.Annotations;
using Brivator.Utils;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;

namespace GARRAREX.Groups.Chat
{
    [DebuggableClass(SubTitle = "Group Chat related debug options")]
    public class GroupChatClient
    {
         /// <summary>
         /// Declaration order matters: OnEventUpdateReceived compares values with &gt;, so a
         /// pending Full outranks History, which outranks NewMessage.
         /// </summary>
         public enum UpdateType
        {
            None,
            NewMessage,
            History,
            Full
        }
        
        public event Action<eEventUpdate> ListenerConversation;
        public event Action<int> ListenerUnreadCount;
        public event Action<ChannelStatus> OnChannelStatusChange;
        public event Action<GroupChatMessage> OnChatMessagePressedEvent;

        // Constants //
        private const string FormatChannelID = "clans_{0}";
        /// <summary>
        /// Seconds between shown timestamps, so 300 is five minutes.
        /// </summary>
        private const long ShowTimeDelay = 300;

        // Private Variables //
        [NotNull] private GroupData Group { get; }
        [NotNull] private GroupsConfig Config { get; }
        [NotNull] private Client Client { get; }
         
        // Public Variables // 
        public ChannelEventHolder EventHolder { get; private set; }
        /// <summary>
        /// Stays Shutdown until the channel's status callback reports otherwise.
        /// </summary>
        public ChannelStatus ChannelStatus { get; private set; } = ChannelStatus.Shutdown;

        [NotNull] private GroupChatLogger Logger { get; }
        private bool IsDeveloper { get; }

        // Helpers //
        public bool IsAvailable => ChannelStatus == ChannelStatus.Connected;
        private ChatColours ChatColours { get; set; }
        /// <summary>
        /// Starts at Full so the first generation builds every row.
        /// </summary>
        private UpdateType UpdateChatData { get; set; } = UpdateType.Full;
        /// <summary>
        /// With no list built yet the answer is Full whatever update is pending.
        /// </summary>
        public UpdateType GetUpdateType => ChatScrollData == null ? UpdateType.Full : UpdateChatData;
        /// <summary>
        /// Passed to CalculateCellSize when measuring message cells.
        /// </summary>
        public GroupChatMessage DummyMessage { private get; set; }
        /// <summary>
        /// When false, message cells get no press action.
        /// </summary>
        public bool IsChatReportingAllowed { private get; set; }
        
        /// <summary>
        /// Null means never built or cleared, which differs from an empty list.
        /// </summary>
        private List<iSingleCellInformation> ChatScrollData { get; set; }
        private GroupChatMessageCell FirstCell { get; set; }
        private GroupChatMessageCell LastCell { get; set; }
        private GroupChatDateCell LastDate { get; set; }
        private GroupChatHistoryCell HistoryCell { get; set; }
        /// <summary>
        /// Messages later than this show their time. AddMessage sets it to a message's time plus
        /// ShowTimeDelay.
        /// </summary>
        private DateTime ShowTimeStamp { get; set; }

        /// <summary>
        /// Builds the client with TokenProvider but does not connect; ConnectToChannel does that.
        /// </summary>
        public GroupChatClient(GroupData groupData, GroupsConfig config)
        {
            Group = groupData;
            Config = config;

            IsDeveloper = Services.User.DeveloperAccount || Services.User.DebugClient;
            Logger = new GroupChatLogger(new ChatLogger(IsDeveloper));
            Logger.Log(LogLevel.Debug, "Creating Default Client");
            Client = Client.CreateDefaultClient(Logger, Config.ChatConfig.Endpoint, TokenProvider);

            DebugRegister(); 
        }
        
        
        /// <summary>
        /// Shuts the channel before the client; leaveGroup is passed to the channel shutdown.
        /// </summary>
        public async UniTask Shutdown(bool leaveGroup)
        {
            Logger.Log(LogLevel.Debug, "Shutdown called");
            DebugUnregister();

            if (EventHolder != null)
            {
                Logger.Log(LogLevel.Debug, "Shutdown - shutdown Channel");
                await EventHolder.Shutdown(leaveGroup);
                EventHolder = null;
            }

            if (Client != null)
            {
                Logger.Log(LogLevel.Debug, "Shutdown - shutdown Client");
                await Client.ShutdownAsync();
            }

            // Set directly, so OnChannelStatusChange is not raised for this change.
            ChannelStatus = ChannelStatus.Shutdown;
        }


        public async UniTask ConnectToChannel()
        {
            string channelId = ZString.Format(FormatChannelID, Group.Id);
            Logger.Log(LogLevel.Debug, ZString.Format("GroupChatClient - ConnectToChannel: {0}", channelId));
            
            IChannel channel = null;
            // If creating the channel or hooking its status handler throws, a created channel is
            // shut down, the error is logged and EventHolder is left as it was.
            try
            {
                channel = Client.CreateChannel(channelId);
                channel.StatusChangedAsync += ChannelOnStatusChangedAsync;
            }
            catch (Exception exc)
            {
                if (channel != null) 
                    await channel.ShutdownAsync();
                Logger.Log(LogLevel.Error, "Error: unable to create channel", exc); 
                return;
            }
            
            // The sub-logger's prefix is "ChannelEventHolder=" because the null value interpolates
            // as empty.
            EventHolder = new ChannelEventHolder(channel, Logger.AddField("ChannelEventHolder", null), OnEventUpdateReceived, OnUnreadCountChange);
            await EventHolder.ChannelSubscribeAsync();
            
            Logger.Log(LogLevel.Debug, ZString.Format(" ConnectToChannel - ChannelStatus: {0}", ChannelStatus)); 
            // Waits with no timeout for the status callback to report Connected; Initialise runs
            // only after that.
            await UniTask.WaitUntil(() => ChannelStatus == ChannelStatus.Connected);
            Logger.Log(LogLevel.Debug, ZString.Format(" ConnectToChannel - ChannelStatus: {0}", ChannelStatus));
            await EventHolder.Initialise();
        } 
        
        /// <summary>
        /// Called by the client when it needs a token; returns the session JWT current at that
        /// moment.
        /// </summary>
        private string TokenProvider()
        {
            Logger.Log(LogLevel.Debug, "requesting jwt session token");
            return WebServices.Session.JWTSessionToken;
        }
        
        /// <summary>
        /// The lock makes the compare-and-set atomic, so a repeated status notifies listeners only
        /// once. Listeners are then invoked after switching to the main thread.
        /// </summary>
        private System.Threading.Tasks.Task ChannelOnStatusChangedAsync(ChannelStatusChangedEventArgs statusArg)
        {
            Logger.Log(LogLevel.Debug, ZString.Format("ChannelOnStatusChangedAsync: {0}", statusArg.Status));
                
            lock (this)
            {
                if (ChannelStatus == statusArg.Status)
                    return System.Threading.Tasks.Task.CompletedTask;
                ChannelStatus = statusArg.Status;
            }
            // Fire and forget, so the returned task completes without waiting for listeners.
            InvokeChannelStatus().Forget();
            return System.Threading.Tasks.Task.CompletedTask;
        }
        
        private async UniTask InvokeChannelStatus()
        {
            await UniTask.SwitchToMainThread();
            // Reads ChannelStatus when it runs, which may already differ from the status that
            // triggered it.
            OnChannelStatusChange.AttemptInvoke(ChannelStatus);
        }
        
        /// <summary>
        /// The pending type only moves upward; with History pending, an arriving NewMessage leaves
        /// it at History. Listeners still get the raw event.
        /// </summary>
        private void OnEventUpdateReceived(eEventUpdate eventUpdate)
        {
            Logger.Log(LogLevel.Debug, ZString.Format("OnEventUpdateReceived - History Request:{0}", eventUpdate));
            var updateType = GetUpdateTypeFromEvent(eventUpdate);

            if (updateType > UpdateChatData)
            {
                UpdateChatData = updateType;
            }

            ListenerConversation.AttemptInvoke(eventUpdate);
        }

        private void OnUnreadCountChange()
        {
            ListenerUnreadCount.AttemptInvoke(EventHolder.GetUnreadCount());
        }
        
        /// <summary>
        /// Nulling the list makes the next GetUpdateType report Full.
        /// </summary>
        public void ClearScrollData()
        {
            FirstCell = null;
            LastCell = null;
            LastDate = null;
            HistoryCell = null;
            ChatScrollData = null;
        }
        
        /// <summary>
        /// Re-measures only message cells whose RefreshMessage reports a change. Returns the same
        /// list instance, or null if none has been built.
        /// </summary>
        public List<iSingleCellInformation> RefreshScrollData()
        {
            if (ChatScrollData == null)
                return null;
            if (ChatScrollData.Count == 0)
                return ChatScrollData;
            
            foreach (var scrollDatum in ChatScrollData)
            {
                if (scrollDatum is GroupChatMessageCell messageCell)
                {
                    if(messageCell.RefreshMessage()) 
                        messageCell.CalculateCellSize(DummyMessage);
                }
            }
                
            return ChatScrollData;
        }
        
        /// <summary>
        /// Waits a frame, then snapshots the pending type and resets it before building. Updates
        /// that arrive during the build are therefore kept for the next call.
        /// </summary>
        public async UniTask<List<iSingleCellInformation>> GenerateScrollData()
        {
            await UniTask.DelayFrame(1, PlayerLoopTiming.Update);
            var getUpdateType = GetUpdateType;
            LogService.Log(ZString.Format("Chat Updated - {0}", getUpdateType));
            UpdateChatData = UpdateType.None;

            return getUpdateType switch 
            {
                UpdateType.None       => ChatScrollData,
                UpdateType.Full       => await GenerateChatDataFull(),
                UpdateType.History    =>  await GenerateChatDateHistory(),
                UpdateType.NewMessage => await GenerateChatDataNewMessage(),
                _ => throw new ArgumentOutOfRangeException()
            }; 
        }
        
       /// <summary>
       /// Events come first, then the message trackers appended after them. Header state is reset
       /// and one message is laid out per frame; the history row then goes on top and the last seen
       /// event is marked.
       /// </summary>
       private async UniTask<List<iSingleCellInformation>> GenerateChatDataFull()
        {
            var messages = EventHolder.GetEvents;
            messages.AddRange(EventHolder.MessageTrackers);
            // Capacity is at least 20: 35 messages gives 35, 5 gives 20.
            ChatScrollData = new List<iSingleCellInformation>(messages.Count > 20 ? messages.Count : 20);
            
            // With no messages the empty list returns without a history row or SetLastSeenEvent.
            if (messages.Count == 0)
                return ChatScrollData;
                        
            HistoryCell = null;
            LastDate = null;
            LastCell = null;
            ShowTimeStamp = new DateTime();
            foreach (var messageEvent in messages)
            {
                await UniTask.DelayFrame(1, PlayerLoopTiming.Update);
                AddMessage(messageEvent);
            }
            
            AddHistoryRequest();
            EventHolder.SetLastSeenEvent();
            return ChatScrollData;
        }
        
        /// <summary>
        /// Tracker cells are removed and the trackers re-appended to the events, so they are laid
        /// out again after the newest received messages.
        /// </summary>
        private async UniTask<List<iSingleCellInformation>> GenerateChatDataNewMessage()
        {
            if (ChatScrollData == null)
                return await GenerateChatDataFull();

            var messages = EventHolder.GetEvents;
            
            // Remove Sent Messages
            RemoveTrackerMsgCells();
            messages.AddRange(EventHolder.MessageTrackers);
            
            // New Messages
            LastDate = FindLastCell<GroupChatDateCell>();
            // Looked up after tracker cells are removed, so LastCell is the newest remaining
            // message row. LastDate keeps same-day messages from getting a new date header.
            LastCell = FindLastCell<GroupChatMessageCell>();
            var skipMessages = LastCell != null;
            // SkipWhile yields from LastCell's event onward, and the flag drops that first item.
            // With events A,B,C,D and LastCell on B, only C and D are added. With no LastCell
            // every event is added; if LastCell's event is absent nothing is.
            var newMessages = messages.SkipWhile(msg => skipMessages && msg != LastCell.Event);

            foreach (var messageEvent in newMessages)
            {
                if (skipMessages)
                {
                    skipMessages = false;
                    continue;
                }
                AddMessage(messageEvent);
                await UniTask.DelayFrame(1, PlayerLoopTiming.Update);
            }

            EventHolder.SetLastSeenEvent();
            return ChatScrollData;
        }
        
        /// <summary>
        /// Builds rows for events older than the current first message into a new list and appends
        /// the old rows after them. It then drops a duplicate date or user header at the seam,
        /// re-adds the history row and runs a new-message pass.
        /// </summary>
        private async UniTask<List<iSingleCellInformation>> GenerateChatDateHistory()
        {
            if (ChatScrollData == null)
                return await GenerateChatDataFull();

            if (HistoryCell != null)
            {
                ChatScrollData.Remove(HistoryCell);
                HistoryCell = null;
            }
                
            var messages = EventHolder.GetEvents;
            // Reset so the older block's first message starts its own timestamp spacing.
            ShowTimeStamp = new DateTime();
            
            // Clear First items
            var firstDate = FindFirstCell<GroupChatDateCell>();
            var firstUser = FindFirstCell<GroupChatUserCell>();

            // Find New messages
            LastDate = null;
            LastCell = null;
            FirstCell = FindFirstCell<GroupChatMessageCell>();
            var currentScrollData = ChatScrollData;
            ChatScrollData = new List<iSingleCellInformation>(20);
            // Events before the first message row's event: with X,Y,A,B and FirstCell on A, this
            // yields X and Y.
            var newMessages = messages.TakeWhile(obj => obj != FirstCell.Event);

            // Add New messages
            foreach (var messageEvent in newMessages)
            {
                AddMessage(messageEvent);
                await UniTask.DelayFrame(1, PlayerLoopTiming.Update);
            }
            
            // Merge Cells
            var lastUser = FindLastCell<GroupChatUserCell>();
            ChatScrollData.AddRange(currentScrollData);
            
            // LastDate is the newest date header among the older rows; if it is the same calendar
            // day as the old first header, that old header is dropped.
            if (LastDate != null && !IsNewDay(firstDate.DateTime, LastDate.DateTime))
            {
                ChatScrollData.Remove(firstDate);
            }
            
            // When the older block ends with the same sender as the old block's first user header,
            // that header is redundant.
            if(lastUser != null && firstUser != null && firstUser.Person.UserID == lastUser.Person.UserID) 
            {
                ChatScrollData.Remove(firstUser);
            }

            AddHistoryRequest();
            // A message that came in as the older ones loaded follows the last one shown.
            return await GenerateChatDataNewMessage();
        }

        private void OnMessagePressed(GroupChatMessage message)
        {
            OnChatMessagePressedEvent.AttemptInvoke(message);
        }
        
        private async UniTask RequestHistoricalEvents()
        {
            await EventHolder.RequestHistoricalEvents();
        }
        
        /// <summary>
        /// Adds a date header when the calendar day changes. Skips events whose UserID is not an
        /// integer, though their date header may already be added. For other users it adds a user
        /// header when the sender changes, and it flags the time after a five-minute gap.
        /// </summary>
        private void AddMessage(IEvent messageEvent)
        {
            var timeStamp = messageEvent.Root.Timestamp;

            if (LastDate == null || IsNewDay(LastDate.DateTime, timeStamp))
            {
                LastDate = new GroupChatDateCell(timeStamp);
                ChatScrollData.Add(LastDate);
            }

            if (!int.TryParse(messageEvent.Root.UserID, out var userId))
            {
                return;
            }

            var deleted = messageEvent is MessageEvent { Deleted: true };
            var chatMsg = new GroupChatMessageCell(messageEvent)
            {
                BubbleColor = GetChatColor(userId),
                ShowEllipsis = Config.ChatConfig.ShowEllipsis,
                ButtonAction = IsChatReportingAllowed && !deleted ? OnMessagePressed : null
            };

            // The player's own messages never get a user header; only the first message of a fresh
            // build shows its time.
            if (chatMsg.IsPlayer)
            {
                if (LastCell == null)
                {
                    ShowTimeStamp = timeStamp.AddSeconds(ShowTimeDelay);
                    chatMsg.ShowTime = true;
                }
            }
            else if (LastCell == null || LastCell.UserId != chatMsg.UserId)
            {
                ShowTimeStamp = timeStamp.AddSeconds(ShowTimeDelay); // Time Delay Between Messages
                ChatScrollData.Add(new GroupChatUserCell(GroupData.GetPerson(userId), messageEvent.Root.Timestamp.TotalSeconds()));
            }

            if (chatMsg.GetTimeStamp() > ShowTimeStamp)
            {
                var timeUpdate = messageEvent.Root.Timestamp;
                ShowTimeStamp = timeUpdate.AddSeconds(ShowTimeDelay); // Time Delay Between Messages
                chatMsg.ShowTime = true;
            }

            chatMsg.CalculateCellSize(DummyMessage);
            ChatScrollData.Add(chatMsg);

            // FirstCell keeps the first message added since it was last set to null.
            FirstCell ??= chatMsg;
            LastCell = chatMsg;
        }

        /// <summary>
        /// Only offered while the event holder allows more history and is not already loading.
        /// Index 0 makes it the top row.
        /// </summary>
        private void AddHistoryRequest()
        {
            if (!EventHolder.AllowHistoricalRequest || EventHolder.LoadingHistoricalEvents)
                return;
            
            HistoryCell = new GroupChatHistoryCell(RequestHistoricalEvents);
            ChatScrollData.Insert(0, HistoryCell);
        }
        
        #region Helpers

        /// <summary>
        /// Compares calendar parts rather than elapsed time, so 23:59 and 00:01 on the next day
        /// count as a new day.
        /// </summary>
        private static bool IsNewDay(DateTime dateTimeA, DateTime dateTimeB)
        {
            return dateTimeA.Year != dateTimeB.Year || dateTimeA.Month != dateTimeB.Month ||dateTimeA.Day != dateTimeB.Day;
        }
        
        /// <summary>
        /// Cycles the configured presets by user id: with 8 presets, user 19 gets preset 3. Presets
        /// are cached once found; if missing, white is returned and the lookup retries next call.
        /// </summary>
        private Color GetChatColor(long index)
        {
            if (ChatColours == null)
            {
                if (!Services.Configuration.GetValue("ChatColours", out ChatColours colors))
                    return Color.white;
                ChatColours = colors;
            }
            return ChatColours.presets[index % ChatColours.presets.Length].ParseColor();
        }
        
        /// <summary>
        /// Returns default (null for these cell classes) when the list is null, empty or has no
        /// item of type T.
        /// </summary>
        private T FindFirstCell<T>()
        {
            if (ChatScrollData == null || ChatScrollData.Count == 0)
                return default;
            
            foreach (var scrollDatum in ChatScrollData)
            {
                if (scrollDatum is T value)
                    return value;
            }

            return default;
        }
        
        private T FindLastCell<T>()
        {
            if (ChatScrollData == null || ChatScrollData.Count == 0)
                return default;

            // Scans from the end so the newest row of type T is returned.
            for (int i = ChatScrollData.Count - 1; i >= 0; i--)
            {
                var scrollDatum = ChatScrollData[i];
                if (scrollDatum is T value)
                    return value;
            }
            
            return default;
        }
        
        private void RemoveTrackerMsgCells()
        {
            if (ChatScrollData == null || ChatScrollData.Count == 0)
                return;
            
            // Walks backwards so RemoveAt does not shift rows not yet visited.
            for (int i = ChatScrollData.Count - 1; i >= 0; i--)
            {
                if (ChatScrollData[i] is GroupChatMessageCell { Event: SentMessageTracker })
                {
                    ChatScrollData.RemoveAt(i);
                }
            }
        }
        
        /// <summary>
        /// RefreshEvents maps to None, so it changes no rows; SentMessage and ReceivedEvent both
        /// append.
        /// </summary>
        private static UpdateType GetUpdateTypeFromEvent(eEventUpdate eventUpdate)
        {
            return eventUpdate switch
            {
                eEventUpdate.None or 
                    eEventUpdate.RefreshEvents        => UpdateType.None,
                eEventUpdate.SentMessage or 
                    eEventUpdate.ReceivedEvent => UpdateType.NewMessage,
                eEventUpdate.Historical            => UpdateType.History,
                eEventUpdate.Full                  => UpdateType.Full,
                _                                  => throw new ArgumentOutOfRangeException(nameof(eventUpdate), eventUpdate, null)
            };
        }
        #endregion       

        #region Debug

        private void DebugRegister()
        {
            DebugPanel.RegisterDebuggable(this);
        }
        
        private void DebugUnregister()
        {
            DebugPanel.UnregisterDebuggable(this);
        }
        
        /// <summary>
        /// Exposed on the debug panel; forwards to the event holder's delete hack.
        /// </summary>
        [DebuggableMethod(Path = "Deleted Event Message")]
        private void DeletedEventMessage()
        {
            EventHolder.HackDeleteRandomMessage();
        }
        #endregion
    }
}
