using DG.Tweening;
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    /// <summary>
    /// Plays the list's ScrollAnimation on one section (view handler) when it is set up: the
    /// section fades in and slides from the animation's offset. The handler counts as animating
    /// until the tweens end; it stays recyclable, so the list still fills and places its cells.
    /// </summary>
    public class GARRAREXViewHandlerAnimation : MonoBehaviour
    {
        private GARRAREXScrollViewHandler m_Handler;
        private CanvasGroup m_CanvasGroup;
        private Sequence m_Sequence;

        public void Setup(GARRAREXScrollViewHandler handler)
        {
            m_Handler = handler;
            ScrollAnimation animation = handler.ScrollController.ScrollListAnimation;
            if (animation == null)
            {
                return;
            }

            m_Sequence?.Kill();

            RectTransform root = handler.RootTransform;
            // Later sections wait longer, so they arrive one after another.
            float delay = animation.Delay * Mathf.Max(0, handler.CellIndex);

            m_Handler.Animating = true;
            m_Sequence = DOTween.Sequence();
            if (animation.Fade)
            {
                if (m_CanvasGroup == null)
                {
                    m_CanvasGroup = gameObject.GetComponent<CanvasGroup>() ?? gameObject.AddComponent<CanvasGroup>();
                }

                m_CanvasGroup.alpha = 0f;
                m_Sequence.Insert(delay, DOTween.To(() => m_CanvasGroup.alpha, a => m_CanvasGroup.alpha = a, 1f, animation.Duration).SetEase(animation.Ease));
            }

            Vector2 offset = animation.Offset;
            Vector2 shown = Vector2.zero;
            m_Sequence.Insert(delay, DOTween.To(() => offset, o => { offset = o; ApplyOffset(root, offset - shown); shown = offset; }, Vector2.zero, animation.Duration).SetEase(animation.Ease));
            ApplyOffset(root, animation.Offset);
            shown = animation.Offset;
            m_Sequence.OnComplete(OnAnimationComplete);
        }

        private static void ApplyOffset(RectTransform root, Vector2 delta)
        {
            root.anchoredPosition += delta;
        }

        private void OnAnimationComplete()
        {
            m_Sequence = null;
            if (m_Handler != null)
            {
                m_Handler.Animating = false;
            }
        }

        private void OnDisable()
        {
            // A section pooled mid-animation is left shown and recyclable.
            if (m_Sequence != null)
            {
                m_Sequence.Kill(true);
                OnAnimationComplete();
            }

            if (m_CanvasGroup != null)
            {
                m_CanvasGroup.alpha = 1f;
            }
        }
    }
}
