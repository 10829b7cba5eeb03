/*
 * Init finds or adds the CanvasGroup and records its alpha as the original before the base Init
 * runs. Reset and ResetOriginal set that alpha straight to the start or the original value.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Homebrew.Animations.ActionSteps
{
    /// <summary>
    /// Tweens the alpha of any object through a CanvasGroup on it (added when missing), so the
    /// object and all its children fade together.
    /// </summary>
    public class TransformAlphaActionStep : AnimationAction
    {
        CanvasGroup m_CanvasGroup = null;

        float m_StartValue;
        float m_EndValue;
        float m_OriginalValue;

        public override void ResetOriginal()
        {
            m_CanvasGroup.alpha = m_OriginalValue;
        }

        public override void Reset()
        {
            m_CanvasGroup.alpha = m_StartValue;
        }

        public override void Init(Transform component, Dictionary<string, object> targetValues, float duration)
        {
            m_CanvasGroup = component.gameObject.GetComponent<CanvasGroup>();
            if (m_CanvasGroup == null)
            {
                // A newly added CanvasGroup has alpha 1, so in that case the recorded original is
                // 1.
                m_CanvasGroup = component.gameObject.AddComponent<CanvasGroup>();
            }

            m_OriginalValue = m_CanvasGroup.alpha;
            base.Init(component, targetValues, duration);
        }

        protected override void StartEndValues(object startValue, object endValue)
        {
            m_StartValue = Parse(startValue);
            m_EndValue = Parse(endValue);
        }

        protected override Tween GetTween(object endValue, float duration)
        {
            // The getter reads the live alpha, so the fade starts from wherever the alpha stands
            // now, not from m_StartValue.
            return DOTween.To(() => m_CanvasGroup.alpha, x => m_CanvasGroup.alpha = x, Parse(endValue), duration);
        }
    }
}
