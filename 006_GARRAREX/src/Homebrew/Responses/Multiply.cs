/*
 * Parses 'multiply(...)' into pairs of a data path and a numeric factor, and on execution
 * multiplies each path's current bucket entry by its factor and writes the product back. Execute
 * first requires the panel to be loaded and its data bucket to exist; either failure yields an
 * error result. Factors are parsed once at construction, so bad numbers surface then rather than
 * at execution.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Cysharp.Text;
using GARRAREX;
using Homebrew.Core;
using Homebrew.Data;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class Multiply : IPanelResponse
    {
        readonly string _bucketName;
        readonly string _panelRef;
        readonly string _response;
        readonly Dictionary<string, float> _dataPathValues = new Dictionary<string, float>();
        readonly bool _valid;

        public Multiply(string panelRef, string response)
        {
            _bucketName = Utils.FetchPanelBucketName(panelRef);
            _panelRef = panelRef;
            _response = response;

            string[] args = Utils.SplitArgs(_response, Utils.Brackets.Parenthesis);
            // Arguments alternate path, factor; an odd count or a missing 'multiply' prefix leaves
            // _valid false.
            if (!_response.StartsWith("multiply") || args.Length % 2 != 0)
            {
                return;
            }

            string panelID = Utils.FetchPanelID(panelRef);

            _valid = true;
            for (int i = 0; i < args.Length; i += 2)
            {
                // A non-path in a path slot marks the response invalid, and its factor is not
                // parsed.
                if (Homebrew.Core.Utils.ValidDataPath(args[i]))
                {
                    string dataPath = Homebrew.Core.Utils.CleanDataPath(args[i], null, panelID);
                    // Convert.ToSingle parses with the invariant culture and throws FormatException
                    // on non-numeric text, during construction.
                    float multiplicator = Convert.ToSingle(args[i + 1], CultureInfo.InvariantCulture);
                    // Dictionary.Add throws ArgumentException if the same cleaned path appears
                    // twice.
                    _dataPathValues.Add(dataPath, multiplicator);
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
                // The loaded panel is checked before the bucket, so a missing panel reports the
                // panel reference, not the bucket name.
                if (GARRAREX.Services.UIManager.HomebrewManager.GetLoadedPanel(_panelRef) == null)
                {
                    error = ZString.Format("Homebrew response couldn't perform multiply response by element '{0}' as panel '{1}' was not found", elementID, _panelRef);
                    LogService.LogError(error);
                }
                else
                {
                    DataBucket bucket = GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);
                    if (bucket == null)
                    {
                        error = ZString.Format("Homebrew response couldn't perform copy response by element '{0}' as panel data bucket '{1}' was not found", elementID, _bucketName);
                        LogService.LogError(error);
                    }
                    else
                    {
                        foreach (KeyValuePair<string, float> dataPath in _dataPathValues)
                        {
                            // Only the element ID and data path index are applied here; the path
                            // was already cleaned with the panel ID at construction.
                            string source = Homebrew.Core.Utils.CleanDataPath(dataPath.Key, elementID, null, dataPathIndex);
                            object value = bucket.GetEntry(source);
                            // A missing entry counts as 0, so the stored result becomes 0 whatever
                            // the factor, and a warning is logged.
                            if (value == null)
                            {
                                value = 0;
                                LogService.LogWarning(ZString.Format(
                                    "Homebrew response multiply '{0}' by element '{1}' cannot find datapath '{2}': initial value set to 0",
                                    _response, elementID, source));
                            }
                            // The product is always stored as a float: an entry of 3 with factor
                            // 2.5 is replaced by 7.5f.
                            float valueFloat = Convert.ToSingle(value);
                            bucket.AddOrReplace(source, valueFloat * dataPath.Value);
                        }

                        LogService.Log(ZString.Format("Homebrew response multiply '{0}' by element '{1}'", _response, elementID));
                    }
                }
            }
            else
            {
                error = ZString.Format("Homebrew response invalid multiply '{0}' by element '{1}'", _response, elementID);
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
