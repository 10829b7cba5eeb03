/*
 * Parses an "add" response into pairs of data path and numeric amount when it is built. On
 * execution it adds each amount to the matching entry in the panel's data bucket. Parsing happens
 * once in the constructor. Execute reuses the stored pairs and first checks that the panel and its
 * bucket exist, changing nothing if either is missing. Any parse problem marks the whole response
 * invalid, so Execute then changes nothing and returns an error. The result never asks for a
 * server notification.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class Add : IPanelResponse
    {
        private readonly string _bucketName;
        /// <summary>
        /// Keyed by the data path after its first cleaning pass. A response that names the same
        /// path twice throws ArgumentException from Dictionary.Add in the constructor.
        /// </summary>
        private readonly Dictionary<string, float> _dataPathValues = new Dictionary<string, float>();
        private readonly string _panelRef;
        private readonly string _response;
        /// <summary>
        /// Stays false unless the prefix check and the argument count check pass and every data
        /// path validates.
        /// </summary>
        private readonly bool _valid;

        public Add(string panelRef, string response)
        {
            _bucketName = Utils.FetchPanelBucketName(panelRef);
            _panelRef = panelRef;
            _response = response;

            var args = Utils.SplitArgs(_response, Utils.Brackets.Parenthesis, true);

            // Arguments must come in pairs, path then amount. An odd count, for example three
            // arguments, is rejected here and leaves _valid false with no pairs stored.
            if (!_response.StartsWith("add") || args.Length % 2 != 0)
            {
                return;
            }

            string panelID = Utils.FetchPanelID(panelRef);

            _valid = true;

            // An invalid path clears _valid but the loop keeps going, so later valid pairs are
            // still stored even though Execute will ignore them all.
            for (var i = 0; i < args.Length; i += 2)
            {
                // Make sure data path is valid...
                if (Homebrew.Core.Utils.ValidDataPath(args[i], false))
                {
                    // The first cleaning pass uses only the panel ID, with index -1. The element
                    // ID and data path index are applied later, in Execute.
                    string cleanDataPath = Homebrew.Core.Utils.CleanDataPath(args[i], null, panelID, -1);
                    // Parsed with the invariant culture; a non-numeric amount throws FormatException
                    // in the constructor.
                    float value = Convert.ToSingle(args[i + 1], CultureInfo.InvariantCulture);
                    _dataPathValues.Add(cleanDataPath, value);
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
                if (GARRAREX.Services.UIManager.HomebrewManager.GetLoadedPanel(_panelRef) == null)
                {
                    error = ZString.Format("Homebrew response couldn't perform add response by element '{0}' as panel '{1}' was not found", elementID,
                        _panelRef);

                    GARRAREX.LogService.LogError(error);
                }
                else
                {
                    DataBucket thisBucket = GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);

                    if (thisBucket == null)
                    {
                        error = ZString.Format(
                            "Homebrew response couldn't perform add response by element '{0}' as panel data bucket '{1}' was not found",
                            elementID, _bucketName);

                        GARRAREX.LogService.LogError(error);
                    }
                    else
                    {
                        foreach (KeyValuePair<string, float> pair in _dataPathValues)
                        {
                            // The second cleaning pass adds the calling element's ID and data path
                            // index, so one stored pair can target a different entry per element
                            // or index.
                            string cleanDataPath = Homebrew.Core.Utils.CleanDataPath(pair.Key, elementID, null, dataPathIndex);

                            object current = thisBucket.GetEntry(cleanDataPath);

                            // A missing entry counts as zero, so the new value is just the amount:
                            // for an amount of 2.5 the entry becomes 2.5.
                            if (current == null)
                            {
                                current = 0;
                                GARRAREX.LogService.LogWarning(ZString.Format("Homebrew response add '{0}' by element '{1}' cannot find datapath '{2}': initial value set to 0",
                                    _response, elementID, cleanDataPath));
                            }

                            float currentValue = Convert.ToSingle(current);

                            // Worked example: an entry holding 3 with an amount of 2.5 becomes 5.5
                            // as a float, replacing whatever type was stored there before.
                            thisBucket.AddOrReplace(cleanDataPath, currentValue + pair.Value);
                        }

                        GARRAREX.LogService.Log(ZString.Format("Homebrew response add '{0}' by element '{1}'", _response, elementID));
                    }
                }
            }
            else
            {
                error = ZString.Format("Homebrew response invalid add '{0}' by element '{1}'", _response, elementID);

                GARRAREX.LogService.LogError(error);
            }

            // Error stays null on success, so callers can tell the outcomes apart by Error alone.
            return new ResponseResult {NotifyServer = false, Error = error};
        }
    }
}
