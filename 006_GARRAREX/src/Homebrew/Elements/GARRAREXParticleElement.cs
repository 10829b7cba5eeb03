/*
 * Reads a particle path and a play-on-awake flag from element data and passes them to
 * ParticleComponent.Setup when the component is populated. UpdateElement re-runs that setup on the
 * same component with the current values.
 */
using System;
using System.Collections.Generic;
using Homebrew.Animations;
using Homebrew.Components;
using UnityEngine;

namespace Homebrew.Elements
{
    public class GARRAREXParticleElement : AbstractHomebrewElement
    {
        public string m_ParticlePath;
        /// <summary>
        /// Defaults to true when the data has no "PlayOnAwake" entry. m_ParticlePath stays null
        /// when there is no "Path" entry.
        /// </summary>
        public bool m_PlayOnAwake = true;
        
        private ParticleComponent m_ParticleComponent;
        
        public GARRAREXParticleElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData)
            : base(elementID, typeof(ParticleComponent), parentID, panelRef, elementData)
        { }

        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            foreach (KeyValuePair<string, object> entry in elementData)
            {
                string key = entry.Key;
                if (key == "Path")
                {
                    // A null "Path" value throws NullReferenceException at ToString.
                    m_ParticlePath = entry.Value.ToString();
                }
                else if (key == "PlayOnAwake")
                {
                    m_PlayOnAwake = Convert.ToBoolean(entry.Value);
                }
            }
        }
        
        public override object PopulateComponent(object componentObject)
        {
            m_ParticleComponent = (ParticleComponent)componentObject;
            m_ParticleComponent.Setup(m_ParticlePath, m_PlayOnAwake);
            return m_ParticleComponent;
        }

        public override void SetActive(bool active)
        {
            m_ParticleComponent.gameObject.SetActive(active);
        }

        public override void UpdateElement(Dictionary<string, object> newData)
        {
            base.UpdateElement(newData);

            if (m_ParticleComponent != null)
            {
                // Calls Setup again with the fields as they stand after the base update.
                PopulateComponent(m_ParticleComponent);
            }
        }
    }
}
