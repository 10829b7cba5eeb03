/*
 * Wraps another transport to answer server pings and to close the connection when nothing has been
 * received for too long. Every received frame refreshes a shared last-heartbeat time, and a ping
 * text frame is answered with a pong instead of being returned to the caller. A background worker
 * started by the constructor wakes once per heartbeat period and closes the inner transport once
 * last-heartbeat plus the timeout lies in the past. The worker stops when the close token is
 * cancelled, which CloseAsync does, and which send and receive do on a transport-closed error.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ChatClient.Transport
{
    public class HeartbeatTransportWrapper : ITransport
    {
        public static readonly TimeSpan DefaultHeartbeatFrequency = TimeSpan.FromMinutes(1); //If not set.
        public static readonly TimeSpan DefaultHeartbeatTimeout = TimeSpan.FromMinutes(5); //If not set.

        private static readonly byte[] _MsgMarkerPing = Encoding.ASCII.GetBytes("ping");
        private static readonly byte[] _MsgMarkerPong = Encoding.ASCII.GetBytes("pong");

        /// <summary>
        /// Limit for one close call made by the worker; past it, the close counts as a timeout.
        /// </summary>
        private static readonly TimeSpan TransportCallTimeout = TimeSpan.FromSeconds(5);

        private readonly IFieldLogger _Logger;

        private readonly ITransport _Transport;

        /// <summary>
        /// Cancelled to stop the heartbeat worker; it is also linked into each close attempt so
        /// that a shutdown aborts it.
        /// </summary>
        private readonly CancellationTokenSource _CloseTokenSource;

        /// <summary>
        /// These initializers are always replaced in the constructor.
        /// </summary>
        private readonly TimeSpan _HeartbeatFrequency = DefaultHeartbeatFrequency;
        private readonly TimeSpan _HeartbeatTimeout = DefaultHeartbeatTimeout;

        /// <summary>
        /// Written by receive and by the worker's start, and read by the worker's expiry check.
        /// </summary>
        private DateTime _LastHeartbeat = DateTime.Now;

        public HeartbeatTransportWrapper(IFieldLogger logger, ITransport transport, TimeSpan heartbeatFrequency, TimeSpan heartbeatTimeout)
        {
            this._Logger = logger.AddField("component", GetType().Name);
            this._Transport = transport;

            // A zero period or timeout means "not set" and selects the one-minute or five-minute
            // default.
            if (heartbeatFrequency == TimeSpan.Zero)
            {
                heartbeatFrequency = DefaultHeartbeatFrequency;
            }

            if (heartbeatTimeout == TimeSpan.Zero)
            {
                heartbeatTimeout = DefaultHeartbeatTimeout;
            }

            this._HeartbeatFrequency = heartbeatFrequency;
            this._HeartbeatTimeout = heartbeatTimeout;

            this._CloseTokenSource = new CancellationTokenSource();
            // The worker runs without being awaited, from construction until the close token is
            // cancelled.
            Task.Run(this.HeartbeatWorkerAsync);
        }

        public async Task CloseAsync(CancellationToken token = default)
        {
            // The inner transport is closed first, and only then is the worker told to stop.
            await this._Transport.CloseAsync(token);
            this._CloseTokenSource.Cancel();
        }

        public async Task SendAsync(Frame frame, CancellationToken token = default)
        {
            try
            {
                await this._Transport.SendAsync(frame, token);
            }
            catch (TransportClosedException)
            {
                _Logger.Log(LogLevel.Warn, "SendAsync: Transport has been closed, interrupting the worker.");
                this._CloseTokenSource.Cancel();

                throw;
            }
        }

        public async Task<Frame> ReceiveAsync(CancellationToken token = default)
        {
            try
            {
                while (true)
                {
                    var frame = await this._Transport.ReceiveAsync(token);

                    // Any frame, ping or not, counts as proof that the connection is alive.
                    this.UpdateLastHeartbeat(TimeSpan.Zero);

                    if (!IsPing(frame))
                    {
                        return frame;
                    }
                    else
                    {
                        try
                        {
                            this._Logger.Log(LogLevel.Debug, "Got a ping message and sending a new pong message.");
                            // This goes through this class's SendAsync, so a closed transport
                            // during the pong also stops the worker. A pong timeout is only logged
                            // and the loop keeps reading, while cancellation passes through
                            // untouched.
                            await SendAsync(new Frame(Transport.Type.Text, _MsgMarkerPong), token);
                            this._Logger.Log(LogLevel.Debug, "Pong message sent.");
                        }
                        catch (TimeoutException e)
                        {
                            this._Logger.Log(LogLevel.Debug, "Pong message sending timeout.", e);
                        }
                        catch (Exception e) when (!(e is OperationCanceledException))
                        {
                            this._Logger.Log(LogLevel.Error, $"Pong message sending failed: {e.Message}.");

                            throw;
                        }
                    }
                }
            }
            catch (TransportClosedException)
            {
                _Logger.Log(LogLevel.Warn, "ReceiveAsync: Transport has been closed, interrupting the worker.");
                this._CloseTokenSource.Cancel();

                throw;
            }
        }

        private static bool IsPing(Frame frame)
        {
            // A ping is a text frame whose payload is exactly the four marker bytes; binary frames
            // never match.
            return frame.Type == Transport.Type.Text && frame.Payload != null && CompareMarker(frame.Payload, _MsgMarkerPing);
        }

        private async Task HeartbeatWorkerAsync()
        {
            _Logger.Log(LogLevel.Debug, "Starting the heartbeat worker.");

            // Starting one period in the future gives a grace window: with the defaults, the first
            // expiry lies six minutes away.
            this.UpdateLastHeartbeat(_HeartbeatFrequency);

            try
            {
                while (!this._CloseTokenSource.IsCancellationRequested)
                {
                    // Cancelling the close token ends this delay with OperationCanceledException,
                    // which leaves the loop through the outer catch.
                    await Task.Delay(this._HeartbeatFrequency, this._CloseTokenSource.Token);

                    // Expiry is checked only once per period, so with the defaults a connection
                    // last heard from at minute 0 is closed at the first check after minute 5, up
                    // to a minute late.
                    if (this.IsExpired())
                    {
                        try
                        {
                            // Errors are logged and the loop continues, so the close is attempted
                            // again at the next check that finds the connection expired.
                            await CloseTransport();
                        }
                        catch (TimeoutException)
                        {
                            this._Logger.Log(LogLevel.Warn, "Transport closing timeout, trying again.");
                        }
                        catch (Exception e) when (!(e is OperationCanceledException))
                        {
                            this._Logger.Log(LogLevel.Error, $"Transport closing failed: {e.Message}.");
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                _Logger.Log(LogLevel.Error, "Heartbeat worker has been interrupted.");
            }

            _Logger.Log(LogLevel.Debug, "Heartbeat worker has been stopped.");
        }

        private async Task CloseTransport()
        {
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(this._CloseTokenSource.Token);
            cts.CancelAfter(TransportCallTimeout);

            try
            {
                await this._Transport.CloseAsync(cts.Token);
            }
            catch (OperationCanceledException e) when (e.CancellationToken == cts.Token)
            {
                // The linked token fires both on the five-second limit and on shutdown. Checking
                // the close token tells the two apart, so a shutdown still ends the worker while a
                // slow close becomes a TimeoutException.
                if (this._CloseTokenSource.IsCancellationRequested)
                {
                    throw new OperationCanceledException(this._CloseTokenSource.Token);
                }
                else
                {
                    throw new TimeoutException();
                }
            }
        }

        private void UpdateLastHeartbeat(TimeSpan delta)
        {
            // A positive delta moves the stamp into the future, postponing expiry by that amount.
            this._LastHeartbeat = DateTime.Now.Add(delta);
        }

        private bool IsExpired()
        {
            var expired = this._LastHeartbeat.Add(this._HeartbeatTimeout);
            this._Logger.AddField("cs_expiration", expired).Log(LogLevel.Debug, "Checking if the connection has expired.");

            // The connection counts as expired only once last heartbeat plus timeout is strictly
            // in the past.
            var isExpired = expired.CompareTo(DateTime.Now) < 0;

            if (isExpired)
            {
                this._Logger.AddField("cs_expiration", expired).Log(LogLevel.Info, "connection has expired (heartbeat)");
            }

            return isExpired;
        }

        private static bool CompareMarker(byte[] a1, byte[] a2)
        {
            // Byte-by-byte equality; arrays of differing lengths fail before any byte is compared.
            if (a1.Length != a2.Length)
            {
                return false;
            }

            for (int i = 0; i < a1.Length; i++)
            {
                if (a1[i] != a2[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
