/*
 * Response that does nothing and returns a result asking for no server notification.
 */
using System.Collections.Generic;

namespace Homebrew.Responses
{
    public class Nop : IPanelResponse
    {
        public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
        {
            return new ResponseResult { NotifyServer = false };
        }
    }
}
