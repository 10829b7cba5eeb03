/*
 * Animates one RectTransform with DOTween through a list of AnimationData steps run one after
 * another and a second list run at the same time. Play applies the initial values, stores the
 * completion callback and starts the chained steps and the parallel steps. Each chained step
 * starts the next from its OnComplete. When the chain ends, or the last parallel step ends if
 * there is no chain, the sequence resets and calls back. Size, world corners and world position
 * are cached on first use for scale and screen-edge targets.
 */
using DG.Tweening;
using Homebrew.Animations.ActionSteps;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Homebrew.Animations
{
    public class AnimationSequence
    {
        public float PercentComplete
        {
            get
            {
                // Elapsed time divided by the total scaled by the time reduction: a total of 2 s
                // and a reduction of 0.5 give a divisor of 1, so 0.25 s of Update calls reads
                // 0.25.
                return m_CurrentSequenceTime / (m_TotalTime - m_TotalTime * m_TimeModifier);
            }
        }
        private List<AnimationData> m_SequenceData = null;
        private List<AnimationData> m_ParallelData = null;
        private string m_ReferencedSequence = "";
        public bool m_PlayOnEnable = false;
        public Dictionary<string, object> m_InitialValues = null;
        private Action OnSequenceComplete = null;

        /// <summary>
        /// Index of the next chained step; it is advanced right after each step's tween is created.
        /// </summary>
        private int m_SequenceIdx = 0;

        private Vector2 m_OrigSizeDelta;
        private float m_TotalTime = 0f;
        private RectTransform m_TrargetTransform;
        private string m_SequenceID = "";
        private float m_CurrentSequenceTime = 0f;
        private float m_TimeModifier = 1f;
        public string SequenceID { get { return m_SequenceID; } }
        public string ReferencedSequence { get { return m_ReferencedSequence; } }
        public bool Playing { get; private set; }

        private Tween m_CurrentTween = null;
        /// <summary>
        /// Every tween created by DoTween that Kill may still need to stop; finished ones are
        /// pruned when new tweens are added.
        /// </summary>
        private List<Tween> m_ActiveTweens = new List<Tween>();
        private CanvasGroup m_CanvasGroup = null;
        private Vector3 m_WorldPosition;
        private Vector3[] m_WorldCorners;
        private bool m_CachedSize = false;
        public AnimationSequence( List<AnimationData> sequenceData, List<AnimationData> paralellData,
            bool playOnEnable,  Dictionary<string, object> initValues, RectTransform targetranssform, string sequenceID, string referencedSequence)
        {
            m_SequenceData = sequenceData;
            m_ParallelData = paralellData;
            m_SequenceID = sequenceID;
            m_ReferencedSequence = referencedSequence;
            m_PlayOnEnable = playOnEnable;
            m_InitialValues = initValues;
            m_TrargetTransform = targetranssform;
            m_CachedSize = false;
            // The total is computed once here, so later edits to the data lists do not change it.
            m_TotalTime = CalculateTime();
        }

        public void CacheSizeData()
        {
            // Only the first call records anything; later calls keep the rect size, corners and
            // position from that moment, so Scale and screen-edge targets stay relative to them.
            if (m_CachedSize == false)
            {
                m_OrigSizeDelta = new Vector2(m_TrargetTransform.rect.size.x, m_TrargetTransform.rect.size.y);
                m_WorldCorners = new Vector3[4];
                m_TrargetTransform.GetWorldCorners(m_WorldCorners);
                m_WorldPosition = m_TrargetTransform.position;
                m_CachedSize = true;
            }
        }
        public void OnEnableSetInit()
        {
            SetInitialValues(m_InitialValues);
        }
        float CalculateTime()
        {
            // Chained steps add up, then any parallel step longer than that sum replaces it:
            // chained steps of 0.1+0.5 and 0+0.4 give 1.0, and a parallel step of 0.2+1.2 raises
            // the total to 1.4.
            float totalTime = 0f;

            for (int i = 0; i < m_SequenceData.Count; i++)
            {
                totalTime += m_SequenceData[i].AnimationDelay + m_SequenceData[i].AnimationTime;
            }

            for (int i = 0; i < m_ParallelData.Count; i++)
            {
                float paraTime = m_ParallelData[i].AnimationDelay + m_ParallelData[i].AnimationTime;
                if (paraTime > totalTime)
                {
                    totalTime = paraTime;
                }
            }

            return totalTime;
        }
        public void Update()
        {
            m_CurrentSequenceTime += Time.deltaTime;
        }
        public void Reset()
        {
            m_CurrentSequenceTime = 0f;
            m_SequenceIdx = 0;
            m_TimeModifier = 1f;
            Playing = false;
        }
        public void Play(float timeReduction, Action OnComplete)
        {
            // A reduction of 0.25 stores 0.75, and DoTween then scales each step's time and delay
            // by 0.25.
            m_TimeModifier = 1-timeReduction;
            Playing = true;
            OnSequenceComplete = OnComplete;
            // Initial values are applied before any tween starts, so the tweens begin from them.
            // If both lists are empty nothing below runs, the callback is never called and Playing
            // stays true.
            SetInitialValues(m_InitialValues);

            if (m_SequenceData.Count > 0)
            {
                PlaySequence();
            }
            if (m_ParallelData.Count > 0)
            {
                PlayParallelTweens();
            }
        }
        void PlaySequence()
        {
            Vector3 previousTargetValue = Vector3.zero;

            // The callback reads m_SequenceIdx after the increment below. With three steps, index
            // 0 plays and becomes 1; its completion plays step 1 (index 2), then step 2 (index 3);
            // 3 is not below 3, so the sequence finishes.
            DoTween(m_SequenceData[m_SequenceIdx], ref previousTargetValue, () =>
            {
                if (m_SequenceIdx < m_SequenceData.Count)
                {
                    PlaySequence();
                }
                else
                {
                    OnFinishSequence();
                }
            });
            m_SequenceIdx++;
        }
        void OnFinishSequence()
        {
            // Reset runs before the callback, so the callback sees Playing as false and the index
            // as 0, and it may call Play again.
            Reset();
            OnSequenceComplete.Invoke();
        }
        void PlayParallelTweens()
        {
            Vector3 previoustargetvalue = Vector3.zero;
            // With three parallel steps the count reaches 0 on the third completion, whatever
            // order they finish in.
            int remaining = m_ParallelData.Count;
            for (int i = 0; i < m_ParallelData.Count; i++)
            {
                // Each lambda counts down a shared total. With no sequential steps, the sequence
                // ends only when the last parallel tween finishes.
                DoTween(m_ParallelData[i], ref previoustargetvalue, () =>
                {
                    remaining--;
                    if (m_SequenceData.Count <= 0 && remaining <= 0)
                    {
                        OnFinishSequence();
                    }
                     });
            }
        }
        /// <summary>
        /// Kills every tween DoTween started that is still active, then resets.
        /// </summary>
        public void Kill()
        {
            foreach (Tween tween in m_ActiveTweens)
            {
                if (tween.IsActive())
                {
                    // Tween.Kill without arguments does not fire OnComplete, so killing ends the
                    // sequence without calling its completion callback.
                    tween.Kill();
                }
            }
            m_ActiveTweens.Clear();
            Reset();
        }
        void CheckCanvasGroup()
        {
            if(m_CanvasGroup == null)
            {
                // Fetched once and reused, so InitialAlpha and Fade act on the same CanvasGroup.
                m_CanvasGroup = m_TrargetTransform.gameObject.GetOrAddComponent<CanvasGroup>();
            }
        }
        void SetInitialValues(Dictionary<string,object> initialValues)
        {
            // Caching first makes m_OrigSizeDelta and m_WorldPosition available to the Scale and
            // InitialPosition cases.
            CacheSizeData();
            // Keys that match no case are ignored. Values are unboxed to exact types, so a boxed
            // Vector3 under Scale or Size, or a Vector2 under Rotation or Position, throws
            // InvalidCastException.
            foreach(var initVal in initialValues)
            {
                switch(initVal.Key)
                {
                    case "Scale":
                        {
                            LogService.Log("Scale Set init m_OrigSizeDelta " + m_OrigSizeDelta.ToString() + " Value " + ((Vector2)initVal.Value).ToString());
                            // Scale multiplies the cached size: a cached 200x100 rect given (0.5,
                            // 2) becomes 100x200.
                            Vector2 initSize = m_OrigSizeDelta * ((Vector2)initVal.Value);
                            m_TrargetTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, initSize.x);
                            m_TrargetTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, initSize.y);
                        }
                        break;
                    case "Rotation":
                        {
                            m_TrargetTransform.localRotation = Quaternion.Euler((Vector3)initVal.Value);
                        }
                        break;
                    case "Position":
                        {
                            m_TrargetTransform.anchoredPosition = (Vector2)((Vector3)initVal.Value);
                        }
                        break;
                    case "Size":
                        {
                            m_TrargetTransform.sizeDelta = ((Vector2)initVal.Value);
                        }
                        break;
                    case "InitialAlpha":
                        {
                            CheckCanvasGroup();
                            // Convert.ToSingle accepts any convertible number or numeric string,
                            // not only a boxed float.
                            m_CanvasGroup.alpha = Convert.ToSingle(initVal.Value);
                        }
                        break;
                    case "InitialPosition":
                        {
                            // Unlike Position, this sets the world position, taken from the
                            // screen-edge helper and the cached world position.
                            m_TrargetTransform.position = AnchoredPositionFromType((MovementPosition)initVal.Value, m_WorldPosition);
                        }
                        break;
                }
            }
        }
        void DoTween(AnimationData animData, ref Vector3 previousTargetValue, Action OnComplete)
        {
            // MovePosition targets are derived from the cached world position; every other type
            // uses TargetValue as given.
            if(animData.AnimationType=="MovePosition")
            {
                previousTargetValue = AnchoredPositionFromType(animData.MovementTarget, m_WorldPosition);
            }
            else
            {
                previousTargetValue = animData.TargetValue;
            }
            // Works out to AnimationTime * timeReduction. Every step below uses these scaled
            // values.
            float time = (animData.AnimationTime-animData.AnimationTime* m_TimeModifier);
            float delay = (animData.AnimationDelay -animData.AnimationDelay* m_TimeModifier);
            LogService.Log("DO TWEEN " + animData.AnimationType);
            // A type that matches no case creates no tween and never calls OnComplete, so a chain
            // stops at that step.
            switch (animData.AnimationType)
            {
                case "Move":
                    {
                        m_CurrentTween = m_TrargetTransform.DOAnchorPos(previousTargetValue, time).SetEase(animData.EasingType).SetDelay(delay).OnComplete(() =>
                        {
                            OnComplete.Invoke();
                        });
                    }
                    break;
                case "Scale":
                    {
                        // The start size is read when the tween is created. The target is the
                        // cached original size times TargetValue, so 200x100 times (1.5, 1.5)
                        // gives 300x150.
                        Vector2 currentSize = new Vector2(m_TrargetTransform.rect.size.x, m_TrargetTransform.rect.size.y);

                        m_CurrentTween = DOTween.To(()=>currentSize, x =>  
                        {
                            m_TrargetTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, x.y);
                            m_TrargetTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, x.x);
                        }, m_OrigSizeDelta* (Vector2)previousTargetValue, time).SetEase(animData.EasingType).SetDelay(delay).OnComplete(() =>
                        {
                            OnComplete.Invoke();
                        });
                    }
                    break;
                case "Rotate":
                    {
                        // Euler components are interpolated one by one, so going from z 350 to z
                        // 10 turns through 180 rather than through 20 degrees.
                        Vector3 currentRotation = m_TrargetTransform.localRotation.eulerAngles;

                        m_CurrentTween = DOTween.To(() => currentRotation, x => m_TrargetTransform.localRotation = Quaternion.Euler(x), previousTargetValue, time)
                            .SetEase(animData.EasingType).SetDelay(delay).OnComplete(() =>
                            {
                                OnComplete.Invoke();
                            });
                    }
                    break;
                case "Fade":
                    {
                        CheckCanvasGroup();
                        // Only the x component of TargetValue is used as the target alpha.
                        m_CurrentTween = m_CanvasGroup.DOFade(previousTargetValue.x, time).SetEase(animData.EasingType).SetDelay(delay).OnComplete(() =>
                        {
                            OnComplete.Invoke();
                        });
                    }
                    break;
                case "Size":
                    {
                        m_CurrentTween = m_TrargetTransform.DOSizeDelta(previousTargetValue, time).SetEase(animData.EasingType).SetDelay(delay).OnComplete(() =>
                             {
                                 OnComplete.Invoke();
                             });
                    }
                    break;
                case "MovePosition":
                   
                    {
                        LogService.Log("MovePosition DoTween "+previousTargetValue.ToString()+" Current "+ m_TrargetTransform.anchoredPosition.ToString());
                        m_CurrentTween = m_TrargetTransform.DOAnchorPos(previousTargetValue, time).SetEase(animData.EasingType).SetDelay(delay).OnComplete(() =>
                        {
                            OnComplete.Invoke();
                        });
                    }
                    break;
            }

            if (m_CurrentTween != null && !m_ActiveTweens.Contains(m_CurrentTween))
            {
                // Inactive tweens are pruned before adding, so the list does not grow across many
                // plays.
                m_ActiveTweens.RemoveAll(t => !t.IsActive());
                m_ActiveTweens.Add(m_CurrentTween);
            }

            if (animData.Looping)
            {
                // Infinite loops never complete. A looping chained step holds the chain there, and
                // a looping parallel step keeps the countdown above 0 until Kill.
                m_CurrentTween.SetLoops(-1);
            }
        }
        Vector3 AnchoredPositionFromType(MovementPosition movePosition, Vector3 origPosition)
        {
            // Screen size is taken as twice the first corner of UIManager.WorldCorners, and
            // centerPos offsets the given position by half of it.
            Vector3[] screenCoords = UIManager.WorldCorners;
            Vector2 screenSize = new Vector2(screenCoords[0].x*2, screenCoords[0].y*2);
         
            Vector2 centerPos = new Vector2(origPosition.x + screenSize.x / 2, origPosition.y + screenSize.y / 2);
            Vector3 targetPos = origPosition;
    
            if(m_WorldCorners == null)
            {
                CacheSizeData();
            }

            switch (movePosition)
            {
                case MovementPosition.ScreenBottom:
                    {
                        // Uses the first cached world corner, which GetWorldCorners fills with the
                        // bottom-left. For example, position y 0, screen height 1080 and corner y
                        // -50 give 0 + 1080 - (540 + 50) = 490.
                        targetPos.y += screenSize.y - (centerPos.y + Mathf.Abs(m_WorldCorners[0].y));              
                    }
                    break;
                case MovementPosition.ScreenTop:
                    {
                        targetPos.y -= (centerPos.y - Mathf.Abs(m_WorldCorners[0].y));
                    }
                    break;
                case MovementPosition.ScreenLeft:
                    {
                        targetPos.x += screenSize.x - (centerPos.x + Mathf.Abs(m_WorldCorners[0].x));
                    }
                    break;
                case MovementPosition.ScreenRight:
                    {
                        targetPos.x -= (centerPos.x - Mathf.Abs(m_WorldCorners[0].x));
                    }
                    break;
                case MovementPosition.Origin:
                    {
                        // Origin ignores the given position; values that match no case return that
                        // position unchanged.
                        targetPos = Vector3.zero;
                    }
                    break;
            }
            return targetPos;
        }


    }
}
