// Stand-in for the group-chat server's state and command handling (see GroupChatServer.cs): channels,
// their members and event chains, and the connected sessions, all in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using ChatClient.Protocol;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;

namespace StubServer.GroupChat
{
    /// <summary>
    /// Answers the client's commands (cmd/auth, cmd/subscribe, cmd/unsubscribe, cmd/send_messages,
    /// cmd/get_events) with the request's ID and Any(Cmd*Out) or Any(CmdError), and pushes chain
    /// events with request ID 0 on msg/events and unsubscribe notices on ctrl/events.
    /// </summary>
    public sealed class GroupChatState
    {
        private const int MaxEventsPerRequest = 100;

        private readonly object m_Lock = new object();
        private readonly Dictionary<string, Channel> m_Channels = new Dictionary<string, Channel>();
        private readonly List<ChatSession> m_Sessions = new List<ChatSession>();
        private readonly bool m_OpenChannels;
        private readonly string[] m_BlockedWords;
        private readonly TimeSpan m_SessionLifetime;

        /// <summary>
        /// Held before each reply is sent, as a slow server would (admin route /delay/{ms}).
        /// </summary>
        public TimeSpan ReplyDelay = TimeSpan.Zero;

        public GroupChatState(bool openChannels, string[] blockedWords, TimeSpan sessionLifetime)
        {
            m_OpenChannels = openChannels;
            m_BlockedWords = blockedWords;
            m_SessionLifetime = sessionLifetime;
        }

        private enum EventKind
        {
            Text,
            Deleted,
            MemberRemoved
        }

        private sealed class ChainEntry
        {
            public string Id;
            public string ParentId;
            public string MessageId;
            public string UserId;
            public long Timestamp;
            public EventKind Kind;
            public string Text;
            public bool Deleted;
        }

        private sealed class Channel
        {
            public string Id;
            public bool Open;
            public readonly HashSet<string> Members = new HashSet<string>();
            public readonly HashSet<string> Removed = new HashSet<string>();
            public readonly List<ChainEntry> Events = new List<ChainEntry>();
            private long m_Sequence;

            public string LastEventId => Events.Count == 0 ? "" : Events[Events.Count - 1].Id;

            /// <summary>
            /// IDs are zero-padded, so their text order is their chain order.
            /// </summary>
            public ChainEntry Append(EventKind kind, string userId, string messageId, string text)
            {
                var entry = new ChainEntry
                {
                    Id = (++m_Sequence).ToString("D16"),
                    ParentId = LastEventId,
                    MessageId = messageId,
                    UserId = userId,
                    Timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                    Kind = kind,
                    Text = text
                };
                Events.Add(entry);
                return entry;
            }
        }

        public void Open(ChatSession session)
        {
            lock (m_Lock)
            {
                m_Sessions.Add(session);
            }
        }

        public void Close(ChatSession session)
        {
            lock (m_Lock)
            {
                m_Sessions.Remove(session);
            }
        }

        public string[] OnlineUsers()
        {
            lock (m_Lock)
            {
                return m_Sessions.Where(s => s.UserId != null).Select(s => s.UserId).Distinct().OrderBy(u => u).ToArray();
            }
        }

        public async Task HandleAsync(ChatSession session, Message command)
        {
            var pushes = new List<(ChatSession, Message)>();
            IMessage result;
            try
            {
                result = Execute(session, command, pushes);
            }
            catch (Exception e) when (e is InvalidProtocolBufferException || e is ArgumentException)
            {
                result = new CmdError { Code = ErrorCode.BrokenCommand };
            }

            if (ReplyDelay > TimeSpan.Zero)
            {
                await Task.Delay(ReplyDelay);
            }
            // Pushes go first, so the sender holds its own events once its command returns.
            foreach (var (target, push) in pushes)
            {
                await target.SendAsync(push);
            }
            await session.SendAsync(new Message
            {
                Version = command.Version,
                RequestId = command.RequestId,
                Route = command.Route,
                Payload = Any.Pack(result)
            });
        }

