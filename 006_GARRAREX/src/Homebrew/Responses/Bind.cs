/*
 * Parses a "bind" response into pairs of data path and binding key, and on execution binds each
 * key to its data path on the owning panel. Validation works like the add response: a wrong
 * prefix, an odd argument count or any invalid path leaves the response invalid. Execute then only
 * logs and returns an error. Paths are cleaned once with the panel ID when built, and again with
 * the element ID and data path index on each execution.
 */
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Panels;
using GARRAREX;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class Bind : IPanelResponse
    {
        /// <summary>
        /// Keyed by the second argument of each pair, with the first-pass cleaned path as the
        /// value. A key repeated in the response throws ArgumentException in the constructor.
        /// </summary>
        private readonly Dictionary<string, string> _bindings = new Dictionary<string, string>();
        private readonly string _panelRef;
        private readonly string _response;
        private readonly bool _valid;

        public Bind(string panelRef, string response)
        {
            _panelRef = panelRef;
            _response = response;

            var args = Utils.SplitArgs(_response, Utils.Brackets.Parenthesis, true);

            if (!_response.StartsWith("bind") || args.Length % 2 != 0)
            {
                return;
            }

            string panelID = Utils.FetchPanelID(panelRef);

            _valid = true;

            // Even indices hold data paths and odd indices hold binding keys, the reverse of the
            // dictionary's key and value order.
            for (var i = 0; i < args.Length; i += 2)
            {
                if (Homebrew.Core.Utils.ValidDataPath(args[i], false))
                {
                    string cleanDataPath = Homebrew.Core.Utils.CleanDataPath(args[i], null, panelID, -1);
                    _bindings.Add(args[i + 1], cleanDataPath);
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
                Panel_HomebrewMiniGame panel = GARRAREX.Services.UIManager.HomebrewManager.GetLoadedPanel(_panelRef);

                // The panel must be loaded. A missing panel yields an error before any binding is
                // made.
                if (panel == null)
                {
                    error = ZString.Format("Homebrew response couldn't perform bind response by element '{0}' as panel '{1}' was not found", elementID,
                        _panelRef);

                    LogService.LogError(error);
                }
                else
                {
                    foreach (KeyValuePair<string, string> pair in _bindings)
                    {
                        string cleanDataPath = Homebrew.Core.Utils.CleanDataPath(pair.Value, elementID, null, dataPathIndex);

                        panel.Bind(pair.Key, cleanDataPath);
                    }

                    LogService.Log(ZString.Format("Homebrew response bind '{0}' by element '{1}'", _response, elementID));
                }
            }
            else
            {
                error = ZString.Format("Homebrew response invalid bind '{0}' by element '{1}'", _response, elementID);

                LogService.LogError(error);
            }

            return new ResponseResult {NotifyServer = false, Error = error};
        }
    }
}
