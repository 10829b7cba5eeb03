/*
 * Exercises the chat library's connection against an in-process ChatBackend: session start and
 * reconnect, the itinerary with unread counts, creating and resolving threads, history loading,
 * posting and editing, group administration, user lookup and languages, and event routing,
 * followed by the rules underneath them: gap fetching, cache purges, error replies, retries and
 * paging. Every test runs its body under MainThread.Run, so packets pushed by the backend are
 * handled between the test's awaits. Group and Post set up server state through a second session,
 * acting as another client would. All tests share one xUnit collection because the library keeps
 * static state.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Chat.Api;
using Chat.Api.Pub;
using LibChat;
using LibChat.API;
using LibChat.API.SimpleEvents;
using StubServer.LibChat;
using ThirdParty.LibChat.API.Events.EventTypes.Events;
using Xunit;
using PubClient = Chat.Api.Pub.Client;
using PubMessage = Chat.Api.Pub.Message;
using PubRoster = Chat.Api.Pub.Roster;

namespace Tests.LibChat
{
    /// <summary>
    /// Jobs L1-L8 of 008_LibChat through LibChatConnection against the backend stand-in, then the
    /// rules they rest on. One class: the library keeps static state (router, user tables).
    /// </summary>
    [Collection("LibChat")]
    public class LibChatTests
    {
        /// <summary>
        /// External ids; the backend maps each one to its own chat user id through UserIdOf.
        /// </summary>
        private const string Me = "1001";
        private const string Bob = "2002";
        private const string Cat = "3003";

        /// <summary>A group made by another client (owner), with the others added.</summary>
        private static (string Id, ChatSession Owner) Group(ChatBackend backend, string owner, params string[] members)
        {
            // The owner's session discards its pushes, since only the library client's view is
            // checked.
            var session = backend.Connect(owner, _ => Task.CompletedTask);
            var id = session.Send(new Request { ClientGroupCreate = new PubClient.GroupCreate_Req() }).ClientGroupCreate.ThreadId;
            var add = new PubClient.GroupAdd_Req { ThreadId = id };
            // Members are given as external ids and turned into backend user ids for the add
            // request.
            add.UserIds.AddRange(members.Select(backend.UserIdOf));
            Assert.Equal(Error.None, session.Send(new Request { ClientGroupAdd = add }).Error);
            return (id, session);
        }

        private static void Post(ChatSession session, string threadId, string json)
        {
            // Each post gets a fresh tracking id.
            var post = new PubMessage.Post_Req { ThreadId = threadId, Payload = Google.Protobuf.ByteString.CopyFromUtf8(json), TrackingId = Guid.NewGuid().ToString() };
            Assert.Equal(Error.None, session.Send(new Request { MessagePost = post }).Error);
        }

        [Fact]
        public void L1_StartsAndKeepsASession() => MainThread.Run(async () =>
        {
            var backend = new ChatBackend();
            var (groupId, _) = Group(backend, Bob, Me);
            var me = await ChatClient.StartAsync(backend, Me);

            Assert.NotNull(me.Connection);
            Assert.Equal(backend.UserIdOf(Me), me.Connection.SessionData.UserId);
            Assert.True((await me.Connection.Ping()).WasSucceeded);
            // The version string is whatever the backend reports.
            Assert.Equal("stub-1", await me.Connection.Info.GetVersionAsync());

            await me.Connection.User.GetInitialItineraryAsync();
            var group = await me.Connection.User.Itinerary[groupId].Open();
            // Reconnecting subscribes the open thread again, so ThreadSubscribe is counted twice:
            // once for Open and once for Reconnect.
            await me.Connection.Reconnect();
            Assert.Equal(2, backend.RequestCounts[Request.RequestOneofCase.ThreadSubscribe]);
            Assert.Contains(group.Id, me.Connection.User.Itinerary.Keys);
            await group.Close();
        });

        [Fact]
        public void L2_ListsConversationsWithUnreadCounts() => MainThread.Run(async () =>
        {
            var backend = new ChatBackend();
            var (groupId, bob) = Group(backend, Bob, Me);
            Post(bob, groupId, "{\"version\":1,\"text\":\"one\"}");
            Post(bob, groupId, "{\"version\":1,\"text\":\"two\"}");
            var (quietId, _) = Group(backend, Cat, Me);

            var me = await ChatClient.StartAsync(backend, Me);
            await me.Connection.User.GetInitialItineraryAsync();

            // Bob's two posts count as unread, while Cat's group, which has no posts, shows zero.
            Assert.Equal(2, me.Connection.User.Itinerary[groupId].NewPosts);
            Assert.Equal(0, me.Connection.User.Itinerary[quietId].NewPosts);
            Assert.Equal(ThreadType.Group, me.Connection.User.Itinerary[groupId].ThreadType);
            // False because every thread fitted in the first page; the 82-thread test at the end
            // shows it returning true.
            Assert.False(await me.Connection.User.GetItinerary());

            var thread = await me.Connection.User.Itinerary[groupId].Open();
            // Opening the thread put that same instance where a cache-only lookup finds it.
            Assert.Same(thread, await me.Connection.Threads.GetThreadAsync(groupId, onlyCheckCache: true));
            await thread.Close();
        });

        [Fact]
        public void L3_FindsCreatesAndDeletesDirectThreadsAndGroups() => MainThread.Run(async () =>
        {
            var backend = new ChatBackend();
            var me = await ChatClient.StartAsync(backend, Me);

            var dm = await me.Connection.Threads.CreateAsync(Bob);
            Assert.Equal(ThreadType.DirectMessage, dm.ThreadType);
            Assert.Contains(backend.UserIdOf(Bob), dm.DirectMessageMemberChatIds);
            // ResolveAsync finds the existing direct thread from the other user's external id.
            Assert.Equal(dm.Id, (await me.Connection.Threads.ResolveAsync(Bob)).Id);

            var group = await me.Connection.Threads.CreateGroupAsync(Chat.Json("{\"version\":1,\"name\":\"Team\"}"));
            Assert.Equal(ThreadType.Group, group.ThreadType);
            Assert.Equal("Team", (string)group.MetaData["name"]);

            await me.Connection.Threads.DeleteDmThreadSouqaID(Bob);
            // The itinerary entry disappears after the call rather than with it, so the test polls
            // before checking that ResolveAsync now returns null.
            await Chat.Until(() => !me.Connection.User.Itinerary.ContainsKey(dm.Id));
            Assert.Null(await me.Connection.Threads.ResolveAsync(Bob));
        });

        [Fact]
        public void L4_OpensAndReadsAConversation() => MainThread.Run(async () =>
        {
            var backend = new ChatBackend();
            var (groupId, bob) = Group(backend, Bob, Me);
            for (var i = 1; i <= 30; i++)
            {
                // Each payload carries its post number n, from 1 to 30.
                Post(bob, groupId, $"{{\"version\":1,\"n\":{i}}}");
            }

            var me = await ChatClient.StartAsync(backend, Me);
            var thread = await (await me.Connection.Threads.GetThreadAsync(groupId)).Open();
            await thread.GetInitialHistoryAsync(10);

            // The test expects 20 loaded entries after asking for 10, and the 30th post at tsn 32,
            // so two thread entries come before the posts.
            Assert.Equal(20, thread.Messages.Count);
            Assert.Equal(32, thread.Messages.Keys.Max());
            Assert.Equal(30, (int)((PostMessage)thread.Messages[32]).Data["n"]);
            await thread.Close();
        });

        [Fact]
        public void L5_PostsEditsDeletesAndSharesTypingAndCursors() => MainThread.Run(async () =>
        {
            var backend = new ChatBackend();
            var (groupId, bob) = Group(backend, Bob, Me);
            var me = await ChatClient.StartAsync(backend, Me);
            var thread = await (await me.Connection.Threads.GetThreadAsync(groupId)).Open();
            await thread.GetInitialHistoryAsync(10);
            // Captures are created before the actions so that no early event is missed.
            using var replaced = Chat.Capture<ReplacedMessageEvent>();
            using var typing = Chat.Capture<TypingEvent>();

            // The post is not awaited; its arrival is detected by polling the message map.
            _ = thread.PostMessage(Chat.Json("{\"version\":1,\"text\":\"hello\"}"));
            await Chat.Until(() => thread.Messages.Values.OfType<PostMessage>().Any());
            var tsn = thread.Messages.Values.OfType<PostMessage>().Single().Tsn;
            // Once the server copy with its tsn is present, no temporary local copy may remain.
            Assert.Empty(thread.MessageDispatcher.TemporaryPostMessages);

            Assert.Equal(Error.None, (await thread.UpdateMessage((ulong)tsn, Chat.Json("{\"version\":1,\"text\":\"edited\"}"))).Error);
            await Chat.Until(() => (string)((PostMessage)thread.Messages[tsn]).Data?["text"] == "edited");
            Assert.Contains(replaced.Events, e => e.ThreadId == groupId);

            Assert.Equal(Error.None, (await thread.DeleteMessage((ulong)tsn)).Error);
            await Chat.Until(() => thread.Messages[tsn].Updates.Any(u => u.MessageType == MessageType.Delete));
            // A deleted post keeps its entry and gains a Delete update, but its payload is null.
            Assert.Null(((PostMessage)thread.Messages[tsn]).Payload);

            await thread.TypingMessageAsync();
            await thread.CursorChangeAsync();
            var members = bob.Send(new Request { RosterMembers = new PubRoster.Members_Req { ThreadId = groupId } }).RosterMembers.Members;
            // Another client reading the roster sees this member's cursor at the thread's HighTsn.
            Assert.Equal((ulong)thread.ThreadHistory.HighTsn, members.Single(m => m.UserId == me.Connection.SessionData.UserId).Cursor.Tsn);

            bob.Send(new Request { MessageTyping = new PubMessage.Typing_Req { ThreadId = groupId } });
            bob.Send(new Request { RosterCursor = new PubRoster.Cursor_Req { ThreadId = groupId, Tsn = 2 } });
            // Bob's typing and cursor pushes both arrive as TypingEvent, told apart by EventType;
            // the cursor carries the tsn Bob sent, 2.
            await Chat.Until(() => typing.Events.Any(e => e.EventType == EventType.CursorChange));
            Assert.Contains(typing.Events, e => e.EventType == EventType.Typing && e.UserId == backend.UserIdOf(Bob));
            Assert.Equal(2UL, typing.Events.Single(e => e.EventType == EventType.CursorChange).Cursor.Tsn);
            await thread.Close();
        });

        [Fact]
        public void L6_AdministersAGroup() => MainThread.Run(async () =>
        {
            var backend = new ChatBackend();
            var me = await ChatClient.StartAsync(backend, Me);
            var group = await (await me.Connection.Threads.CreateGroupAsync(Chat.Json("{\"version\":1,\"name\":\"G\"}"))).Open();
            var bobId = backend.UserIdOf(Bob);
            var catId = backend.UserIdOf(Cat);

            await group.ThreadRoster.GroupAddRangeAsync(new() { Bob, Cat });
            // The roster holds both added users and the creator, compared without regard to order.
            Assert.Equal(new[] { bobId, catId, me.Connection.SessionData.UserId }.OrderBy(x => x), group.ThreadRoster.Roster.Keys.Select(u => u.Id).OrderBy(x => x));

            // Levels are changed by external id; the roster is then checked by backend user id.
            await group.ThreadRoster.GroupChangeUserAuthLevelAsync(new() { (Bob, AuthLevel.Owner) });
            Assert.Equal(AuthLevel.Owner, group.ThreadRoster.Roster.Single(r => r.Key.Id == bobId).Value.AuthLevel);

            await group.ThreadRoster.GroupRemoveRangeAsync(new() { Cat });
            Assert.DoesNotContain(group.ThreadRoster.Roster.Keys, u => u.Id == catId);

            // PutData returns the stored metadata, so the new name can be read from the result.
            Assert.Equal("H", (string)(await group.PutData(Chat.Json("{\"version\":2,\"name\":\"H\"}")))["name"]);
            await group.SetNoiseLevel(false);
            // Passing false to SetNoiseLevel leaves the member at Silent.
            Assert.Equal(global::Chat.Obj.RosterUser.Types.NoiseLevel.Silent, group.NoiseLevel);

            await group.LeaveGroupAsync();
            Assert.DoesNotContain(group.Id, me.Connection.User.Itinerary.Keys);
            await group.Close();

            // The answer to the create names the group (no roster push to the session that made it).
            var other = await me.Connection.Threads.CreateGroupAsync();
            Assert.Equal(ThreadType.Group, other.ThreadType);
            await other.DeleteGroupThread();
            // ignoreCache forces the lookup to the server, where the deleted group now gives null.
            Assert.Null(await me.Connection.Threads.GetThreadAsync(other.Id, ignoreCache: true));
        });

        [Fact]
        public void L7_LooksUpUsersAndKeepsLanguages() => MainThread.Run(async () =>
        {
            var backend = new ChatBackend();
            var me = await ChatClient.StartAsync(backend, Me);

            // Backend ids come back in the order the external ids were asked.
            var ids = await me.Connection.Users.EnabledCheck(new() { Bob, Cat });
            Assert.Equal(new[] { backend.UserIdOf(Bob), backend.UserIdOf(Cat) }, ids);
            Assert.Equal(backend.UserIdOf(Bob), me.Connection.Users.ExternalToUserId[Bob].Id);

            var dm = await me.Connection.Threads.CreateAsync(Bob);
            // The member list also holds Bob's external id as a number.
            Assert.Contains(2002L, dm.DirectMessageMemberSouqaIds);

            // One language set was sent at the first start; restarting with the same cache and the
            // same default languages sends none.
            Assert.Equal(1, backend.RequestCounts[Request.RequestOneofCase.UserSetLang]);
            await ChatClient.StartAsync(backend, Me, me.Cache);
            Assert.Equal(1, backend.RequestCounts[Request.RequestOneofCase.UserSetLang]);
            // Different languages make the next start send UserSetLang again, so the count reaches
            // 2.
            await ChatClient.StartAsync(backend, Me, me.Cache, new GARRAREX.LibChat.Payload.LanguagesPayloadData("en", "fr-FR", ""));
            Assert.Equal(2, backend.RequestCounts[Request.RequestOneofCase.UserSetLang]);
        });

        [Fact]
        public void L8_RoutesEventsToSubscribers() => MainThread.Run(async () =>
        {
            var backend = new ChatBackend();
            var (groupId, bob) = Group(backend, Bob, Me);
            var me = await ChatClient.StartAsync(backend, Me);
            await me.Connection.User.GetInitialItineraryAsync();
            // Not in a using, because it is disposed halfway through to check unsubscribing.
            var newPosts = Chat.Capture<NewPostEvent>();
            using var changes = Chat.Capture<ThreadChangeEvent>();

            Post(bob, groupId, "{\"version\":1,\"text\":\"ping\"}");
            await Chat.Until(() => newPosts.Events.Any());
            // One new post gives a count of 1 in both the event and the itinerary entry.
            Assert.Equal(1UL, newPosts.Events.Single().NewPosts);
            Assert.Equal(1, me.Connection.User.Itinerary[groupId].NewPosts);

            // After disposal Bob changes the thread data and posts again; the ThreadChangeEvent
            // plus 100 ms shows events still flow, yet the disposed capture keeps its single
            // event.
            newPosts.Dispose();
            bob.Send(new Request { ThreadData = new global::Chat.Api.Pub.Thread.Data_Req { ThreadId = groupId, DataPub = Google.Protobuf.ByteString.CopyFromUtf8("{\"version\":1}") } });
            Post(bob, groupId, "{\"version\":1,\"text\":\"pong\"}");
            await Chat.Until(() => changes.Events.Any());
            await Task.Delay(100);
            Assert.Single(newPosts.Events);
        });

        [Fact]
        public void MissingMessagesAreFetchedByTheirRange() => MainThread.Run(async () =>
        {
            var backend = new ChatBackend();
            var (groupId, bob) = Group(backend, Bob, Me);
            Post(bob, groupId, "{\"version\":1}");
            var me = await ChatClient.StartAsync(backend, Me);
            var thread = await (await me.Connection.Threads.GetThreadAsync(groupId)).Open();
            await thread.GetInitialHistoryAsync(10);

            // AppendSilently adds entries without pushing them. With Bob's first post at tsn 3,
            // the silent entries take tsns 4 and 5 and the pushed post takes 6, which leaves a gap
            // of exactly 4 to 5.
            backend.AppendSilently(groupId, Bob, "{\"version\":1}");
            backend.AppendSilently(groupId, Bob, "{\"version\":1}");
            Post(bob, groupId, "{\"version\":1}");
            // Waits up to 8000 ms because the gap is filled by the background fetcher, not by the
            // push.
            await Chat.Until(() => thread.Messages.ContainsKey(4) && thread.Messages.ContainsKey(5), 8000);
            Assert.Contains(backend.HistoryRequests, r => r.MaxTsn == 5 && r.MinTsn == 4);
            await thread.Close();

            // A gap below the lowest tsn, like one above the highest, marks only the tsns strictly between.
            var gaps = new MissingTsnFetcher();
            // Dependencies this check does not use are passed as null.
            gaps.InjectDependencies(((LibChatConnection)me.Connection).Logging, null, null, null);
            // Insert takes an upper and a lower tsn and marks only those strictly between: 9 and 5
            // give 6 to 8, and 13 and 10 give 11 to 12, whichever way the flag is set.
            gaps.InsertTsnGaps(9, 5, false);
            gaps.InsertTsnGaps(13, 10, true);
            Assert.Equal("6-8 11-12", string.Join(" ", gaps.GetMissingTsnRanges().Select(r => $"{r.First()}-{r.Last()}")));

            // A re-fetch whose history request throws (the network is down) leaves the fetching running.
            var requests = 0;
            var failing = new MissingTsnFetcher();
            // Every history request throws, so at least two calls prove the fetcher kept retrying
            // after the first failure.
            failing.InjectDependencies(((LibChatConnection)me.Connection).Logging, ConnectionFactory.GetDefaultOptions,
                (count, maxTsn, minTsn, recursiveBypass, compactToBypass) =>
                {
                    // Interlocked because the fetcher may call this from another thread.
                    System.Threading.Interlocked.Increment(ref requests);
                    throw new TimeoutException("offline");
                }, null);
            failing.InsertTsnGaps(9, 5, false);
            failing.StartFetching();
            await Chat.Until(() => requests >= 2, 8000);
            // Stops the retry loop so it does not outlive the test.
            failing.StopFetching();
        });

        [Fact]
        public void RedeliveredHistoryStopsTheBatch() => MainThread.Run(async () =>
        {
            var backend = new ChatBackend();
            var (groupId, bob) = Group(backend, Bob, Me);
            for (var i = 1; i <= 5; i++)
            {
                Post(bob, groupId, $"{{\"version\":1,\"n\":{i}}}");
            }

            var me = await ChatClient.StartAsync(backend, Me);
            var thread = await (await me.Connection.Threads.GetThreadAsync(groupId)).Open();
            await thread.GetInitialHistoryAsync(10);
            using var deliveries = Chat.Capture<DeliveryEvent>();
            // History is already fully loaded, so asking again yields one delivery and the count
            // stays at 7: two thread entries plus the five posts.
            await thread.GetHistoryAsync(10);

            Assert.Single(deliveries.Events);
            Assert.Equal(7, thread.Messages.Count);
            await thread.Close();
        });

        [Fact]
        public void RestartBySameUserKeepsTheMemoryCache() => MainThread.Run(async () =>
        {
            var backend = new ChatBackend();
            var first = await ChatClient.StartAsync(backend, Me);
            // The first start purges memory once; a restart by the same user keeps it, and a start
            // by another user purges it again.
            Assert.Equal(1, first.Cache.MemoryPurges);

            await ChatClient.StartAsync(backend, Me, first.Cache);
            Assert.Equal(1, first.Cache.MemoryPurges);

            var other = await ChatClient.StartAsync(backend, Bob, first.Cache);
            Assert.Equal(2, first.Cache.MemoryPurges);
            Assert.Equal(backend.UserIdOf(Bob), other.Connection.SessionData.UserId);
        });

        [Fact]
        public void MembersAddedBySomeoneElseAreApplied() => MainThread.Run(async () =>
        {
            var backend = new ChatBackend();
            var (groupId, _) = Group(backend, Bob, Me);
            var me = await ChatClient.StartAsync(backend, Me);
            var thread = await (await me.Connection.Threads.GetThreadAsync(groupId)).Open();
            // A roster change adding Cat is built by hand and passed straight to HandlePacket, as
            // a push caused by another client would arrive.
            var change = new global::Chat.Obj.Event.Types.RosterChange { ThreadId = groupId };
            change.Changes.Add(new global::Chat.Obj.Event.Types.RosterChange.Types.Change { UserId = backend.UserIdOf(Cat), Added = new() });
            var packet = new Packet { Event = new global::Chat.Obj.Event { RosterChange = change } };

            await me.Connection.HandlePacket(Google.Protobuf.MessageExtensions.ToByteArray(packet));
            Assert.Contains(thread.ThreadRoster.Roster.Keys, u => u.Id == backend.UserIdOf(Cat));
            await thread.Close();
        });

        [Fact]
        public void ErrorRepliesReachTheCaller() => MainThread.Run(async () =>
        {
            var backend = new ChatBackend();
            // A Notfound reply to the user fetch leaves no connection.
            backend.ForcedErrors[Request.RequestOneofCase.UserGet] = Error.Notfound;
            Assert.Null((await ChatClient.StartAsync(backend, Me)).Connection);

            // A Maintenance reply still produces a connection and raises exactly one
            // MaintenanceEvent and one OnConnectionMaintenanceEvent.
            backend.ForcedErrors[Request.RequestOneofCase.UserGet] = Error.Maintenance;
            using (var maintenance = Chat.Capture<MaintenanceEvent>())
            using (var unverified = Chat.Capture<OnConnectionMaintenanceEvent>())
            {
                Assert.NotNull((await ChatClient.StartAsync(backend, Me)).Connection);
                Assert.Single(maintenance.Events);
                Assert.Single(unverified.Events);
            }

            backend.ForcedErrors.Clear();
            var me = await ChatClient.StartAsync(backend, Me);
            var (groupId, _) = Group(backend, Bob, Me);
            await me.Connection.User.GetInitialItineraryAsync();
            var thread = me.Connection.User.Itinerary[groupId];
            using var roster = Chat.Capture<RosterChangeEvent>();
            // A Notauthorised reply to the noise change takes the thread out of the itinerary and
            // reports this user as removed from the roster.
            backend.ForcedErrors[Request.RequestOneofCase.RosterNoise] = Error.Notauthorised;
            await thread.SetNoiseLevel(false);
            Assert.DoesNotContain(groupId, me.Connection.User.Itinerary.Keys);
            Assert.Contains(roster.Events, e => e.RosterRemoved.Contains(me.Connection.SessionData.UserId));
        });

        [Fact]
        public void UnansweredRequestsTimeOutAfterThreeTries() => MainThread.Run(async () =>
        {
            var backend = new ChatBackend();
            var pings = 0;
            // Only Ping fails, with the library's own TimeoutException; every other request
            // reaches the session.
            var me = await ChatClient.StartAsync(backend, Me, transport: (session, bytes) =>
            {
                if (Request.Parser.ParseFrom(bytes).RequestCase != Request.RequestOneofCase.Ping)
                {
                    return Task.FromResult(session.Handle(bytes));
                }

                pings++;
                return Task.FromException<byte[]>(new global::LibChat.Exceptions.TimeoutException());
            });
            using var timeouts = Chat.Capture<TimeoutEvent>();
            Assert.False((await me.Connection.Ping()).WasSucceeded);
            // Three attempts are made and a single TimeoutEvent is raised for the failed ping.
            Assert.Equal(3, pings);
            Assert.Single(timeouts.Events);

            // A user that cannot be fetched (no try answered) starts no connection.
            var unknown = await ChatClient.StartAsync(backend, Me, transport: (session, bytes) =>
                Request.Parser.ParseFrom(bytes).RequestCase == Request.RequestOneofCase.UserGet
                    ? Task.FromException<byte[]>(new global::LibChat.Exceptions.TimeoutException())
                    : Task.FromResult(session.Handle(bytes)));
            Assert.Null(unknown.Connection);
        });

        [Fact]
        public void OlderHistoryLeavesTheRosterAsTheServerKeepsIt() => MainThread.Run(async () =>
        {
            var backend = new ChatBackend();
            // Cat's removal and Me's promotion to owner happen before the 25 posts, so those
            // roster entries lie beyond the first history pages.
            var (groupId, bob) = Group(backend, Bob, Me, Cat);
            var remove = new PubClient.GroupRemove_Req { ThreadId = groupId };
            remove.UserIds.Add(backend.UserIdOf(Cat));
            Assert.Equal(Error.None, bob.Send(new Request { ClientGroupRemove = remove }).Error);
            var auth = new PubClient.GroupAuth_Req { ThreadId = groupId };
            auth.Operations.Add(new PubClient.GroupAuth_Req.Types.Operation { UserId = backend.UserIdOf(Me), Level = global::Chat.Obj.RosterUser.Types.AuthLevel.Owner });
            Assert.Equal(Error.None, bob.Send(new Request { ClientGroupAuth = auth }).Error);
            for (var i = 1; i <= 25; i++)
            {
                Post(bob, groupId, $"{{\"version\":1,\"n\":{i}}}");
            }

            var me = await ChatClient.StartAsync(backend, Me);
            var thread = await (await me.Connection.Threads.GetThreadAsync(groupId)).Open();
            await thread.GetInitialHistoryAsync(10);
            // Asks for the page just below the lowest tsn already loaded.
            await thread.GetHistoryAsync(10, thread.Messages.Keys.Min() - 1);

            // The older page holds the Join entry, yet the roster stays as the server has it now:
            // Cat absent and Me an owner.
            Assert.Contains(thread.Messages.Values, m => m.MessageType == MessageType.Join);
            Assert.DoesNotContain(thread.ThreadRoster.Roster.Keys, u => u.Id == backend.UserIdOf(Cat));
            Assert.Equal(AuthLevel.Owner, thread.ThreadRoster.Roster.Single(r => r.Key.Id == backend.UserIdOf(Me)).Value.AuthLevel);
            await thread.Close();
        });

        [Fact]
        public void TheNextItineraryPageStartsAtTheFirstThreadNotLoaded() => MainThread.Run(async () =>
        {
            var backend = new ChatBackend();
            var bob = backend.Connect(Bob, _ => Task.CompletedTask);
            // One add request is reused for every group, with only ThreadId swapped each time.
            var add = new PubClient.GroupAdd_Req { UserIds = { backend.UserIdOf(Me) } };
            for (var i = 0; i < 82; i++)
            {
                add.ThreadId = bob.Send(new Request { ClientGroupCreate = new PubClient.GroupCreate_Req() }).ClientGroupCreate.ThreadId;
                Assert.Equal(Error.None, bob.Send(new Request { ClientGroupAdd = add }).Error);
            }

            var me = await ChatClient.StartAsync(backend, Me);
            await me.Connection.User.GetInitialItineraryAsync();
            // The first page holds 80 of the 82 threads; GetItinerary then returns true and loads
            // the remaining two.
            Assert.Equal(80, me.Connection.User.Itinerary.Count);
            Assert.True(await me.Connection.User.GetItinerary());
            Assert.Equal(82, me.Connection.User.Itinerary.Count);
        });
    }
}
