/*
 * Loads a particle prefab from Resources under Particles/UI, parents it at this object's local
 * origin and keeps it inactive. PlayAnimation activates it, and Setup calls PlayAnimation at once
 * when playAwake is set.
 */
using UnityEngine;

namespace Homebrew.Components
{
    public class ParticleComponent : MonoBehaviour
    {
        private GameObject m_ParticleObject;

        public void Setup(string particlePath, bool playAwake)
        {
            m_ParticleObject = (GameObject)Instantiate(Resources.Load("Particles/UI/" + particlePath));
            m_ParticleObject.transform.SetParent(transform);
            m_ParticleObject.transform.localPosition = Vector3.zero;
            m_ParticleObject.SetActive(false);

            if (playAwake)
            {
                PlayAnimation();
            }
        }

        public void PlayAnimation()
        {
            m_ParticleObject.SetActive(true);
        }
    }
}
