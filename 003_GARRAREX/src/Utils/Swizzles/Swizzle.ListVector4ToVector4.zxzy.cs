/*
 * Maps each Vector4 to (z, x, z, y), so (1,2,3,4) becomes (3,1,3,2), with an allocating overload
 * and one that fills an existing list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        public static List<Vector4> zxzy(List<Vector4> v)
        {
            List<Vector4> o = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                o.Add(new Vector4(v[i].z, v[i].x, v[i].z, v[i].y));
            }

            return o;
        }
        
        /// <summary>
        /// r must already be at least v.Count long, because elements are assigned by index rather
        /// than added.
        /// </summary>
        public static List<Vector4> zxzy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].z, v[i].y);
            }

            return r;
        }
    }
}
