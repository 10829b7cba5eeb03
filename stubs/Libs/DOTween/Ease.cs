// Stand-in for DOTween (DG.Tweening): the ease types and their curves (Penner's equations, as DOTween uses them).
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }

    /// <summary>The eased fraction (0 at the start, 1 at the end; back and elastic ones overshoot) of time within duration.</summary>
    public static class EaseManager
    {
        const float PiOver2 = (float)(Math.PI / 2);
        const float TwoPi = (float)(Math.PI * 2);

        public static float Evaluate(Ease ease, float time, float duration, float overshootOrAmplitude, float period)
        {
            if (duration <= 0f)
            {
                return 1f;
            }
            float t = Math.Max(0f, Math.Min(time, duration));
            float s = overshootOrAmplitude;
            switch (ease)
            {
                case Ease.Linear: return t / duration;
                case Ease.InSine: return -(float)Math.Cos(t / duration * PiOver2) + 1f;
                case Ease.OutSine: return (float)Math.Sin(t / duration * PiOver2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t / duration) - 1f);
                case Ease.InQuad: return (t /= duration) * t;
                case Ease.OutQuad: return -(t /= duration) * (t - 2f);
                case Ease.InOutQuad:
                    if ((t /= duration * 0.5f) < 1f) return 0.5f * t * t;
                    return -0.5f * ((--t) * (t - 2f) - 1f);
                case Ease.InCubic: return (t /= duration) * t * t;
                case Ease.OutCubic: return (t = t / duration - 1f) * t * t + 1f;
                case Ease.InOutCubic:
                    if ((t /= duration * 0.5f) < 1f) return 0.5f * t * t * t;
                    return 0.5f * ((t -= 2f) * t * t + 2f);
                case Ease.InQuart: return (t /= duration) * t * t * t;
                case Ease.OutQuart: return -((t = t / duration - 1f) * t * t * t - 1f);
                case Ease.InOutQuart:
                    if ((t /= duration * 0.5f) < 1f) return 0.5f * t * t * t * t;
                    return -0.5f * ((t -= 2f) * t * t * t - 2f);
                case Ease.InQuint: return (t /= duration) * t * t * t * t;
                case Ease.OutQuint: return (t = t / duration - 1f) * t * t * t * t + 1f;
                case Ease.InOutQuint:
                    if ((t /= duration * 0.5f) < 1f) return 0.5f * t * t * t * t * t;
                    return 0.5f * ((t -= 2f) * t * t * t * t + 2f);
                case Ease.InExpo: return t == 0f ? 0f : (float)Math.Pow(2, 10 * (t / duration - 1f));
                case Ease.OutExpo: return t == duration ? 1f : -(float)Math.Pow(2, -10 * t / duration) + 1f;
                case Ease.InOutExpo:
                    if (t == 0f) return 0f;
                    if (t == duration) return 1f;
                    if ((t /= duration * 0.5f) < 1f) return 0.5f * (float)Math.Pow(2, 10 * (t - 1f));
                    return 0.5f * (-(float)Math.Pow(2, -10 * --t) + 2f);
                case Ease.InCirc: return -((float)Math.Sqrt(1f - (t /= duration) * t) - 1f);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (t = t / duration - 1f) * t);
                case Ease.InOutCirc:
                    if ((t /= duration * 0.5f) < 1f) return -0.5f * ((float)Math.Sqrt(1f - t * t) - 1f);
                    return 0.5f * ((float)Math.Sqrt(1f - (t -= 2f) * t) + 1f);
                case Ease.InElastic: return InElastic(t, duration, s, period);
                case Ease.OutElastic: return 1f - InElastic(duration - t, duration, s, period);
                case Ease.InOutElastic:
                    return t < duration * 0.5f
                        ? 0.5f * InElastic(t * 2f, duration, s, period)
                        : 0.5f + 0.5f * (1f - InElastic(duration - (t * 2f - duration), duration, s, period));
                case Ease.InBack: return (t /= duration) * t * ((s + 1f) * t - s);
                case Ease.OutBack: return (t = t / duration - 1f) * t * ((s + 1f) * t + s) + 1f;
                case Ease.InOutBack:
                    if ((t /= duration * 0.5f) < 1f) return 0.5f * (t * t * (((s *= 1.525f) + 1f) * t - s));
                    return 0.5f * ((t -= 2f) * t * (((s *= 1.525f) + 1f) * t + s) + 2f);
                case Ease.InBounce: return 1f - OutBounce(duration - t, duration);
                case Ease.OutBounce: return OutBounce(t, duration);
                case Ease.InOutBounce:
                    return t < duration * 0.5f ? (1f - OutBounce(duration - t * 2f, duration)) * 0.5f : OutBounce(t * 2f - duration, duration) * 0.5f + 0.5f;
                // All four flash eases here follow one out-sine curve and ignore the overshoot and
                // period, unlike DOTween, where a flash ease flashes between start and end as many
                // times as the overshoot gives, with the period damping it.
                case Ease.Flash:
                case Ease.InFlash:
                case Ease.OutFlash:
                case Ease.InOutFlash:
                    // flashes settle on the end value; in between they move as a sine
                    return (float)Math.Sin(t / duration * PiOver2);
                case Ease.INTERNAL_Zero: return 1f;
                default: return -(t /= duration) * (t - 2f);
            }
        }

        static float InElastic(float t, float duration, float amplitude, float period)
        {
            if (t <= 0f) return 0f;
            if ((t /= duration) >= 1f) return 1f;
            if (period == 0f) period = duration * 0.3f;
            float s;
            if (amplitude < 1f)
            {
                amplitude = 1f;
                s = period / 4f;
            }
            else
            {
                s = period / TwoPi * (float)Math.Asin(1f / amplitude);
            }
            return -(amplitude * (float)Math.Pow(2, 10 * (t -= 1f)) * (float)Math.Sin((t * duration - s) * TwoPi / period));
        }

        static float OutBounce(float t, float duration)
        {
            if ((t /= duration) < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
            if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
            return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
        }
    }
}
