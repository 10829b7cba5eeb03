/*
 * Maps each Vector4 to (z, x, z, z), so (1,2,3,4) becomes (3,1,3,3), either into a new list or by
 * overwriting a caller's list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        public static List<Vector4> zxzz(List<Vector4> v)
        {
            List<Vector4> o = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                o.Add(new Vector4(v[i].z, v[i].x, v[i].z, v[i].z));
            }

            return o;
        }
        
        /// <summary>
        /// Each v[i] is read whole before r[i] is set, so passing v as r works in place; an empty v
        /// leaves r unchanged.
        /// </summary>
        public static List<Vector4> zxzz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].z, v[i].z);
            }

            return r;
        }
    }
}
