/*
 * Holds the user's itinerary, a map from thread id to thread, and fills it page by page from the
 * server. Each page of itinerary entries becomes stubs built through Threads: cached threads when
 * they are current, new stubs otherwise. The stubs are merged into the map, and each matching
 * entry then gets its type, update time, new-post count and noise level. InjectThreads must be
 * called before any fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Chat.Api.Pub;
using Chat.Api.Pub.Itinerary;
using LibChat.Caching;

namespace LibChat.API
{
    public class User
    {
        /// <summary>
        /// Also written by Threads.ResolveAsync, and its count sets the offset of the next
        /// GetItinerary page.
        /// </summary>
        public Dictionary<string, Thread> Itinerary = new Dictionary<string, Thread>();

        private ILibChatConnection _connection;
        private Threads _threads;
        private LibChatOptions _options;
        private ChatCacheProvider _cache;

        /// <summary>
        /// Set once a page comes back empty. From then on, GetItinerary returns false without a
        /// request, whatever the category.
        /// </summary>
        private bool _itineraryAllFetched;

        internal User(ILibChatConnection connection, LibChatOptions options, ChatCacheProvider cache)
        {
            _connection = connection;
            _options = options;
            _cache = cache;
        }

        /// <summary>
        /// Threads takes this User in its constructor, so the link back to it is set afterwards.
        /// </summary>
        internal void InjectThreads(Threads t)
        {
            _threads = t;
        }

        public async Task GetInitialItineraryAsync(string category = "user")
        {
            if (string.IsNullOrEmpty(category))
            {
                throw new ArgumentException("Category null or empty!");
            }

            var tasks = new List<Task<Response>>();
            // Pages are requested together: with an amount of 3 and a fetch size of 40, the
            // offsets are 0, 40 and 80, each with a limit of 40.
            for (var i = 0; i < _options.ItineraryInitialFetchAmount; i++)
            {
                var require = new Request();
                require.ItineraryThreads = new Threads_Req();
                require.ItineraryThreads.Category = category;
                require.ItineraryThreads.Limit = (uint) _options.ItineraryFetchSize;
                require.ItineraryThreads.Offset = (ulong) (i * _options.ItineraryFetchSize);
                tasks.Add(_connection.SendMessage(require));
            }

            await Task.WhenAll(tasks);
            // Results are merged in request order after all pages finish; a page without threads
            // is skipped.
            foreach (var task in tasks)
            {
                var threadGetResults = task.Result?.ItineraryThreads?.Threads;
                await ProcessThreads(threadGetResults?.ToList());
            }
        }

        /// <summary>
        /// Fetches the next page and returns true if it held threads. A dir other than 1 sends no
        /// limit or offset.
        /// </summary>
        public async Task<bool> GetItinerary(string category = "user", int dir = 1)
        {
            if (_itineraryAllFetched) return false;
            if (string.IsNullOrEmpty(category))
            {
                throw new ArgumentException("Category null or empty!");
            }

            var require = new Request();
            require.ItineraryThreads = new Threads_Req();
            require.ItineraryThreads.Category = category;
            if (dir == 1)
            {
                require.ItineraryThreads.Limit = (uint) _options.ItineraryFetchSize;
                // With 40 threads loaded, the offset is 40.
                require.ItineraryThreads.Offset = (uint) Itinerary.Count;
            }

            var response = await _connection.SendMessage(require);
            var threadResult = response.ItineraryThreads?.Threads?.ToList();

            if (threadResult != null && threadResult.Count > 0)
            {
                await ProcessThreads(threadResult);
                return true;
            }
            else
            {
                _itineraryAllFetched = true;
                return false;
            }
        }

        private async Task ProcessThreads(List<Chat.Obj.ItineraryThread> threads)
        {
            // A null or empty list changes nothing.
            if (threads == null || threads.Count <= 0) return;
            var stubs = await GenerateStubs(threads.Select(x => (x.ThreadId, x.ThreadUpdated)).ToList());

            foreach (var stub in stubs)
            {
                // Existing entries are kept, so a stub never replaces a thread already in the map.
                if (!Itinerary.ContainsKey(stub.Id))
                {
                    Itinerary.Add(stub.Id, stub);
                }
            }

            foreach (var thread in Itinerary)
            {
                var newInfo = threads.FirstOrDefault(x => x.ThreadId == thread.Value.Id);
                if (newInfo != null)
                {
                    // A newer server update time is recorded, and a full thread is re-cached with
                    // it; stubs are not cached.
                    if (thread.Value.DataUpdated < newInfo.ThreadUpdated)
                    {
                        thread.Value.DataUpdated = newInfo.ThreadUpdated;
                        if (!thread.Value.IsStub)
                        {
                            _cache.PutCacheItem(CachingConstants.CacheType.Thread, thread.Value, thread.Value.Id);
                        }
                    }

                    thread.Value.ThreadType = (ThreadType)newInfo.ThreadType;
                    thread.Value.Updated = newInfo.Updated;
                    thread.Value.UpdateNewPostCount(newInfo.NewPosts);
                    thread.Value.NoiseLevel = newInfo.Noise;
                }
            }
        }

        /// <summary>
        /// Looks each id up in the cache only. A cached thread older than the server's update time
        /// is deleted from the cache and replaced by a new stub. Every returned thread, cached or
        /// new, is marked as a stub.
        /// </summary>
        private async Task<Thread[]> GenerateStubs(List<(string, ulong)> td)
        {
            var stubs = new List<Thread>();
            foreach (var (threadId, dataUpdated) in td)
            {
                // -1 tells CreateStub to leave MinTsn unset.
                var minTsn = -1L;
                var t = await _threads.GetThreadAsync(threadId, onlyCheckCache: true);

                if (t != null && t.DataUpdated < dataUpdated)
                {
                    t = null;
                    _cache.Delete(threadId);
                }

                if (t == null)
                    t = _threads.CreateStub(threadId, minTsn);

                t.IsStub = true;
                stubs.Add(t);
            }

            return stubs.ToArray();
        }
    }
}
