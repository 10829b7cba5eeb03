/*
 * Routes a chat client's traffic between a host-supplied Transport and the thread, user and roster
 * objects. Outgoing requests go through SendMessage, which retries, parses the protobuf Response
 * and turns error codes into events or thread leaves; VerifyUserAsync, SendLanguagesPayloadAsync,
 * Reconnect and Ping build on it. Incoming bytes go through HandlePacket, which resolves the
 * event's thread, adds it to the user's itinerary if it is missing, and dispatches to a per-event
 * handler that updates the Thread and raises events through LibChatEventSubscriptionRouter.
 * SessionData.UserId is shared state that the incoming handlers compare against to spot changes to
 * the session user itself, so it must be set before events arrive, either by VerifyUserAsync or by
 * the cache load that VerifyUserAsync triggers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Google.Protobuf;
using LibChat.API;
using LibChat.Caching;
using GARRAREX.LibChat.Payload;
using Chat.Api;
using Chat.Api.Pub;
using Chat.Api.Pub.Service;
using Chat.Obj;
using LibChat.Extensions;
using ThirdParty.LibChat.Extensions;
using ThirdParty.LibChat.API.Messages.MessageDataStructureConversions;
using ThirdParty.LibChat.API.Events.EventTypes.Events;
using LibChat.API.SimpleEvents;
using Thread = LibChat.API.Thread;
using User = LibChat.API.User;

namespace LibChat
{
        public class LibChatConnection : ILibChatConnection
        {
                private readonly Random DEBUG_CHEAT_RANDOM = new Random();

                /// <summary>
                /// Per request type, the send times seen in the last ten seconds, kept by
                /// DumpMessageTypeRate; each call prunes older entries from every list.
                /// </summary>
                private Dictionary<Request.RequestOneofCase, List<DateTime>> timeDump = new Dictionary<Request.RequestOneofCase, List<DateTime>>();
                
                private const bool DEBUG_TSN_DROP_ENABLED = false;
                private const bool DEBUG_FLOODING_ENABLED = false;

                public API.Info Info { get; }

                public Transport ClientTransport { get; }
                public LibChatOptions Options { get; }

                public Logging Logging { get; }

                public ChatCacheProvider ChatCacheProvider { get; }

                public SessionData SessionData { get; }

                public Threads Threads { get; }

                public User User { get; }

                public Users Users { get;  }

                /// <summary>
                /// Construction order matters: SessionData exists before the cache-backed
                /// components, ChatUser receives the cache before User is built, and User and
                /// Threads need each other, so User is created first, passed into Threads, and then
                /// given Threads through InjectThreads. The += adds ReceiveMessage to the handlers
                /// of the transport's SendMessage delegate.
                /// </summary>
                internal LibChatConnection(ConnectionFactory connectionFactory)
                {
                        //Constructing Transport layer from connection factory
                        Transport transport = connectionFactory.Transport;
                        //Subscribing to a sender proxy function
                        transport.SendMessage += ReceiveMessage;

                        //Constructing public API components
                        Info = new API.Info(this);
                        SessionData = new SessionData(this);

                        //Constructing internal provdiers and handlers
                        Options = connectionFactory.Options;
                        Logging = new Logging(connectionFactory.Options.LogCallback, connectionFactory.Options.Verbose);
                        ClientTransport = connectionFactory.Transport;
                        ChatCacheProvider = connectionFactory.Options.ChatCacheProvider;

                        ChatUser.InjectCache(ChatCacheProvider);
                        User = new User(this, Options, ChatCacheProvider);
                        Threads = new Threads(this, ChatCacheProvider, SessionData, Info, Logging, Options, connectionFactory.Transport, User);

                        User.InjectThreads(Threads);
                        Users = new Users(this, ChatCacheProvider);
                }

                /// <summary>
                /// Bytes that fail to parse are logged and dropped, and packets without an Event
                /// are ignored, so bad input never throws out of this method. Events are dropped
                /// before any thread lookup when none of the six event bodies carries a thread id,
                /// or when that id is empty.
                /// </summary>
                public async Task HandlePacket(byte[] b)
                {
                        Packet packet;
                        try
                        {
                            packet = Packet.Parser.ParseFrom(b);
                        } 
                        catch (Exception e)
                        {
                            Logging.LogMessage(Logging.LogLevel.Error, e.Message);
                            return;
                        }

                        if (packet.Event is null)
                                return;

                        var chatEvent = packet.Event;

                        EventType type = chatEvent.DiscernEventType();
                        Logging.LogMessage(Logging.LogLevel.Info, $"Received event: {type}");

                        // The ?? chain takes the thread id from the first non-null body in this
                        // fixed order and falls back to an empty string.
                        string? threadId = chatEvent.Delivery?.ThreadId ??
                                          chatEvent.Typing?.ThreadId ??
                                          chatEvent.CursorChange?.ThreadId ??
                                          chatEvent.NewPost?.ThreadId ??
                                          chatEvent.RosterChange?.ThreadId ??
                                          chatEvent.ThreadChange?.ThreadId ?? "";

                        if (string.IsNullOrEmpty(threadId)) return;

                        // Becomes true only when a roster change removes the session user
                        // (SessionData.UserId); additions, or removals of other users, leave it
                        // false. The flag is passed on to GetThreadAsync.
                        bool userRemovalEvent = chatEvent.RosterChange is not null;
                        if (userRemovalEvent)
                        {
                                userRemovalEvent = false;
                                for (int i = 0; i < chatEvent.RosterChange.Changes.Count; i++)
                                        if (chatEvent.RosterChange.Changes[i].ChangeCase == Event.Types.RosterChange.Types.Change.ChangeOneofCase.Removed &&
                                          chatEvent.RosterChange.Changes[i].UserId == SessionData.UserId)
                                        {
                                              userRemovalEvent = true;
                                              break;
                                        }
                        }

                        //Attempt to find thread in open threads.
                        Thread thread = await Threads.GetThreadAsync(threadId, userRemovalEvent);
                        if (thread is null)
                                return; 

                        //If a user is in a thread but this library doesn't know about it yet, add the thread to the itinerary.
                        if (!User.Itinerary.ContainsKey(thread.Id))
                        {
                                // The synthetic RosterChangeEvent announces the session user as a
                                // User-level member. It is skipped for roster-change events
                                // because HandleRosterChangeEvent raises its own event from the
                                // real change list.
                                User.Itinerary.Add(thread.Id, thread);
                                //Do not emit roster changed event if it is about adding the user
                                if (type != EventType.RosterChange)
                                {
                                    LibChatEventSubscriptionRouter.TriggerEvent(new RosterChangeEvent(thread.Id, EventType.RosterChange, new Dictionary<string, AuthLevel>{{SessionData.UserId, AuthLevel.User}}, new List<string>()));
                                }
                        }

                        // Event types outside these six cases fall through the switch with no
                        // action.
                        switch (type)
                        {
                                case EventType.Delivery:
                                        await HandleDeliveryEvent(chatEvent, thread);
                                        break;
                                case EventType.Typing:
                                        HandleTypingEvent(chatEvent, thread);
                                        break;
                                case EventType.CursorChange:
                                        await HandleCursorChange(chatEvent, thread);
                                        break;
                                case EventType.NewPost:
                                        if (chatEvent.NewPost == null)
                                        {
                                            Logging.LogMessage(Logging.LogLevel.Error,$"The e.NewPost variable was null when trying to handle a new post");
                                            break;
                                        }
                                        HandleNewPost(chatEvent.NewPost.NewPosts, thread);
                                        break;
                                case EventType.RosterChange:
                                        await HandleRosterChangeEvent(chatEvent, thread);
                                        break;
                                case EventType.ThreadChange:
                                        HandleThreadChange(thread);
                                        break;
                        }
                }
                
                private void HandleThreadChange(Thread thread)
                {
                    LibChatEventSubscriptionRouter.TriggerEvent(new ThreadChangeEvent(thread.Id, EventType.ThreadChange));
                }

                /// <summary>
                /// The post count is updated before the event fires, so listeners see the new count
                /// on the thread.
                /// </summary>
                private void HandleNewPost(ulong newPosts, Thread t)
                {
                    t.UpdateNewPostCount(newPosts);

                    // Updated is stamped from the transport's server clock in nanoseconds since
                    // the Unix epoch: milliseconds times 1,000,000, so 1,700,000,000,000 ms
                    // becomes 1.7e18, which still fits in a ulong.
                    t.Updated = (ulong)(new DateTimeOffset(ClientTransport.GetServerTime.Invoke()).ToUnixTimeMilliseconds() * 1000000);

                    LibChatEventSubscriptionRouter.TriggerEvent(new NewPostEvent(t.Id, EventType.NewPost, null, newPosts));
                }

                private async Task HandleCursorChange(Event e, Thread thread)
                {
                    await thread.HandleCursorChangeNotification(e.CursorChange.UserId, e.CursorChange.Cursor);
                }

                private void HandleTypingEvent(Event e, Thread t)
                {
                        t.HandleTypingNotification(e.Typing.UserId);
                }

                /// <summary>
                /// Converts the messages one at a time, awaiting each, so the output order matches
                /// the input order; HandleDeliveryEvent relies on this after it sorts.
                /// </summary>
                private async Task<List<BaseMessage>> ConvertToInternalListOfMessages(List<Chat.Obj.Message> messages)
                {
                        List<BaseMessage> convertedMessageList = new List<BaseMessage>();

                        foreach (Chat.Obj.Message protoMessage in messages)
                        {
                                convertedMessageList.Add(
                                await MessageConversions.ConvertToInternalMessage(protoMessage)
                                );
                        }

                        return convertedMessageList;
                }

                /// <summary>
                /// Messages are sorted by TSN in descending order, so TSNs 5, 3, 4 become 5, 4, 3.
                /// The newest message is assimilated first, and the oldest is the one flagged as
                /// last. messages.Last() needs a non-empty delivery; with no messages it throws
                /// InvalidOperationException.
                /// </summary>
                private async Task HandleDeliveryEvent(Event e, Thread thread)
                {
                        var sortedList = e.Delivery.Messages.ToList();
                        // Sort the messages backwards based on TSN
                        sortedList.Sort((x, c) => c.Tsn.CompareTo(x.Tsn));

                        var messages = await ConvertToInternalListOfMessages(sortedList);

                        InsertSkipMessages(messages);

                        thread.ThreadHistory.InvokeDeliveryEvent = false;
                        BaseMessage lastMessage = messages.Last();

                        foreach (BaseMessage message in messages)
                        {
                            bool isLastMessage = message == lastMessage;
                            // A false return from AssimilateMessage stops the loop. The older
                            // messages after it in the list are then not assimilated and raise no
                            // roster events.
                            if (await thread.AssimilateMessage(message, isLastMessage) == false)
                            {
                                Logging.LogMessage(Logging.LogLevel.Info, $"LibChat : We stopped fetching: was it the last message : {isLastMessage}", true);
                                break;
                            }
                            
                            // ShouldEmitRosterChange also advances RosterLastChanged. Within one
                            // delivery, only a message newer than every roster change seen so far
                            // emits. Because the list is newest-first, a Join at time 100 followed
                            // by a Leave at time 90 emits only the Join.
                            if (ShouldEmitRosterChange(message, thread))
                            {
                                var convertedMessage = (message as API.Message);
                                var userId = convertedMessage?.User.Id;
                                var addedDictionary = new Dictionary<string, AuthLevel>();
                                // Only a Join that carries an AuthLevel fills the added map. An
                                // AuthChange message updates the roster with empty added and
                                // removed collections.
                                if (convertedMessage is JoinMessage
                                    { MessageType: MessageType.Join, AuthLevel: not null } joinMessage)
                                {
                                    addedDictionary.TryAdd(userId, joinMessage.AuthLevel.Value);
                                }

                                // The removed list holds the sender only for a Leave. The
                                // message's own TSN is passed along with the changes.
                                await thread
                                    .ThreadRoster.UpdateRoster(
                                        message.MessageType != MessageType.Leave
                                                    ? new List<string>()
                                                    : new List<string>([userId]),
                                                addedDictionary,
                                                message.Tsn);
                                // Unlike HandleRosterChangeEvent, this event gets null rather than
                                // an empty collection for the side that does not apply: added is
                                // set only for Join, and removed only for Leave.
                                LibChatEventSubscriptionRouter.TriggerEvent(
                                        new RosterChangeEvent(thread.Id,
                                        EventType.RosterChange,
                                        message.MessageType == MessageType.Join ? addedDictionary : null, message.MessageType == MessageType.Leave
                                            ? new List<string>([userId])
                                            : null));
                            }
                        }
                }

                //Here we insert placeholder skip message objects for gaps that were too small to request the server to resend.
                private static void InsertSkipMessages(List<BaseMessage> cm)
                {
                        // A Skip message with TSN T and Count N gets placeholders for T+1 to
                        // T+N-1, so together with the original it covers T to T+N-1. Each insert
                        // goes at index i, ahead of the previous one, which keeps the newest-first
                        // order. For T=10 and N=3, [Skip10] becomes [12, 11, Skip10]; pos ends on
                        // Skip10 and i++ moves past it, so inserted placeholders are not
                        // revisited. A Count of 0 or 1 inserts nothing.
                        for (int i = 0; i < cm.Count; i++)
                        {
                                if (cm[i].MessageType == MessageType.Skip)
                                {
                                        // The cast assumes every Skip entry is an API.Message; any
                                        // other BaseMessage type would throw InvalidCastException
                                        // here.
                                        long currentTsnCount = (cm[i].Tsn + ((API.Message)cm[i]).Count);
                                        var pos = i;
                                        for (long j = cm[i].Tsn + 1; j < currentTsnCount; j++)
                                        {
                                                cm.Insert(i, new API.Message { Tsn = j, MessageType = MessageType.Skip });
                                                pos++;
                                        }
                                        i = pos;
                                }
                        }
                }

                /// <summary>
                /// Returns true only for Leave, Join or AuthChange API.Message instances whose At
                /// time is later than RosterLastChanged, and it records that time as a side effect.
                /// Calling it twice for the same message therefore returns true at most once.
                /// </summary>
                private bool ShouldEmitRosterChange(BaseMessage message, Thread t)
                {
                    if (message is API.Message convertedMessage)
                    {
                        switch (convertedMessage.MessageType)
                        {
                            case MessageType.Leave:
                            case MessageType.Join:
                            case MessageType.AuthChange:
                                var messageTime = ((ulong)convertedMessage.At).ToDateTime();
                                if (messageTime > t.ThreadRoster.RosterLastChanged)
                                {
                                    t.ThreadRoster.RosterLastChanged = messageTime;
                                    return true;
                                }

                                break;
                        }
                    }

                    return false;
                }

                /// <summary>
                /// Splits the change list into an added map (user id to AuthLevel) and a list of
                /// removed ids. A duplicate added id within one event makes Dictionary.Add throw,
                /// and an unknown change case throws ArgumentOutOfRangeException. Either one aborts
                /// the handler before any roster update.
                /// </summary>
                private async Task HandleRosterChangeEvent(Event e, Thread thread)
                {
                        var added = new Dictionary<string, AuthLevel>();
                        var removedIds = new List<string>();
                        Logging.LogMessage(Logging.LogLevel.Info, $"RosterChangeEvent: There was a roster change event with the changes count {e.RosterChange.Changes.Count}");

                        for (int i = 0; i < e.RosterChange.Changes.Count; i++)
                        {
                                switch (e.RosterChange.Changes[i].ChangeCase)
                                {
                                        case Event.Types.RosterChange.Types.Change.ChangeOneofCase.None:
                                                break;
                                        case Event.Types.RosterChange.Types.Change.ChangeOneofCase.Added:
                                                added.Add(e.RosterChange.Changes[i].UserId, e.RosterChange.Changes[i].Added.Auth.ConvertToAuthLevel());
                                                break;
                                        case Event.Types.RosterChange.Types.Change.ChangeOneofCase.Removed:
                                                removedIds.Add(e.RosterChange.Changes[i].UserId);
                                                break;
                                        default:
                                                throw new ArgumentOutOfRangeException();
                                }
                        }

                         //If the roster has not been fetched, add the currently removed users to the cache
                         //so the roster is accurate to how the data is sent to the user from the server
                        if (removedIds.ToList().Any() && !thread.ThreadRoster.RosterBeenFetched)
                        {
                            thread.ThreadRoster.RemovedUsersBeforeRosterBeenFetched.AddRange(removedIds);
                        }

                        // The roster update is tagged with the thread history's _highPrimaryTsn
                        // rather than a per-message TSN.
                        await thread.ThreadRoster.UpdateRoster(removedIds, added, thread.ThreadHistory._highPrimaryTsn);
                        //Here we need to first handle the group and DM creation removal flows. There is a case where we have all pending chats awaiting either creation (DM) or full roster (Group) fetch, 
                        //We need to check added/removed for all the chats and remove them from the removal dictionaries. 

                        
                        if (added.ContainsKey(SessionData.UserId))
                        {
                                //DM Creation Flow is the latter.
                                if (thread.ThreadType == ThreadType.DirectMessage && thread.DirectMessageMemberChatIds is not null)
                                {
                                      // For a DM, the other member's id is looked up in
                                      // Threads.DMCreateIds. The entry is filled with this thread
                                      // only if that key already exists; this method never adds
                                      // new keys.
                                      string? dmCreationUserId = thread.DirectMessageMemberChatIds.FirstOrDefault(x => x != SessionData.UserId);
                                      if (dmCreationUserId != null && Threads.DMCreateIds.ContainsKey(dmCreationUserId))
                                            {
                                                    Threads.DMCreateIds[dmCreationUserId] = thread;
                                            }
                                }

                                

                                if (!User.Itinerary.ContainsKey(thread.Id))
                                {
                                        User.Itinerary.Add(thread.Id, thread);
                                }

                                // Uses the same nanosecond server-clock stamp as HandleNewPost.
                                thread.Updated = (ulong)(new DateTimeOffset(ClientTransport.GetServerTime.Invoke()).ToUnixTimeMilliseconds() * 1000000);
                        }
                        else if (thread.ThreadType == ThreadType.Group && added.Any() && !added.ContainsKey(SessionData.UserId))
                        {
                            foreach (var pair in added)
                            {
                                // Only adds this client started (GroupAddIds has an entry for the
                                // thread) wait for confirmations. Ids are added once each.
                                if (ThreadRoster.GroupAddIds.TryGetValue(thread.Id, out var addIds) && !addIds.Contains(pair.Key))
                                {
                                    addIds.Add(pair.Key);
                                }
                            }
                        }

                        // The leave runs only if the thread is in the itinerary, so removing the
                        // session user from an untracked thread causes no leave.
                        if (removedIds.Contains(SessionData.UserId) && User.Itinerary.ContainsKey(thread.Id))
                        {
                            thread.LeaveThread();
                        }

                        // This event always carries both collections, which may be empty but are
                        // never null.
                        LibChatEventSubscriptionRouter.TriggerEvent(new RosterChangeEvent(thread.Id, EventType.RosterChange, added, removedIds));
                }

                #region Send Messages

                /// <summary>
                /// Loads the cached values first, so SessionData.UserId holds the previously cached
                /// chat id when it is compared with the server's id below. Returns Error.Error on
                /// timeout and the server's error otherwise. Under Maintenance, a cached external
                /// id equal to externalId counts as success.
                /// </summary>
                internal async Task<Error> VerifyUserAsync(string externalId, LanguagesPayloadData languagePayloadData)
                {
                        await InitializeCache();

                        string chatId = "";
                        Request req = new Request { UserGet = new Chat.Api.Pub.User.Get_Req() };

                        Logging.LogMessage(Logging.LogLevel.Info, $"Attempting to resolve user...");

                        Response resp = await SendMessage(req);

                        // Every attempt timed out: SendMessage has raised its TimeoutEvent.
                        if (resp is null) return Error.Error;

                        if (resp.Error != Error.None || resp.UserGet == null)
                        {
                            if (resp.Error == Error.Maintenance)
                            {
                                var cachedExternalId = await ChatCacheProvider.GetCacheItem<string>(CachingConstants.CacheType.ExternalId);
                                if (cachedExternalId != null && cachedExternalId == externalId)
                                {
                                    return Error.None;
                                }
                            }
                            Logging.LogMessage(Logging.LogLevel.Warning, $"There was an error when trying to get the user: " + resp.Error);
                            return resp.Error;
                        }

                        // The stored languages come back as UTF-8 JSON. They are re-sent if any of
                        // os_lang, ui_lang or chat_lang differs from languagePayloadData, or if
                        // the server has none stored.
                        if (!resp.UserGet.User.Lang.IsEmpty)
                        {
                                var protos = new LanguagesPayloadData(Newtonsoft.Json.Linq.JObject.Parse(System.Text.Encoding.UTF8.GetString(resp.UserGet.User.Lang.ToByteArray())));
                                if (protos.os_lang != languagePayloadData.os_lang || protos.ui_lang != languagePayloadData.ui_lang || protos.chat_lang != languagePayloadData.chat_lang)
                                {
                                        Logging.LogMessage(Logging.LogLevel.Info, $"Re-sending languages to the backend - osLanguage {languagePayloadData.os_lang}, uiLanguage {languagePayloadData.ui_lang}, chatLanguage {languagePayloadData.chat_lang}");
                                        await SendLanguagesPayloadAsync(languagePayloadData.os_lang, languagePayloadData.ui_lang, languagePayloadData.chat_lang);
                                }
                        }
                        else
                        {
                                Logging.LogMessage(Logging.LogLevel.Info, $"Sending languages to the backend as none were returned as known - osLanguage {languagePayloadData.os_lang}, uiLanguage {languagePayloadData.ui_lang}, chatLanguage {languagePayloadData.chat_lang}");
                                await SendLanguagesPayloadAsync(languagePayloadData.os_lang, languagePayloadData.ui_lang, languagePayloadData.chat_lang);
                        }

                        //Has user (externalID cache) changed
                        if (SessionData.UserId != resp.UserGet.User.Id)
                        {
                                //Clear memory cache
                                ChatCacheProvider.PurgeMemoryCache();
                        }

                        //Set UserID for lib usage
                        chatId = resp.UserGet.User.Id;
                        // If the server id differed from the cached one, the memory cache (not the
                        // persisted cache) has already been purged above. From here on,
                        // SessionData.UserId identifies the session user for HandlePacket's roster
                        // checks and leave checks.
                        SessionData.UserId = chatId;
                        Logging.LogMessage(Logging.LogLevel.Info, $"Successfully resolved user - " + chatId);
                        //Otherwise cache current UserID
                        ChatCacheProvider.PutCacheItem(CachingConstants.CacheType.ExternalId, externalId);
                        ChatCacheProvider.PutCacheItem(CachingConstants.CacheType.UserId, chatId);

                        return Error.None;
                }

                /// <summary>
                /// Sends the three languages as compact, single-line JSON encoded as UTF-8 bytes.
                /// On a timeout, SendMessage returns null and only raises its TimeoutEvent, so this
                /// method never reports a failure to its caller.
                /// </summary>
                internal async Task SendLanguagesPayloadAsync(string osLanguage, string uiLanguage, string chatLanguage)
                {
                        Request req = new Request { UserSetLang = new Chat.Api.Pub.User.SetLang_Req() };
                        string languagesJsonString = Newtonsoft.Json.Linq.JObject.FromObject(new LanguagesPayloadData(osLanguage, uiLanguage, chatLanguage)).ToString(Newtonsoft.Json.Formatting.None);
                        req.UserSetLang.Lang = ByteString.CopyFromUtf8(languagesJsonString);
                        Response resp = await SendMessage(req);

                        if (resp is not null && resp.Error != Error.None) Logging.LogMessage(Logging.LogLevel.Error, $"There was an error when trying to send languages to the backend: " + resp.Error);
                }

                //===========================

                // MANAGE THREADS

                internal async Task VerifyCacheAsync()
                {
                        // A stored cache version below 14 wipes the persisted cache and records
                        // 14, so later calls read 14 and skip the purge.
                        if (await ChatCacheProvider.GetVersion() < 14)
                        {
                                await ChatCacheProvider.PurgePersistedCache();
                                ChatCacheProvider.PutCacheItem(CachingConstants.CacheType.Version, Convert.ToString(14));
                        }
                }

                /// <summary>
                /// Runs the three cache loads concurrently and waits for all of them; SessionData's
                /// load fills UserId from the cached chat id.
                /// </summary>
                private async Task InitializeCache()
                {
                        var taskList = new List<Task>();
                        taskList.Add(ChatUser.InitializeCache());
                        taskList.Add(Users.InitializeCache());
                        taskList.Add(SessionData.InitializeCache());

                        await Task.WhenAll(taskList);
                }

                /// <summary>
                /// Refreshes the itinerary first. Then, for each open thread in turn, it
                /// resubscribes and re-fetches one block of Options.MessageBlockSize history
                /// messages, awaiting each thread before the next.
                /// </summary>
                public async Task Reconnect()
                {
                    await User.GetInitialItineraryAsync("user");
                    foreach (var thread in Threads.OpenThreads)
                    {
                            await thread.SubscribeAsync(false);
                            await thread.GetHistoryAsync(Options.MessageBlockSize, 0, 0);
                    }
                }

                // END UTILITIES
                #endregion
                private void ReceiveMessage(Request e)
                {
                }

                /// <summary>
                /// Logs how often each request type was sent in a sliding ten-second window. For
                /// example, UserGet requests at 0 s, 5 s and 12 s: at 12 s the 0 s entry is pruned,
                /// and the log reports 2 calls.
                /// </summary>
                private void DumpMessageTypeRate(Request e)
                {
                    TimeSpan allowedTime = TimeSpan.FromSeconds(10);
                    // Any time older than 10 seconds ago is removed (from any list)
                    foreach (var d_ in timeDump) 
                        d_.Value.RemoveAll(x => DateTime.Now - x > allowedTime);

                    // Aggregate type rate within the last 10 seconds. In this case, type is discerned by specific implementation method (send route)
                    Request.RequestOneofCase key = e.RequestCase;
                    if (!timeDump.ContainsKey(key))
                        timeDump[key] = new List<DateTime>();
                    timeDump[key].Add(DateTime.Now);
                    Logging.LogMessage(Logging.LogLevel.Info, $"{DateTime.Now}: Type {key}, {timeDump[key].Count} calls in last {allowedTime.Seconds} seconds");
                }

                /// <summary>
                /// Makes up to three attempts after the optional initial wait, pausing 0, 500 and
                /// 1000 ms before them; transport exceptions are logged and swallowed. If every
                /// attempt fails, it raises TimeoutEvent with the thread's id (null when no thread
                /// is given) and returns null, so callers must check for null.
                /// </summary>
                public async Task<Response?> SendMessage(Request e, Thread? thread = null, int initialWaitTimeInMs = 0)
                {
                        byte[] receivedMessage = null;

                        await Task.Delay(initialWaitTimeInMs);

                        var retryCount = 3;
                        var backoff = 0;
                        for (var i = 0; i < retryCount; i++)
                        {
                                await Task.Delay(backoff);
                                try
                                {
                                       var requestName = e.DiscernRequestType();
                                       Logging.LogMessage(Logging.LogLevel.Info, "(SENT):" + requestName );
                                       receivedMessage = await ClientTransport.ReceiveMessage(e.ToByteArray(), Options.RequestTimeout);
                                } 
                                catch (TimeoutException te)
                                {
                                        Logging.LogMessage(Logging.LogLevel.Error, "Timeout Exception:\n" + te.Message);
                                }
                                catch (Exception exception)
                                {
                                        Logging.LogMessage(Logging.LogLevel.Error, "Exception:\n" + exception.Message);
                                }
                                
                                if (receivedMessage != null)
                                    break;
                                backoff += 500;
                        }

                        if (receivedMessage == null)
                        {
                            LibChatEventSubscriptionRouter.TriggerEvent(new TimeoutEvent(thread?.Id, EventType.Timeout));
                            return null;
                        }
                        
                        Response response;

                        response = Response.Parser.ParseFrom(receivedMessage);

                        string responseName = response.DiscernResponseType();
                               Logging.LogMessage(Logging.LogLevel.Info, "(RETURN):" + responseName );

                        // For Maintenance, Notauthorised and other errors, the response is still
                        // returned so callers can read Error. Tryagain and Flooding instead return
                        // the result of a fresh SendMessage call, which has its own three-attempt
                        // budget.
                        switch (response.Error)
                        {
                                case Error.Maintenance:
                                        LibChatEventSubscriptionRouter.TriggerEvent(new MaintenanceEvent());
                                        break;
                                case Error.Tryagain:
                                        // This retry passes no thread, so a timeout during it
                                        // raises TimeoutEvent with a null thread id.
                                        return await SendMessage(e);
                                case Error.Flooding:
                                        Logging.LogMessage(Logging.LogLevel.Error, $"Flooding has occured in libChat due to sending too many requests. Waiting.");
                                        // Each Flooding reply delays the resend by 11 seconds, and
                                        // every further Flooding reply adds another 11-second
                                        // wait.
                                        var waitingTime = 11000;
                                        return await SendMessage(e, thread, waitingTime);
                                case Error.Notauthorised:
                                    //Fire leave roster change event as this typically happens when user is set inactive after not pinging for 5 minutes
                                        if (thread is not null && User.Itinerary.ContainsKey(thread.Id))
                                        {
                                                thread.LeaveThread();
                                                LibChatEventSubscriptionRouter.TriggerEvent(new RosterChangeEvent(thread.Id, EventType.RosterChange, new Dictionary<string, AuthLevel>(),
                                                    new List<string>([SessionData.UserId])));
                                        }

                                        break;
                                default:
                                        // Diagnostics.Error is logged only when the response
                                        // carries no error code.
                                        if (response.Error != Error.None)
                                        {
                                                Logging.LogMessage(Logging.LogLevel.Error, $"There was an error when trying to send a message: " + response.Error);
                                        } 
                                        else if (response.Diagnostics is not null && !string.IsNullOrWhiteSpace(response.Diagnostics.Error))
                                        {
                                                Logging.LogMessage(Logging.LogLevel.Error, response.Diagnostics.Error);
                                        }
                                        break;
                        }
                       
                        return response;
                }

                //POLLING

                public async Task<(bool WasSucceeded, ulong ServerTime)> Ping()
                {
                        // Both a timeout and a server error yield (false, 0); on success,
                        // ServerTime is the response's Ping.At.
                        Request req = new Request { Ping = new Ping_Req() };
                        Response resp = await SendMessage(req);

                        return resp is null || resp.Error != Error.None
                        ? (false, 0)
                        : (true, resp.Ping.At);
                }
        }
}
