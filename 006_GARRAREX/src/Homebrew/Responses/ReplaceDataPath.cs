/*
 * Rebinds one attribute of one element in a loaded panel to a different data path. The constructor
 * parses "replace_data_path(element, attribute, path)" and checks the path. Execute needs both the
 * owning panel's data bucket and the loaded panel. It builds the concrete path from the triggering
 * element, panel ID, data path index and payload, then hands it to the panel's
 * ReplaceAttributeBinding. Each missing piece yields its own error in ResponseResult.
 */
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using Homebrew.Panels;
using GARRAREX;
using System.Collections.Generic;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class ReplaceDataPath : IPanelResponse
    {
        // replace_data_path(my_element_id, attribute, data_path)
        private readonly string _panelRef;
        private readonly string _bucketName;
        private readonly string _panelID;
        private readonly string _response;
        private readonly bool _valid;
        /// <summary>
        /// Element whose binding is replaced. It differs from Execute's elementID parameter, which
        /// names the element that triggered the response.
        /// </summary>
        private readonly string _elementID;
        private readonly string _attribute;
        private readonly string _dataPath;

        public ReplaceDataPath(string panelRef, string response)
        {
            _panelRef = panelRef;
            _bucketName = Utils.FetchPanelBucketName(panelRef);
            _panelID = Utils.FetchPanelID(panelRef);
            _response = response;

            var args = Utils.SplitArgs(_response);
            // Exactly three arguments are required; two or four leave _valid false.
            if (_response.StartsWith("replace_data_path") && args.Length == 3)
            {
                _valid = true;
                _elementID = args[0];
                _attribute = args[1];
                _dataPath = args[2];

                // The element and attribute are not checked here. Only the data path is validated,
                // and an invalid path turns the response off again.
                if (!Homebrew.Core.Utils.ValidDataPath(_dataPath))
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
                // The bucket must exist before the panel is consulted; if the bucket is missing,
                // the panel is never looked up.
                DataBucket bucket = GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);
                if (bucket == null)
                {
                    error = ZString.Format("Homebrew response couldn't perform replace data path by element '{0}' as panel data bucket '{1}' was not found", elementID, _bucketName);
                    LogService.LogError(error);
                }
                else
                {
                    var panel = GARRAREX.Services.UIManager.HomebrewManager.GetLoadedPanel(_panelRef);
                    if (panel == null)
                    {
                        error = ZString.Format("Homebrew response couldn't perform replace_data_path response by element '{0}' as panel '{1}' was not found", elementID, Utils.FetchPanelID(_panelRef));
                        LogService.LogError(error);
                    }
                    else
                    {
                        // Cleaned with the triggering element, this panel's ID and the index, then
                        // filled from the payload, so a list item can bind the target to its own
                        // row.
                        var dataPath = Homebrew.Core.Utils.PrepareDataPath(Homebrew.Core.Utils.CleanDataPath(_dataPath, elementID, _panelID, dataPathIndex), payload);
                        // Returns false when the panel has no element named _elementID; the error
                        // message quotes that target name.
                        if (panel.ReplaceAttributeBinding(_elementID, _attribute, dataPath))
                        {
                            LogService.Log(ZString.Format("Homebrew response replace_data_path '{0}' by element '{1}'", _response, elementID));
                        }
                        else
                        {
                            error = ZString.Format("Homebrew response replace_data_path '{0}' failed to find element '{1}' by element '{2}'", _response, _elementID, elementID);
                            LogService.LogError(error);
                        }
                    }
                }
            }
            else
            {
                error = ZString.Format("Homebrew response invalid replace_data_path '{0}' by element '{1}'", _response, elementID);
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
