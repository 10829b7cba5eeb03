/*
 * Contract for a typed call that sends protobuf input T on a route string and returns protobuf
 * result M.
 */
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;

namespace ChatClient {
  public interface ICommandCaller {
    Task<M> CallAsync<T, M>(string route, T input, CancellationToken cancellationToken = default) 
      where T : Google.Protobuf.IMessage, new()
      where M : Google.Protobuf.IMessage, new();
  }
}
