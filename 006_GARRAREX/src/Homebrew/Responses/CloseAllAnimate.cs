/*
 * Same as the plain close-all response but passes true to HideAllPanels. It never reports an error
 * and always requests a server notification.
 */
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;

namespace Homebrew.Responses
{
    public class CloseAllAnimate : IPanelResponse
    {
        public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
        {
            GARRAREX.Services.UIManager.HomebrewManager.HideAllPanels(true);

            LogService.Log(ZString.Format("Homebrew response closed all panels and animate by element '{0}'", elementID));

            return new ResponseResult {NotifyServer = true, Error = null};
        }
    }
}
