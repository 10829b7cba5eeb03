/*
 * Writes the same field values into every item of an array held in the owning panel's data bucket.
 * The constructor takes the array's data path and field/value pairs from
 * "set_array(path,field,value,...)". Execute resolves the array path for the triggering element
 * and payload, then reads the item count from the array's count entry. For each index it stores or
 * removes every field.
 */
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using GARRAREX;
using System.Collections.Generic;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class SetArray : IPanelResponse
    {
        // set_array(data_path_to_array,key_value_ limited to 1 level deep,key_value_ limited to 1 level deep)
        private readonly string _bucketName;
        private readonly string _panelID;
        private readonly string _response;
        private readonly bool _valid;
        private readonly string _sourceDataPath;
        /// <summary>
        /// Field names mapped to values that are converted once at construction; substitutes are
        /// applied on each write.
        /// </summary>
        private readonly Dictionary<string, object> _keyValues = new Dictionary<string, object>();

        public SetArray(string panelRef, string response, bool isStrict = false)
        {
            _bucketName = Utils.FetchPanelBucketName(panelRef);
            _panelID = Utils.FetchPanelID(panelRef);
            _response = response;

            var args = Utils.SplitArgs(_response);
            // Requires the prefix, a valid array path and at least one field/value pair. The count
            // must be odd and above two, so "set_array(items,selected,false)" with three arguments
            // is the smallest accepted form.
            if (_response.StartsWith("set_array") && args.Length > 2 && args.Length % 2 == 1 && Homebrew.Core.Utils.ValidDataPath(args[0]))
            {
                _sourceDataPath = Homebrew.Core.Utils.CleanDataPath(args[0], panelID: _panelID);
                for (var a = 1; a < args.Length; a += 2)
                {
                    // Dictionary.Add throws on a repeated field name, so each field may be listed
                    // only once.
                    _keyValues.Add(args[a], Utils.ConvertStringValue(args[a + 1]));
                }

                _valid = true;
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
                    error = ZString.Format("Homebrew response couldn't perform set array response by element '{0}' as panel data bucket '{1}' was not found", elementID, _bucketName);
                    LogService.LogError(error);
                }
                else
                {
                    // The same two steps as the other responses: clean with the element and index,
                    // then fill placeholders from the payload.
                    var sourceArrayDataPath = Homebrew.Core.Utils.PrepareDataPath(Homebrew.Core.Utils.CleanDataPath(_sourceDataPath, elementID, dataPathIndex: dataPathIndex), payload);

                    // The item count is read from the array's own count entry. If that entry is
                    // missing, an error is logged and returned as Error.
                    var sourceArrayCountDataPath = Utils.PrepareArrayCountDataPath(sourceArrayDataPath);
                    if (bucket.FindValidEntry(sourceArrayCountDataPath, out int count))
                    {
                        // With a count of 0 nothing is written, yet success is still logged and no
                        // error is returned.
                        for (int i = 0; i < count; i++)
                        {
                            // Loop through each set item of the key-pair values
                            // adding them in one at a time
                            foreach (KeyValuePair<string, object> pair in _keyValues)
                            {
                                // Builds the path of field pair.Key inside item i of the resolved
                                // array.
                                var dataPath = Utils.CreateArrayDataPath(sourceArrayDataPath, i, pair.Key);
                                // A value that comes out null removes the field from that item
                                // instead of storing it.
                                var obj = Utils.ApplySubstitutes(pair.Value, elementID, _panelID, dataPathIndex);
                                if (obj == null)
                                {
                                    bucket.Remove(dataPath);
                                }
                                else
                                {
                                    bucket.AddOrReplace(dataPath, obj);
                                }
                            }
                        }

                        LogService.Log(ZString.Format("Homebrew response set array '{0}' by element '{1}'", _response, elementID));
                    }
                    else
                    {
                        error = ZString.Format("Homebrew response set array '{0}' by element '{1}' failed to find array: {2}", _response, elementID, sourceArrayDataPath);
                        LogService.LogError(error);
                    }
                }
            }
            else
            {
                error = ZString.Format("Homebrew response invalid set array '{0}' by element '{1}'", _response, elementID);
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
