using DG.Tweening;
using Homebrew.Animations;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Homebrew.Components
{
    /// <summary>
    /// Plays keyframe sequences registered under trigger names. A trigger's sequences run one after
    /// another, and each starts from the completion callback of the one before it.
    /// </summary>
    public class GARRAREXKeyframeAnimation : MonoBehaviour
    {
        #region Fields (3) 

        private List<Tween> m_AnimationTweens = new List<Tween>();
        private System.Action OnAnimationComplete = null;
        private int m_SequenceIdx = 0;
        #endregion Fields 

        #region Methods (4) 

        // Public Methods (2) 

        /// <summary>
        /// Sets up this animation
        /// </summary>
        /// <param name="sequenceData">Keyframe sequences per trigger</param>
        /// <param name="animatingObject">Object that is animated</param>
        public void Setup(Dictionary<string, List<KeyframeSequenceData>> sequenceData, GameObject animatingObject)
        {
            // The event trigger is reused if one is already on this object, so calling Setup again
            // adds triggers to the same component.
            m_EventTrigger = gameObject.GetOrAddComponent<GARRAREXEventTrigger>();

            foreach (var kvp in sequenceData)
            {
                var triggerAnimations = kvp.Value;

                var keyFrameSeq = new List<KeyframeSequence>();
                for (int i = 0; i < triggerAnimations.Count; i++)
                {
                    KeyframeSequence currentSeq = new KeyframeSequence(triggerAnimations[i]);
                    currentSeq.InitComponent(animatingObject.transform);
                    keyFrameSeq.Add(currentSeq);
                }

                EventTrigger.Entry animTrigger = new EventTrigger.Entry();
                // The handler plays the key the trigger hands back, not the loop key it captured.
                m_EventTrigger.SetCustomTrigger(kvp.Key, (key) => {
                    Play(key);
                });

                // Setup the sequence data
                if (m_SequenceData.ContainsKey(kvp.Key))
                {
                    // Calling Setup again for an existing key replaces its sequences; it does not
                    // append to them.
                    m_SequenceData[kvp.Key] = keyFrameSeq;
                }
                else
                {
                    m_SequenceData.Add(kvp.Key, keyFrameSeq);
                }
            }
        }

        string m_ActiveTrigger = "";
        /// <summary>
        /// Starts the animation
        /// </summary>
        public void Play(string keyName = "", System.Action OnFinished = null)
        {
            // An unknown non-empty key returns here, before anything changes, so a running
            // animation and its callback carry on.
            if (!string.IsNullOrEmpty(keyName) && 
                !m_SequenceData.ContainsKey(keyName))
            {
                return;
            }
            // Any previous callback is dropped without being invoked, even if its animation is cut
            // short below.
            OnAnimationComplete = OnFinished;

            m_SequenceIdx = 0;
            
            // If we have running tweens, kill them
            if (m_AnimationTweens != null && m_AnimationTweens.Count > 0)
            {
                for (int i = 0; i < m_AnimationTweens.Count; i++)
                {
                    if (m_AnimationTweens[i] != null && m_AnimationTweens[i].IsPlaying())
                    {
                        // Kill the tween
                        m_AnimationTweens[i].Kill(false);
                    }
                }
            }

            m_ActiveTrigger = keyName;
            if (string.IsNullOrEmpty(m_ActiveTrigger))
            {
                // An empty key plays the first registered trigger. If nothing is registered,
                // First() throws.
                m_ActiveTrigger = m_SequenceData.First().Key;
            }
            var currentSequence = m_SequenceData[m_ActiveTrigger];
            // Reset to original
            // Go backwards so the first element is set to the original
            for (int i = currentSequence.Count; i > 0; i--)
            {
                currentSequence[i - 1].ResetOriginalValue();
            }

            StartSequence(m_SequenceIdx);
        }

        private GARRAREXEventTrigger m_EventTrigger;
        private Dictionary<string, List<KeyframeSequence>> m_SequenceData = new Dictionary<string, List<KeyframeSequence>>();

		// Private Methods (2) 

        /// <summary>
        /// Executes the animation
        /// </summary>
        private void StartSequence(int idx)
        {
            // The returned tweens replace the tracked list, so Play can only kill tweens from the
            // sequence that is running now.
            m_AnimationTweens = m_SequenceData[m_ActiveTrigger][idx].Play(
                OnAnimmFinished
            );
        }

        private void OnAnimmFinished()
        {
            m_SequenceIdx++;
            if (m_SequenceIdx < m_SequenceData[m_ActiveTrigger].Count)
            {
                StartSequence(m_SequenceIdx);
            }
            else
            {
                // Runs only after the trigger's last sequence has finished. The trigger is cleared
                // first, marking the animation as idle, so a callback that plays again keeps its own.
                m_ActiveTrigger = "";

                OnAnimationComplete.AttemptInvoke();
            }
        }
        #endregion Methods 
    }
}
