/*
 * Turns one keyframe entry into animation steps on a given transform, then plays or resets those
 * steps together. InitComponent reads each named action's value map and builds the steps: one text
 * step for TextCountdown, one alpha step for Alpha, and one transform step per value bundle for
 * Transform. Each step is initialised with the sequence's duration. BeginAnimation then returns
 * one tween per step, in step order, and both reset methods visit the steps from last to first.
 * Action names the switch does not handle are ignored, and each InitComponent call appends steps
 * rather than replacing them.
 */
using DG.Tweening;
using Homebrew.Animations;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Homebrew.Animations
{
    public class AnimationKeyframes
    {
        #region Fields (5) 

        string m_Name;
        /// <summary>
        /// Filled by InitComponent and empty until then, so BeginAnimation returns an empty list if
        /// it runs first.
        /// </summary>
        private List<IKeyframeAction> m_AnimationSteps = new List<IKeyframeAction>();
        KeyFrameData m_Data;
        /// <summary>
        /// Only its Duration is read here; each step's Init turns its "from", "to" and percentage
        /// keys into times against that duration.
        /// </summary>
        protected KeyframeSequenceData m_TweenData;

        public string Name
        {
            get
            {
                return m_Name;
            }
        }
        #endregion Fields 

        #region Constructors (1) 

        public AnimationKeyframes(KeyFrameData data, KeyframeSequenceData tweenData)
        {
            m_Name = data.ID;
            m_Data = data;
            m_TweenData = tweenData;
        }

        #endregion Constructors 

        #region Methods (6) 

        // Public Methods (4) 

        public void InitComponent(Transform animTrans)
        {
            // Each entry maps an action name to its own key-to-value map, which is handed to the
            // step's Init unchanged unless it is a Transform.
            foreach (var kvp in m_Data.Data)
            {
                string action = kvp.Key;
                switch (action)
                {
                    case "TextCountdown":
                        var textAction = new ActionSteps.TextAnimationActionStep();
                        textAction.Init(animTrans, kvp.Value, m_TweenData.Duration);
                        m_AnimationSteps.Add(textAction);
                        break;
                    case "Alpha":
                        AnimationAction alphaStep = null;
                        // Picks the alpha step from components looked up by type name. An image
                        // component wins over a text component, and with neither present the
                        // transform alpha step is used.
                        switch (animTrans.GetComponent("GARRAREXImage") != null ? "GARRAREXImage" : animTrans.GetComponent("GARRAREXTextMeshProUGUI") != null ? "GARRAREXText" : string.Empty)
                        {
                            case "GARRAREXImage":
                                alphaStep = new ActionSteps.GARRAREXImageAlphaActionStep();
                                break;
                            case "GARRAREXText":
                                alphaStep = new ActionSteps.TextAlphaActionStep();
                                break;
                            default:
                                alphaStep = new ActionSteps.TransformAlphaActionStep();
                                break;
                        }

                        alphaStep.Init(animTrans, kvp.Value, m_TweenData.Duration);
                        m_AnimationSteps.Add(alphaStep);
                        break;
                    case "Transform":
                        // This one is a little complicated :/
                        // We have to allow for multiple values for the transform values, but we still need to group them under one "Animation Step"
                        // So let's break down our Values, and put them into bundles
                        List<Dictionary<string, object>> bundledValues = new List<Dictionary<string, object>>();
                        // Entry j of every key goes into bundle j. For from [a1, a2] and to [b1,
                        // b2], bundle 0 becomes {from a1, to b1} and bundle 1 becomes {from a2, to
                        // b2}.
                        var keys = kvp.Value.Keys.ToList();

                        for (int i = 0; i < keys.Count; i++)
                        {
                            object valueObj = kvp.Value[keys[i]];
                            // Each values is now grouped with the same key from the others
                            string[] types = null;
                            // Only these two value types are handled, so every key of a Transform
                            // action must hold a List<string> or a string[].
                            if (valueObj.GetType() == typeof(List<string>))
                            {
                                types = ((List<string>)valueObj).ToArray();
                            }
                            else if (valueObj.GetType() == typeof(string[]))
                            {
                                types = (string[])valueObj;
                            }

                            // If we are the first item in the bundle, we need to create our bundles, otherwise we just add to the existing
                            for (int j = 0; j < types.Length; j++)
                            {
                                // The first key creates one bundle per entry, and later keys index
                                // into those bundles, so no later key may have more entries than
                                // the first.
                                var valDict = (i > 0) ? bundledValues[j] : new Dictionary<string, object>();
                                valDict.Add(keys[i], types[j]);
                                if (i == 0)
                                {
                                    bundledValues.Add(valDict);
                                }
                                else
                                {
                                    bundledValues[j] = valDict;
                                }
                            }
                        }

                        // Each bundle is a action step
                        for (int i = 0; i < bundledValues.Count; i++)
                        {
                            // Each bundle becomes its own step, so several transform changes in
                            // one action each get their own tween in BeginAnimation.
                            var transStep = new ActionSteps.TransformActionStep();
                            transStep.Init(animTrans, bundledValues[i], m_TweenData.Duration);
                            m_AnimationSteps.Add(transStep);
                        }

                        break;
                }
            }
        }

        public List<Tween> BeginAnimation()
        {
            List<Tween> mainTweens = new List<Tween>();
            for (int i = 0; i < m_AnimationSteps.Count; i++)
            {
                // Steps are not chained to each other; each step's Play builds its own sequence
                // from its keyframe times, and the sequences are only collected here.
                mainTweens.Add(m_AnimationSteps[i].Play());
            }
            return mainTweens;
        }

        public void ResetToOriginal()
        {
            // Walks backwards so that, where several steps touch the same property, the first
            // step's original value is applied last and is the one that stays.
            for (int i = m_AnimationSteps.Count; i > 0; i--)
            {
                m_AnimationSteps[i - 1].ResetOriginal();
            }
        }

        /// <summary>
        /// Reset this animation to its initial transform value, BUT maintain the change in values that it made
        /// </summary>
        public void Reset()
        {
            // Uses the same reverse order as ResetToOriginal; the logged index counts from 1.
            for (int i = m_AnimationSteps.Count; i > 0; i--)
            {
                LogService.Log("Resetting [" + i + "] ");
                m_AnimationSteps[i - 1].Reset();
            }
        }

        #endregion Methods 
    }
}
