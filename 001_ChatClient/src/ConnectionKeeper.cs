/*
 * Keeps one connection of type T alive through a background worker task that handles each
 * connection request in turn. Callers post Action items to an unbounded channel, and the worker
 * reads them one at a time. It opens a connection through the opener delegate when asked and none
 * is held, closes it through the closer delegate, and completes each action's TaskCompletionSource
 * with the result or the exception. When no action arrives within the backoff delay, the worker
 * tries to reconnect by itself. Cancelling the stop token source ends the worker, which closes any
 * held connection and sets the status to Stopped; status changes are cached and raised through
 * StatusChanged.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace ChatClient
{
    /// <summary>
    /// The class constraint lets a null T stand for "no connection held", which the worker and
    /// GetConnectionAsync test for.
    /// </summary>
    public class ConnectionKeeper<T> where T : class
    {
        /// <summary>
        /// The constructor overwrites this default with its timeout argument; it bounds a single
        /// call to the opener.
        /// </summary>
        private readonly TimeSpan _ReconnectionTimeout = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Bounds a single call to the closer; this limit is not linked to the stop token, so a
        /// close can still run during shutdown.
        /// </summary>
        private readonly TimeSpan _DisconnectionTimeout = TimeSpan.FromSeconds(10);
        private readonly IBackoff _ReconnectionBackoff;
        private readonly string _Name;
        private readonly IFieldLogger _Logger;
        private readonly ConnectorOpener<T> _ConnectionOpener;
        private readonly ConnectionCloser<T> _ConnectionCloser;
        /// <summary>
        /// One-slot semaphore that serializes StartAsync, StopAsync and GetStatusAsync; the worker
        /// and ChangeStatusAsync write _Status without taking it.
        /// </summary>
        private readonly SemaphoreSlim _ConnectionLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Unbounded, so writes do not wait for free space; the worker loop is the only reader.
        /// </summary>
        private readonly Channel<Action> _ActionQueue;
        /// <summary>
        /// A cancelled source cannot be reset, so StartReconnectionWorker creates a new one on each
        /// start; cancelling it ends the worker and turns pending calls into
        /// ConnectionKeeperStoppedException.
        /// </summary>
        private CancellationTokenSource _StopTokenSource = new CancellationTokenSource();
        private Task _ReconnectionWorker;
        private ConnectionStatus _Status = ConnectionStatus.Stopped; // Cached status.

        public event Func<StatusEventArgs, Task> StatusChanged;

        /// <summary>
        /// With start set to true the worker launches at once; otherwise StartAsync must run first,
        /// because GetConnectionAsync throws while no worker is running.
        /// </summary>
        public ConnectionKeeper(IFieldLogger logger, string name, ConnectorOpener<T> opener, ConnectionCloser<T> closer, TimeSpan timeout, IBackoff reconnectionBackoff, bool start = false)
        {
            _Name = name;
            _Logger = logger.AddField("component", GetType().Name).AddField("name", name);
            _ConnectionOpener = opener;
            _ConnectionCloser = closer;
            _ReconnectionTimeout = timeout;
            _ReconnectionBackoff = reconnectionBackoff;
            _ActionQueue = Channel.CreateUnbounded<Action>();

            if (start)
            {
                // Leaving Stopped here makes a later StartAsync a no-op, so a second worker is not
                // launched.
                _Status = ConnectionStatus.Disconnected;
                StartReconnectionWorker();
            }
        }

        /// <summary>
        /// Starts the reconnection keeper in the lazy mode.
        /// </summary>
        public async Task StartAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            await _ConnectionLock.WaitAsync(cancellationToken);

            try
            {
                // Only a Stopped keeper is started, so a repeated StartAsync call does nothing.
                if (_Status == ConnectionStatus.Stopped)
                {
                    _Status = ConnectionStatus.Disconnected;
                    StartReconnectionWorker();
                }
            }
            finally
            {
                _ConnectionLock.Release();
            }
        }

        /// <summary>
        /// Closes and detaches the underlying connection, and stops the reconnection keeper for good.
        /// </summary>
        public async Task StopAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            await _ConnectionLock.WaitAsync(cancellationToken);

            try
            {
                // StopAsync awaits the worker, whose last step sets _Status to Stopped, so
                // StartAsync can later launch a fresh worker.
                if (_Status != ConnectionStatus.Stopped)
                {
                    await StopReconnectionWorkerAsync(cancellationToken);
                }
            }
            finally
            {
                _ConnectionLock.Release();
            }
        }

        /// <summary>
        /// Gets a connection from the reconnection keeper.
        /// Reconnection keeper may await until a connection gets established. 
        /// </summary>
        public async Task<T> GetConnectionAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Fails at once when the worker is absent, finished or faulted, because nothing would
            // read a queued action.
            if (IsReconnectionWorkerStopped())
            {
                throw new ConnectionKeeperStoppedException();
            }

            _Logger.Log(LogLevel.Debug, "Requesting a connection from the reconnection worker.", null);

            // Completes only after the worker takes the action and returns the held connection or
            // opens a new one; the caller's token or a stop ends the wait.
            var connection = await CallActionAsync(Action.Code.GetConnection, cancellationToken);

            // A null result, such as a null returned by the opener, is reported as
            // NoConnectionFoundException rather than handed to the caller.
            if (connection == null)
            {
                throw new NoConnectionFoundException();
            }

            return connection;
        }

        /// <summary>
        /// Closes the underlying connection. Hi-priority.
        /// </summary>
        public async Task<T> CloseConnectionAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            _Logger.Log(LogLevel.Debug, "Requesting a connection close from the reconnection keeper.", null);

            // Returns the connection instance that was closed; when none is held, the action
            // completes with NoConnectionFoundException.
            return await CallActionAsync(Action.Code.CloseConnection, cancellationToken);
        }

        /// <summary>
        /// Schedules to close the underlying connection. Low-priority.
        /// In contrary to CloseConnectionAsync, doesn't wait until a reconnection worker closes the underlying connection.
        /// </summary>
        public async Task ScheduleCloseConnectionAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            _Logger.Log(LogLevel.Debug, "Scheduling a connection close for the reconnection keeper.", null);

            // Returns as soon as the action is queued; the result is only awaited by a detached
            // task that logs it.
            await ScheduleActionAsync(Action.Code.CloseConnection, cancellationToken);
        }

        #region Impl

        private async Task SendActionAsync(Action action, CancellationToken cancellationToken = default(CancellationToken))
        {
            await _ActionQueue.Writer.WriteAsync(action, cancellationToken);
        }

        private async Task ReconnectionWorkerAsync()
        {
            _Logger.Log(LogLevel.Debug, $"{_Name}: Reconnection worker has been started.", null);

            // The connection lives in this local, captured by the two local functions, so only the
            // worker task reads or replaces it.
            var connection = default(T);

            // Status would be already reset at the ConnectionKeeper.Start.
            _Status = ConnectionStatus.Disconnected;

            // Run until the keeper is stopped
            while (true)
            {
                try
                {
                    while (!_StopTokenSource.IsCancellationRequested)
                    {
                        // Per-iteration token that fires either when the backoff delay elapses or
                        // when the keeper is stopped.
                        using (var cts = CancellationTokenSource.CreateLinkedTokenSource(_StopTokenSource.Token))
                        {
                            // The backoff delay also acts as the idle period: if no action arrives
                            // before it elapses, the read is cancelled and a reconnect attempt
                            // follows.
                            cts.CancelAfter(_ReconnectionBackoff.Delay());

                            // Becomes 1 when the read was cancelled by the linked token (idle
                            // timeout or stop); stays 0 after a processed action or a logged
                            // error.
                            int exceptionCode = 0;

                            // Reestablish the connections
                            try
                            {
                                // Handle an action from a client
                                var action = await _ActionQueue.Reader.ReadAsync(cts.Token);

                                try
                                {
                                    _Logger.Log(LogLevel.Debug, $"Reconnection worker got a new action: {action.ActionCode}.", null);

                                    switch (action.ActionCode)
                                    {
                                        case Action.Code.GetConnection:
                                            {
                                                var result = await GetOrCreateConnectionAsync();
                                                action.SetResult(result);
                                                _Logger.Log(LogLevel.Debug, $"Returned an active connection to the caller.", null);
                                                break;
                                            }
                                        case Action.Code.CloseConnection:
                                            {
                                                var result = await OrderClosingConnectionAsync();
                                                action.SetResult(result);
                                                _Logger.Log(LogLevel.Debug, $"Returned the closed connection to the caller.", null);
                                                break;
                                            }
                                    }
                                }
                                catch (NoConnectionFoundException exc)
                                {
                                    action.SetException(exc);
                                }
                                catch (Exception exc)
                                {
                                    _Logger.Log(LogLevel.Error, $"Action processing failed: {exc}.", exc);
                                    action.SetException(exc);
                                }
                            }
                            catch (OperationCanceledException exc) when (exc.CancellationToken == cts.Token)
                            {
                                exceptionCode = 1;
                            }
                            catch (Exception exc)
                            {
                                _Logger.Log(LogLevel.Error, $"Unexpected reconnection worker failure: {exc}.", exc);
                            }

                            // For example, if no request came within the backoff delay, the worker
                            // reconnects; when a connection is already held,
                            // GetOrCreateConnectionAsync only resets the backoff.
                            if (exceptionCode == 1)
                            {
                                // The linked token fired because of a stop rather than the idle
                                // delay, so the worker leaves the inner loop to shut down.
                                if (_StopTokenSource.IsCancellationRequested)
                                {
                                    _Logger.Log(LogLevel.Debug, $"{_Name}: Reconnection worker interrupted due to the shutdown.", null);
                                    break;
                                }

                                try
                                {
                                    // The connection is not returned to anyone here; a failure is
                                    // logged and the next iteration waits for the next backoff
                                    // delay.
                                    await GetOrCreateConnectionAsync();
                                }
                                catch (Exception exc)
                                {
                                    _Logger.Log(LogLevel.Error, $"Reconnection failed: {exc}.", exc);
                                }
                            }
                        }
                    }

                    _Logger.Log(LogLevel.Debug, $"{_Name}: Stopping reconnection worker.", null);

                    // Shutdown closes any held connection; with none held,
                    // NoConnectionFoundException is expected and ignored.
                    try
                    {
                        await OrderClosingConnectionAsync();
                    }
                    catch (NoConnectionFoundException)
                    {
                        // skip
                    }

                    // Marks the keeper Stopped so StartAsync can launch a new worker later.
                    _Status = ConnectionStatus.Stopped;
                    _Logger.Log(LogLevel.Debug, $"{_Name}: Reconnection worker has been stopped.", null);
                    // Shut down
                    break;
                }
                catch (Exception exc)
                {
                    // After logging, the outer loop runs again, and the stop token decides whether
                    // the worker keeps serving actions.
                    _Logger.Log(LogLevel.Error, $"{_Name}: The reconnection worker has failed with an exception!", exc);
                }
            }

            // Gets or creates a new connection.
            // Resolves its state afterwards.
            async Task<T> GetOrCreateConnectionAsync()
            {
                // May return a supplied connection or a generated one
                if (connection != null)
                {
                    // A held connection also resets the backoff, so periodic idle checks on a
                    // healthy connection start from the initial delay.
                    _ReconnectionBackoff.Reset();
                    _Logger.Log(LogLevel.Debug, $"Returned an existing connection.", null);

                    return connection;
                }

                _Logger.Log(LogLevel.Debug, $"Active connection not found, reconnecting.", null);

                // Linked to the stop token, so shutdown aborts a pending open, and bounded by
                // _ReconnectionTimeout through CancelAfter.
                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(_StopTokenSource.Token))
                {
                    // Wait not longer than specified.
                    cts.CancelAfter(_ReconnectionTimeout);

                    try
                    {
                        // Set up an underlying connection
                        await ChangeStatusAsync(ConnectionStatus.Connecting);

                        // Create a connection
                        connection = await _ConnectionOpener(cts.Token);

                        // The backoff resets only after a successful open, so failed attempts keep
                        // whatever state the backoff has built up.
                        _ReconnectionBackoff.Reset();
                        _Logger.Log(LogLevel.Debug, $"A new connection has been established: {connection}.", null);

                        await ChangeStatusAsync(ConnectionStatus.Connected);

                        return connection;
                    }
                    catch (ConnectionKeeperStopException exc)
                    {
                        _Logger.Log(LogLevel.Debug, $"Connection opener requested reconnection worker close: {connection}.", null);
                        _StopTokenSource.Cancel();
                        throw exc.Cause;
                    }
                    catch (Exception exc) // Some exception occurred during the connection initialization
                    {
                        // Ignore the logged error if the stop was requested
                        if (!_StopTokenSource.IsCancellationRequested)
                        {
                            // Only when no stop was requested is the failure logged and the status
                            // set back to Disconnected.
                            _Logger.Log(LogLevel.Error, $"Connect failed: {exc}.", exc);
                            await ChangeStatusAsync(ConnectionStatus.Disconnected);
                        }

                        // Rethrown so the pending GetConnection action completes with the
                        // exception; the connection local remains null.
                        throw;
                    }
                }
            }

            // Disconnects the connection kept by the connection keeper.
            async Task<T> OrderClosingConnectionAsync()
            {
                _Logger.Log(LogLevel.Debug, $"Disconnecting connection kept by the connection keeper.", null);

                var result = default(T);

                // Closing with no connection still reports Disconnected, then throws; callers get
                // the exception through the action, and shutdown ignores it.
                if (connection == null)
                {
                    _Logger.Log(LogLevel.Debug, $"No connection found to disconnect.", null);
                    await ChangeStatusAsync(ConnectionStatus.Disconnected);
                    throw new NoConnectionFoundException();
                }
                else
                {
                    result = connection;
                }

                // Close an existing connection.
                try
                {
                    _Logger.Log(LogLevel.Debug, $"Closing the underlying connection.", null);
                    // This source is not linked to the stop token, so a close is still attempted
                    // during shutdown, for at most _DisconnectionTimeout.
                    using (var closeCts = new CancellationTokenSource(_DisconnectionTimeout))
                    {
                        await _ConnectionCloser.Invoke(connection, closeCts.Token);
                    }
                    _Logger.Log(LogLevel.Debug, $"The underlying connection properly closed.", null);
                }
                catch (Exception exc)
                {
                    // A failed close is only logged; the connection is still dropped below.
                    _Logger.Log(LogLevel.Error, $"Failed to close the connection in a graceful way: {exc}.", exc);
                }

                // Cleared so the next GetConnection request opens a new connection.
                connection = default(T);
                _Logger.Log(LogLevel.Debug, $"Changing the connection status to disconnected.", null);
                await ChangeStatusAsync(ConnectionStatus.Disconnected);

                _Logger.Log(LogLevel.Debug, $"Managed connection has been disconnected.", null);

                // Returns the instance that was just closed, which CloseConnectionAsync hands back
                // to its caller.
                return result;
            }
        }

        /// <summary>
        /// Gets the cached status.
        /// </summary>
        public async Task<ConnectionStatus> GetStatusAsync(CancellationToken cancellationToken)
        {
            // The read waits on the semaphore, but the worker writes _Status without it.
            await _ConnectionLock.WaitAsync(cancellationToken);

            try
            {
                return _Status;
            }
            finally
            {
                _ConnectionLock.Release();
            }
        }

        /// <summary>
        /// Caches and sends the notification about the new connection's status, if any.
        /// </summary>
        public async Task ChangeStatusAsync(ConnectionStatus status)
        {
            // Events fire only on a real change; a failed reconnect from Disconnected goes to
            // Connecting and back to Disconnected, raising two events.
            if (_Status != status)
            {
                _Status = status;

                try
                {
                    await FireStatusChangedEventAsync(status);
                }
                catch (Exception exc)
                {
                    // Handler failures are logged and swallowed, so a faulty subscriber cannot
                    // break the worker loop.
                    _Logger.Log(LogLevel.Error, $"Status changed handled failed: {exc}.", exc);
                }
            }
        }

        private async Task FireStatusChangedEventAsync(ConnectionStatus status)
        {
            // The local copy keeps a concurrent unsubscribe from nulling the delegate between the
            // check and the call.
            var handlers = StatusChanged;
            if (handlers != null)
            {
                var args = new StatusEventArgs(status);
                // Each subscriber is called separately and their tasks run concurrently; WhenAll
                // waits for all of them even when some fail.
                var all = Task.WhenAll(handlers.GetInvocationList().Cast<Func<StatusEventArgs, Task>>().Select(h => h(args)));
                try
                {
                    await all;
                }
                catch when (all.Exception != null)
                {
                    // Awaiting rethrows only the first inner exception, so the AggregateException
                    // is thrown to carry every handler's failure.
                    throw all.Exception;
                }
            }
        }

        private async Task<T> CallActionAsync(Action.Code code, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Linked to both the stop token and the caller's token, so either one cancels the
                // queue write or the wait for the result.
                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(_StopTokenSource.Token, cancellationToken))
                {
                    var action = new Action(code);
                    _Logger.Log(LogLevel.Debug, $"Sending action to the reconnection worker: {action.ActionCode}.", null);

                    await SendActionAsync(action, cts.Token);
                    // Cancelling this wait does not remove the action from the queue, so the
                    // worker may still run it later.
                    return await action.ResultAsync(cts.Token);
                }
            }
            catch (OperationCanceledException)
            {
                // A cancellation caused by a stop becomes ConnectionKeeperStoppedException; a
                // cancellation from the caller's own token propagates unchanged.
                if (_StopTokenSource.IsCancellationRequested)
                {
                    _Logger.Log(LogLevel.Warn, "The connection keeper has been stopped, interrupting the method.", null);
                    throw new ConnectionKeeperStoppedException();
                }
                else
                {
                    throw;
                }
            }
        }

        private async Task ScheduleActionAsync(Action.Code code, CancellationToken cancellationToken = default(CancellationToken))
        {
            // This token only covers the queue write; the wait for the result uses its own
            // five-second source.
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(_StopTokenSource.Token, cancellationToken))
            {
                var action = new Action(code);
                _Logger.Log(LogLevel.Debug, $"Scheduling action in the reconnection worker: {action.ActionCode}.", null);

                await SendActionAsync(action, cts.Token);

                // The detached task only logs the outcome within five seconds; its task is
                // discarded, so the caller never sees the result.
                var _ = Task.Run(async () =>
                {
                    try
                    {
                        _Logger.Log(LogLevel.Debug, $"Waiting for the scheduled action to be executed: {action.ActionCode}.", null);

                        using (var ctsWait = new CancellationTokenSource(TimeSpan.FromSeconds(5)))
                        {
                            var result = await action.ResultAsync(ctsWait.Token);
                            _Logger.Log(LogLevel.Debug, $"The scheduled action has been executed: {action.ActionCode}.", null);
                            return result;
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        _Logger.Log(LogLevel.Warn, $"The scheduled task timed out: {action.ActionCode}.", null);
                        throw;
                    }
                });
            }
        }

        #endregion

        #region Workers

        private async Task StopReconnectionWorkerAsync(CancellationToken cancellationToken)
        {
            // Only a live worker is cancelled and awaited; otherwise the call just logs.
            if (IsReconnectionWorkerStopped() == false)
            {
                _Logger.Log(LogLevel.Debug, $"Stopping reconnection worker.", null);

                // Destroy the stop token. 
                _StopTokenSource.Cancel();

                // Wait for the reconnection logic worker closed
                var worker = _ReconnectionWorker;

                if (worker != null)
                {
                    // Awaiting the worker lets its shutdown close the connection first; the
                    // caller's token can end this wait early.
                    await worker.CustomWaitAsync(cancellationToken);
                }

                _ReconnectionWorker = null;
                _Logger.Log(LogLevel.Debug, $"Reconnector task has been stopped.", null);
            }
            else
            {
                _Logger.Log(LogLevel.Debug, $"Reconnection worker already closed.", null);
            }
        }

        private void StartReconnectionWorker()
        {
            // Refuses to start while a worker is live, so at most one loop reads the action queue.
            if (IsReconnectionWorkerStopped())
            {
                _Logger.Log(LogLevel.Debug, $"Starting reconnection worker.", null);

                // Initializes stop event and Run the reconnection worker
                _StopTokenSource = new CancellationTokenSource();
                // Runs the worker on the thread pool rather than on the caller's context.
                _ReconnectionWorker = Task.Run(new Func<Task>(ReconnectionWorkerAsync));
            }
            else
            {
                _Logger.Log(LogLevel.Debug, $"Reconnection worker already started.", null);
            }
        }

        private bool IsReconnectionWorkerStopped()
        {
            // A worker in any other state, including one still running its shutdown, counts as
            // running.
            var worker = _ReconnectionWorker;

            // Worker is considered stopped even if it's not been created yet.
            return worker == null || worker.Status == TaskStatus.RanToCompletion || worker.Status == TaskStatus.Faulted;
        }

        #endregion

        #region Action

        /// <summary>
        /// A readonly struct copied by value; every copy shares the same TaskCompletionSource, so
        /// completing a copy completes the caller's task.
        /// </summary>
        private readonly struct Action
        {
            public readonly Code ActionCode;
            /// <summary>
            /// Null only in a default-constructed Action, which is why SetResult and SetException
            /// use the null-conditional call.
            /// </summary>
            private readonly TaskCompletionSource<T> _Source;

            public Action(Code code)
            {
                ActionCode = code;
                // Created with default options, so awaiting callers may continue inline on the
                // worker when it completes the source.
                _Source = new TaskCompletionSource<T>();
            }

            public async Task<T> ResultAsync(CancellationToken cancellationToken = default(CancellationToken))
            {
                return await _Source.Task.CustomWaitAsync(cancellationToken);
            }

            public void SetResult(T result)
            {
                try
                {
                    // A source that is already completed throws on a second completion; that
                    // exception is swallowed here.
                    _Source?.SetResult(result);
                }
                catch
                {
                }
            }

            public void SetException(Exception exc)
            {
                try
                {
                    _Source?.SetException(exc);
                }
                catch
                {
                }
            }

            /// <summary>
            /// Chooses which branch the worker runs for a queued action.
            /// </summary>
            public enum Code
            {
                /// <summary>
                /// Gets or creates a connection
                /// </summary>
                GetConnection = 0,

                /// <summary>
                /// Closes the connection
                /// </summary>
                CloseConnection = 1
            }
        }
        #endregion
    }
}
