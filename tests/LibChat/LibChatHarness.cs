/*
 * Drives the chat library against an in-process ChatBackend in the way a host would.
 * MemoryChatCacheProvider keeps live objects in one dictionary and their JSON in another, so a
 * memory purge loses nothing that a later read cannot rebuild, and one cache can be handed to a
 * second ChatClient.StartAsync. StartAsync routes backend pushes into the connection's
 * HandlePacket, through MainThread when the test runs under it, and wraps request handling in a
 * Transport. Captured subscribes to the event router on construction and stays subscribed until
 * disposed. MainThread.Run pumps posted callbacks on the calling thread until the test body's task
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Chat.Api.Pub;
using GARRAREX.LibChat.Payload;
using Google.Protobuf;
using LibChat;
using LibChat.API;
using LibChat.Caching;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StubServer.LibChat;

namespace Tests.LibChat
{
    /// <summary>
    /// A host's cache in two layers, like the game's: live objects in memory over JSON "on disk".
    /// </summary>
    internal class MemoryChatCacheProvider : ChatCacheProvider
    {
        /// <summary>
        /// Both dictionaries share keys made of cache type plus key; m_Memory holds live instances,
        /// m_Disk their JSON text, and every member locks on m_Memory.
        /// </summary>
        private readonly Dictionary<(CachingConstants.CacheType, string), object> m_Memory = new();
        private readonly Dictionary<(CachingConstants.CacheType, string), string> m_Disk = new();

        /// <summary>
        /// Incremented on each PurgeMemoryCache call, so tests can tell whether a connection start
        /// cleared memory.
        /// </summary>
        public int MemoryPurges { get; private set; }

        public override Task<T> Get<T>(CachingConstants.CacheType cacheType, string key)
        {
            lock (m_Memory)
            {
                // A null key falls back to the type's entry in CachingConstants.CacheMap.
                var id = (cacheType, key ?? CachingConstants.CacheMap[cacheType]);
                // A live object of another type is not returned: the code falls through to the
                // JSON, deserializes it as T and overwrites the memory entry.
                if (m_Memory.TryGetValue(id, out var live) && live is T value)
                {
                    return Task.FromResult(value);
                }

                if (!m_Disk.TryGetValue(id, out var json))
                {
                    return Task.FromResult<T>(null);
                }

                // Rebuilt from JSON and stored back in memory, so the next Get for this key
                // returns the same instance.
                value = JsonConvert.DeserializeObject<T>(json);
                m_Memory[id] = value;
                return Task.FromResult(value);
            }
        }

        public override Task<List<Message>> GetThreadHistory(string threadId, GetMessageDeserializationType typeOf)
        {
            lock (m_Memory)
            {
                if (!m_Disk.TryGetValue((CachingConstants.CacheType.ThreadHistory, threadId), out var json))
                {
                    return Task.FromResult<List<Message>>(null);
                }

                // Each array element's numeric MessageType is cast to the enum and passed to
                // typeOf, which picks the concrete Message class to deserialize into.
                return Task.FromResult(JArray.Parse(json).Select(m => (Message)m.ToObject(typeOf((MessageType)(int)m["MessageType"]))).ToList());
            }
        }

        public override void Put(CachingConstants.CacheType type, string key, object value)
        {
            lock (m_Memory)
            {
                m_Memory[(type, key)] = value;
                // ReferenceLoopHandling.Ignore lets objects that point back at their parents
                // serialize instead of throwing.
                m_Disk[(type, key)] = JsonConvert.SerializeObject(value, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
            }
        }

        public override void Delete(string key)
        {
            lock (m_Memory)
            {
                // Removes the key under every cache type; ToList takes a copy of the keys because
                // removing entries while enumerating a Dictionary's keys throws.
                foreach (var id in m_Memory.Keys.Where(k => k.Item2 == key).ToList())
                {
                    m_Memory.Remove(id);
                }

                foreach (var id in m_Disk.Keys.Where(k => k.Item2 == key).ToList())
                {
                    m_Disk.Remove(id);
                }
            }
        }

        public override void PurgeMemoryCache()
        {
            lock (m_Memory)
            {
                // Only the memory layer is cleared, so later Get calls rebuild objects from the
                // JSON layer.
                MemoryPurges++;
                m_Memory.Clear();
            }
        }

        public override Task PurgePersistedCache()
        {
            lock (m_Memory)
            {
                m_Disk.Clear();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Used size is the total count of JSON characters across all entries.
        /// </summary>
        public override long GetUsedSize() => m_Disk.Values.Sum(v => (long)v.Length);

        /// <summary>
        /// Capacity is reported as long.MaxValue, so the used size never comes near it.
        /// </summary>
        public override long GetTotalSize() => long.MaxValue;
    }

    /// <summary>One library connection to the in-process backend, fed as a host feeds it.</summary>
    internal class ChatClient
    {
        public ILibChatConnection Connection;
        public ChatSession Session;
        public MemoryChatCacheProvider Cache;
        /// <summary>
        /// Lines are stored as "level: text"; the lock is there because the log callback and test
        /// readers may run on different threads.
        /// </summary>
        public readonly List<string> Log = new();

        public static async Task<ChatClient> StartAsync(ChatBackend backend, string souqaId, MemoryChatCacheProvider cache = null,
            LanguagesPayloadData languages = null, Func<ChatSession, byte[], Task<byte[]>> transport = null)
        {
            // A cache passed in is reused, which is how tests restart a user with what the
            // previous connection cached.
            var client = new ChatClient { Cache = cache ?? new MemoryChatCacheProvider() };
            var main = System.Threading.SynchronizationContext.Current as MainThread;
            // Connection is read when the packet arrives; a packet pushed before CreateConnection
            // has returned finds it null and is dropped as a completed task.
            Func<byte[], Task> push = packet => client.Connection?.HandlePacket(packet) ?? Task.CompletedTask;
            // Under MainThread.Run, pushes are sent through main.Invoke so they run on the test
            // thread between its awaits, not alongside it.
            client.Session = backend.Connect(souqaId, main == null ? push : packet => main.Invoke(() => push(packet)));
            var options = ConnectionFactory.GetDefaultOptions;
            options.ChatCacheProvider = client.Cache;
            options.Verbose = true;
            options.LogCallback = (level, text) =>
            {
                lock (client.Log)
                {
                    client.Log.Add($"{level}: {text}");
                }
            };
            // By default the bytes go straight to the session and its reply is returned
            // synchronously; tests pass their own transport to fail or count chosen requests.
            transport ??= (session, bytes) => Task.FromResult(session.Handle(bytes));
            // The transport's timeout argument is not used, and the clock is real UTC time.
            var wire = new Transport((bytes, timeout) => transport(client.Session, bytes), () => DateTime.UtcNow);
            // When the user cannot be fetched, the tests expect Connection to be null here.
            client.Connection = await new ConnectionFactory().CreateConnection(wire, options, souqaId, languages ?? new LanguagesPayloadData("en", "en-GB", ""));
            return client;
        }
    }

    internal static class Chat
    {
        /// <summary>Sends a request as another client of the backend would.</summary>
        public static Response Send(this ChatSession session, Request request)
        {
            // Serializes the request, lets the session answer it synchronously and parses the
            // reply bytes.
            return Response.Parser.ParseFrom(session.Handle(request.ToByteArray()));
        }

        public static async Task Until(Func<bool> condition, int timeoutMs = 5000)
        {
            // Counts only the delays, not real elapsed time: with the default 5000 ms the
            // condition is checked up to 251 times, 20 ms apart, before the throw.
            var waited = 0;
            // The condition is checked first, so one that already holds returns without any delay.
            while (!condition())
            {
                if (waited >= timeoutMs)
                {
                    throw new TimeoutException("condition not met in time");
                }

                await Task.Delay(20);
                waited += 20;
            }
        }

        /// <summary>Collects the router's events of one type until disposed.</summary>
        public static Captured<T> Capture<T>() => new Captured<T>();

        public static JObject Json(string text) => JObject.Parse(text);
    }

    internal sealed class Captured<T> : IDisposable
    {
        /// <summary>
        /// Guarded by its own lock because the router may call Add from whichever thread raises the
        /// event.
        /// </summary>
        private readonly List<T> m_Events = new();

        public Captured()
        {
            // Collection starts at construction, so create the capture before the action whose
            // events it should see.
            LibChatEventSubscriptionRouter.Subscribe<T>(Add);
        }

        public List<T> Events
        {
            get
            {
                lock (m_Events)
                {
                    // Returns a copy so callers can enumerate while new events are still being
                    // added.
                    return m_Events.ToList();
                }
            }
        }

        private void Add(T e)
        {
            lock (m_Events)
            {
                m_Events.Add(e);
            }
        }

        /// <summary>
        /// A second method-group delegate for the same instance and method compares equal to the
        /// one subscribed.
        /// </summary>
        public void Dispose() => LibChatEventSubscriptionRouter.Unsubscribe<T>(Add);
    }
}

namespace Tests.LibChat
{
    using System.Collections.Concurrent;
    using System.Threading;

    /// <summary>
    /// One thread that runs the test and every continuation posted to it, as the engine's main
    /// thread runs the game: pushed packets are handled there, between the test's own awaits.
    /// </summary>
    internal sealed class MainThread : SynchronizationContext
    {
        /// <summary>
        /// Work posted by awaits in the test body, drained in order by Run on its own thread.
        /// </summary>
        private readonly BlockingCollection<(SendOrPostCallback, object)> m_Queue = new();

        public override void Post(SendOrPostCallback d, object state)
        {
            try
            {
                // Once Run has called CompleteAdding, Add throws InvalidOperationException.
                m_Queue.Add((d, state));
            }
            catch (InvalidOperationException)
            {
                // Posts that arrive after the body has finished run on the thread pool instead of
                // being lost.
                ThreadPool.QueueUserWorkItem(_ => d(state));
            }
        }

        /// <summary>Runs an action on this thread; the task ends when the action's task does.</summary>
        public Task Invoke(Func<Task> action)
        {
            var done = new TaskCompletionSource();
            // The async lambda becomes a void callback, so the catch is what carries the action's
            // exception to the returned task.
            Post(async _ =>
            {
                try
                {
                    await action();
                    done.SetResult();
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }, null);
            return done.Task;
        }

        public static void Run(Func<Task> body)
        {
            var context = new MainThread();
            var previous = Current;
            // Installed before the body starts, so every await inside it resumes on this thread.
            SetSynchronizationContext(context);
            try
            {
                var task = body();
                // Runs on the default scheduler because this thread is busy pumping; completing
                // adding lets the loop below end once the queue is empty.
                task.ContinueWith(_ => context.m_Queue.CompleteAdding(), TaskScheduler.Default);
                // Blocks while waiting for callbacks and ends only after adding has completed and
                // the queue is drained.
                foreach (var (callback, state) in context.m_Queue.GetConsumingEnumerable())
                {
                    callback(state);
                }

                // Rethrows the body's exception to the test framework.
                task.GetAwaiter().GetResult();
            }
            finally
            {
                // Restores the caller's context even when the body throws.
                SetSynchronizationContext(previous);
            }
        }
    }
}
