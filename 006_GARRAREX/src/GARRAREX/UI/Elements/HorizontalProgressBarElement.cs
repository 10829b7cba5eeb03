/*
 * Drives a horizontal fill bar by moving the right anchor of the fill rect. SetValue clamps the
 * value to 0..1, stores whether to animate and a completion callback, and marks the element dirty.
 * The next UpdateElement applies the value. An animated increase tweens anchorMax.x over
 * m_TweenDuration with an OutCirc ease, while a decrease or a non-animated change snaps at once.
 * The callback moves from a pending slot to an active slot only when the value is applied.
 */
using DG.Tweening;
using GARRAREX.UI.Components;
using UnityEngine;
using Acme.UI.Elements;

namespace GARRAREX.UI.Elements
{
    public class HorizontalProgressBarElement : ProgressBarBaseElement
    {
        [SerializeField] private float          m_TweenDuration  = 1.0f;

        [SerializeField] private GARRAREXImage      m_ImgBackground;
        [SerializeField] private GARRAREXImage      m_ImgFill;
        [SerializeField] private RectTransform  m_RTFill;

        private Tween                           m_Tween;
        /// <summary>
        /// Starts true so the first UpdateElement applies the initial m_Value even before any
        /// SetValue call.
        /// </summary>
        private bool                            m_ValueChanged   = true;
        private bool                            m_Animate;
        private System.Action                   m_OnAnimationFinished;
        private System.Action                   m_PendingOnAnimationFinished;

        public override void SetValue(float value, bool animate, System.Action onAnimationFinished = null)
        {
            m_Value = Mathf.Clamp01(value);
            m_Animate = animate;
            m_PendingOnAnimationFinished = onAnimationFinished;
            m_ValueChanged = true;
            SetDirty();
        }
        
        public override void UpdateElement()
        {
            base.UpdateElement();

            var anchorMax = m_RTFill.anchorMax;

            if (m_ValueChanged)
            {
                if (m_Tween != null)
                {
                    // Kill(true) completes the running tween, so its OnComplete fires the earlier
                    // caller's callback before the new callback is installed below.
                    m_Tween.Kill(true);
                    m_Tween = null;
                }

                m_OnAnimationFinished = m_PendingOnAnimationFinished;
                m_PendingOnAnimationFinished = null;

                // Only growth animates: going from 0.3 to 0.8 tweens, while 0.8 to 0.3 snaps; an
                // equal value also snaps and reports completion immediately.
                if (m_Animate && m_Value > anchorMax.x)
                {
                    m_Tween = m_RTFill.DOAnchorMax(new Vector2(m_Value, anchorMax.y), m_TweenDuration).SetEase(Ease.OutCirc)
                        .OnComplete(OnAnimationFinished);
                }
                else
                {
                    anchorMax.x = m_Value;
                    m_RTFill.anchorMax = anchorMax;
                    
                    OnAnimationFinished();
                }

                m_ValueChanged = false;
            }
        }

        private void OnAnimationFinished()
        {
            m_OnAnimationFinished?.Invoke();
            m_OnAnimationFinished = null;
            m_Tween = null;
        }

        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_ImgBackground);
            RegisterChildrenComponent(m_ImgFill);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_ImgBackground);
            DeregisterChildrenComponent(m_ImgFill);
        }
    }
}
