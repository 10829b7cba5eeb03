/*
 * Opens one or more panels named in an 'open(...)' response, resolving each name against the
 * payload and pairing it with the current panel's bucket name via CreatePanelRef before calling
 * HomebrewManager.OpenPanel. When SplitArgs yields no arguments, the current panel's own ID is
 * used.
 */
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using Homebrew.Core;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class Open : IPanelResponse
    {
        readonly string _bucketName;
        readonly string _response;
        readonly string[] _panelIDs;

        public Open(string panelRef, string response)
        {
            string currentPanelID = Utils.FetchPanelID(panelRef);
            _bucketName = Utils.FetchPanelBucketName(panelRef);
            _response = response;
            // Without the 'open' prefix _panelIDs stays null, which Execute reports as an error.
            if (_response.StartsWith("open"))
            {
                string[] args = Utils.SplitArgs(_response);
                _panelIDs = args.Length > 0 ? args : new[] { currentPanelID };
            }
        }

        public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
        {
            string error = null;
            if (_panelIDs != null)
            {
                // A failed open sets error but does not stop the loop, so later panels are still
                // opened and the last failure's message is returned.
                foreach (string panelID in _panelIDs)
                {
                    string panelIDToOpen = Homebrew.Core.Utils.PrepareDataPath(panelID, payload);
                    if(GARRAREX.Services.UIManager.HomebrewManager.OpenPanel(Homebrew.Core.Utils.CreatePanelRef(_bucketName, panelIDToOpen)))
                    {
                        LogService.Log(ZString.Format("Homebrew response opened panel '{0}' by element '{1}'", panelID, elementID));
                    }
                    else
                    {
                        // The message shows the whole response string rather than the single panel
                        // ID.
                        error = ZString.Format("Homebrew response failed to open panel '{0}' by element '{1}' with data bucket '{2}'", _response, elementID, _bucketName);
                        LogService.LogError(error);
                    }
                }
                
            }
            else
            {
                error = ZString.Format("Homebrew response failed to open panel '{0}' by element '{1}' with data bucket '{2}'", _response, elementID, _bucketName);
                LogService.LogError(error);
            }

            return new ResponseResult
            {
                NotifyServer = false,
                Error = error
            };
        }
    }
}
