/*
 * Reverses the first three components and appends 0, so (1,2,3,4) becomes (3,2,1,0), either into a
 * new list or over a caller's list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        public static List<Vector4> zyx0(List<Vector4> v)
        {
            // Sized to v.Count, one output per input in the same order; a null v throws here.
            List<Vector4> o = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                o.Add(new Vector4(v[i].z, v[i].y, v[i].x, 0));
            }

            return o;
        }
        
        public static List<Vector4> zyx0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].x, 0);
            }

            return r;
        }
    }
}
