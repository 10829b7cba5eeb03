/*
 * Pushes one or more panels onto the panel stack, all resolved in the data bucket of the panel
 * that owns the response. The constructor splits "push(...)" into panel IDs once. Execute fills
 * each ID from the payload, builds a panel reference with the owner's bucket name, and pushes it
 * through HomebrewManager.
 */
using Cysharp.Text;
using Homebrew.Core;
using GARRAREX;
using System.Collections.Generic;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class Push : IPanelResponse
    {
        /* push(panel_id,panel_id) */
        private readonly string _response;
        /// <summary>
        /// Bucket name taken from the owning panel reference; every pushed panel reuses it.
        /// </summary>
        private readonly string _bucketName;
        private readonly string[] _panelIDs;

        public Push(string panelRef, string response)
        {
            _response = response;

            var panelID = Utils.FetchPanelID(panelRef);
            _bucketName = Utils.FetchPanelBucketName(panelRef);

            if (response.StartsWith("push"))
            {
                var ids = Utils.SplitArgs(response, Utils.Brackets.ParenthesisOrNone);
                // With no arguments the owning panel's own ID is used, so a bare "push" pushes the
                // current panel.
                _panelIDs = ids.Length > 0 ? ids : new[] { panelID };
            }
        }

        public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
        {
            string error = null;
            // A null list means the response text did not start with "push".
            if (_panelIDs != null)
            {
                foreach (var id in _panelIDs)
                {
                    // IDs may hold data-path placeholders that are filled from the payload at run
                    // time, so one response can push different panels.
                    var newPanelID = Homebrew.Core.Utils.PrepareDataPath(id, payload);
                    var newPanelRef = Utils.CreatePanelRef(_bucketName, newPanelID);
                    if (GARRAREX.Services.UIManager.HomebrewManager.PushPanelStack(newPanelRef))
                    {
                        LogService.Log(ZString.Format("Homebrew response push panel '{0}' by element '{1}'",
                            newPanelID, elementID));
                    }
                    else
                    {
                        // A failure does not stop the loop, so later panels are still pushed, and
                        // Error holds only the message of the last failure.
                        error = ZString.Format("Homebrew response failed to push panel '{0}' by element '{1}'",
                            Utils.FetchPanelID(newPanelRef), elementID);
                        LogService.LogError(error);
                    }
                }
            }
            else
            {
                error = ZString.Format("Homebrew response failed to back panel '{0}' by element '{1}' with data bucket '{2}'", _response, elementID, _bucketName);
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
