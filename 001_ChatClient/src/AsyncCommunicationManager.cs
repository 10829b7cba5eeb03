/*
 * Turns request and response commands over a single transport into awaitable calls, and forwards
 * unsolicited server messages as events. ExecuteAsync queues a CommandHolder on an unbounded
 * channel. The sender loop registers each holder in the pending table by request ID, tags and
 * encodes the command, and writes it as a binary frame. The receiver loop decodes incoming frames
 * and either completes the matching holder or raises EventReceivedAsync, while the evictor loop
 * fails holders older than the execution timeout. All three loops share one shutdown token, and
 * whichever exits first cancels it so the others stop; once all have ended, the closing worker
 * closes the transport and raises ClosedAsync.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using ChatClient.Protocol;
using ChatClient.Transport;

namespace ChatClient
{
    public class AsyncCommunicationManager : ICommunicationManager
    {
        /// <summary>
        /// Tunable timings; passing a null config to the constructor gives these defaults.
        /// </summary>
        public class Config
        {
            public static readonly TimeSpan DefaultCommandExecutionTimeout = TimeSpan.FromSeconds(5.0);
            public static readonly TimeSpan DefaultCommandSendingTimeout = TimeSpan.FromSeconds(5.0);
            public static readonly TimeSpan DefaultEvictionPeriod = TimeSpan.FromSeconds(1.0);
            public static readonly TimeSpan DefaultClosingTimeout = TimeSpan.FromSeconds(10.0);

            /// <summary>
            /// Used twice: as the caller's overall wait in ExecuteAsync, and as the age at which
            /// the evictor fails a pending command, measured from when its holder was created.
            /// </summary>
            public TimeSpan CommandExecutionTimeout = DefaultCommandExecutionTimeout;
            /// <summary>
            /// Limits a single transport write; when it expires, that command's holder fails with a
            /// timeout but the sender loop keeps running.
            /// </summary>
            public TimeSpan CommandSendingTimeout = DefaultCommandSendingTimeout;
            /// <summary>
            /// How often pending commands are scanned, so a command can outlive the execution
            /// timeout by up to one period, e.g. 5 s plus up to 1 s with the defaults.
            /// </summary>
            public TimeSpan EvictionPeriod = DefaultEvictionPeriod;
            /// <summary>
            /// Applied separately to the transport close and to the ClosedAsync handlers in the
            /// closing worker.
            /// </summary>
            public TimeSpan ClosingTimeout = DefaultClosingTimeout;
        }

        /// <summary>
        /// Header key that every outgoing command gets, set to the tracking ID given to the
        /// constructor.
        /// </summary>
        private const string _TrackingHeader = "__trackingID";

        private readonly IFieldLogger _Logger;
        private readonly Config _Config;
        /// <summary>
        /// Holds the three loops started by StartProcessing; the closing worker and ShutdownAsync
        /// wait for all of them.
        /// </summary>
        private readonly ConcurrentBag<Task> _Workers = new ConcurrentBag<Task>();
        /// <summary>
        /// Held while the ClosedAsync handlers run.
        /// </summary>
        private readonly SemaphoreSlim _Lock = new SemaphoreSlim(1, 1);
        private readonly ITransport _Transport;
        private readonly ICodec _ProtocolCodec;
        private readonly Channel<CommandHolder> _CommandQueue;
        /// <summary>
        /// Commands written to the transport that are awaiting a reply, keyed by request ID; a
        /// second command with the same ID replaces the first.
        /// </summary>
        private readonly IDictionary<long, CommandHolder> _PendingCommands;
        private Task _ClosingWorker;
        /// <summary>
        /// Shared stop signal: each loop watches it and cancels it on exit, so one failing loop
        /// stops the others.
        /// </summary>
        private readonly CancellationTokenSource _ShutdownTokenSource;
        /// <summary>
        /// Set only by the closing worker after the transport close; once it is true, ShutdownAsync
        /// skips its work.
        /// </summary>
        private bool _Shutdown;
        private readonly string _TrackingID;

        public event Func<MessageProtocolEventArgs, Task> EventReceivedAsync;
        public event Func<CancellationToken, Task> ClosedAsync;

        public AsyncCommunicationManager(IFieldLogger logger,
            ITransport transport, ICodec codec,
            string trackingID,
            Config config = null)
        {
            _Logger = logger.AddField("component", GetType().Name);
            _Config = config ?? new Config();
            _Transport = transport;
            _ProtocolCodec = codec;
            _ShutdownTokenSource = new CancellationTokenSource();
            _CommandQueue = Channel.CreateUnbounded<CommandHolder>();
            _PendingCommands = new ConcurrentDictionary<long, CommandHolder>();
            _TrackingID = trackingID;
        }

        /// <summary>
        /// Must be called once before queued commands are sent; the closing worker starts after the
        /// three loops are in the bag, so it waits on all of them.
        /// </summary>
        public void StartProcessing()
        {
            _Workers.Add(Task.Run(CommandSenderLoopAsync));
            _Workers.Add(Task.Run(MessageReceiverLoopAsync));
            _Workers.Add(Task.Run(CommandEvictorLoopAsync));
            _ClosingWorker = Task.Run(ConnectionCloserAsync);
        }

        public async Task<Protocol.Message> ExecuteAsync(Protocol.Message command, CancellationToken cancellationToken = default)
        {
            // Linked so the wait ends on caller cancellation, manager shutdown or the execution
            // timeout, whichever comes first.
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(_ShutdownTokenSource.Token, cancellationToken);
            cts.CancelAfter(_Config.CommandExecutionTimeout);
            try
            {
                var holder = new CommandHolder(command);
                await _CommandQueue.Writer.WriteAsync(holder, cancellationToken);
                _Logger.Log(LogLevel.Debug, $"Command has been queued for execution: {holder}.");
                // Completed by the receiver (reply or CmdError), the evictor (timeout) or the
                // sender (send failure or cancellation); the wait also ends when the linked source
                // fires, since a dropped connection stops all three.
                var tResult = await holder.ResultAsync().CustomWaitAsync(cts.Token);
                try
                {
                    return tResult;
                }
                catch (InvalidCastException)
                {
                    _Logger.Log(LogLevel.Error, $"Wrong message type {tResult.GetType().Name} returned for a command: {command.GetType().Name}.");
                    throw;
                }
            }
            catch (TimeoutException)
            {
                _Logger.Log(LogLevel.Warn, $"The command {command} execution timed out.");
                throw;
            }
            catch (OperationCanceledException exc) when (exc.CancellationToken == cts.Token)
            {
                // The linked cancellation is mapped to a cause, with the caller checked first.
                // E.g. if the caller's token is untouched and the manager is still running after 5
                // s, the CancelAfter fired, so a TimeoutException is thrown.
                _Logger.Log(LogLevel.Warn, $"Command {command} sending has been cancelled.", exc);

                // external cancellation
                if (cancellationToken.IsCancellationRequested) throw new OperationCanceledException(exc.Message, exc, cancellationToken);
                else if (_ShutdownTokenSource.IsCancellationRequested) throw new CommunicationManagerClosedException();
                else throw new TimeoutException("Operation timed out.", exc);
            }
        }

        public async Task ShutdownAsync(CancellationToken cancellationToken = default)
        {
            _Logger.Log(LogLevel.Info, "Shutting down communication manager.");
            // Closing the transport first ends pending reads and writes; cancelling the shutdown
            // token then stops the loops.
            if (!_Shutdown)
            {
                await _Transport.CloseAsync(cancellationToken);
                StopProcessor();
                // Task.Delay(-1, token) completes only when the caller cancels, so this waits for
                // the loops unless the caller gives up.
                await Task.WhenAny(
                    Task.WhenAll(_Workers),
                    Task.Delay(-1, cancellationToken)
                );
                // Null when StartProcessing never ran.
                if (_ClosingWorker != null) await _ClosingWorker;
            }
        }

        private async Task CommandSenderLoopAsync()
        {
            while (!_ShutdownTokenSource.IsCancellationRequested)
            {
                try
                {
                    var cmd = await _CommandQueue.Reader.ReadAsync(_ShutdownTokenSource.Token);
                    _Logger.Log(LogLevel.Debug, $"Sending queued command: {cmd}.");
                    await SendCommandInternalAsync(cmd, _ShutdownTokenSource.Token);
                }
                catch (OperationCanceledException exc) when (exc.CancellationToken == _ShutdownTokenSource.Token)
                {
                    break;
                }
                catch (TransportClosedException)
                {
                    // transport closed -> there is no point to write to it
                    break;
                }
                catch (TimeoutException exc)
                {
                    // ignore I/O timeout from transport iff manager is running
                    if (_ShutdownTokenSource.IsCancellationRequested)
                        break;
                    // A send timeout has already failed that command's holder, so the loop goes on
                    // to the next queued command.
                    _Logger.Log(LogLevel.Error, $"Internal command sending failed: {exc.Message}.");
                }
                catch (Exception exc)
                {
                    // Any other failure ends the loop, and StopProcessor below then stops the
                    // receiver and evictor too.
                    _Logger.Log(LogLevel.Error, $"Command processor failed: {exc.Message}.", exc);
                    break;
                }
            }
            _Logger.Log(LogLevel.Debug, "Commands sending worker has been interrupted.");
            StopProcessor();
        }

        private async Task MessageReceiverLoopAsync()
        {
            while (!_ShutdownTokenSource.IsCancellationRequested)
            {
                try
                {
                    var msgResponse = await ReceiveMessageInternalAsync(_ShutdownTokenSource.Token);
                    _Logger.Log(LogLevel.Debug, $"Received a chat message: ID {msgResponse.RequestId}, Route: {msgResponse.Route}.");
                    // Positive request IDs mark replies to commands; anything else is pushed to
                    // event subscribers.
                    if (!IsCommandResponse(msgResponse))
                    {
                        // Awaited inline, so a slow handler delays reading the next frame; handler
                        // exceptions are caught inside and do not end the loop.
                        await PropagateMessageAsync(msgResponse);
                    }
                    else
                    {
                        SendResponseToCaller(msgResponse);
                    }
                }
                catch (OperationCanceledException exc) when (exc.CancellationToken == _ShutdownTokenSource.Token)
                {
                    break;
                }
                catch (TransportClosedException)
                {
                    _Logger.Log(LogLevel.Warn, "The underlying transport has been closed, interrupting the receiver loop.");
                    break;
                }
                catch (Exception exc)
                {
                    // Decoding failures land here too and stop all workers.
                    _Logger.Log(LogLevel.Error, $"Command processor failed: {exc.Message}.", exc);
                    break;
                }
            }
            _Logger.Log(LogLevel.Debug, "Messages receiving worker has been interrupted.");
            StopProcessor();
        }

        private async Task CommandEvictorLoopAsync()
        {
            try
            {
                while (!_ShutdownTokenSource.IsCancellationRequested)
                {
                    // Shutdown cancels this delay, which ends the loop through the filtered catch
                    // below.
                    await Task.Delay(_Config.EvictionPeriod, _ShutdownTokenSource.Token);
                    _Logger.Log(LogLevel.Debug, "Starting the commands eviction process.");
                    EvictExpiredCommands();
                }
            }
            catch (OperationCanceledException oc) when (oc.CancellationToken == _ShutdownTokenSource.Token)
            {
                _Logger.Log(LogLevel.Error, "Command evictor has been interrupted.");
            }
            catch (Exception exc)
            {
                _Logger.Log(LogLevel.Error, $"Command evictor failed: {exc.Message}.");
            }
            _Logger.Log(LogLevel.Debug, "Expired command evicter worker has been interrupted.");
            StopProcessor();
        }

        private async Task ConnectionCloserAsync()
        {
            // Task.Delay(-1) never completes, so this simply waits for all three loops to end.
            await Task.WhenAny(
                Task.WhenAll(_Workers),
                Task.Delay(-1)
            );
            _Logger.Log(LogLevel.Debug, "All communication manager workers have been stopped, closing the transport.");
            try
            {
                using var ts = new CancellationTokenSource(_Config.ClosingTimeout);
                await _Transport.CloseAsync(ts.Token);
            }
            catch (Exception exc)
            {
                _Logger.Log(LogLevel.Error, $"Failed to close the transport: {exc}.");
            }
            // Set even if the close failed, so a later ShutdownAsync does nothing.
            _Shutdown = true;
            try
            {
                using var ts = new CancellationTokenSource(_Config.ClosingTimeout);
                await FireClosedEventAsync(ts.Token);
            }
            catch (Exception exc)
            {
                _Logger.Log(LogLevel.Error, $"Failed to fire the closed event: {exc}.");
            }
        }

        private async Task SendCommandInternalAsync(CommandHolder holder, CancellationToken cancellationToken)
        {
            // Registered before the write, so a reply that arrives right after the send finds its
            // holder.
            AddPendingCommandHolder(holder);
            using var tts = new CancellationTokenSource(_Config.CommandSendingTimeout);
            // Ends the write on shutdown or after CommandSendingTimeout.
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, tts.Token);
            try
            {
                // Changes the message object the caller passed to ExecuteAsync in place.
                holder.Command.Headers[_TrackingHeader] = _TrackingID;
                await _Transport.SendAsync(new Frame(
                    Transport.Type.Binary,
                    _ProtocolCodec.Encode(holder.Command)
                ), cts.Token);
            }
            catch (OperationCanceledException exc) when (exc.CancellationToken == cts.Token)
            {
                // command sending cancelled
                RemovePendingCommandHolder(holder);

                // cancel the holder request as well
                if (cancellationToken.IsCancellationRequested)
                {
                    // Shutdown caused this: the caller's wait is cancelled, and the new exception
                    // carries the shutdown token so the sender loop's filter matches and the loop
                    // exits.
                    holder.Cancel();
                    throw new OperationCanceledException("Operation has been cancelled.", exc, cancellationToken);
                }
                else
                {
                    // Only the per-send timeout is left; throwing TimeoutException lets the sender
                    // loop log it and continue.
                    holder.SetTimeout();
                    throw new TimeoutException("Command sending has timed out.");
                }
            }
            catch (Exception exc)
            {
                RemovePendingCommandHolder(holder); // data transfer failed -> remove
                holder.SetException(exc); // set the exc to the result 
                // Rethrown so the sender loop decides: a closed transport or any other error ends
                // it.
                throw;
            }
        }

        private void SendResponseToCaller(Protocol.Message message)
        {
            var reqID = message.RequestId;
            var holder = GetPendingCommandHolder(reqID);
            // Happens when the holder was already evicted or the reply's ID was never sent.
            if (holder == null)
            {
                _Logger.Log(LogLevel.Warn, $"No pending command found for request ID {reqID}.");
                return;
            }

            // handle command error vs. command response
            if (message.Payload.Is(CmdError.Descriptor))
            {
                // A CmdError payload fails the caller with a CommandException carrying the
                // server's code instead of returning the message.
                var cmdErr = message.Payload.Unpack<CmdError>();
                _Logger.Log(LogLevel.Error, $"Command has failed for request ID: {reqID}.");
                var code = cmdErr.Code;
                holder.SetException(new CommandException(code, $"Command failed with code: {code}"));
            }
            else
            {
                _Logger.Log(LogLevel.Debug, $"Command response sent to the caller: {message.RequestId}-{message.Route}.");
                holder.SetResult(message);
            }

            // Removed after completion; if the evictor completed the holder first, the Set call
            // above is ignored.
            RemovePendingCommandHolder(holder);
        }

        private void EvictExpiredCommands()
        {
            // Each expired holder is failed with a TimeoutException and dropped from the table.
            GetExpiredHolders().ForEach(holder => MarkHolderAsExpired(holder.Value));
        }

        private void MarkHolderAsExpired(CommandHolder holder)
        {
            _Logger.Log(LogLevel.Debug, $"Expiring the command holder: {holder.RequestID}.");
            // Completion comes before removal; if a reply completed the holder first, this timeout
            // is ignored.
            holder.SetTimeout();
            _PendingCommands.Remove(holder.RequestID);
        }

        private List<KeyValuePair<long, CommandHolder>> GetExpiredHolders()
        {
            // Copied to a list before MarkHolderAsExpired removes entries.
            return _PendingCommands.Where(kvp => kvp.Value.Expired(_Config.CommandExecutionTimeout)).ToList();
        }

        private async Task<Protocol.Message> ReceiveMessageInternalAsync(CancellationToken cancellationToken)
        {
            var frame = await _Transport.ReceiveAsync(cancellationToken);
            return _ProtocolCodec.Decode(frame.Payload);
        }

        private async Task PropagateMessageAsync(Protocol.Message message)
        {
            if (EventReceivedAsync != null)
            {
                try
                {
                    await EventReceivedAsync(new MessageProtocolEventArgs(message)).ConfigureAwait(false);
                }
                catch (Exception exc)
                {
                    _Logger.Log(LogLevel.Error, $"Asynchronous message receiver event failed: {exc.Message}.");
                }
            }
        }

        private void RemovePendingCommandHolder(CommandHolder holder)
        {
            // Uses the command's RequestId, the same key used at registration.
            _PendingCommands.Remove(holder.Command.RequestId);
        }

        private CommandHolder GetPendingCommandHolder(long requestID)
        {
            try
            {
                // A missing ID is mapped to null through the KeyNotFoundException.
                return _PendingCommands[requestID];
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }

        private void AddPendingCommandHolder(CommandHolder holder)
        {
            _PendingCommands[holder.Command.RequestId] = holder;
        }

        private static bool IsCommandResponse(Protocol.Message message)
        {
            // Zero or negative IDs are treated as server-pushed events.
            return message.RequestId > 0;
        }

        private void StopProcessor()
        {
            _Logger.Log(LogLevel.Debug, "Stopping communication manager workers.");
            try
            {
                // Exceptions from Cancel are swallowed so each worker's exit path and
                // ShutdownAsync can finish.
                _ShutdownTokenSource.Cancel();
            }
            catch
            {
                // pass
            }
        }


        private async Task FireClosedEventAsync(CancellationToken cancellationToken = default)
        {
            // The handlers are invoked and then cleared, so a repeated call under the lock finds
            // nothing to run.
            await _Lock.WaitAsync(cancellationToken);
            try
            {
                if (ClosedAsync != null) await ClosedAsync(cancellationToken);
                ClosedAsync = null;
            }
            finally
            {
                _Lock.Release();
            }
        }

        /// <summary>
        /// Pairs a command with the completion source its caller awaits; the first of result,
        /// error, timeout or cancellation wins, and later ones are ignored.
        /// </summary>
        private class CommandHolder
        {
            private readonly DateTime _StartedAt;
            private readonly TaskCompletionSource<Protocol.Message> _Result;

            public Protocol.Message Command { get; }
            public long RequestID => Command.RequestId;

            public CommandHolder(Protocol.Message command)
            {
                Command = command;
                _Result = new TaskCompletionSource<Protocol.Message>();
                // Queue time, so time spent waiting in the channel counts toward expiry.
                _StartedAt = DateTime.Now;
            }

            public void SetResult(Protocol.Message message)
            {
                try
                {
                    _Result.SetResult(message);
                }
                catch (InvalidOperationException)
                {
                    // ignore this exception; callee is already completed
                }
            }

            public void SetException(Exception exc)
            {
                try
                {
                    _Result.SetException(exc);
                }
                catch (InvalidOperationException)
                {
                    // ignore this exception; callee is already completed
                }
            }

            public void Cancel()
            {
                try
                {
                    _Result.TrySetCanceled();
                }
                catch (InvalidOperationException)
                {
                    // ignore this exception; callee is already completed
                }
            }

            public async Task<Protocol.Message> ResultAsync() => await _Result.Task.ConfigureAwait(false);

            /// <summary>
            /// E.g. created at t=0 with a 5 s timeout, it counts as expired from just after t=5 s.
            /// </summary>
            public bool Expired(TimeSpan timeout) => _StartedAt.Add(timeout) < DateTime.Now;

            public void SetTimeout() => SetException(new TimeoutException("No response arrived in time."));

            public override string ToString() => $"Command(ID: \"{Command.RequestId}\", Name: \"{Command.Route}\")";
        }
    }
}
