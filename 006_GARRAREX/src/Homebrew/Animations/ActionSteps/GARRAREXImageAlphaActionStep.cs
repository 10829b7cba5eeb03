/*
 * Fades a GARRAREXImage by tweening only the alpha of a cached copy of its color and writing that
 * copy back to the image on every tween update. Init must run first, because it captures the
 * image, its color and its starting alpha. ResetOriginal later restores that starting alpha, while
 * Reset applies the parsed start alpha.
 */
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using GARRAREX.UI.Components;
using GARRAREX;

namespace Homebrew.Animations.ActionSteps
{

    /// <summary>
    /// Tweens only the alpha of an GARRAREXImage; RGB is taken once from the image at Init.
    /// </summary>
    public class GARRAREXImageAlphaActionStep : AnimationAction
    {
        GARRAREXImage m_ImageComponent = null;
        /// <summary>
        /// Working copy of the image color; every write to the image goes through it, so RGB stays
        /// as captured in Init.
        /// </summary>
        Color m_Color;

        float m_EndValue;
        float m_StartValue;
        float m_OriginalValue;

        public override void ResetOriginal()
        {
            m_Color.a = m_OriginalValue;
            m_ImageComponent.color = m_Color;
        }
        public override void Reset()
        {
            m_Color.a = m_StartValue;
            m_ImageComponent.color = m_Color;
        }

        public override void Init(Transform component, Dictionary<string, object> targetValues, float duration)
        {
            m_ImageComponent = component.gameObject.GetComponent<GARRAREXImage>();
            m_Color = m_ImageComponent.color;
            m_OriginalValue = m_Color.a;
            base.Init(component, targetValues, duration);
        }
        protected override void StartEndValues(object startValue, object endValue)
        {
            m_StartValue = Parse(startValue);
            m_EndValue = Parse(endValue);
        }
        protected override Tween GetTween(object endValue, float duration)
        {
            // Accepts boxed numbers or strings via ToString, parsed with the invariant culture.
            float newVal = Parse(endValue);
            LogService.Log("GetTween duration " + duration + " Val " + endValue);
            // For example, a tween from alpha 1 to an end value of 0.25 over 0.5 seconds pushes
            // alphas falling from 1 to 0.25 into the image at each step.
            return DOTween.ToAlpha(() => m_Color, x => { m_Color = x; m_ImageComponent.color = m_Color;}, newVal, duration);
        }
    }
}
