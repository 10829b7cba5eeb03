// Stand-in for the LibChat backend (008_LibChat's chat service): answers the library's protobuf
// requests (Chat.Api.Pub.Request -> Response) from users, threads and messages kept in memory,
// and pushes the events the library waits for (Chat.Api.Pub.Packet) to each user's sessions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Channels;
using System.Threading.Tasks;
using Chat.Api;
using Chat.Api.Pub;
using Chat.Obj;
using Google.Protobuf;
using ObjThread = Chat.Obj.Thread;
using SpecType = Chat.Obj.Thread.Types.Spec.Types.Type;
using AuthLevel = Chat.Obj.RosterUser.Types.AuthLevel;
using NoiseLevel = Chat.Obj.RosterUser.Types.NoiseLevel;
using PubClient = Chat.Api.Pub.Client;
using PubItinerary = Chat.Api.Pub.Itinerary;
using PubMessage = Chat.Api.Pub.Message;
using PubRoster = Chat.Api.Pub.Roster;
using PubService = Chat.Api.Pub.Service;
using PubThread = Chat.Api.Pub.Thread;
using PubUser = Chat.Api.Pub.User;

namespace StubServer.LibChat
{
    /// <summary>
    /// The chat service: one instance holds every user, thread and message. Each connected client
    /// is a <see cref="ChatSession"/>; its requests go through <see cref="ChatSession.Handle"/>
    /// and its pushed packets come out of the session's push callback, in order.
    /// </summary>
    public class ChatBackend
    {
        public const int MaxGroupMembers = 32;
        public const ulong SubscriptionTtl = 60;

        private readonly object m_Lock = new object();
        private readonly Dictionary<string, ChatUserRecord> m_Users = new Dictionary<string, ChatUserRecord>();
        private readonly Dictionary<string, ChatUserRecord> m_UsersBySouqaId = new Dictionary<string, ChatUserRecord>();
        private readonly Dictionary<string, ChatThreadRecord> m_Threads = new Dictionary<string, ChatThreadRecord>();
        private readonly List<ChatSession> m_Sessions = new List<ChatSession>();
        private int m_NextUser;
        private int m_NextThread;

        /// <summary>Server time as Unix nanoseconds, the unit of every "at" field.</summary>
        public Func<DateTime> Clock { get; set; } = () => DateTime.UtcNow;

        /// <summary>
        /// When set, a request of this kind is answered with this error instead of being run (to
        /// reproduce maintenance and other error replies).
        /// </summary>
        public Dictionary<Request.RequestOneofCase, Error> ForcedErrors { get; } = new Dictionary<Request.RequestOneofCase, Error>();

        /// <summary>Opens a session for the user with this external (souqa) id.</summary>
        public ChatSession Connect(string souqaId, Func<byte[], Task> push)
        {
            lock (m_Lock)
            {
                var session = new ChatSession(this, GetOrCreateUser(souqaId), push);
                m_Sessions.Add(session);
                return session;
            }
        }

        internal void Disconnect(ChatSession session)
        {
            lock (m_Lock)
            {
                m_Sessions.Remove(session);
                foreach (var thread in m_Threads.Values)
                {
                    thread.Subscribers.Remove(session);
                }
            }
        }

        /// <summary>The chat id of the user with this external id (created on first use).</summary>
        public string UserIdOf(string souqaId)
        {
            lock (m_Lock)
            {
                return GetOrCreateUser(souqaId).Id;
            }
        }

        /// <summary>Appends a post without announcing it (to leave a gap a client must fetch).</summary>
        public ulong AppendSilently(string threadId, string souqaId, string json)
        {
            lock (m_Lock)
            {
                var thread = m_Threads[threadId];
                return thread.Append(new Message { Post = new Message.Types.Post { UserId = GetOrCreateUser(souqaId).Id, At = Now(), Payload = ByteString.CopyFromUtf8(json) } }).Tsn;
            }
        }

        /// <summary>The history requests answered so far, oldest first (to check what a client fetched).</summary>
        public List<PubThread.History_Req> HistoryRequests { get; } = new List<PubThread.History_Req>();

        /// <summary>How many requests of each kind were answered.</summary>
        public Dictionary<Request.RequestOneofCase, int> RequestCounts { get; } = new Dictionary<Request.RequestOneofCase, int>();

