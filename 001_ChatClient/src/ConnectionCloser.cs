/*
 * Async callback type that closes a given connection, with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace ChatClient {
  public delegate Task ConnectionCloser<T>(T connection, CancellationToken cancellationToken);
}
