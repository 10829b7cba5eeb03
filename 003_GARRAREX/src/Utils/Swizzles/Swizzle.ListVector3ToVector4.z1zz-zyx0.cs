/*
 * Builds Vector4 values from Vector3 values, one output per input and in the same order, by
 * copying chosen input components and the constants 0 and 1 into set output slots. In every method
 * here, the four letters of its name match the x, y, z and w of each output: a letter copies that
 * input component and a digit writes that constant. Each mapping comes in two forms. One allocates
 * and returns a new list. The other, taking r by ref, overwrites the first v.Count entries of a
 * list the caller already holds. The methods share no state, and any call may come in any order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Allocating form: reads every element of v once, in index order, and appends one Vector4
        /// per element, so the result always has exactly v.Count entries. A null v throws
        /// NullReferenceException at the first v.Count read.
        /// </summary>
        public static List<Vector4> z1zz(List<Vector3> v)
        {
            // Sizing the list to v.Count up front means the Add calls below never have to grow the
            // backing array.
            List<Vector4> r = new List<Vector4>(v.Count);
            // An empty v skips the loop and yields an empty, non-null list.
            for (int i = 0; i < v.Count; i++)
            {
                // Input y is never read here. For example, v[i] = (1, 2, 3) gives (3, 1, 3, 3).
                // Each v[i] read returns a copy of the Vector3 struct, so v itself is never
                // modified.
                r.Add(new Vector4(v[i].z, 1, v[i].z, v[i].z));
            }

            // The returned list is new on every call and shares no storage with v, so the caller
            // may change either one freely.
            return r;
        }

        /// <summary>
        /// In-place form: r must already hold at least v.Count elements, because it assigns by
        /// index rather than appending. Entries at index v.Count and beyond keep their old values.
        /// </summary>
        public static List<Vector4> z1zz(List<Vector3> v, ref List<Vector4> r)
        {
            // The bound comes from v, not r. A longer r is only partly rewritten, while a shorter
            // r fails partway through.
            for (int i = 0; i < v.Count; i++)
            {
                // The List indexer throws ArgumentOutOfRangeException once i reaches r.Count.
                // Entries written before that point stay overwritten, so a failed call can leave r
                // partly updated. If v is empty, the loop never touches r, so even a null r passes
                // through without error.
                r[i] = new Vector4(v[i].z, 1, v[i].z, v[i].z);
            }

            // r is never reassigned, so the returned reference is the same list the caller passed
            // in, and the caller's variable still points at it.
            return r;
        }

        /// <summary>
        /// Drops input y entirely and pads the last two slots with zero. For example, (1, 2, 3)
        /// becomes (3, 1, 0, 0).
        /// </summary>
        public static List<Vector4> zx00(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].x, 0, 0));
            }

            return r;
        }

        public static List<Vector4> zx00(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Same mapping as the allocating zx00, written over r[i]. Whatever r[i] held
                // before, including its w, is fully replaced, not merged.
                r[i] = new Vector4(v[i].z, v[i].x, 0, 0);
            }

            return r;
        }

        public static List<Vector4> zx01(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Writes the literal 1 into w, not any input component. For example, (1, 2, 3)
                // becomes (3, 1, 0, 1).
                r.Add(new Vector4(v[i].z, v[i].x, 0, 1));
            }

            return r;
        }

        public static List<Vector4> zx01(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, 0, 1);
            }

            return r;
        }

        public static List<Vector4> zx0x(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Input x is copied twice, into y and w. For example, (1, 2, 3) becomes (3, 1, 0,
                // 1).
                r.Add(new Vector4(v[i].z, v[i].x, 0, v[i].x));
            }

            return r;
        }

        public static List<Vector4> zx0x(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, 0, v[i].x);
            }

            return r;
        }

        public static List<Vector4> zx0y(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // All three inputs appear, with y moved to the last slot. For example, (1, 2, 3)
                // becomes (3, 1, 0, 2).
                r.Add(new Vector4(v[i].z, v[i].x, 0, v[i].y));
            }

            return r;
        }

        public static List<Vector4> zx0y(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, 0, v[i].y);
            }

            return r;
        }

        public static List<Vector4> zx0z(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].x, 0, v[i].z));
            }

            return r;
        }

        public static List<Vector4> zx0z(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, 0, v[i].z);
            }

            return r;
        }

        public static List<Vector4> zx10(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Constant 1 lands in z and constant 0 in w. This is the reverse of zx01, so the
                // two give different results for the same input.
                r.Add(new Vector4(v[i].z, v[i].x, 1, 0));
            }

            return r;
        }

        public static List<Vector4> zx10(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, 1, 0);
            }

            return r;
        }

        public static List<Vector4> zx11(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].x, 1, 1));
            }

            return r;
        }

        public static List<Vector4> zx11(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, 1, 1);
            }

            return r;
        }

        public static List<Vector4> zx1x(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].x, 1, v[i].x));
            }

            return r;
        }

        public static List<Vector4> zx1x(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // The in-place form of zx1x follows the same v.Count bound and r length rule as
                // every in-place method here. For example, (4, 5, 6) is written as (6, 4, 1, 4).
                r[i] = new Vector4(v[i].z, v[i].x, 1, v[i].x);
            }

            return r;
        }

        public static List<Vector4> zx1y(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].x, 1, v[i].y));
            }

            return r;
        }

        public static List<Vector4> zx1y(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, 1, v[i].y);
            }

            return r;
        }

        public static List<Vector4> zx1z(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].x, 1, v[i].z));
            }

            return r;
        }

        public static List<Vector4> zx1z(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, 1, v[i].z);
            }

            return r;
        }

        public static List<Vector4> zxx0(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Input x fills both the y and z slots. For example, (1, 2, 3) becomes (3, 1, 1,
                // 0).
                r.Add(new Vector4(v[i].z, v[i].x, v[i].x, 0));
            }

            return r;
        }

        public static List<Vector4> zxx0(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].x, 0);
            }

            return r;
        }

        public static List<Vector4> zxx1(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].x, v[i].x, 1));
            }

            return r;
        }

        public static List<Vector4> zxx1(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].x, 1);
            }

            return r;
        }

        public static List<Vector4> zxxx(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Three of the four outputs come from x, and only the first slot keeps z. For
                // example, (1, 2, 3) becomes (3, 1, 1, 1).
                r.Add(new Vector4(v[i].z, v[i].x, v[i].x, v[i].x));
            }

            return r;
        }

        public static List<Vector4> zxxx(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].x, v[i].x);
            }

            return r;
        }

        public static List<Vector4> zxxy(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].x, v[i].x, v[i].y));
            }

            return r;
        }

        public static List<Vector4> zxxy(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].x, v[i].y);
            }

            return r;
        }

        public static List<Vector4> zxxz(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].x, v[i].x, v[i].z));
            }

            return r;
        }

        public static List<Vector4> zxxz(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].x, v[i].z);
            }

            return r;
        }

        public static List<Vector4> zxy0(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Rotates the components one place, so z leads, then x and y, with w set to 0. For
                // example, (1, 2, 3) becomes (3, 1, 2, 0).
                r.Add(new Vector4(v[i].z, v[i].x, v[i].y, 0));
            }

            return r;
        }

        public static List<Vector4> zxy0(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].y, 0);
            }

            return r;
        }

        public static List<Vector4> zxy1(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Same rotation as zxy0, but w is 1. For example, (1, 2, 3) becomes (3, 1, 2, 1).
                r.Add(new Vector4(v[i].z, v[i].x, v[i].y, 1));
            }

            return r;
        }

        public static List<Vector4> zxy1(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].y, 1);
            }

            return r;
        }

        public static List<Vector4> zxyx(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].x, v[i].y, v[i].x));
            }

            return r;
        }

        public static List<Vector4> zxyx(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].y, v[i].x);
            }

            return r;
        }

        public static List<Vector4> zxyy(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].x, v[i].y, v[i].y));
            }

            return r;
        }

        public static List<Vector4> zxyy(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].y, v[i].y);
            }

            return r;
        }

        public static List<Vector4> zxyz(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Rotated components followed by z again, so z occupies both x and w. For example,
                // (1, 2, 3) becomes (3, 1, 2, 3).
                r.Add(new Vector4(v[i].z, v[i].x, v[i].y, v[i].z));
            }

            return r;
        }

        public static List<Vector4> zxyz(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Each iteration builds a whole new Vector4 and stores it. Because r holds
                // structs, nothing of the previous r[i] is kept.
                r[i] = new Vector4(v[i].z, v[i].x, v[i].y, v[i].z);
            }

            return r;
        }

        public static List<Vector4> zxz0(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].x, v[i].z, 0));
            }

            return r;
        }

        public static List<Vector4> zxz0(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].z, 0);
            }

            return r;
        }

        public static List<Vector4> zxz1(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].x, v[i].z, 1));
            }

            return r;
        }

        public static List<Vector4> zxz1(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].z, 1);
            }

            return r;
        }

        public static List<Vector4> zxzx(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Repeats the (z, x) pair twice and ignores input y. For example, (1, 2, 3)
                // becomes (3, 1, 3, 1).
                r.Add(new Vector4(v[i].z, v[i].x, v[i].z, v[i].x));
            }

            return r;
        }

        public static List<Vector4> zxzx(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].z, v[i].x);
            }

            return r;
        }

        public static List<Vector4> zxzy(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].x, v[i].z, v[i].y));
            }

            return r;
        }

        public static List<Vector4> zxzy(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].z, v[i].y);
            }

            return r;
        }

        public static List<Vector4> zxzz(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Input z fills three slots and x fills one. For example, (1, 2, 3) becomes (3, 1,
                // 3, 3).
                r.Add(new Vector4(v[i].z, v[i].x, v[i].z, v[i].z));
            }

            return r;
        }

        public static List<Vector4> zxzz(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].z, v[i].z);
            }

            return r;
        }

        public static List<Vector4> zy00(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // The first two slots take z then y, and input x is not read. For example, (1, 2,
                // 3) becomes (3, 2, 0, 0).
                r.Add(new Vector4(v[i].z, v[i].y, 0, 0));
            }

            return r;
        }

        public static List<Vector4> zy00(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 0, 0);
            }

            return r;
        }

        public static List<Vector4> zy01(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].y, 0, 1));
            }

            return r;
        }

        public static List<Vector4> zy01(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 0, 1);
            }

            return r;
        }

        public static List<Vector4> zy0x(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Input x goes to the last slot after a 0 in z. For example, (1, 2, 3) becomes (3,
                // 2, 0, 1).
                r.Add(new Vector4(v[i].z, v[i].y, 0, v[i].x));
            }

            return r;
        }

        public static List<Vector4> zy0x(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 0, v[i].x);
            }

            return r;
        }

        public static List<Vector4> zy0y(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].y, 0, v[i].y));
            }

            return r;
        }

        public static List<Vector4> zy0y(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Input y appears in both the y and w slots. For example, (1, 2, 3) is written as
                // (3, 2, 0, 2).
                r[i] = new Vector4(v[i].z, v[i].y, 0, v[i].y);
            }

            return r;
        }

        public static List<Vector4> zy0z(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].y, 0, v[i].z));
            }

            return r;
        }

        public static List<Vector4> zy0z(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 0, v[i].z);
            }

            return r;
        }

        public static List<Vector4> zy10(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Constants fill z and w as 1 then 0, the order opposite to zy01. For example, (1,
                // 2, 3) becomes (3, 2, 1, 0).
                r.Add(new Vector4(v[i].z, v[i].y, 1, 0));
            }

            return r;
        }

        public static List<Vector4> zy10(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 1, 0);
            }

            return r;
        }

        public static List<Vector4> zy11(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].y, 1, 1));
            }

            return r;
        }

        public static List<Vector4> zy11(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 1, 1);
            }

            return r;
        }

        public static List<Vector4> zy1x(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Input x is placed last, after the constant 1. For example, (1, 2, 3) becomes (3,
                // 2, 1, 1).
                r.Add(new Vector4(v[i].z, v[i].y, 1, v[i].x));
            }

            return r;
        }

        public static List<Vector4> zy1x(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 1, v[i].x);
            }

            return r;
        }

        public static List<Vector4> zy1y(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].z, v[i].y, 1, v[i].y));
            }

            return r;
        }

        public static List<Vector4> zy1y(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 1, v[i].y);
            }

            return r;
        }

        public static List<Vector4> zy1z(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Input z is copied into both the first and last slots. For example, (1, 2, 3)
                // becomes (3, 2, 1, 3).
                r.Add(new Vector4(v[i].z, v[i].y, 1, v[i].z));
            }

            return r;
        }

        public static List<Vector4> zy1z(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 1, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Reverses the three input components and appends 0 as w, so a second call on the xyz part
        /// restores the original order.
        /// </summary>
        public static List<Vector4> zyx0(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (1, 2, 3) becomes (3, 2, 1, 0).
                r.Add(new Vector4(v[i].z, v[i].y, v[i].x, 0));
            }

            return r;
        }

        /// <summary>
        /// In-place reverse: the same bound and length rules apply, so r must have at least v.Count
        /// entries. Any entries beyond that keep their earlier contents.
        /// </summary>
        public static List<Vector4> zyx0(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].x, 0);
            }

            // The same r comes back, filled with reversed components in its first v.Count slots.
            return r;
        }
    }
}
