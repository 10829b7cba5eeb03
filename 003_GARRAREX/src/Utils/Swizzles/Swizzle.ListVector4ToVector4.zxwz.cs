/*
 * Maps each Vector4 to (z, x, w, z), so (1,2,3,4) becomes (3,1,4,3), with an allocating overload
 * and one that writes into an existing list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        public static List<Vector4> zxwz(List<Vector4> v)
        {
            // Sized to v.Count so the result has exactly one entry per input, in the same order,
            // without regrowing.
            List<Vector4> o = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                o.Add(new Vector4(v[i].z, v[i].x, v[i].w, v[i].z));
            }

            return o;
        }
        
        public static List<Vector4> zxwz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].w, v[i].z);
            }

            return r;
        }
    }
}
