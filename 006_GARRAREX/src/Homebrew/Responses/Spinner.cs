/*
 * Starts or stops a keyed loading spinner on a loaded panel. The constructor parses
 * "spinner(start|stop, text_path, key)", in which only the command is required. Execute finds the
 * panel. For start, it can read the spinner text from the owning panel's data bucket before
 * calling PushSpinner. For stop, it calls PopSpinner with the key, so a start and its matching
 * stop must use the same key.
 */
using Cysharp.Text;
using Homebrew.Core;
using GARRAREX;
using System;
using System.Collections.Generic;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public class Spinner : IPanelResponse
    {
        // spinner(start/stop,data_path,key)
        private readonly string _panelRef;
        private readonly string _bucketName;
        private readonly string _response;
        private readonly string _textDatapath;
        private readonly bool _valid;
        private readonly bool _isStart;
        private readonly string _key;

        private const string StartCmd = "start";
        private const string StopCmd = "stop";
        /// <summary>
        /// Key used when none is given, so unkeyed start and stop responses share one spinner.
        /// </summary>
        private const string KeyDefault = "homebrew_response";

        public Spinner(string panelRef, string response)
        {
            _panelRef = panelRef;
            _bucketName = Utils.FetchPanelBucketName(panelRef);
            _response = response;

            var args = Utils.SplitArgs(_response);
            if (_response.StartsWith("spinner") && args.Length > 0)
            {
                _valid = true;

                var command = args[0];
                // Only the exact words "start" and "stop" are accepted; anything else logs an
                // error and makes the response invalid.
                if (command == StartCmd)
                {
                    _isStart = true;
                }
                else if (command != StopCmd)
                {
                    LogService.LogError(ZString.Format("Homebrew response spinner '{0}' requires 'start' or 'stop' command", _response));
                    _valid = false;
                }

                if (args.Length >= 2)
                {
                    _textDatapath = args[1];
                }

                // A key is read only when exactly three arguments are present; one, two, or more
                // than three arguments fall back to KeyDefault.
                _key = args.Length == 3 ? args[2] : KeyDefault;
            }
        }

        public ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex)
        {
            string error = null;
            if (_valid)
            {
                var panel = GARRAREX.Services.UIManager.HomebrewManager.GetLoadedPanel(_panelRef);
                if (panel == null)
                {
                    error = ZString.Format("Homebrew response couldn't perform add response by element '{0}' as panel '{1}' was not found", elementID, _panelRef);
                    LogService.LogError(error);
                }
                else if (_isStart)
                {
                    // Stays empty unless a text path is given and found in the bucket.
                    string text = "";
                    if (_textDatapath != null)
                    {
                        var bucket = GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);

                        // A missing bucket sets Error, but the spinner is still pushed, with empty
                        // text.
                        if (bucket == null)
                        {
                            error = ZString.Format("Homebrew response couldn't perform spinner response by element '{0}' as panel data bucket '{1}' was not found", elementID, _bucketName);
                            LogService.LogError(error);
                        }
                        else
                        {
                            // Cleaned with the triggering element and index before the entry is
                            // read from the bucket.
                            var path = Homebrew.Core.Utils.CleanDataPath(_textDatapath, elementID, dataPathIndex: dataPathIndex);
                            var result = bucket.GetEntry(path);
                            // A missing entry causes only a warning; the spinner still appears,
                            // with empty text.
                            if (result != null)
                            {
                                text = Convert.ToString(result);
                            }
                            else
                            {
                                LogService.LogWarning(ZString.Format("Homebrew response spinner '{0}' by element '{1}' cannot find datapath '{2}'", _response, elementID, path));
                            }
                        }
                    }

                    panel.PushSpinner(_key, text);
                }
                else
                {
                    // Stop ignores any text path and pops by key alone.
                    panel.PopSpinner(_key);
                }
                
            }
            else
            {
                error = ZString.Format("Homebrew response invalid spinner '{0}' by element '{1}'", _response, elementID);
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
