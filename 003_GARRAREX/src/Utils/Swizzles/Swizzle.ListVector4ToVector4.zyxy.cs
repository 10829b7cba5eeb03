/*
 * Maps each Vector4 to (z, y, x, y), so (1,2,3,4) becomes (3,2,1,2), either into a new list or by
 * overwriting a caller's list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        public static List<Vector4> zyxy(List<Vector4> v)
        {
            List<Vector4> o = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                o.Add(new Vector4(v[i].z, v[i].y, v[i].x, v[i].y));
            }

            return o;
        }
        
        /// <summary>
        /// Only the first v.Count slots of r are written; r must be that long, and an empty v
        /// leaves r unchanged.
        /// </summary>
        public static List<Vector4> zyxy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].x, v[i].y);
            }

            return r;
        }
    }
}
