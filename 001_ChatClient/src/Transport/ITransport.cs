using System.Threading;
using System.Threading.Tasks;

namespace ChatClient.Transport {
  /// <summary>
  /// A frame link to the chat server. A closed link shows as TransportClosedException, any other
  /// failure of a call as TransportException.
  /// </summary>
  public interface ITransport {
    Task SendAsync(Frame frame, CancellationToken token = default);
    Task<Frame> ReceiveAsync(CancellationToken token = default);
    Task CloseAsync(CancellationToken token = default);
  }
}
