/*
 * Maps each Vector3 in a list to a Vector4 whose four components come from the source's x, y and z
 * or the constants 0 and 1, in the order the method name spells out. Most patterns have two
 * overloads. One builds a new list with capacity set to the input count and appends one result per
 * element. The other overwrites a caller-supplied list by index and returns that same list.
 * Nothing is shared between calls, and a null input list throws at its first Count read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Builds a fresh list in which x fills three slots and z fills the second, so (1, 2, 3)
        /// becomes (1, 3, 1, 1). An empty input yields an empty list rather than null.
        /// </summary>
        public static List<Vector4> xzxx(List<Vector3> v)
        {
            // The constructor argument sets capacity only, so the list starts at Count 0 and the
            // Add calls below fill it without regrowing the backing array.
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].x, v[i].z, v[i].x, v[i].x));
            return r;
        }

        /// <summary>
        /// Overwrites r[0] through r[v.Count - 1] and returns the same list object. r must already
        /// hold at least v.Count elements, because a shorter list throws
        /// ArgumentOutOfRangeException partway through and leaves the earlier slots overwritten. r
        /// is never reassigned, so the caller's variable still refers to the same list afterwards.
        /// </summary>
        public static List<Vector4> xzxx(List<Vector3> v, ref List<Vector4> r)
        {
            // The bound comes from v and not r, so entries of r past v.Count keep whatever values
            // they held before the call.
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].x, v[i].z, v[i].x, v[i].x);
            return r;
        }

        /// <summary>
        /// Repeats x in slot three and puts y last, so (1, 2, 3) becomes (1, 3, 1, 2).
        /// </summary>
        public static List<Vector4> xzxy(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].x, v[i].z, v[i].x, v[i].y));
            return r;
        }

        /// <summary>
        /// A list returned by the allocating overload for an input of the same length already meets
        /// the size requirement of this overload.
        /// </summary>
        public static List<Vector4> xzxy(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].x, v[i].z, v[i].x, v[i].y);
            return r;
        }

        /// <summary>
        /// Repeats the (x, z) pair and drops y, so (1, 2, 3) becomes (1, 3, 1, 3).
        /// </summary>
        public static List<Vector4> xzxz(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].x, v[i].z, v[i].x, v[i].z));
            return r;
        }

        /// <summary>
        /// With an empty v the loop body never runs and r comes back untouched, and a null r is
        /// returned as null instead of throwing.
        /// </summary>
        public static List<Vector4> xzxz(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].x, v[i].z, v[i].x, v[i].z);
            return r;
        }

        /// <summary>
        /// Reorders the source fully as x, z, y and fixes w at 0, so (1, 2, 3) becomes (1, 3, 2,
        /// 0). The int literal converts implicitly to float.
        /// </summary>
        public static List<Vector4> xzy0(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].x, v[i].z, v[i].y, 0));
            return r;
        }

        /// <summary>
        /// In-place form of the x, z, y, 0 pattern, with the same length requirement on r.
        /// </summary>
        public static List<Vector4> xzy0(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].x, v[i].z, v[i].y, 0);
            return r;
        }

        /// <summary>
        /// Same reordering as xzy0, but w is 1, so (1, 2, 3) becomes (1, 3, 2, 1).
        /// </summary>
        public static List<Vector4> xzy1(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].x, v[i].z, v[i].y, 1));
            return r;
        }

        /// <summary>
        /// Writes by index only, so r.Count does not change.
        /// </summary>
        public static List<Vector4> xzy1(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].x, v[i].z, v[i].y, 1);
            return r;
        }

        /// <summary>
        /// Appends x again after the x, z, y reordering, so (4, 5, 6) becomes (4, 6, 5, 4).
        /// </summary>
        public static List<Vector4> xzyx(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].x, v[i].z, v[i].y, v[i].x));
            return r;
        }

        /// <summary>
        /// Any exception from a short r happens at the first index past r's end, after all earlier
        /// slots have already been written.
        /// </summary>
        public static List<Vector4> xzyx(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].x, v[i].z, v[i].y, v[i].x);
            return r;
        }

        /// <summary>
        /// Duplicates y into the last two slots, so (4, 5, 6) becomes (4, 6, 5, 5).
        /// </summary>
        public static List<Vector4> xzyy(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].x, v[i].z, v[i].y, v[i].y));
            return r;
        }

        /// <summary>
        /// In-place overload for xzyy, with the same length requirement on r.
        /// </summary>
        public static List<Vector4> xzyy(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].x, v[i].z, v[i].y, v[i].y);
            return r;
        }

        /// <summary>
        /// Puts z in slots two and four around y, so (4, 5, 6) becomes (4, 6, 5, 6).
        /// </summary>
        public static List<Vector4> xzyz(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].x, v[i].z, v[i].y, v[i].z));
            return r;
        }

        /// <summary>
        /// In-place overload for xzyz. A null r with a non-empty v throws on the first write.
        /// </summary>
        public static List<Vector4> xzyz(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].x, v[i].z, v[i].y, v[i].z);
            return r;
        }

        /// <summary>
        /// Ignores y, doubles z and fixes w at 0, so (1, 2, 3) becomes (1, 3, 3, 0).
        /// </summary>
        public static List<Vector4> xzz0(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].x, v[i].z, v[i].z, 0));
            return r;
        }

        /// <summary>
        /// In-place overload for xzz0.
        /// </summary>
        public static List<Vector4> xzz0(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].x, v[i].z, v[i].z, 0);
            return r;
        }

        /// <summary>
        /// Like xzz0 but w is 1, so (1, 2, 3) becomes (1, 3, 3, 1).
        /// </summary>
        public static List<Vector4> xzz1(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].x, v[i].z, v[i].z, 1));
            return r;
        }

        /// <summary>
        /// In-place overload for xzz1, with the same length requirement on r.
        /// </summary>
        public static List<Vector4> xzz1(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].x, v[i].z, v[i].z, 1);
            return r;
        }

        /// <summary>
        /// Wraps the doubled z with x at both ends, so (1, 2, 3) becomes (1, 3, 3, 1).
        /// </summary>
        public static List<Vector4> xzzx(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].x, v[i].z, v[i].z, v[i].x));
            return r;
        }

        /// <summary>
        /// In-place overload for xzzx.
        /// </summary>
        public static List<Vector4> xzzx(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].x, v[i].z, v[i].z, v[i].x);
            return r;
        }

        /// <summary>
        /// Doubles z and puts y last, so (1, 2, 3) becomes (1, 3, 3, 2).
        /// </summary>
        public static List<Vector4> xzzy(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].x, v[i].z, v[i].z, v[i].y));
            return r;
        }

        /// <summary>
        /// In-place overload for xzzy.
        /// </summary>
        public static List<Vector4> xzzy(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].x, v[i].z, v[i].z, v[i].y);
            return r;
        }

        /// <summary>
        /// Keeps x in the first slot and copies z into the other three, so (1, 2, 3) becomes (1, 3,
        /// 3, 3).
        /// </summary>
        public static List<Vector4> xzzz(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].x, v[i].z, v[i].z, v[i].z));
            return r;
        }

        /// <summary>
        /// In-place overload for xzzz, with the same length requirement on r.
        /// </summary>
        public static List<Vector4> xzzz(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].x, v[i].z, v[i].z, v[i].z);
            return r;
        }

        /// <summary>
        /// Only y survives, moved into the first slot with the rest zeroed, so (1, 2, 3) becomes
        /// (2, 0, 0, 0).
        /// </summary>
        public static List<Vector4> y000(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, 0, 0));
            return r;
        }

        /// <summary>
        /// In-place overload for y000. x and z of the source are never read.
        /// </summary>
        public static List<Vector4> y000(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, 0, 0);
            return r;
        }

        /// <summary>
        /// Same as y000 but w is 1, so (1, 2, 3) becomes (2, 0, 0, 1).
        /// </summary>
        public static List<Vector4> y001(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, 0, 1));
            return r;
        }

        /// <summary>
        /// In-place overload for y001.
        /// </summary>
        public static List<Vector4> y001(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, 0, 1);
            return r;
        }

        /// <summary>
        /// Places y first and x last around two zeros, so (1, 2, 3) becomes (2, 0, 0, 1).
        /// </summary>
        public static List<Vector4> y00x(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, 0, v[i].x));
            return r;
        }

        /// <summary>
        /// In-place overload for y00x.
        /// </summary>
        public static List<Vector4> y00x(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, 0, v[i].x);
            return r;
        }

        /// <summary>
        /// Copies y into both end slots, so (1, 2, 3) becomes (2, 0, 0, 2).
        /// </summary>
        public static List<Vector4> y00y(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, 0, v[i].y));
            return r;
        }

        /// <summary>
        /// In-place overload for y00y.
        /// </summary>
        public static List<Vector4> y00y(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, 0, v[i].y);
            return r;
        }

        /// <summary>
        /// Places y first and z last, so (1, 2, 3) becomes (2, 0, 0, 3).
        /// </summary>
        public static List<Vector4> y00z(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, 0, v[i].z));
            return r;
        }

        /// <summary>
        /// In-place overload for y00z, with the same length requirement on r.
        /// </summary>
        public static List<Vector4> y00z(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, 0, v[i].z);
            return r;
        }

        /// <summary>
        /// Fixes the second and third slots at 0 and 1 and the last at 0, so (1, 2, 3) becomes (2,
        /// 0, 1, 0).
        /// </summary>
        public static List<Vector4> y010(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, 1, 0));
            return r;
        }

        /// <summary>
        /// In-place overload for y010.
        /// </summary>
        public static List<Vector4> y010(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, 1, 0);
            return r;
        }

        /// <summary>
        /// Ends with two constant ones, so (1, 2, 3) becomes (2, 0, 1, 1).
        /// </summary>
        public static List<Vector4> y011(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, 1, 1));
            return r;
        }

        /// <summary>
        /// In-place overload for y011.
        /// </summary>
        public static List<Vector4> y011(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, 1, 1);
            return r;
        }

        /// <summary>
        /// Puts x last after the constants 0 and 1, so (1, 2, 3) becomes (2, 0, 1, 1), the same as
        /// y011 for this particular input.
        /// </summary>
        public static List<Vector4> y01x(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, 1, v[i].x));
            return r;
        }

        /// <summary>
        /// In-place overload for y01x.
        /// </summary>
        public static List<Vector4> y01x(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, 1, v[i].x);
            return r;
        }

        /// <summary>
        /// Repeats y in the last slot, so (1, 2, 3) becomes (2, 0, 1, 2).
        /// </summary>
        public static List<Vector4> y01y(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, 1, v[i].y));
            return r;
        }

        /// <summary>
        /// In-place overload for y01y.
        /// </summary>
        public static List<Vector4> y01y(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, 1, v[i].y);
            return r;
        }

        /// <summary>
        /// Puts z last, so (1, 2, 3) becomes (2, 0, 1, 3).
        /// </summary>
        public static List<Vector4> y01z(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, 1, v[i].z));
            return r;
        }

        /// <summary>
        /// In-place overload for y01z.
        /// </summary>
        public static List<Vector4> y01z(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, 1, v[i].z);
            return r;
        }

        /// <summary>
        /// Moves x into the third slot with zeros in slots two and four, so (1, 2, 3) becomes (2,
        /// 0, 1, 0).
        /// </summary>
        public static List<Vector4> y0x0(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, v[i].x, 0));
            return r;
        }

        /// <summary>
        /// In-place overload for y0x0.
        /// </summary>
        public static List<Vector4> y0x0(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, v[i].x, 0);
            return r;
        }

        /// <summary>
        /// Like y0x0 but w is 1, so (1, 2, 3) becomes (2, 0, 1, 1).
        /// </summary>
        public static List<Vector4> y0x1(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, v[i].x, 1));
            return r;
        }

        /// <summary>
        /// In-place overload for y0x1.
        /// </summary>
        public static List<Vector4> y0x1(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, v[i].x, 1);
            return r;
        }

        /// <summary>
        /// Copies x into the last two slots, so (1, 2, 3) becomes (2, 0, 1, 1).
        /// </summary>
        public static List<Vector4> y0xx(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, v[i].x, v[i].x));
            return r;
        }

        /// <summary>
        /// In-place overload for y0xx.
        /// </summary>
        public static List<Vector4> y0xx(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, v[i].x, v[i].x);
            return r;
        }

        /// <summary>
        /// Repeats y at the end after x, so (1, 2, 3) becomes (2, 0, 1, 2).
        /// </summary>
        public static List<Vector4> y0xy(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, v[i].x, v[i].y));
            return r;
        }

        /// <summary>
        /// In-place overload for y0xy.
        /// </summary>
        public static List<Vector4> y0xy(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, v[i].x, v[i].y);
            return r;
        }

        /// <summary>
        /// Uses every source component once, as y, x, z, around a zero, so (1, 2, 3) becomes (2, 0,
        /// 1, 3).
        /// </summary>
        public static List<Vector4> y0xz(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, v[i].x, v[i].z));
            return r;
        }

        /// <summary>
        /// In-place overload for y0xz, with the same length requirement on r.
        /// </summary>
        public static List<Vector4> y0xz(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, v[i].x, v[i].z);
            return r;
        }

        /// <summary>
        /// Alternates y and 0, so (1, 2, 3) becomes (2, 0, 2, 0).
        /// </summary>
        public static List<Vector4> y0y0(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, v[i].y, 0));
            return r;
        }

        /// <summary>
        /// In-place overload for y0y0.
        /// </summary>
        public static List<Vector4> y0y0(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, v[i].y, 0);
            return r;
        }

        /// <summary>
        /// Alternates y and 0 but ends in 1, so (1, 2, 3) becomes (2, 0, 2, 1).
        /// </summary>
        public static List<Vector4> y0y1(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, v[i].y, 1));
            return r;
        }

        /// <summary>
        /// In-place overload for y0y1.
        /// </summary>
        public static List<Vector4> y0y1(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, v[i].y, 1);
            return r;
        }

        /// <summary>
        /// Puts x after two copies of y, so (1, 2, 3) becomes (2, 0, 2, 1).
        /// </summary>
        public static List<Vector4> y0yx(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, v[i].y, v[i].x));
            return r;
        }

        /// <summary>
        /// In-place overload for y0yx.
        /// </summary>
        public static List<Vector4> y0yx(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, v[i].y, v[i].x);
            return r;
        }

        /// <summary>
        /// Fills every non-zero slot with y, so (1, 2, 3) becomes (2, 0, 2, 2).
        /// </summary>
        public static List<Vector4> y0yy(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, v[i].y, v[i].y));
            return r;
        }

        /// <summary>
        /// In-place overload for y0yy.
        /// </summary>
        public static List<Vector4> y0yy(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, v[i].y, v[i].y);
            return r;
        }

        /// <summary>
        /// Puts z last after two copies of y, so (1, 2, 3) becomes (2, 0, 2, 3).
        /// </summary>
        public static List<Vector4> y0yz(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, v[i].y, v[i].z));
            return r;
        }

        /// <summary>
        /// In-place overload for y0yz.
        /// </summary>
        public static List<Vector4> y0yz(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, v[i].y, v[i].z);
            return r;
        }

        /// <summary>
        /// Moves z into the third slot with zeros in slots two and four, so (1, 2, 3) becomes (2,
        /// 0, 3, 0).
        /// </summary>
        public static List<Vector4> y0z0(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, v[i].z, 0));
            return r;
        }

        /// <summary>
        /// In-place overload for y0z0.
        /// </summary>
        public static List<Vector4> y0z0(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, v[i].z, 0);
            return r;
        }

        /// <summary>
        /// Like y0z0 but w is 1, so (1, 2, 3) becomes (2, 0, 3, 1).
        /// </summary>
        public static List<Vector4> y0z1(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, v[i].z, 1));
            return r;
        }

        /// <summary>
        /// In-place overload for y0z1.
        /// </summary>
        public static List<Vector4> y0z1(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, v[i].z, 1);
            return r;
        }

        /// <summary>
        /// Puts x last after z, so (1, 2, 3) becomes (2, 0, 3, 1).
        /// </summary>
        public static List<Vector4> y0zx(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, v[i].z, v[i].x));
            return r;
        }

        /// <summary>
        /// In-place overload for y0zx.
        /// </summary>
        public static List<Vector4> y0zx(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, v[i].z, v[i].x);
            return r;
        }

        /// <summary>
        /// Repeats y at the end after z, so (1, 2, 3) becomes (2, 0, 3, 2).
        /// </summary>
        public static List<Vector4> y0zy(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, v[i].z, v[i].y));
            return r;
        }

        /// <summary>
        /// In-place overload for y0zy, with the same length requirement on r.
        /// </summary>
        public static List<Vector4> y0zy(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; ++i)
                r[i] = new Vector4(v[i].y, 0, v[i].z, v[i].y);
            return r;
        }

        /// <summary>
        /// Copies z into the last two slots, so (1, 2, 3) becomes (2, 0, 3, 3). Only the allocating
        /// overload of this pattern is declared in this class body.
        /// </summary>
        public static List<Vector4> y0zz(List<Vector3> v)
        {
            List<Vector4> r = new(v.Count);
            for (var i = 0; i < v.Count; ++i)
                r.Add(new Vector4(v[i].y, 0, v[i].z, v[i].z));
            return r;
        }
    }
}
