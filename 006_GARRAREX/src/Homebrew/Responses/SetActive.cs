/*
 * Shows or hides named elements of a loaded panel. The constructor parses
 * "set_active(name,bool,name,bool,...)" into a map from element name to state, once. Execute finds
 * the loaded panel by its reference and passes the whole map to SetElementsActive in a single
 * call.
 */
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Panels;
using GARRAREX;
using System.Collections.Generic;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class SetActive : IPanelResponse
    {
        // set_active(my_element_id, true/false)
        private readonly string _panelRef;
        private readonly string _response;
        private readonly bool _valid;
        private readonly Dictionary<string, bool> _elementStates = new Dictionary<string, bool>();

        public SetActive(string panelRef, string response)
        {
            _panelRef = panelRef;
            _response = response;

            var args = Utils.SplitArgs(response);
            // Names and states must pair up; an odd argument count leaves the response invalid
            // with an empty map.
            if (!response.StartsWith("set_active") || args.Length % 2 != 0)
            {
                return;
            }

            _valid = true;
            for (int i = 0; i < args.Length; i+=2)
            {
                var name = args[i];
                // Each state must convert to a bool. "set_active(title,true,icon,maybe)" stores
                // title but marks the response invalid because of "maybe".
                var state = Utils.ConvertStringValue(args[i + 1]);
                if (state is bool active)
                {
                    // Dictionary.Add throws on a repeated element name, so each name may appear
                    // only once per response.
                    _elementStates.Add(name, active);
                }
                else
                {
                    _valid = false;
                }
            }
        }

        public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
        {
            string error = null;
            if (_valid)
            {
                // The panel is looked up on each call, so a panel that is not loaded at that
                // moment produces an error and nothing changes.
                var panel = GARRAREX.Services.UIManager.HomebrewManager.GetLoadedPanel(_panelRef);
                if (panel == null)
                {
                    error = ZString.Format("Homebrew response couldn't perform set_active response by element '{0}' as panel '{1}' was not found", elementID, Utils.FetchPanelID(_panelRef));
                    LogService.LogError(error);
                }
                else
                {
                    panel.SetElementsActive(_elementStates);
                    LogService.Log(ZString.Format("Homebrew response set_active '{0}' by element '{1}'", _response, elementID));
                }
            }
            else
            {
                error = ZString.Format("Homebrew response invalid set_active '{0}' by element '{1}'", _response, elementID);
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
