// Stand-in for the Unity engine (UnityEngine.CoreModule): AnimationCurve and Keyframe, evaluated as Hermite splines
// between keys (the engine's default interpolation), clamped, looped or ping-ponged outside them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WeightedMode
    {
        None = 0,
        In = 1,
        Out = 2,
        Both = 3
    }

    [Serializable]
    public partial struct Keyframe
    {
        float m_Time;
        float m_Value;
        float m_InTangent;
        float m_OutTangent;
        int m_WeightedMode;
        float m_InWeight;
        float m_OutWeight;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent;
            m_WeightedMode = 0; m_InWeight = 1f / 3f; m_OutWeight = 1f / 3f;
        }
        public Keyframe(float time, float value, float inTangent, float outTangent, float inWeight, float outWeight) : this(time, value, inTangent, outTangent)
        {
            m_InWeight = inWeight; m_OutWeight = outWeight;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
        public float inWeight { get { return m_InWeight; } set { m_InWeight = value; } }
        public float outWeight { get { return m_OutWeight; } set { m_OutWeight = value; } }
        public WeightedMode weightedMode { get { return (WeightedMode)m_WeightedMode; } set { m_WeightedMode = (int)value; } }
    }

    [Serializable]
    public partial class AnimationCurve : IEquatable<AnimationCurve>
    {
        [SerializeField] List<Keyframe> m_Keys = new List<Keyframe>();
        [SerializeField] WrapMode m_PreWrapMode = WrapMode.ClampForever;
        [SerializeField] WrapMode m_PostWrapMode = WrapMode.ClampForever;

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set { m_Keys = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToList(); }
        }
        public Keyframe this[int index] => m_Keys[index];
        public int length => m_Keys.Count;
        public WrapMode preWrapMode { get { return m_PreWrapMode; } set { m_PreWrapMode = value; } }
        public WrapMode postWrapMode { get { return m_PostWrapMode; } set { m_PostWrapMode = value; } }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => Linear(timeStart, value, timeEnd, value);
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            if (m_Keys.Any(k => k.time == key.time)) return -1;
            m_Keys.Add(key);
            m_Keys = m_Keys.OrderBy(k => k.time).ToList();
            return m_Keys.FindIndex(k => k.time == key.time);
        }
        public int MoveKey(int index, Keyframe key)
        {
            m_Keys.RemoveAt(index);
            return AddKey(key);
        }
        public void RemoveKey(int index) => m_Keys.RemoveAt(index);
        public void ClearKeys() => m_Keys.Clear();
        /// <summary>
        /// Empty body: the key's tangents stay unchanged and weight is ignored. Unity instead
        /// recomputes the in and out tangents of the key at index so the curve passes smoothly
        /// through it.
        /// </summary>
        public void SmoothTangents(int index, float weight) { }

        /// <summary>
        /// Each segment is evaluated as a plain cubic Hermite. inWeight, outWeight and weightedMode
        /// are never read here. Unity evaluates weighted keys using those weights, so curves with
        /// weighted keys give different values in this stub.
        /// </summary>
        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_Keys[0].value;
            float start = m_Keys[0].time, end = m_Keys[n - 1].time, span = end - start;
            if (time < start) time = Wrap(time, start, span, m_PreWrapMode);
            else if (time > end) time = Wrap(time, start, span, m_PostWrapMode);
            if (time <= start) return m_Keys[0].value;
            if (time >= end) return m_Keys[n - 1].value;
            int i = 0;
            while (i < n - 2 && time > m_Keys[i + 1].time) i++;
            Keyframe a = m_Keys[i], b = m_Keys[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t = (time - a.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f, h10 = t3 - 2f * t2 + t, h01 = -2f * t3 + 3f * t2, h11 = t3 - t2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }

        static float Wrap(float time, float start, float span, WrapMode mode)
        {
            if (span <= 0f) return start;
            switch (mode)
            {
                case WrapMode.Loop:
                    return start + Mathf.Repeat(time - start, span);
                case WrapMode.PingPong:
                    return start + Mathf.PingPong(time - start, span);
                default:
                    return Mathf.Clamp(time, start, start + span);
            }
        }

        public bool Equals(AnimationCurve other) => other != null && m_Keys.SequenceEqual(other.m_Keys) && m_PreWrapMode == other.m_PreWrapMode && m_PostWrapMode == other.m_PostWrapMode;
        public override bool Equals(object o) => Equals(o as AnimationCurve);
        public override int GetHashCode() => m_Keys.Count;
    }
}
