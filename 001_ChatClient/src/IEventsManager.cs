/*
 * Contract for an event store fed protocol messages through MessageHandlerAsync. It raises
 * EventReceived, returns the held events, and can request history, refresh events and shut down.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ChatClient {
  public interface IEventsManager {
    event Func<EventReceivedEventArgs, Task> EventReceived;

    Task MessageHandlerAsync(MessageProtocolEventArgs args);
    IEnumerable<IEvent> GetEvents();
    Task ShutdownAsync(CancellationToken cancellationToken = default);
    Task RequestHistoricalEventsAsync(CancellationToken cancellationToken = default);
    Task UpdateEvents(CancellationToken cancellationToken = default);
  }
}
