using System.Threading;
using System.Threading.Tasks;
using ChatClient.Protocol;

namespace ChatClient
{
    /// <summary>
    /// Communication manager which supports manual and automatic reconnections, e.g. it is able to reconnect if underlying
    /// connection has been lost.
    /// </summary>
    /// <seealso cref="ChatClient.IReconnectableCommunicationManager" />
    public class ReconnectableCommunicationManager : IReconnectableCommunicationManager
    {
        /// <summary>
        /// Contain all configuration eg. for all components involved in communication managers.
        /// </summary>
        public sealed class Config
        {
            /// <summary>
            /// The default reconnection minimum delay.
            /// </summary>
            public static readonly System.TimeSpan DefaultReconnectionDelayMin = System.TimeSpan.FromSeconds(10);

            /// <summary>
            /// The default reconnection maximum delay.
            /// </summary>
            public static readonly System.TimeSpan DefaultReconnectionDelayMax = System.TimeSpan.FromSeconds(120);

            /// <summary>
            /// The default reconnection timeout.
            /// </summary>
            public static readonly System.TimeSpan DefaultReconnectionTimeout = System.TimeSpan.FromSeconds(10);

            /// <summary>
            /// The reconnection delay minimum.
            /// </summary>
            public System.TimeSpan ReconnectionDelayMin = DefaultReconnectionDelayMin;

            /// <summary>
            /// The reconnection delay maximum.
            /// </summary>
            public System.TimeSpan ReconnectionDelayMax = DefaultReconnectionDelayMax;

            /// <summary>
            /// The reconnection timeout
            /// </summary>
            public System.TimeSpan ReconnectionTimeout = DefaultReconnectionTimeout;
        }

