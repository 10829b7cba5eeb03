/*
 * Executes a "clear" response by clearing the panel stack for the group IDs listed in its
 * arguments, then logs and reports success.
 */
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using static GARRAREX.Services;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class Clear : IPanelResponse
    {
        private readonly string[] _groupIds;

        public Clear(string response)
        {
            if (response.StartsWith("clear"))
            {
                // Without the "clear" prefix, _groupIds stays null and Execute still passes that
                // null on. Execute never sets an error.
                _groupIds = Utils.SplitArgs(response, Utils.Brackets.ParenthesisOrNone, true);
            }
        }

        public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
        {
            GARRAREX.Services.UIManager.HomebrewManager.ClearPanelStack(_groupIds);
            GARRAREX.LogService.Log(ZString.Format("Homebrew response clear panel by element '{0}'", elementID));

            return new ResponseResult {NotifyServer = false};
        }
    }
}
