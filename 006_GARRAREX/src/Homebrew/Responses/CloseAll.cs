/*
 * Hides all panels by calling HideAllPanels with false, the flag the animated variant sets to
 * true. It always returns success with a server notification.
 */
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;

namespace Homebrew.Responses
{
    public class CloseAll : IPanelResponse
    {
        public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
        {
            GARRAREX.Services.UIManager.HomebrewManager.HideAllPanels(false);
            LogService.Log(ZString.Format("Homebrew response closed all panels by element '{0}'", elementID));

            return new ResponseResult {NotifyServer = true, Error = null};
        }
    }
}