        private IMessage Execute(ChatSession session, Message command, List<(ChatSession, Message)> pushes)
        {
            var payload = command.Payload ?? new Any();
            lock (m_Lock)
            {
                if (command.Route == Routes.RouteAuth)
                {
                    return Authorize(session, Unpack<CmdAuthIn>(payload));
                }
                if (command.Route != Routes.RouteSubscribe && command.Route != Routes.RouteUnsubscribe
                    && command.Route != Routes.RouteSendMessages && command.Route != Routes.RouteGetEvents)
                {
                    return Error(ErrorCode.UnknownCommand);
                }
                if (!session.IsAuthorized)
                {
                    return Error(ErrorCode.NotAuthorized);
                }

                switch (command.Route)
                {
                    case Routes.RouteSubscribe:
                        return Subscribe(session, Unpack<CmdSubscribeIn>(payload));
                    case Routes.RouteUnsubscribe:
                        var unsubscribe = Unpack<CmdUnsubscribeIn>(payload);
                        if (!session.Subscriptions.Remove(unsubscribe.ChannelId))
                        {
                            return Error(ErrorCode.NotSubscribed);
                        }
                        return new CmdUnsubscribeOut { ChannelId = unsubscribe.ChannelId };
                    case Routes.RouteSendMessages:
                        return SendMessages(session, Unpack<CmdSendMessageIn>(payload), pushes);
                    default:
                        return GetEvents(session, Unpack<CmdGetEventsIn>(payload), pushes);
                }
            }
        }

        private IMessage Authorize(ChatSession session, CmdAuthIn input)
        {
            var (userId, username, expires) = ReadToken(input.Token);
            if (userId == null || expires < DateTime.UtcNow)
            {
                return Error(ErrorCode.AuthorizationFailed);
            }
            // Another user on the same connection starts with no subscriptions.
            if (session.UserId != userId)
            {
                session.Subscriptions.Clear();
            }
            session.UserId = userId;
            session.Username = username;
            session.Revoked = false;
            var lifetimeEnd = DateTime.UtcNow + m_SessionLifetime;
            session.ExpiresAt = expires < lifetimeEnd ? expires : lifetimeEnd;
            return new CmdAuthOut
            {
                UserId = userId,
                Username = username,
                ExpiresAt = new DateTimeOffset(session.ExpiresAt).ToUnixTimeSeconds()
            };
        }

