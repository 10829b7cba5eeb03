/*
 * Contract for a message link. ExecuteAsync sends a command and returns a reply message. Inbound
 * messages arrive through EventReceivedAsync, and ClosedAsync reports that the link closed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ChatClient.Protocol;

namespace ChatClient {
  public interface ICommunicationManager {
    event Func<MessageProtocolEventArgs, Task> EventReceivedAsync;
    event Func<CancellationToken, Task> ClosedAsync;
    Task<Protocol.Message> ExecuteAsync(Protocol.Message command, CancellationToken cancellationToken = default);
    Task ShutdownAsync(CancellationToken cancellationToken = default);
  }
}
