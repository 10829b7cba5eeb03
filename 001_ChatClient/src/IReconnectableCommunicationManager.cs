/*
 * Communication manager that also reports its ConnectionStatus, both on request and through an
 * async status-changed event.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ChatClient {
  public interface IReconnectableCommunicationManager : ICommunicationManager {
    event Func<StatusEventArgs, Task> StatusChangedAsync;
    Task<ConnectionStatus> GetStatusAsync(CancellationToken cancellationToken = default);
  }
}
