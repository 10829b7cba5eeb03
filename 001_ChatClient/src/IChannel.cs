/*
 * Contract for one chat channel. Sending a batch of messages yields an array of delivery results.
 * Incoming events and status changes reach subscribers through two async event handlers. Callers
 * can also subscribe, unsubscribe, shut down, read status and channel info, request history,
 * refresh events and read the events held. Every async member takes an optional cancellation
 * token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ChatClient {
  public interface IChannel {
    event Func<EventReceivedEventArgs, Task> EventReceivedAsync;
    event Func<ChannelStatusChangedEventArgs, Task> StatusChangedAsync;
    Task<MessageDeliveryResult[]> SendMessagesAsync(IMessage[] messages, CancellationToken cancellationToken = default);
    Task RequestHistoricalEventsAsync(CancellationToken cancellationToken = default);
    IEnumerable<IEvent> GetEvents();
    Task UpdateEvents(CancellationToken cancellationToken = default);
    Task<ChannelStatus> GetStatusAsync(CancellationToken cancellationToken = default);
    Task<ChannelInfo> GetInfoAsync(CancellationToken cancellationToken = default);
    Task SubscribeAsync(CancellationToken cancellationToken = default);
    Task UnsubscribeAsync(CancellationToken cancellationToken = default);
    Task ShutdownAsync(CancellationToken cancellationToken = default);
  }
}
