/*
 * Builds lists of Vector4 values whose components are taken from each input element and
 * rearranged, repeated or replaced by the constants 0 and 1, with the input's w always placed in
 * the first slot. Each operation comes as a pair of overloads with the same component order. One
 * allocates a fresh list sized to the input and appends one result per element. The other
 * overwrites the leading slots of a list the caller already owns and hands that same list back. No
 * state is shared, so calls can happen in any order and each pair stands alone.
 */
using System.Collections.Generic;
using UnityEngine;
namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        
        /// <summary>
        /// Allocating form: v itself is never modified. A null v throws on v.Count before anything
        /// is allocated, and an empty v yields an empty list.
        /// </summary>
        public static List<Vector4> wxzw(List<Vector4> v)
        {
            // The capacity is set to v.Count up front, so the appends in the loop never force the
            // list to regrow. The result ends up with exactly v.Count elements, in the same order
            // as the input.
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Vector4 is a struct, so v[i] yields a copy and the new value is built from it.
                // With an input element of (1,2,3,4), this gives (4,1,3,4): w appears twice and y
                // is dropped.
                r.Add(new Vector4(v[i].w, v[i].x, v[i].z, v[i].w));
            }
            return r;
        }
        /// <summary>
        /// Overwriting form: r must already hold at least v.Count elements. Assigning through a
        /// List indexer throws ArgumentOutOfRangeException rather than growing the list. Slots at
        /// index v.Count and beyond keep whatever they held before.
        /// </summary>
        public static List<Vector4> wxzw(List<Vector4> v, ref List<Vector4> r)
        {
            // Each iteration reads only element i of v before writing element i of r. Passing the
            // same list as both v and r therefore swizzles it in place, and no write disturbs a
            // later read.
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].x, v[i].z, v[i].w);
            }
            // The list object passed in is returned as is, so calls can be chained or nested. The
            // ref parameter is never reassigned, so the caller's variable still refers to that
            // same list.
            return r;
        }
        public static List<Vector4> wxw0(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Drops y and z entirely. With an input of (1,2,3,4), the result is (4,1,4,0), and
                // the last slot is always the literal 0 whatever the input holds.
                r.Add(new Vector4(v[i].w, v[i].x, v[i].w, 0f));
            }
            return r;
        }
        /// <summary>
        /// If r is shorter than v, this throws partway through, after the earlier slots of r have
        /// already been overwritten, so r is left partly updated.
        /// </summary>
        public static List<Vector4> wxw0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].x, v[i].w, 0f);
            }
            return r;
        }
        public static List<Vector4> wxw1(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // The final 1 is a fixed literal, not read from the input. With an input of
                // (5,6,7,8), the result is (8,5,8,1).
                r.Add(new Vector4(v[i].w, v[i].x, v[i].w, 1f));
            }
            return r;
        }
        public static List<Vector4> wxw1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].x, v[i].w, 1f);
            }
            return r;
        }
        public static List<Vector4> wxwx(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Repeats the pair (w, x) twice. With an input of (5,6,7,8), the result is
                // (8,5,8,5). This differs from the wxw1 result only in the last slot, where wxw1
                // has the constant 1.
                r.Add(new Vector4(v[i].w, v[i].x, v[i].w, v[i].x));
            }
            return r;
        }
        public static List<Vector4> wxwx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].x, v[i].w, v[i].x);
            }
            return r;
        }
        public static List<Vector4> wxwy(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,5,8,6). z is the only input
                // component that does not appear.
                r.Add(new Vector4(v[i].w, v[i].x, v[i].w, v[i].y));
            }
            return r;
        }
        public static List<Vector4> wxwy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].x, v[i].w, v[i].y);
            }
            return r;
        }
        public static List<Vector4> wxwz(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,5,8,7). z survives, but only in the
                // last slot, and y is dropped.
                r.Add(new Vector4(v[i].w, v[i].x, v[i].w, v[i].z));
            }
            return r;
        }
        public static List<Vector4> wxwz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].x, v[i].w, v[i].z);
            }
            return r;
        }
        public static List<Vector4> wxww(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // w fills three of the four slots. With an input of (5,6,7,8), the result is
                // (8,5,8,8), and x is the only other input value kept.
                r.Add(new Vector4(v[i].w, v[i].x, v[i].w, v[i].w));
            }
            return r;
        }
        public static List<Vector4> wxww(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].x, v[i].w, v[i].w);
            }
            return r;
        }
        public static List<Vector4> wy00(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // From here on the second slot takes y instead of x. With an input of (5,6,7,8),
                // the result is (8,6,0,0), and both x and z are discarded.
                r.Add(new Vector4(v[i].w, v[i].y, 0f, 0f));
            }
            return r;
        }
        public static List<Vector4> wy00(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // The two constant zeros replace whatever r held at index i, so nothing from the
                // previous contents of r carries over.
                r[i] = new Vector4(v[i].w, v[i].y, 0f, 0f);
            }
            return r;
        }
        public static List<Vector4> wy01(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,0,1). The 0 and the 1 are
                // literals and do not depend on z or on the input's w.
                r.Add(new Vector4(v[i].w, v[i].y, 0f, 1f));
            }
            return r;
        }
        public static List<Vector4> wy01(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, 0f, 1f);
            }
            return r;
        }
        public static List<Vector4> wy0x(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // x moves from the first input slot to the last output slot. With an input of
                // (5,6,7,8), the result is (8,6,0,5).
                r.Add(new Vector4(v[i].w, v[i].y, 0f, v[i].x));
            }
            return r;
        }
        public static List<Vector4> wy0x(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, 0f, v[i].x);
            }
            return r;
        }
        public static List<Vector4> wy0y(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // y is written twice, with a 0 between the two copies. With an input of (5,6,7,8),
                // the result is (8,6,0,6).
                r.Add(new Vector4(v[i].w, v[i].y, 0f, v[i].y));
            }
            return r;
        }
        public static List<Vector4> wy0y(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, 0f, v[i].y);
            }
            return r;
        }
        public static List<Vector4> wy0z(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,0,7). z keeps its value but moves
                // to the last slot.
                r.Add(new Vector4(v[i].w, v[i].y, 0f, v[i].z));
            }
            return r;
        }
        public static List<Vector4> wy0z(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, 0f, v[i].z);
            }
            return r;
        }
        public static List<Vector4> wy0w(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // w appears in both the first and last slots around the y and the 0. With an input
                // of (5,6,7,8), the result is (8,6,0,8).
                r.Add(new Vector4(v[i].w, v[i].y, 0f, v[i].w));
            }
            return r;
        }
        public static List<Vector4> wy0w(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, 0f, v[i].w);
            }
            return r;
        }
        public static List<Vector4> wy10(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // The constants are in the opposite order to wy01. With an input of (5,6,7,8), the
                // result is (8,6,1,0).
                r.Add(new Vector4(v[i].w, v[i].y, 1f, 0f));
            }
            return r;
        }
        public static List<Vector4> wy10(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, 1f, 0f);
            }
            return r;
        }
        public static List<Vector4> wy11(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,1,1). Only w and y carry input
                // data, and the last two slots are always 1.
                r.Add(new Vector4(v[i].w, v[i].y, 1f, 1f));
            }
            return r;
        }
        public static List<Vector4> wy11(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, 1f, 1f);
            }
            return r;
        }
        public static List<Vector4> wy1x(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,1,5).
                r.Add(new Vector4(v[i].w, v[i].y, 1f, v[i].x));
            }
            return r;
        }
        public static List<Vector4> wy1x(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, 1f, v[i].x);
            }
            return r;
        }
        public static List<Vector4> wy1y(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,1,6), with y repeated around the
                // constant 1.
                r.Add(new Vector4(v[i].w, v[i].y, 1f, v[i].y));
            }
            return r;
        }
        public static List<Vector4> wy1y(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, 1f, v[i].y);
            }
            return r;
        }
        public static List<Vector4> wy1z(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,1,7).
                r.Add(new Vector4(v[i].w, v[i].y, 1f, v[i].z));
            }
            return r;
        }
        public static List<Vector4> wy1z(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, 1f, v[i].z);
            }
            return r;
        }
        public static List<Vector4> wy1w(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,1,8). x and z are dropped.
                r.Add(new Vector4(v[i].w, v[i].y, 1f, v[i].w));
            }
            return r;
        }
        public static List<Vector4> wy1w(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, 1f, v[i].w);
            }
            return r;
        }
        public static List<Vector4> wyx0(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // x now takes the third slot. With an input of (5,6,7,8), the result is (8,6,5,0).
                r.Add(new Vector4(v[i].w, v[i].y, v[i].x, 0f));
            }
            return r;
        }
        public static List<Vector4> wyx0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].x, 0f);
            }
            return r;
        }
        public static List<Vector4> wyx1(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].w, v[i].y, v[i].x, 1f));
            }
            return r;
        }
        public static List<Vector4> wyx1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // As in every overwriting form here, the value written at index i depends only on
                // v[i]. With an input of (5,6,7,8), the result is (8,6,5,1).
                r[i] = new Vector4(v[i].w, v[i].y, v[i].x, 1f);
            }
            return r;
        }
        public static List<Vector4> wyxx(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,5,5).
                r.Add(new Vector4(v[i].w, v[i].y, v[i].x, v[i].x));
            }
            return r;
        }
        public static List<Vector4> wyxx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].x, v[i].x);
            }
            return r;
        }
        public static List<Vector4> wyxy(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].w, v[i].y, v[i].x, v[i].y));
            }
            return r;
        }
        public static List<Vector4> wyxy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,5,6). y is written in both the
                // second and fourth slots.
                r[i] = new Vector4(v[i].w, v[i].y, v[i].x, v[i].y);
            }
            return r;
        }
        public static List<Vector4> wyxz(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Uses each of the four input components exactly once, so it only reorders values
                // and loses none. With an input of (5,6,7,8), the result is (8,6,5,7).
                r.Add(new Vector4(v[i].w, v[i].y, v[i].x, v[i].z));
            }
            return r;
        }
        public static List<Vector4> wyxz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].x, v[i].z);
            }
            return r;
        }
        public static List<Vector4> wyxw(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,5,8). z is the only component
                // left out.
                r.Add(new Vector4(v[i].w, v[i].y, v[i].x, v[i].w));
            }
            return r;
        }
        public static List<Vector4> wyxw(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].x, v[i].w);
            }
            return r;
        }
        public static List<Vector4> wyy0(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,6,0).
                r.Add(new Vector4(v[i].w, v[i].y, v[i].y, 0f));
            }
            return r;
        }
        public static List<Vector4> wyy0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].y, 0f);
            }
            return r;
        }
        public static List<Vector4> wyy1(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,6,1).
                r.Add(new Vector4(v[i].w, v[i].y, v[i].y, 1f));
            }
            return r;
        }
        public static List<Vector4> wyy1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].y, 1f);
            }
            return r;
        }
        public static List<Vector4> wyyx(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,6,5).
                r.Add(new Vector4(v[i].w, v[i].y, v[i].y, v[i].x));
            }
            return r;
        }
        public static List<Vector4> wyyx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].y, v[i].x);
            }
            return r;
        }
        public static List<Vector4> wyyy(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // y fills three slots. With an input of (5,6,7,8), the result is (8,6,6,6).
                r.Add(new Vector4(v[i].w, v[i].y, v[i].y, v[i].y));
            }
            return r;
        }
        public static List<Vector4> wyyy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].y, v[i].y);
            }
            return r;
        }
        public static List<Vector4> wyyz(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,6,7). x is dropped.
                r.Add(new Vector4(v[i].w, v[i].y, v[i].y, v[i].z));
            }
            return r;
        }
        public static List<Vector4> wyyz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].y, v[i].z);
            }
            return r;
        }
        public static List<Vector4> wyyw(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,6,8).
                r.Add(new Vector4(v[i].w, v[i].y, v[i].y, v[i].w));
            }
            return r;
        }
        public static List<Vector4> wyyw(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].y, v[i].w);
            }
            return r;
        }
        public static List<Vector4> wyz0(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,7,0). Only x is discarded, and
                // the constant 0 takes the last slot.
                r.Add(new Vector4(v[i].w, v[i].y, v[i].z, 0f));
            }
            return r;
        }
        public static List<Vector4> wyz0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].z, 0f);
            }
            return r;
        }
        public static List<Vector4> wyz1(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,7,1).
                r.Add(new Vector4(v[i].w, v[i].y, v[i].z, 1f));
            }
            return r;
        }
        public static List<Vector4> wyz1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].z, 1f);
            }
            return r;
        }
        public static List<Vector4> wyzx(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Another pure reordering with each component used once. With an input of
                // (5,6,7,8), the result is (8,6,7,5).
                r.Add(new Vector4(v[i].w, v[i].y, v[i].z, v[i].x));
            }
            return r;
        }
        public static List<Vector4> wyzx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].z, v[i].x);
            }
            return r;
        }
        public static List<Vector4> wyzy(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].w, v[i].y, v[i].z, v[i].y));
            }
            return r;
        }
        public static List<Vector4> wyzy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,7,6).
                r[i] = new Vector4(v[i].w, v[i].y, v[i].z, v[i].y);
            }
            return r;
        }
        public static List<Vector4> wyzz(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // With an input of (5,6,7,8), the result is (8,6,7,7). z is repeated in the last
                // two slots.
                r.Add(new Vector4(v[i].w, v[i].y, v[i].z, v[i].z));
            }
            return r;
        }
        public static List<Vector4> wyzz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].z, v[i].z);
            }
            return r;
        }
        public static List<Vector4> wyzw(List<Vector4> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // x is dropped and w brackets the result. With an input of (5,6,7,8), the result
                // is (8,6,7,8).
                r.Add(new Vector4(v[i].w, v[i].y, v[i].z, v[i].w));
            }
            return r;
        }
        public static List<Vector4> wyzw(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // As with the other overwriting forms, only indices below v.Count are written, so
                // a longer r keeps its trailing elements unchanged.
                r[i] = new Vector4(v[i].w, v[i].y, v[i].z, v[i].w);
            }
            return r;
        }
    }
}
