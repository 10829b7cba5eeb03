// Stand-in for DOTween (DG.Tweening): the settings chained on tweens and the controls called on them.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.m_Ease = ease == Ease.Unset ? DOTween.defaultEaseType : ease;
                t.m_CustomEase = null;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            SetEase(t, ease);
            if (t != null) t.m_Overshoot = overshoot;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            SetEase(t, ease);
            if (t != null)
            {
                t.m_Overshoot = amplitude;
                t.m_Period = period;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            // Counts below -1 are stored as given here, while DOTween turns them into -1; Complete
            // and Duration test for any negative count, so both still read them as infinite loops.
            if (t != null) t.m_Loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            SetLoops(t, loops);
            if (t != null) t.m_LoopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.m_Delay = Mathf.Max(0f, delay);
            return t;
        }

        public static T SetAutoKill<T>(this T t) where T : Tween => SetAutoKill(t, true);

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t != null) t.m_AutoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null) t.target = target;
            return t;
        }

        public static T SetId<T>(this T t, object objectId) where T : Tween
        {
            if (t != null) t.id = objectId;
            return t;
        }

        public static T SetId<T>(this T t, string stringId) where T : Tween
        {
            if (t != null)
            {
                t.stringId = stringId;
                t.id = stringId;
            }
            return t;
        }

        public static T SetId<T>(this T t, int intId) where T : Tween
        {
            if (t != null)
            {
                t.intId = intId;
                t.id = intId;
            }
            return t;
        }

        /// <summary>Ties the tween to a GameObject: killed when it is destroyed, and the behaviour's action when it is disabled or enabled.</summary>
        public static T SetLink<T>(this T t, GameObject gameObject, LinkBehaviour behaviour = LinkBehaviour.KillOnDestroy) where T : Tween
        {
            if (t != null && gameObject != null)
            {
                t.m_Link = gameObject;
                t.m_LinkBehaviour = behaviour;
                t.m_LinkWasActive = gameObject.activeInHierarchy;
            }
            return t;
        }

        /// <summary>Whether the tween goes back to DOTween's pool when killed (the stand-in keeps no pool: a killed tween is gone).</summary>
        public static T SetRecyclable<T>(this T t, bool recyclable = true) where T : Tween => t;

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.m_IsIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            if (t != null)
            {
                t.m_UpdateType = updateType;
                t.m_IsIndependentUpdate = isIndependentUpdate;
            }
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null) t.m_IsRelative = isRelative;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onKill = action;
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onPlay = action;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            // This stub stores the action as onPlay, so it replaces any OnPlay callback, and an
            // OnPlay set later replaces it; DOTween keeps a separate onStart that fires only the
            // first time the tween starts.
            if (t != null) t.onPlay = action;
            return t;
        }

        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onPause = action;
            return t;
        }

        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onRewind = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onUpdate = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStepComplete = action;
            return t;
        }

        /// <summary>The target jumps to the end value now and tweens back to where it was.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            if (t != null) t.SetFrom(false);
            return t;
        }

        public static T From<T>(this T t, bool isRelative) where T : Tweener
        {
            if (t != null) t.SetFrom(isRelative);
            return t;
        }

        public static TweenerCore<T1, T2, TOptions> From<T1, T2, TOptions>(this TweenerCore<T1, T2, TOptions> t, T2 fromValue, bool setImmediately = true, bool isRelative = false)
            where TOptions : struct, IPlugOptions
        {
            // setImmediately is not passed on here; in DOTween, false keeps the target where it is
            // until the tween starts, instead of jumping to the from value at once.
            if (t != null) t.SetFromValue(fromValue, isRelative);
            return t;
        }

        /// <summary>
        /// A vector tween from one value on its axes: the axes the tween moves (those whose end
        /// differs from where the target is, as with DOScaleX) start at fromValue, the others stay;
        /// when no axis moves, every axis starts at fromValue.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> From(this TweenerCore<Vector3, Vector3, VectorOptions> t, float fromValue, bool setImmediately = true, bool isRelative = false)
        {
            if (t == null)
            {
                return t;
            }
            Vector3 current = t.getter();
            Vector3 end = t.endValue;
            Vector3 from = new Vector3(fromValue, fromValue, fromValue);
            if (end != current)
            {
                from = new Vector3(end.x != current.x ? fromValue : current.x, end.y != current.y ? fromValue : current.y, end.z != current.z ? fromValue : current.z);
            }
            // As in the other From overloads, setImmediately is ignored here, unlike DOTween.
            t.SetFromValue(from, isRelative);
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s?.Append(t);
            return s;
        }

        public static Sequence Prepend(this Sequence s, Tween t)
        {
            s?.Prepend(t == null ? 0f : t.m_Delay + t.FullDuration, t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s?.Join(t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s?.Add(atPosition, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s?.AppendInterval(interval);
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            s?.Prepend(Mathf.Max(0f, interval), null);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s?.AddCallback(s.m_Duration, callback);
            return s;
        }

        public static Sequence PrependCallback(this Sequence s, TweenCallback callback)
        {
            s?.AddCallback(0f, callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            s?.AddCallback(atPosition, callback);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.m_Killed)
            {
                return;
            }
            if (complete)
            {
                Complete(t);
            }
            t.Kill();
        }

        public static void Complete(this Tween t) => Complete(t, true);

        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null || t.m_Killed || t.m_Loops < 0)
            {
                return;
            }
            // withCallbacks is never read here; in DOTween it decides, for sequences only, whether
            // the internal callbacks passed over still fire.
            t.m_DelayElapsed = t.m_Delay;
            t.MoveTo(t.FullDuration, true);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && !t.m_Killed && !t.m_IsPlaying && !t.m_IsComplete)
            {
                t.m_IsPlaying = true;
                // Play always turns the tween forward here; DOTween's Play keeps the direction set
                // by PlayBackwards, so a tween playing backwards resumes backwards there.
                t.m_IsBackwards = false;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && !t.m_Killed && t.m_IsPlaying)
            {
                t.m_IsPlaying = false;
                Tween.Invoke(t.onPause);
            }
            return t;
        }

        public static void TogglePause(this Tween t)
        {
            if (t == null || t.m_Killed)
            {
                return;
            }
            if (t.m_IsPlaying)
            {
                t.Pause();
            }
            else
            {
                t.Play();
            }
        }

        public static void PlayForward(this Tween t)
        {
            if (t == null || t.m_Killed)
            {
                return;
            }
            t.m_IsBackwards = false;
            t.m_IsPlaying = !t.m_IsComplete;
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t == null || t.m_Killed)
            {
                return;
            }
            t.m_IsBackwards = true;
            t.m_IsComplete = false;
            t.m_IsPlaying = t.m_Position > 0f;
        }

        /// <summary>Back to the start values and plays again.</summary>
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t == null || t.m_Killed)
            {
                return;
            }
            if (changeDelayTo >= 0f)
            {
                t.m_Delay = changeDelayTo;
            }
            Reset(t, includeDelay);
            t.m_IsPlaying = true;
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || t.m_Killed)
            {
                return;
            }
            Reset(t, includeDelay);
            t.m_IsPlaying = false;
            Tween.Invoke(t.onRewind);
        }

        static void Reset(Tween t, bool includeDelay)
        {
            if (t.m_Started)
            {
                t.m_CompletedLoops = 0;
                t.m_IsComplete = false;
                t.MoveTo(0f, false);
                t.m_CompletedLoops = 0;
                t.m_IsComplete = false;
                if (t is Sequence s)
                {
                    s.ResetChildren();
                }
            }
            t.m_IsBackwards = false;
            t.m_DelayElapsed = includeDelay ? 0f : t.m_Delay;
        }

        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null || t.m_Killed)
            {
                return;
            }
            t.m_DelayElapsed = t.m_Delay;
            t.MoveTo(to, false);
            t.m_IsPlaying = andPlay && !t.m_IsComplete;
        }

        public static bool IsActive(this Tween t) => t != null && !t.m_Killed;

        public static bool IsPlaying(this Tween t) => t != null && !t.m_Killed && t.m_IsPlaying;

        /// <summary>
        /// A killed tween still reports its last complete flag here, and IsBackwards its last
        /// direction, while DOTween returns false for a tween that is no longer active.
        /// </summary>
        public static bool IsComplete(this Tween t) => t != null && t.m_IsComplete;

        public static bool IsBackwards(this Tween t) => t != null && t.m_IsBackwards;

        public static float Duration(this Tween t, bool includeLoops = true)
            => t == null ? 0f : includeLoops ? (t.m_Loops < 0 ? float.PositiveInfinity : t.FullDuration) : t.m_Duration;

        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null)
            {
                return 0f;
            }
            return includeLoops || t.m_Duration <= 0f ? t.m_Position : t.m_Position - t.m_CompletedLoops * t.m_Duration;
        }

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (t == null)
            {
                return 0f;
            }
            float d = Duration(t, includeLoops);
            return d <= 0f || float.IsInfinity(d) ? (t.m_IsComplete ? 1f : 0f) : Mathf.Clamp01(Elapsed(t, includeLoops) / d);
        }

        public static int CompletedLoops(this Tween t) => t == null ? 0 : t.m_CompletedLoops;

        public static int Loops(this Tween t) => t == null ? 0 : t.m_Loops;

        public static float Delay(this Tween t) => t == null ? 0f : t.m_Delay;

        public static Tweener ChangeEndValue(this Tweener t, object newEndValue, bool snapStartValue = false)
        {
            t?.ChangeEnd(newEndValue, snapStartValue);
            return t;
        }

        public static Tweener ChangeEndValue(this Tweener t, object newEndValue, float newDuration, bool snapStartValue = false)
        {
            if (t != null)
            {
                if (newDuration > 0f) t.m_Duration = newDuration;
                t.ChangeEnd(newEndValue, snapStartValue);
            }
            return t;
        }

        /// <summary>A yield instruction that waits until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitWhile(() => t != null && !t.m_Killed && !t.m_IsComplete);

        public static CustomYieldInstruction WaitForKill(this Tween t) => new WaitWhile(() => t != null && !t.m_Killed);

        public static CustomYieldInstruction WaitForRewind(this Tween t) => new WaitWhile(() => t != null && !t.m_Killed && t.m_Position > 0f);

        /// <summary>A task that finishes when the tween completes or is killed.</summary>
        public static System.Threading.Tasks.Task AsyncWaitForCompletion(this Tween t)
        {
            var source = new System.Threading.Tasks.TaskCompletionSource<bool>();
            if (t == null || t.m_Killed || t.m_IsComplete)
            {
                source.SetResult(true);
                return source.Task;
            }
            // The hooks wrap the callbacks present now, so a later OnComplete or OnKill replaces
            // them and nothing then finishes the task; DOTween's version checks the tween each
            // frame instead.
            TweenCallback complete = t.onComplete;
            TweenCallback kill = t.onKill;
            t.onComplete = () => { complete?.Invoke(); source.TrySetResult(true); };
            t.onKill = () => { kill?.Invoke(); source.TrySetResult(true); };
            return source.Task;
        }
    }
}
