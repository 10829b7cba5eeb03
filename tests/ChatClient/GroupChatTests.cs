/*
 * Runs the chat client against the stub group-chat server and uses the harness's admin endpoints
 * to revoke sessions, drop connections, delay replies, and remove members or messages. Each test
 * subscribes one or more channels, provokes a server-side change, and checks the resulting channel
 * statuses, delivery verdicts, events or log lines. Events are read both live, through
 * EventReceivedAsync, and as the channel's kept list from GetEvents, which is ordered newest
 * first. The history tests rely on a page of 20 events, so 25 messages take two requests to reach
 * the root.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ChatClient;
using ChatClient.Transport;
using Xunit;

namespace Tests.ChatClient
{
    /// <summary>
    /// Jobs C1–C5: the chat client against the group-chat server stand-in.
    /// </summary>
    public class GroupChatTests : ChatHarness
    {
        [Fact]
        public async Task C1_ConnectsAuthorizesAndShutsDown()
        {
            var (client, channel) = await JoinAsync("1001", "clans_1");

            Assert.Equal("clans_1", (await channel.GetInfoAsync()).ID);
            // The admin list shows the subscribed user as the only one online.
            Assert.Equal(new[] { "1001" }, await OnlineUsersAsync());

            await channel.ShutdownAsync();
            await client.ShutdownAsync();
            // Shutting down the channel and client closes the connection, which the server shows
            // by listing no users.
            await Until(async () => (await OnlineUsersAsync()).Length == 0, "the connection closed");

            // The same command executed again, as a retry does, goes out and is answered again.
            var commMgr = new AsyncCommunicationManager(Log, await WebSocketsTransport.ConnectAsync(Log, Endpoint), new ProtobufCodec(), "test");
            commMgr.StartProcessing();
            var auth = global::ChatClient.Protocol.ProtocolHelper.WrapPayload(1, "cmd/auth", new global::ChatClient.Protocol.CmdAuthIn { Token = "1001" });
            await commMgr.ExecuteAsync(auth);
            // The second send of the same payload, with request id 1, is answered too, and the
            // answer carries id 1 again.
            Assert.Equal(1, (await commMgr.ExecuteAsync(auth)).RequestId);
            await commMgr.ShutdownAsync();
        }

        [Fact]
        public async Task C1_AuthorizesAgainWhenTheSessionEnds()
        {
            var tokens = 0;
            // Counts calls to the token provider: one for the first authorization and one after
            // the revocation, so 2 in the end.
            var (_, channel) = await JoinAsync("1001", "clans_1", () =>
            {
                Interlocked.Increment(ref tokens);
                return "1001";
            });
            // Revoking ends the session, so the next send must authorize again before it is
            // accepted.
            await AdminAsync(HttpMethod.Post, "users/1001/revoke");

            var results = await channel.SendMessagesAsync(Texts("still here"));

            Assert.Equal(MessageDeliveryResult.DeliveryStatus.Accepted, results.Single().Status);
            Assert.Equal(2, tokens);
        }

        [Fact]
        public async Task C1_ReconnectsAndResubscribesAfterTheConnectionDrops()
        {
            var (_, channel) = await JoinAsync("1001", "clans_1");
            var statuses = Statuses(channel);

            await AdminAsync(HttpMethod.Post, "users/1001/disconnect");
            await Until(() => statuses.Contains(ChannelStatus.Unsubscribed), "the channel to drop");
            var results = await channel.SendMessagesAsync(Texts("back again"));

            Assert.Equal(MessageDeliveryResult.DeliveryStatus.Accepted, results.Single().Status);
            // The exact sequence shows the channel dropped, resubscribed by itself, and then took
            // the send.
            Assert.Equal(new[] { ChannelStatus.Unsubscribed, ChannelStatus.Subscribing, ChannelStatus.Subscribed }, statuses.ToArray());
            Assert.Equal(new[] { "1001" }, await OnlineUsersAsync());
        }

        [Fact]
        public async Task C1_ACommandInFlightEndsWhenTheConnectionDrops()
        {
            var (_, channel) = await JoinAsync("1001", "clans_1");
            // The server holds its replies, so the send below stays in flight long enough for the
            // disconnect to hit it.
            await AdminAsync(HttpMethod.Post, "delay/3000");

            var sending = channel.SendMessagesAsync(Texts("into the void"));
            // Waits for the log line showing the command went out, then 200 ms more, so the drop
            // comes while the command is unanswered.
            await Until(() => Log.Lines.Any(l => l.Text.StartsWith("Sending queued command") && l.Text.Contains("cmd/send_messages")), "the command to go out");
            await Task.Delay(200);
            await AdminAsync(HttpMethod.Post, "users/1001/disconnect");

            // The send must end within 2 seconds, well before the 3-second reply delay would have
            // answered it.
            Assert.Same(sending, await Task.WhenAny(sending, Task.Delay(2000)));
            await Assert.ThrowsAsync<CommunicationManagerClosedException>(() => sending);
        }

        [Fact]
        public async Task C2_JoinsAndLeavesAChannel()
        {
            // Made directly rather than through JoinAsync, so no cleanup is registered and the
            // test shuts it down itself.
            var client = Client.CreateDefaultClient(Log, Endpoint, () => "1001");
            var channel = client.CreateChannel("clans_2");
            var statuses = Statuses(channel);

            await channel.SubscribeAsync();
            Assert.Equal(ChannelStatus.Subscribed, await channel.GetStatusAsync());
            await channel.UnsubscribeAsync();

            Assert.Equal(new[] { ChannelStatus.Subscribing, ChannelStatus.Subscribed, ChannelStatus.Unsubscribed }, statuses.ToArray());
            Assert.Equal(ChannelStatus.Unsubscribed, await channel.GetStatusAsync());
            // Once unsubscribed, a send throws NotSubscribedException instead of going out.
            await Assert.ThrowsAsync<NotSubscribedException>(() => channel.SendMessagesAsync(Texts("gone")));
            await channel.ShutdownAsync();
            await client.ShutdownAsync();
        }

        [Fact]
        public async Task C2_LeavesWhenTheServerRemovesTheMember()
        {
            var (_, channel) = await JoinAsync("1001", "clans_1");
            var statuses = Statuses(channel);

            await AdminAsync(HttpMethod.Delete, "channels/clans_1/members/1001");
            await Until(() => statuses.Contains(ChannelStatus.Unsubscribed), "the channel to leave");

            // The server already ended the subscription, so the client's unsubscribe is answered
            // NOT_SUBSCRIBED, which the client takes as done.
            Assert.DoesNotContain(Log.Lines, l => l.Text.Contains("Failed to close the connection"));
            // Any ClientException subclass passes, since which one the send throws after removal
            // is not fixed here.
            await Assert.ThrowsAnyAsync<ClientException>(() => channel.SendMessagesAsync(Texts("let me in")));
            await Until(async () => await channel.GetStatusAsync() == ChannelStatus.Unsubscribed, "the channel to stay out");
        }

        [Fact]
        public async Task C3_SendsMessagesAndGetsEachVerdict()
        {
            var (_, channel) = await JoinAsync("1001", "clans_1");
            var first = new TextMessage("m-1", "hello");

            // One verdict comes back per message, in send order: "hello" is accepted, the blocked
            // word is filtered out, and the repeat of "m-1" is marked duplicated.
            var results = await channel.SendMessagesAsync(new IMessage[] { first, new TextMessage("m-2", "oh " + BlockedWord), new TextMessage("m-1", "hello") });

            Assert.Equal(new[] { "m-1", "m-2", "m-1" }, results.Select(r => r.MessageID));
            Assert.Equal(new[]
            {
                MessageDeliveryResult.DeliveryStatus.Accepted,
                MessageDeliveryResult.DeliveryStatus.FilteredOut,
                MessageDeliveryResult.DeliveryStatus.Duplicated
            }, results.Select(r => r.Status));
            // 21 messages in one call are refused, while C5 sends 20 in one call, so the count
            // limit lies between them; a 1001-character text is refused as well.
            await Assert.ThrowsAsync<BadArgsException>(() => channel.SendMessagesAsync(Texts(Enumerable.Repeat("x", 21).ToArray())));
            await Assert.ThrowsAsync<BadArgsException>(() => channel.SendMessagesAsync(Texts(new string('x', 1001))));
        }

        [Fact]
        public async Task C4_ReceivesLiveEventsInOrder()
        {
            var (_, listener) = await JoinAsync("1001", "clans_1");
            var (_, sender) = await JoinAsync("1002", "clans_1");
            var received = new ConcurrentQueue<IEvent>();
            listener.EventReceivedAsync += e =>
            {
                received.Enqueue(e.Event);
                return Task.CompletedTask;
            };

            await sender.SendMessagesAsync(new IMessage[] { new TextMessage("m-1", "first"), new TextMessage("m-2", "second") });
            await Until(() => received.Count == 2, "two messages");
            // Deleting a message reaches the listener as an UpdatedEvent for that message, and
            // removing a member arrives as an UnknownEvent whose root names the member.
            await AdminAsync(HttpMethod.Delete, "channels/clans_1/messages/m-1");
            await Until(() => received.Count == 3, "the deletion");
            await AdminAsync(HttpMethod.Delete, "channels/clans_1/members/1002");
            await Until(() => received.Count == 4, "the member's removal");

            var events = received.ToArray();
            Assert.Equal(new[] { "first", "second" }, events.Take(2).Cast<MessageEvent>().Select(e => e.Message));
            Assert.Equal("m-1", Assert.IsType<UpdatedEvent>(events[2]).EventID);
            Assert.Equal("1002", Assert.IsType<UnknownEvent>(events[3]).Root.UserID);
            var snapshot = listener.GetEvents().ToArray();
            // GetEvents lists newest first, so its ids are the live arrival order reversed.
            Assert.Equal(events.Select(e => e.Root.ID).Reverse(), snapshot.Select(e => e.Root.ID));
            Assert.True(snapshot.OfType<MessageEvent>().Single(e => e.Root.MessageID == "m-1").Deleted);
            Assert.False(snapshot.OfType<MessageEvent>().Single(e => e.Root.MessageID == "m-2").Deleted);
        }

        [Fact]
        public async Task C5_LoadsHistoryBackToTheRoot()
        {
            var (_, sender) = await JoinAsync("1002", "clans_1");
            // Sent in two calls of 20 and 5, since one call takes at most 20 messages.
            await sender.SendMessagesAsync(Texts(Enumerable.Range(1, 20).Select(i => "m" + i).ToArray()));
            await sender.SendMessagesAsync(Texts(Enumerable.Range(21, 5).Select(i => "m" + i).ToArray()));
            var (_, reader) = await JoinAsync("1001", "clans_1");

            // The first request loads a page of 20, the second loads the remaining 5 down to the
            // root, whose ParentID is "", and a third throws NoMoreMessagesToReadException.
            await reader.RequestHistoricalEventsAsync();
            Assert.Equal(20, reader.GetEvents().Count());
            await reader.RequestHistoricalEventsAsync();
            var events = reader.GetEvents().Cast<MessageEvent>().ToArray();

            Assert.Equal(Enumerable.Range(1, 25).Reverse().Select(i => "m" + i), events.Select(e => e.Message));
            Assert.Equal("", events.Last().Root.ParentID);
            await Assert.ThrowsAsync<NoMoreMessagesToReadException>(() => reader.RequestHistoricalEventsAsync());
        }

        [Fact]
        public async Task C5_CatchesUpAndFillsTheGapAfterAReconnect()
        {
            var (_, sender) = await JoinAsync("1002", "clans_1");
            await sender.SendMessagesAsync(Texts("m1", "m2", "m3"));
            // JoinQuick keeps the reconnect and gap-filling periods short, so all 28 events can
            // arrive within Until's default 5 seconds.
            var reader = JoinQuick("1001", "clans_1");
            await reader.SubscribeAsync();
            await reader.RequestHistoricalEventsAsync();

            await AdminAsync(HttpMethod.Post, "users/1001/disconnect");
            await sender.SendMessagesAsync(Texts(Enumerable.Range(4, 20).Select(i => "m" + i).ToArray()));
            await sender.SendMessagesAsync(Texts(Enumerable.Range(24, 5).Select(i => "m" + i).ToArray()));

            // Back on its own, the channel takes the newest event, then fills the gap below it.
            await Until(() => reader.GetEvents().Count() == 28, "the gap to fill");
            Assert.Equal(Enumerable.Range(1, 28).Reverse().Select(i => "m" + i), reader.GetEvents().Cast<MessageEvent>().Select(e => e.Message));
        }
    }
}
