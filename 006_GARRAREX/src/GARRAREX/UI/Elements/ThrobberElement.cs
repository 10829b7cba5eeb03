/*
 * Spins the element endlessly while it is enabled. Enabling starts a one-second linear tween to
 * -360 degrees on local Z that loops forever, and disabling kills it, so each re-enable starts a
 * fresh tween.
 */
using DG.Tweening;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Elements
{
    public class ThrobberElement : BaseElement
    {
        [SerializeField] GARRAREXImage m_Image;

        private Tween m_RotateTween;

        protected override void OnEnable()
        {
            base.OnEnable();
            // FastBeyond360 makes a full turn actually rotate instead of counting as no change.
            m_RotateTween = cachedTrans.DOLocalRotate(new Vector3(0, 0, -360), 1, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            DOTween.Kill(m_RotateTween);
        }

        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_Image);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_Image);
        }
    }
}
