/*
 * Sends an Info request to get the service version, and records two limits from the same response.
 */
namespace LibChat.API
{
    using System.Threading.Tasks;

    using Chat.Api.Pub;
    using Chat.Api.Pub.Service;

    public class Info
    {
        private readonly ILibChatConnection _libChatConnection;

        public ulong ThreadMaxMembers { get; private set; } = 32;

        public ulong SubscriptionTtl { get; private set; } = 60;

        internal Info(ILibChatConnection libChatConnection)
        {
            _libChatConnection = libChatConnection;
        }

        public async Task<string> GetVersionAsync()
        {
            var req = new Request { Info = new Info_Req() };
            var resp = await _libChatConnection.SendMessage(req);

            // A zero field in the response keeps the fallback of 60 or 32; until GetVersionAsync
            // has run, both properties hold these defaults.
            SubscriptionTtl = resp.Info.SubscriptionTtl == default ? 60 : resp.Info.SubscriptionTtl;
            ThreadMaxMembers = resp.Info.DefaultGroupMax == default ? 32 : resp.Info.DefaultGroupMax;

            return resp.Info.Version;
        }
    }
}
