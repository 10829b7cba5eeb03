/*
 * Turns animation element data into keyframes and trigger-keyed sequences for a
 * GARRAREXKeyframeAnimation component. Keyframes go into the static KeyFrameContainer.KeyFrames,
 * which is shared across elements and keeps the first entry for each ID. Sequences are parsed into
 * m_SequenceData, one list per trigger. After PopulateComponent captures the component,
 * SetComponentsFromIDs hands it that map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Homebrew.Animations;
using Homebrew.Components;
using UnityEngine;
using GARRAREX.Utils.Extensions;

namespace Homebrew.Elements
{
    public class GARRAREXKeyframeAnimationElement : AbstractHomebrewElement
    {
        public AnimationKeyframes KeyFrames => m_KeyframeReference;
        public float Duration => m_Duration;

        private GARRAREXKeyframeAnimation m_AnimComponent;
        /// <summary>
        /// Maps a trigger name to its ordered sequence steps. Dictionary.Add throws
        /// ArgumentException on a repeated trigger. For example, an AnimDataList entry for
        /// "OnFirstVisible" together with the legacy "Sequence" key fails this way.
        /// </summary>
        private Dictionary<string, List<KeyframeSequenceData>> m_SequenceData = new Dictionary<string, List<KeyframeSequenceData>>();
        private AnimationKeyframes m_KeyframeReference;
        private float m_Duration = 1f;
        
        public GARRAREXKeyframeAnimationElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData)
            : base(elementID, typeof(GARRAREXKeyframeAnimation), parentID, panelRef, elementData)
        { }

        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            
            //	Registering the keyframes
            if (elementData.ContainsKey("keyframes"))
            {
                object[] keyframes = null;

                // Accepts an object array, an array of dictionaries (assignable through array
                // covariance), or otherwise a List<object>. Any other type throws
                // InvalidCastException at the cast.
                if (elementData["keyframes"].GetType() == typeof(object[]))
                {
                    keyframes = (object[])elementData["keyframes"];
                }
                else if (elementData["keyframes"].GetType() == typeof(Dictionary<string, object>[]))
                {
                    keyframes = ((Dictionary<string, object>[])elementData["keyframes"]).ToArray();
                }
                else
                {
                    keyframes = ((List<object>)elementData["keyframes"]).ToArray();
                }
                
                for (int i = 0; i < keyframes.Length; i++)
                {
                    KeyFrameData keyframeData = new KeyFrameData();
                    // Every keyframe entry must be a string-keyed dictionary, or the cast throws.
                    keyframeData.ParseData((Dictionary<string, object>) keyframes[i]);

                    //	Ensure we only ever store a unique keyframe by its ID
                    if (!KeyFrameContainer.KeyFrames.ContainsKey(keyframeData.ID))
                        KeyFrameContainer.KeyFrames.Add(keyframeData.ID, keyframeData);
                }
            }

            //	Populate the sequence data
            if (elementData.ContainsKey("AnimDataList"))
            {
                object[] animDataList = null;
                // The same three collection shapes as the keyframes, checked in a different order,
                // with the dictionary array as the fallback cast.
                if (elementData["AnimDataList"].GetType() == typeof(object[]))
                {
                    animDataList = (object[])elementData["AnimDataList"];
                }
                else if (elementData["AnimDataList"].GetType() == typeof(List<object>))
                {
                    animDataList = ((List<object>)elementData["AnimDataList"]).ToArray();
                }
                else
                {
                    animDataList = ((Dictionary<string, object>[])elementData["AnimDataList"]).ToArray();
                }
                
                for (int i = 0; i < animDataList.Length; i++)
                {
                    var animData = (Dictionary<string, object>)animDataList[i];
                    var trigger = "";
                    var sequence = "";
                    
                    animData.GetValidEntry("Sequence", out sequence);
                    animData.GetValidEntry("Trigger", out trigger);

                    // Each AnimDataList entry adds one trigger. Two entries naming the same
                    // trigger throw inside ParseSequenceData.
                    ParseSequenceData(trigger, sequence);
                }
            }
            
            //	Legacy of Sequence only, just add it to the play on awake trigger by default
            if (elementData.ContainsKey("Sequence"))
            {
                // Processed after AnimDataList, so the legacy key clashes with any explicit
                // "OnFirstVisible" entry.
                ParseSequenceData("OnFirstVisible", elementData["Sequence"].ToString());
            }
        }

        /// <summary>
        /// Splits on '&amp;', one KeyframeSequenceData per step, for example "fadeIn&amp;slide"
        /// gives two steps. An empty string still yields one step with empty data, because Split
        /// returns a single element.
        /// </summary>
        private void ParseSequenceData(string triggerKey, string sequenceData)
        {
            string[] keyframeSequence = sequenceData.Split('&');
            var seqDataList = new List<KeyframeSequenceData>(keyframeSequence.Length);
            for (int j = 0; j < keyframeSequence.Length; j++)
            {
                KeyframeSequenceData seqData = new KeyframeSequenceData();
                seqData.ParseData(keyframeSequence[j]);
                seqDataList.Add(seqData);
            }

            m_SequenceData.Add(triggerKey, seqDataList);
        }
        
        public override object PopulateComponent(object componentObject)
        {
            m_AnimComponent = (GARRAREXKeyframeAnimation)componentObject;
            return m_AnimComponent;
        }

        public override void SetActive(bool active)
        {
            m_AnimComponent.gameObject.SetActive(active);
        }

        public override void SetComponentsFromIDs(string cloneID = "")
        {
            base.SetComponentsFromIDs(cloneID);
            
            // Needs m_AnimComponent from PopulateComponent. The sequence map is passed as a
            // reference, not copied here.
            m_AnimComponent.Setup(m_SequenceData, m_AnimComponent.gameObject);
        }
    }
}
