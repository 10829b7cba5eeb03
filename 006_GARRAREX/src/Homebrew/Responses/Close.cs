/*
 * Builds a "close" response that hides one or more panels in the owning panel's data bucket.
 * Target IDs default to the owner's own ID. On each execution they are resolved against the
 * payload and turned into panel references with the owner's bucket name before being hidden.
 */
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using GARRAREX;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class Close : IPanelResponse
    {
        private readonly string _bucketName;
        /// <summary>
        /// Null when the prefix is missing, which makes Execute return an error.
        /// </summary>
        private readonly string[] _panelIDs;
        private readonly string _response;

        public Close(string panelRef, string response)
        {
            _response = response;

            string panelID = Utils.FetchPanelID(panelRef);
            _bucketName = Utils.FetchPanelBucketName(panelRef);

            if (response.StartsWith("close"))
            {
                var args = Utils.SplitArgs(response, Utils.Brackets.ParenthesisOrNone, true);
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
                    string panelID = Homebrew.Core.Utils.PrepareDataPath(panelRef, payload);

                    string panelReference = Utils.CreatePanelRef(_bucketName, panelID);

                    // HidePanel returns the closed panel's ID, or null, which is counted as a
                    // failure.
                    string closedPanelID = GARRAREX.Services.UIManager.HomebrewManager.HidePanel(panelReference);
                    
                    // Close Panel
                    if (closedPanelID != null)
                    {
                        LogService.Log(ZString.Format("Homebrew response closed panel '{0}' by element '{1}'", closedPanelID, elementID));
                    }
                    else
                    {
                        // Later failures overwrite earlier ones, so only the last error is
                        // returned.
                        error = ZString.Format("Homebrew response failed to close panel '{0}' by element '{1}'", Utils.FetchPanelID(panelReference), elementID);
                        LogService.LogError(error);
                    }
                }
            }
            else
            {
                error = ZString.Format("Homebrew response failed to close panel '{0}' by element '{1}' with data bucket '{2}'", _response,
                    elementID, _bucketName);

                LogService.LogError(error);
            }

            // The server is notified even when an error occurred.
            return new ResponseResult {NotifyServer = true, Error = error};
        }
    }
}
