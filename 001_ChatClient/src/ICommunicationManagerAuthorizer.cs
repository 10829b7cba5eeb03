/*
 * Contract that authorizes over a communication manager and yields AuthInfo; the token has no
 * default.
 */
using System.Threading;
using System.Threading.Tasks;

namespace ChatClient {
  public interface ICommunicationManagerAuthorizer {
    Task<AuthInfo> AuthorizeAsync(ICommunicationManager manager, CancellationToken cancellationToken);
  }
}
