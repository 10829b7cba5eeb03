/*
 * Rearranges the components of each Vector4 in a list into a new lane order, one output element
 * per input element, for the combinations ywy0 through z0y1. Each letter of a method name picks
 * the source component for the matching output lane, and a 0 or 1 puts that constant there
 * instead. Most combinations come in two forms. One allocates and returns a new list. The other
 * overwrites the leading slots of a list the caller supplies and returns that same list. The
 * methods share no state and can be called in any order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Builds a new list where element i is (v[i].y, v[i].w, v[i].y, 0). For example, v[i] =
        /// (5, 6, 7, 8) gives (6, 8, 6, 0). The input list is only read. An empty input gives an
        /// empty list, and a null v throws NullReferenceException at the v.Count read, before
        /// anything is allocated.
        /// </summary>
        public static List<Vector4> ywy0(List<Vector4> v)
        {
            // Setting the capacity to v.Count up front lets every Add in the loop append without
            // the list growing its backing array.
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                // The List indexer returns a copy of the struct, so reading v[i] cannot modify the
                // input. The y component is read twice, so the first and third output lanes always
                // hold the same value.
                ret.Add(new Vector4(v[i].y, v[i].w, v[i].y, 0f));
            }
            return ret;
        }
        /// <summary>
        /// Writes into r[0] through r[v.Count - 1] instead of allocating. r must already hold at
        /// least v.Count elements, or the List indexer throws ArgumentOutOfRangeException partway
        /// through, after the earlier slots are already overwritten. Slots at or beyond v.Count
        /// keep their old values.
        /// </summary>
        public static List<Vector4> ywy0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                // All four constructor arguments are read from v[i] before r[i] is assigned.
                // Passing the same list as both v and r therefore rewrites it in place, one
                // element at a time, and no later read sees an already rewritten value.
                r[i] = new Vector4(v[i].y, v[i].w, v[i].y, 0f);
            }
            // r is never reassigned, so the caller's variable and the returned reference point to
            // the same list. With an empty v the loop does not run and r comes back unchanged,
            // even if it is null.
            return r;
        }
/// <summary>
/// Like ywy0 except the last lane is the constant 1 rather than 0, so (5, 6, 7, 8) becomes (6, 8,
/// 6, 1).
/// </summary>
public static List<Vector4> ywy1(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].y, v[i].w, v[i].y, 1f));
            }
            return ret;
        }
        /// <summary>
        /// In-place form of ywy1, with the same length rule for r. An r shorter than v throws at
        /// the first index past its end.
        /// </summary>
        public static List<Vector4> ywy1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].y, v[i].w, v[i].y, 1f);
            }
            return r;
        }
/// <summary>
/// Puts the input x in the last lane, so (5, 6, 7, 8) becomes (6, 8, 6, 5). Only z is dropped from
/// the input.
/// </summary>
public static List<Vector4> ywyx(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].y, v[i].w, v[i].y, v[i].x));
            }
            return ret;
        }
        public static List<Vector4> ywyx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].y, v[i].w, v[i].y, v[i].x);
            }
            return r;
        }
/// <summary>
/// Three of the four output lanes carry y. For (5, 6, 7, 8) the result is (6, 8, 6, 6).
/// </summary>
public static List<Vector4> ywyy(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].y, v[i].w, v[i].y, v[i].y));
            }
            return ret;
        }
        public static List<Vector4> ywyy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].y, v[i].w, v[i].y, v[i].y);
            }
            return r;
        }
/// <summary>
/// The last lane takes z, so (5, 6, 7, 8) becomes (6, 8, 6, 7). x is the only input component not
/// carried over.
/// </summary>
public static List<Vector4> ywyz(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].y, v[i].w, v[i].y, v[i].z));
            }
            return ret;
        }
        public static List<Vector4> ywyz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].y, v[i].w, v[i].y, v[i].z);
            }
            return r;
        }
/// <summary>
/// The output repeats the (y, w) pair twice, so (5, 6, 7, 8) becomes (6, 8, 6, 8).
/// </summary>
public static List<Vector4> ywyw(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].y, v[i].w, v[i].y, v[i].w));
            }
            return ret;
        }
        /// <summary>
        /// Because each r[i] depends only on v[i], calling this with r equal to v turns each
        /// element into its own (y, w, y, w) in place.
        /// </summary>
        public static List<Vector4> ywyw(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].y, v[i].w, v[i].y, v[i].w);
            }
            return r;
        }
/// <summary>
/// The third lane now takes z instead of y, and the last lane is 0: (5, 6, 7, 8) becomes (6, 8, 7,
/// 0).
/// </summary>
public static List<Vector4> ywz0(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].y, v[i].w, v[i].z, 0f));
            }
            return ret;
        }
        public static List<Vector4> ywz0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].y, v[i].w, v[i].z, 0f);
            }
            return r;
        }
/// <summary>
/// Same as ywz0 but with the last lane fixed at 1, giving (6, 8, 7, 1) for (5, 6, 7, 8).
/// </summary>
public static List<Vector4> ywz1(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].y, v[i].w, v[i].z, 1f));
            }
            return ret;
        }
        public static List<Vector4> ywz1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].y, v[i].w, v[i].z, 1f);
            }
            return r;
        }
/// <summary>
/// Uses each input component exactly once, so it is a pure reordering. (5, 6, 7, 8) becomes (6, 8,
/// 7, 5), and the sum of the components does not change.
/// </summary>
public static List<Vector4> ywzx(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].y, v[i].w, v[i].z, v[i].x));
            }
            return ret;
        }
        /// <summary>
        /// Running this in place repeatedly cycles the lanes (x, y, w, z → y, w, z, x). Four
        /// applications bring every element back to its starting value.
        /// </summary>
        public static List<Vector4> ywzx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].y, v[i].w, v[i].z, v[i].x);
            }
            return r;
        }
/// <summary>
/// y fills both the first and last lanes: (5, 6, 7, 8) becomes (6, 8, 7, 6).
/// </summary>
public static List<Vector4> ywzy(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].y, v[i].w, v[i].z, v[i].y));
            }
            return ret;
        }
        public static List<Vector4> ywzy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].y, v[i].w, v[i].z, v[i].y);
            }
            return r;
        }
/// <summary>
/// z fills the third and fourth lanes: (5, 6, 7, 8) becomes (6, 8, 7, 7).
/// </summary>
public static List<Vector4> ywzz(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].y, v[i].w, v[i].z, v[i].z));
            }
            return ret;
        }
        public static List<Vector4> ywzz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].y, v[i].w, v[i].z, v[i].z);
            }
            return r;
        }
/// <summary>
/// w fills the second and fourth lanes: (5, 6, 7, 8) becomes (6, 8, 7, 8).
/// </summary>
public static List<Vector4> ywzw(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].y, v[i].w, v[i].z, v[i].w));
            }
            return ret;
        }
        public static List<Vector4> ywzw(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].y, v[i].w, v[i].z, v[i].w);
            }
            return r;
        }
/// <summary>
/// w is copied into the second and third lanes and the last lane is 0, so (5, 6, 7, 8) becomes (6,
/// 8, 8, 0).
/// </summary>
public static List<Vector4> yww0(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].y, v[i].w, v[i].w, 0f));
            }
            return ret;
        }
        public static List<Vector4> yww0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].y, v[i].w, v[i].w, 0f);
            }
            return r;
        }
/// <summary>
/// As yww0 but with 1 in the last lane: (6, 8, 8, 1) for (5, 6, 7, 8).
/// </summary>
public static List<Vector4> yww1(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].y, v[i].w, v[i].w, 1f));
            }
            return ret;
        }
        public static List<Vector4> yww1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].y, v[i].w, v[i].w, 1f);
            }
            return r;
        }
/// <summary>
/// Puts x last after the doubled w: (5, 6, 7, 8) becomes (6, 8, 8, 5).
/// </summary>
public static List<Vector4> ywwx(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].y, v[i].w, v[i].w, v[i].x));
            }
            return ret;
        }
        public static List<Vector4> ywwx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].y, v[i].w, v[i].w, v[i].x);
            }
            return r;
        }
/// <summary>
/// Output (y, w, w, y) is symmetric: reading its lanes in reverse order gives the same values. (5,
/// 6, 7, 8) becomes (6, 8, 8, 6).
/// </summary>
public static List<Vector4> ywwy(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].y, v[i].w, v[i].w, v[i].y));
            }
            return ret;
        }
        public static List<Vector4> ywwy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].y, v[i].w, v[i].w, v[i].y);
            }
            return r;
        }
/// <summary>
/// (5, 6, 7, 8) becomes (6, 8, 8, 7). x is the only input component not used.
/// </summary>
public static List<Vector4> ywwz(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].y, v[i].w, v[i].w, v[i].z));
            }
            return ret;
        }
        public static List<Vector4> ywwz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].y, v[i].w, v[i].w, v[i].z);
            }
            return r;
        }
/// <summary>
/// Every lane after the first is w: (5, 6, 7, 8) becomes (6, 8, 8, 8).
/// </summary>
public static List<Vector4> ywww(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].y, v[i].w, v[i].w, v[i].w));
            }
            return ret;
        }
        public static List<Vector4> ywww(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].y, v[i].w, v[i].w, v[i].w);
            }
            return r;
        }
/// <summary>
/// Keeps only z, in the first lane, and zeroes the rest, so (5, 6, 7, 8) becomes (7, 0, 0, 0).
/// </summary>
public static List<Vector4> z000(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                // The zero lanes are constants, so only v[i].z is read from each element. NaN or
                // infinity in the other input lanes never reaches the output.
                ret.Add(new Vector4(v[i].z, 0f, 0f, 0f));
            }
            return ret;
        }
        public static List<Vector4> z000(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, 0f, 0f);
            }
            return r;
        }
/// <summary>
/// z goes first and the last lane is fixed at 1: (5, 6, 7, 8) becomes (7, 0, 0, 1).
/// </summary>
public static List<Vector4> z001(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, 0f, 1f));
            }
            return ret;
        }
        public static List<Vector4> z001(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, 0f, 1f);
            }
            return r;
        }
/// <summary>
/// The two middle lanes are zero and the input x goes last: (5, 6, 7, 8) becomes (7, 0, 0, 5).
/// </summary>
public static List<Vector4> z00x(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, 0f, v[i].x));
            }
            return ret;
        }
        public static List<Vector4> z00x(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, 0f, v[i].x);
            }
            return r;
        }
/// <summary>
/// (5, 6, 7, 8) becomes (7, 0, 0, 6), with y in the last lane.
/// </summary>
public static List<Vector4> z00y(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, 0f, v[i].y));
            }
            return ret;
        }
        public static List<Vector4> z00y(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, 0f, v[i].y);
            }
            return r;
        }
/// <summary>
/// z appears in both outer lanes: (5, 6, 7, 8) becomes (7, 0, 0, 7).
/// </summary>
public static List<Vector4> z00z(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, 0f, v[i].z));
            }
            return ret;
        }
        public static List<Vector4> z00z(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, 0f, v[i].z);
            }
            return r;
        }
/// <summary>
/// (5, 6, 7, 8) becomes (7, 0, 0, 8), with w in the last lane.
/// </summary>
public static List<Vector4> z00w(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, 0f, v[i].w));
            }
            return ret;
        }
        public static List<Vector4> z00w(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, 0f, v[i].w);
            }
            return r;
        }
/// <summary>
/// The third lane is the constant 1 and the last is 0: (5, 6, 7, 8) becomes (7, 0, 1, 0).
/// </summary>
public static List<Vector4> z010(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, 1f, 0f));
            }
            return ret;
        }
        public static List<Vector4> z010(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, 1f, 0f);
            }
            return r;
        }
/// <summary>
/// Both trailing lanes are the constant 1, giving (7, 0, 1, 1) for (5, 6, 7, 8).
/// </summary>
public static List<Vector4> z011(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, 1f, 1f));
            }
            return ret;
        }
        public static List<Vector4> z011(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, 1f, 1f);
            }
            return r;
        }
/// <summary>
/// (5, 6, 7, 8) becomes (7, 0, 1, 5), with x after the constant 1.
/// </summary>
public static List<Vector4> z01x(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, 1f, v[i].x));
            }
            return ret;
        }
        public static List<Vector4> z01x(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, 1f, v[i].x);
            }
            return r;
        }
public static List<Vector4> z01y(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, 1f, v[i].y));
            }
            return ret;
        }
        public static List<Vector4> z01y(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, 1f, v[i].y);
            }
            return r;
        }
public static List<Vector4> z01z(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, 1f, v[i].z));
            }
            return ret;
        }
        public static List<Vector4> z01z(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, 1f, v[i].z);
            }
            return r;
        }
/// <summary>
/// (5, 6, 7, 8) becomes (7, 0, 1, 8), with w in the last lane.
/// </summary>
public static List<Vector4> z01w(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, 1f, v[i].w));
            }
            return ret;
        }
        public static List<Vector4> z01w(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, 1f, v[i].w);
            }
            return r;
        }
/// <summary>
/// x moves into the third lane and the last lane is 0: (5, 6, 7, 8) becomes (7, 0, 5, 0).
/// </summary>
public static List<Vector4> z0x0(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, v[i].x, 0f));
            }
            return ret;
        }
        public static List<Vector4> z0x0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, v[i].x, 0f);
            }
            return r;
        }
public static List<Vector4> z0x1(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, v[i].x, 1f));
            }
            return ret;
        }
        public static List<Vector4> z0x1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, v[i].x, 1f);
            }
            return r;
        }
/// <summary>
/// x fills the third and fourth lanes: (5, 6, 7, 8) becomes (7, 0, 5, 5).
/// </summary>
public static List<Vector4> z0xx(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, v[i].x, v[i].x));
            }
            return ret;
        }
        public static List<Vector4> z0xx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, v[i].x, v[i].x);
            }
            return r;
        }
/// <summary>
/// (5, 6, 7, 8) becomes (7, 0, 5, 6). w is dropped and the second lane is always zero.
/// </summary>
public static List<Vector4> z0xy(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, v[i].x, v[i].y));
            }
            return ret;
        }
        public static List<Vector4> z0xy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, v[i].x, v[i].y);
            }
            return r;
        }
public static List<Vector4> z0xz(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, v[i].x, v[i].z));
            }
            return ret;
        }
        public static List<Vector4> z0xz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, v[i].x, v[i].z);
            }
            return r;
        }
/// <summary>
/// (5, 6, 7, 8) becomes (7, 0, 5, 8). Only y is dropped.
/// </summary>
public static List<Vector4> z0xw(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, v[i].x, v[i].w));
            }
            return ret;
        }
        public static List<Vector4> z0xw(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, v[i].x, v[i].w);
            }
            return r;
        }
/// <summary>
/// y goes in the third lane, with zeros in the second and fourth: (5, 6, 7, 8) becomes (7, 0, 6,
/// 0).
/// </summary>
public static List<Vector4> z0y0(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, v[i].y, 0f));
            }
            return ret;
        }
        public static List<Vector4> z0y0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new Vector4(v[i].z, 0f, v[i].y, 0f);
            }
            return r;
        }
/// <summary>
/// Same as z0y0 but with the last lane fixed at 1: (5, 6, 7, 8) becomes (7, 0, 6, 1). The new list
/// always has exactly v.Count elements, in input order.
/// </summary>
public static List<Vector4> z0y1(List<Vector4> v)
        {
            var ret = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                ret.Add(new Vector4(v[i].z, 0f, v[i].y, 1f));
            }
            return ret;
        }
    }
}
