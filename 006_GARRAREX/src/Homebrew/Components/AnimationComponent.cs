/*
 * Plays named tween sequences on a RectTransform in response to pointer events, custom triggers,
 * enabling, or direct calls. Setup is called from outside and reads an animation element into two
 * maps: behaviour key to animation name, and animation name to AnimationSequence. It also attaches
 * one event trigger component per behaviour key. Triggers, OnEnable and Setup all funnel into
 * PlayAnimation, which keeps a single current sequence that Update advances every frame. A new
 * sequence that references the current one is handed the current one's progress, and OnDestroy
 * kills every sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using Homebrew.Animations;
using Homebrew.Elements;

namespace Homebrew.Components
{
    public class AnimationComponent : MonoBehaviour
    {
        /// <summary>
        /// Maps animation name to sequence. Entries persist across Setup calls, because a name that
        /// is already present is not replaced.
        /// </summary>
        Dictionary<string, AnimationSequence> m_AnimationSequence       = new Dictionary<string, AnimationSequence>();
        /// <summary>
        /// Maps behaviour key (trigger name) to animation name. Setup replaces it with the
        /// element's own dictionary instance.
        /// </summary>
        Dictionary<string, string>            m_BehaviourDict           = new Dictionary<string, string>();
        RectTransform                         m_CachedTransform;
        /// <summary>
        /// The only sequence Update advances. PlayAnimation sets it, so the most recently played
        /// sequence is the one that stays current.
        /// </summary>
        AnimationSequence                     m_CurrentSequence;

        void Start()
        {
            // Size data is cached on Start for every sequence, while OnEnable re-caches it only
            // for the sequences it is about to play.
            foreach (KeyValuePair<string, AnimationSequence> animSequence in m_AnimationSequence)
            {
                animSequence.Value.CacheSizeData();
            }
        }

        void OnEnable()
        {
            // Both lookups are needed: the behaviour may be absent, or it may name an animation
            // that Setup did not build. The OnFirstVisible sequence is only initialised here, not
            // played.
            if (m_BehaviourDict.ContainsKey("OnFirstVisible") && m_AnimationSequence.ContainsKey(m_BehaviourDict["OnFirstVisible"]))
            {
                m_AnimationSequence[m_BehaviourDict["OnFirstVisible"]].OnEnableSetInit();
            }

            foreach (KeyValuePair<string, AnimationSequence> animSequence in m_AnimationSequence)
            {
                // Each PlayOnEnable sequence is played in dictionary order. Each call replaces
                // m_CurrentSequence, so when several are flagged the last one played stays
                // current.
                if (animSequence.Value.m_PlayOnEnable)
                {
                    animSequence.Value.CacheSizeData();
                    PlayAnimation(animationName: animSequence.Key);
                }
            }
        }

        /// <summary>
        /// Does nothing outside play mode. Each key is matched first against eEventTriggerMaps,
        /// then against Unity's EventTriggerType names, and anything else becomes a custom trigger.
        /// One GARRAREXEventTrigger component is added per key.
        /// </summary>
        public void Setup(GARRAREXAnimationElement elementAnimation)
        {
            if (!Application.isPlaying)
                return;

            // Stored so OnBehaviourTriggered can resolve keys later. This is a reference to the
            // element's dictionary, so later changes to it are seen here.
            m_BehaviourDict = elementAnimation.m_BehaviourDict;

            foreach (KeyValuePair<string, string> kvp in elementAnimation.m_BehaviourDict)
            {
                GARRAREXEventTrigger eventTrigger = gameObject.AddComponent<GARRAREXEventTrigger>();
                if (Enum.TryParse(kvp.Key, out eEventTriggerMaps eventTriggerType))
                {
                    EventTrigger.Entry entry = new EventTrigger.Entry();
                    // Only OnHover and OnHoverReleased are translated. Any other eEventTriggerMaps
                    // value leaves eventID at the Entry's default value.
                    switch (eventTriggerType)
                    {
                        case eEventTriggerMaps.OnHover:
                            entry.eventID = EventTriggerType.PointerEnter;
                            break;
                        case eEventTriggerMaps.OnHoverReleased:
                            entry.eventID = EventTriggerType.PointerExit;
                            break;
                    }

                    // The lambda captures kvp, which is a fresh variable on each foreach
                    // iteration, so each listener reports its own key (for example "OnHover") to
                    // OnBehaviourTriggered.
                    entry.callback.AddListener((a) => OnBehaviourTriggered(kvp.Key));
                    eventTrigger.triggers.Add(entry);
                }
                else if (Enum.TryParse(kvp.Key, out EventTriggerType triggerType))
                {
                    EventTrigger.Entry entry = new EventTrigger.Entry
                    {
                        eventID = triggerType
                    };

                    entry.callback.AddListener((a) => OnBehaviourTriggered(kvp.Key));
                    eventTrigger.triggers.Add(entry);
                }
                else
                {
                    // Keys that match neither enum are handed to the trigger component as custom
                    // events, with the same callback.
                    eventTrigger.SetCustomTrigger(kvp.Key, OnBehaviourTriggered);
                }
            }

            // Setup needs a RectTransform here, because the next line reads anchoredPosition3D
            // from it.
            m_CachedTransform = gameObject.GetComponent<RectTransform>();
            // The starting position is captured before any sequence is built. It is used to put
            // the transform back for sequences that have no initial values.
            Vector3 originalTransform = m_CachedTransform.anchoredPosition3D;

            foreach (KeyValuePair<string, SequenceData> sequenceData in elementAnimation.m_AnimationData)
            {
                bool                                 playOnEnable         = false;
                Dictionary<string, object>           sequenceInitalValues = new Dictionary<string, object>();

                List<Animations.AnimationData> animSequences = new List<Animations.AnimationData>();
                List<Animations.AnimationData> animTweens    = new List<Animations.AnimationData>();

                // With initial values, PlayOnEnable is read from them and unboxed as bool, so a
                // non-bool value throws InvalidCastException. Without them, the transform is reset
                // to the position captured above.
                if (elementAnimation.m_InitialValues.ContainsKey(sequenceData.Key))
                {
                    sequenceInitalValues = elementAnimation.m_InitialValues[sequenceData.Key];
                    if (elementAnimation.m_InitialValues[sequenceData.Key].ContainsKey("PlayOnEnable"))
                        playOnEnable = (bool)elementAnimation.m_InitialValues[sequenceData.Key]["PlayOnEnable"];
                }
                else
                    m_CachedTransform.anchoredPosition3D = originalTransform;

                // Tweens are split by their SequenceAnimation flag into two lists, and each list
                // keeps the tweens in their existing order.
                for (int i = 0; i < sequenceData.Value.SequenceTweens.Count; i++)
                {
                    Animations.AnimationData animationData = sequenceData.Value.SequenceTweens[i];
                    if (animationData.SequenceAnimation)
                        animSequences.Add(animationData);
                    else
                        animTweens.Add(animationData);
                }

                // An existing sequence with the same name is kept, so calling Setup again does not
                // rebuild it.
                if (!m_AnimationSequence.ContainsKey(sequenceData.Key))
                {
                    RectTransform cachedTransform  = transform as RectTransform;
                    AnimationSequence animSequence = new AnimationSequence(animSequences, animTweens, playOnEnable, sequenceInitalValues, cachedTransform, sequenceData.Key, sequenceData.Value.ReferencedSequence);
                    m_AnimationSequence.Add(sequenceData.Key, animSequence);
                }
            }

            // With no name given, PlayAnimation plays the first entry in the dictionary's
            // enumeration order.
            if (elementAnimation.m_PlayOnAwake)
            {
                PlayAnimation();
            }
        }
        void Update()
        {
            // Only the current sequence is updated by this component, and nothing happens here
            // until a sequence has been played.
            m_CurrentSequence?.Update();
        }
        void OnBehaviourTriggered(string behaviourKey)
        {
            // Unknown behaviour keys, and keys mapped to animations that were never built, are
            // ignored without any message.
            if (m_BehaviourDict.ContainsKey(behaviourKey))
            {
                string animationKey = m_BehaviourDict[behaviourKey];
                if (m_AnimationSequence.ContainsKey(animationKey))
                {
                    PlayAnimation(animationName: animationKey);
                }
            }
        }
        public void PlayAnimation(Action onCompleteAction = null, string animationName = "")
        {
            AnimationSequence sequenceToPlay = null;

            // An empty name picks the first sequence, and the ContainsKey check below overrides
            // that only when the name matches a key. A name with no match, or an empty map, leaves
            // sequenceToPlay null.
            if (string.IsNullOrEmpty(animationName))
            {
                sequenceToPlay             = m_AnimationSequence.FirstOrDefault().Value;
            }
            if (m_AnimationSequence.ContainsKey(animationName))
            {
                sequenceToPlay = m_AnimationSequence[animationName];
            }

            if (sequenceToPlay == null)
            {
                // With nothing to play, the completion callback goes through AttemptInvoke at once
                // instead of after a sequence.
                onCompleteAction.AttemptInvoke();
                return;
            }

            // Progress defaults to 1. It takes the current sequence's clamped progress only when
            // the new sequence's ReferencedSequence equals the current one's SequenceID. For
            // example, a current sequence at 0.4 gives 0.4, and one at 1.3 clamps to 1.
            float startProgress = 1f;
            if (m_CurrentSequence != null && sequenceToPlay.ReferencedSequence.Equals(m_CurrentSequence.SequenceID))
            {
                startProgress = Mathf.Clamp01(m_CurrentSequence.PercentComplete);
            }

            // The current sequence is killed only when it hands over partial progress. An
            // unrelated running sequence is not killed here; it simply stops being the one Update
            // advances.
            if (m_CurrentSequence != null && startProgress < 1f)
            {
                m_CurrentSequence.Kill();
            }

            m_CurrentSequence = sequenceToPlay;

            // Reset runs before Play every time, including when the same sequence is replayed.
            sequenceToPlay.Reset();
            sequenceToPlay.Play(startProgress, () =>
            {
                onCompleteAction.AttemptInvoke();
            });
        }

        void OnDestroy()
        {
            // Kills every built sequence, not only the current one.
            foreach (KeyValuePair<string, AnimationSequence> animSequence in m_AnimationSequence)
            {
                animSequence.Value.Kill();
            }
        }
    }
}
