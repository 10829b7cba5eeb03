/*
 * Builds and runs panel responses. ExtractAll turns a panel's raw response strings into
 * IPanelResponse objects, expanding '@responses/' references into the named group's responses and
 * substituting the panel data path, and Extract picks the concrete class from the keyword before
 * '('. Process executes a sequence in order against a shared payload, stopping at the first error
 * or Abort, and folds the results into one ResponseResult. ProcessPanelResponse and
 * ProcessPanelResponseListener are entry points that wrap Process with logging, and the first also
 * notifies the remote end.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using Homebrew.Core;
using Homebrew.Panels;

namespace Homebrew.Responses
{
    using Utils = Homebrew.Core.Utils;
    public static class PanelResponse
    {
        /// <summary>
        /// A response starting with this prefix names a group of responses rather than a single
        /// action.
        /// </summary>
        const string ResponsePrefix = "@responses/";

        public static void ProcessPanelResponse(IEnumerable<string> responses, string actionRef, string elementID, string panelRef, int dataPathIndex = -1, Dictionary<string, object> payload = null)
        {
            // Responses such as Payload write into this dictionary, so a null argument is replaced
            // by an empty one that lives for this call.
            payload = payload ?? new Dictionary<string, object>();

            ResponseResult result = Process(responses, elementID, panelRef, dataPathIndex, payload);

            if (result.Error != null)
            {
                LogService.LogError(result.Error);
            }

            // An error is reported to the remote end as well, inside the payload built by
            // CreateNotifyServerPayload; without an actionRef nothing is sent.
            if (result.NotifyServer || result.Error != null)
            {
                if (actionRef != null)
                {
                    Dictionary<string, object> remotePayload = Utils.CreateNotifyServerPayload(elementID, panelRef, result.Error, payload);
                    GARRAREX.Services.LifeClient.NotifyRemote(actionRef, remotePayload);
                }
            }
        }

        public static void ProcessPanelResponseListener(string responseListener, string panelRef)
        {
            // The listener name doubles as the element ID in messages, there is no data path index
            // (-1), a fresh payload is used and nothing is sent to the remote end.
            ResponseResult result = Process(new[] { ResponsePrefix + responseListener }, responseListener, panelRef, -1, new Dictionary<string, object>());

            if (result.Error != null)
            {
                LogService.LogError(result.Error);
            }
        }

        public static ResponseResult Process(string response, string panelRef)
        {
            // Splits on every comma without looking at parentheses, so this overload suits
            // responses whose arguments contain no commas; ExtractStr is the depth-aware splitter.
            return Process(response.Split(","), null, panelRef, -1, new Dictionary<string, object>());
        }

        public static ResponseResult Process(IEnumerable<string> responses, string elementID, string panelRef, int dataPathIndex, Dictionary<string, object> payload)
        {
            bool result = false;
            string error = null;

            // Looked up once; only '@responses/' entries use it, and they require GetLoadedPanel
            // to have found the panel.
            Panel_HomebrewMiniGame panel = GARRAREX.Services.UIManager.HomebrewManager.GetLoadedPanel(panelRef);
            ResponseAction responseAction = ResponseAction.Continue;
            foreach (string response in responses)
            {
                if (response.StartsWith(ResponsePrefix))
                {
                    string responseListener = response.Remove(0, ResponsePrefix.Length);
                    // An unknown group name ends processing with an error; responses that ran
                    // earlier keep their effects.
                    if (!panel.Responses.TryGetValue(responseListener, out List<IPanelResponse> responseList))
                    {
                        error = ZString.Format("Homebrew cannot find response '{0}' by element '{1}' in panel '{2}'", response, elementID, panel.PanelID);
                        break;
                    }

                    // Each response in the group runs in order, and the first error or Abort stops
                    // the group.
                    foreach (IPanelResponse r in responseList)
                    {
                        ResponseResult responseResult = r.Execute(payload, elementID, dataPathIndex);
                        if (responseResult.NotifyServer)
                        {
                            result = true;
                        }
                        if (responseResult.Error != null)
                        {
                            error = responseResult.Error;
                            break;
                        }
                        if (responseResult.Action == ResponseAction.Abort)
                        {
                            responseAction = ResponseAction.Abort;
                            break;
                        }
                    }

                    // These checks carry a break out of the inner loop to the outer one, so an
                    // error or Abort inside a group also skips every later entry.
                    if (error != null)
                    {
                        break;
                    }
                    if (responseAction == ResponseAction.Abort)
                    {
                        break;
                    }
                }
                else
                {
                    // Direct entries are parsed into a new response object on every call, while
                    // group entries come from the panel as IPanelResponse lists.
                    IPanelResponse iResponse = Extract(panelRef, response);
                    ResponseResult r = iResponse.Execute(payload, elementID, dataPathIndex);
                    if (r.NotifyServer)
                    {
                        result = true;
                    }
                    if (r.Error != null)
                    {
                        error = r.Error;
                        break;
                    }
                    if (r.Action == ResponseAction.Abort)
                    {
                        responseAction = ResponseAction.Abort;
                        break;
                    }
                }
            }

            // NotifyServer is true if any executed response requested it or any error occurred;
            // Action is Abort only when some response returned Abort.
            return new ResponseResult
            {
                NotifyServer = result || error != null,
                Error = error,
                Action = responseAction
            };
        }

        public static List<IPanelResponse> ExtractAll(string panelRef, string[] rawResponses, Dictionary<string, object> allRawResponses, string panelDataPath)
        {
            // A null array yields an empty list instead of reaching the loop.
            if (rawResponses == null)
            {
                LogService.LogError("Homebrew panel ignoring invalid response: " + panelRef);
                return new List<IPanelResponse>();
            }

            List<IPanelResponse> result = new List<IPanelResponse>(rawResponses.Length);
            foreach (string rawResponse in rawResponses)
            {
                if (rawResponse.StartsWith(ResponsePrefix))
                {
                    string key = rawResponse.Remove(0, ResponsePrefix.Length);
                    if (allRawResponses.TryGetValue(key, out object responses))
                    {
                        if (responses is string[] arrayResponses)
                        {
                            // The nested call gets the same panelDataPath, so '@panel/' inside a
                            // group resolves to the referencing panel.
                            List<IPanelResponse> arrayExtracted = ExtractAll(panelRef, arrayResponses, allRawResponses, panelDataPath);
                            result.AddRange(arrayExtracted);
                        }
                    }
                    else
                    {
                        LogService.LogError(ZString.Format("Homebrew panel '{0}' responses extraction failed to find key '{1}'", panelRef, key));
                    }
                }
                else
                {

                    // '@panel/' is substituted before Extract, so constructors see the final path
                    // text.
                    string response = CleanResponse(rawResponse, panelDataPath);
                    result.Add(Extract(panelRef, response));
                }
            }

            return result;
        }

        static string CleanResponse(string rawResponse, string panelDataPath)
        {
            return rawResponse.Replace("@panel/", panelDataPath);
        }

        public static string[] CleanResponses(string[] rawResponses, string panelDataPath)
        {
            // Returns a new array of the same length and leaves the input unchanged.
            string[] result = new string[rawResponses.Length];

            for (int i = 0; i < rawResponses.Length; i++)
            {
                result[i] = CleanResponse(rawResponses[i], panelDataPath);
            }

            return result;
        }

        static IPanelResponse Extract(string panelRef, string rawResponse)
        {
            IPanelResponse response;
            // The keyword is the text before the first '(' in lower case, so 'Copy_Strict(a,b)'
            // selects Copy with strict set and a bare 'nop' is matched whole. An unmatched keyword
            // falls to the default and builds an Error response.
            switch (rawResponse.Split('(')[0].ToLower())
            {
                case "close":
                    response = new Close(panelRef, rawResponse);
                    break;
                case "close_active":
                    response = new CloseActive();
                    break;
                case "close_all":
                    response = new CloseAll();
                    break;
                case "close_all_animate":
                    response = new CloseAllAnimate();
                    break;
                case "open":
                    response = new Open(panelRef, rawResponse);
                    break;
                case "back":
                    response = new Back(panelRef, rawResponse);
                    break;
                case "push":
                    response = new Push(panelRef, rawResponse);
                    break;
                case "push_all":
                    response = new PushAll(rawResponse);
                    break;
                case "pop":
                    response = new Pop();
                    break;
                case "pop_all":
                    response = new PopAll(rawResponse);
                    break;
                case "clear":
                    response = new Clear(rawResponse);
                    break;
                case "notify":
                    response = new Notify(panelRef);
                    break;
                case "set":
                    response = new Set(panelRef, rawResponse);
                    break;
                case "set_array":
                    response = new SetArray(panelRef, rawResponse);
                    break;
                case "copy":
                    response = new Copy(panelRef, rawResponse);
                    break;
                case "copy_strict":
                    response = new Copy(panelRef, rawResponse, true);
                    break;
                case "copy_array":
                    response = new CopyArray(panelRef, rawResponse);
                    break;
                case "copy_array_strict":
                    response = new CopyArray(panelRef, rawResponse, true);
                    break;
                case "move":
                    response = new Move(panelRef, rawResponse);
                    break;
                case "move_strict":
                    response = new Move(panelRef, rawResponse, true);
                    break;
                case "remove":
                    response = new Remove(panelRef, rawResponse);
                    break;
                case "if":
                    response = new If(panelRef, rawResponse);
                    break;
                // Both 'continue' and 'stop' build a Conditional, which gets the full raw string.
                case "continue":
                    response = new Conditional(panelRef, rawResponse);
                    break;
                case "stop":
                    response = new Conditional(panelRef, rawResponse);
                    break;
                case "set_active":
                    response = new SetActive(panelRef, rawResponse);
                    break;
                case "toggle_active":
                    response = new ToggleActive(panelRef, rawResponse);
                    break;
                case "payload":
                    response = new Payload(panelRef, rawResponse);
                    break;
                case "payload_array":
                    response = new PayloadArray(panelRef, rawResponse);
                    break;
                case "rem_payload":
                    response = new RemovePayload(panelRef, rawResponse);
                    break;
                case "bind":
                    response = new Bind(panelRef, rawResponse);
                    break;
                case "add":
                    response = new Add(panelRef, rawResponse);
                    break;
                case "multiply":
                    response = new Multiply(panelRef, rawResponse);
                    break;
                case "replace_data_path":
                    response = new ReplaceDataPath(panelRef, rawResponse);
                    break;
                case "nop":
                    response = new Nop();
                    break;
                case "debug":
                    response = new Debug(panelRef, rawResponse);
                    break;
                case "metric":
                    response = new Metric(panelRef, rawResponse);
                    break;
                case "spinner":
                    response = new Spinner(panelRef, rawResponse);
                    break;
                case "str_length":
                    response = new StringLength(panelRef, rawResponse);
                    break;
                case "loading_screen":
                    response = new LoadingScreen(panelRef, rawResponse);
                    break;
                default:
                    response = new Error(panelRef, rawResponse);
                    break;
            }

            return response;
        }

        // Split into sperate function to unit test
        public static string[] ExtractStr(string rawResponse)
        {
            // Splits a comma-separated response list while keeping commas inside a call together,
            // tracking parenthesis depth across pieces; all spaces are removed first, including
            // those inside arguments. Example: 'if(a,set(b,1)),nop' splits into 'if(a', 'set(b',
            // '1))', 'nop'; 'if(a' opens at depth 1, 'set(b' is appended at depth 2, '1))' brings
            // depth to 0 and ends with ')', so 'if(a,set(b,1))' is emitted, then 'nop' on its own.
            List<string> outList = new List<string>();
            string[] split = rawResponse.Replace(" ", "").Split(',');
            string tempString = "";

            bool breakOutOfString = false;
            int depth = 0;

            foreach (string str in split)
            {
                // Only a piece that opens a call while no call is open starts a new entry; a piece
                // such as 'set(b' inside an open call falls to the branch below.
                if (str.Contains("(") && !breakOutOfString)
                {
                    // If we have the first bit 
                    tempString = str;
                    depth = str.Count(c => c == '(') - str.Count(c => c == ')');
                    // A piece that opens and ends with ')' in one go, such as 'nop()', is emitted
                    // at once.
                    if (str.EndsWith(")"))
                    {
                        outList.Add(tempString);
                    }
                    else
                    {
                        breakOutOfString = true;
                    }
                    
                }
                else if (breakOutOfString)
                {
                    // We are inside the bunch of parameters
                    tempString += "," + str;
                    depth += str.Count(c => c == '(') - str.Count(c => c == ')');

                    // The call closes only when depth has returned to zero and the piece ends with
                    // ')'; a call still open at the end of the input is never added to the output.
                    if (str.EndsWith(")") && depth <= 0)
                    {
                        // Break out of the parameters
                        breakOutOfString = false;
                        outList.Add(tempString);
                    }
                    
                }
                else
                {
                    // Pieces without '(' outside a call, such as 'nop', pass through unchanged.
                    outList.Add(str);
                }
            }

            return outList.ToArray();
        }

    }
}
