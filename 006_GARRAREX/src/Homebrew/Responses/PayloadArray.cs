/*
 * Reads selected fields from an array in the panel's data bucket into the payload. The first
 * argument is the array's data path, cleaned with the panel ID at construction; the remaining
 * arguments are the keys passed to ArrayFetch. On execution the path gets the element ID, data
 * path index and payload applied, and the fetched list is stored in the payload under a key
 * derived from the path.
 */
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using Homebrew.Core;
using Homebrew.Data;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class PayloadArray : IPanelResponse
    {
        readonly string _response;
        readonly string _bucketName;
        readonly string _arrayDataPathRoot;
        readonly string _arrayKey;
        readonly List<string> _keys = new List<string>();
        readonly bool _valid;

        public PayloadArray(string panelRef, string response)
        {
            _response = response;
            _bucketName = Utils.FetchPanelBucketName(panelRef);

            string[] args = Utils.SplitArgs(_response, Utils.Brackets.Parenthesis);
            // At least one argument, the array path, is required; with only that argument the key
            // list is empty.
            if (_response.StartsWith("payload_array") && args.Length > 0)
            {
                _valid = true;

                string panelID = Utils.FetchPanelID(panelRef);
                _arrayDataPathRoot = Homebrew.Core.Utils.CleanDataPath(args[0], null, panelID);
                for (int i = 1; i < args.Length; i++)
                {
                    _keys.Add(args[i]);
                }

                // The payload key comes from the construction-time path, before element, index and
                // payload substitution, so it is the same on every execution.
                _arrayKey = Utils.ExtractArrayKey(_arrayDataPathRoot);
            }
        }

        public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
        {
            string error = null;

            if (_valid)
            {
                DataBucket bucket = GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);

                if (bucket == null)
                {
                    error = ZString.Format("Homebrew response couldn't perform payload array response by element '{0}' as panel data bucket '{1}' was not found", elementID, _bucketName);
                    LogService.LogError(error);
                }
                else
                {
                    string dataPath = Homebrew.Core.Utils.PrepareDataPath(Homebrew.Core.Utils.CleanDataPath(_arrayDataPathRoot, elementID, null, dataPathIndex), payload);
                    // A missing array is an error rather than an empty list, so Process skips the
                    // later responses in the run.
                    if (bucket.HasArray(dataPath))
                    {
                        List<object> arrayFetch = bucket.ArrayFetch(dataPath, _keys);
                        // Overwrites any earlier payload value under the same key.
                        payload[_arrayKey] = arrayFetch;

                        LogService.Log(ZString.Format("Homebrew response payload array '{0}' by element '{1}'", _response, elementID));
                    }
                    else
                    {
                        error = ZString.Format("Homebrew response invalid payload array '{0}' by element '{1}' as array '{2}' does not exist", _response, elementID, dataPath);
                        LogService.LogError(error);
                    }
                }
            }
            else
            {
                error = ZString.Format("Homebrew response invalid payload array '{0}' by element '{1}'", _response, elementID);
                LogService.LogError(error);
            }

            return new ResponseResult
            {
                NotifyServer = false,
                Error = error,
            };
        }
    }
}
