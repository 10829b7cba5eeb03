/*
 * Maps the element data keys Alpha, Interactable, BlockRaycast and IgnoreParent onto a Unity
 * CanvasGroup. SetupElementData reads them into fields, PopulateComponent pushes the fields onto
 * the component and keeps it, and UpdateElement pushes them again once a component is held.
 */
using System;
using System.Collections.Generic;
using Homebrew.Core;
using UnityEngine;

namespace Homebrew.Elements
{
    /// <summary>
    /// Wraps Unity's CanvasGroup. The defaults are fully opaque, interactable, blocking
    /// raycasts and inheriting parent groups.
    /// </summary>
    public class CanvasGroupElement : AbstractHomebrewElement
    {
        /// <summary>
        /// Alpha ranges from 0 to 1 and multiplies the alpha of everything under the group, so 0.5
        /// draws all of it at half opacity.
        /// </summary>
        public float m_Alpha = 1.0f;
        public bool m_Interactable = true;
        /// <summary>
        /// While false, elements under this group are skipped by raycasts, so clicks pass through;
        /// the data sets it with BlockRaycast.
        /// </summary>
        public bool m_BlockRaycast = true;
        /// <summary>
        /// When true, the group stops inheriting alpha, interactable and raycast settings from
        /// CanvasGroups higher up.
        /// </summary>
        public bool m_IgnoreParent = false;
        private CanvasGroup m_CanvasGroupComponent;
        
        public CanvasGroupElement(string elementID, 
                                string parentID, 
                                string panelRef, 
                                Dictionary<string, object> elementData) : base(elementID, typeof(CanvasGroup), parentID, panelRef, elementData)
        {
        }	
        
        protected	override void SetupElementData(Dictionary<string, object> elementData)
        {
            foreach (var item in elementData)
            {
                switch (item.Key)
                {
                    case "Alpha":
                        // Convert.ToSingle accepts both numbers and numeric strings such as "0.5".
                        m_Alpha = Convert.ToSingle(item.Value);
                        break;
                    case "Interactable":
                        // Convert.ToBoolean accepts "true" or "false" in any case, and numbers
                        // (non-zero is true); any other string throws FormatException.
                        m_Interactable = Convert.ToBoolean(item.Value);
                        break;
                    case "BlockRaycast":
                        m_BlockRaycast = Convert.ToBoolean(item.Value);
                        break;
                    case "IgnoreParent":
                        m_IgnoreParent = Convert.ToBoolean(item.Value);
                        break;
                }			
            }		
        }
        
        public override object PopulateComponent(object componentObject)
        {
            m_CanvasGroupComponent = (CanvasGroup)componentObject;
            // changes the settings of the inner component
            m_CanvasGroupComponent.alpha = m_Alpha;
            m_CanvasGroupComponent.interactable = m_Interactable;
            m_CanvasGroupComponent.blocksRaycasts = m_BlockRaycast;
            m_CanvasGroupComponent.ignoreParentGroups = m_IgnoreParent;
            return m_CanvasGroupComponent;
        }			
        
        public override void UpdateElement(Dictionary<string, object> newData)
        {
            base.UpdateElement(newData);
            // The null check means an update that arrives before the first PopulateComponent only
            // stores the values.
            if (m_CanvasGroupComponent != null)
            {
                PopulateComponent(m_CanvasGroupComponent);
            }
        }
        
        public override void SetActive(bool active)
        {
            // Hides or shows the GameObject holding the group together with all its children; it
            // needs PopulateComponent to have run first.
            m_CanvasGroupComponent.gameObject.SetActive(active);
        }
    }
}
