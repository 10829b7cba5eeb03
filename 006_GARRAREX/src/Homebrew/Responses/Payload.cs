/*
 * Copies key/value pairs from a 'payload(...)' response into the shared payload dictionary that
 * Process passes to every response in a run and that ProcessPanelResponse sends to the remote end.
 * Values that are data paths are read from the panel's data bucket at execution time; any other
 * value is stored as its literal text.
 */
using GARRAREX;
using Homebrew.Core;
using Homebrew.Data;
using System.Collections.Generic;
using Cysharp.Text;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class Payload : IPanelResponse
    {
        readonly string _response;
        readonly string _bucketName;
        readonly string _panelID;
        readonly Dictionary<string, object> _keyValues = new Dictionary<string, object>();
        readonly bool _valid;

        public Payload(string panelRef, string response)
        {
            _response = response;
            _bucketName = Utils.FetchPanelBucketName(panelRef);
            _panelID = Utils.FetchPanelID(panelRef);

            string[] args = Utils.SplitArgs(_response, Utils.Brackets.Parenthesis);
            // Arguments alternate key, value; an odd count leaves _valid false, and zero arguments
            // give a valid response that sets nothing.
            if (_response.StartsWith("payload") && args.Length % 2 == 0)
            {
                _valid = true;
                for (int i = 0; i < args.Length; i += 2)
                {
                    // Dictionary.Add throws ArgumentException if a key repeats within one
                    // response.
                    _keyValues.Add(args[i], args[i + 1]);
                }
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
                    error = ZString.Format("Homebrew response couldn't perform payload response by element '{0}' as panel data bucket '{1}' was not found", elementID, _bucketName);
                    LogService.LogError(error);
                }
                else
                {
                    foreach (KeyValuePair<string, object> value in _keyValues)
                    {
                        // Values come from SplitArgs, so each is a string here, and the data path
                        // test decides between bucket lookup and literal.
                        if (value.Value is string stringValue && Homebrew.Core.Utils.ValidDataPath(stringValue))
                        {
                            // This cleaning pass gets the panel ID and the element ID together,
                            // followed by the payload substitution in PrepareDataPath.
                            string dataPath = Homebrew.Core.Utils.PrepareDataPath(Homebrew.Core.Utils.CleanDataPath(stringValue, elementID, _panelID, dataPathIndex), payload);
                            bucket.FindValidEntry(dataPath, out object outValue);
                            // The payload key receives whatever FindValidEntry outputs for the
                            // path, and any existing value under that key is overwritten.
                            payload[value.Key] = outValue;
                        }
                        else
                        {
                            payload[value.Key] = value.Value;
                        }
                    }

                    LogService.Log(ZString.Format("Homebrew response payload '{0}' by element '{1}'", _response, elementID));
                }
            }
            else
            {
                error = ZString.Format("Homebrew response invalid payload '{0}' by element '{1}'", _response, elementID);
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