        internal Response Handle(ChatSession session, Request request)
        {
            lock (m_Lock)
            {
                RequestCounts[request.RequestCase] = RequestCounts.TryGetValue(request.RequestCase, out var count) ? count + 1 : 1;
                if (ForcedErrors.TryGetValue(request.RequestCase, out var forced))
                {
                    return new Response { Error = forced };
                }

                var user = session.User;
                switch (request.RequestCase)
                {
                    case Request.RequestOneofCase.Info:
                        return new Response { Info = new PubService.Info_Resp { Version = "stub-1", SubscriptionTtl = SubscriptionTtl, DefaultGroupMax = MaxGroupMembers } };
                    case Request.RequestOneofCase.Ping:
                        return new Response { Ping = new PubService.Ping_Resp { At = Now() } };
                    case Request.RequestOneofCase.UserGet:
                        return new Response { UserGet = new PubUser.Get_Resp { User = ToObjUser(user, true) } };
                    case Request.RequestOneofCase.UserSetLang:
                        user.Lang = request.UserSetLang.Lang;
                        return new Response { UserSetLang = new PubUser.SetLang_Resp() };
                    case Request.RequestOneofCase.UserResolve:
                        return UserResolve(request.UserResolve);
                    case Request.RequestOneofCase.ClientEnabledCheck:
                        return EnabledCheck(request.ClientEnabledCheck);
                    case Request.RequestOneofCase.ItineraryThreads:
                        return ItineraryThreads(user, request.ItineraryThreads);
                    case Request.RequestOneofCase.ItineraryBump:
                        return WithMember(user, request.ItineraryBump.ThreadId, thread =>
                        {
                            thread.Updated = Now();
                            return new Response { ItineraryBump = new PubItinerary.Bump_Resp() };
                        });
                    case Request.RequestOneofCase.ThreadGet:
                        return ThreadGet(request.ThreadGet);
                    case Request.RequestOneofCase.ThreadSubscribe:
                        return WithMember(user, request.ThreadSubscribe.ThreadId, thread =>
                        {
                            thread.Subscribers.Add(session);
                            return new Response { ThreadSubscribe = new PubThread.Subscribe_Resp() };
                        });
                    case Request.RequestOneofCase.ThreadUnsubscribe:
                        return WithThread(request.ThreadUnsubscribe.ThreadId, thread =>
                        {
                            thread.Subscribers.Remove(session);
                            return new Response { ThreadUnsubscribe = new PubThread.Unsubscribe_Resp() };
                        });
                    case Request.RequestOneofCase.ThreadHistory:
                        return WithMember(user, request.ThreadHistory.ThreadId, thread => History(session, thread, request.ThreadHistory));
                    case Request.RequestOneofCase.ThreadData:
                        return WithMember(user, request.ThreadData.ThreadId, thread => ThreadData(session, thread, request.ThreadData));
                    case Request.RequestOneofCase.MessagePost:
                        return WithMember(user, request.MessagePost.ThreadId, thread =>
                        {
                            var post = request.MessagePost;
                            AnnounceMessage(thread, thread.Append(new Message { Post = new Message.Types.Post { UserId = user.Id, At = Now(), Payload = post.Payload, TrackingId = post.TrackingId } }));
                            return new Response { MessagePost = new PubMessage.Post_Resp() };
                        });
                    case Request.RequestOneofCase.MessageReplace:
                        return WithMember(user, request.MessageReplace.ThreadId, thread => Edit(user, thread, request.MessageReplace.Target, () =>
                        {
                            var replace = request.MessageReplace;
                            return new Message { Replace = new Message.Types.Replace { Target = replace.Target, UserId = user.Id, At = Now(), Payload = replace.Payload, TrackingId = replace.TrackingId } };
                        }, () => new Response { MessageReplace = new PubMessage.Replace_Resp() }));
                    case Request.RequestOneofCase.MessageDelete:
                        return WithMember(user, request.MessageDelete.ThreadId, thread => Edit(user, thread, request.MessageDelete.Target, () =>
                        {
                            var delete = request.MessageDelete;
                            return new Message { Delete = new Message.Types.Delete { Target = delete.Target, UserId = user.Id, At = Now(), TrackingId = delete.TrackingId } };
                        }, () => new Response { MessageDelete = new PubMessage.Delete_Resp() }));
                    case Request.RequestOneofCase.MessageSupplement:
                        return WithMember(user, request.MessageSupplement.ThreadId, thread => Edit(user, thread, request.MessageSupplement.Target, () =>
                        {
                            var supplement = request.MessageSupplement;
                            return new Message { Supplement = new Message.Types.Supplement { Target = supplement.Target, UserId = user.Id, At = Now(), Payload = supplement.Payload, TrackingId = supplement.TrackingId } };
                        }, () => new Response { MessageSupplement = new PubMessage.Supplement_Resp() }));
                    case Request.RequestOneofCase.MessageTyping:
                        return WithMember(user, request.MessageTyping.ThreadId, thread =>
                        {
                            PushToSubscribers(thread, new Event { Typing = new Event.Types.Typing { ThreadId = thread.Id, UserId = user.Id } }, except: user);
                            return new Response { MessageTyping = new PubMessage.Typing_Resp() };
                        });
                    case Request.RequestOneofCase.RosterMembers:
                        return WithMember(user, request.RosterMembers.ThreadId, thread => RosterMembers(thread));
                    case Request.RequestOneofCase.RosterCursor:
                        return WithMember(user, request.RosterCursor.ThreadId, thread =>
                        {
                            var member = thread.Members[user.Id];
                            member.Cursor = new Cursor { Tsn = Math.Min(request.RosterCursor.Tsn, thread.LastTsn), At = Now() };
                            PushToSubscribers(thread, new Event { CursorChange = new Event.Types.CursorChange { ThreadId = thread.Id, UserId = user.Id, Cursor = member.Cursor.Clone() } }, except: user);
                            return new Response { RosterCursor = new PubRoster.Cursor_Resp() };
                        });
                    case Request.RequestOneofCase.RosterNoise:
                        return WithMember(user, request.RosterNoise.ThreadId, thread =>
                        {
                            thread.Members[user.Id].Noise = request.RosterNoise.Level;
                            return new Response { RosterNoise = new PubRoster.Noise_Resp() };
                        });
                    case Request.RequestOneofCase.ClientDmExists:
                    {
                        var dm = FindDm(user.Id, request.ClientDmExists.UserId);
                        return dm == null
                            ? new Response { Error = Error.Notfound }
                            : new Response { ClientDmExists = new PubClient.DmExists_Resp { ThreadId = dm.Id } };
                    }
                    case Request.RequestOneofCase.ClientDmCreate:
                        return DmCreate(user, request.ClientDmCreate.UserId);
                    case Request.RequestOneofCase.ClientDmDestroy:
                        return DmDestroy(user, request.ClientDmDestroy);
                    case Request.RequestOneofCase.ClientGroupCreate:
                        return GroupCreate(session, user, request.ClientGroupCreate);
                    case Request.RequestOneofCase.ClientGroupAdd:
                        return WithMember(user, request.ClientGroupAdd.ThreadId, thread => GroupAdd(user, thread, request.ClientGroupAdd.UserIds));
                    case Request.RequestOneofCase.ClientGroupRemove:
                        return WithMember(user, request.ClientGroupRemove.ThreadId, thread => GroupRemove(user, thread, request.ClientGroupRemove.UserIds));
                    case Request.RequestOneofCase.ClientGroupAuth:
                        return WithMember(user, request.ClientGroupAuth.ThreadId, thread => GroupAuth(user, thread, request.ClientGroupAuth));
                    case Request.RequestOneofCase.ClientGroupClose:
                        return WithMember(user, request.ClientGroupClose.ThreadId, thread => GroupClose(user, thread));
                    default:
                        return new Response { Error = Error.Notsupported, Diagnostics = new Response.Types.Diagnostics { Error = $"{request.RequestCase} is not served by the stand-in" } };
                }
            }
        }

