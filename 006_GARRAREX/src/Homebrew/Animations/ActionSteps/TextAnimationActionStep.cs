/*
 * Counts a number up or down on a GARRAREXTextMeshProUGUI by tweening a float and showing its
 * floored integer as the text. StartEndValues sets the counter to the start value. Reset and
 * ResetOriginal only change the counter, so the text changes at the next tween update.
 */
using DG.Tweening;
using DG.Tweening.Core;
using GARRAREX.UI.Components;
using System.Collections.Generic;
using UnityEngine;
namespace Homebrew.Animations.ActionSteps
{

    public class TextAnimationActionStep : AnimationAction
    {
        GARRAREXTextMeshProUGUI m_TextComponent = null;

        float m_StartValue;
        float m_OriginalValue;
        float m_CurrentValue;

        public override void Reset()
        {
            m_CurrentValue = m_StartValue;
        }
        public override void ResetOriginal()
        {
            m_CurrentValue = m_OriginalValue;
        }

        public override void Init(Transform component, Dictionary<string, object> targetValues, float duration)
        {
            m_TextComponent = component.gameObject.GetComponent<GARRAREXTextMeshProUGUI>();
            base.Init(component, targetValues, duration);
        }
        protected override void StartEndValues(object startValue, object endValue)
        {
            // The value must be non-null, and its ToString must parse as a float in the current
            // culture.
            m_StartValue = float.Parse(startValue.ToString());
            m_CurrentValue = m_StartValue;
        }
        protected override Tween GetTween(object endValue, float duration)
        {
            float newVal = float.Parse(endValue.ToString());
            return DOTween.To(()=>m_CurrentValue, x => 
            {
                m_CurrentValue = x; 
                // Flooring shows 42.7 as 42 and -0.5 as -1, so a count from 0 to 100 shows 100
                // only at the final step.
                m_TextComponent.text = Mathf.FloorToInt(m_CurrentValue).ToString(); 
            }, newVal, duration);
        }
    }
}
