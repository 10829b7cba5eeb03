/*
 * Handles a "toggle_active" response. The constructor stores the split arguments as element IDs.
 * Execute looks up the loaded panel for the stored reference and flips each element's active state
 * through ToggleElementsActive. Failures are logged and returned as the error, and the server is
 * never notified.
 */
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using Homebrew.Panels;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class ToggleActive : IPanelResponse
    {
        private readonly string _panelRef;
        private readonly string _response;
        private readonly bool _valid;
        readonly List<string> _elements;
        
        public ToggleActive(string panelRef, string response)
        {
            _panelRef = panelRef;
            _response = response;
            var args = Utils.SplitArgs(_response);
            // Validity depends only on the prefix; the number of arguments is not checked.
            if (_response.StartsWith("toggle_active"))
            {
                _valid = true;
                // Every split argument becomes an element ID, in order.
                _elements = new List<string>(args);
            }
        }

        public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
        {
            string error = null;
            if (_valid)
            {
                // The panel is looked up on each Execute call, so a panel closed since
                // construction gives an error.
                var panel = UIManager.HomebrewManager.GetLoadedPanel(_panelRef);
                if (panel == null)
                {
                    error = ZString.Format("Homebrew response couldn't perform toggle_active response by element '{0}' as panel '{1}' was not found", elementID, Utils.FetchPanelID(_panelRef));
                    LogService.LogError(error);
                }
                else
                {
                    panel.ToggleElementsActive(_elements);
                    LogService.Log(ZString.Format("Homebrew response toggle_active '{0}' by element '{1}'", _response, elementID));
                }
            }
            else
            {
                error = ZString.Format("Homebrew response invalid toggle_active '{0}' by element '{1}'", _response, elementID);
                LogService.LogError(error);
            }

            return new ResponseResult {NotifyServer = false, Error = error};
        }
    }
}
