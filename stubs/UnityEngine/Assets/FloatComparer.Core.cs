// Stand-in for UnityEngine.Assertions.Comparers.FloatComparer: floats equal within an error, absolute or relative to the larger value.
// Comparers is a class here (a namespace in the engine) so that `Comparers.FloatComparer` reads the same under `using UnityEngine.Assertions`.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public static partial class Comparers
    {
        public partial class FloatComparer : IEqualityComparer<float>
        {
            public const float kEpsilon = 0.00001f;

            public static readonly FloatComparer s_ComparerWithDefaultTolerance = new FloatComparer(kEpsilon);

            private readonly float m_Error;
            private readonly bool m_Relative;

            public FloatComparer() : this(kEpsilon, false) { }
            public FloatComparer(bool relative) : this(kEpsilon, relative) { }
            public FloatComparer(float error) : this(error, false) { }

            public FloatComparer(float error, bool relative)
            {
                m_Error = error;
                m_Relative = relative;
            }

            public bool Equals(float a, float b) => m_Relative ? AreEqualRelative(a, b, m_Error) : AreEqual(a, b, m_Error);

            public int GetHashCode(float obj) => obj.GetHashCode();

            public static bool AreEqual(float expected, float actual, float error) => Math.Abs(actual - expected) <= error;

            public static bool AreEqualRelative(float expected, float actual, float error)
            {
                if (expected == actual)
                {
                    return true;
                }
                float absExpected = Math.Abs(expected);
                float absActual = Math.Abs(actual);
                return Math.Abs((actual - expected) / (absExpected > absActual ? absExpected : absActual)) <= error;
            }
        }
    }
}