        private Response UserResolve(PubUser.Resolve_Req request)
        {
            var response = new PubUser.Resolve_Resp();
            foreach (var id in request.UserIds)
            {
                var result = new PubUser.Resolve_Resp.Types.Result();
                if (m_Users.TryGetValue(id, out var record))
                {
                    result.Resolution = new PubUser.Resolve_Resp.Types.Result.Types.Resolution { UserId = record.Id, External = new User.Types.External { SouqaId = record.SouqaId } };
                }
                else
                {
                    result.Error = Error.Notfound;
                }

                response.Results.Add(result);
            }

            return new Response { UserResolve = response };
        }

        private Response EnabledCheck(PubClient.EnabledCheck_Req request)
        {
            var response = new PubClient.EnabledCheck_Resp();
            foreach (var external in request.Externals)
            {
                response.Results.Add(string.IsNullOrEmpty(external.SouqaId)
                    ? new PubClient.EnabledCheck_Resp.Types.Result { Error = Error.Badrequest }
                    : new PubClient.EnabledCheck_Resp.Types.Result { UserId = GetOrCreateUser(external.SouqaId).Id });
            }

            return new Response { ClientEnabledCheck = response };
        }

        /// <summary>The user's threads of the category, most recently updated first, one page.</summary>
        private Response ItineraryThreads(ChatUserRecord user, PubItinerary.Threads_Req request)
        {
            var page = m_Threads.Values
                .Where(t => t.Members.ContainsKey(user.Id) && (string.IsNullOrEmpty(request.Category) || t.Category == request.Category))
                .OrderByDescending(t => t.Updated).ThenBy(t => t.Id, StringComparer.Ordinal)
                .Skip((int)request.Offset);
            if (request.Limit > 0)
            {
                page = page.Take((int)request.Limit);
            }

            var response = new PubItinerary.Threads_Resp();
            foreach (var thread in page)
            {
                var member = thread.Members[user.Id];
                response.Threads.Add(new ItineraryThread
                {
                    ThreadId = thread.Id,
                    ThreadType = thread.Type,
                    Updated = thread.Updated,
                    NewPosts = thread.UnreadFor(user.Id),
                    ThreadUpdated = thread.DataUpdated,
                    Noise = member.Noise
                });
            }

            return new Response { ItineraryThreads = response };
        }

