/*
 * Async factory callback type producing a connection of type T, with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace ChatClient {
  public delegate Task<T> ConnectorOpener<T>(CancellationToken cancellationToken);
}
