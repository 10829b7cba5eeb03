using UnityEngine;

namespace GARRAREX.Utils.Extensions
{
    public static class VectorExtension
    {
        /// <summary>
        /// Scaling by this keeps x and y and drops z.
        /// </summary>
        public static readonly Vector3 Vector3IgnoreZ = new Vector3(1.0f, 1.0f, 0.0f);

        /// <summary>{ x, y, z }, as the servers take a position.</summary>
        public static float[] ToArray(this Vector3 v)
        {
            return new[] { v.x, v.y, v.z };
        }
    }
}
