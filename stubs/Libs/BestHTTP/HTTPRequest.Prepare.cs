// Stand-in for BestHTTP (Best HTTP/2 asset): the hook a subclass overrides to add headers just before its request is sent.
using System.Collections.Generic;

namespace BestHTTP
{
    public partial class HTTPRequest
    {
        /// <summary>Runs just before the request goes out; a subclass adds its last headers here.</summary>
        public virtual void Prepare()
        {
        }

        /// <summary>The request's headers, for a WebSocket's opening handshake.</summary>
        internal Dictionary<string, List<string>> AllHeaders => m_Headers;
    }
}
