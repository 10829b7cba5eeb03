/*
 * Pops the top panel off the manager's panel stack and logs its ID; when PopPanelStack returns
 * null nothing is logged, and the result still carries no error and no server notification.
 */
using GARRAREX;
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Panels;

namespace Homebrew.Responses
{
    public class Pop : IPanelResponse
    {
        public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
        {
            Panel_HomebrewMiniGame panel = GARRAREX.Services.UIManager.HomebrewManager.PopPanelStack();
            if (panel != null)
            {
                LogService.Log(ZString.Format("Homebrew response pop panel '{0}' by element '{1}'", panel.PanelID, elementID));
            }

            return new ResponseResult { NotifyServer = false };
        }
    }
}
