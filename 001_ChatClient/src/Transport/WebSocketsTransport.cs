/*
 * Carries frames over a client WebSocket, mapping socket message kinds to frame types and socket
 * failures to the transport's own exceptions. ConnectAsync is the only way to build an instance;
 * it opens the socket and wraps it. ReceiveAsync gathers chunks into one frame and answers a
 * server close request before reporting the connection as closed, while SendAsync writes each
 * frame as a single complete message. CloseAsync picks the close handshake from the socket state,
 * then disposes the socket.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace ChatClient.Transport
{
    public class WebSocketsTransport : ITransport
    {
        /// <summary>
        /// Size of each read chunk, 4 KiB unless given otherwise; longer messages are read in
        /// several chunks.
        /// </summary>
        private readonly int _BuffSize;

        private readonly IFieldLogger _Logger;

        private readonly System.Net.WebSockets.ClientWebSocket _Socket;

        static WebSocketsTransport()
        {
            // Adds TLS 1.2 to the process-wide allowed protocols once, before the first use of the
            // class, keeping whatever protocols were already enabled.
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12;
        }

        private WebSocketsTransport(IFieldLogger logger, System.Net.WebSockets.ClientWebSocket socket, int buffSize = 4 * 1024)
        {
            this._Logger = logger.AddField("component", GetType().Name);
            this._Socket = socket;
            this._BuffSize = buffSize;
        }

        public async Task CloseAsync(CancellationToken token = default)
        {
            try
            {
                // When the socket is Open, it sends its own close and waits for the server's
                // reply. When the state is CloseReceived, the server has already started closing,
                // so only this side's half is sent.
                if (this._Socket.State == System.Net.WebSockets.WebSocketState.Open)
                {
                    this._Logger.Log(LogLevel.Debug, "Closing the web socket transport using full close handshake - normal closure.");
                    await this._Socket.CloseAsync(System.Net.WebSockets.WebSocketCloseStatus.NormalClosure, "Connection closed", token);
                }
                else if (this._Socket.State == WebSocketState.CloseReceived)
                {
                    this._Logger.Log(LogLevel.Debug, "Closing the web socket transport using partial close handshake - normal closure.");
                    await this._Socket.CloseOutputAsync(System.Net.WebSockets.WebSocketCloseStatus.NormalClosure, "Connection closed", token);
                }
                else
                {
                    this._Logger.Log(LogLevel.Debug, $"Web socket transport is already closed: {this._Socket.State}.");
                }
            }
            catch (Exception e)
            {
                // Any failure, including cancellation, is logged rather than thrown, so the socket
                // below is still disposed.
                this._Logger.Log(LogLevel.Error, "Failed to finish close connection using close handshake.", e);
            }

            this._Socket.Dispose();
        }

        public async Task<Frame> ReceiveAsync(CancellationToken cancellationToken = default)
        {
            // Reading is allowed while the socket is open or after its own close was sent, since
            // the server's close reply still has to be read. Any other state reports the transport
            // as closed without touching the socket.
            if (this._Socket.State == System.Net.WebSockets.WebSocketState.Open || this._Socket.State == System.Net.WebSockets.WebSocketState.CloseSent)
            {
                try
                {
                    return await this.ReceiveFrameAsync(cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (WebSocketException e)
                {
                    this._Logger.Log(LogLevel.Error, $"Reading packets from a web socket failed: {e}.", e);

                    // Only an abrupt disconnect becomes TransportClosedException; other socket
                    // errors are rethrown as they are, whereas SendAsync wraps them.
                    if (e.WebSocketErrorCode == WebSocketError.ConnectionClosedPrematurely)
                    {
                        throw new TransportClosedException(e);
                    }
                    else
                    {
                        throw;
                    }
                }
                catch (TransportClosedException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    // Everything else, including an unknown message type from ConvertType, is
                    // wrapped in TransportException.
                    throw new TransportException("Frame receiving failed.", e);
                }
            }
            else
            {
                this._Logger.Log(LogLevel.Debug, "Web socket has been closed.");
                throw new TransportClosedException();
            }
        }

        public async Task SendAsync(Frame frame, CancellationToken token = default)
        {
            ArraySegment<byte> buff = new ArraySegment<byte>(frame.Payload);

            try
            {
                // The whole payload goes out as one message with the end-of-message flag set.
                await this._Socket.SendAsync(buff, ConvertFromType(frame.Type), true, token);
            }
            catch (WebSocketException e)
            {
                this._Logger.Log(LogLevel.Error, $"Writing packets to a web socket failed: {e}.", e);

                if (e.WebSocketErrorCode == WebSocketError.ConnectionClosedPrematurely)
                {
                    throw new TransportClosedException(e);
                }
                else
                {
                    throw new TransportException("Frame sending failed.", e);
                }
            }
            catch (InvalidOperationException e)
            {
                // The socket raises InvalidOperationException when it is not connected, which is
                // treated as a closed transport.
                this._Logger.Log(LogLevel.Debug, "Send failed, the underlying web socket is not connected.", e);
                throw new TransportClosedException();
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new TransportException("Frame sending failed.", e);
            }
        }

        public static async Task<WebSocketsTransport> ConnectAsync(IFieldLogger logger, string endpoint, CancellationToken token = default)
        {
            logger = logger.AddField("component", typeof(WebSocketsTransport).Name);
            logger.Log(LogLevel.Debug, $"Web socket transport connects to: {endpoint}.");

            ClientWebSocket ws = new ClientWebSocket();
            try
            {
                await ws.ConnectAsync(new Uri(endpoint), token);
            }
            catch
            {
                // On any connect failure, the socket is disposed before the exception propagates.
                ws.Dispose();
                throw;
            }

            return new WebSocketsTransport(logger, ws);
        }

        private async Task<Frame> ReceiveFrameAsync(CancellationToken cancellationToken)
        {
            // Each frame gets a new buffer and stream, and each chunk's Count bytes are appended
            // until EndOfMessage. For example, with 4096-byte chunks a 10,000-byte message can
            // arrive as 4096, 4096 and 1808 bytes and is returned as one 10,000-byte frame.
            byte[] buffer = new byte[this._BuffSize];
            MemoryStream stream = new MemoryStream();
            WebSocketReceiveResult result;

            do
            {
                ArraySegment<byte> resultBuff = new ArraySegment<byte>(buffer);
                result = await this._Socket.ReceiveAsync(resultBuff, cancellationToken);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    this._Logger.Log(LogLevel.Debug, "Got 'Close' event.");

                    // A close request is answered only if the socket has not already finished
                    // closing; either way, the caller sees TransportClosedException.
                    if (IsStillOpen(this._Socket))
                    {
                        // Answer the close request to finish the close handshake.
                        this._Logger.Log(LogLevel.Debug, $"Sending 'NormalClosure' to the server.");
                        await this._Socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Connection closed", cancellationToken);
                    }

                    throw new TransportClosedException();
                }

                if (resultBuff.Array != null)
                {
                    stream.Write(resultBuff.Array, 0, result.Count);
                }
            }
            while (!result.EndOfMessage);

            // The frame type comes from the last chunk's message type.
            return new Frame(ConvertType(result.MessageType), stream.ToArray());
        }

        private static bool IsStillOpen(ClientWebSocket socket)
        {
            // Open or either half-closed state counts as still open.
            return socket.State == WebSocketState.Open || socket.State == WebSocketState.CloseReceived || socket.State == WebSocketState.CloseSent;
        }

        private static Type ConvertType(WebSocketMessageType messageType)
        {
            Type type;

            switch (messageType)
            {
                case WebSocketMessageType.Text:
                    type = Type.Text;
                    break;
                case WebSocketMessageType.Binary:
                    type = Type.Binary;
                    break;
                default:
                    // Close frames are handled before this is reached, so only an unexpected kind
                    // lands here.
                    throw new TransportException($"Unknown message type: {messageType}.");
            }

            return type;
        }

        private static WebSocketMessageType ConvertFromType(Type messageType)
        {
            WebSocketMessageType type;

            switch (messageType)
            {
                case Type.Text:
                    type = WebSocketMessageType.Text;
                    break;
                case Type.Binary:
                    type = WebSocketMessageType.Binary;
                    break;
                default:
                    // Any Type value other than Text or Binary is rejected; in SendAsync this
                    // surfaces wrapped as a send failure.
                    throw new TransportException($"Unknown message type: {messageType}.");
            }

            return type;
        }
    }
}
