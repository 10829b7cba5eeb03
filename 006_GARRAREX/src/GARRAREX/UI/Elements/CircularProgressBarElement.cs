/*
 * A round progress bar whose fill amount can animate upward. Its centre shows an icon or an image,
 * or is left out entirely. SetValue only records the target, the animate flag and a callback, then
 * calls SetDirty. The next UpdateElement applies the preset's visibility and insets, refits the
 * image aspect ratio, and then either tweens or snaps the fill. Each completion callback is run
 * once, when the fill reaches its target, and is then cleared.
 */
using System;
using DG.Tweening;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;
using Acme.UI.Elements;

namespace GARRAREX.UI.Elements
{
    public class CircularProgressBarElement : ProgressBarBaseElement
    {
        public enum ePreset
        {
            Icon,
            Image,
            Mesh
        }

        public override void SetValue(float value, bool animate, Action onAnimationFinished = null)
        {
            // The value is clamped to 0..1 and stored. The fill itself does not change until the
            // next rebuild calls UpdateElement.
            m_Value = Mathf.Clamp01(value);
            m_Animate = animate;
            // Only the callback from the last call made before a rebuild is kept.
            m_PendingOnAnimationFinished = onAnimationFinished;
            m_ValueChanged = true;
            SetDirty();
        }

        public void SetImage(Sprite sprite)
        {
            m_ImgGraphic.sprite = sprite;
            UpdateImageAspectRatio();
        }

        public void SetImage(string url)
        {
            // The image may finish loading later, so the aspect ratio is refreshed from the load
            // callback rather than right away.
            m_ImgGraphic.LoadImage(url, a => UpdateImageAspectRatio());
        }

        public void SetImage(ShopItem item)
        {
            m_ImgGraphic.LoadImage(item, a => UpdateImageAspectRatio());
        }

        public void SetIcon(Sprite sprite)
        {
            m_ImgIcon.SetSprite(sprite);
        }

        public void SetIcon(string url)
        {
            m_ImgIcon.LoadImage(url);
        }

        public override void UpdateElement()
        {
            base.UpdateElement();
            if (m_PresetChanged)
            {
                // Mesh hides the inner disc and shows an outline behind the fill. Icon shows only
                // the icon. Image shows the picture together with its own outline.
                m_Inner.gameObject.SetActive(m_Preset != ePreset.Mesh);
                m_ImgIcon.gameObject.SetActive(m_Preset == ePreset.Icon);
                m_ImgGraphic.gameObject.SetActive(m_Preset == ePreset.Image);
                m_InnerOutline.gameObject.SetActive(m_Preset == ePreset.Image);
                m_FillBGOutline.gameObject.SetActive(m_Preset == ePreset.Mesh);
                // For Mesh the fill rect is inset by 8 units on every side; offsetMax is negated
                // so both edges move inward.
                var offset = m_Preset == ePreset.Mesh ? new Vector2(8, 8) : Vector2.zero;
                m_RTFill.offsetMin = offset;
                m_RTFill.offsetMax = -offset;
            }
            
            if (m_ImgGraphic.gameObject.activeSelf)
            {
                UpdateImageAspectRatio();
            }

            if (m_ValueChanged)
            {
                if (m_Tween != null)
                {
                    // Killing with completion finishes the old tween and fires its OnComplete, so
                    // the previous callback runs here. The callbacks are swapped only after this,
                    // so the new callback is not fired by the kill.
                    m_Tween.Kill(true);
                    m_Tween = null;
                }

                m_OnAnimationFinished = m_PendingOnAnimationFinished;
                m_PendingOnAnimationFinished = null;

                // Only increases animate. Example: going from 0.3 to 0.8 tweens over
                // m_TweenDuration (1 second by default) with OutCirc, while going from 0.8 to 0.2
                // snaps at once and fires the callback immediately.
                if (m_Animate && m_Value > m_ImgFill.fillAmount)
                {
                    m_Tween = m_ImgFill.DOFillAmount(m_Value, m_TweenDuration).SetEase(Ease.OutCirc)
                        .OnComplete(OnAnimationFinished);
                }
                else
                {
                    m_ImgFill.fillAmount = m_Value;
                    OnAnimationFinished();
                }
                m_ValueChanged = false;
            }
        }
        
        private void UpdateImageAspectRatio()
        {
            var sprite = m_ImgGraphic.sprite;
            // The ratio is width over height of the sprite's texture rect, so a 200 by 100 sprite
            // gives 2. With no sprite it falls back to 1.
            m_GraphicAspectRatioFitter.aspectRatio = sprite != null
                ? sprite.textureRect.width / sprite.textureRect.height
                : 1f;
        }

        private void OnAnimationFinished()
        {
            // The callback is cleared after it runs so that it cannot fire a second time, for
            // example on a later kill.
            m_OnAnimationFinished?.Invoke();
            m_OnAnimationFinished = null;
            m_Tween = null;
        }

        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_ImgFill);
            RegisterChildrenComponent(m_ImgGraphic);
            RegisterChildrenComponent(m_ImgIcon);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_ImgFill);
            DeregisterChildrenComponent(m_ImgGraphic);
            DeregisterChildrenComponent(m_ImgIcon);
        }

        [SerializeField] private GARRAREXImage m_ImgFill;
        [SerializeField] private GARRAREXImage m_ImgGraphic;
        [SerializeField] private GARRAREXImage m_ImgIcon;
        [SerializeField] private AspectRatioFitter m_GraphicAspectRatioFitter;
        [SerializeField] private RectTransform m_RTFill;
        [SerializeField] private GameObject m_Inner;
        [SerializeField] private GameObject m_FillBGOutline;
        [SerializeField] private GameObject m_InnerOutline;
        [SerializeField] private ePreset m_Preset;
        [SerializeField] private float m_TweenDuration = 1;

        private Tween m_Tween;

        private bool m_Animate;

        private bool m_ValueChanged = true;

        private bool m_PresetChanged = true;

        private Action m_OnAnimationFinished;

        private Action m_PendingOnAnimationFinished;
    }
}
