// Stand-in for the game's message socket (006_GARRAREX's WebServices.WebSocket at ws/1/pipeline/1/connect): each
// binary WebSocket message is a pipeline Envelope (protobuf: 1 id, 2 error {1 code, 2 message}, 7 chat {1 payload}).
// A chat envelope carries a LibChat Request to the same ChatBackend as /libchat; its Response goes back in a chat
// envelope of the same id, and pushed LibChat packets in chat envelopes without one. Any other payload (presence,
// friends, feed, …) is answered with an error envelope (code 1, INVALID_PAYLOAD): the stand-in serves only chat here.
// Where the web API changes a player's data for him (a mail to him, his group), Hint sends each of his sessions a
// presence envelope without an id (10 presence {1 hint}, an eHint name of the game's Presence.Client).
// The web API pushes a friend envelope (12 friend {1 friend_id, 2 status}) to a player whose friendship another changed.
// The player is the one whose web API session the X-Norravik-JWTSession header names; without one the answer is 401.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StubServer.LibChat
{
    public static class PipelineModule
    {
        public const string Route = "/ws/1/pipeline/1/connect";
        private const int InvalidPayload = 1;
        private static readonly ConditionalWeakTable<WebApplication, Dictionary<long, List<Func<byte[], Task>>>> s_Sessions = new ConditionalWeakTable<WebApplication, Dictionary<long, List<Func<byte[], Task>>>>();

        /// <summary>Each user's open sessions on this server (each a sender of envelopes).</summary>
        private static Dictionary<long, List<Func<byte[], Task>>> Sessions(WebApplication app) => s_Sessions.GetValue(app, _ => new Dictionary<long, List<Func<byte[], Task>>>());

        /// <summary>Sends the user's open sessions on this server a presence envelope naming the hint.</summary>
        public static void Hint(WebApplication app, long userId, string hint)
        {
            var presence = new MemoryStream();
            var output = new CodedOutputStream(presence);
            output.WriteTag(1, WireFormat.WireType.LengthDelimited);
            output.WriteString(hint);
            output.Flush();
            Push(app, userId, 10, presence.ToArray());
        }

        /// <summary>Pushes an envelope without id carrying this payload field to each pipeline socket the player has open.</summary>
        public static void Push(WebApplication app, long userId, int field, byte[] body)
        {
            Dictionary<long, List<Func<byte[], Task>>> sessions = Sessions(app);
            Func<byte[], Task>[] sends;
            lock (sessions)
            {
                sends = sessions.TryGetValue(userId, out List<Func<byte[], Task>> list) ? list.ToArray() : Array.Empty<Func<byte[], Task>>();
            }
            byte[] envelope = Envelope(null, field, body);
            foreach (Func<byte[], Task> send in sends)
            {
                _ = send(envelope);
            }
        }

        public static void Map(WebApplication app)
        {
            app.Map(Route, async context =>
            {
                var web = Game.GameWebModule.Of(app);
                string token = context.Request.Headers[Game.GameWebModule.JWTSessionHeader];
                if (web == null || !web.TryReadSession(token, out long userId))
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
                if (!context.WebSockets.IsWebSocketRequest)
                {
                    context.Response.StatusCode = StatusCodes.Status400BadRequest;
                    return;
                }

                using var socket = await context.WebSockets.AcceptWebSocketAsync();
                await ServeAsync(LibChatModule.For(app), socket, userId, Sessions(app), context.RequestAborted);
            });
        }

        private static async Task ServeAsync(ChatBackend backend, WebSocket socket, long userId, Dictionary<long, List<Func<byte[], Task>>> sessions, CancellationToken cancel)
        {
            var sendLock = new SemaphoreSlim(1, 1);

            async Task SendAsync(byte[] envelope)
            {
                await sendLock.WaitAsync();
                try
                {
                    if (socket.State == WebSocketState.Open)
                    {
                        await socket.SendAsync(envelope, WebSocketMessageType.Binary, true, CancellationToken.None);
                    }
                }
                finally
                {
                    sendLock.Release();
                }
            }

            var session = backend.Connect(userId.ToString(), packet => SendAsync(ChatEnvelope(null, packet)));
            Func<byte[], Task> send = SendAsync;
            lock (sessions)
            {
                if (!sessions.TryGetValue(userId, out List<Func<byte[], Task>> list))
                {
                    sessions[userId] = list = new List<Func<byte[], Task>>();
                }
                list.Add(send);
            }
            try
            {
                var buffer = new byte[64 * 1024];
                while (socket.State == WebSocketState.Open)
                {
                    using var message = new MemoryStream();
                    WebSocketReceiveResult result;
                    do
                    {
                        result = await socket.ReceiveAsync(buffer, cancel);
                        message.Write(buffer, 0, result.Count);
                    }
                    while (!result.EndOfMessage && result.MessageType != WebSocketMessageType.Close);

                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                        break;
                    }

                    if (!TryReadEnvelope(message.ToArray(), out string id, out byte[] chat))
                    {
                        await SendAsync(ErrorEnvelope(null, "broken envelope"));
                        continue;
                    }
                    await SendAsync(chat != null ? ChatEnvelope(id, session.Handle(chat)) : ErrorEnvelope(id, "only chat is served here"));
                }
            }
            catch (Exception e) when (e is WebSocketException || e is OperationCanceledException)
            {
            }
            finally
            {
                lock (sessions)
                {
                    sessions[userId].Remove(send);
                }
                session.Close();
            }
        }

        /// <summary>The envelope's id and its chat payload (null when it carries something else).</summary>
        private static bool TryReadEnvelope(byte[] data, out string id, out byte[] chat)
        {
            id = null;
            chat = null;
            try
            {
                var input = new CodedInputStream(data);
                uint tag;
                while ((tag = input.ReadTag()) != 0)
                {
                    switch (WireFormat.GetTagFieldNumber(tag))
                    {
                        case 1:
                            id = input.ReadString();
                            break;
                        case 7:
                            chat = ReadChatPayload(input.ReadBytes());
                            break;
                        default:
                            input.SkipLastField();
                            break;
                    }
                }
                return true;
            }
            catch (InvalidProtocolBufferException)
            {
                return false;
            }
        }

        private static byte[] ReadChatPayload(ByteString chat)
        {
            var input = new CodedInputStream(chat.ToByteArray());
            byte[] payload = Array.Empty<byte>();
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                if (WireFormat.GetTagFieldNumber(tag) == 1)
                {
                    payload = input.ReadBytes().ToByteArray();
                }
                else
                {
                    input.SkipLastField();
                }
            }
            return payload;
        }

        private static byte[] ChatEnvelope(string id, byte[] payload)
        {
            var chat = new MemoryStream();
            var chatOutput = new CodedOutputStream(chat);
            chatOutput.WriteTag(1, WireFormat.WireType.LengthDelimited);
            chatOutput.WriteBytes(ByteString.CopyFrom(payload ?? Array.Empty<byte>()));
            chatOutput.Flush();
            return Envelope(id, 7, chat.ToArray());
        }

        private static byte[] ErrorEnvelope(string id, string text)
        {
            var error = new MemoryStream();
            var errorOutput = new CodedOutputStream(error);
            errorOutput.WriteTag(1, WireFormat.WireType.Varint);
            errorOutput.WriteInt32(InvalidPayload);
            errorOutput.WriteTag(2, WireFormat.WireType.LengthDelimited);
            errorOutput.WriteString(text);
            errorOutput.Flush();
            return Envelope(id, 2, error.ToArray());
        }

        private static byte[] Envelope(string id, int field, byte[] body)
        {
            var envelope = new MemoryStream();
            var output = new CodedOutputStream(envelope);
            if (!string.IsNullOrEmpty(id))
            {
                output.WriteTag(1, WireFormat.WireType.LengthDelimited);
                output.WriteString(id);
            }
            output.WriteTag(field, WireFormat.WireType.LengthDelimited);
            output.WriteBytes(ByteString.CopyFrom(body));
            output.Flush();
            return envelope.ToArray();
        }
    }
}
