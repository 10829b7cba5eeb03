/*
 * Maps each Vector4 to (z, y, x, x), so (1,2,3,4) becomes (3,2,1,1), with an allocating overload
 * and one that fills an existing list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        public static List<Vector4> zyxx(List<Vector4> v)
        {
            // Capacity v.Count lets each Add run without regrowing; an empty v gives an empty
            // list.
            List<Vector4> o = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                o.Add(new Vector4(v[i].z, v[i].y, v[i].x, v[i].x));
            }

            return o;
        }
        
        public static List<Vector4> zyxx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].x, v[i].x);
            }

            return r;
        }
    }
}
