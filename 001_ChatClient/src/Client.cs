/*
 * Creates channels that share one reconnectable communication manager, events manager factory and
 * request-ID generator, and shuts that manager down. CreateDefaultClient wires the default stack:
 * its connection factory builds a WebSocket transport in a heartbeat wrapper with a protobuf
 * codec, token authorization uses the shared request-ID generator, and channels get a
 * GapFilingEventsManager.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ChatClient.Transport;

namespace ChatClient
{
    /// <summary>
    /// Thread-safe chat client.
    /// </summary>
    public class Client
    {
        private readonly IFieldLogger _Logger;
        private readonly IReconnectableCommunicationManager _CommunicationManager;
        private readonly EventsManagerFactory _EventsManagerFactory;

        private readonly ReqIDGen _ReqIDGen;

        public Client(IFieldLogger logger, IReconnectableCommunicationManager communicationManager, EventsManagerFactory eventsManagerFactory, ReqIDGen reqIDGen)
        {
            _Logger = logger.AddField("component", GetType().Name);
            _CommunicationManager = communicationManager;
            _EventsManagerFactory = eventsManagerFactory;
            _ReqIDGen = reqIDGen;
        }

        /// <summary>
        /// Each call returns a new ChannelManager with the default Config; channels are not kept
        /// here, so ShutdownAsync does not shut them down.
        /// </summary>
        public IChannel CreateChannel(string channelID)
        {
            return new ChannelManager(_Logger, channelID, _CommunicationManager, _EventsManagerFactory, _ReqIDGen);
        }

        public async Task ShutdownAsync(CancellationToken cancellationToken = default)
        {
            _Logger.Log(LogLevel.Debug, "Shutting down the chat client.");
            await _CommunicationManager.ShutdownAsync(cancellationToken);
            _Logger.Log(LogLevel.Debug, "The chat client has been shutdown.");
        }

        /// <summary>
        /// Static, so every client in the process passes the same random 8-character tracking ID to
        /// its communication managers.
        /// </summary>
        static readonly string _TrackingID = Rand.RandomString(8);

        public static Client CreateDefaultClient(IFieldLogger logger, string endpoint, TokenProvider tokenProvider)
        {
            // Replace //localhost: with //127.0.0.1: for a workaround of the C# internal bug:
            // Failed to connect to the server: Connection failed: Unable to connect to remote host, actually available at:
            // https://stackoverflow.com/questions/36129363/unable-to-connect-to-web-socket-at-localhost-port-8080
            endpoint = endpoint.Replace("//localhost:", "//127.0.0.1:");
            
            // The same generator feeds the authorizer and every channel's commands.
            var reqIdGen = new ReqIDGen(AtomicIncReqIdGen.Gen);
            var authorizer = new TokenCommunicationManagerAuthorizer(tokenProvider, reqIdGen);
            var connector = new ReconnectableCommunicationManager(
                logger,
                async (initializer, cancellationToken) =>
                {
                    var transport = await WebSocketsTransport.ConnectAsync(logger, endpoint, cancellationToken);
                    var heartbeatTransport = new HeartbeatTransportWrapper(logger, transport, TimeSpan.Zero, TimeSpan.Zero);
                    var commMgr = new AsyncCommunicationManager(logger, heartbeatTransport, new ProtobufCodec(), _TrackingID);
                    // The initializer runs before StartProcessing, so whatever it attaches is in
                    // place before processing begins.
                    initializer?.Invoke(commMgr);
                    commMgr.StartProcessing();
                    return commMgr;
                }, authorizer);
            return new Client(
                logger,
                connector,
                (provider, id) => new GapFilingEventsManager(logger, provider, id),
                reqIdGen);
        }
    }
}
