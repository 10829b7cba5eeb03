/*
 * Turns each Vector3 in v into a Vector4 of (y, y, x) with w fixed at 1, so (4, 5, 6) becomes (5,
 * 5, 4, 1); an empty input gives an empty list, and one overload allocates while the other reuses
 * a list.
 */
using System.Collections.Generic;
using UnityEngine;
namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        public static System.Collections.Generic.List<UnityEngine.Vector4> yyx1(System.Collections.Generic.List<UnityEngine.Vector3> v)
        {
            var ret = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                ret.Add(new UnityEngine.Vector4(v[i].y, v[i].y, v[i].x, 1));
            }
            return ret;
        }

        /// <summary>
        /// Fills r by index rather than adding, so r must already hold at least v.Count items; any
        /// items past that stay as they were, and r itself is returned.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yyx1(System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].y, v[i].x, 1);
            }
            return r;
        }
    }
}
