using System.Threading.Tasks;
using Chat.Api.Pub;
using LibChat.API;

namespace LibChat
{
    /// <summary>
    /// One chat session as the host and the library's own parts see it: the public API objects,
    /// the request path and the entry point for pushed packets.
    /// </summary>
    public interface ILibChatConnection
    {
        API.Info Info { get; }

        ChatCacheProvider ChatCacheProvider { get; }

        SessionData SessionData { get; }

        Threads Threads { get; }

        User User { get; }

        Users Users { get; }

        Task HandlePacket(byte[] b);

        Task<Response?> SendMessage(Request e, Thread? thread = null, int initialWaitTimeInMs = 0);

        Task Reconnect();

        Task<(bool WasSucceeded, ulong ServerTime)> Ping();
    }
}
