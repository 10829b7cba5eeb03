/*
 * Provides a base for chat-client tests: each test gets its own stub server on a free local port,
 * a WebSocket endpoint and an admin HTTP client. InitializeAsync must run before any helper,
 * because the helpers need Endpoint, Admin and Log. The join helpers register a shutdown for every
 * channel they create, and DisposeAsync runs these in creation order, each bounded by a timeout.
 * The Until methods poll a condition for the tests, and RecordingLogger keeps every client log
 * line in one shared queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using ChatClient;
using ChatClient.Transport;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace Tests.ChatClient
{
    /// <summary>
    /// Starts the server stand-in in-process on a free port of 127.0.0.1, one per test, and shuts
    /// down the clients the test made.
    /// </summary>
    public abstract class ChatHarness : IAsyncLifetime
    {
        /// <summary>
        /// Passed to the server as its blocked-word list, so a message containing it is filtered
        /// out (C3 expects FilteredOut).
        /// </summary>
        protected const string BlockedWord = "darn";

        private WebApplication m_App;
        private readonly List<Func<Task>> m_Cleanups = new List<Func<Task>>();

        protected string Endpoint { get; private set; }
        protected HttpClient Admin { get; private set; }
        protected RecordingLogger Log { get; } = new RecordingLogger();

        public async Task InitializeAsync()
        {
            // SmartFox is not used here: it takes a free port of its own and no SSL port.
            m_App = StubServer.ServerHost.Build(new[] { "--urls", "http://127.0.0.1:0", "--GroupChat:BlockedWords=" + BlockedWord, "--SmartFox:Port=0", "--SmartFox:SslPort=-1" });
            await m_App.StartAsync();
            var url = m_App.Urls.First();
            Endpoint = url.Replace("http://", "ws://") + "/groupchat";
            // The trailing slash matters: relative paths such as "users" then resolve to
            // .../groupchat/admin/users instead of replacing the "admin" segment.
            Admin = new HttpClient { BaseAddress = new Uri(url + "/groupchat/admin/") };
        }

        public async Task DisposeAsync()
        {
            foreach (var cleanup in m_Cleanups)
            {
                // WhenAny ends at whichever comes first, so a hung shutdown costs at most 3
                // seconds, and a failed shutdown does not throw here because WhenAny does not
                // rethrow.
                await Task.WhenAny(cleanup(), Task.Delay(3000));
            }
            Admin.Dispose();
            await m_App.DisposeAsync();
        }

        /// <summary>A client as the game makes it, with a channel, subscribed.</summary>
        protected async Task<(Client, IChannel)> JoinAsync(string user, string channelId, TokenProvider tokens = null)
        {
            // By default the token is the user id itself; tests can pass their own provider, for
            // example to count how often one is asked for.
            var client = Client.CreateDefaultClient(Log, Endpoint, tokens ?? (() => user));
            var channel = client.CreateChannel(channelId);
            // The cleanup is registered before subscribing, so a channel whose SubscribeAsync
            // throws is still shut down in DisposeAsync.
            m_Cleanups.Add(async () =>
            {
                await channel.ShutdownAsync();
                await client.ShutdownAsync();
            });
            await channel.SubscribeAsync();
            return (client, channel);
        }

        /// <summary>
        /// The same parts as Client.CreateDefaultClient, with short reconnection and gap-filling
        /// periods.
        /// </summary>
        protected IChannel JoinQuick(string user, string channelId)
        {
            // The channel is returned unsubscribed, so the caller must call SubscribeAsync; the
            // 200 ms periods and the 1-second maximum delay let reconnects and gap filling finish
            // within Until's default 5 seconds.
            var reqIdGen = new ReqIDGen(AtomicIncReqIdGen.Gen);
            var communicationManager = new ReconnectableCommunicationManager(Log, async (initializer, token) =>
            {
                var transport = await WebSocketsTransport.ConnectAsync(Log, Endpoint, token);
                var commMgr = new AsyncCommunicationManager(Log, new HeartbeatTransportWrapper(Log, transport, TimeSpan.Zero, TimeSpan.Zero), new ProtobufCodec(), "test");
                initializer?.Invoke(commMgr);
                commMgr.StartProcessing();
                return commMgr;
            }, new TokenCommunicationManagerAuthorizer(() => user, reqIdGen), new ReconnectableCommunicationManager.Config { ReconnectionDelayMin = TimeSpan.FromMilliseconds(200) });
            var channel = new ChannelManager(Log, channelId, communicationManager,
                (provider, id) => new GapFilingEventsManager(Log, provider, id, new GapFilingEventsManager.Config { GapFilingPeriod = TimeSpan.FromMilliseconds(200) }),
                reqIdGen,
                new ChannelManager.Config { ReconnectionDelayMin = TimeSpan.FromMilliseconds(200), ReconnectionDelayMax = TimeSpan.FromSeconds(1) });
            m_Cleanups.Add(async () =>
            {
                await channel.ShutdownAsync();
                await communicationManager.ShutdownAsync();
            });
            return channel;
        }

        /// <summary>
        /// The admin "users" endpoint answers with a JSON array of the online user ids.
        /// </summary>
        protected async Task<string[]> OnlineUsersAsync() => await Admin.GetFromJsonAsync<string[]>("users");

        protected async Task AdminAsync(HttpMethod method, string path)
        {
            var response = await Admin.SendAsync(new HttpRequestMessage(method, path));
            // A non-success status throws here, failing the test at the admin call.
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Each text gets a new GUID as its message id, so texts sent again, even identical ones,
        /// still carry distinct ids.
        /// </summary>
        protected static IMessage[] Texts(params string[] texts) =>
            texts.Select(t => (IMessage)new TextMessage(Guid.NewGuid().ToString("N"), t)).ToArray();

        /// <summary>
        /// Polls every 20 ms and fails with the given description once the deadline has passed; the
        /// condition is checked first, so one already true never waits.
        /// </summary>
        protected static async Task Until(Func<bool> condition, string what, int timeoutMs = 5000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "Timed out waiting for: " + what);
                await Task.Delay(20);
            }
        }

        protected static async Task Until(Func<Task<bool>> condition, string what, int timeoutMs = 5000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!await condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "Timed out waiting for: " + what);
                await Task.Delay(20);
            }
        }

        /// <summary>Collects a channel's status changes.</summary>
        protected static ConcurrentQueue<ChannelStatus> Statuses(IChannel channel)
        {
            var statuses = new ConcurrentQueue<ChannelStatus>();
            // Only changes raised after this call are collected, so tests call it before the
            // action they watch.
            channel.StatusChangedAsync += e =>
            {
                statuses.Enqueue(e.Status);
                return Task.CompletedTask;
            };
            return statuses;
        }
    }

    /// <summary>Keeps what the client logs, for the tests to look at.</summary>
    public sealed class RecordingLogger : IFieldLogger
    {
        private readonly ConcurrentQueue<(LogLevel, string)> m_Lines;

        public RecordingLogger() : this(new ConcurrentQueue<(LogLevel, string)>())
        {
        }

        private RecordingLogger(ConcurrentQueue<(LogLevel, string)> lines)
        {
            m_Lines = lines;
        }

        public IEnumerable<(LogLevel Level, string Text)> Lines => m_Lines;

        public void Log(LogLevel level, string msg, Exception exc = null) => m_Lines.Enqueue((level, msg));

        /// <summary>
        /// The new logger writes to the same queue, so lines logged through loggers with fields
        /// also appear in Lines; the field itself and any exception are not kept.
        /// </summary>
        public IFieldLogger AddField(string name, object value) => new RecordingLogger(m_Lines);
    }
}
