// Stand-in for DOTween (DG.Tweening): tweens, tweeners and sequences that reach their end values over player-loop time.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
    public delegate float EaseFunction(float time, float duration, float overshootOrAmplitude, float period);

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum UpdateType { Normal, Late, Fixed, Manual }

    public enum LinkBehaviour
    {
        PauseOnDisable, PauseOnDisablePlayOnEnable, PauseOnDisableRestartOnEnable, PlayOnEnable, RestartOnEnable,
        KillOnDisable, KillOnDestroy, CompleteOnDisable, CompleteAndKillOnDisable, RewindOnDisable, RewindAndPlayOnEnable
    }

    /// <summary>A tween: played by the loop once created (DOTween's autoplay), killed when complete unless SetAutoKill(false).</summary>
    public abstract class Tween
    {
        public object id;
        public string stringId;
        public int intId = -999;
        public object target;
        public float timeScale = 1f;
        public TweenCallback onPlay;
        public TweenCallback onPause;
        public TweenCallback onRewind;
        public TweenCallback onUpdate;
        public TweenCallback onStepComplete;
        public TweenCallback onComplete;
        public TweenCallback onKill;

        internal float m_Duration;
        internal float m_Delay;
        internal float m_DelayElapsed;
        internal int m_Loops = 1;
        internal LoopType m_LoopType = LoopType.Restart;
        internal Ease m_Ease = Ease.OutQuad;
        internal float m_Overshoot = 1.70158f;
        internal float m_Period;
        internal AnimationCurveFunc m_CustomEase;
        internal bool m_AutoKill = true;
        internal bool m_IsPlaying = true;
        internal bool m_IsComplete;
        internal bool m_Killed;
        internal bool m_Started;
        internal bool m_IsIndependentUpdate;
        internal bool m_IsRelative;
        internal bool m_IsBackwards;
        internal float m_Position;     // time run since the start, all loops together, delay excluded
        internal int m_CompletedLoops;
        internal Sequence m_Parent;
        internal UpdateType m_UpdateType = UpdateType.Normal;
        internal GameObject m_Link;
        internal LinkBehaviour m_LinkBehaviour;
        internal bool m_LinkWasActive = true;

        internal delegate float AnimationCurveFunc(float t);

        public bool active => !m_Killed;
        public bool isRelative => m_IsRelative;
        public bool isBackwards => m_IsBackwards;
        public bool playedOnce => m_Started;
        public float fullPosition => m_Position;

        /// <summary>Total length of all loops (infinite loops count once, as DOTween's Duration(false)).</summary>
        internal float FullDuration => m_Loops < 0 ? float.PositiveInfinity : m_Duration * Mathf.Max(1, m_Loops);

        /// <summary>Called once when the tween first runs: tweeners read their start values here.</summary>
        internal virtual void Startup() { }

        /// <summary>Sets the state at time t inside one loop (0..duration), loop is the loop index.</summary>
        internal abstract void ApplyLoopTime(float t, int loop, bool fireCallbacks);

        /// <summary>Moves the tween to full position p (delay excluded), firing callbacks as it passes them.</summary>
        internal void MoveTo(float p, bool fireCallbacks)
        {
            if (m_Killed)
            {
                return;
            }
            if (!m_Started)
            {
                m_Started = true;
                Startup();
                if (fireCallbacks)
                {
                    Invoke(onPlay);
                }
            }
            if (p < 0f) p = 0f;
            float full = FullDuration;
            bool complete = m_Loops >= 0 && p >= full;
            if (complete) p = full;
            m_Position = p;

            int loop;
            float t;
            if (m_Duration <= 0f)
            {
                loop = complete ? Mathf.Max(1, m_Loops) - 1 : 0;
                t = m_Duration;
            }
            else
            {
                loop = (int)(p / m_Duration);
                t = p - loop * m_Duration;
                if (complete || (t == 0f && loop > 0 && p >= full))
                {
                    loop = Mathf.Max(1, m_Loops) - 1;
                    t = m_Duration;
                }
            }
            ApplyLoopTime(t, loop, fireCallbacks);
            if (fireCallbacks)
            {
                Invoke(onUpdate);
            }

            int done = complete ? Mathf.Max(1, m_Loops) : (m_Duration <= 0f ? 0 : (int)(p / m_Duration));
            while (m_CompletedLoops < done)
            {
                m_CompletedLoops++;
                if (fireCallbacks)
                {
                    Invoke(onStepComplete);
                }
            }
            if (complete && !m_IsComplete)
            {
                m_IsComplete = true;
                m_IsPlaying = false;
                if (fireCallbacks)
                {
                    Invoke(onComplete);
                }
                if (m_AutoKill && m_Parent == null)
                {
                    Kill();
                }
            }
        }

        internal void Kill()
        {
            if (m_Killed)
            {
                return;
            }
            m_Killed = true;
            m_IsPlaying = false;
            TweenManager.Remove(this);
            if (this is Sequence sequence)
            {
                sequence.KillChildren();
            }
            Invoke(onKill);
        }

        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: a tween callback threw: " + e);
            }
        }

        internal float Eased(float t, int loop)
        {
            if (m_LoopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = m_Duration - t;
            }
            if (m_CustomEase != null)
            {
                return m_Duration <= 0f ? 1f : m_CustomEase(t / m_Duration);
            }
            return EaseManager.Evaluate(m_Ease, t, m_Duration, m_Overshoot, m_Period);
        }
    }

    /// <summary>A tween that drives one value from a start to an end.</summary>
    public abstract class Tweener : Tween
    {
        internal bool m_IsFrom;

        /// <summary>Makes the end value the start: the target jumps to the given end value and tweens back to where it was.</summary>
        internal abstract void SetFrom(bool relative);
        internal abstract void SetFromValue(object value, bool relative);
        internal abstract void ChangeEnd(object value, bool snapStartValue);
    }

    /// <summary>A sequence of tweens, intervals and callbacks placed on one timeline.</summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float Start;
            public Tween Tween;
            public TweenCallback Callback;
            public bool Fired;
        }

        readonly List<Item> m_Items = new List<Item>();
        float m_LastTime;
        int m_LastLoop;

        internal Sequence()
        {
            m_Ease = Ease.Linear;
        }

        /// <summary>Adds a tween at a time; a sequence that has started is locked (as DOTween's): the tween plays on its own.</summary>
        internal void Add(float start, Tween tween)
        {
            if (tween == null || m_Started)
            {
                return;
            }
            TweenManager.Detach(tween);
            tween.m_Parent = this;
            tween.m_IsPlaying = true;
            m_Items.Add(new Item { Start = start, Tween = tween });
            float end = start + tween.m_Delay + tween.FullDuration;
            if (!float.IsInfinity(end))
            {
                m_Duration = Mathf.Max(m_Duration, end);
            }
        }

        internal void AddCallback(float at, TweenCallback callback)
        {
            if (m_Started)
            {
                return;
            }
            m_Items.Add(new Item { Start = at, Callback = callback });
            m_Duration = Mathf.Max(m_Duration, at);
        }

        internal float m_LastJoinStart;

        internal void Append(Tween tween)
        {
            m_LastJoinStart = m_Duration;
            Add(m_Duration, tween);
        }

        internal void Prepend(float interval, Tween tween)
        {
            foreach (Item item in m_Items)
            {
                item.Start += interval;
            }
            m_Duration += interval;
            m_LastJoinStart = 0f;
            if (tween != null)
            {
                Add(0f, tween);
            }
        }

        internal void Join(Tween tween) => Add(m_LastJoinStart, tween);

        internal void AppendInterval(float interval)
        {
            m_Duration += Mathf.Max(0f, interval);
        }

        internal override void ApplyLoopTime(float t, int loop, bool fireCallbacks)
        {
            if (loop != m_LastLoop)
            {
                // a new loop: finish what the last one left, then rewind the children
                Drive(m_LastLoop % 2 == 1 && m_LoopType == LoopType.Yoyo ? 0f : m_Duration, fireCallbacks);
                foreach (Item item in m_Items)
                {
                    item.Fired = false;
                }
                m_LastLoop = loop;
                m_LastTime = 0f;
            }
            float local = m_LoopType == LoopType.Yoyo && loop % 2 == 1 ? m_Duration - t : t;
            Drive(local, fireCallbacks);
            m_LastTime = local;
        }

        void Drive(float local, bool fireCallbacks)
        {
            foreach (Item item in m_Items.ToArray())
            {
                if (item.Callback != null)
                {
                    if (!item.Fired && local >= item.Start)
                    {
                        item.Fired = true;
                        if (fireCallbacks)
                        {
                            Invoke(item.Callback);
                        }
                    }
                    continue;
                }
                Tween child = item.Tween;
                if (child.m_Killed)
                {
                    continue;
                }
                float childTime = local - item.Start - child.m_Delay;
                if (childTime < 0f && !child.m_Started)
                {
                    continue;
                }
                child.MoveTo(childTime * child.timeScale, fireCallbacks);
            }
        }

        internal void KillChildren()
        {
            foreach (Item item in m_Items)
            {
                item.Tween?.Kill();
            }
        }

        /// <summary>Back to the start: the children go back to their start values, last placed first.</summary>
        internal void ResetChildren()
        {
            for (int i = m_Items.Count - 1; i >= 0; i--)
            {
                Item item = m_Items[i];
                item.Fired = false;
                if (item.Tween != null && item.Tween.m_Started && !item.Tween.m_Killed)
                {
                    item.Tween.MoveTo(0f, false);
                    item.Tween.m_CompletedLoops = 0;
                    item.Tween.m_IsComplete = false;
                }
            }
            m_LastLoop = 0;
            m_LastTime = 0f;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public interface IPlugOptions { }
    public struct NoOptions : IPlugOptions { }
    public struct FloatOptions : IPlugOptions { public bool snapping; }
    public struct VectorOptions : IPlugOptions { public bool snapping; }
    public struct ColorOptions : IPlugOptions { public bool alphaOnly; }
    public struct QuaternionOptions : IPlugOptions { public RotateMode rotateMode; }
    public struct StringOptions : IPlugOptions { public bool richTextEnabled; }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>The tweener of one value type: reads the start from the getter when it first runs, writes through the setter.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, Plugins.Options.IPlugOptions
    {
        public T2 startValue;
        public T2 endValue;
        public T2 changeValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;

        internal Func<T2, T2, float, int, T2> m_Lerp;     // from, to, eased fraction, completed loops (for incremental loops)
        internal Func<T1, T2> m_ToT2;
        internal Func<T2, T1> m_ToT1;
        internal Func<T2, T2, T2> m_Add;
        bool m_StartSet;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            m_Duration = Mathf.Max(0f, duration);
        }

        internal override void Startup()
        {
            if (!m_StartSet)
            {
                startValue = m_ToT2(getter());
                m_StartSet = true;
                if (m_IsRelative && m_Add != null)
                {
                    endValue = m_Add(startValue, endValue);
                }
            }
        }

        internal override void ApplyLoopTime(float t, int loop, bool fireCallbacks)
        {
            float f = Eased(t, loop);
            int increments = m_LoopType == LoopType.Incremental ? loop : 0;
            setter(m_ToT1(m_Lerp(startValue, endValue, f, increments)));
        }

        internal override void SetFrom(bool relative)
        {
            T2 current = m_ToT2(getter());
            T2 from = relative && m_Add != null ? m_Add(current, endValue) : endValue;
            endValue = current;
            startValue = from;
            m_StartSet = true;
            m_IsFrom = true;
            setter(m_ToT1(from));
        }

        internal override void SetFromValue(object value, bool relative)
        {
            T2 current = m_ToT2(getter());
            T2 from = relative && m_Add != null ? m_Add(current, (T2)value) : (T2)value;
            endValue = current;
            startValue = from;
            m_StartSet = true;
            m_IsFrom = true;
            setter(m_ToT1(from));
        }

        internal override void ChangeEnd(object value, bool snapStartValue)
        {
            // The tween keeps its position and goes on from there, unlike DOTween's
            // ChangeEndValue, which also rewinds it. Once the tween has started, a false
            // snapStartValue keeps the start value read at its first run.
            endValue = (T2)value;
            if (snapStartValue || !m_Started)
            {
                m_StartSet = false;
                if (m_Started)
                {
                    Startup();
                }
            }
        }
    }
}
