/*
 * Reorders each Vector4 to (z, x, y, w), so (1,2,3,4) becomes (3,1,2,4), either into a new list or
 * over a caller's list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        public static List<Vector4> zxyw(List<Vector4> v)
        {
            List<Vector4> o = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                o.Add(new Vector4(v[i].z, v[i].x, v[i].y, v[i].w));
            }

            return o;
        }
        
        /// <summary>
        /// Only indices below v.Count are written, so r must be at least that long and any later
        /// entries stay as they were.
        /// </summary>
        public static List<Vector4> zxyw(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].y, v[i].w);
            }

            return r;
        }
    }
}
