/*
 * Wraps a Unity AspectRatioFitter. SetupElementData reads AspectMode and AspectRatio into public
 * fields, and PopulateComponent copies them onto the fitter and keeps a reference to it.
 * UpdateElement then uses that reference to re-apply the fields after the base update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Homebrew.Elements
{
    public class AspectRatioElement : AbstractHomebrewElement
    {
        public AspectRatioFitter.AspectMode m_AspectMode = AspectRatioFitter.AspectMode.None;
        public float m_AspectRatio = 1;
        public AspectRatioFitter m_AspectRatioComponent;
        
        public AspectRatioElement(string elementID, 
                                string parentID, 
                                string panelRef, 
                                Dictionary<string, object> elementData) : base(elementID, typeof(AspectRatioFitter), parentID, panelRef, elementData)
        {
        }	
        
        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            foreach (var item in elementData)
            {
                switch (item.Key)
                {
                    case "AspectMode":
                        // Enum.Parse here matches names case-sensitively, for example
                        // "FitInParent"; an unknown name throws ArgumentException.
                        m_AspectMode = (AspectRatioFitter.AspectMode)Enum.Parse(typeof(AspectRatioFitter.AspectMode), item.Value.ToString());
                        break;
                    case "AspectRatio":
                        // The ratio is width divided by height, so 16:9 is given as about 1.7778.
                        m_AspectRatio = Convert.ToSingle(item.Value);
                        break;
                }			
            }		
        }
        
        public override object PopulateComponent(object componentObject)
        {
            m_AspectRatioComponent = (AspectRatioFitter)componentObject;
            // changes the settings of the inner component
            m_AspectRatioComponent.aspectMode = m_AspectMode;
            m_AspectRatioComponent.aspectRatio = m_AspectRatio;
            return m_AspectRatioComponent;
        }			

        
        public override void UpdateElement(Dictionary<string, object> newData)
        {
            base.UpdateElement(newData);
            // Before the first PopulateComponent the reference is null, so an update only stores
            // the new values.
            if (m_AspectRatioComponent != null)
            {
                PopulateComponent(m_AspectRatioComponent);
            }
        }
        
        public override void SetActive(bool active)
        {
            // Toggles the whole GameObject carrying the fitter, and it needs PopulateComponent to
            // have run first.
            m_AspectRatioComponent.gameObject.SetActive(active);
        }
    }
}