        /// <summary>
        /// Connect method is used by the connector, e.g. <see cref="ReconnectableCommunicationManager.Connector" />.
        /// </summary>
        /// <param name="initializer">Initializer which should be called before connection started - it exposes underlying communication manager instance allow subscribing events.</param>
        /// <param name="cancellationToken">The state agnostic cancellation token.</param>
        /// <returns>Communication manager or null if connection was not possible.</returns>
        public delegate Task<ChatClient.ICommunicationManager> Connector(Initializer initializer, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Initializer is method which can pass underlying communication manager instance, it could be used to subscribe events, eg. to the underlying connection.
        /// </summary>
        /// <param name="communicationManager">The underlying communication manager instance - it could be null.</param>
        public delegate void Initializer(ICommunicationManager communicationManager);

        private readonly Config _Config;

        private readonly IFieldLogger _Logger;

        private readonly Connector _Connector;

        private readonly ICommunicationManagerAuthorizer _Authorizer;

        /// <summary>
        /// Occurs when event received(synchronous broadcasted messages or asynchronous messages).
        /// </summary>
        public event System.Func<MessageProtocolEventArgs, Task> EventReceivedAsync;

        /// <summary>
        /// Occurs when communication manager has been closed, e.g. <see cref="ICommunicationManager.ShutdownAsync" />
        /// has been called.
        /// </summary>
        public event System.Func<System.Threading.CancellationToken, Task> ClosedAsync;

        /// <summary>
        /// Occurs when communication manager status changed, e.g. when connection was lost or
        /// the connection has been re-established.
        /// </summary>
        public event System.Func<StatusEventArgs, Task> StatusChangedAsync;

        /// <summary>
        /// An authorized connection manager, e.g. with pre-initialized authorized session.
        /// </summary>
        private sealed class AuthorizedCommunicationManager
        {
            private readonly IFieldLogger _Logger;

            public ICommunicationManager CommunicationManager { get; }

            private readonly ICommunicationManagerAuthorizer _Authorizer;

            /// <summary>
            /// Null means not authorised; the next AuthorizeAsync call authorises again. AuthInfo
            /// is a value type held as nullable.
            /// </summary>
            private AuthInfo? _AuthInfo;

            /// <summary>
            /// A semaphore rather than lock, because authorisation awaits. It lets only one caller
            /// authorise at a time.
            /// </summary>
            private readonly System.Threading.SemaphoreSlim _Lock = new System.Threading.SemaphoreSlim(1, 1);

            /// <summary>
            /// Create a new authorized communication manager instance based on the passed underlying
            /// communication manager instance.
            /// </summary>
            /// <param name="logger">The logger instance.</param>
            /// <param name="authorizer">The authorizer instance.</param>
            /// <param name="communicationManager">The underlying communication manager.</param>
            public AuthorizedCommunicationManager(IFieldLogger logger, ICommunicationManagerAuthorizer authorizer, ChatClient.ICommunicationManager communicationManager)
            {
                _Logger = logger.AddField("component", GetType().Name);
                _Authorizer = authorizer;
                CommunicationManager = communicationManager;
            }

            /// <summary>
            /// Executes the specified command, e.g. authorize if session key is not yet initialized.
            /// </summary>
            /// <param name="command">The command to be sent to the server.</param>
            /// <param name="cancellationToken">The state agnostic cancellation token.</param>
            /// <returns>Empty task.</returns>
            public async Task<Protocol.Message> AuthorizedExecuteAsync(ChatClient.Protocol.Message command, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Runs before every command; once _AuthInfo is set it only takes and releases the
                // semaphore.
                await AuthorizeAsync(cancellationToken);

                try
                {
                    _Logger.Log(LogLevel.Debug, $"Executing command {command.RequestId}-{command.Route} using the authorized connection manager.");
                    var res = await CommunicationManager.ExecuteAsync(command, cancellationToken);
                    _Logger.Log(LogLevel.Debug, $"The command {command.RequestId}-{command.Route} has been properly called.");

                    return res;
                }
                catch (CommandException e)
                {
                    // Only NotAuthorized clears the session. The command is not retried here: the
                    // error is rethrown, and the next call authorises first.
                    if (e.Code == Protocol.ErrorCode.NotAuthorized)
                    {
                        _Logger.Log(LogLevel.Warn, "The command failed due to an unauthorized communication manager.");
                        await RemoveAuthInfoAsync(cancellationToken);
                    }

                    throw;
                }
            }

            /// <summary>
            /// Removes the authentication information to trigger re-authentication for the next call.
            /// </summary>
            /// <param name="cancellationToken">The state agnostic cancellation token.</param>
            /// <returns></returns>
            private async Task RemoveAuthInfoAsync(CancellationToken cancellationToken = default(CancellationToken))
            {
                // Uses the same semaphore, so clearing cannot interleave with an authorisation in
                // progress.
                await _Lock.WaitAsync(cancellationToken);

                try
                {
                    _AuthInfo = null;
                }
                finally
                {
                    _Lock.Release();
                }
            }

            /// <summary>
            /// Authorizes underlying connection manager.
            /// </summary>
            /// <param name="cancellationToken">The state agnostic cancellation token.</param>
            /// <returns>Empty task.</returns>
            public async Task AuthorizeAsync(CancellationToken cancellationToken)
            {
                await _Lock.WaitAsync(cancellationToken);

                try
                {
                    // Checked under the semaphore, so callers that waited behind a successful
                    // authorisation skip it.
                    if (_AuthInfo == null)
                    {
                        // If the authorizer throws, _AuthInfo stays null, finally releases the
                        // semaphore, and the next call tries again.
                        var info = await AuthorizeCoreAsync(cancellationToken);
                        _AuthInfo = info;
                    }
                }
                finally
                {
                    _Lock.Release();
                }
            }

            /// <summary>
            /// Authorizes the core, e.g. implements actual authorization of underlying communication manager.
            /// </summary>
            /// <param name="cancellationToken">The cancellationToken.</param>
            /// <returns>Authorization information.</returns>
            private async Task<AuthInfo> AuthorizeCoreAsync(CancellationToken cancellationToken)
            {
                _Logger.Log(LogLevel.Debug, "Authorizing the existing communication manager.");
                return await _Authorizer.AuthorizeAsync(CommunicationManager, cancellationToken);
            }

            /// <summary>
            /// Shuts the underlying communication manager.
            /// </summary>
            /// <param name="cancellationToken">The state agnostic cancellation token.</param>
            /// <returns>Empty task.</returns>
            public async Task ShutdownAsync(CancellationToken cancellationToken = default(CancellationToken))
            {
                _Logger.Log(LogLevel.Debug, "Shutting down the underlying communication manager.");
                await CommunicationManager.ShutdownAsync(cancellationToken);
            }
        }

        private readonly ConnectionKeeper<AuthorizedCommunicationManager> _Reconnector;

        /// <summary>
        /// Creates a new reconnectable communication manager instance.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="connector">The connector.</param>
        /// <param name="authorizer">The authorizer.</param>
        /// <param name="config">The configuration.</param>
        public ReconnectableCommunicationManager(IFieldLogger logger, Connector connector, ICommunicationManagerAuthorizer authorizer, Config config = null)
        {
            _Logger = logger.AddField("component", GetType().Name);
            _Connector = connector;
            _Authorizer = authorizer;
            _Config = config ?? new Config();
            // Created only after _Config, _Connector and _Authorizer are set, because the keeper's
            // callbacks and backoff read them.
            _Reconnector = CreateReconnector(logger);
            _Reconnector.StatusChanged += OnFireStatusEventAsync;
        }

        /// <summary>
        ///  Sends command to the server and wait for acknowledgement and optionally for the response. If acknowledgement will not
        ///  come within the timeout <see cref="TimeoutException" /> will be reported.
        /// </summary>
        /// <param name="command">The command to be sent to the server.</param>
        /// <param name="cancellationToken">The state agnostic cancellation token.</param>
        /// <returns>Response to the command.</returns>
        /// <exception cref="TimeoutException">Command timedout.</exception>
        public async Task<ChatClient.Protocol.Message> ExecuteAsync(ChatClient.Protocol.Message command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                var conn = await _Reconnector.GetConnectionAsync(cancellationToken);
                return await conn.AuthorizedExecuteAsync(command, cancellationToken);
            }
            catch (CommunicationManagerClosedException)
            {
                try
                {
                    // CancellationToken.None keeps cleanup from being skipped when the caller's
                    // token is already cancelled. Removing the dead connection lets the next call
                    // get a new one.
                    await _Reconnector.CloseConnectionAsync(CancellationToken.None);
                }
                catch (NoConnectionFoundException)
                {
                    // ignored
                }

                // Rethrown, so the caller still sees the command fail.
                throw;
            }
        }