        private Response ThreadGet(PubThread.Get_Req request)
        {
            var response = new PubThread.Get_Resp();
            foreach (var id in request.ThreadIds)
            {
                response.Results.Add(m_Threads.TryGetValue(id, out var thread)
                    ? new PubThread.Get_Resp.Types.Result { Thread = thread.ToObjThread() }
                    : new PubThread.Get_Resp.Types.Result { Error = Error.Notfound });
            }

            return new Response { ThreadGet = response };
        }

        /// <summary>
        /// Answers at once, then delivers the messages in the asked range, newest first, to the
        /// asking session only: at most limit messages at or below max_tsn (0: the newest) and at
        /// or above min_tsn.
        /// </summary>
        private Response History(ChatSession session, ChatThreadRecord thread, PubThread.History_Req request)
        {
            HistoryRequests.Add(request.Clone());
            var maxTsn = request.MaxTsn == 0 ? thread.LastTsn : Math.Min(request.MaxTsn, thread.LastTsn);
            var minTsn = Math.Max(request.MinTsn, 1UL);
            var delivery = new Event.Types.Delivery { ThreadId = thread.Id };
            for (var tsn = maxTsn; tsn >= minTsn && tsn > 0 && (request.Limit == 0 || delivery.Messages.Count < request.Limit); tsn--)
            {
                delivery.Messages.Add(thread.Messages[(int)tsn - 1].Clone());
            }

            if (delivery.Messages.Count > 0)
            {
                session.Push(new Event { Delivery = delivery });
            }

            return new Response { ThreadHistory = new PubThread.History_Resp() };
        }

        private Response ThreadData(ChatSession session, ChatThreadRecord thread, PubThread.Data_Req request)
        {
            if (request.OptionalDataPubCase == PubThread.Data_Req.OptionalDataPubOneofCase.DataPub)
            {
                // A group's first data (its maker names it) is in the maker's answer: the members' other sessions are told. A change
                // (a rename) is told to every session, the renaming one too, as the library and the game's thread manager take it from the event.
                ChatSession maker = thread.DataPub.IsEmpty ? session : null;
                thread.DataPub = request.DataPub;
                thread.DataUpdated = Now();
                PushToMembers(thread, new Event { ThreadChange = new Event.Types.ThreadChange { ThreadId = thread.Id } }, except: maker);
            }

            return new Response { ThreadData = new PubThread.Data_Resp { DataPub = thread.DataPub } };
        }

