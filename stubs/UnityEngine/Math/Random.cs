// Stand-in for the Unity engine (UnityEngine.CoreModule): Random, seedable.
using System;

namespace UnityEngine
{
    public static partial class Random
    {
        static System.Random s_Random = new System.Random();
        static readonly object s_Lock = new object();

        public static void InitState(int seed)
        {
            lock (s_Lock) s_Random = new System.Random(seed);
        }

        [Serializable]
        public partial struct State
        {
            internal int m_Seed;
            internal int m_Draws;
        }

        static int s_Seed;
        static int s_Draws;

        /// <summary>The state is the seed and the number of draws since it was set.</summary>
        public static State state
        {
            get { lock (s_Lock) return new State { m_Seed = s_Seed, m_Draws = s_Draws }; }
            set
            {
                lock (s_Lock)
                {
                    s_Seed = value.m_Seed;
                    s_Random = new System.Random(s_Seed);
                    s_Draws = 0;
                    for (int i = 0; i < value.m_Draws; i++) Next();
                }
            }
        }

        static double Next()
        {
            lock (s_Lock)
            {
                s_Draws++;
                return s_Random.NextDouble();
            }
        }

        /// <summary>
        /// NextDouble stays below 1, so 1 appears only by float rounding; Unity's value includes 1.
        /// </summary>
        public static float value => (float)Next();
        /// <summary>
        /// Likewise maxInclusive is reached only by rounding, though Unity treats both ends as
        /// inclusive.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)Next() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            return minInclusive + (int)Math.Floor(Next() * ((long)maxExclusive - minInclusive));
        }
        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (v.sqrMagnitude > 1f);
                return v;
            }
        }
        public static Vector2 insideUnitCircle
        {
            get
            {
                Vector2 v;
                do { v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); } while (v.sqrMagnitude > 1f);
                return v;
            }
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                Vector3 v;
                do { v = insideUnitSphere; } while (v.sqrMagnitude < 1e-6f);
                return v.normalized;
            }
        }
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
        /// <summary>
        /// Uniform Euler angles do not spread orientations evenly, unlike Unity's rotationUniform.
        /// </summary>
        public static Quaternion rotationUniform => rotation;
        public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax) => ColorHSV(hueMin, hueMax, 0f, 1f, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
            => ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            Color c = Color.HSVToRGB(Range(hueMin, hueMax), Range(saturationMin, saturationMax), Range(valueMin, valueMax), true);
            c.a = Range(alphaMin, alphaMax);
            return c;
        }
    }
}
