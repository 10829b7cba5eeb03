/*
 * Contract requesting events between two string ids; maxEvents defaults to zero.
 */
using System.Threading;
using System.Threading.Tasks;

namespace ChatClient {
  public interface IEventsProvider {
    Task GetEventsAsync(string from, string to, int maxEvents = 0, CancellationToken cancellationToken = default);
  }
}
