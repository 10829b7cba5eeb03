using ChatClient.Protocol;
using Google.Protobuf.WellKnownTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ChatClient
{
    /// <summary>
    /// Events manager which tries to fill gaps between historically fetched events and the events received by new messages.
    /// </summary>
    public class GapFilingEventsManager: IEventsManager
    {
        /// <summary>
        /// The configuration for the events manager.
        /// </summary>
        public class Config
        {
            /// <summary>
            /// The default historical messages kept threshold.
            /// </summary>
            public const int DefaultHistoricalMessagesKept = 5000;

            /// <summary>
            /// The default gap filing timeout.
            /// </summary>
            public static readonly TimeSpan DefaultGapFilingTimeout = TimeSpan.FromSeconds(5);

            /// <summary>
            /// The default gap filing period
            /// </summary>
            public static readonly TimeSpan DefaultGapFilingPeriod = TimeSpan.FromSeconds(10);

            /// <summary>
            /// The gap filing timeout.
            /// </summary>
            public TimeSpan GapFilingTimeout = DefaultGapFilingTimeout;

            /// <summary>
            /// The gap filing period.
            /// </summary>
            public TimeSpan GapFilingPeriod = DefaultGapFilingPeriod;

            /// <summary>
            /// The max count of historical messages kept.
            /// </summary>
            public int MaxHistoricalMessagesKept = DefaultHistoricalMessagesKept;
        }

        /// <summary>
        /// The event raised once a new event has been received - event can be passed explicitly, e.g.
        /// through live/real time messages or processing events fetched by 
        /// <see cref="RequestHistoricalEventsAsync(System.Threading.CancellationToken)" /> or
        /// <see cref="UpdateEvents(System.Threading.CancellationToken)" />.
        /// </summary>
        public event Func<EventReceivedEventArgs, Task> EventReceived;

        /// <summary>
        /// Represents a gap between latest historical event which has been already fetched and
        /// the first new event which has been received. 
        /// </summary>
        private struct Gap
        {
            /// <summary>
            /// From is the event with the larger ID and To the one with the smaller ID, as found by
            /// FindGapsToFill.
            /// </summary>
            public string From;
            public string To;
        }

        private readonly string _ID;

        private readonly Config _Config;

        private readonly IFieldLogger _Logger;

        private readonly CancellationTokenSource _ShutdownTokenSource = new CancellationTokenSource();

        /// <summary>
        /// The comparer orders by ID alone, so two events with the same ID count as one. Iteration
        /// runs from largest to smallest ID, and Last() is the smallest.
        /// </summary>
        private readonly ISet<IEvent> _Events = new SortedSet<IEvent>(new EventsComparer());

        /// <summary>
        /// Touched only by the gap filler worker, so it is used without the lock.
        /// </summary>
        private readonly Queue<Gap> _PendingGaps = new Queue<Gap>();

        private readonly IEventsProvider _EventsProvider;

        private readonly Task _GapFillerWorker;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="GapFilingEventsManager" /> class.
        /// </summary>
        /// <param name="logger">The logger instance.</param>
        /// <param name="eventsProvider">The events provider instance used to processed corresponding events.</param>
        /// <param name="id">The events channel ID.</param>
        /// <param name="config">The configuration.</param>
        public GapFilingEventsManager(IFieldLogger logger, IEventsProvider eventsProvider, string id, Config config = null)
        {
            _ID = id;
            _Logger = logger.AddField("component", GetType().Name);
            _Config = config ?? new Config();
            _EventsProvider = eventsProvider;
            // The worker starts at once and keeps running until ShutdownAsync cancels it.
            _GapFillerWorker = Task.Run(GapFillerWorkerAsync);
        }

        /// <inheritdoc cref="IEventsManager.RequestHistoricalEventsAsync"/>
        public async Task RequestHistoricalEventsAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var evId = "";
            var lastEvent = GetLastEvent();

            if (lastEvent != null)
            {
                // A smallest-ID event with no parent ID marks the start of the history, so nothing
                // older is requested.
                if (lastEvent.Root.ParentID == "")
                {
                    throw new NoMoreMessagesToReadException() ;
                }

                // Continue fetching from the smallest ID currently held.
                evId = lastEvent.Root.ID;
            }

            _Logger.Log(LogLevel.Debug, "Manually requesting historical events from: '" + evId + "'.");
            await _EventsProvider.GetEventsAsync(evId, "", 0, cancellationToken);
        }

        /// <inheritdoc cref="IEventsManager.UpdateEvents"/>
        public async Task UpdateEvents(CancellationToken cancellationToken = default(CancellationToken))
        {
            await _EventsProvider.GetEventsAsync("", "", 1, cancellationToken);
        }

        /// <inheritdoc cref="IEventsManager.GetEvents"/>
        public IEnumerable<IEvent> GetEvents()
        {
            lock (this)
            {
                // A copy is taken under the lock, so callers can enumerate it while new events are
                // inserted.
                return _Events.ToList().AsEnumerable();
            }
        }

        /// <inheritdoc cref="IEventsManager.MessageHandlerAsync"/>
        public async Task MessageHandlerAsync(MessageProtocolEventArgs args)
        {
            try
            {
                IList<IEvent> addedEvents = new List<IEvent>();
                var events = ConvertToEvents(args.Message);

                lock (this)
                {
                    foreach (var ev in events)
                    {
                        // SortedSet.Add ignores an element whose ID is already present, so the old
                        // one is removed first and the newer instance is kept.
                        var eventExisted = _Events.Remove(ev);

                        _Events.Add(ev);

                        if (!eventExisted)
                        {
                            addedEvents.Add(ev);

                            // Trimming drops the smallest ID and keeps at most
                            // MaxHistoricalMessagesKept entries. Only new IDs can grow the set.
                            if (_Events.Count > _Config.MaxHistoricalMessagesKept)
                            {
                                _Events.Remove(_Events.Last());
                            }
                        }

                        // Runs for replaced events as well, and stays inside the lock because it
                        // enumerates _Events.
                        HandleEvent(ev);
                    }
                }

                // await is not allowed inside a lock, so notifications go out after the lock is
                // released, in insertion order.
                foreach (var e in addedEvents)
                {
                    await FireEventReceivedEventAsync(new EventReceivedEventArgs(e));
                }
            }
            catch (ArgumentException arg)
            {
                // Conversion finishes before anything is inserted, so one bad event drops the
                // whole message and none of its events are stored.
                _Logger.Log(LogLevel.Error, $"Unsupported message type passed to the events manager = ignoring.", arg);
            }
        }

        /// <summary>
        /// Handle the specified event.
        /// </summary>
        /// <param name="e">The event.</param>
        private void HandleEvent(IEvent e)
        {
            var res = e as UpdatedEvent;

            // Only Deleted updates change state; every other event is stored only.
            if (res == null || res.Type != UpdatedEvent.UpdateType.Deleted)
            {
                return;
            }

            foreach (var ev in _Events)
            {
                // Marks the first MessageEvent with a matching message ID. A delete that arrives
                // before its message has no effect when the message comes later.
                if (ev.Root.MessageID != res.EventID) continue;
                if (ev is MessageEvent msgEvent)
                {
                    msgEvent.Deleted = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Converts the wrapped event into the client event
        /// </summary>
        /// <param name="wrappedEvent">The wrapped event.</param>
        /// <param name="root">The event root.</param>
        /// <returns></returns>
        private IEvent ConvertWrappedEvent(Any wrappedEvent, EventRoot root)
        {
            try
            {
                // Only deletions are recognised. Any other wrapped type, or a failed decode,
                // becomes an UnknownEvent that still takes its ID in the history.
                if (wrappedEvent.Is(DeletedMessageChainEvent.Descriptor))
                {
                    var ev = wrappedEvent.Unpack<DeletedMessageChainEvent>();
                    return new UpdatedEvent(ev.MessageId, UpdatedEvent.UpdateType.Deleted, root);
                }
            }
            catch (Exception e)
            {
                _Logger.Log(LogLevel.Error, $"Failed to decode wrapped event instance: {e}.", e);
            }

            return new UnknownEvent(root);
        }

        /// <summary>
        /// Converts the protocol message to the chain of the events.
        /// </summary>
        /// <param name="message">The protocol message representing the chain of the events.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">Unsupported message type.</exception>
        private ICollection<IEvent> ConvertToEvents(ChatClient.Protocol.Message message)
        {
            if (message.Route == "msg/events")
            {
                var payload = message.UnwrapPayload<MsgPayloadEvent>();

                // Messages for other channels yield no events, so the handler stores and fires
                // nothing.
                if (payload.ChannelId != _ID)
                {
                    return Array.Empty<IEvent>();
                }

                var events = new List<IEvent>();

                foreach (var chainEvent in payload.Events)
                {
                    if (chainEvent.Is(TextMessageChainEvent.Descriptor))
                    {
                        var ev = chainEvent.Unpack<TextMessageChainEvent>();

                        try
                        {
                            events.Add(new MessageEvent(ev.Message, ev.Deleted, ToRoot(ev.Root)));
                        }
                        catch (Exception e)
                        {
                            _Logger.Log(LogLevel.Error, $"Failed to create w new MessageEvent instance: {e}.", e);
                            // Turned into ArgumentException so that MessageHandlerAsync logs it
                            // and drops the whole message.
                            throw new ArgumentException("Got broken event.", e);
                        }
                    }
                    else if (chainEvent.Is(ChainEventContainer.Descriptor))
                    {
                        var ev = chainEvent.Unpack<ChainEventContainer>();
                        events.Add(ConvertWrappedEvent(ev.Event, ToRoot(ev.Root)));
                    }
                    else
                    {
                        throw new ArgumentException($"Unsupported event type: {chainEvent.TypeUrl}.");
                    }
                }

                return events;
            }

            throw new ArgumentException("Unsupported message type.");
        }

        /// <summary>
        /// Create the event root instance from the chain event.
        /// </summary>
        /// <param name="e">The chain event</param>
        /// <returns>The event root.</returns>
        private static EventRoot ToRoot(ChainEvent e)
        {
            return new EventRoot(e.Id, e.ParentId, e.MessageId, e.UserId, UnixTimeStampToDateTime(e.Timestamp));
        }

        /// <inheritdoc cref="IEventsManager.ShutdownAsync"/>
        public async Task ShutdownAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Cancelling first ends the worker's pending delay, so the wait below does not sit out
            // a full period.
            _ShutdownTokenSource.Cancel();
            await _GapFillerWorker.CustomWaitAsync(cancellationToken);
        }

        /// <summary>
        /// The events comparer which establish the order for messages based on their IDs.
        /// </summary>
        /// <seealso cref="System.Collections.Generic.IComparer{ChatClient.IEvent}" />
        private class EventsComparer : IComparer<IEvent>
        {
            /// <inheritdoc cref="IComparer{T}.Compare"/>
            public int Compare(IEvent x, IEvent y)
            {
                // The negated ordinal comparison sorts IDs in descending order, e.g. "b" before
                // "a".
                return -1 * string.Compare(x?.Root.ID, y?.Root.ID, StringComparison.Ordinal);
            }
        }

        #region events handlers
        private async Task FireEventReceivedEventAsync(EventReceivedEventArgs e)
        {
            if (EventReceived != null)
            {
                try
                {
                    await EventReceived(e);
                }
                catch (Exception exc)
                {
                    // Handler failures are logged and swallowed, so the remaining added events are
                    // still delivered.
                    _Logger.Log(LogLevel.Error, $"Event receiver handler failed: {exc}", exc); 
                }
            }
        }
        #endregion

        #region gap filling worker implementation
        /// <summary>
        /// Gap filler worker polling events.
        /// </summary>
        private async Task GapFillerWorkerAsync()
        {
            _Logger.Log(LogLevel.Debug, "GapFillerWorker has been started.");

            while (!_ShutdownTokenSource.IsCancellationRequested)
            {
                try
                {
                    // The delay comes first, so the first gap fill happens one period after
                    // construction.
                    await Task.Delay(_Config.GapFilingPeriod, _ShutdownTokenSource.Token);
                }
                catch (OperationCanceledException)
                {
                    _Logger.Log(LogLevel.Debug, "GapFillerWorker interrupted due to the shutdown.");
                    break;
                }

                await FillGapsAsync();
            }

            _Logger.Log(LogLevel.Debug, "GapFillerWorker has been stopped.");
        }

        /// <summary>
        /// Fills the gaps between historical events and incoming events.
        /// </summary>
        private async Task FillGapsAsync()
        {
            // Gaps are recomputed only once the queue is empty, and each period handles one gap.
            // Three gaps with a 10 s period take about 30 s to clear.
            if (_PendingGaps.Count == 0)
            {
                FindGapsToFill(_PendingGaps);
            }

            Gap gap;

            try
            {
                // Dequeue throws on an empty queue, which here just means no gap was found this
                // round.
                gap = _PendingGaps.Dequeue();
            }
            catch (InvalidOperationException)
            {
                return;
            }

            // Either shutdown or GapFilingTimeout cancels the fetch.
            var cts = CancellationTokenSource.CreateLinkedTokenSource(_ShutdownTokenSource.Token);
            cts.CancelAfter(_Config.GapFilingTimeout);

            try
            {
                await _EventsProvider.GetEventsAsync(gap.From, gap.To, 0, cts.Token).ConfigureAwait(false);
            }
            catch (TimeoutException e)
            {
                _Logger.Log(LogLevel.Error, "The gaps filling process has timed out - command execution timeout.", e);
            }
            catch (EventProviderDisabledException)
            {
                _Logger.Log(LogLevel.Debug, "Events provider is disabled, ignoring the gap."); // provider has been deactivated
            }
            catch (OperationCanceledException e) when (e.CancellationToken == cts.Token)
            {
                // The filter matches cancellation of the linked token, which covers both the
                // timeout and a shutdown during the fetch.
                _Logger.Log(LogLevel.Warn, "The gaps filling process has timed out.", e);
            }
            catch (Exception e)
            {
                _Logger.Log(LogLevel.Error, $"Unexpected GapFillerWorker failure: {e}.", e);
            }

            cts.Dispose();
        }

        /// <summary>
        /// Finds the gaps to fill.
        /// </summary>
        /// <param name="gaps">The gaps queue.</param>
        private void FindGapsToFill(Queue<Gap> gaps)
        {
            // Walks events from largest to smallest ID. A neighbour pair is linked when the
            // smaller ID is the larger one's parent. Example: IDs 9, 8, 5, where 9's parent is 8
            // and 8's parent is 7. Then 9 to 8 is linked, and 8 to 5 is queued as a gap From 8 To
            // 5.
            IEvent priorEvent = null;

            // Works on a snapshot, so the lock is not held during the scan.
            foreach (var ev in GetEvents())
            {
                var currentRoot = ev.Root;

                if (priorEvent == null)
                {
                    priorEvent = ev;
                    continue;
                }

                if (currentRoot.ID == priorEvent.Root.ParentID)
                {
                    priorEvent = ev;
                    continue;
                }

                gaps.Enqueue(new Gap() { From = priorEvent.Root.ID, To = currentRoot.ID });
                _Logger.Log(LogLevel.Debug, $"Found a gap to fill: {priorEvent.Root.ID} - {currentRoot.ID}.");
                priorEvent = ev;
            }
        }
        #endregion

        #region helpers
        /// <summary>
        /// Converts the Unit timestamp to the <see cref="DateTime" /> instance.
        /// </summary>
        /// <param name="unitTimestamp">The unit timestamp.</param>
        /// <returns></returns>
        private static DateTime UnixTimeStampToDateTime(long unitTimestamp)
        {
            // Seconds since the Unix epoch in UTC, converted to local time.
            var dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            dateTime = dateTime.AddSeconds(unitTimestamp);
            return dateTime.ToLocalTime();
        }
        #endregion

        #region internal
        /// <summary>
        /// Gets the last/latest historical event.
        /// </summary>
        /// <returns>The last historical event otherwise <b>null</b>.</returns>
        private IEvent GetLastEvent()
        {
            lock (this)
            {
                if (_Events.Count == 0)
                {
                    return null;
                }
                else
                {
                    // Under the descending comparer, this is the event with the smallest ID.
                    return _Events.Last();
                }
            }
        }
        #endregion
    }
}
