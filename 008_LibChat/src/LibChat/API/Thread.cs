/*
 * Represents one chat thread on the client. It holds the thread's settings and metadata, and hands
 * messages to ThreadHistory, members to ThreadRoster, outgoing posts to ThreadMessageDispatcher
 * and data, cursor and bump requests to ThreadApiHandler, all wired up in InitialiseDependencies.
 * A thread built through the parameterless JSON constructor has no connection, logger or helpers
 * until InitialiseDependencies runs. Open fills in a stub, subscribes with a repeating keep-alive,
 * loads the roster and adds itself to Threads.OpenThreads. Close stops the keep-alive,
 * unsubscribes, caches history and removes itself again. Equality and hashing use Id alone.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Chat.Api.Pub;
using Chat.Api.Pub.Message;
using Chat.Api.Pub.Roster;
using Chat.Api.Pub.Thread;
using Chat.Obj;
using Google.Protobuf;
using LibChat.Caching;
using GARRAREX.Utils.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static LibChat.Caching.CachingConstants;

namespace LibChat.API
{
    public class Thread
    {
        private ILibChatConnection _connection;
        private ChatCacheProvider _cacheProvider;
        private Info _info;
        private SessionData _sessionData;
        private Logging _logger;
        private LibChatOptions _options;
        private Transport _transport;
        private User _user;
        private Threads _threads;
        
        private ThreadApiHandler _threadApiHandler;
        
        /// <summary>
        /// Every keep-alive cycle started from one SubscribeAsync call checks this source after
        /// each delay; UnsubscribeAsync cancels it to end the chain.
        /// </summary>
        private CancellationTokenSource _keepAliveCts = new CancellationTokenSource();
        
        /// <summary>
        /// Starting at DateTime.MinValue lets the first TypingMessageAsync call pass the debounce
        /// check.
        /// </summary>
        private DateTime _typingNotificationLastSent = DateTime.MinValue;

        /// <summary>
        /// Set by RunSetup at the end of Open and read through IsOpen.
        /// </summary>
        private bool m_IsInitialized;

        private ulong _updated;

        /// <summary>
        /// JsonProperty makes this private field part of the serialized thread, so metadata travels
        /// with it.
        /// </summary>
        [JsonProperty] private JToken metaData;

        /// <summary>
        /// Backing value for NewPosts, read and written through Interlocked so 64-bit access is
        /// atomic across threads.
        /// </summary>
        private long _newPostCount = 0;
        public ThreadHistory ThreadHistory { get; private set; }
        public ThreadRoster ThreadRoster { get; private set; }
        public ThreadMessageDispatcher MessageDispatcher { get; private set; }

        [JsonProperty]
        public ThreadType ThreadType { get; set; }
        
        //thread ID string
        public string Id { get; set; }
        /// <summary>
        /// When true, Open fetches the thread's full state through Hydrate before subscribing, then
        /// clears the flag.
        /// </summary>
        public bool IsStub { get; set; }
        [JsonProperty]
        public List<long> DirectMessageMemberSouqaIds { get; set; } = new List<long>();
        [JsonProperty]
        public List<string> DirectMessageMemberChatIds { get; set; }
        public string Category { get; set; }
        public int MaxMembers { get; set; } = 2;
        /// <summary>
        /// Defaults to 1; Hydrate compares it with the fetched thread's MinTsn to decide whether
        /// the cached entry must be deleted.
        /// </summary>
        public long MinTsn { get; set; } = 1;

        /// <summary>
        /// JsonIgnore keeps the message history out of the serialized thread; the property just
        /// returns ThreadHistory's dictionary.
        /// </summary>
        [JsonIgnore]
        public SortedDictionary<long, Message> Messages
        {
            get
            {
                return ThreadHistory.Messages;
            }
        }

        public ulong Updated
        {
            get => _updated;
            // Updated can only move forward: at 10, setting 5 leaves 10, while setting 12 stores
            // 12.
            set => _updated = (value > _updated) ? value : _updated;
        }

        public bool IsOpen
        {
            get { return m_IsInitialized; }
        }
        
        public RosterUser.Types.NoiseLevel NoiseLevel { get; set; }
        public ulong DataUpdated { get; set; }


        public JToken MetaData
        {
            get => metaData;
            internal set => metaData = value;
        }
        public bool? KeepMessages { get; set; }


        public long NewPosts
        {
            get
            {
                return Interlocked.Read(ref _newPostCount);
            }
            set
            {
                Interlocked.Exchange(ref _newPostCount, value);
            }
        }
        public string ExternalReference { get; set; }
        public bool? PubCursors { get; set; }
        public bool? PubRoster { get; set; }
        public bool? Typing { get; set; }
        public bool? CanPost { get; set; }
        public bool? CanEdit { get; set; }
        public ulong? ReplaceTimes { get; set; }
        public ulong? DeleteTimes { get; set; }

        public bool? CanSupplement { get; set; }
        
        /// <summary>
        /// Used for threads made in code; JSON-created threads go through the parameterless
        /// constructor and need InitialiseDependencies called separately.
        /// </summary>
        internal Thread(ILibChatConnection libChatConnection, ChatCacheProvider cacheProvider, Info info, SessionData sessionData,
            Logging logger, LibChatOptions options, Transport transport, User user, Threads threads)
        {
            InitialiseDependencies(libChatConnection, cacheProvider, info, sessionData, logger, options, transport, user, threads);
        }

        /// <summary>
        /// Stores the shared services and creates each helper only when it is null, so calling this
        /// again on an existing or deserialized thread keeps its history and roster but re-injects
        /// dependencies. ThreadHistory is injected last because it receives MessageDispatcher and
        /// ThreadRoster, which must already exist.
        /// </summary>
        public void InitialiseDependencies(ILibChatConnection libChatConnection, ChatCacheProvider cacheProvider, Info info,
            SessionData sessionData, Logging logger, LibChatOptions options, Transport transport, User user, Threads threads)
        {
            _connection = libChatConnection;
            _cacheProvider = cacheProvider;
            _info = info;
            _sessionData = sessionData;
            _logger = logger;
            _options = options;
            _transport = transport;
            _user = user;
            _threads = threads;

            if (this.ThreadRoster == null)
            {
                this.ThreadRoster = new ThreadRoster();
            }

            if (_threadApiHandler == null)
            {   
                _threadApiHandler = new ThreadApiHandler();
            }
            
            if (MessageDispatcher == null)
            {
                MessageDispatcher = new ThreadMessageDispatcher();
            }

            if (this.ThreadHistory == null)
            {
                _logger.LogMessage(Logging.LogLevel.Info, "We have setup a new ThreadHistory");
                this.ThreadHistory = new ThreadHistory();
            }

            this.ThreadRoster.InjectDependencies(_connection, this, _options, logger);
            _threadApiHandler.InjectDependencies(_connection, this, _cacheProvider, _options);
            MessageDispatcher.InjectDependencies(this, _connection, logger);
            this.ThreadHistory.InjectDependencies(this, _logger, MessageDispatcher, _options, ThreadRoster, _cacheProvider, _connection);
        }

        [JsonConstructor]
        public Thread()
        {
            
        }
        
        /// <summary>
        /// For non-group threads, fills DirectMessageMemberSouqaIds by resolving
        /// DirectMessageMemberChatIds and converting each user's ExternalId to a long. It does
        /// nothing if either list is null or the id list already has entries, so repeat calls do
        /// not add duplicates.
        /// </summary>
        public async Task GetDirectMessageDratavanIds()
        {
            if (ThreadType != ThreadType.Group)
            {
                if (DirectMessageMemberChatIds != null && DirectMessageMemberSouqaIds != null)
                {
                    if (DirectMessageMemberSouqaIds.Count == 0)
                    {
                        List<ChatUser> users = await ChatUser.ResolveUsers(DirectMessageMemberChatIds);
                        for (int i = 0; i < users.Count; i++)
                        {
                            DirectMessageMemberSouqaIds.Add(users[i].ExternalId.ToLong());
                        }
                    }
                }
            }
        }
        
        private void RunSetup()
        {
            m_IsInitialized = true;
            ThreadHistory.StartMissingTsnFetcher();
        }
        
        /// <summary>
        /// Steps run in order: fill in a stub, subscribe with keep-alive, load the roster, then
        /// mark the thread open, start the missing-TSN fetcher, register it as open and stamp the
        /// roster with the server time.
        /// </summary>
        public async Task<Thread> Open()
        {
            if (IsStub)
            {
                // IsStub is cleared before Hydrate so that Hydrate's final check writes the
                // filled-in thread to the cache.
                IsStub = false;
                await Hydrate();
            }

            await SubscribeAsync(true);

            await ThreadRoster.GetRosterAsync();

            RunSetup();

            Threads.OpenThreads.Add(this);
            this.ThreadRoster.SetRosterLastChangedTime(_transport.GetServerTime());
            return this;
        }
        
        internal async Task<bool> AssimilateMessage(BaseMessage baseMessage, bool lastMessage)
        {
            return await ThreadHistory.AssimilateMessage(baseMessage, lastMessage);
        }
        
        internal void HandleTypingNotification(string userId)
        {
            LibChatEventSubscriptionRouter.TriggerEvent(new TypingEvent(Id, EventType.Typing, userId));
        }
        
        /// <summary>
        /// If the resolved user is in the roster, that entry's cursor is updated in place; the
        /// CursorChange event fires whether or not the user was found.
        /// </summary>
        public async Task HandleCursorChangeNotification(string userId, Chat.Obj.Cursor cursor)
        {
            if (ThreadRoster.Roster.TryGetValue(await ChatUser.ResolveUser(userId), out RosterInfo rosterInfo))
            {
                rosterInfo.Cursor.Tsn = (long)cursor.Tsn;
                rosterInfo.Cursor.At = (long)cursor.At;
            }
            
            LibChatEventSubscriptionRouter.TriggerEvent(new TypingEvent(Id, EventType.CursorChange, userId,
                cursor));
        }
        
        /// <summary>
        /// Unsubscribing first cancels the keep-alive, so no re-subscribe is sent after the thread
        /// is closed.
        /// </summary>
        public async Task Close()
        {
            await UnsubscribeAsync();
            this.ThreadHistory.CacheThreadHistory();
            Threads.OpenThreads.Remove(this);
        }

        public async Task<JToken> PutData(JToken data)
        {
            MetaData = await _threadApiHandler.PutData(this, data);
            return MetaData;
        }

        /// Gets the latest thread data. By default, this is cached. 
        /// Setting reRequestThread to true will request the thread first, which allows for any updated metadata to be included.
        public async Task<JToken> GetLatestData(bool reRequestThread)
        {
            // reRequestThread is passed through to Threads.GetThreadAsync. The fetched chat ids
            // replace the local ones, but the other id list is only filled if it is still empty.
            Thread thread = await _threads.GetThreadAsync(Id, false, reRequestThread);
            DirectMessageMemberChatIds = thread.DirectMessageMemberChatIds;
            await GetDirectMessageDratavanIds();
            MetaData = thread.MetaData;

            return MetaData;
        }

        /// Hydrate the thread from the cache (used for offline support).
        private async Task Hydrate()
        {
            // Copies the fetched thread's settings onto this instance; if nothing comes back, the
            // current values stay.
            Thread thread = await _threads.GetThreadAsync(Id, false);
            if (thread != null)
            {
                // Tsn might be out of sync with the cache because it hasn't been reset.
                if (thread.MinTsn > MinTsn)
                {
                    _cacheProvider.Delete(Id);
                }
                
                MetaData = thread.MetaData;
                ThreadType = thread.ThreadType;
                Category = thread.Category;
                ExternalReference = thread.ExternalReference;
                KeepMessages = thread.KeepMessages;
                PubCursors = thread.PubCursors;
                PubRoster = thread.PubRoster;
                Typing = thread.Typing;
                CanPost = thread.CanPost;
                CanEdit = thread.CanEdit;
                CanSupplement = thread.CanSupplement;
                MinTsn = thread.MinTsn;
                DirectMessageMemberChatIds = thread.DirectMessageMemberChatIds;
                ReplaceTimes = thread.ReplaceTimes;
                DeleteTimes = thread.DeleteTimes;
            }

            // Called from Open, IsStub is already false here, so the thread is always written back
            // to the cache on that path.
            if(!IsStub)
                _cacheProvider.PutCacheItem(CacheType.Thread, this, Id);
        }

        /// <summary>
        /// Debouncing happens in ThreadApiHandler, so calls made too close together send nothing.
        /// </summary>
        public async Task Bump()
        {
            await _threadApiHandler.Bump(Id);
        }

        public async Task PostMessage(JObject message)
        {
            await MessageDispatcher.PostMessage(message, true);
        }
        
        public async Task<Response> UpdateMessage(ulong Tsn, JObject message)
        {
            return await MessageDispatcher.UpdateMessage(Tsn, message);
        }
        
        public async Task<Response> DeleteMessage(ulong Tsn)
        {
            return await MessageDispatcher.DeleteMessage(Tsn);
        }

        /// <summary>
        /// Removes the session's own user from the group on the server, then drops the thread from
        /// the itinerary and the cache locally.
        /// </summary>
        public async Task LeaveGroupAsync()
        {
            Request req = new Request
            {
                ClientGroupRemove = new Chat.Api.Pub.Client.GroupRemove_Req()
                {
                    ThreadId = Id
                }
            };
            req.ClientGroupRemove.UserIds.Add(_sessionData.UserId);
            await _connection.SendMessage(req, this);
            LeaveThread();
        }
        
        public async Task DeleteGroupThread()
        {
            Request req = new Request
            {
                ClientGroupClose = new Chat.Api.Pub.Client.GroupClose_Req()
                {
                    ThreadId = Id
                }
            };
            await _connection.SendMessage(req, this);
        }

        /// <summary>
        /// Does nothing unless Id is in the user's itinerary; otherwise it removes the entry and
        /// deletes the cached thread.
        /// </summary>
        internal void LeaveThread()
        {
            if (_user.Itinerary.ContainsKey(Id))
            {  
                _user.Itinerary.Remove(Id);
                _cacheProvider.Delete(Id);
            }
        }
        
        /// <summary>
        /// Each call makes a new cancellation source and uses the subscription lifetime from Info
        /// as the keep-alive period.
        /// </summary>
        public async Task SubscribeAsync(bool runKeepAlive = true)
        {
            _keepAliveCts = new CancellationTokenSource();
            await SubscribeAsync(_info.SubscriptionTtl, runKeepAlive, _keepAliveCts);
        }
        
        private async Task SubscribeAsync(ulong timeout, bool runKeepAlive, CancellationTokenSource cancel)
        {
            Request req = new Request
            {
                ThreadSubscribe = new Subscribe_Req()
                {
                    ThreadId = Id
                }
            };
            await _connection.SendMessage(req, this);
            if (runKeepAlive)
            {
                // The routine is not awaited, so SubscribeAsync returns after the first subscribe
                // while re-subscribing goes on in the background.
                KeepAliveRoutine(timeout, cancel);
            }
        }

        private async Task KeepAliveRoutine(ulong timeout, CancellationTokenSource cancel)
        {
            // Re-subscribes at a quarter of the lifetime: a lifetime of 60 seconds gives 60000 / 4
            // = 15000 ms between subscribes.
            await Task.Delay((int) (timeout * 1000) / 4);
            // Cancellation is checked only after the delay, so an unsubscribe stops the chain at
            // its next wake-up.
            if (!cancel.IsCancellationRequested)
            {
                SubscribeAsync(timeout, true, cancel);
            }
        }
        
        private async Task UnsubscribeAsync()
        {
            _keepAliveCts.Cancel();

            Request req = new Request
            {
                ThreadUnsubscribe = new Unsubscribe_Req()
                {
                    ThreadId = Id
                }
            };
            await _connection.SendMessage(req, this);
        }

        public async Task GetInitialHistoryAsync(int count)
        {
            await ThreadHistory.GetInitialHistoryAsync(count);
        }
        
        public async Task GetHistoryAsync(int count, long maxTsn = 0, long minTsn = 0)
        {
            await ThreadHistory.GetHistoryAsync(count, maxTsn, minTsn);
        }

        public async Task TypingMessageAsync()
        {
            // Example with a 3-second debounce: after a send at 10:00:00, a call at 10:00:02 sends
            // nothing and one at 10:00:04 sends.
            if (_typingNotificationLastSent.AddSeconds(_options.TypingNotificationDebounceTimer) < DateTime.Now)
            {
                _typingNotificationLastSent = DateTime.Now;
                Request req = new Request
                {
                    MessageTyping = new Typing_Req()
                    {
                        ThreadId = Id
                    }
                };
                await _connection.SendMessage(req, this);
            }
        }

        /// <summary>
        /// The long.MaxValue default tells ThreadApiHandler to use ThreadHistory.HighTsn as the
        /// cursor position.
        /// </summary>
        public async Task CursorChangeAsync(long Tsn = long.MaxValue)
        {
            await _threadApiHandler.SendCursorChangeAsync(Id, ThreadHistory.HighTsn, Tsn);
        }

        public async Task SetNoiseLevel(bool allowNotification)
        {
            Request req = new Request
            {
                RosterNoise = new Noise_Req()
                {
                    ThreadId = Id,
                    Level = allowNotification ? RosterUser.Types.NoiseLevel.Normal : RosterUser.Types.NoiseLevel.Silent
                }
            };

            Response response = await _connection.SendMessage(req, this);

            // NoiseLevel changes only when the reply carries a RosterNoise part, and it takes the
            // level that was requested.
            if (response.RosterNoise != null)
            {
                NoiseLevel = req.RosterNoise.Level;
            }
        }

        public void SetMessagesCache(List<Message> messages)
        {
            ThreadHistory.SetMessagesWithCache(messages);
        }

        internal void UpdateNewPostCount(ulong newPosts)
        {
            Interlocked.Exchange(ref _newPostCount, (int)newPosts);
        }

        /// <summary>
        /// Hashes the same Id that Equals compares, so threads that are equal share a hash code in
        /// sets such as OpenThreads.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // The exact type check means an instance of a derived type never equals a plain
            // Thread, even with the same Id.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            
            return ((Thread)obj).Id == Id;
        }
    }
}
