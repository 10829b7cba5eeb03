/*
 * Asks HidePanel to close a panel using an empty reference rather than a named one. It logs the
 * closed panel's ID, or logs an error when HidePanel returns null. The result always asks for a
 * server notification.
 */
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;

namespace Homebrew.Responses
{
    public class CloseActive : IPanelResponse
    {
        public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
        {
            string error = null;

            string closedPanelID = GARRAREX.Services.UIManager.HomebrewManager.HidePanel(string.Empty);

            if (closedPanelID != null)
            {
                LogService.Log(ZString.Format("Homebrew response closed panel '{0}' by element '{1}'", closedPanelID, elementID));
            }
            else
            {
                error = ZString.Format("Homebrew response failed to close an active panel by element '{0}'", elementID);
                LogService.LogError(error);
            }

            return new ResponseResult {NotifyServer = true, Error = error};
        }
    }
}