        /// <summary>
        /// Gets the communication manager's status.
        /// </summary>
        /// <param name="cancellationToken">The state agnostic cancellation token.</param>
        /// <returns><see cref="ConnectionStatus" /></returns>
        public Task<ConnectionStatus> GetStatusAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            return _Reconnector.GetStatusAsync(cancellationToken);
        }

        /// <summary>
        /// Shut down communication manager and free all underlying resources. Also all pending futures will be
        /// dispatched with <see cref="CommunicationManagerClosedException" />.
        /// </summary>
        /// <param name="cancellationToken">The state agnostic cancellation token.</param>
        /// <returns>>Empty task.</returns>
        public async Task ShutdownAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // The keeper is stopped before subscribers are told the manager is closed.
            await _Reconnector.StopAsync(cancellationToken);

            if (ClosedAsync != null)
            {
                await ClosedAsync(cancellationToken);
            }
        }

        /// <summary>
        /// Closes a communication manager - it is intended to be called by the connection keeper.
        /// </summary>
        /// <param name="cm">The authorized communication manager instance.</param>
        /// <param name="cancellationToken">The state agnostic cancellation token.</param>
        /// <returns>Empty task.</returns>
        private async Task CloseCommunicationManagerAsync(AuthorizedCommunicationManager cm, CancellationToken cancellationToken)
        {
            _Logger.Log(LogLevel.Debug, "Closing the underlying communication manager.");
            // Handlers are detached before shutdown, so events from the closing manager no longer
            // reach this instance.
            cm.CommunicationManager.ClosedAsync -= OnClosedAsync;
            cm.CommunicationManager.EventReceivedAsync -= OnEventReceivedAsync;
            await cm.ShutdownAsync(cancellationToken);
        }

        /// <summary>
        /// Connects the communication manager using configured underlying connector.
        /// </summary>
        /// <param name="cancellationToken">The state agnostic cancellation token.</param>
        /// <returns>Authorized communication manager.</returns>
        private async Task<AuthorizedCommunicationManager> ConnectCommunicationManagerAsync(CancellationToken cancellationToken)
        {
            // Handlers are attached in the initializer, before the connection starts, so no early
            // close or event goes unhandled.
            var cm = await _Connector((manager) =>
            {
                if (manager == null)
                {
                    return;
                }

                manager.ClosedAsync += OnClosedAsync;
                manager.EventReceivedAsync += OnEventReceivedAsync;
            }, cancellationToken);

            if (cm == null)
            {
                throw new System.InvalidOperationException("The connector could not establish a connection.");
            }

            var conn = new AuthorizedCommunicationManager(_Logger, _Authorizer, cm);

            try
            {
                await conn.AuthorizeAsync(cancellationToken);
            }
            catch (System.Exception e)
            {
                // Authorisation failure does not fail the connect. _AuthInfo stays null, so the
                // first command authorises again.
                _Logger.Log(LogLevel.Error, $"Authorization failed: {e} (pre).", e);
            }

            return conn;
        }

        /// <summary>
        /// Callback which will be called if either connection has been closed by the peer or if <see cref="ShutdownAsync" />
        /// has been explicitly called.
        /// </summary>
        /// <param name="ct">The state agnostic cancellation token</param>
        /// <returns>Empty task.</returns>
        private async Task OnClosedAsync(CancellationToken ct)
        {
            _Logger.Log(LogLevel.Debug, "Communication manager has been closed, remove the invalid connection.");

            try
            {
                // A connection closed by the peer is removed from the keeper. If none is held,
                // NoConnectionFoundException is ignored.
                await _Reconnector.CloseConnectionAsync(ct);
            }
            catch (NoConnectionFoundException)
            {
                // ignored
            }
        }

        /// <summary>
        /// Callback which will be called if new event has been received and should be redispatched to the consumers of this class/lib.
        /// </summary>
        /// <param name="e">The event eg. received message.</param>
        /// <returns>Empty task.</returns>
        private async Task OnEventReceivedAsync(MessageProtocolEventArgs e)
        {
            _Logger.Log(LogLevel.Debug, $"Reconnectable communication manager got an event: {e}.");
            // Unlike status handlers, exceptions thrown here are not caught and propagate to the
            // caller.
            if (EventReceivedAsync != null)
            {
                await EventReceivedAsync(e);
            }
        }

        /// <summary>
        /// Callback which will be called if communication manager status has changed and should be reported to the consumers.
        /// </summary>
        /// <param name="e">The status event arguments.</param>
        /// <returns>Empty task.</returns>
        private async Task OnFireStatusEventAsync(StatusEventArgs e)
        {
            _Logger.Log(LogLevel.Debug, $"Connection status changed to: {e}.");
            if (StatusChangedAsync != null)
            {
                try
                {
                    // Handler exceptions are logged and swallowed so a subscriber cannot break
                    // status reporting.
                    await StatusChangedAsync(e);
                }
                catch (System.Exception exception)
                {
                    _Logger.Log(LogLevel.Error, $"Status event handler thrown an exception: {exception}", exception);
                }
            }
        }

        /// <summary>
        /// Creates the re-connector, e.g. connection keeper for this class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <returns>Connection keeper instance.</returns>
        private ConnectionKeeper<AuthorizedCommunicationManager> CreateReconnector(IFieldLogger logger)
        {
            // With the defaults of 10 s and 120 s, the delays are 10, 20, 40, 80, then 120 s. The
            // TimeSpans are truncated to whole milliseconds in an int.
            var backoff = new ExponentialBackoff((int) _Config.ReconnectionDelayMin.TotalMilliseconds, (int) _Config.ReconnectionDelayMax.TotalMilliseconds);
            return new ConnectionKeeper<AuthorizedCommunicationManager>(logger, nameof(AuthorizedCommunicationManager), ConnectCommunicationManagerAsync, CloseCommunicationManagerAsync, _Config.ReconnectionTimeout, backoff, true);
        }
    }
}
