/*
 * Parses 'move(...)' into source/destination data path pairs and, when executed, calls
 * DataBucket.Move for each pair on the panel's bucket, passing the strict flag that
 * PanelResponse.Extract sets for 'move_strict'. Paths are cleaned twice: the constructor supplies
 * the panel ID, Execute supplies the element ID and data path index and then lets PrepareDataPath
 * apply the payload. No result ever requests server notification.
 */
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using Homebrew.Core;
using Homebrew.Data;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class Move : IPanelResponse
    {
        readonly string _bucketName;
        readonly string _response;
        readonly Dictionary<string, string> _dataPaths = new Dictionary<string, string>();
        readonly bool _isStrict;
        readonly bool _valid;

        public Move(string panelRef, string response, bool isStrict = false)
        {
            _bucketName = Utils.FetchPanelBucketName(panelRef);
            _response = response;

            // Arguments must come in pairs, so an odd count leaves _valid false; zero arguments
            // pass this check and give a valid move with nothing to do.
            string[] args = Utils.SplitArgs(_response, Utils.Brackets.Parenthesis);
            if (!_response.StartsWith("move") || args.Length % 2 != 0)
                return;

            _valid = true;
            string panelID = Utils.FetchPanelID(panelRef);

            for (int i = 0; i < args.Length; i+=2)
            {
                int j = i + 1;
                // Both sides of every pair must be data paths; one bad pair marks the whole
                // response invalid, but the loop still records the remaining pairs.
                if (Homebrew.Core.Utils.ValidDataPath(args[i]) && Homebrew.Core.Utils.ValidDataPath(args[j]))
                {
                    string dataPath1 = Homebrew.Core.Utils.CleanDataPath(args[i], null, panelID);
                    string dataPath2 = Homebrew.Core.Utils.CleanDataPath(args[j], null, panelID);
                    // Keyed by source path, so a repeated source keeps only its last destination.
                    _dataPaths[dataPath1] = dataPath2;
                }
                else
                {
                    _valid = false;
                }
            }

            _isStrict = isStrict;
        }

        public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
        {
            string error = null;

            if (_valid)
            {
                DataBucket bucket = GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);

                if (bucket == null)
                {
                    error = ZString.Format("Homebrew response couldn't perform move response by element '{0}' as panel data bucket '{1}' was not found", elementID, _bucketName);
                    LogService.LogError(error);
                }
                else
                {
                    // Pairs run in dictionary enumeration order, and each Move sees the bucket as
                    // the previous one left it.
                    foreach (KeyValuePair<string, string> dataPath in _dataPaths)
                    {
                        string dataPath1 = Homebrew.Core.Utils.PrepareDataPath(Homebrew.Core.Utils.CleanDataPath(dataPath.Key, elementID, null, dataPathIndex), payload);
                        string dataPath2 = Homebrew.Core.Utils.PrepareDataPath(Homebrew.Core.Utils.CleanDataPath(dataPath.Value, elementID, null, dataPathIndex), payload);
                        bucket.Move(dataPath1, dataPath2, _isStrict);
                    }

                    LogService.Log(ZString.Format("Homebrew response move '{0}' by element '{1}'", _response, elementID));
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
