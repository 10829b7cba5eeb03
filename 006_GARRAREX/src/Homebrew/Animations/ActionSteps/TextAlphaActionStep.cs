/*
 * Fades a GARRAREXTextMeshProUGUI by tweening the alpha of a cached copy of its color and
 * assigning the copy back to the text on each update. Init captures the component, its color and
 * its original alpha before base.Init. Reset applies the parsed start alpha and ResetOriginal the
 * alpha seen at Init, and both keep the captured RGB.
 */
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using TMPro;
using GARRAREX.UI.Components;
using GARRAREX;

namespace Homebrew.Animations.ActionSteps
{

    public class TextAlphaActionStep : AnimationAction
    {
        GARRAREXTextMeshProUGUI m_TextComponent = null;
        Color m_Color;

        float m_EndValue;
        float m_StartValue;
        float m_OriginalValue;

        public override void Reset()
        {
            m_Color.a = m_StartValue;
            m_TextComponent.color = m_Color;
        }
        public override void ResetOriginal()
        {
            m_Color.a = m_OriginalValue;
            m_TextComponent.color = m_Color;
        }

        public override void Init(Transform component, Dictionary<string, object> targetValues, float duration)
        {
            m_TextComponent = component.gameObject.GetComponent<GARRAREXTextMeshProUGUI>();
            m_Color = m_TextComponent.color;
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
            // Any value whose ToString parses as a float in the invariant culture is accepted.
            float newVal = Parse(endValue);
            LogService.Log("GetTween duration "+duration+" Val "+endValue);
            // The target alpha comes from the argument parsed above rather than from m_EndValue,
            // so the value passed in decides where the fade ends.
            return DOTween.ToAlpha(() => m_Color, x => { m_Color = x; m_TextComponent.color = m_Color; },  newVal, duration);
        }

    }
}
