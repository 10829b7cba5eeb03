// Stand-in for DOTween (DG.Tweening): the DOTween entry points and the manager that runs tweens on the engine's player loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Runs the live tweens once a frame in the loop's Update phase (scaled time, or unscaled for SetUpdate(true)).</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> s_Active = new List<Tween>();
        static int s_LastTickFrame = int.MinValue;
        static int s_Generation;

        internal static void Add(Tween tween)
        {
            s_Active.Add(tween);
            EnsureRunner();
        }

        /// <summary>Takes a tween out of the top level (it is nested in a sequence now).</summary>
        internal static void Detach(Tween tween) => s_Active.Remove(tween);

        internal static void Remove(Tween tween) => s_Active.Remove(tween);

        internal static List<Tween> Live => s_Active;

        // The loop forgets its runners on EngineLoop.Reset: a runner that did not tick last frame is registered again.
        static void EnsureRunner()
        {
            if (s_LastTickFrame >= Time.frameCount - 1)
            {
                return;
            }
            int generation = ++s_Generation;
            s_LastTickFrame = Time.frameCount;
            EngineLoop.AddRunner(LoopPhase.Update, () =>
            {
                if (generation != s_Generation)
                {
                    return false;
                }
                s_LastTickFrame = Time.frameCount;
                Tick();
                return true;
            });
        }

        static void Tick()
        {
            Tween[] tweens = s_Active.ToArray();
            foreach (Tween tween in tweens)
            {
                if (tween.m_Killed || tween.m_Parent != null || !FollowLink(tween))
                {
                    continue;
                }
                // safe mode: a tween whose target was destroyed is killed, not run
                if (tween.target is UnityEngine.Object targetObject && targetObject == null)
                {
                    tween.Kill();
                    continue;
                }
                if (!tween.m_IsPlaying)
                {
                    continue;
                }
                float dt = (tween.m_IsIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime) * tween.timeScale * DOTween.timeScale;
                if (tween.m_DelayElapsed < tween.m_Delay)
                {
                    tween.m_DelayElapsed += dt;
                    if (tween.m_DelayElapsed < tween.m_Delay)
                    {
                        continue;
                    }
                    dt = tween.m_DelayElapsed - tween.m_Delay;
                    tween.m_DelayElapsed = tween.m_Delay;
                }
                float next = tween.m_IsBackwards ? tween.m_Position - dt : tween.m_Position + dt;
                try
                {
                    tween.MoveTo(next, true);
                }
                catch (Exception e)
                {
                    // safe mode: a tween whose getter or setter throws (its object is gone) is killed
                    Debug.LogWarning("DOTween: a tween's target failed and the tween was killed: " + e.Message);
                    tween.Kill();
                    continue;
                }
                if (tween.m_IsBackwards && next <= 0f)
                {
                    tween.m_IsPlaying = false;
                }
            }
        }

        /// <summary>Applies the tween's link to its GameObject (SetLink); false when the tween was killed by it.</summary>
        static bool FollowLink(Tween tween)
        {
            if (ReferenceEquals(tween.m_Link, null))
            {
                return true;
            }
            if (tween.m_Link == null)
            {
                // the linked object was destroyed: every link kills the tween then
                tween.Kill();
                return false;
            }
            bool active = tween.m_Link.activeInHierarchy;
            if (active == tween.m_LinkWasActive)
            {
                return true;
            }
            tween.m_LinkWasActive = active;
            switch (tween.m_LinkBehaviour)
            {
                case LinkBehaviour.KillOnDisable:
                    if (!active) { tween.Kill(); return false; }
                    break;
                case LinkBehaviour.CompleteAndKillOnDisable:
                    if (!active) { tween.Complete(); tween.Kill(); return false; }
                    break;
                case LinkBehaviour.CompleteOnDisable:
                    if (!active) tween.Complete();
                    break;
                case LinkBehaviour.PauseOnDisable:
                    if (!active) tween.Pause();
                    break;
                case LinkBehaviour.PauseOnDisablePlayOnEnable:
                    if (active) tween.Play(); else tween.Pause();
                    break;
                case LinkBehaviour.PauseOnDisableRestartOnEnable:
                    if (active) tween.Restart(); else tween.Pause();
                    break;
                case LinkBehaviour.PlayOnEnable:
                    if (active) tween.Play();
                    break;
                case LinkBehaviour.RestartOnEnable:
                    if (active) tween.Restart();
                    break;
                case LinkBehaviour.RewindOnDisable:
                    if (!active) tween.Rewind();
                    break;
                case LinkBehaviour.RewindAndPlayOnEnable:
                    if (active) tween.Restart(); else tween.Rewind();
                    break;
            }
            return !tween.m_Killed;
        }

        internal static bool Matches(Tween tween, object targetOrId)
        {
            if (targetOrId == null)
            {
                return false;
            }
            // callers also hand a tween itself in (DOTween.Kill(m_Tween)): it matches itself
            return ReferenceEquals(tween, targetOrId) || Equals(tween.target, targetOrId) || Equals(tween.id, targetOrId)
                || (targetOrId is string s && tween.stringId == s) || (targetOrId is int i && tween.intId == i);
        }

        internal static int Filtered(object targetOrId, Action<Tween> action)
        {
            int n = 0;
            foreach (Tween tween in s_Active.ToArray())
            {
                if (!tween.m_Killed && Matches(tween, targetOrId))
                {
                    action(tween);
                    n++;
                }
            }
            return n;
        }

        internal static void Clear()
        {
            foreach (Tween tween in s_Active.ToArray())
            {
                tween.m_Killed = true;
            }
            s_Active.Clear();
        }
    }

    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    /// <summary>DOTween's static entry: generic tweens, sequences, and operations on tweens by target or id.</summary>
    public static class DOTween
    {
        public static float timeScale = 1f;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;
        public static bool useSafeMode = true;

        /// <summary>
        /// Empty body: the arguments are ignored. DOTween.Init applies a non-null useSafeMode or
        /// logBehaviour to the matching fields, but here those fields keep their defaults unless
        /// they are assigned directly.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { }

        /// <summary>
        /// Does nothing, whereas DOTween sets the capacity of its tween pools; nothing here limits
        /// how many tweens can exist.
        /// </summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }

        internal static TweenerCore<T1, T2, TOptions> Create<T1, T2, TOptions>(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2> toT2, Func<T2, T1> toT1, Func<T2, T2, float, int, T2> lerp, Func<T2, T2, T2> add)
            where TOptions : struct, IPlugOptions
        {
            var t = new TweenerCore<T1, T2, TOptions>(getter, setter, endValue, duration)
            {
                m_ToT2 = toT2,
                m_ToT1 = toT1,
                m_Lerp = lerp,
                m_Add = add,
                m_Ease = defaultEaseType,
                m_AutoKill = defaultAutoKill,
                m_LoopType = defaultLoopType
            };
            TweenManager.Add(t);
            return t;
        }

        static T Same<T>(T v) => v;

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Create<float, float, FloatOptions>(getter, setter, endValue, duration, Same, Same,
                (a, b, f, n) => a + (b - a) * (f + n), (a, b) => a + b);

        public static TweenerCore<double, double, NoOptions> To(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration)
            => Create<double, double, NoOptions>(getter, setter, endValue, duration, Same, Same,
                (a, b, f, n) => a + (b - a) * (f + n), (a, b) => a + b);

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Create<int, int, NoOptions>(getter, setter, endValue, duration, Same, Same,
                (a, b, f, n) => (int)Math.Round(a + (b - a) * (double)(f + n)), (a, b) => a + b);

        public static TweenerCore<long, long, NoOptions> To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
            => Create<long, long, NoOptions>(getter, setter, endValue, duration, Same, Same,
                (a, b, f, n) => (long)Math.Round(a + (b - a) * (double)(f + n)), (a, b) => a + b);

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => Create<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, Same, Same,
                (a, b, f, n) => a + (b - a) * (f + n), (a, b) => a + b);

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Create<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, Same, Same,
                (a, b, f, n) => a + (b - a) * (f + n), (a, b) => a + b);

        public static TweenerCore<Vector4, Vector4, VectorOptions> To(DOGetter<Vector4> getter, DOSetter<Vector4> setter, Vector4 endValue, float duration)
            => Create<Vector4, Vector4, VectorOptions>(getter, setter, endValue, duration, Same, Same,
                (a, b, f, n) => a + (b - a) * (f + n), (a, b) => a + b);

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Create<Color, Color, ColorOptions>(getter, setter, endValue, duration, Same, Same,
                (a, b, f, n) => a + (b - a) * (f + n), (a, b) => a + b);

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration)
            => Create<Quaternion, Vector3, QuaternionOptions>(getter, setter, endValue, duration, q => q.eulerAngles, Quaternion.Euler,
                (a, b, f, n) => a + (b - a) * (f + n), (a, b) => a + b);

        /// <summary>Types the end text in: the text grows from the start text to the end text, character by character.</summary>
        public static TweenerCore<string, string, StringOptions> To(DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration)
            => Create<string, string, StringOptions>(getter, setter, endValue ?? string.Empty, duration, s => s ?? string.Empty, Same,
                (a, b, f, n) =>
                {
                    if (f >= 1f)
                    {
                        return b;
                    }
                    int shown = (int)(b.Length * Mathf.Clamp01(f));
                    return shown <= 0 ? a : b.Substring(0, shown) + (a.Length > shown ? a.Substring(shown) : string.Empty);
                }, null);

        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            Color end = getter();
            end.a = endValue;
            TweenerCore<Color, Color, ColorOptions> t = Create<Color, Color, ColorOptions>(getter, setter, end, duration, Same, Same,
                (a, b, f, n) => { Color c = a; c.a = a.a + (b.a - a.a) * (f + n); return c; }, null);
            t.plugOptions.alphaOnly = true;
            return t;
        }

        /// <summary>A virtual tween: calls onVirtualUpdate with the eased value each frame.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float v = startValue;
            return To(() => v, x => { v = x; setter(x); }, endValue, duration);
        }

        public static Sequence Sequence()
        {
            var s = new Sequence { m_AutoKill = defaultAutoKill, m_LoopType = defaultLoopType };
            TweenManager.Add(s);
            return s;
        }

        public static int Kill(object targetOrId, bool complete = false)
            => TweenManager.Filtered(targetOrId, t => { if (complete) t.Complete(); t.Kill(); });

        public static int KillAll(bool complete = false)
        {
            int n = 0;
            foreach (Tween t in TweenManager.Live.ToArray())
            {
                if (complete) t.Complete();
                t.Kill();
                n++;
            }
            return n;
        }

        public static int Complete(object targetOrId, bool withCallbacks = false)
            => TweenManager.Filtered(targetOrId, t => t.Complete(withCallbacks));

        public static int CompleteAll(bool withCallbacks = false)
        {
            int n = 0;
            foreach (Tween t in TweenManager.Live.ToArray())
            {
                t.Complete(withCallbacks);
                n++;
            }
            return n;
        }

        public static int Pause(object targetOrId) => TweenManager.Filtered(targetOrId, t => t.Pause());

        public static int Play(object targetOrId) => TweenManager.Filtered(targetOrId, t => t.Play());

        public static int Restart(object targetOrId, bool includeDelay = true) => TweenManager.Filtered(targetOrId, t => t.Restart(includeDelay));

        public static int Rewind(object targetOrId, bool includeDelay = true) => TweenManager.Filtered(targetOrId, t => t.Rewind(includeDelay));

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            foreach (Tween t in TweenManager.Live)
            {
                if (!t.m_Killed && TweenManager.Matches(t, targetOrId) && (!alsoCheckIfIsPlaying || t.m_IsPlaying))
                {
                    return true;
                }
            }
            return false;
        }

        public static int TotalPlayingTweens()
        {
            int n = 0;
            foreach (Tween t in TweenManager.Live)
            {
                if (t.m_IsPlaying) n++;
            }
            return n;
        }

        /// <summary>Kills every tween (DOTween.Clear).</summary>
        public static void Clear(bool destroy = false) => TweenManager.Clear();
    }
}
