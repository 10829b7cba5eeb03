/*
 * Keeps one chat channel subscribed and exposes sending, event history and status for it. A
 * ConnectionKeeper opens the subscription through the nested Subscriber, which sends
 * cmd/subscribe, and closes it through cmd/unsubscribe, using an exponential reconnection backoff;
 * keeper status changes are mapped to ChannelStatus and raised through StatusChangedAsync.
 * Incoming protocol events from the communication manager are first checked for
 * channel-unsubscribed control messages, and all others go to an events manager. That events
 * manager fetches missing events back through the nested EventsProvider and this class's
 * cmd/get_events call. Public operations run through SafeCall, which converts errors into client
 * exceptions and retries once when the channel looks unsubscribed or unauthorized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using ChatClient.Protocol;
using Google.Protobuf;

namespace ChatClient
{
    public class ChannelManager : IChannel
    {
        /// <summary>
        /// Tunable limits and timings; a null config passed to the constructor falls back to a new
        /// Config, so every field starts at the Default value declared below.
        /// </summary>
        public sealed class Config
        {
            /// <summary>
            /// Upper bound checked by SendMessagesAsync: with the default of 20, a 21-message array
            /// is rejected before any server call.
            /// </summary>
            public int MaxMessagesPerRequest = DefaultMaxMessagesPerRequest;
            /// <summary>
            /// Caps the limit sent with cmd/get_events; zero or negative limits are replaced with
            /// this value.
            /// </summary>
            public int MaxEventsPerResponse = DefaultMaxEventsPerResponse;
            /// <summary>
            /// Compared against the trimmed message text in ConvertToTextMessage.
            /// </summary>
            public int MaxMessageLength = DefaultMaxMessageLength;

            /// <summary>
            /// Bounds for the exponential backoff handed to the ConnectionKeeper, cast to whole
            /// milliseconds (10 s becomes 10000).
            /// </summary>
            public TimeSpan ReconnectionDelayMin = DefaultReconnectionDelayMin;
            public TimeSpan ReconnectionDelayMax = DefaultReconnectionDelayMax;
            public TimeSpan ReconnectionTimeout = DefaultReconnectionTimeout;
            /// <summary>
            /// Limits how long RemoveManagedSubscription may take to schedule the close from a
            /// status or control handler.
            /// </summary>
            public TimeSpan StatusChangeHandlerTimeout = DefaultStatusChangeHandlerTimeout;

            public const int DefaultMaxMessagesPerRequest = 20;
            public const int DefaultMaxEventsPerResponse = 20;
            public const int DefaultMaxMessageLength = 1000;

            public static readonly TimeSpan DefaultReconnectionDelayMin = TimeSpan.FromSeconds(10);
            public static readonly TimeSpan DefaultReconnectionDelayMax = TimeSpan.FromSeconds(120);
            public static readonly TimeSpan DefaultReconnectionTimeout = TimeSpan.FromSeconds(10);
            public static readonly TimeSpan DefaultStatusChangeHandlerTimeout = TimeSpan.FromSeconds(1);
        }

        public string ID { get; }
        public event Func<EventReceivedEventArgs, Task>? EventReceivedAsync;
        public event Func<ChannelStatusChangedEventArgs, Task>? StatusChangedAsync;

        private readonly Config _Config;
        private readonly IFieldLogger _Logger;
        private readonly IReconnectableCommunicationManager _CommunicationManager;
        /// <summary>
        /// Owns the subscription lifecycle; its connection value is the ChannelInfo built by
        /// Subscriber.SubscribeAsync.
        /// </summary>
        private readonly ConnectionKeeper<ChannelInfo> _Reconnector;
        private readonly ReqIDGen _IdGen;
        private readonly IEventsManager _EventsManager;
        private readonly ICommandCaller _CommandCaller;

        /// <summary>
        /// Placeholder result that lets the non-generic SafeCall reuse the generic one, whose T
        /// must be a reference type.
        /// </summary>
        class Void { }
        private readonly Void _Void = new Void();

        public ChannelManager(IFieldLogger logger,
            string id,
            IReconnectableCommunicationManager communicationManager,
            EventsManagerFactory eventsManagerFactory,
            ReqIDGen idGen,
            Config? config = null)
        {
            ID = id;
            _Config = config ?? new Config();
            // Every log line from this channel carries a component field with the runtime class
            // name.
            _Logger = logger.AddField("component", GetType().Name);
            _IdGen = idGen;

            // Events manager
            var eventsProvider = new EventsProvider(this);
            // The events manager gets an EventsProvider pointing back at this instance, so its
            // requests for missing events go through GetEventsAsync and SafeCall.
            var eventsManager = eventsManagerFactory(eventsProvider, ID);
            eventsManager.EventReceived += async e =>
            {
                // EventReceivedAsync is read as each event arrives, so handlers attached after
                // construction still get events; with none attached the event is dropped.
                if (EventReceivedAsync != null)
                {
                    await EventReceivedAsync(e);
                }
            };
            _EventsManager = eventsManager;
            
            // Communication manager
            communicationManager.StatusChangedAsync += OnStatusChangedAsync;
            // Client passes the same communication manager to every channel it creates, so these
            // handlers see traffic for other channels too; ShutdownAsync detaches them.
            communicationManager.EventReceivedAsync += OnEventReceivedAsync;
            _CommunicationManager = communicationManager;

            // Reconnector
            var subscriber = new Subscriber(this);
            var reconnectionBackoff = new ExponentialBackoff(
                (int)_Config.ReconnectionDelayMin.TotalMilliseconds, 
                (int)_Config.ReconnectionDelayMax.TotalMilliseconds);

            // Subscriber's SubscribeAsync and UnsubscribeAsync become the keeper's opener and
            // closer.
            _Reconnector = new ConnectionKeeper<ChannelInfo>(logger,
                "ChannelManager",
                opener: subscriber.SubscribeAsync,
                closer: subscriber.UnsubscribeAsync,
                timeout: _Config.ReconnectionTimeout,
                reconnectionBackoff: reconnectionBackoff);
            // StatusChangedAsync is driven by the keeper's status, not by the raw connection's.
            _Reconnector.StatusChanged += OnSubscriptionStatusChangedAsync;

            _CommandCaller = new CommandCaller(communicationManager, idGen);
        }

        /// <summary>
        /// Control events are checked first; anything HandleControlEvents returns false for is
        /// passed on to the events manager.
        /// </summary>
        private async Task OnEventReceivedAsync(MessageProtocolEventArgs args)
        {
            _Logger.Log(LogLevel.Debug, $"Received message event: {args}.");

            bool handled = await HandleControlEvents(args);
            if (!handled)
                await _EventsManager.MessageHandlerAsync(args);
        }

        public IEnumerable<IEvent> GetEvents()
        {
            _Logger.Log(LogLevel.Debug, $"Getting events from the events manager.");
            return _EventsManager.GetEvents();
        }

        public async Task<ChannelStatus> GetStatusAsync(CancellationToken cancellationToken = default)
        {
            return ConvertConnectionStatusToSubscriptionStatus(await _Reconnector.GetStatusAsync(cancellationToken));
        }

        /// <summary>
        /// Validates the count, then under SafeCall obtains the subscription, sends all messages in
        /// one cmd/send_messages command and maps the per-message results in the order the server
        /// returns them.
        /// </summary>
        public async Task<MessageDeliveryResult[]> SendMessagesAsync(IMessage[] messages, CancellationToken cancellationToken = default)
        {
            if (messages.Length > _Config.MaxMessagesPerRequest)
                throw new BadArgsException("The max number of messages in one request exceeded.");

            // An empty array returns at once, without touching the connection.
            if (messages.Length == 0)
                return Array.Empty<MessageDeliveryResult>();

            return await SafeCall(async () =>
            {
                var conn = await _Reconnector.GetConnectionAsync(cancellationToken);

                // The channel ID is taken from the open connection's ChannelInfo.
                var cmdIn = new CmdSendMessageIn { ChannelId = conn.ID };
                // Conversion throws BadArgsException for non-text messages, blank IDs or overlong
                // text; SafeCall returns that unchanged and does not retry it.
                cmdIn.Messages.Add(ProtocolHelper.ToAnyArray(ConvertToCmdMessages(messages)));

                var cmdOut = await _CommandCaller.CallAsync<CmdSendMessageIn, CmdSendMessageOut>("cmd/send_messages", cmdIn, cancellationToken);
                return ConvertToDeliveryResult(cmdOut.Results);
            }, retry: true, cancellationToken: cancellationToken);
        }

        public async Task RequestHistoricalEventsAsync(CancellationToken cancellationToken = default)
        {
            await SafeCall(async () => await _EventsManager.RequestHistoricalEventsAsync(cancellationToken)
                , retry: true, cancellationToken: cancellationToken);
        }

        /// <summary>
        /// Called only through EventsProvider; a limit above MaxEventsPerResponse is rejected, and
        /// zero or negative means the maximum, so -1 becomes 20 with the default config.
        /// </summary>
        private async Task GetEventsAsync(string from, string to, int limit, CancellationToken cancellationToken = default)
        {
            if (limit > _Config.MaxEventsPerResponse)
                throw new BadArgsException("The max number of events in one request exceeded.");

            if (limit <= 0)
                limit = _Config.MaxEventsPerResponse;

            await SafeCall(async () =>
            {
                // Awaited only to require an open subscription before the command is sent; its
                // value is not used.
                await _Reconnector.GetConnectionAsync(cancellationToken);
                // The cmd/get_events response is not read here.
                await _CommandCaller.CallAsync<CmdGetEventsIn, CmdGetEventsOut>("cmd/get_events", new CmdGetEventsIn
                {
                    ChannelId = ID,
                    FromId = from,
                    ToId = to,
                    Limit = limit
                }, cancellationToken);
            }, retry: true, cancellationToken: cancellationToken);
        }

        /// <summary>
        /// Starts the keeper, then awaits its connection so that subscribe errors reach the caller
        /// through SafeCall, converted and retried once if they mean not subscribed or
        /// unauthorized.
        /// </summary>
        public async Task SubscribeAsync(CancellationToken cancellationToken = default)
        {
            await SafeCall(async () =>
            {
                await _Reconnector.StartAsync(cancellationToken);
                await _Reconnector.GetConnectionAsync(cancellationToken);
            }, retry: true, cancellationToken: cancellationToken);
        }

        public async Task UnsubscribeAsync(CancellationToken cancellationToken = default)
        {
            await _Reconnector.StopAsync(cancellationToken);
        }

        /// <summary>
        /// Detaches from the communication manager before shutting down the events manager, so no
        /// further events or status changes are routed here; the subscription is stopped last.
        /// </summary>
        public async Task ShutdownAsync(CancellationToken cancellationToken = default)
        {
            _CommunicationManager.StatusChangedAsync -= OnStatusChangedAsync;
            _CommunicationManager.EventReceivedAsync -= OnEventReceivedAsync;
            await _EventsManager.ShutdownAsync(cancellationToken);

            await UnsubscribeAsync(cancellationToken);
        }

        public async Task UpdateEvents(CancellationToken cancellationToken = default)
        {
            await SafeCall(async () => await _EventsManager.UpdateEvents(cancellationToken)
                , retry: true, cancellationToken: cancellationToken);
        }

        /// <summary>
        /// Acts only when the underlying connection goes Disconnected, by scheduling the kept
        /// subscription to close; other statuses are only logged.
        /// </summary>
        private async Task OnStatusChangedAsync(StatusEventArgs e)
        {
            _Logger.Log(LogLevel.Debug, $"Channel: Received a status changed event from the underlying connection: {e}.");

            try
            {
                if (e.Status == ConnectionStatus.Disconnected)
                {
                    _Logger.Log(LogLevel.Debug, $"Got a connection disconnected event from the communication manager.");
                    await RemoveManagedSubscription();
                }
            }
            catch (OperationCanceledException exc)
            {
                _Logger.Log(LogLevel.Debug, "Channel status handler timeout.", exc);
            }
        }

        /// <summary>
        /// Schedules the close under a StatusChangeHandlerTimeout token (1 s by default); having no
        /// subscription is not an error, but other failures are logged and rethrown to the calling
        /// handler.
        /// </summary>
        private async Task RemoveManagedSubscription()
        {
            try
            {
                using var timeout = new CancellationTokenSource(_Config.StatusChangeHandlerTimeout);
                await _Reconnector.ScheduleCloseConnectionAsync(timeout.Token);
            }
            catch (NoConnectionFoundException)
            {
                _Logger.Log(LogLevel.Debug, $"No managed subscription to remove.");
            }
            catch (Exception exc)
            {
                _Logger.Log(LogLevel.Error, "Failed to remove managed subscription.", exc);
                throw;
            }
        }

        /// <summary>
        /// A new subscription starts a background events check, and every keeper status change is
        /// forwarded to StatusChangedAsync as a ChannelStatus.
        /// </summary>
        private async Task OnSubscriptionStatusChangedAsync(StatusEventArgs e)
        {
            _Logger.Log(LogLevel.Debug, $"Channel: Received a status changed event: {e}.");

            try
            {
                if (e.Status == ConnectionStatus.Connected)
                {
                    // Not awaited, so the status event below is raised without waiting for the
                    // check; the check has its own 5 s timeout and logs its own errors.
                    Task.Run(async () => // Do check events asynchronously
                    {
                        try
                        {
                            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                            await CheckEventsUpToDate(timeout.Token);
                        }
                        catch (Exception exc)
                        {
                            _Logger.Log(LogLevel.Error, "Failed to update events list.", exc);
                        }
                    });
                }
                
                await FireStatusEventAsync(
                    ConvertConnectionStatusToSubscriptionStatus(e.Status));
            }
            catch (OperationCanceledException exc)
            {
                _Logger.Log(LogLevel.Debug, $"Channel status handler timeout.", exc);
            }
        }

        /// <summary>
        /// Compares the first event from GetEvents with LastEventID from the subscribe response,
        /// e.g. local "e5" against server "e7" triggers UpdateEvents, while equal IDs leave the
        /// list alone.
        /// </summary>
        private async Task CheckEventsUpToDate(CancellationToken cancellationToken = default)
        {
            _Logger.Log(LogLevel.Debug, $"Got new subscription, checking if events are up to date.");
            try
            {
                // Check for latest events ID
                var conn = await _Reconnector.GetConnectionAsync(cancellationToken);
                var events = _EventsManager.GetEvents();
                try
                {
                    // First() throws InvalidOperationException on an empty list, which the catch
                    // below treats as nothing to update.
                    if (events.First().Root.ID != conn.LastEventID)
                    {
                        _Logger.Log(LogLevel.Debug, $"Last event on the client side does not match the one on the server side, updating it.");
                        await UpdateEvents(cancellationToken);
                    }
                    else
                        _Logger.Log(LogLevel.Debug, $"Events are up to date for newly subscribed channel.");
                }
                catch (InvalidOperationException)
                {
                    _Logger.Log(LogLevel.Debug, $"Channel keeps no messages on the client side, so nothing to update.");
                }
            }
            catch (OperationCanceledException)
            {
                _Logger.Log(LogLevel.Warn, $"The scheduled task timed out: Events update.");
                // Rethrown so the background task logs the timeout as a failed update.
                throw;
            }
        }

        /// <summary>
        /// A stopped keeper becomes a NotSubscribedException wrapping the original, command errors
        /// go through ClientException.FromCommandException, and anything else is returned
        /// unchanged.
        /// </summary>
        private async Task<Exception> ConvertExceptionAsync(Exception exc, CancellationToken cancellationToken = default)
        {
            if (exc is ConnectionKeeperStoppedException)
                return new NotSubscribedException("Channel not subscribed.", exc);

            if (exc is CommandException connExc)
            {
                // For these codes the kept subscription is closed before the error is returned;
                // NoConnectionFoundException only means none was open.
                if (connExc.Code == ErrorCode.AuthorizationFailed
                    || connExc.Code == ErrorCode.NotSubscribed
                    || connExc.Code == ErrorCode.NotAChannelMember
                    || connExc.Code == ErrorCode.ForAgeVerifiedUsersOnly
                    || connExc.Code == ErrorCode.ChannelNotFound)
                {
                    try
                    {
                        await _Reconnector.CloseConnectionAsync(cancellationToken);
                    }
                    catch (NoConnectionFoundException) { }
                }
                return ClientException.FromCommandException(connExc);
            }

            return exc;
        }


        /// <summary>
        /// Builds the protocol array in input order; any message that is not a TextMessage aborts
        /// the whole batch with BadArgsException.
        /// </summary>
        private Protocol.TextMessage[] ConvertToCmdMessages(IMessage[] messages)
        {
            var ret = new Protocol.TextMessage[messages.Length];
            for (var i = 0; i < messages.Length; i++)
            {
                var index = i;
                IMessage m = messages[i];
                switch (m)
                {
                    case TextMessage txt:
                         ret[index] = ConvertToTextMessage(txt);
                         break;
                    default:
                        throw new BadArgsException("Unsupported message type.");
                }
            }
            return ret;
        }

        private Protocol.TextMessage ConvertToTextMessage(TextMessage m)
        {
            // Rejects IDs that are empty or only whitespace.
            if (m.ID.Trim() == "")
                throw new BadArgsException("No message ID found.");

            // Length is measured after trimming, but the untrimmed text is sent: with the default
            // 1000, a 1004-character message with 10 surrounding spaces counts as 994 and passes.
            if (m.Message.Trim().Length > _Config.MaxMessageLength)
                throw new BadArgsException("Message too big.");

            return new Protocol.TextMessage
            {
                Message = m.Message,
                MessageId = m.ID
            };
        }

        /// <summary>
        /// Returns true only for a ctrl/events MsgChannelUnsubscribed payload, whichever channel it
        /// names, so such notices never reach the events manager; only a notice for this ID closes
        /// the subscription.
        /// </summary>
        private async Task<bool> HandleControlEvents(MessageProtocolEventArgs args)
        {
            try
            {
                if (args.Message.Route == "ctrl/events")
                {
                    if (args.Message.Payload.Is(MsgChannelUnsubscribed.Descriptor))
                    {
                        var unsubscribed = args.Message.Payload.Unpack<MsgChannelUnsubscribed>();
                        if (unsubscribed.ChannelId == ID)
                        {
                            _Logger.AddField("unsubscribe_reason", unsubscribed.Reason)
                                .Log(LogLevel.Info, $"Channel has been unsubscribed.");
                            await RemoveManagedSubscription();
                        }
                        return true;
                    }
                    else
                        _Logger.Log(LogLevel.Warn, $"Unhanded control event: {args.Message.Payload.TypeUrl}.");
                }
            } catch (ArgumentException exc)
            {
                // An ArgumentException raised while inspecting the payload is logged, and the
                // event falls through as unhandled.
                _Logger.Log(LogLevel.Error, $"Unsupported control message type passed to the events manager = ignoring.", exc);
            }
            return false;
        }

        /// <summary>
        /// Keeps the server's result order; one unknown status throws BadResponseException for the
        /// whole batch.
        /// </summary>
        static private MessageDeliveryResult[] ConvertToDeliveryResult(ICollection<MessageProcessingResult> receivedMessages)
        {
            var deliveryResult = new List<MessageDeliveryResult>();
            foreach (var m in receivedMessages)
            {
                deliveryResult.Add(
                    new MessageDeliveryResult(
                        m.MessageId,
                        ConvertProcessingStatus(m.Status)
                ));
            }
            return deliveryResult.ToArray();
        }

        static private MessageDeliveryResult.DeliveryStatus ConvertProcessingStatus(MessageProcessingStatus status)
        {
            return status switch
            {
                MessageProcessingStatus.ProcessingStatusDuplicated => MessageDeliveryResult.DeliveryStatus.Duplicated,
                MessageProcessingStatus.ProcessingStatusFilteredOut => MessageDeliveryResult.DeliveryStatus.FilteredOut,
                MessageProcessingStatus.ProcessingStatusAccepted => MessageDeliveryResult.DeliveryStatus.Accepted,
                _ => throw new BadResponseException($"Unknown message processing status: {status}."),
            };
        }

        /// <summary>
        /// Disconnected and Stopped both read as Unsubscribed, Connecting as Subscribing and
        /// Connected as Subscribed; any other value throws BrokenStateException.
        /// </summary>
        static private ChannelStatus ConvertConnectionStatusToSubscriptionStatus(ConnectionStatus status)
        {
            return status switch
            {
                ConnectionStatus.Disconnected => ChannelStatus.Unsubscribed,
                ConnectionStatus.Connecting => ChannelStatus.Subscribing,
                ConnectionStatus.Connected => ChannelStatus.Subscribed,
                ConnectionStatus.Stopped => ChannelStatus.Unsubscribed,
                _ => throw new BrokenStateException($"Unknown connection status: {status}."),
            };
        }

        /// <summary>
        /// Handler exceptions are logged and swallowed, so a failing subscriber does not propagate
        /// into the keeper's status callback.
        /// </summary>
        private async Task FireStatusEventAsync(ChannelStatus status)
        {
            _Logger.Log(LogLevel.Debug, $"Subscription status changed to: {status}.");
            if (StatusChangedAsync != null)
            {
                try
                {
                    await StatusChangedAsync(new ChannelStatusChangedEventArgs(status));
                }
                catch (Exception exc)
                {
                    _Logger.Log(LogLevel.Error, $"Channel status event handler thrown an exception: {exc}", exc);
                }
            }
        }

        /// <summary>
        /// Awaits the keeper's connection and returns its ChannelInfo as built by
        /// Subscriber.SubscribeAsync.
        /// </summary>
        public async Task<ChannelInfo> GetInfoAsync(CancellationToken cancellationToken = default)
        {
            return await _Reconnector.GetConnectionAsync(cancellationToken);
        }


        /// <summary>
        /// Runs fn and converts any failure through ConvertExceptionAsync; with retry set, a
        /// NotSubscribedException or UnauthorizedException earns exactly one more attempt, whose
        /// failure is converted and thrown. For example, a send rejected with NotSubscribed closes
        /// the subscription, becomes NotSubscribedException, and the send runs again.
        /// </summary>
        private async Task<T> SafeCall<T>(Func<Task<T>> fn, bool retry = false, CancellationToken cancellationToken = default) where T : class
        {
            T? ret = default;
            try
            {
                ret = await fn();
                return ret;
            }
            catch (Exception exc)
            {
                var convertedExc = await ConvertExceptionAsync(exc, cancellationToken);
                if (retry)
                {
                    if (convertedExc is NotSubscribedException || convertedExc is UnauthorizedException)
                    {
                        try
                        {
                            return await fn();
                        } catch (Exception e)
                        {
                            throw await ConvertExceptionAsync(e, cancellationToken);
                        }
                    }
                }
                throw convertedExc;
            }
        }
        
        /// <summary>
        /// Adapts a Task-returning action by returning the _Void placeholder from the generic
        /// overload.
        /// </summary>
        private async Task SafeCall(Func<Task> fn, bool retry = false, CancellationToken cancellationToken = default)
        {
            await SafeCall(async () => 
            {
                await fn();
                return _Void;
            }, retry: retry, cancellationToken: cancellationToken);
        }


        /// <summary>
        /// Opener and closer handed to the ConnectionKeeper, issuing subscribe and unsubscribe
        /// commands for the owning channel's ID.
        /// </summary>
        private class Subscriber
        {
            private readonly ChannelManager _ChannelManager;

            public Subscriber(ChannelManager manager)
            {
                _ChannelManager = manager;
            }

            /// <summary>
            /// Skips the command when the communication manager is not Connected and treats a
            /// NotSubscribed reply as already done; other command errors are converted and thrown.
            /// </summary>
            public async Task UnsubscribeAsync(ChannelInfo e, CancellationToken cancellationToken = default)
            {
                try
                {
                    _ChannelManager._Logger.Log(LogLevel.Debug, $"Unsubscribing from the channel: {_ChannelManager.ID}.");

                    var subscriptionStatus = await _ChannelManager._CommunicationManager.GetStatusAsync(cancellationToken);
                    if (subscriptionStatus != ConnectionStatus.Connected)
                    {
                        _ChannelManager._Logger.Log(LogLevel.Debug, $"Nothing to unsubscribe, the connection isn't active for the channel: {_ChannelManager.ID}.");
                        return;
                    }

                    var cmdIn = new CmdUnsubscribeIn
                    {
                        ChannelId = _ChannelManager.ID
                    };

                    await _ChannelManager._CommandCaller.CallAsync<CmdUnsubscribeIn, CmdUnsubscribeOut>("cmd/unsubscribe", cmdIn, cancellationToken);

                    _ChannelManager._Logger.Log(LogLevel.Debug, $"Unsubscribed from the channel: {_ChannelManager.ID}.");
                }
                catch (CommandException exc)
                {
                    if (exc.Code == ErrorCode.NotSubscribed)
                    {
                        // Already unsubscribed
                        return;
                    }
                    throw ClientException.FromCommandException(exc);
                }
            }

            /// <summary>
            /// Builds the ChannelInfo from the subscribe response; its LastEventId is what
            /// CheckEventsUpToDate later compares against.
            /// </summary>
            public async Task<ChannelInfo> SubscribeAsync(CancellationToken cancellationToken = default)
            {
                try
                {
                    _ChannelManager._Logger.Log(LogLevel.Debug, $"Subscribing to a channel: {_ChannelManager.ID}.");
                    var output = await _ChannelManager._CommandCaller.CallAsync<CmdSubscribeIn, CmdSubscribeOut>("cmd/subscribe", new CmdSubscribeIn { ChannelId = _ChannelManager.ID}, cancellationToken);
                    var info = new ChannelInfo(_ChannelManager.ID, output.ChannelName, output.AgeVerified, output.LastEventId);
                    _ChannelManager._Logger.Log(LogLevel.Debug, $"Subscribed to the channel: '{_ChannelManager.ID}', details: '{info}'.");
                    return info;
                }
                catch (CommandException exc)
                {
                    // These three codes are wrapped in ConnectionKeeperStopException with the
                    // converted exception as Cause; any other code is thrown converted.
                    if (exc.Code == ErrorCode.NotAChannelMember
                        || exc.Code == ErrorCode.ForAgeVerifiedUsersOnly
                        || exc.Code == ErrorCode.ChannelNotFound) // Channel does not exist.
                    {
                        throw new ConnectionKeeperStopException(
                            ClientException.FromCommandException(exc));
                    }
                    else
                        throw ClientException.FromCommandException(exc);
                }
            }
        }

        /// <summary>
        /// Lets the events manager fetch ranges of events through the channel's GetEventsAsync.
        /// </summary>
        private class EventsProvider : IEventsProvider
        {
            private readonly ChannelManager _ChannelManager;

            public EventsProvider(ChannelManager channelManager)
            {
                _ChannelManager = channelManager;
            }

            public async Task GetEventsAsync(string? from, string? to, int maxEvents = default, CancellationToken cancellationToken = default)
            {
                try
                {
                    // Zero means the configured maximum; negative values are passed on to
                    // GetEventsAsync, which replaces them the same way.
                    if (maxEvents == 0)
                        maxEvents = _ChannelManager._Config.MaxEventsPerResponse;
                    
                    await _ChannelManager.GetEventsAsync(from, to, maxEvents, cancellationToken);
                }
                catch (NotSubscribedException exc) when (exc.Cause is ConnectionKeeperStoppedException)
                {
                    // A stopped keeper, seen as NotSubscribedException wrapping
                    // ConnectionKeeperStoppedException, is reported as
                    // EventProviderDisabledException; other errors pass through.
                    throw new EventProviderDisabledException();
                }
            }
        }
    }
}
