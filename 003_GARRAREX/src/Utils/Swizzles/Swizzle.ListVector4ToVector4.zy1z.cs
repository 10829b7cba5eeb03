/*
 * Maps each Vector4 to (z, y, 1, z), so (1,2,3,4) becomes (3,2,1,3), either into a new list or
 * over a caller's list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        public static List<Vector4> zy1z(List<Vector4> v)
        {
            List<Vector4> o = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                o.Add(new Vector4(v[i].z, v[i].y, 1, v[i].z));
            }

            return o;
        }
        
        /// <summary>
        /// r may be v itself for an in-place swizzle; entries of r beyond v.Count are left as they
        /// were.
        /// </summary>
        public static List<Vector4> zy1z(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 1, v[i].z);
            }

            return r;
        }
    }
}
