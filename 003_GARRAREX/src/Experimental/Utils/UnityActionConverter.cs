/*
 * Builds an event callback from stored action descriptions. DecodeType collects the action
 * dictionaries once, at decode time. The returned closure runs each time it is invoked: for every
 * action it copies the payload, writes that action's parameters over the copy, and sends the
 * result under the action's uri.
 */
using System;
using System.Collections.Generic;
using GARRAREX;
using UnityEngine.Events;

namespace Experimental.Utils
{
    /// <summary>
    /// Turns an action entry ({ "uri", "parameter" }, or a list of them) into a UnityAction that
    /// fires each action with the parameters merged over the payload. With a local event handler
    /// the actions go to it; otherwise to the data-binding service's event listeners.
    /// </summary>
    public class UnityActionConverter : DataTypeConverter<UnityAction<Dictionary<string, object>>>
    {
        /// <summary>
        /// Static, so all converter instances share it; while Reference is null, actions without a
        /// local handler are dropped.
        /// </summary>
        private static ServiceReference<GARRAREXDataBinding> s_DataBinding;

        public override UnityAction<Dictionary<string, object>> DecodeType(object lValue, object lParameter)
        {
            var lActions = new List<IDictionary<string, object>>();
            // A value that is neither a dictionary nor a list yields an action that does nothing;
            // list items that are not dictionaries are skipped.
            if (lValue is IDictionary<string, object> lSingle)
            {
                lActions.Add(lSingle);
            }
            else if (lValue is IEnumerable<object> lList)
            {
                foreach (object lItem in lList)
                {
                    if (lItem is IDictionary<string, object> lAction)
                    {
                        lActions.Add(lAction);
                    }
                }
            }

            // Only a delegate of exactly this type counts as a local handler; any other parameter
            // falls back to the data-binding service.
            var lLocalHandler = lParameter as Action<string, IDictionary<string, object>>;
            return lPayload =>
            {
                foreach (IDictionary<string, object> lAction in lActions)
                {
                    // Entries whose uri is missing or not text are skipped each time the action
                    // fires, not rejected at decode time.
                    if (!(lAction.TryGetValue("uri", out object lUri) && lUri is string lUriText))
                    {
                        continue;
                    }

                    // A fresh copy for each action keeps one action's parameters out of the next
                    // action and out of the caller's payload. With payload {a:1} and parameter
                    // {a:2, b:3}, the action receives {a:2, b:3}.
                    var lData = lPayload != null ? new Dictionary<string, object>(lPayload) : new Dictionary<string, object>();
                    if (lAction.TryGetValue("parameter", out object lParameters) && lParameters is IDictionary<string, object> lParameterDict)
                    {
                        foreach (KeyValuePair<string, object> lPair in lParameterDict)
                        {
                            lData[lPair.Key] = lPair.Value;
                        }
                    }

                    if (lLocalHandler != null)
                    {
                        lLocalHandler(lUriText, lData);
                    }
                    else
                    {
                        s_DataBinding.Reference?.TriggerEvent(lUriText, lData);
                    }
                }
            };
        }

        public override object EncodeType(UnityAction<Dictionary<string, object>> lValue)
        {
            throw new NotImplementedException();
        }
    }
}