        /// <summary>Only the author edits a post; the edit is a message of its own that targets it.</summary>
        private Response Edit(ChatUserRecord user, ChatThreadRecord thread, ulong target, Func<Message> edit, Func<Response> reply)
        {
            if (target == 0 || target > thread.LastTsn || thread.Messages[(int)target - 1].Post == null)
            {
                return new Response { Error = Error.Notfound };
            }

            if (thread.Messages[(int)target - 1].Post.UserId != user.Id)
            {
                return new Response { Error = Error.Notauthorised };
            }

            if (Now() - thread.Messages[(int)target - 1].Post.At > ChatThreadRecord.EditSeconds * 1000000000UL)
            {
                return new Response { Error = Error.Notauthorised };
            }

            AnnounceMessage(thread, thread.Append(edit()));
            return reply();
        }

        private Response RosterMembers(ChatThreadRecord thread)
        {
            var response = new PubRoster.Members_Resp();
            foreach (var member in thread.Members.Values)
            {
                response.Members.Add(new RosterUser
                {
                    UserId = member.UserId,
                    Cursor = member.Cursor.Clone(),
                    Opts = new RosterUser.Types.Options { Auth = member.Auth, Noise = member.Noise }
                });
            }

            return new Response { RosterMembers = response };
        }

        private Response DmCreate(ChatUserRecord user, string otherId)
        {
            if (!m_Users.ContainsKey(otherId) || otherId == user.Id)
            {
                return new Response { Error = Error.Badrequest };
            }

            if (FindDm(user.Id, otherId) is { } existing)
            {
                PushRosterChange(existing, existing.Members.Keys.ToList(), existing.Members.Keys.ToList(), null);
                return new Response { ClientDmCreate = new PubClient.DmCreate_Resp() };
            }

            var thread = NewThread(SpecType.Dm, 2, user.Id);
            Join(thread, user.Id, AuthLevel.User, null);
            Join(thread, otherId, AuthLevel.User, null);
            PushRosterChange(thread, thread.Members.Keys.ToList(), thread.Members.Keys.ToList(), null);
            return new Response { ClientDmCreate = new PubClient.DmCreate_Resp() };
        }

        private Response DmDestroy(ChatUserRecord user, PubClient.DmDestroy_Req request)
        {
            var thread = !string.IsNullOrEmpty(request.ThreadId)
                ? (m_Threads.TryGetValue(request.ThreadId, out var byId) && byId.Type == SpecType.Dm && byId.Members.ContainsKey(user.Id) ? byId : null)
                : FindDm(user.Id, request.UserId);
            if (thread == null)
            {
                return new Response { Error = Error.Notfound };
            }

            var members = thread.Members.Keys.ToList();
            m_Threads.Remove(thread.Id);
            PushRosterChange(thread, members, null, members);
            return new Response { ClientDmDestroy = new PubClient.DmDestroy_Resp() };
        }

        /// <summary>
        /// The answer names the new group to the session that made it (the library fetches it from there); the
        /// creator's other sessions hear of it as a roster change.
        /// </summary>
        private Response GroupCreate(ChatSession creator, ChatUserRecord user, PubClient.GroupCreate_Req request)
        {
            var thread = NewThread(SpecType.Group, MaxGroupMembers, user.Id);
            thread.DataPub = request.DataPub;
            Join(thread, user.Id, AuthLevel.Owner, null);
            PushRosterChange(thread, new List<string> { user.Id }, new List<string> { user.Id }, null, creator);
            return new Response { ClientGroupCreate = new PubClient.GroupCreate_Resp { ThreadId = thread.Id } };
        }

        /// <summary>Owners add members, up to the group's limit; every member hears of it.</summary>
        private Response GroupAdd(ChatUserRecord user, ChatThreadRecord thread, IEnumerable<string> userIds)
        {
            if (thread.Type != SpecType.Group || thread.Members[user.Id].Auth != AuthLevel.Owner)
            {
                return new Response { Error = Error.Notauthorised };
            }

            var added = userIds.Where(id => m_Users.ContainsKey(id) && !thread.Members.ContainsKey(id)).Distinct().ToList();
            if (thread.Members.Count + added.Count > thread.MaxMembers)
            {
                return new Response { Error = Error.Badrequest };
            }

            foreach (var id in added)
            {
                Join(thread, id, AuthLevel.User, user.Id);
            }

            PushRosterChange(thread, thread.Members.Keys.ToList(), added, null);
            return new Response { ClientGroupAdd = new PubClient.GroupAdd_Resp() };
        }

