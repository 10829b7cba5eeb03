/*
 * Response that only logs and returns NotifyServer = true, which makes PanelResponse.Process mark
 * the run for notification; ProcessPanelResponse then sends the payload to the remote end when it
 * has an action reference.
 */
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using Homebrew.Core;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class Notify : IPanelResponse
    {
        readonly string _panelID;

        public Notify(string panelRef)
        {
            _panelID = Utils.FetchPanelID(panelRef);
        }

        public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
        {
            LogService.Log(ZString.Format("Homebrew response sent notification of panel '{0}' with element '{1}' action", _panelID, elementID));

            return new ResponseResult
            {
                NotifyServer = true,
                Error = null
            };
        }
    }
}
