// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI): rect-transform tweens, and fades, colours, fills and
// values of UI components, read and written through their alpha, color, fillAmount, value or volume property.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        static T Targeted<T>(T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        // ---- RectTransform ----

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => Targeted(DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration), target);

        /// <summary>
        /// In this stub, snapping is ignored by this method and by every other one here except
        /// DOValue, whereas DOTween rounds to whole values. The whole vector is tweened toward the
        /// y that is read when the tween is made, so a y changed while it runs is overwritten,
        /// whereas DOTween's X-axis constraint writes only x.
        /// </summary>
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
            => Targeted(DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, new Vector2(endValue, target.anchoredPosition.y), duration), target);

        /// <summary>
        /// Likewise, the whole vector is tweened toward the x that is read when the tween is made,
        /// whereas DOTween writes only y.
        /// </summary>
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
            => Targeted(DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, new Vector2(target.anchoredPosition.x, endValue), duration), target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
            => Targeted(DOTween.To(() => target.anchoredPosition3D, x => target.anchoredPosition3D = x, endValue, duration), target);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorMax(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => Targeted(DOTween.To(() => target.anchorMax, x => target.anchorMax = x, endValue, duration), target);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorMin(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => Targeted(DOTween.To(() => target.anchorMin, x => target.anchorMin = x, endValue, duration), target);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => Targeted(DOTween.To(() => target.sizeDelta, x => target.sizeDelta = x, endValue, duration), target);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOPivot(this RectTransform target, Vector2 endValue, float duration)
            => Targeted(DOTween.To(() => target.pivot, x => target.pivot = x, endValue, duration), target);

        /// <summary>Jumps to the end position numJumps times (up by jumpPower and down again), as one sequence.</summary>
        public static Sequence DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            if (numJumps < 1) numJumps = 1;
            Vector2 start = target.anchoredPosition;
            float offsetY = 0f;
            float baseY = start.y;
            Sequence s = DOTween.Sequence();
            float x = start.x;
            s.Append(DOTween.To(() => x, v => { x = v; target.anchoredPosition = new Vector2(x, baseY + offsetY); }, endValue.x, duration).SetEase(Ease.Linear));
            s.Join(DOTween.To(() => baseY, v => { baseY = v; target.anchoredPosition = new Vector2(x, baseY + offsetY); }, endValue.y, duration).SetEase(Ease.Linear));
            float jump = duration / numJumps;
            for (int i = 0; i < numJumps; i++)
            {
                s.Insert(i * jump, DOTween.To(() => offsetY, v => { offsetY = v; target.anchoredPosition = new Vector2(x, baseY + offsetY); }, jumpPower, jump * 0.5f).SetEase(Ease.OutQuad));
                s.Insert(i * jump + jump * 0.5f, DOTween.To(() => offsetY, v => { offsetY = v; target.anchoredPosition = new Vector2(x, baseY + offsetY); }, 0f, jump * 0.5f).SetEase(Ease.InQuad));
            }
            s.target = target;
            return s;
        }

        // ---- components by property ----

        /// <summary>Fades a canvas group's alpha, an audio source's volume, or the alpha of anything with a color.</summary>
        public static Tweener DOFade(this Object target, float endValue, float duration)
        {
            if (Member.Property(target, "alpha", typeof(float)) != null)
            {
                Member.Bind(target, "alpha", out DOGetter<float> get, out DOSetter<float> set);
                return Targeted(DOTween.To(get, set, endValue, duration), target);
            }
            if (Member.Property(target, "color", typeof(Color)) == null && Member.Property(target, "volume", typeof(float)) != null)
            {
                Member.Bind(target, "volume", out DOGetter<float> get, out DOSetter<float> set);
                return Targeted(DOTween.To(get, set, endValue, duration), target);
            }
            Member.Bind(target, "color", out DOGetter<Color> getColor, out DOSetter<Color> setColor);
            return Targeted(DOTween.ToAlpha(getColor, setColor, endValue, duration), target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Object target, Color endValue, float duration)
        {
            Member.Bind(target, "color", out DOGetter<Color> get, out DOSetter<Color> set);
            return Targeted(DOTween.To(get, set, endValue, duration), target);
        }

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Object target, float endValue, float duration)
        {
            Member.Bind(target, "fillAmount", out DOGetter<float> get, out DOSetter<float> set);
            return Targeted(DOTween.To(get, set, Mathf.Clamp01(endValue), duration), target);
        }

        public static TweenerCore<float, float, FloatOptions> DOValue(this Object target, float endValue, float duration, bool snapping = false)
        {
            Member.Bind(target, "value", out DOGetter<float> get, out DOSetter<float> set);
            return Targeted(DOTween.To(get, snapping ? (DOSetter<float>)(x => set(Mathf.Round(x))) : set, endValue, duration), target);
        }
    }
}