        /// <summary>A member may remove itself (leave); only owners remove others.</summary>
        private Response GroupRemove(ChatUserRecord user, ChatThreadRecord thread, IEnumerable<string> userIds)
        {
            var removed = userIds.Where(thread.Members.ContainsKey).Distinct().ToList();
            if (thread.Type != SpecType.Group || (removed.Any(id => id != user.Id) && thread.Members[user.Id].Auth != AuthLevel.Owner))
            {
                return new Response { Error = Error.Notauthorised };
            }

            var audience = thread.Members.Keys.ToList();
            foreach (var id in removed)
            {
                var leave = thread.Append(new Message { Leave = new Message.Types.Leave { UserId = id, At = Now(), OriginatorId = user.Id } });
                DeliverToSubscribers(thread, leave);
                thread.Members.Remove(id);
            }

            PushRosterChange(thread, audience, null, removed);
            return new Response { ClientGroupRemove = new PubClient.GroupRemove_Resp() };
        }

        /// <summary>Owners change members' levels; every member hears of it as a message and as a roster change carrying the new levels (the library's roster takes them).</summary>
        private Response GroupAuth(ChatUserRecord user, ChatThreadRecord thread, PubClient.GroupAuth_Req request)
        {
            if (thread.Type != SpecType.Group || thread.Members[user.Id].Auth != AuthLevel.Owner)
            {
                return new Response { Error = Error.Notauthorised };
            }

            foreach (var operation in request.Operations.Where(o => thread.Members.ContainsKey(o.UserId)))
            {
                var member = thread.Members[operation.UserId];
                var message = thread.Append(new Message { AuthChange = new Message.Types.AuthChange { From = member.Auth, To = operation.Level, UserId = operation.UserId, At = Now() } });
                member.Auth = operation.Level;
                AnnounceMessage(thread, message);
            }

            PushRosterChange(thread, thread.Members.Keys.ToList(), request.Operations.Select(o => o.UserId).Where(thread.Members.ContainsKey).Distinct().ToList(), null);
            return new Response { ClientGroupAuth = new PubClient.GroupAuth_Resp() };
        }

        private Response GroupClose(ChatUserRecord user, ChatThreadRecord thread)
        {
            if (thread.Type != SpecType.Group || thread.Members[user.Id].Auth != AuthLevel.Owner)
            {
                return new Response { Error = Error.Notauthorised };
            }

            var members = thread.Members.Keys.ToList();
            m_Threads.Remove(thread.Id);
            PushRosterChange(thread, members, null, members);
            return new Response { ClientGroupClose = new PubClient.GroupClose_Resp() };
        }

        private Response WithThread(string threadId, Func<ChatThreadRecord, Response> action)
        {
            return m_Threads.TryGetValue(threadId ?? "", out var thread) ? action(thread) : new Response { Error = Error.Notfound };
        }

        /// <summary>Not found for an unknown thread, not authorised for a thread the user is not in.</summary>
        private Response WithMember(ChatUserRecord user, string threadId, Func<ChatThreadRecord, Response> action)
        {
            return WithThread(threadId, thread => thread.Members.ContainsKey(user.Id) ? action(thread) : new Response { Error = Error.Notauthorised });
        }

        private ChatUserRecord GetOrCreateUser(string souqaId)
        {
            if (!m_UsersBySouqaId.TryGetValue(souqaId, out var user))
            {
                user = new ChatUserRecord { Id = "u" + (++m_NextUser), SouqaId = souqaId };
                m_Users.Add(user.Id, user);
                m_UsersBySouqaId.Add(souqaId, user);
            }

            return user;
        }

        private ChatThreadRecord FindDm(string userId, string otherId)
        {
            return m_Threads.Values.FirstOrDefault(t => t.Type == SpecType.Dm && t.Members.ContainsKey(userId) && t.Members.ContainsKey(otherId));
        }

