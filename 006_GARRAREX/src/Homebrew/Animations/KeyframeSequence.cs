/*
 * Plays a KeyframeSequenceData a set number of times. Each pass kills and clears the previous
 * tweens, resets the keyframes, builds fresh tweens and applies the data's delay and ease.
 * Completion is watched on the first tween only, and OnFinishedTween starts passes until
 * Iterations is reached, then calls the Play callback.
 */
using DG.Tweening;
using GARRAREX;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Homebrew.Animations
{
    public class KeyframeSequence
    {
        public KeyframeSequenceData Data
        {
            get
            {
                return m_Data;
            }
        }
        
        public KeyframeSequence(KeyframeSequenceData data)
        {
            m_Data = data;
        }
        public void InitComponent(Transform component)
        {
            m_Data.InitComponent(component);
        }
        public List<Tween> Play(Action onFinish)
        {
            onComplete = onFinish;
            PlayTweens();

            // The returned list is cleared at the start of the next pass, when a new list replaces
            // it.
            return m_SequenceTweens;
        }

        void PlayTweens()
        {
            for (int i = 0; i<m_SequenceTweens.Count; i++)
            {
                m_SequenceTweens[i].Kill();
            }
            m_SequenceTweens.Clear();

            Reset();
            m_SequenceTweens = m_Data.KeyFrames.BeginAnimation();

            // An empty list from BeginAnimation throws here.
            m_SequenceTweens[0].OnComplete(OnFinishedTween);
       
            m_SequenceTweens.ForEach(x =>
            {
                m_Data.SetTweenParams(x);
            });

        }

        void OnFinishedTween()
        {
            finishedCount++;

            // With Iterations at 3, passes ending at counts 1 and 2 replay and count 3 calls back.
            // Only ResetOriginalValue zeroes the count, so without it a later Play calls back
            // after one pass.
            if (finishedCount>= m_Data.Iterations)
            {
                onComplete.Invoke();
            }
            else
            {
                PlayTweens();
            }
        }
        public void ResetOriginalValue()
        {
            finishedCount = 0;
            m_Data.KeyFrames.ResetToOriginal();
        }
        void Reset()
        {
            m_Data.KeyFrames.Reset();
        }

        KeyframeSequenceData m_Data = null;
        Action onComplete = null;
        List<Tween> m_SequenceTweens = new List<Tween>();
        int finishedCount = 0;
    } 
}
