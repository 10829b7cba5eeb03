/*
 * Gives a panel a pop-in entrance: when shown with animation, the animated transform grows from
 * zero to full scale with an overshooting OutBack ease while its canvas group fades from
 * transparent to opaque, both over PanelAnimateIn seconds. On destroy it kills tweens on both
 * targets and any tweens tied to the panel itself.
 */
using DG.Tweening;
using GARRAREX.UI.Panels;
using UnityEngine;

namespace UI.Overhaul.Panel
{
    public class Panel_AnimatedPopInBase : GARRAREX.UI.Panels.Panel
    {
        [Header("Animation")]

        [SerializeField]
        protected float PanelAnimateIn = 0.25f;

        [SerializeField]
        protected float PanelAnimateOut = 0.25f;

        [SerializeField]
        private Transform AnimateTransform = null;

        [SerializeField]
        private CanvasGroup AnimateCanvas = null;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            AnimateTransform.DOKill();
            AnimateCanvas.DOKill();
            DOTween.Kill(this);
        }

        protected override void OnBeforeShow(bool showAnimation)
        {
            base.OnBeforeShow(showAnimation);

            if (showAnimation)
            {
                // Scale and alpha are reset first so both tweens start from invisible, even if the
                // panel was left visible before.
                AnimateTransform.localScale = Vector3.zero;
                AnimateTransform.DOScale(Vector3.one, PanelAnimateIn).SetEase(Ease.OutBack);
                AnimateCanvas.alpha = 0;
                AnimateCanvas.DOFade(1, PanelAnimateIn);
            }
        }
    }
}
