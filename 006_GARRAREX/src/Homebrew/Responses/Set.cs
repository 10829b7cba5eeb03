/*
 * Writes values into the owning panel's data bucket at data paths given in pairs, as in
 * "set(path,value,path,value,...)". The constructor validates each path, converts each literal
 * value once, and stores the results as PathValuePair items. Execute resolves each path for the
 * triggering element and payload, then stores the value, or removes the entry when the value ends
 * up null. A value written as {key} is read from the payload at run time instead of being
 * converted up front.
 */
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using GARRAREX;
using System.Collections.Generic;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class Set : IPanelResponse
    {
        // set(data_path,value)
        private readonly string _panelID;
        private readonly string _bucketName;
        private readonly string _response;
        private readonly bool _valid;
        private readonly List<PathValuePair> _pathValues = new List<PathValuePair>();

        public Set(string panelRef, string response)
        {
            _panelID = Utils.FetchPanelID(panelRef);
            _bucketName = Utils.FetchPanelBucketName(panelRef);
            _response = response;

            var args = Utils.SplitArgs(_response);
            // Arguments must come in path/value pairs; an odd count leaves the response invalid
            // with nothing parsed.
            if (!_response.StartsWith("set") || args.Length % 2 != 0)
            {
                return;
            }

            _valid = true;
            var panelID = Utils.FetchPanelID(panelRef);
            for (var a = 0; a < args.Length; a += 2)
            {
                // The loop stops after the first failing pair, and the response stays invalid, so
                // Execute only reports an error.
                if (!_valid)
                {
                    break;
                }

                int b = a + 1;

                _valid = Homebrew.Core.Utils.ValidDataPath(args[a]);
                var dataPath = _valid ? Homebrew.Core.Utils.CleanDataPath(args[a], panelID: panelID) : null;
                // Values starting with "{" stay raw strings to be looked up in the payload later;
                // all others are converted now by ConvertStringValue.
                var path = args[b].StartsWith("{")
                    ? args[b]
                    : Utils.ConvertStringValue(args[b]);
                
                // A null conversion is accepted only when the text was exactly "nil", so a null
                // value keeps its meaning of "delete this entry".
                if (path != null || args[b] == "nil")
                {
                    var obj = new PathValuePair(dataPath, path);
                    _pathValues.Add(obj);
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
                if (bucket == null)
                {
                    error = ZString.Format("Homebrew response couldn't perform set response by element '{0}' as panel data bucket '{1}' was not found", elementID, _bucketName);
                    LogService.LogError(error);
                }
                else
                {
                    foreach (var pathValue in _pathValues)
                    {
                        var path = Homebrew.Core.Utils.PrepareDataPath(Homebrew.Core.Utils.CleanDataPath(pathValue.DataPath, elementID, dataPathIndex: dataPathIndex), payload);

                        object obj;
                        if (pathValue.Value is string pathString && pathString.StartsWith("{"))
                        {
                            // Drops the first and last characters: "{score}" becomes the payload
                            // key "score".
                            var payloadKey = pathString.Substring(1, pathString.Length - 2);
                            // When the key is absent, TryGetValue leaves obj null, so after the
                            // logged error the entry at path is removed rather than set.
                            if (!payload.TryGetValue(payloadKey, out obj))
                            {
                                LogService.LogError(ZString.Format("Homebrew response set '{0}' by element '{1}' couldn't find payload key '{2}'", _response, elementID, payloadKey));
                            }
                        }
                        else
                        {
                            // Literal values pass through ApplySubstitutes with the element, panel
                            // ID and index before being stored.
                            obj = Utils.ApplySubstitutes(pathValue.Value, elementID, _panelID, dataPathIndex);
                        }

                        // Null means remove, so "set(a,nil)" deletes entry a from the bucket.
                        if (obj == null)
                        {
                            bucket.Remove(path);
                        }
                        else
                        {
                            bucket.AddOrReplace(path, obj);
                        }
                    }

                    LogService.Log(ZString.Format("Homebrew response set '{0}' by element '{1}'", _response, elementID));
                }
            }
            else
            {
                error = ZString.Format("Homebrew response invalid set '{0}' by element '{1}'", _response, elementID);
                LogService.LogError(error);
            }

            return new ResponseResult()
            {
                NotifyServer = false,
                Error = error,
            };
        }

        /// <summary>
        /// One parsed pair: the panel-cleaned data path and either the converted value or the raw
        /// "{key}" string.
        /// </summary>
        private struct PathValuePair
        {
            public readonly string DataPath;
            public readonly object Value;

            public PathValuePair(string dataPath, object value)
            {
                DataPath = dataPath;
                Value = value;
            }
        }
    }
}
