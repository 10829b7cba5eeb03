/*
 * Rearranges each Vector3 in a list into a Vector3 or Vector4. Each output component is taken from
 * that element's x, y or z, or set to the constant 0 or 1, in the order the method name spells.
 * Every pattern comes as a pair of overloads. One allocates and returns a new list of the same
 * length. The other overwrites the first v.Count slots of a list the caller supplies and returns
 * that list. Nothing is shared between calls, and each output element depends only on the input
 * element at the same index.
 */
using System.Collections.Generic;
using UnityEngine;
namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        #region Vector3

        #region 3 dimensions

        /// <summary>
        /// Builds (z, x, 1) per element, so (1, 2, 3) becomes (3, 1, 1). The list is created with
        /// capacity v.Count, so appending never makes it grow. An empty input yields an empty list,
        /// and a null input throws at v.Count.
        /// </summary>
        public static List<Vector3> zx1(List<Vector3> v)
        {
            var result = new List<Vector3>(v.Count);
            // The index loop keeps output order equal to input order, which callers relying on
            // parallel lists depend on.
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector3(v[i].z, v[i].x, 1));
            return result;
        }
        /// <summary>
        /// Writes into r through its indexer instead of Add, so r must already hold at least
        /// v.Count elements or the indexer throws ArgumentOutOfRangeException. Slots past v.Count
        /// keep their old values. The returned list is r itself, and r is never reassigned, so the
        /// ref only hands the caller's variable through.
        /// </summary>
        public static List<Vector3> zx1(List<Vector3> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector3(v[i].z, v[i].x, 1);
            return r;
        }

        /// <summary>
        /// Duplicates x into the last two slots: (1, 2, 3) becomes (3, 1, 1), which matches zx1
        /// only because x happens to be 1 here.
        /// </summary>
        public static List<Vector3> zxx(List<Vector3> v)
        {
            var result = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector3(v[i].z, v[i].x, v[i].x));
            return result;
        }
        /// <summary>
        /// Same contract as the other ref overloads: r must be at least as long as v, and r is
        /// returned.
        /// </summary>
        public static List<Vector3> zxx(List<Vector3> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector3(v[i].z, v[i].x, v[i].x);
            return r;
        }

        /// <summary>
        /// A full cyclic permutation: (1, 2, 3) becomes (3, 1, 2), so applying it three times
        /// returns the original vector.
        /// </summary>
        public static List<Vector3> zxy(List<Vector3> v)
        {
            var result = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector3(v[i].z, v[i].x, v[i].y));
            return result;
        }
        /// <summary>
        /// Since the output is a permutation, using the same list for v and r rotates every element
        /// in place without a second buffer.
        /// </summary>
        public static List<Vector3> zxy(List<Vector3> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector3(v[i].z, v[i].x, v[i].y);
            return r;
        }

        /// <summary>
        /// Copies z into both the first and last slot: (1, 2, 3) becomes (3, 1, 3).
        /// </summary>
        public static List<Vector3> zxz(List<Vector3> v)
        {
            var result = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector3(v[i].z, v[i].x, v[i].z));
            return result;
        }
        public static List<Vector3> zxz(List<Vector3> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector3(v[i].z, v[i].x, v[i].z);
            return r;
        }

        /// <summary>
        /// Drops x and zeroes the last slot: (4, 5, 6) becomes (6, 5, 0).
        /// </summary>
        public static List<Vector3> zy0(List<Vector3> v)
        {
            var result = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector3(v[i].z, v[i].y, 0));
            return result;
        }
        /// <summary>
        /// The constant 0 replaces whatever r held in that slot; it is not kept from the previous
        /// contents.
        /// </summary>
        public static List<Vector3> zy0(List<Vector3> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector3(v[i].z, v[i].y, 0);
            return r;
        }

        /// <summary>
        /// Like zy0 but with 1 in the last slot: (4, 5, 6) becomes (6, 5, 1).
        /// </summary>
        public static List<Vector3> zy1(List<Vector3> v)
        {
            var result = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector3(v[i].z, v[i].y, 1));
            return result;
        }
        public static List<Vector3> zy1(List<Vector3> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector3(v[i].z, v[i].y, 1);
            return r;
        }

        /// <summary>
        /// Reverses component order: (1, 2, 3) becomes (3, 2, 1). Applying it twice gives back the
        /// input.
        /// </summary>
        public static List<Vector3> zyx(List<Vector3> v)
        {
            var result = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector3(v[i].z, v[i].y, v[i].x));
            return result;
        }
        /// <summary>
        /// Because zyx is its own inverse, calling it in place twice on the same list restores the
        /// original data.
        /// </summary>
        public static List<Vector3> zyx(List<Vector3> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector3(v[i].z, v[i].y, v[i].x);
            return r;
        }

        /// <summary>
        /// Keeps z then duplicates y: (1, 2, 3) becomes (3, 2, 2).
        /// </summary>
        public static List<Vector3> zyy(List<Vector3> v)
        {
            var result = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector3(v[i].z, v[i].y, v[i].y));
            return result;
        }
        public static List<Vector3> zyy(List<Vector3> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector3(v[i].z, v[i].y, v[i].y);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (3, 2, 3); z is read twice from the same element.
        /// </summary>
        public static List<Vector3> zyz(List<Vector3> v)
        {
            var result = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector3(v[i].z, v[i].y, v[i].z));
            return result;
        }
        public static List<Vector3> zyz(List<Vector3> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector3(v[i].z, v[i].y, v[i].z);
            return r;
        }

        /// <summary>
        /// Both leading slots take z and the last is 0: (1, 2, 3) becomes (3, 3, 0).
        /// </summary>
        public static List<Vector3> zz0(List<Vector3> v)
        {
            var result = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector3(v[i].z, v[i].z, 0));
            return result;
        }
        public static List<Vector3> zz0(List<Vector3> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector3(v[i].z, v[i].z, 0);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (3, 3, 1).
        /// </summary>
        public static List<Vector3> zz1(List<Vector3> v)
        {
            var result = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector3(v[i].z, v[i].z, 1));
            return result;
        }
        public static List<Vector3> zz1(List<Vector3> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector3(v[i].z, v[i].z, 1);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (3, 3, 1), because x supplies the last slot.
        /// </summary>
        public static List<Vector3> zzx(List<Vector3> v)
        {
            var result = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector3(v[i].z, v[i].z, v[i].x));
            return result;
        }
        public static List<Vector3> zzx(List<Vector3> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector3(v[i].z, v[i].z, v[i].x);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (3, 3, 2).
        /// </summary>
        public static List<Vector3> zzy(List<Vector3> v)
        {
            var result = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector3(v[i].z, v[i].z, v[i].y));
            return result;
        }
        public static List<Vector3> zzy(List<Vector3> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector3(v[i].z, v[i].z, v[i].y);
            return r;
        }

        /// <summary>
        /// Broadcasts z to every slot: (1, 2, 3) becomes (3, 3, 3).
        /// </summary>
        public static List<Vector3> zzz(List<Vector3> v)
        {
            var result = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector3(v[i].z, v[i].z, v[i].z));
            return result;
        }
        public static List<Vector3> zzz(List<Vector3> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector3(v[i].z, v[i].z, v[i].z);
            return r;
        }

        #endregion

        #region 4 dimensions

        /// <summary>
        /// Ignores every component of v and uses only its count, producing v.Count zero vectors. v
        /// must still be non-null, because v.Count is read.
        /// </summary>
        public static List<Vector4> _0000(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, 0, 0));
            return result;
        }
        /// <summary>
        /// Fills the first v.Count slots of r with zero vectors, which clears a reused buffer
        /// without reallocating it.
        /// </summary>
        public static List<Vector4> _0000(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, 0, 0);
            return r;
        }

        /// <summary>
        /// Produces v.Count copies of (0, 0, 0, 1), independent of the input values.
        /// </summary>
        public static List<Vector4> _0001(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, 0, 1));
            return result;
        }
        public static List<Vector4> _0001(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, 0, 1);
            return r;
        }

        /// <summary>
        /// Only x survives, in the last slot: (1, 2, 3) becomes (0, 0, 0, 1). The output is
        /// Vector4, so v and r are always different lists here.
        /// </summary>
        public static List<Vector4> _000x(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, 0, v[i].x));
            return result;
        }
        /// <summary>
        /// r is a List&lt;Vector4&gt; while v is a List&lt;Vector3&gt;, so the in-place aliasing
        /// possible in the 3-component overloads cannot occur. r still needs at least v.Count
        /// elements.
        /// </summary>
        public static List<Vector4> _000x(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, 0, v[i].x);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (0, 0, 0, 2).
        /// </summary>
        public static List<Vector4> _000y(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, 0, v[i].y));
            return result;
        }
        public static List<Vector4> _000y(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, 0, v[i].y);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (0, 0, 0, 3).
        /// </summary>
        public static List<Vector4> _000z(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, 0, v[i].z));
            return result;
        }
        public static List<Vector4> _000z(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, 0, v[i].z);
            return r;
        }

        /// <summary>
        /// Constant output (0, 0, 1, 0) for each element; only the input count matters.
        /// </summary>
        public static List<Vector4> _0010(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, 1, 0));
            return result;
        }
        public static List<Vector4> _0010(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, 1, 0);
            return r;
        }

        /// <summary>
        /// Constant output (0, 0, 1, 1) for each element.
        /// </summary>
        public static List<Vector4> _0011(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, 1, 1));
            return result;
        }
        public static List<Vector4> _0011(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, 1, 1);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (0, 0, 1, 1). The last 1 comes from x, not from the constant.
        /// </summary>
        public static List<Vector4> _001x(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, 1, v[i].x));
            return result;
        }
        public static List<Vector4> _001x(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, 1, v[i].x);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (0, 0, 1, 2).
        /// </summary>
        public static List<Vector4> _001y(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, 1, v[i].y));
            return result;
        }
        public static List<Vector4> _001y(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, 1, v[i].y);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (0, 0, 1, 3).
        /// </summary>
        public static List<Vector4> _001z(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, 1, v[i].z));
            return result;
        }
        public static List<Vector4> _001z(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, 1, v[i].z);
            return r;
        }

        /// <summary>
        /// x moves to the third slot and the fourth is 0: (1, 2, 3) becomes (0, 0, 1, 0).
        /// </summary>
        public static List<Vector4> _00x0(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, v[i].x, 0));
            return result;
        }
        public static List<Vector4> _00x0(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, v[i].x, 0);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (0, 0, 1, 1), with x in the third slot and the constant 1 in the
        /// fourth.
        /// </summary>
        public static List<Vector4> _00x1(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, v[i].x, 1));
            return result;
        }
        public static List<Vector4> _00x1(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, v[i].x, 1);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (0, 0, 1, 1), with x copied into both trailing slots.
        /// </summary>
        public static List<Vector4> _00xx(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, v[i].x, v[i].x));
            return result;
        }
        public static List<Vector4> _00xx(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, v[i].x, v[i].x);
            return r;
        }

        /// <summary>
        /// Shifts x and y into the last two slots: (1, 2, 3) becomes (0, 0, 1, 2).
        /// </summary>
        public static List<Vector4> _00xy(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, v[i].x, v[i].y));
            return result;
        }
        public static List<Vector4> _00xy(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, v[i].x, v[i].y);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (0, 0, 1, 3); y is discarded.
        /// </summary>
        public static List<Vector4> _00xz(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, v[i].x, v[i].z));
            return result;
        }
        public static List<Vector4> _00xz(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, v[i].x, v[i].z);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (0, 0, 2, 0).
        /// </summary>
        public static List<Vector4> _00y0(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, v[i].y, 0));
            return result;
        }
        public static List<Vector4> _00y0(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, v[i].y, 0);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (0, 0, 2, 1).
        /// </summary>
        public static List<Vector4> _00y1(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, v[i].y, 1));
            return result;
        }
        public static List<Vector4> _00y1(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, v[i].y, 1);
            return r;
        }

        /// <summary>
        /// Swaps x and y into the trailing slots: (1, 2, 3) becomes (0, 0, 2, 1).
        /// </summary>
        public static List<Vector4> _00yx(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, v[i].y, v[i].x));
            return result;
        }
        public static List<Vector4> _00yx(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, v[i].y, v[i].x);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (0, 0, 2, 2).
        /// </summary>
        public static List<Vector4> _00yy(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, v[i].y, v[i].y));
            return result;
        }
        public static List<Vector4> _00yy(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, v[i].y, v[i].y);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (0, 0, 2, 3); x is discarded.
        /// </summary>
        public static List<Vector4> _00yz(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, v[i].y, v[i].z));
            return result;
        }
        public static List<Vector4> _00yz(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, v[i].y, v[i].z);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (0, 0, 3, 0).
        /// </summary>
        public static List<Vector4> _00z0(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, v[i].z, 0));
            return result;
        }
        public static List<Vector4> _00z0(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, v[i].z, 0);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (0, 0, 3, 1).
        /// </summary>
        public static List<Vector4> _00z1(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, v[i].z, 1));
            return result;
        }
        public static List<Vector4> _00z1(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, v[i].z, 1);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (0, 0, 3, 1), with z in the third slot and x in the fourth.
        /// </summary>
        public static List<Vector4> _00zx(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, v[i].z, v[i].x));
            return result;
        }
        public static List<Vector4> _00zx(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, v[i].z, v[i].x);
            return r;
        }

        /// <summary>
        /// (1, 2, 3) becomes (0, 0, 3, 2).
        /// </summary>
        public static List<Vector4> _00zy(List<Vector3> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(0, 0, v[i].z, v[i].y));
            return result;
        }
        /// <summary>
        /// Like every ref overload here, this returns the same r the caller passed, so the return
        /// value and the argument refer to one list.
        /// </summary>
        public static List<Vector4> _00zy(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0, 0, v[i].z, v[i].y);
            return r;
        }
        #endregion

        #endregion
    }
}
