/*
 * Maps each Vector4 in a list to one whose first three components are the source w and whose
 * fourth is the source x, y, z or w. Each swizzle has two forms: one returns a new list, and one
 * overwrites the caller's list by index and returns it. Output index i always comes from input
 * index i.
 */
using System.Collections.Generic;
using UnityEngine;


namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        public static List<Vector4> wwwx(List<Vector4> v)
        {
            // Capacity is set to the input count so the Adds never regrow the list; an empty input
            // gives an empty list.
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (1, 2, 3, 4) becomes (4, 4, 4, 1).
                r.Add(new Vector4(v[i].w, v[i].w, v[i].w, v[i].x));
            }
            return r;
        }

        public static List<Vector4> wwwx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Assigning by index requires r to already hold at least v.Count elements, or it
                // throws; any extra trailing elements of r stay unchanged.
                r[i] = new Vector4(v[i].w, v[i].w, v[i].w, v[i].x);
            }
            return r;
        }
        public static List<Vector4> wwwy(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].w, v[i].w, v[i].w, v[i].y));
            }
            return r;
        }

        public static List<Vector4> wwwy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].w, v[i].y);
            }
            return r;
        }
        public static List<Vector4> wwwz(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].w, v[i].w, v[i].w, v[i].z));
            }
            return r;
        }

        public static List<Vector4> wwwz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Like the other ref forms, r is never resized here.
                r[i] = new Vector4(v[i].w, v[i].w, v[i].w, v[i].z);
            }
            return r;
        }
        public static List<Vector4> wwww(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].w, v[i].w, v[i].w, v[i].w));
            }
            return r;
        }

        public static List<Vector4> wwww(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].w, v[i].w);
            }
            return r;
        }
    }
}
