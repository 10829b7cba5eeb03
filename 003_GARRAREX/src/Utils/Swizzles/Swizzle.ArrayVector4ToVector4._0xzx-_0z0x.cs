/*
 * Builds reshuffled copies of Vector4 arrays. Each method maps every input element to a Vector4
 * whose x is always 0. The other three slots take the source's x, y, z or w, or the constants 0 or
 * 1. Most layouts come in two overloads that share the same per-element expression: one allocates
 * a result array sized to the input, and the other fills a caller-supplied array r and returns
 * that same array. No state is shared between methods or calls, and each method makes one pass
 * over the input in index order.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        #region 0XXX GROUP ======================================================================================================================================

        /// <summary>
        /// Returns a new array in which each element (x, y, z, w) becomes (0, x, z, x), so
        /// (1,2,3,4) gives (0,1,3,1). A null v throws as soon as its Length is read, and an empty v
        /// yields an empty array.
        /// </summary>
        public static Vector4[] _0xzx(Vector4[] v)
        {
            // Sizing result from v keeps the two arrays index-aligned, so result.Length is also a
            // valid loop bound for reading v.
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].x, v[i].z, v[i].x);

            return result;
        }

        /// <summary>
        /// Writes the same (0, x, z, x) layout into r instead of allocating. r must hold at least
        /// v.Length elements. Otherwise the loop throws at the first index past r's end, after the
        /// earlier slots have already been written. Slots of r beyond v.Length keep their old
        /// values.
        /// </summary>
        public static Vector4[] _0xzx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].x, v[i].z, v[i].x);

            // The returned reference is the caller's r itself, not a copy, so the return value and
            // r name the same array.
            return r;
        }

        /// <summary>
        /// Each element (1,2,3,4) maps to (0,1,3,2): x goes to the second slot, z to the third and
        /// y to the last.
        /// </summary>
        public static Vector4[] _0xzy(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].x, v[i].z, v[i].y);

            return result;
        }

        /// <summary>
        /// In-place use with v and r as the same array is sound here too, because x, z and y are
        /// all read before r[i] is overwritten.
        /// </summary>
        public static Vector4[] _0xzy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].x, v[i].z, v[i].y);

            return r;
        }

        /// <summary>
        /// Copies z into both trailing slots, so (1,2,3,4) becomes (0,1,3,3); the source's y and w
        /// are dropped.
        /// </summary>
        public static Vector4[] _0xzz(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].x, v[i].z, v[i].z);

            return result;
        }

        /// <summary>
        /// With an empty v the loop never runs, so r is returned unchanged, whatever its length.
        /// </summary>
        public static Vector4[] _0xzz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].x, v[i].z, v[i].z);

            return r;
        }

        /// <summary>
        /// Keeps x, z and w in their source order behind a leading 0, so (1,2,3,4) becomes
        /// (0,1,3,4); only y is lost.
        /// </summary>
        public static Vector4[] _0xzw(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].x, v[i].z, v[i].w);

            return result;
        }

        /// <summary>
        /// The ref modifier does not lead to r being replaced or resized; the method only assigns
        /// into the array the caller passed.
        /// </summary>
        public static Vector4[] _0xzw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].x, v[i].z, v[i].w);

            return r;
        }

        /// <summary>
        /// The last 0 is a constant, not a source component: (1,2,3,4) gives (0,1,4,0) whatever the
        /// input's w is.
        /// </summary>
        public static Vector4[] _0xw0(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].x, v[i].w, 0);

            return result;
        }

        public static Vector4[] _0xw0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].x, v[i].w, 0);

            return r;
        }

        /// <summary>
        /// The constant 1 fills the last slot of every element, so (5,6,7,8) becomes (0,5,8,1).
        /// </summary>
        public static Vector4[] _0xw1(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].x, v[i].w, 1);

            return result;
        }

        public static Vector4[] _0xw1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].x, v[i].w, 1);

            return r;
        }

        /// <summary>
        /// (1,2,3,4) maps to (0,1,4,1). x fills two slots, so the output carries no trace of y or
        /// z.
        /// </summary>
        public static Vector4[] _0xwx(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].x, v[i].w, v[i].x);

            return result;
        }

        public static Vector4[] _0xwx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].x, v[i].w, v[i].x);

            return r;
        }

        /// <summary>
        /// (1,2,3,4) maps to (0,1,4,2), placing w before y.
        /// </summary>
        public static Vector4[] _0xwy(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].x, v[i].w, v[i].y);

            return result;
        }

        public static Vector4[] _0xwy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].x, v[i].w, v[i].y);

            return r;
        }

        /// <summary>
        /// (1,2,3,4) maps to (0,1,4,3), so z and w appear in the reverse of their source order.
        /// </summary>
        public static Vector4[] _0xwz(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].x, v[i].w, v[i].z);

            return result;
        }

        public static Vector4[] _0xwz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].x, v[i].w, v[i].z);

            return r;
        }

        /// <summary>
        /// (1,2,3,4) maps to (0,1,4,4), with w copied into both trailing slots.
        /// </summary>
        public static Vector4[] _0xww(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].x, v[i].w, v[i].w);

            return result;
        }

        /// <summary>
        /// A buffer r shorter than v throws partway through, leaving r partly rewritten. For
        /// example, with v of length 3 and r of length 2, r[0] and r[1] are set before index 2
        /// fails.
        /// </summary>
        public static Vector4[] _0xww(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].x, v[i].w, v[i].w);

            return r;
        }
        #endregion

        #region 0Y?? GROUP ======================================================================================================================================
        /// <summary>
        /// Only y survives: (1,2,3,4) becomes (0,2,0,0), and every other slot is the constant 0.
        /// </summary>
        public static Vector4[] _0y00(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, 0, 0);

            return result;
        }

        /// <summary>
        /// If r is null, the first assignment throws. The exception is an empty v: the loop never
        /// runs and null is returned as is.
        /// </summary>
        public static Vector4[] _0y00(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, 0, 0);

            return r;
        }

        /// <summary>
        /// (1,2,3,4) maps to (0,2,0,1).
        /// </summary>
        public static Vector4[] _0y01(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, 0, 1);

            return result;
        }

        public static Vector4[] _0y01(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, 0, 1);

            return r;
        }

        /// <summary>
        /// For (1,2,3,4) the result (0,2,0,1) happens to equal that of _0y01. For (5,6,7,8),
        /// however, it is (0,6,0,5), because the last slot copies x rather than a constant.
        /// </summary>
        public static Vector4[] _0y0x(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, 0, v[i].x);

            return result;
        }

        public static Vector4[] _0y0x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, 0, v[i].x);

            return r;
        }

        /// <summary>
        /// y fills the second and last slots: (5,6,7,8) becomes (0,6,0,6).
        /// </summary>
        public static Vector4[] _0y0y(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, 0, v[i].y);

            return result;
        }

        public static Vector4[] _0y0y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, 0, v[i].y);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,0,7).
        /// </summary>
        public static Vector4[] _0y0z(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, 0, v[i].z);

            return result;
        }

        public static Vector4[] _0y0z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, 0, v[i].z);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,0,8); y and w stay in their source slots while x and z become 0.
        /// </summary>
        public static Vector4[] _0y0w(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, 0, v[i].w);

            return result;
        }

        /// <summary>
        /// With v and r as the same array, this zeroes x and z of each element and leaves y and w
        /// as they were.
        /// </summary>
        public static Vector4[] _0y0w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, 0, v[i].w);

            return r;
        }

        /// <summary>
        /// Both constants are written for every element: (5,6,7,8) becomes (0,6,1,0).
        /// </summary>
        public static Vector4[] _0y10(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, 1, 0);

            return result;
        }

        public static Vector4[] _0y10(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, 1, 0);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,1,1).
        /// </summary>
        public static Vector4[] _0y11(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, 1, 1);

            return result;
        }

        public static Vector4[] _0y11(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, 1, 1);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,1,5). With (1,2,3,4) the result (0,2,1,1) would look identical to
        /// _0y11's, since x is 1 there.
        /// </summary>
        public static Vector4[] _0y1x(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, 1, v[i].x);

            return result;
        }

        public static Vector4[] _0y1x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, 1, v[i].x);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,1,6).
        /// </summary>
        public static Vector4[] _0y1y(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, 1, v[i].y);

            return result;
        }

        public static Vector4[] _0y1y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, 1, v[i].y);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,1,7).
        /// </summary>
        public static Vector4[] _0y1z(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, 1, v[i].z);

            return result;
        }

        public static Vector4[] _0y1z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, 1, v[i].z);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,1,8); y and w keep their source slots and z is replaced by 1.
        /// </summary>
        public static Vector4[] _0y1w(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, 1, v[i].w);

            return result;
        }

        public static Vector4[] _0y1w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, 1, v[i].w);

            return r;
        }

        /// <summary>
        /// y and x swap into the middle slots: (5,6,7,8) becomes (0,6,5,0).
        /// </summary>
        public static Vector4[] _0yx0(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].x, 0);

            return result;
        }

        public static Vector4[] _0yx0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].x, 0);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,5,1).
        /// </summary>
        public static Vector4[] _0yx1(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].x, 1);

            return result;
        }

        /// <summary>
        /// In-place use is sound: x and y are both read from v[i] before the swapped element is
        /// stored back.
        /// </summary>
        public static Vector4[] _0yx1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].x, 1);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,5,5).
        /// </summary>
        public static Vector4[] _0yxx(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].x, v[i].x);

            return result;
        }

        public static Vector4[] _0yxx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].x, v[i].x);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,5,6).
        /// </summary>
        public static Vector4[] _0yxy(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].x, v[i].y);

            return result;
        }

        public static Vector4[] _0yxy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].x, v[i].y);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,5,7), moving z from the third slot to the last.
        /// </summary>
        public static Vector4[] _0yxz(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].x, v[i].z);

            return result;
        }

        public static Vector4[] _0yxz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].x, v[i].z);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,5,8); only z is dropped, and w stays in its source slot.
        /// </summary>
        public static Vector4[] _0yxw(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].x, v[i].w);

            return result;
        }

        public static Vector4[] _0yxw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].x, v[i].w);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,6,0).
        /// </summary>
        public static Vector4[] _0yy0(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].y, 0);

            return result;
        }

        public static Vector4[] _0yy0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].y, 0);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,6,1).
        /// </summary>
        public static Vector4[] _0yy1(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].y, 1);

            return result;
        }

        public static Vector4[] _0yy1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].y, 1);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,6,5).
        /// </summary>
        public static Vector4[] _0yyx(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].y, v[i].x);

            return result;
        }

        public static Vector4[] _0yyx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].y, v[i].x);

            return r;
        }

        /// <summary>
        /// y is copied into all three trailing slots: (5,6,7,8) becomes (0,6,6,6).
        /// </summary>
        public static Vector4[] _0yyy(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].y, v[i].y);

            return result;
        }

        public static Vector4[] _0yyy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].y, v[i].y);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,6,7).
        /// </summary>
        public static Vector4[] _0yyz(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].y, v[i].z);

            return result;
        }

        public static Vector4[] _0yyz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].y, v[i].z);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,6,8).
        /// </summary>
        public static Vector4[] _0yyw(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].y, v[i].w);

            return result;
        }

        public static Vector4[] _0yyw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].y, v[i].w);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,7,0); y and z keep their source slots.
        /// </summary>
        public static Vector4[] _0yz0(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].z, 0);

            return result;
        }

        public static Vector4[] _0yz0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].z, 0);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,7,1).
        /// </summary>
        public static Vector4[] _0yz1(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].z, 1);

            return result;
        }

        public static Vector4[] _0yz1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].z, 1);

            return r;
        }

        /// <summary>
        /// x moves to the last slot behind y and z: (5,6,7,8) becomes (0,6,7,5).
        /// </summary>
        public static Vector4[] _0yzx(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].z, v[i].x);

            return result;
        }

        /// <summary>
        /// The element is rotated in place correctly even when v and r are the same array, because
        /// x is read before r[i] is written.
        /// </summary>
        public static Vector4[] _0yzx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].z, v[i].x);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,7,6).
        /// </summary>
        public static Vector4[] _0yzy(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].z, v[i].y);

            return result;
        }

        public static Vector4[] _0yzy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].z, v[i].y);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,7,7).
        /// </summary>
        public static Vector4[] _0yzz(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].z, v[i].z);

            return result;
        }

        public static Vector4[] _0yzz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].z, v[i].z);

            return r;
        }

        /// <summary>
        /// y, z and w stay in their source slots and only x is replaced by 0, so (5,6,7,8) becomes
        /// (0,6,7,8).
        /// </summary>
        public static Vector4[] _0yzw(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].z, v[i].w);

            return result;
        }

        /// <summary>
        /// Passing the same array as v and r therefore just zeroes the x of each element in place.
        /// </summary>
        public static Vector4[] _0yzw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].z, v[i].w);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,8,0).
        /// </summary>
        public static Vector4[] _0yw0(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].w, 0);

            return result;
        }

        public static Vector4[] _0yw0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].w, 0);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,8,1).
        /// </summary>
        public static Vector4[] _0yw1(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].w, 1);

            return result;
        }

        public static Vector4[] _0yw1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].w, 1);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,8,5).
        /// </summary>
        public static Vector4[] _0ywx(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].w, v[i].x);

            return result;
        }

        public static Vector4[] _0ywx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].w, v[i].x);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,8,6).
        /// </summary>
        public static Vector4[] _0ywy(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].w, v[i].y);

            return result;
        }

        public static Vector4[] _0ywy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].w, v[i].y);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,8,7), reversing the source order of z and w.
        /// </summary>
        public static Vector4[] _0ywz(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].w, v[i].z);

            return result;
        }

        public static Vector4[] _0ywz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].w, v[i].z);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,6,8,8).
        /// </summary>
        public static Vector4[] _0yww(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].y, v[i].w, v[i].w);

            return result;
        }

        public static Vector4[] _0yww(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].y, v[i].w, v[i].w);

            return r;
        }
        #endregion

        #region 0Z?? GROUP ======================================================================================================================================     
        /// <summary>
        /// Only z survives, moved to the second slot: (5,6,7,8) becomes (0,7,0,0).
        /// </summary>
        public static Vector4[] _0z00(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].z, 0, 0);

            return result;
        }

        /// <summary>
        /// Element i of r depends only on v[i], so rerunning the call with the same arrays leaves r
        /// unchanged.
        /// </summary>
        public static Vector4[] _0z00(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].z, 0, 0);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,7,0,1).
        /// </summary>
        public static Vector4[] _0z01(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].z, 0, 1);

            return result;
        }

        /// <summary>
        /// The constant 1 is written even when v[i] is all zeros, so (0,0,0,0) becomes (0,0,0,1).
        /// </summary>
        public static Vector4[] _0z01(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
                r[i] = new Vector4(0, v[i].z, 0, 1);

            return r;
        }

        /// <summary>
        /// (5,6,7,8) maps to (0,7,0,5), placing x after z. As with the other allocating forms, a
        /// null v throws and an empty v returns an empty array.
        /// </summary>
        public static Vector4[] _0z0x(Vector4[] v)
        {
            Vector4[] result = new Vector4[v.Length];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Vector4(0, v[i].z, 0, v[i].x);

            return result;
        }
        #endregion
    }
}
