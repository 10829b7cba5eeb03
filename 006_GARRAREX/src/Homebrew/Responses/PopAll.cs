/*
 * Pops every panel in one named group off the panel stack when a UI element fires this response.
 * The constructor parses "pop_all(id)" once and records whether it is usable. Execute then asks
 * the shared HomebrewManager to pop that group and returns any failure through
 * ResponseResult.Error, with NotifyServer always false.
 */
using Cysharp.Text;
using Homebrew.Core;
using GARRAREX;
using System.Collections.Generic;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    /* pop_all(id) */
    public class PopAll : IPanelResponse
    {
        /// <summary>
        /// Raw response text, kept so error messages can quote it.
        /// </summary>
        private readonly string _response;
        private readonly bool _isValid;
        private readonly string _groupId;

        public PopAll(string response)
        {
            _response = response;

            // Text with any other prefix leaves _isValid false without logging, and Execute later
            // reports it as invalid.
            if (response.StartsWith("pop_all"))
            {
                var args = Utils.SplitArgs(response);
                // Exactly one argument is accepted: "pop_all(menu)" gives group "menu", while zero
                // or two arguments log an error and leave the response invalid.
                if (args.Length != 1)
                {
                    LogService.LogError("Homebrew response pop all requires an 'id' for the group to be provided");
                    return;
                }

                _groupId = args[0];
                _isValid = true;
            }
        }

        public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
        {
            string error = null;

            if (_isValid)
            {
                // The manager's boolean result decides between a log line and an error returned to
                // the caller.
                if (GARRAREX.Services.UIManager.HomebrewManager.PopPanelStackGroup(_groupId))
                {
                    LogService.Log(ZString.Format("Homebrew response pop all panels with group ID '{0}' by element '{1}'",
                        _groupId, elementID));
                }
                else
                {
                    error = ZString.Format("Homebrew response failed to pop all panels with group ID '{0}' by element '{1}'", _groupId, elementID);
                    LogService.LogError(error);
                }
            }
            else
            {
                error = ZString.Format("Homebrew response invalid set '{0}' by element '{1}'", _response, elementID);
                LogService.LogError(error);
            }

            return new ResponseResult()
            {
                NotifyServer = false,
                Error = error,
            };
        }
    }
}
