/*
 * Holds the session user's chat id. The static InitializeCache fills it from the cache through the
 * last constructed instance, so a SessionData must be constructed before that call.
 */
using System.Threading.Tasks;
using LibChat.Caching;

namespace LibChat;

public class SessionData
{
    private ILibChatConnection? _chatConnection;
    
    public string UserId;
    private static SessionData? _instance;
    public SessionData(ILibChatConnection libChatConnection)
    {
        _chatConnection = libChatConnection;
        _instance = this;
    }
    internal static async Task InitializeCache()
    {
        _instance.UserId = await _instance._chatConnection.ChatCacheProvider.GetCacheItem<string>(CachingConstants.CacheType.UserId);
    }
}