        /// <summary>
        /// A JWT is read for its claims (sub, name, exp) without checking its signature; any other
        /// non-blank token is taken as the user ID itself.
        /// </summary>
        private static (string userId, string username, DateTime expires) ReadToken(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
            {
                return (null, null, DateTime.MaxValue);
            }
            var parts = token.Split('.');
            if (parts.Length != 3)
            {
                return (token, token, DateTime.MaxValue);
            }
            try
            {
                var body = parts[1].Replace('-', '+').Replace('_', '/');
                body = body.PadRight(body.Length + (4 - body.Length % 4) % 4, '=');
                using var json = JsonDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(body)));
                var root = json.RootElement;
                if (!root.TryGetProperty("sub", out var sub))
                {
                    return (null, null, DateTime.MaxValue);
                }
                var userId = sub.ValueKind == JsonValueKind.String ? sub.GetString() : sub.GetRawText();
                var username = root.TryGetProperty("name", out var name) ? name.GetString() : userId;
                var expires = root.TryGetProperty("exp", out var exp) && exp.TryGetInt64(out var seconds)
                    ? DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime
                    : DateTime.MaxValue;
                return (userId, username, expires);
            }
            catch (Exception e) when (e is FormatException || e is JsonException || e is InvalidOperationException)
            {
                return (null, null, DateTime.MaxValue);
            }
        }

        private IMessage Subscribe(ChatSession session, CmdSubscribeIn input)
        {
            if (!m_Channels.TryGetValue(input.ChannelId, out var channel))
            {
                if (!m_OpenChannels)
                {
                    return Error(ErrorCode.ChannelNotFound);
                }
                channel = new Channel { Id = input.ChannelId, Open = true };
                m_Channels.Add(channel.Id, channel);
            }
            if (channel.Removed.Contains(session.UserId) || (!channel.Open && !channel.Members.Contains(session.UserId)))
            {
                return Error(ErrorCode.NotAChannelMember);
            }
            channel.Members.Add(session.UserId);
            session.Subscriptions.Add(channel.Id);
            return new CmdSubscribeOut
            {
                ChannelId = channel.Id,
                ChannelName = channel.Id,
                AgeVerified = false,
                LastEventId = channel.LastEventId
            };
        }

        private IMessage SendMessages(ChatSession session, CmdSendMessageIn input, List<(ChatSession, Message)> pushes)
        {
            if (!session.Subscriptions.Contains(input.ChannelId) || !m_Channels.TryGetValue(input.ChannelId, out var channel))
            {
                return Error(ErrorCode.NotSubscribed);
            }
            if (input.Messages.Any(m => !m.Is(TextMessage.Descriptor)))
            {
                return Error(ErrorCode.BrokenCommand);
            }

            var output = new CmdSendMessageOut { ChannelId = channel.Id };
            var accepted = new List<ChainEntry>();
            foreach (var any in input.Messages)
            {
                var text = any.Unpack<TextMessage>();
                var status = MessageProcessingStatus.ProcessingStatusAccepted;
                if (channel.Events.Any(e => e.Kind == EventKind.Text && e.MessageId == text.MessageId))
                {
                    status = MessageProcessingStatus.ProcessingStatusDuplicated;
                }
                else if (m_BlockedWords.Any(w => text.Message.Contains(w, StringComparison.OrdinalIgnoreCase)))
                {
                    status = MessageProcessingStatus.ProcessingStatusFilteredOut;
                }
                else
                {
                    accepted.Add(channel.Append(EventKind.Text, session.UserId, text.MessageId, text.Message));
                }
                output.Results.Add(new MessageProcessingResult { MessageId = text.MessageId, Status = status });
            }
            PushToSubscribers(channel, accepted, pushes);
            return output;
        }

        /// <summary>
        /// Events older than from_id (or the newest, when it is empty) and newer than to_id, newest
        /// first, up to limit; they are pushed to the caller, and the reply gives their count.
        /// </summary>
        private IMessage GetEvents(ChatSession session, CmdGetEventsIn input, List<(ChatSession, Message)> pushes)
        {
            if (!session.Subscriptions.Contains(input.ChannelId) || !m_Channels.TryGetValue(input.ChannelId, out var channel))
            {
                return Error(ErrorCode.NotSubscribed);
            }
            var limit = input.Limit <= 0 || input.Limit > MaxEventsPerRequest ? MaxEventsPerRequest : input.Limit;
            var found = channel.Events
                .Where(e => (input.FromId == "" || string.CompareOrdinal(e.Id, input.FromId) < 0)
                    && (input.ToId == "" || string.CompareOrdinal(e.Id, input.ToId) > 0))
                .Reverse()
                .Take(limit)
                .Reverse()
                .ToList();
            if (found.Count > 0)
            {
                pushes.Add((session, EventsMessage(channel.Id, found)));
            }
            return new CmdGetEventsOut { Count = found.Count };
        }

        public void AddMember(string channelId, string userId)
        {
            lock (m_Lock)
            {
                if (!m_Channels.TryGetValue(channelId, out var channel))
                {
                    channel = new Channel { Id = channelId, Open = false };
                    m_Channels.Add(channelId, channel);
                }
                channel.Removed.Remove(userId);
                channel.Members.Add(userId);
            }
        }

        /// <summary>
        /// Records the removal in the chain, tells the user's sessions on ctrl/events and ends their
        /// subscriptions; the user can't join again until added back.
        /// </summary>
        public async Task<bool> RemoveMemberAsync(string channelId, string userId)
        {
            var pushes = new List<(ChatSession, Message)>();
            lock (m_Lock)
            {
                if (!m_Channels.TryGetValue(channelId, out var channel) || !channel.Members.Remove(userId))
                {
                    return false;
                }
                channel.Removed.Add(userId);
                var entry = channel.Append(EventKind.MemberRemoved, userId, "", null);
                PushToSubscribers(channel, new List<ChainEntry> { entry }, pushes);
                var notice = Push(Routes.CtrlEvents, new MsgChannelUnsubscribed
                {
                    ChannelId = channelId,
                    Reason = UnsubscribedReason.UnsubscribeReasonNotAMember
                });
                foreach (var session in m_Sessions.Where(s => s.UserId == userId && s.Subscriptions.Remove(channelId)))
                {
                    pushes.Add((session, notice));
                }
            }
            await SendAllAsync(pushes);
            return true;
        }

        public async Task<bool> DeleteMessageAsync(string channelId, string messageId)
        {
            var pushes = new List<(ChatSession, Message)>();
            lock (m_Lock)
            {
                if (!m_Channels.TryGetValue(channelId, out var channel))
                {
                    return false;
                }
                var message = channel.Events.FirstOrDefault(e => e.Kind == EventKind.Text && e.MessageId == messageId && !e.Deleted);
                if (message == null)
                {
                    return false;
                }
                message.Deleted = true;
                var entry = channel.Append(EventKind.Deleted, message.UserId, messageId, null);
                PushToSubscribers(channel, new List<ChainEntry> { entry }, pushes);
            }
            await SendAllAsync(pushes);
            return true;
        }

        /// <summary>
        /// Ends the user's sessions: their next command gets NOT_AUTHORIZED until they authorise again.
        /// </summary>
        public int RevokeSessions(string userId)
        {
            lock (m_Lock)
            {
                var sessions = m_Sessions.Where(s => s.UserId == userId).ToList();
                sessions.ForEach(s => s.Revoked = true);
                return sessions.Count;
            }
        }

        /// <summary>
        /// Drops the user's connections without a close handshake, as a lost network would.
        /// </summary>
        public int Disconnect(string userId)
        {
            List<ChatSession> sessions;
            lock (m_Lock)
            {
                sessions = m_Sessions.Where(s => s.UserId == userId).ToList();
            }
            sessions.ForEach(s => s.Socket.Abort());
            return sessions.Count;
        }

        private void PushToSubscribers(Channel channel, List<ChainEntry> entries, List<(ChatSession, Message)> pushes)
        {
            if (entries.Count == 0)
            {
                return;
            }
            var push = EventsMessage(channel.Id, entries);
            foreach (var session in m_Sessions.Where(s => s.Subscriptions.Contains(channel.Id)))
            {
                pushes.Add((session, push));
            }
        }

        private static Message EventsMessage(string channelId, IEnumerable<ChainEntry> entries)
        {
            var payload = new MsgPayloadEvent { ChannelId = channelId };
            payload.Events.Add(entries.Select(ToAny));
            return Push(Routes.MsgEvents, payload);
        }

        private static Any ToAny(ChainEntry entry)
        {
            var root = new ChainEvent
            {
                Id = entry.Id,
                ParentId = entry.ParentId,
                MessageId = entry.MessageId,
                UserId = entry.UserId,
                Timestamp = entry.Timestamp
            };
            switch (entry.Kind)
            {
                case EventKind.Text:
                    return Any.Pack(new TextMessageChainEvent { Root = root, Message = entry.Text, Deleted = entry.Deleted });
                case EventKind.Deleted:
                    return Any.Pack(new ChainEventContainer { Root = root, Event = Any.Pack(new DeletedMessageChainEvent { MessageId = entry.MessageId }) });
                default:
                    return Any.Pack(new ChainEventContainer
                    {
                        Root = root,
                        Event = Any.Pack(new MsgChannelUnsubscribed { Reason = UnsubscribedReason.UnsubscribeReasonNotAMember })
                    });
            }
        }

        private static Message Push(string route, IMessage payload)
        {
            return new Message { Version = ProtocolHelper.Version, RequestId = 0, Route = route, Payload = Any.Pack(payload) };
        }

        private static async Task SendAllAsync(List<(ChatSession, Message)> pushes)
        {
            foreach (var (session, push) in pushes)
            {
                await session.SendAsync(push);
            }
        }

        private static T Unpack<T>(Any payload) where T : IMessage, new()
        {
            if (!payload.Is(new T().Descriptor))
            {
                throw new ArgumentException($"Expected {new T().Descriptor.Name}, got {payload.TypeUrl}.");
            }
            return payload.Unpack<T>();
        }

        private static CmdError Error(ErrorCode code) => new CmdError { Code = code };
    }
}