        private ChatThreadRecord NewThread(SpecType type, int maxMembers, string creator)
        {
            var thread = new ChatThreadRecord { Id = "t" + (++m_NextThread), Type = type, MaxMembers = maxMembers, Creator = creator, Updated = Now(), DataUpdated = Now() };
            m_Threads.Add(thread.Id, thread);
            return thread;
        }

        private void Join(ChatThreadRecord thread, string userId, AuthLevel auth, string originator)
        {
            var join = new Message.Types.Join { UserId = userId, At = Now(), Auth = auth };
            if (originator != null)
            {
                join.OriginatorId = originator;
            }

            var message = thread.Append(new Message { Join = join });
            thread.Members[userId] = new ChatMemberRecord { UserId = userId, Auth = auth, Cursor = new Cursor { Tsn = message.Tsn, At = Now() } };
            DeliverToSubscribers(thread, message);
        }

        /// <summary>A join or leave reaches the sessions watching the thread as a delivery (it is no post to count as unread).</summary>
        private void DeliverToSubscribers(ChatThreadRecord thread, Message message)
        {
            PushToSubscribers(thread, new Event { Delivery = new Event.Types.Delivery { ThreadId = thread.Id, Messages = { message.Clone() } } });
        }

        /// <summary>
        /// A new message reaches subscribed sessions as a delivery; members who are not watching
        /// the thread get its new unread count instead.
        /// </summary>
        private void AnnounceMessage(ChatThreadRecord thread, Message message)
        {
            thread.Updated = Now();
            PushToSubscribers(thread, new Event { Delivery = new Event.Types.Delivery { ThreadId = thread.Id, Messages = { message.Clone() } } });
            foreach (var member in thread.Members.Keys)
            {
                var unread = thread.UnreadFor(member);
                foreach (var session in SessionsOf(member).Where(s => !thread.Subscribers.Contains(s)))
                {
                    session.Push(new Event { NewPost = new Event.Types.NewPost { ThreadId = thread.Id, NewPosts = unread } });
                }
            }
        }

        private void PushRosterChange(ChatThreadRecord thread, IEnumerable<string> audience, IEnumerable<string> added, IEnumerable<string> removed, ChatSession except = null)
        {
            var change = new Event.Types.RosterChange { ThreadId = thread.Id, Category = thread.Category };
            foreach (var id in added ?? Enumerable.Empty<string>())
            {
                change.Changes.Add(new Event.Types.RosterChange.Types.Change { UserId = id, Tsn = thread.LastTsn, Added = new Event.Types.RosterChange.Types.Change.Types.Added { Auth = thread.Members[id].Auth } });
            }

            foreach (var id in removed ?? Enumerable.Empty<string>())
            {
                change.Changes.Add(new Event.Types.RosterChange.Types.Change { UserId = id, Tsn = thread.LastTsn, Removed = new Event.Types.RosterChange.Types.Change.Types.Removed() });
            }

            foreach (var member in audience.Distinct())
            {
                foreach (var session in SessionsOf(member).Where(s => s != except))
                {
                    session.Push(new Event { RosterChange = change.Clone() });
                }
            }
        }

        private void PushToSubscribers(ChatThreadRecord thread, Event e, ChatUserRecord except = null)
        {
            foreach (var session in thread.Subscribers.Where(s => s.User != except))
            {
                session.Push(e.Clone());
            }
        }

        private void PushToMembers(ChatThreadRecord thread, Event e, ChatSession except = null)
        {
            foreach (var member in thread.Members.Keys)
            {
                foreach (var session in SessionsOf(member).Where(s => s != except))
                {
                    session.Push(e.Clone());
                }
            }
        }

        private IEnumerable<ChatSession> SessionsOf(string userId)
        {
            return m_Sessions.Where(s => s.User.Id == userId).ToList();
        }

        private static User ToObjUser(ChatUserRecord user, bool withPrivate)
        {
            var result = new User { Id = user.Id, External = new User.Types.External { SouqaId = user.SouqaId } };
            if (withPrivate && user.Lang != null)
            {
                result.Lang = user.Lang;
            }

            return result;
        }

        internal ulong Now()
        {
            return (ulong)(new DateTimeOffset(Clock()).ToUnixTimeMilliseconds() * 1000000);
        }
    }

