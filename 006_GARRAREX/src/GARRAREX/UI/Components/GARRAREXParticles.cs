namespace GARRAREX.UI.Components
{
    using UnityEngine;
    using GARRAREX.UI.Panels;

    [RequireComponent(typeof(ParticleSystem))]
    public class GARRAREXParticles : MonoBehaviour
    {
        private Panel m_Panel;
        private ParticleSystem m_Particles;

        private void Awake()
        {
            m_Particles = GetComponent<ParticleSystem>();
        }

        /// <summary>
        /// The search starts at the parent, so a Panel on this object itself is ignored. If no
        /// ancestor has a Panel, the particle system is never registered.
        /// </summary>
        private void Start()
        {
            if (m_Panel == null) // looking for the first ancestor panel
            {
                Transform parent = transform;
                do
                {
                    parent = parent.transform.parent; // the actual panel is the parent gameobject
                    if (parent == null)
                        break;
                    m_Panel = parent.GetComponent<Panel>(); // verify it is a panel
                }
                while (parent != null && m_Panel == null); // if we are not at the top of the hierarchy and we havent found it, keep crawling
            }

            if (m_Panel != null)
                m_Panel.RegisterParticleSystem(m_Particles);
        }
    }
}
