/*
 * Looks up, creates, fetches and deletes chat threads over the connection, with a cache in front
 * of the server. Direct-message lookup checks the user's itinerary first and then asks the server.
 * Creation sends a request and then polls the shared DMCreateIds table until the entry for that
 * user id holds a thread. Thread fetches take a per-id semaphore while reading the cache, fill
 * cached threads with stored message history, and request only the ids the cache lacked, writing
 * each server result back to the cache. Every Thread built or reloaded here is handed this Threads
 * instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Chat.Api.Pub;
using Chat.Api.Pub.Client;
using Chat.Api.Pub.Thread;
using Chat.Obj;
using Google.Protobuf;
using LibChat.Caching;
using LibChat.Extensions;
using Newtonsoft.Json.Linq;
using Get_Req = Chat.Api.Pub.Thread.Get_Req;

namespace LibChat.API
{
    public class Threads
    {
        private readonly ILibChatConnection _connection;
        private readonly ChatCacheProvider _cache;
        private readonly SessionData _sessionData;
        private readonly Info _info;
        private readonly Logging _logger;
        private readonly LibChatOptions _options;
        private readonly Transport _transport;
        private readonly User _user;

        /// <summary>
        /// Keyed by chat user id. CreateAsync adds a null placeholder and waits for the entry to
        /// hold a thread. It is static, so all instances share it.
        /// </summary>
        internal static readonly ConcurrentDictionary<string, Thread> DMCreateIds = new ConcurrentDictionary<string, Thread>();
        /// <summary>
        /// Holds one semaphore per thread id, created on first use and kept for later calls, so
        /// concurrent GetThreadsAsync calls read the cache for the same id one at a time.
        /// </summary>
        private readonly ConcurrentDictionary<string, SemaphoreSlim> _lockers = new ConcurrentDictionary<string, SemaphoreSlim>();

        /// <summary>
        /// Guards the check-then-add on _lockers, so two callers cannot each create a semaphore for
        /// the same id.
        /// </summary>
        private readonly SemaphoreSlim _lockersLocker = new SemaphoreSlim(1, 1);

        internal static readonly HashSet<Thread> OpenThreads = new HashSet<Thread>();

        internal Threads(ILibChatConnection connection, ChatCacheProvider cacheProvider, SessionData sessionData, Info info, Logging logger, LibChatOptions options, Transport transport,
            User user)
        {
            _connection = connection;
            _cache = cacheProvider;
            _sessionData = sessionData;
            _info = info;
            _logger = logger;
            _options = options;
            _transport = transport;
            _user = user;
        }

        /// <summary>
        /// Returns an existing direct-message thread with the given user, or null when there is
        /// none. An itinerary match wins without a request. Otherwise a DmExists request decides,
        /// and a found thread id leads to CreateAsync with resolve false, which keeps CreateAsync
        /// from calling back into this method.
        /// </summary>
        public async Task<Thread> ResolveAsync(string dratavanId)
        {
            var userId = await Users.ResolveUserId(dratavanId);
            // Matches direct-message threads whose member list holds the resolved chat user id;
            // threads without a member list are skipped.
            var currentThreads = _user.Itinerary.Where(t => t.Value.ThreadType == ThreadType.DirectMessage && t.Value.DirectMessageMemberChatIds != null &&
                                                            t.Value.DirectMessageMemberChatIds.Contains(userId)).ToList();

            if (currentThreads.Any())
                return currentThreads.First().Value;

            var require = new Request
            {
                ClientDmExists = new DmExists_Req
                {
                    UserId = userId
                }
            };

            var result = await _connection.SendMessage(require);
            if (result.Error == Chat.Api.Error.Notfound || result.Error == Chat.Api.Error.Error)
            {
                return null;
            }

            // An answer without a thread id is treated like an error and yields null.
            if (string.IsNullOrEmpty(result.ClientDmExists?.ThreadId)) return null;

            var createdThread = await CreateAsync(dratavanId, false);

            // Stored in the itinerary, so the next call finds it without a request.
            if (!_user.Itinerary.ContainsKey(createdThread.Id))
                _user.Itinerary.Add(createdThread.Id, createdThread);

            return createdThread;
        }

        //Careful if you use resolve as false
        public async Task<Thread> CreateAsync(string dratavanId, bool resolve = true)
        {
            // With resolve true, an existing thread is returned and no create request is sent;
            // with false, a DmCreate request is always sent.
            if (resolve)
            {
                var thread = await ResolveAsync(dratavanId);
                if (thread != null) return thread;
            }

            var userId = await Users.ResolveUserId(dratavanId);
            var createReq = new Request
            {
                ClientDmCreate = new DmCreate_Req
                {
                    UserId = userId
                }
            };

            // The null placeholder marks this user id as awaiting a created thread, and the loop
            // below waits for it to become non-null. TryAdd leaves an existing entry as it is.
            DMCreateIds.TryAdd(userId, null);

            await _connection.SendMessage(createReq);
            Thread newThread = null;

            // Polls every 100 ms up to DMCreatePollingCount times; a count of 50 waits about 5
            // seconds. A count of 0 skips the loop, and the method then throws.
            var poll = 0;
            while (poll != _options.DMCreatePollingCount)
            {
                if (DMCreateIds.TryGetValue(userId, out var createdThread) && createdThread != null)
                {
                    newThread = createdThread;
                    // Removing the entry lets a later create for the same user wait afresh.
                    DMCreateIds.TryRemove(userId, out _);
                    break;
                }

                poll++;
                await Task.Delay(100);
            }

            // A timeout throws rather than returning null.
            return newThread ?? throw new Exception("Thread not created (Service timed out)");
        }

        /// <summary>
        /// Sends a group-create request, optionally with JSON data, and returns the new thread
        /// through GetThreadAsync, so it takes the usual cache-then-server path.
        /// </summary>
        public async Task<Thread> CreateGroupAsync(JToken data = null)
        {
            var createReq = new Request
            {
                ClientGroupCreate = new GroupCreate_Req()
            };

            if (data != null)
            {
                // The cast throws if data is not a JSON object, and the object must contain a
                // version key.
                var jObjData = (JObject)data;
                if (!jObjData.TryGetValue("version", out _))
                    throw new Exception("Data must contain a version!");

                // ASCIIEncoding.UTF8 is the UTF-8 encoding, so the JSON text is sent as UTF-8
                // bytes.
                createReq.ClientGroupCreate.DataPub = ByteString.CopyFrom(ASCIIEncoding.UTF8.GetBytes(jObjData.ToString()));
            }

            var result = await _connection.SendMessage(createReq);
            // Any error other than None becomes an exception that carries the error name.
            if (result.Error != Chat.Api.Error.None)
                throw new Exception(result.Error.ToString());

            return await GetThreadAsync(result.ClientGroupCreate.ThreadId);
        }

        /// <summary>
        /// Returns threads for the given ids from the cache, the server, or both. onlyCheckCache
        /// returns whatever the cache had, and ignoreCache skips the cache read so every id is
        /// requested. When the server is asked, the result holds only the threads it returned: with
        /// ids a, b and c and only a cached, b and c are requested and a is not in the returned
        /// array.
        /// </summary>
        public async Task<Thread[]> GetThreadsAsync(string[] threadIds, bool onlyCheckCache = false, bool ignoreCache = false)
        {
            var cached = new List<Thread>(threadIds.Length);

            if (!ignoreCache)
            {
                foreach (var threadId in threadIds)
                {
                    // Under _lockersLocker, a new semaphore is taken before it is added, so its
                    // creator already holds it. For an existing one, the global lock is released
                    // before waiting, so a long wait on one id does not block other ids.
                    await _lockersLocker.WaitAsync();

                    if (!_lockers.TryGetValue(threadId, out var slim))
                    {
                        var sslim = new SemaphoreSlim(1, 1);
                        await sslim.WaitAsync();
                        _lockers.TryAdd(threadId, sslim);
                        _lockersLocker.SafeRelease();
                    }
                    else
                    {
                        _lockersLocker.SafeRelease();
                        await _lockers[threadId].WaitAsync();
                    }

                    try
                    {
                        var thread = await _cache.GetCacheItem<Thread>(CachingConstants.CacheType.Thread, threadId);
                        if (thread != null)
                        {
                            // Threads read from the cache need their service references set again
                            // before use.
                            thread.InitialiseDependencies(_connection, _cache, _info, _sessionData, _logger, _options, _transport, _user, this);
                            if (thread.ThreadType == ThreadType.DirectMessage)
                                await thread.GetDirectMessageDratavanIds();

                            cached.Add(thread);
                        }
                    }
                    finally
                    {
                        // Released in finally, so a failing cache read or DM id lookup does not
                        // leave the id locked.
                        _lockers[threadId].SafeRelease();
                    }
                }
            }

            var cachedThreads = cached.ToArray();
            // Runs even when the server is then asked for the missing ids; it fills only threads
            // that have no messages yet.
            await PopulateCachedThreadsWithMessageCache(cachedThreads);

            // Equal counts mean every requested id came from the cache.
            if (cachedThreads.Length == threadIds.Length || onlyCheckCache)
            {
                return cachedThreads;
            }

            var cachedThreadsMap = cachedThreads?.ToDictionary(thread2 => thread2.Id);

            var require = new Request
            {
                ThreadGet = new Get_Req()
            };

            // Only ids absent from the cache map are requested.
            require.ThreadGet.ThreadIds.AddRange(cachedThreadsMap == null ? threadIds : threadIds.Where(x => !cachedThreadsMap.ContainsKey(x)));

            var result = await _connection.SendMessage(require);
            var threads = new List<Thread>();

            foreach (var getResult in result.ThreadGet.Results)
            {
                // Results with an error are skipped, so the returned array can be shorter than the
                // request.
                if (getResult.Error != Chat.Api.Error.None)
                    continue;

                // For a single requested id already in the itinerary, that itinerary object is
                // updated in place, so existing references see the new data; otherwise a new
                // Thread is built.
                var thread = (threadIds.Length == 1 && _user.Itinerary.ContainsKey(threadIds[0]))
                    ? _user.Itinerary[threadIds[0]]
                    : new Thread(_connection, _cache, _info, _sessionData, _logger, _options, _transport, _user, this);

                thread.Id = getResult.Thread.Id;

                thread.ThreadType = (ThreadType)getResult.Thread.Spec.Type;
                // Only group threads with non-empty public data get metadata, parsed as UTF-8
                // JSON.
                if (thread.ThreadType == ThreadType.Group && getResult.Thread.DataPub.Length > 0)
                    thread.MetaData = JObject.Parse(Encoding.UTF8.GetString(getResult.Thread.DataPub.ToByteArray()));

                thread.Category = getResult.Thread.Spec.Category;
                thread.ExternalReference = getResult.Thread.External?.TestId;
                thread.KeepMessages = getResult.Thread.Spec.KeepMessages;
                thread.PubCursors = getResult.Thread.Spec.PubCursors;
                thread.PubRoster = getResult.Thread.Spec.PubRoster;
                thread.Typing = getResult.Thread.Spec.Typing;
                thread.CanPost = getResult.Thread.Spec.CanPost;
                thread.CanEdit = getResult.Thread.Spec.CanEdit;

                var maxMembers = thread.MaxMembers;
                // A MaxMembers of 0 triggers one more send of the same request, and the matching
                // result's value is used if it is non-zero. If it is still 0, the thread keeps the
                // MaxMembers it already had.
                if (getResult.Thread.Spec.MaxMembers == 0)
                {
                    _logger.LogMessage(Logging.LogLevel.Error,
                        "The max members when retrieving the thread with the id " + getResult.Thread.Id + " was 0, check with backend why this is happening.");

                    var resultProper = await _connection.SendMessage(require);
                    foreach (var refetchedResult in resultProper.ThreadGet.Results)
                    {
                        if (refetchedResult.Thread.Id != getResult.Thread.Id) continue;

                        if (refetchedResult.Thread.Spec.MaxMembers == 0)
                        {
                            _logger.LogMessage(Logging.LogLevel.Error,
                                "Libchat: CRITICAL ERROR: We cannot get the max member for the thread id: " + getResult.Thread.Id);
                        }
                        else
                        {
                            maxMembers = refetchedResult.Thread.Spec.MaxMembers;
                        }
                    }
                }
                else
                    maxMembers = getResult.Thread.Spec.MaxMembers;

                thread.MaxMembers = maxMembers;

                // Null when the thread has no external members.
                thread.DirectMessageMemberChatIds = getResult.Thread.External?.Members?.UserIds.Select(x => x).ToList();

                if (thread.ThreadType == ThreadType.DirectMessage)
                    await thread.GetDirectMessageDratavanIds();

                // A server MinTsn of 0 is stored as 1.
                thread.MinTsn = getResult.Thread.MinTsn == 0 ? 1 : (long)getResult.Thread.MinTsn;

                if (getResult.Thread.EditTimes != null)
                {
                    thread.ReplaceTimes = getResult.Thread.EditTimes.Replace;
                    thread.DeleteTimes = getResult.Thread.EditTimes.Delete;
                }

                threads.Add(thread);

                // Each server result is written to the cache under its id, so a later call can
                // take the cache path.
                _cache.PutCacheItem(CachingConstants.CacheType.Thread, thread, thread.Id);
            }

            return threads.ToArray();
        }

        /// <summary>
        /// Chooses the type that stored history messages are deserialized as, by message type.
        /// Replace, Delete and Supplement share SecondaryMessage, and Skip, Leave and Delayed use
        /// the base Message. Any other type is logged as an error and falls back to Message.
        /// </summary>
        private Type GetMessageDeserializationType(MessageType messageType)
        {
            return messageType switch
            {
                MessageType.Replace => typeof(SecondaryMessage),
                MessageType.Delete => typeof(SecondaryMessage),
                MessageType.Supplement => typeof(SecondaryMessage),
                MessageType.AuthChange => typeof(AuthChangeMessage),
                MessageType.Join => typeof(JoinMessage),
                MessageType.Skip => typeof(Message),
                MessageType.Post => typeof(PostMessage),
                MessageType.Leave => typeof(Message),
                MessageType.Delayed => typeof(Message),
                _ => DefaultTypeAndErr(messageType)
            };

            Type DefaultTypeAndErr(MessageType unsupportedType)
            {
                _logger.LogMessage(Logging.LogLevel.Error,
                    $"LibChat: Error when deserializing the messageType: {unsupportedType}, there was no supported type to cast to on deserialization.");
                return typeof(Message);
            }
        }

        private async Task PopulateCachedThreadsWithMessageCache(Thread[] cachedThreads)
        {
            // Threads that already hold messages are left as they are, and a null history leaves a
            // thread empty.
            foreach (var thread in cachedThreads.Where(x => x.Messages.Count == 0))
            {
                // The type chooser is passed to the cache, so each stored message is deserialized
                // according to its own message type.
                var messages = await _cache.GetThreadHistory(thread.Id, GetMessageDeserializationType);
                if (messages != null)
                    thread.SetMessagesCache(messages);
            }
        }

        /// <summary>
        /// Sends a DM destroy request by thread id; the response is not examined.
        /// </summary>
        public async Task DeleteDmThreadByThreadId(string threadId)
        {
            var req = new Request
            {
                ClientDmDestroy = new DmDestroy_Req
                {
                    ThreadId = threadId
                }
            };

            await _connection.SendMessage(req);
        }

        /// <summary>
        /// Sends the same destroy request, keyed by the other user's chat id resolved from the
        /// dratavan id.
        /// </summary>
        public async Task DeleteDmThreadSouqaID(string dratavanId)
        {
            var req = new Request
            {
                ClientDmDestroy = new DmDestroy_Req
                {
                    UserId = await Users.ResolveUserId(dratavanId)
                }
            };

            await _connection.SendMessage(req);
        }

        /// <summary>
        /// Wraps GetThreadsAsync for one id and returns null when nothing was found.
        /// </summary>
        public async Task<Thread> GetThreadAsync(string threadId, bool onlyCheckCache = false, bool ignoreCache = false)
        {
            var threads = await GetThreadsAsync([threadId], onlyCheckCache: onlyCheckCache, ignoreCache: ignoreCache);
            return threads.Length > 0 ? threads[0] : null;
        }

        /// <summary>
        /// Builds an unfetched thread that holds only an id; a minTsn of -1 leaves MinTsn unset.
        /// </summary>
        internal Thread CreateStub(string threadId, long minTsn)
        {
            var t = new Thread(_connection, _cache, _info, _sessionData, _logger, _options, _transport, _user, this) { Id = threadId };

            if (minTsn != -1)
                t.MinTsn = minTsn;

            return t;
        }
    }
}
