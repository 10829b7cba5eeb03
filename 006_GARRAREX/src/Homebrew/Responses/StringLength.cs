/*
 * Handles a "str_length" response. The constructor checks that the response has two data-path
 * arguments and stores them cleaned. Execute then reads the first path from the panel's data
 * bucket and writes that string's length to the second path. Errors are logged and returned in the
 * result, which never asks for the server to be notified.
 */
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class StringLength : IPanelResponse
    {
        private readonly string _bucketName;
        private readonly string _response;
        private readonly string _inputDataPath;
        private readonly string _resultDataPath;
        /// <summary>
        /// True only for a response that starts with "str_length" and has exactly two arguments,
        /// both of which pass ValidDataPath.
        /// </summary>
        private readonly bool _valid;

        public StringLength(string panelRef, string response)
        {
            _bucketName = Utils.FetchPanelBucketName(panelRef);
            _response = response;

            var args = Utils.SplitArgs(_response);
            // Any other shape leaves _valid false, and Execute then reports the response as
            // invalid.
            if (_response.StartsWith("str_length") && args.Length == 2)
            {
                if (!Homebrew.Core.Utils.ValidDataPath(args[0]) || !Homebrew.Core.Utils.ValidDataPath(args[1]))
                {
                    LogService.LogError(ZString.Format("Homebrew response invalid str_length '{0}' expects data paths for arguments", _response));
                    return;
                }

                _inputDataPath = Homebrew.Core.Utils.CleanDataPath(args[0]);
                _resultDataPath = Homebrew.Core.Utils.CleanDataPath(args[1]);
                _valid = true;
            }
        }

        public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
        {
            string error = null;
            if (_valid)
            {
                // The bucket is looked up on each Execute call, not when the response is
                // constructed.
                var bucket = UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);
                if (bucket == null)
                {
                    error = ZString.Format("Homebrew response couldn't perform str_length response by element '{0}' as panel data bucket '{1}' was not found", elementID, _bucketName);
                    LogService.LogError(error);
                }
                else if ((bucket.GetEntry(_inputDataPath) ?? "") is string str)
                {
                    bucket.AddOrReplace(_resultDataPath, str.Length);
                    LogService.Log(ZString.Format("Homebrew response str_length '{0}' by element '{1}' set to {2}", _response, elementID, str.Length));
                }
                else
                {
                    error = ZString.Format("Homebrew response invalid str_length '{0}' by element '{1}' as first argument is not a string", _response, elementID);
                    LogService.LogError(error);
                }
            }
            else
            {
                error = ZString.Format("Homebrew response invalid str_length '{0}' by element '{1}'", _response, elementID);
                LogService.LogError(error);
            }

            return new ResponseResult {NotifyServer = false, Error = error};
        }
    }
}
