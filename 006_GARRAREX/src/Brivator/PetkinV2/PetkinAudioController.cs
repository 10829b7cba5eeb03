/*
 * Plays a random sound from the pet's bundle at random intervals. Init gathers the clips named by
 * "audio_" custom properties, sets up a fully 3D audio source and schedules the first sound;
 * Update then plays one clip each time that moment passes and schedules the next. Until Init finds
 * a clip, Update does nothing.
 */
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Brivator.PetkinV2
{
    /// <summary>
    /// The pet's sounds: each "audio_" custom property names a clip in the pet's supporting
    /// bundle; one of them, picked at random, plays every m_MinWait to m_MaxWait seconds.
    /// </summary>
    public class PetkinAudioController : MonoBehaviour
    {
        [SerializeField] private float m_MinWait = 6f;
        [SerializeField] private float m_MaxWait = 15f;

        private readonly List<AudioClip> m_Clips = new List<AudioClip>();
        private AudioSource m_Source;
        private float m_NextSound;

        public void Init(Dictionary<string, string> customProperties, AssetBundle bundle)
        {
            // Clearing lets a second Init replace the clips instead of adding to them.
            m_Clips.Clear();
            if (customProperties != null && bundle != null)
            {
                foreach (KeyValuePair<string, string> property in customProperties)
                {
                    if (property.Key.CustomStartsWith("audio_"))
                    {
                        // The property's value, trimmed, is the asset name; names the bundle lacks
                        // are skipped.
                        AudioClip clip = bundle.LoadAsset<AudioClip>(property.Value.Trim());
                        if (clip != null)
                        {
                            m_Clips.Add(clip);
                        }
                    }
                }
            }
            m_Source = GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
            m_Source.spatialBlend = 1f;
            // With the defaults, the first sound comes 6 to 15 seconds after Init.
            m_NextSound = Time.time + Random.Range(m_MinWait, m_MaxWait);
        }

        private void Update()
        {
            if (m_Clips.Count == 0 || Time.time < m_NextSound)
            {
                return;
            }
            // The integer Range excludes its upper bound, so the index runs from 0 to Count - 1.
            m_Source.PlayOneShot(m_Clips[Random.Range(0, m_Clips.Count)]);
            m_NextSound = Time.time + Random.Range(m_MinWait, m_MaxWait);
        }
    }
}
