/*
 * Extends the base element with response IDs, an optional data path index and a guaranteed action
 * entry. Its ParseElementData override reads Response and settles the action keys, then runs the
 * base parsing, so the action value goes through the same binding check as other strings.
 */
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Responses;

namespace Homebrew.Elements
{
    public abstract class AbstractHomebrewFeedbackElement : AbstractHomebrewElement
    {
        protected string[] Responses;
        /// <summary>
        /// Stays -1 until SetDataPathIndex is called; this initialiser runs before the base
        /// constructor starts parsing.
        /// </summary>
        protected int DataPathIndex = -1;

        protected AbstractHomebrewFeedbackElement(string elementID, System.Type elementType, string parentID, string panelRef, Dictionary<string, object> elementData) : base(elementID, elementType, parentID, panelRef, elementData) { }

        protected override void ParseElementData(Dictionary<string, object> elementData)
        {
            if (elementData.TryGetValue("Response", out object response))
                Responses = PanelResponse.ExtractStr(response.ToString());

            // With none of the three action keys, a default Action under the panel's bucket is
            // added. When Action is present, the legacy ButtonAction and SubmitAction keys are
            // removed so that only Action is used. If only legacy keys are present, the data is
            // left as it is.
            if (!elementData.ContainsKey("Action") && !elementData.ContainsKey("ButtonAction") && !elementData.ContainsKey("SubmitAction"))
            {
                var panelID = Utils.FetchPanelID(PanelRef);
                elementData.Add("Action", ZString.Format("@bucket/{0}/default_action", panelID));
            }
            else if (elementData.ContainsKey("Action")) // Check for legacy 'ButtonAction'
            {
                if (elementData.ContainsKey("ButtonAction") || elementData.ContainsKey("SubmitAction"))
                {
                    elementData.Remove("ButtonAction");
                    elementData.Remove("SubmitAction");
                }
            }
            
            base.ParseElementData(elementData);
        }

        public void RebindResponses(string[] responses)
        {
            Responses = responses;
        }
        
        public void SetDataPathIndex(int dataPathIndex)
        {
            DataPathIndex = dataPathIndex;
        }
        
        public int GetDataPathIndex()
        {
            return DataPathIndex;
        }
    }
}
