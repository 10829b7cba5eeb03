/*
 * Builds a "back" response that, when executed, triggers the back button of one or more active
 * panels in the same data bucket as the panel that owns the response. The constructor stores the
 * target panel IDs, defaulting to the owner's own ID when none are given. Execute resolves each
 * target and reports failures without stopping at the first one.
 */
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Panels;
using GARRAREX;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class Back : IPanelResponse
    {
        private readonly string _bucketName;
        /// <summary>
        /// Null when the response lacks the "back" prefix. Execute treats null as an invalid
        /// response.
        /// </summary>
        private readonly string[] _panelIDs;
        private readonly string _response;

        public Back(string panelRef, string response)
        {
            _response = response;

            string panelID = Utils.FetchPanelID(panelRef);
            _bucketName = Utils.FetchPanelBucketName(panelRef);

            if (response.StartsWith("back"))
            {
                var args = Utils.SplitArgs(response, Utils.Brackets.ParenthesisOrNone, true);
                // With no arguments, the owning panel backs itself.
                _panelIDs = args.Length > 0 ? args : new[] {panelID};
            }
        }

        public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
        {
            string error = null;

            if (_panelIDs != null)
            {
                foreach (string panelRef in _panelIDs)
                {
                    // Each entry is resolved against the payload at execution time, so the same
                    // response can target different panels per call.
                    string panelID = Homebrew.Core.Utils.PrepareDataPath(panelRef, payload);

                    // The literal "active" is replaced by the ID of the current panel.
                    if (panelID == "active")
                    {
                        panelID = GARRAREX.Services.UIManager.HomebrewManager.GetCurrentPanelID();
                    }

                    // Targets are always looked up in the owner's bucket.
                    string panelReference = Utils.CreatePanelRef(_bucketName, panelID);
                    Panel_HomebrewMiniGame backPanel = GARRAREX.Services.UIManager.HomebrewManager.GetActivePanel(panelReference);

                    if (backPanel != null)
                    {
                        backPanel.TriggerBackButton();
                        LogService.Log(ZString.Format("Homebrew response back panel '{0}' by element '{1}'", panelID, elementID));
                    }
                    else
                    {
                        // Each failure overwrites error, so only the last failure is returned,
                        // while any earlier successes have already taken effect.
                        error = ZString.Format("Homebrew response failed to back panel '{0}' by element '{1}'", Utils.FetchPanelID(panelReference), elementID);
                        LogService.LogError(error);
                    }
                }
            }
            else
            {
                error = ZString.Format("Homebrew response failed to back panel '{0}' by element '{1}' with data bucket '{2}'", _response,
                    elementID, _bucketName);

                LogService.LogError(error);
            }

            return new ResponseResult {NotifyServer = false, Error = error};
        }
    }
}
