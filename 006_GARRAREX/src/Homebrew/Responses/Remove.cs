/*
 * Deletes entries from the owning panel's data bucket at the data paths listed in
 * "remove(path,path,...)". The constructor validates each path and cleans it with the panel ID.
 * Execute cleans it a second time with the triggering element and data path index, fills
 * placeholders from the payload, and removes the resulting key from the bucket found by name.
 */
using Cysharp.Text;
using Homebrew.Data;
using Homebrew.Core;
using GARRAREX;
using System.Collections.Generic;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class Remove : IPanelResponse
    {
        // remove(data_path,data_path,...)
        private readonly string _bucketName;
        private readonly string _response;
        /// <summary>
        /// Paths already cleaned with the panel ID; the element and index parts are applied on each
        /// call in Execute.
        /// </summary>
        private readonly List<string> _dataPaths = new List<string>();
        private readonly bool _valid;

        public Remove(string panelRef, string response)
        {
            _bucketName = Utils.FetchPanelBucketName(panelRef);
            _response = response;

            string[] args = Utils.SplitArgs(_response);
            // Arguments are split before the prefix check, but they are used only when the text
            // starts with "remove".
            if (!_response.StartsWith("remove"))
            {
                return;
            }

            _valid = true;

            var panelID = Utils.FetchPanelID(panelRef);
            foreach (var key in args)
            {
                // One invalid path marks the whole response invalid. Valid paths are still
                // collected, but Execute will not remove any of them.
                if (Homebrew.Core.Utils.ValidDataPath(key))
                {
                    var dataPath = Homebrew.Core.Utils.CleanDataPath(key, panelID: panelID);
                    _dataPaths.Add(dataPath);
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
                DataBucket bucket = GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);
                // The bucket is looked up by name on each call, so a bucket that is missing at
                // that moment yields an error and nothing is removed.
                if (bucket == null)
                {
                    error = ZString.Format("Homebrew response couldn't perform remove response by element '{0}' as panel data bucket '{1}' was not found", elementID, _bucketName);
                    LogService.LogError(error);
                }
                else
                {
                    foreach (var dataPath in _dataPaths)
                    {
                        // Second cleaning pass with the element ID and dataPathIndex, then payload
                        // substitution, giving the concrete key passed to bucket.Remove.
                        var path = Homebrew.Core.Utils.PrepareDataPath(Homebrew.Core.Utils.CleanDataPath(dataPath, elementID, dataPathIndex: dataPathIndex), payload);
                        bucket.Remove(path);
                    }

                    LogService.Log(ZString.Format("Homebrew response remove '{0}' by element '{1}'", _response, elementID));
                }
            }
            else
            {
                error = ZString.Format("Homebrew response invalid remove '{0}' by element '{1}'", _response, elementID);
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
