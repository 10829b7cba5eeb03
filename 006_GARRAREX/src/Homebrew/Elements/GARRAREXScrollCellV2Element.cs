/*
 * Turns a GameObject into a homebrew scroll cell. SetupElementData reads the cell identifier and
 * resolves the type named by "CellScriptName" into m_CellType. PopulateComponent adds a
 * BaseHomebrewCell whatever that type is, and it gives the cell the identifier. UpdateElement
 * copies the identifier onto the cell again.
 */
using System;
using System.Collections.Generic;
using GARRAREX.UI.Components;
using Homebrew.Core;
using Homebrew.Components;
using UnityEngine;
using GARRAREX.UI.Framework.Scroller;

namespace Homebrew.Elements
{
    public class GARRAREXScrollCellV2Element : AbstractHomebrewElement
    {
        private System.Type m_CellType;
        private GARRAREXAbstractScrollCell m_ScrollerCellView;
        
        /// <summary>
        /// Stays empty when the data has no "CellIdentifier" entry, and the cell then receives the
        /// empty identifier.
        /// </summary>
        private string m_CellIdentifier = "";
        
        public GARRAREXScrollCellV2Element(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData)
            : base(elementID, typeof(GameObject), parentID, panelRef, elementData)
        { }

        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            foreach (KeyValuePair<string, object> entry in elementData)
            {
                string key = entry.Key;
                if (key == "CellIdentifier")
                {
                    m_CellIdentifier = elementData["CellIdentifier"].ToString();
                }
                else if (key == "CellScriptName")
                {
                    // This isn't 100% needed outside of a MonoBehaviour, just to make sure the script exists
                    string typeName = elementData["CellScriptName"].ToString();
                    if (!string.IsNullOrEmpty(typeName))
                    {
                        // An empty or null name is skipped, leaving m_CellType null.
                        m_CellType = HelperFunctions.GetTypeFromString(typeName);
                    }
                }
            }
        }

        /// <summary>
        /// Each call adds a new BaseHomebrewCell component, so populating the same GameObject twice
        /// leaves two cells on it. The cast to GARRAREXAbstractScrollCell throws if
        /// BaseHomebrewCell does not derive from it.
        /// </summary>
        public override object PopulateComponent(object componentObject)
        {
            // Add our specialized homebrew scroll cell, where the scroll cell view behaviours all originate from!
            m_ScrollerCellView = (GARRAREXAbstractScrollCell)(object)((GameObject)componentObject).AddComponent(typeof(BaseHomebrewCell));
            m_ScrollerCellView.CellIdentifier = m_CellIdentifier;
            
            return m_ScrollerCellView;
        }

        public override void SetActive(bool active)
        {
            m_ScrollerCellView.gameObject.SetActive(active);
        }

        public override void UpdateElement(Dictionary<string, object> newData)
        {
            base.UpdateElement(newData);

            if (m_ScrollerCellView != null)
            {
                // Only the identifier is refreshed. The existing cell component is kept and no new
                // one is added.
                m_ScrollerCellView.CellIdentifier = m_CellIdentifier;
            }
        }
    }
}
