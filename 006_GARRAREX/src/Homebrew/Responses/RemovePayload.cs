/*
 * Removes named keys from the payload dictionary handed to Execute, so later readers of that same
 * dictionary no longer see them. The constructor records the keys from "rem_payload(key,...)".
 * Execute checks that the owning panel's data bucket exists and then deletes each key from the
 * payload.
 */
using Cysharp.Text;
using Homebrew.Core;
using GARRAREX;
using System.Collections.Generic;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class RemovePayload : IPanelResponse
    {
        // rem_payload(key,key,...)
        private readonly string _response;
        private readonly string _bucketName;
        private readonly bool _valid;
        /// <summary>
        /// Stays null when the text does not start with "rem_payload"; Execute reads it only when
        /// _valid is true.
        /// </summary>
        private readonly List<string> _keys;

        public RemovePayload(string panelRef, string response)
        {
            _response = response;
            _bucketName = Utils.FetchPanelBucketName(panelRef);

            if (_response.StartsWith("rem_payload"))
            {
                _valid = true;
                var keys = Utils.SplitArgs(_response);
                _keys = new List<string>(keys);
            }
        }

        public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
        {
            string error = null;
            if (_valid)
            {
                var bucket = GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);
                // The bucket must exist for the removal to run, even though the keys are removed
                // only from payload and never from the bucket.
                if (bucket == null)
                {
                    error = ZString.Format("Homebrew response couldn't perform rem_payload response by element '{0}' as panel data bucket '{1}' was not found", elementID, _bucketName);
                    LogService.LogError(error);
                }
                else
                {
                    foreach (var key in _keys)
                    {
                        // Dictionary.Remove returns false for an absent key without throwing, so
                        // listing a key the payload lacks changes nothing.
                        payload.Remove(key);
                    }

                    LogService.Log(ZString.Format("Homebrew response rem_payload '{0}' by element '{1}'", _response, elementID));
                }
            }
            else
            {
                error = ZString.Format("Homebrew response invalid rem_payload '{0}' by element '{1}'", _response, elementID);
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
