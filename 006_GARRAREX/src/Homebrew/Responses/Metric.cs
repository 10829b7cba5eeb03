/*
 * Turns a 'metric(...)' response string into an event name plus alternating key/value arguments,
 * then, on execution, builds a parameter dictionary and hands it with the event name to
 * MetricsManager.Lockwood. Values that are data paths are resolved against the panel's data bucket
 * at execution time, using the element ID, data path index and payload; other values are sent as
 * literal strings. It never asks for server notification.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using Homebrew.Core;
using Homebrew.Data;
using static GARRAREX.Services;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class Metric : IPanelResponse
    {
        readonly string _response;
        readonly string _bucketName;
        readonly string[] _keyValuePairs;
        readonly string _eventName;
        readonly bool _valid;

        public Metric(string panelRef, string response)
        {
            _response = response;
            _bucketName = Utils.FetchPanelBucketName(panelRef);

            // Without the 'metric' prefix, or with no arguments at all, _valid stays false and
            // Execute only logs and returns an error.
            if (response.StartsWith("metric"))
            {
                string[] args = Utils.SplitArgs(response, Utils.Brackets.ParenthesisOrNone);
                if (args.Length > 0)
                {
                    _eventName = args[0];
                    _valid = true;
                }

                // Everything after the event name is kept as a flat key, value, key, value
                // sequence.
                if (args.Length > 1)
                {
                    _keyValuePairs = new string[args.Length - 1];
                    Array.Copy(args, 1, _keyValuePairs, 0, args.Length - 1);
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
                    error = ZString.Format("Homebrew response couldn't perform debug response by element '{0}' as panel data bucket '{1}' was not found", elementID, _bucketName);
                    LogService.LogError(error);
                }
                else
                {
                    // Integer division drops an unpaired trailing key: for arguments 'evt,a,1,b'
                    // the array is [a,1,b], metricCount is 1 and only a=1 is sent.
                    int metricCount = _keyValuePairs != null ? _keyValuePairs.Length / 2 : 0;
                    Dictionary<string, object> metricParam = new Dictionary<string, object>();

                    for (int i = 0; i < metricCount * 2; i += 2)
                    {
                        string key = _keyValuePairs[i];
                        string value = _keyValuePairs[i + 1];


                        // A data path whose entry FindValidEntry cannot find leaves its key out of
                        // metricParam altogether.
                        if (Homebrew.Core.Utils.ValidDataPath(value))
                        {
                            string dataPath = Homebrew.Core.Utils.PrepareDataPath(Homebrew.Core.Utils.CleanDataPath(value, elementID, null, dataPathIndex), payload);
                            if (bucket.FindValidEntry(dataPath, out object outValue))
                            {
                                metricParam[key] = outValue;
                            }
                        }
                        else
                        {
                            metricParam[key] = value;
                        }
                    }

                    MetricsManager.Lockwood(_eventName, metricParam);
                }
            }
            else
            {
                error = ZString.Format("Homebrew response invalid move '{0}' by element '{1}'", _response, elementID);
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
