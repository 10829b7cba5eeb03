/*
 * Turns a data dictionary into settings for an AnimationComponent: a play-on-awake flag, initial
 * values grouped by sequence name, and ordered tween steps grouped by sequence name.
 * SetupElementData walks the incoming keys. It sends each "InitialValues" record to AddInitData
 * and each "AnimationSequence" record to AddAnimationSequenceStep, which appends the step built by
 * ParseAnimationData. PopulateComponent stores the component and passes this whole element to its
 * Setup. UpdateElement repeats that Setup once a component is stored, so the component reads the
 * dictionaries after they have been filled.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using DG.Tweening;
using Homebrew.Animations;
using Homebrew.Core;
using Homebrew.Data;
using Homebrew.Responses;
using Homebrew.Components;
using GARRAREX;
using UnityEngine;

namespace Homebrew.Elements
{
    using AnimationData = Homebrew.Animations.AnimationData;

    public class GARRAREXAnimationElement : AbstractHomebrewElement
    {
        /// <summary>
        /// Null until PopulateComponent assigns it. UpdateElement checks for null, but SetActive
        /// dereferences it directly, so SetActive must only be called after PopulateComponent.
        /// </summary>
        public AnimationComponent m_AnimationComponent;
        public bool m_PlayOnAwake = true;
        public MovementPosition m_InitialPosition = MovementPosition.Origin; 
        /// <summary>
        /// Outer key is the sequence name, or the empty string when a record has no SequenceName.
        /// Inner key is the value name: InitialPosition holds a MovementPosition, InitialAlpha a
        /// float, PlayOnEnable a bool, and any other key a Vector2 or Vector3.
        /// </summary>
        public Dictionary<string, Dictionary<string,object>> m_InitialValues = new Dictionary<string, Dictionary<string, object>>();
        /// <summary>
        /// Sequence name to SequenceData. Each "AnimationSequence" record adds one step to the
        /// sequence it names.
        /// </summary>
        public Dictionary<string, SequenceData> m_AnimationData = new Dictionary<string, SequenceData>();
        /// <summary>
        /// Filled only by SetSimpleData, with every value stored as its ToString() text.
        /// </summary>
        public Dictionary<string, string> m_BehaviourDict = new Dictionary<string, string>();

        public GARRAREXAnimationElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData = null) :
            base(elementID, typeof(AnimationComponent), parentID, panelRef, elementData)
        {
            
        }

        /// <summary>
        /// The inner dictionaries and SequenceData objects are added by reference, so both elements
        /// share them and a later change through one is seen by the other. Add throws if this
        /// element already holds one of the keys. The behaviour dictionary is replaced with an
        /// empty one, not copied.
        /// </summary>
        public void CopyElementData(GARRAREXAnimationElement refElement)
        {
            m_PlayOnAwake = refElement.m_PlayOnAwake;
            foreach (KeyValuePair<string, Dictionary<string,object>>  initValue in refElement.m_InitialValues)
            {
                m_InitialValues.Add(initValue.Key, initValue.Value);
            }
            m_InitialPosition = refElement.m_InitialPosition;
            foreach (KeyValuePair<string, SequenceData>  data in refElement.m_AnimationData)
            {
                m_AnimationData.Add(data.Key, data.Value);
            }
            m_BehaviourDict = new Dictionary<string, string>();
        }

        private void AddInitData(object initData)
        {
            string initSequenceName = string.Empty;
            var valueDict = (Dictionary<string, object>)initData;
            if (valueDict.ContainsKey("SequenceName"))
            {
                initSequenceName = valueDict["SequenceName"].ToString();
            }
            // Every key except SequenceName becomes one entry. A value name repeated for the same
            // sequence, even across separate records, makes Add throw.
            foreach (var valuePair in valueDict)
            {
                if (valuePair.Key.Equals("SequenceName"))
                {
                    continue;
                }

                // The inner dictionary is created on first use, so a record holding only
                // SequenceName adds nothing.
                if (!m_InitialValues.ContainsKey(initSequenceName))
                {
                    m_InitialValues.Add(initSequenceName, new Dictionary<string, object>());
                }
                
                if (valuePair.Key.Equals("InitialPosition"))
                {
                    // Enum.Parse throws if the text is not a MovementPosition member name.
                    m_InitialValues[initSequenceName].Add(valuePair.Key, (MovementPosition)System.Enum.Parse(typeof (MovementPosition), valuePair.Value.ToString()));
                }
                else if (valuePair.Key.Equals("InitialAlpha"))
                {
                    m_InitialValues[initSequenceName].Add(valuePair.Key, Convert.ToSingle(valuePair.Value));
                }
                else if (valuePair.Key.Equals("PlayOnEnable"))
                {
                    m_InitialValues[initSequenceName].Add(valuePair.Key, (bool)valuePair.Value);
                }
                else
                {
                    // Any other key is treated as a vector. Three or more components give a
                    // Vector3 and extra components are ignored; otherwise the first two give a
                    // Vector2. For example, [1, 2] becomes Vector2(1, 2) and [1, 2, 3, 4] becomes
                    // Vector3(1, 2, 3). At least two components are needed.
                    var data = valuePair.Value.ParseVectorData();
                    if (data.Length > 2)
                    {
                        m_InitialValues[initSequenceName].Add(valuePair.Key, new Vector3(data[0], data[1], data[2]));
                    }
                    else
                    {
                        m_InitialValues[initSequenceName].Add(valuePair.Key, new Vector2(data[0], data[1]));
                    }
                }
            }
        }
        
        /// <summary>
        /// Keys other than the three cases are ignored. The direct casts throw if PlayOnAwake is
        /// not a boxed bool or the lists are not object[].
        /// </summary>
        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            foreach (var dict in elementData)
            {
                switch (dict.Key)
                {
                    case "PlayOnAwake":
                        m_PlayOnAwake = (bool) dict.Value;
                        break;
                    case "InitialValues":
                        var initdataList = (object[])dict.Value;
                        foreach (var initData in initdataList)
                        {
                            AddInitData(initData);
                        }

                        break;
                    case "AnimationSequence":
                        // Records with the same SequenceName append to one sequence in the order
                        // they appear, so list order is step order.
                        var animdataList = (object[])dict.Value;
                        foreach (var animData in animdataList)
                        {
                            var valueDict = (Dictionary<string, object>)animData;
                            var sequenceKey = string.Empty;
                            if (valueDict.ContainsKey("SequenceName"))
                            {
                                sequenceKey = valueDict["SequenceName"].ToString();
                            }

                            string linkedSequenceID = "";
                            if (valueDict.ContainsKey("LinkedSequenceID"))
                            {
                                linkedSequenceID = valueDict["LinkedSequenceID"].ToString();
                            }
                            
                            AddAnimationSequenceStep(sequenceKey, valueDict, linkedSequenceID);
                        }

                        break;
                }
            }
        }
        
        /// <summary>
        /// ReferencedSequence is overwritten by every step. The last step read for a sequence
        /// decides its link, including an empty link when that step has none.
        /// </summary>
        private void AddAnimationSequenceStep(string sequenceKey, Dictionary<string, object> sequenceData, string linkedSequenceID)
        {
            if (!m_AnimationData.ContainsKey(sequenceKey))
            {
                m_AnimationData.Add(sequenceKey, new SequenceData());
            }

            m_AnimationData[sequenceKey].ReferencedSequence = linkedSequenceID;
            
            m_AnimationData[sequenceKey].SequenceTweens.Add(ParseAnimationData(sequenceData));
        }

        /// <summary>
        /// TemplateAnimationID is skipped. Add throws on any key already present, including keys
        /// from an earlier call.
        /// </summary>
        public void SetSimpleData(Dictionary<string, object> componentData)
        {
            foreach (var dataPair in componentData)
            {
                if (dataPair.Key == "TemplateAnimationID")
                {
                    continue;
                }
                m_BehaviourDict.Add(dataPair.Key, dataPair.Value.ToString());
            }
        }
        
        /// <summary>
        /// Setup is only repeated after PopulateComponent has stored a component; before that, only
        /// the base update runs.
        /// </summary>
        public override void UpdateElement(Dictionary<string, object> newData)
        {
            base.UpdateElement(newData);

            if (m_AnimationComponent != null)
            {
                m_AnimationComponent.Setup(this);
            }
        }

        public override void SetActive(bool active)
        {
            m_AnimationComponent.gameObject.SetActive(active);
        }

        /// <summary>
        /// Only keys that are present are written; absent keys keep the defaults of a new
        /// AnimationData. Enum.Parse throws on names not in SFXManager.eButtonType, Ease or
        /// MovementPosition, and the bool casts throw on non-bool values.
        /// </summary>
        private Animations.AnimationData ParseAnimationData(Dictionary<string, object> animDict)
        {
            var animData = new Animations.AnimationData();
            
            if (animDict.ContainsKey("Sound"))
            {
                animData.AnimationSound = (SFXManager.eButtonType)Enum.Parse(typeof (SFXManager.eButtonType), animDict["Sound"].ToString());  
            }
            if (animDict.ContainsKey("Type"))
            {
                animData.AnimationType = animDict["Type"].ToString();  
            }
            if (animDict.ContainsKey("Easing"))
            {
                animData.EasingType = (Ease)Enum.Parse(typeof (Ease), animDict["Easing"].ToString());  
            }
            if (animDict.ContainsKey("Duration"))
            {
                animData.AnimationTime = animDict["Duration"].ParseFloatData();    
            }
            if (animDict.ContainsKey("Delay"))
            {
                animData.AnimationDelay = animDict["Delay"].ParseFloatData();    
            }
            if (animDict.ContainsKey("Sequence"))
            {
                animData.SequenceAnimation = (bool)animDict["Sequence"];    
            }
            if (animDict.ContainsKey("PlayOnEnable"))
            {
                animData.PlayOnEnable = (bool)animDict["PlayOnEnable"];    
            }
            if (animDict.ContainsKey("TargetValue"))
            {
                var values = animDict["TargetValue"].ParseVectorData();
                // Unlike the initial values, TargetValue is always a Vector3. Two components get a
                // z of 0, so [4, 5] becomes (4, 5, 0).
                if (values.Length > 2)
                {
                    animData.TargetValue = new Vector3(values[0], values[1], values[2]);
                }
                else
                {
                    animData.TargetValue = new Vector3(values[0], values[1], 0f);
                }
            }
            if (animDict.ContainsKey("Loop"))
            {
                animData.Looping = (bool)animDict["Loop"];    
            }
            if (animDict.ContainsKey("TargetMovement"))
            {
                animData.MovementTarget = (MovementPosition)Enum.Parse(typeof (MovementPosition), animDict["TargetMovement"].ToString());  
            }
            return animData;
        }

        public override object PopulateComponent(object componentObject)
        {
            // Setup receives the whole element, so every dictionary and flag must be filled before
            // this call.
            m_AnimationComponent = (AnimationComponent) componentObject;
            m_AnimationComponent.Setup(this);
            
            return m_AnimationComponent;
        }
    }
}
