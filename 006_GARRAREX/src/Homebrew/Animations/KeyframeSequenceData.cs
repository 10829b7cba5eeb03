/*
 * Holds the settings of one keyframe animation parsed from a comma-separated string: a keyframe
 * name looked up in KeyFrameContainer, then duration, ease, iteration count and delay.
 * SetTweenParams applies the delay and ease to tweens built elsewhere. InitComponent forwards to
 * the looked-up keyframes, so ParseData must have found the name first.
 */
using DG.Tweening;
using GARRAREX;
using System;
using UnityEngine;

namespace Homebrew.Animations
{
    public class KeyframeSequenceData
    {
        public AnimationKeyframes KeyFrames
        {
            get { return m_KeyframeReference; }
        }
        public float Duration
        {
            get
            {
                return m_Duration;
            }
        }
        public int Iterations
        {
            get
            {
                return m_IterationCount;
            }
        }

        Ease m_EaseType = Ease.Linear;
        float m_Duration = 1f;
        float m_Delay = 0f;
        int m_IterationCount = 1;
        AnimationKeyframes m_KeyframeReference;

        public void InitComponent(Transform animTrans)
        {
            m_KeyframeReference.InitComponent(animTrans);
        }

        public void ParseData(string sequenceData)
        {
            // For example, "Pulse,0.5,OutQuad,3,0.2". Fields after the fifth are ignored, and
            // missing ones keep their defaults of 1, Linear, 1 and 0.
            string[] splitData = sequenceData.Split(',');

            for(int i = 0; i<splitData.Length; i++)
            {
                switch(i)
                {
                    case 0: // name
                        {
                            string keyName = splitData[0];
                            if (KeyFrameContainer.KeyFrames.ContainsKey(keyName))
                            {
                                m_KeyframeReference = new AnimationKeyframes(KeyFrameContainer.KeyFrames[keyName], this);
                            }
                            else
                            {
                                // The return skips the remaining fields and the final log, leaving
                                // m_KeyframeReference null.
                                LogService.Log("Keyframe not found " + keyName);
                                return;
                            }
                        }
                        break;
                    case 1: // duration
                        {
                            // float.Parse and int.Parse use the current culture and throw on
                            // malformed text.
                            m_Duration = float.Parse(splitData[i]);
                        }
                        break;
                    case 2: // ease type
                        {
                            // Enum.Parse here is case-sensitive and throws for a name that is not
                            // an Ease value.
                            m_EaseType = (Ease)Enum.Parse(typeof(Ease), splitData[i]);
                        }
                        break;
                    case 3: // iterations
                        {
                            m_IterationCount=int.Parse(splitData[i]);
                        }
                        break;
                    case 4: // delay
                        {
                            m_Delay = float.Parse(splitData[i]);
                        }
                        break;
                }
            }
            LogService.Log("FoundKeyfaram "+ m_KeyframeReference.Name);
        }

        public Tween SetTweenParams(Tween playingTween)
        {
            // Returns the same tween so calls can be chained.
            return playingTween.SetDelay(m_Delay).SetEase(m_EaseType);
        }
    } 
}
