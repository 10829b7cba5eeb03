// Stand-in for the LibChat backend's socket (008_LibChat's chat service): the WebSocket face of
// ChatBackend on /libchat. Framing, one binary WebSocket message per frame:
//   client -> server: 4-byte big-endian request id (1 and up), then a serialized Chat.Api.Pub.Request
//   server -> client: the same 4-byte id, then the serialized Chat.Api.Pub.Response
//   server -> client: 4 zero bytes, then a serialized Chat.Api.Pub.Packet (a pushed event)
// The user is named by the query: ws://127.0.0.1:PORT/libchat?souqa_id=ID
using System;
using System.Buffers.Binary;
using System.IO;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StubServer.LibChat
{
    public static class LibChatModule
    {
        private static readonly ConditionalWeakTable<WebApplication, ChatBackend> s_Backends = new ConditionalWeakTable<WebApplication, ChatBackend>();

        /// <summary>The chat service this server keeps (each server its own).</summary>
        public static ChatBackend For(WebApplication app) => s_Backends.GetValue(app, _ => new ChatBackend());

        public static void Map(WebApplication app)
        {
            ChatBackend backend = For(app);
            app.Map("/libchat", async context =>
            {
                string souqaId = context.Request.Query["souqa_id"];
                if (!context.WebSockets.IsWebSocketRequest || string.IsNullOrEmpty(souqaId))
                {
                    context.Response.StatusCode = StatusCodes.Status400BadRequest;
                    return;
                }

                using var socket = await context.WebSockets.AcceptWebSocketAsync();
                await ServeAsync(backend, socket, souqaId, context.RequestAborted);
            });
        }

        private static async Task ServeAsync(ChatBackend backend, WebSocket socket, string souqaId, CancellationToken cancel)
        {
            var sendLock = new SemaphoreSlim(1, 1);

            async Task SendAsync(uint id, byte[] body)
            {
                var frame = new byte[4 + body.Length];
                BinaryPrimitives.WriteUInt32BigEndian(frame, id);
                body.CopyTo(frame, 4);
                await sendLock.WaitAsync();
                try
                {
                    if (socket.State == WebSocketState.Open)
                    {
                        await socket.SendAsync(frame, WebSocketMessageType.Binary, true, CancellationToken.None);
                    }
                }
                finally
                {
                    sendLock.Release();
                }
            }

            var session = backend.Connect(souqaId, packet => SendAsync(0, packet));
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

                    var frame = message.ToArray();
                    if (frame.Length < 4)
                    {
                        continue;
                    }

                    var id = BinaryPrimitives.ReadUInt32BigEndian(frame);
                    await SendAsync(id, session.Handle(frame.AsSpan(4).ToArray()));
                }
            }
            catch (Exception e) when (e is WebSocketException || e is OperationCanceledException)
            {
            }
            finally
            {
                session.Close();
            }
        }
    }
}
