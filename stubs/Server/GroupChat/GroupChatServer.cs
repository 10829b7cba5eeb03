// Stand-in for the group-chat server that 001_ChatClient talks to: a WebSocket on 127.0.0.1 that speaks
// the client's protocol (binary frames carry ChatClient.Protocol.Message, text frames carry ping/pong),
// with channels, members and chain events kept in memory, plus a few admin routes for what the game's
// back office would do (add or remove a member, delete a message, end a session, drop a connection).
using System;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ChatClient.Protocol;
using Google.Protobuf;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

namespace StubServer.GroupChat
{
    /// <summary>
    /// Maps the group chat on the server: ws://127.0.0.1:PORT/groupchat and /groupchat/admin/*.
    /// Settings (command line or configuration): GroupChat:OpenChannels (default true: subscribing to
    /// an unknown channel creates it and joins the user), GroupChat:BlockedWords (comma list; a
    /// message holding one is filtered out), GroupChat:PingSeconds (default 30),
    /// GroupChat:SessionMinutes (default 60).
    /// </summary>
    public static class GroupChatServer
    {
        public const string Path = "/groupchat";

        public static void Map(WebApplication app)
        {
            var config = app.Configuration;
            var state = new GroupChatState(
                config.GetValue("GroupChat:OpenChannels", true),
                (config["GroupChat:BlockedWords"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries),
                TimeSpan.FromMinutes(config.GetValue("GroupChat:SessionMinutes", 60)));
            var ping = TimeSpan.FromSeconds(config.GetValue("GroupChat:PingSeconds", 30));

            app.Map(Path, async context =>
            {
                if (!context.WebSockets.IsWebSocketRequest)
                {
                    context.Response.StatusCode = StatusCodes.Status400BadRequest;
                    return;
                }
                using var socket = await context.WebSockets.AcceptWebSocketAsync();
                await RunSessionAsync(state, new ChatSession(socket), ping, context.RequestAborted);
            });

            var admin = app.MapGroup(Path + "/admin");
            admin.MapGet("/users", () => Results.Ok(state.OnlineUsers()));
            admin.MapPost("/channels/{channel}/members/{user}", (string channel, string user) =>
            {
                state.AddMember(channel, user);
                return Results.Ok();
            });
            admin.MapDelete("/channels/{channel}/members/{user}", async (string channel, string user) =>
                await state.RemoveMemberAsync(channel, user) ? Results.Ok() : Results.NotFound());
            admin.MapDelete("/channels/{channel}/messages/{messageId}", async (string channel, string messageId) =>
                await state.DeleteMessageAsync(channel, messageId) ? Results.Ok() : Results.NotFound());
            admin.MapPost("/users/{user}/revoke", (string user) => Results.Ok(state.RevokeSessions(user)));
            admin.MapPost("/users/{user}/disconnect", (string user) => Results.Ok(state.Disconnect(user)));
            admin.MapPost("/delay/{ms:int}", (int ms) =>
            {
                state.ReplyDelay = TimeSpan.FromMilliseconds(ms);
                return Results.Ok();
            });
        }

        private static async Task RunSessionAsync(GroupChatState state, ChatSession session, TimeSpan ping, CancellationToken aborted)
        {
            state.Open(session);
            using var stop = CancellationTokenSource.CreateLinkedTokenSource(aborted);
            var pinger = PingAsync(session, ping, stop.Token);
            try
            {
                while (true)
                {
                    var (type, data) = await ReceiveAsync(session.Socket, stop.Token);
                    if (type == WebSocketMessageType.Close)
                    {
                        await session.CloseAsync();
                        break;
                    }
                    if (type == WebSocketMessageType.Text)
                    {
                        if (Encoding.ASCII.GetString(data) == "ping")
                        {
                            await session.SendAsync(Encoding.ASCII.GetBytes("pong"), WebSocketMessageType.Text);
                        }
                        continue;
                    }

                    Message command;
                    try
                    {
                        command = Message.Parser.ParseFrom(data);
                    }
                    catch (InvalidProtocolBufferException)
                    {
                        // Without a request ID there is nobody to answer.
                        continue;
                    }
                    await state.HandleAsync(session, command);
                }
            }
            catch (Exception e) when (e is WebSocketException || e is OperationCanceledException || e is IOException)
            {
                // The peer went away.
            }
            finally
            {
                stop.Cancel();
                state.Close(session);
                await pinger;
            }
        }

        private static async Task PingAsync(ChatSession session, TimeSpan period, CancellationToken token)
        {
            try
            {
                while (true)
                {
                    await Task.Delay(period, token);
                    await session.SendAsync(Encoding.ASCII.GetBytes("ping"), WebSocketMessageType.Text);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        private static async Task<(WebSocketMessageType, byte[])> ReceiveAsync(WebSocket socket, CancellationToken token)
        {
            var buffer = new byte[4096];
            using var stream = new MemoryStream();
            WebSocketReceiveResult result;
            do
            {
                result = await socket.ReceiveAsync(buffer, token);
                stream.Write(buffer, 0, result.Count);
            }
            while (!result.EndOfMessage);
            return (result.MessageType, stream.ToArray());
        }
    }

    /// <summary>
    /// One client connection: who it is authorised as, until when, and which channels it listens
    /// to. Sends are serialised, since replies and pushes from other sessions meet here.
    /// </summary>
    public sealed class ChatSession
    {
        private readonly SemaphoreSlim m_SendLock = new SemaphoreSlim(1, 1);

        public WebSocket Socket { get; }
        public string UserId;
        public string Username;
        public DateTime ExpiresAt;
        public bool Revoked;
        public readonly System.Collections.Generic.HashSet<string> Subscriptions = new System.Collections.Generic.HashSet<string>();

        public ChatSession(WebSocket socket)
        {
            Socket = socket;
        }

        public bool IsAuthorized => UserId != null && !Revoked && DateTime.UtcNow < ExpiresAt;

        public async Task SendAsync(byte[] data, WebSocketMessageType type)
        {
            await m_SendLock.WaitAsync();
            try
            {
                if (Socket.State == WebSocketState.Open)
                {
                    await Socket.SendAsync(data, type, true, CancellationToken.None);
                }
            }
            catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException || e is IOException)
            {
                // A push to a connection that just went away is dropped.
            }
            finally
            {
                m_SendLock.Release();
            }
        }

        public Task SendAsync(Message message) => SendAsync(message.ToByteArray(), WebSocketMessageType.Binary);

        public async Task CloseAsync()
        {
            await m_SendLock.WaitAsync();
            try
            {
                if (Socket.State == WebSocketState.CloseReceived)
                {
                    await Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "closed", CancellationToken.None);
                }
            }
            catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException || e is IOException)
            {
            }
            finally
            {
                m_SendLock.Release();
            }
        }
    }
}