    /// <summary>
    /// One connected client: its user, and its pushed packets, sent one after another in the order
    /// they were made.
    /// </summary>
    public class ChatSession
    {
        private readonly ChatBackend m_Backend;
        private readonly Func<byte[], Task> m_Push;
        private readonly Channel<byte[]> m_Outbox = Channel.CreateUnbounded<byte[]>(new UnboundedChannelOptions { SingleReader = true });

        internal ChatUserRecord User { get; }

        public string UserId => User.Id;

        internal ChatSession(ChatBackend backend, ChatUserRecord user, Func<byte[], Task> push)
        {
            m_Backend = backend;
            User = user;
            m_Push = push;
            _ = Task.Run(PumpAsync);
        }

        /// <summary>Answers one serialized Request with a serialized Response.</summary>
        public byte[] Handle(byte[] request)
        {
            Request parsed;
            try
            {
                parsed = Request.Parser.ParseFrom(request);
            }
            catch (InvalidProtocolBufferException)
            {
                return new Response { Error = Error.Badrequest }.ToByteArray();
            }

            return m_Backend.Handle(this, parsed).ToByteArray();
        }

        public void Close()
        {
            m_Backend.Disconnect(this);
            m_Outbox.Writer.TryComplete();
        }

        internal void Push(Event e)
        {
            m_Outbox.Writer.TryWrite(new Packet { Event = e }.ToByteArray());
        }

        private async Task PumpAsync()
        {
            await foreach (var packet in m_Outbox.Reader.ReadAllAsync())
            {
                try
                {
                    await m_Push(packet);
                }
                catch (Exception e)
                {
                    Console.WriteLine($"[libchat] push to {User.Id} failed: {e.Message}");
                }
            }
        }
    }

    internal class ChatUserRecord
    {
        public string Id;
        public string SouqaId;
        public ByteString Lang;
    }

    internal class ChatMemberRecord
    {
        public string UserId;
        public AuthLevel Auth;
        public NoiseLevel Noise;
        public Cursor Cursor;
    }

    internal class ChatThreadRecord
    {
        public string Id;
        public SpecType Type;
        public string Category = "user";
        public int MaxMembers;
        public string Creator;
        public ByteString DataPub = ByteString.Empty;
        public ulong Updated;
        public ulong DataUpdated;
        public readonly Dictionary<string, ChatMemberRecord> Members = new Dictionary<string, ChatMemberRecord>();
        public readonly List<Message> Messages = new List<Message>();
        public readonly HashSet<ChatSession> Subscribers = new HashSet<ChatSession>();

        public ulong LastTsn => (ulong)Messages.Count;

        /// <summary>Messages are numbered from 1 in the order they are stored.</summary>
        public Message Append(Message message)
        {
            message.Tsn = LastTsn + 1;
            Messages.Add(message);
            return message;
        }

        /// <summary>Posts by others after the member's read cursor.</summary>
        public ulong UnreadFor(string userId)
        {
            var cursor = Members.TryGetValue(userId, out var member) ? member.Cursor.Tsn : 0;
            return (ulong)Messages.Count(m => m.Tsn > cursor && m.Post != null && m.Post.UserId != userId);
        }

        /// <summary>How long after posting a message may be replaced or deleted.</summary>
        public const ulong EditSeconds = 900;

        public ObjThread ToObjThread()
        {
            var thread = new ObjThread
            {
                Id = Id,
                Spec = new ObjThread.Types.Spec
                {
                    Type = Type,
                    Category = Category,
                    KeepMessages = true,
                    PubCursors = true,
                    PubRoster = true,
                    Typing = true,
                    CanPost = true,
                    CanEdit = true,
                    CanSupplement = true,
                    MaxMembers = MaxMembers
                },
                DataPub = DataPub,
                LastTsn = LastTsn,
                Creator = Creator,
                MinTsn = 1,
                // The seconds after posting during which Edit takes a replace or delete.
                EditTimes = new ObjThread.Types.EditTimeouts { Replace = EditSeconds, Delete = EditSeconds }
            };
            if (Type == SpecType.Dm)
            {
                thread.External = new ObjThread.Types.External { Members = new ObjThread.Types.External.Types.Members() };
                thread.External.Members.UserIds.AddRange(Members.Keys.OrderBy(id => id, StringComparer.Ordinal));
            }

            return thread;
        }
    }
}
