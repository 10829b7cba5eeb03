/*
 * Maps each Vector4 to (z, x, z, 0), so (1,2,3,4) becomes (3,1,3,0), either into a newly allocated
 * list or over a caller's list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        public static List<Vector4> zxz0(List<Vector4> v)
        {
            // Presized to v.Count; an empty v returns an empty list, and a null v throws
            // NullReferenceException here.
            List<Vector4> o = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                o.Add(new Vector4(v[i].z, v[i].x, v[i].z, 0));
            }

            return o;
        }
        
        public static List<Vector4> zxz0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].z, 0);
            }

            return r;
        }
    }
}
