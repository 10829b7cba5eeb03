// Stand-in for BestHTTP (Best HTTP/2 asset): BestHTTP.WebSocket.WebSocket over System.Net.WebSockets.ClientWebSocket.
// The headers of InternalRequest go with the opening handshake; binary and text messages, open, close and errors
// are reported on the player loop, as BestHTTP's are.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);

    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);

    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);

    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, ushort code, string message);

    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, string reason);

    public class WebSocket
    {
        private readonly ClientWebSocket m_Socket = new ClientWebSocket();
        private readonly CancellationTokenSource m_Cancellation = new CancellationTokenSource();
        private readonly SemaphoreSlim m_SendLock = new SemaphoreSlim(1, 1);

        public WebSocket(Uri uri)
        {
            Uri = uri;
            InternalRequest = new HTTPRequest(uri);
        }

        public Uri Uri { get; }

        /// <summary>Its headers are sent with the opening handshake.</summary>
        public HTTPRequest InternalRequest { get; }

        /// <summary>Milliseconds between pings while StartPingThread is set.</summary>
        public int PingFrequency { get; set; } = 1000;

        public bool StartPingThread { get; set; }

        public bool IsOpen => m_Socket.State == WebSocketState.Open;

        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketBinaryDelegate OnBinary;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;

        public void Open()
        {
            InternalRequest.Prepare();
            foreach (KeyValuePair<string, List<string>> header in InternalRequest.AllHeaders)
            {
                m_Socket.Options.SetRequestHeader(header.Key, string.Join(",", header.Value));
            }
            if (StartPingThread)
            {
                // KeepAliveInterval makes ClientWebSocket send keep-alive frames at this rate, but
                // it does not close the socket when the server goes silent. BestHTTP's ping thread
                // sends pings and closes a connection that has received nothing for too long.
                m_Socket.Options.KeepAliveInterval = TimeSpan.FromMilliseconds(PingFrequency);
            }
            Task.Run(RunAsync);
        }

        public void Send(byte[] data)
        {
            SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary);
        }

        public void Send(string message)
        {
            SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(message)), WebSocketMessageType.Text);
        }

        public void Close()
        {
            Close(1000, "Bye!");
        }

        public void Close(ushort code, string message)
        {
            Task.Run(async () =>
            {
                try
                {
                    if (m_Socket.State == WebSocketState.Open)
                    {
                        await m_Socket.CloseAsync((WebSocketCloseStatus)code, message, CancellationToken.None).ConfigureAwait(false);
                    }
                }
                catch (Exception)
                {
                }
                m_Cancellation.Cancel();
            });
        }

        private async void SendAsync(ArraySegment<byte> data, WebSocketMessageType type)
        {
            await m_SendLock.WaitAsync().ConfigureAwait(false);
            try
            {
                await m_Socket.SendAsync(data, type, true, m_Cancellation.Token).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                Report(() => OnError?.Invoke(this, exception.Message));
            }
            finally
            {
                m_SendLock.Release();
            }
        }

        private async Task RunAsync()
        {
            try
            {
                await m_Socket.ConnectAsync(Uri, m_Cancellation.Token).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                Report(() => OnError?.Invoke(this, exception.Message));
                return;
            }
            Report(() => OnOpen?.Invoke(this));

            var buffer = new byte[16 * 1024];
            try
            {
                while (m_Socket.State == WebSocketState.Open)
                {
                    var message = new MemoryStream();
                    WebSocketReceiveResult result;
                    do
                    {
                        result = await m_Socket.ReceiveAsync(new ArraySegment<byte>(buffer), m_Cancellation.Token).ConfigureAwait(false);
                        message.Write(buffer, 0, result.Count);
                    }
                    while (!result.EndOfMessage);

                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        ushort code = (ushort)(result.CloseStatus ?? WebSocketCloseStatus.NormalClosure);
                        string reason = result.CloseStatusDescription;
                        Report(() => OnClosed?.Invoke(this, code, reason));
                        return;
                    }
                    byte[] data = message.ToArray();
                    if (result.MessageType == WebSocketMessageType.Binary)
                    {
                        Report(() => OnBinary?.Invoke(this, data));
                    }
                    else
                    {
                        string text = Encoding.UTF8.GetString(data);
                        Report(() => OnMessage?.Invoke(this, text));
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Report(() => OnClosed?.Invoke(this, 1000, "closed"));
            }
            catch (Exception exception)
            {
                Report(() => OnError?.Invoke(this, exception.Message));
            }
        }

        private static void Report(Action action)
        {
            PlayerLoopHelper.Post(PlayerLoopTiming.Update, action);
        }
    }
}
