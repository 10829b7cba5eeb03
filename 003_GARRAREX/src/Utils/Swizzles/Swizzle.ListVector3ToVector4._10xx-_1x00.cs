/*
 * Builds lists of Unity Vector4 values from lists of Vector3 values, one output per input at the
 * same index, where each method fills the four output slots in order from a fixed pattern of the
 * constants 1 and 0 and the input's x, y and z. Most patterns come in two forms: one allocates and
 * returns a new list sized to the input, and one takes an existing output list by ref, overwrites
 * its first v.Count entries and returns that same list. The methods share no state and never call
 * one another, so they can be used in any order, and the input list is only read.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Writes (1, 0, x, x) into r for each input, so v[0] = (2, 3, 4) makes r[0] = (1, 0, 2,
        /// 2). The indexer assignment needs r to already hold at least v.Count entries; a shorter r
        /// makes List&lt;T&gt; throw ArgumentOutOfRangeException partway, after the earlier slots
        /// have already been overwritten.
        /// </summary>
        public static List<Vector4> _10xx(List<Vector3> v, ref List<Vector4> r)
        {
            // The bound is v.Count, not r.Count, so entries of r past v.Count keep their old
            // values, and an empty v leaves r untouched.
            for (var i = 0; i < v.Count; i++)
            {
                // Vector4 is a struct, so this replaces the stored value outright rather than
                // mutating a shared object.
                r[i] = new Vector4(1.0f, 0.0f, v[i].x, v[i].x);
            }

            // r is never reassigned, so the caller's variable and this return value name the same
            // list that was just filled in place.
            return r;
        }

        /// <summary>
        /// Allocating form of the (1, 0, x, y) pattern: for (2, 3, 4) the output entry is (1, 0, 2,
        /// 3).
        /// </summary>
        public static List<Vector4> _10xy(List<Vector3> v)
        {
            // Reserving capacity v.Count up front lets the Add calls below fill the list without
            // regrowing it; the list starts empty and ends with exactly v.Count items.
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // Add appends in input order, so output index i always corresponds to input index
                // i.
                r.Add(new Vector4(1.0f, 0.0f, v[i].x, v[i].y));
            }

            // Each call returns a fresh list of struct copies, so later edits to it never reach v,
            // and an empty v yields an empty list rather than null.
            return r;
        }

        /// <summary>
        /// In-place form of the mapping above, with the same rule that r must already have at least
        /// v.Count entries.
        /// </summary>
        public static List<Vector4> _10xy(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // No arithmetic is done on the components, so values such as NaN or infinity are
                // copied through unchanged.
                r[i] = new Vector4(1.0f, 0.0f, v[i].x, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Takes x and z and skips y: (2, 3, 4) becomes (1, 0, 2, 4).
        /// </summary>
        public static List<Vector4> _10xz(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 0.0f, v[i].x, v[i].z));
            }

            return r;
        }

        /// <summary>
        /// When v is empty the loop never touches r, so even a null r is returned as is; otherwise
        /// a null r fails at the first write.
        /// </summary>
        public static List<Vector4> _10xz(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 0.0f, v[i].x, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Only the third slot reads the input and the fourth is the constant 0, so (2, 3, 4) gives
        /// (1, 0, 3, 0).
        /// </summary>
        public static List<Vector4> _10y0(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 0.0f, v[i].y, 0.0f));
            }

            return r;
        }

        /// <summary>
        /// Writes (1, 0, y, 0) into the existing slots of r; the x and z of each input are ignored.
        /// </summary>
        public static List<Vector4> _10y0(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 0.0f, v[i].y, 0.0f);
            }

            return r;
        }

        /// <summary>
        /// Same as the (1, 0, y, 0) pattern except the fourth slot is 1: (2, 3, 4) gives (1, 0, 3,
        /// 1).
        /// </summary>
        public static List<Vector4> _10y1(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 0.0f, v[i].y, 1.0f));
            }

            return r;
        }

        public static List<Vector4> _10y1(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 0.0f, v[i].y, 1.0f);
            }

            return r;
        }

        /// <summary>
        /// Puts y before x, reversing their input order: (2, 3, 4) gives (1, 0, 3, 2).
        /// </summary>
        public static List<Vector4> _10yx(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 0.0f, v[i].y, v[i].x));
            }

            return r;
        }

        /// <summary>
        /// In-place form of the (1, 0, y, x) pattern; r needs at least v.Count entries.
        /// </summary>
        public static List<Vector4> _10yx(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 0.0f, v[i].y, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Repeats y in both trailing slots: (2, 3, 4) gives (1, 0, 3, 3).
        /// </summary>
        public static List<Vector4> _10yy(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 0.0f, v[i].y, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _10yy(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 0.0f, v[i].y, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Keeps y and z in input order and drops x: (2, 3, 4) gives (1, 0, 3, 4).
        /// </summary>
        public static List<Vector4> _10yz(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 0.0f, v[i].y, v[i].z));
            }

            return r;
        }

        public static List<Vector4> _10yz(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 0.0f, v[i].y, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Moves z into the third slot with a 0 after it: (2, 3, 4) gives (1, 0, 4, 0).
        /// </summary>
        public static List<Vector4> _10z0(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 0.0f, v[i].z, 0.0f));
            }

            return r;
        }

        public static List<Vector4> _10z0(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 0.0f, v[i].z, 0.0f);
            }

            return r;
        }

        /// <summary>
        /// Same as the (1, 0, z, 0) pattern with 1 in the fourth slot: (2, 3, 4) gives (1, 0, 4,
        /// 1).
        /// </summary>
        public static List<Vector4> _10z1(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 0.0f, v[i].z, 1.0f));
            }

            return r;
        }

        public static List<Vector4> _10z1(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 0.0f, v[i].z, 1.0f);
            }

            return r;
        }

        /// <summary>
        /// z first, then x: (2, 3, 4) gives (1, 0, 4, 2).
        /// </summary>
        public static List<Vector4> _10zx(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 0.0f, v[i].z, v[i].x));
            }

            return r;
        }

        public static List<Vector4> _10zx(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 0.0f, v[i].z, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// z first, then y: (2, 3, 4) gives (1, 0, 4, 3).
        /// </summary>
        public static List<Vector4> _10zy(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 0.0f, v[i].z, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _10zy(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 0.0f, v[i].z, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Repeats z in both trailing slots: (2, 3, 4) gives (1, 0, 4, 4).
        /// </summary>
        public static List<Vector4> _10zz(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 0.0f, v[i].z, v[i].z));
            }

            return r;
        }

        /// <summary>
        /// In-place form of the (1, 0, z, z) pattern, overwriting only the first v.Count entries of
        /// r.
        /// </summary>
        public static List<Vector4> _10zz(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 0.0f, v[i].z, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// No slot reads the input, so v only decides how many copies of (1, 1, 0, 0) are made;
        /// three input vectors of any value yield three identical entries.
        /// </summary>
        public static List<Vector4> _1100(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, 0.0f, 0.0f));
            }

            return r;
        }

        /// <summary>
        /// Overwrites every slot of r below v.Count with the same constant, whatever r held there
        /// before.
        /// </summary>
        public static List<Vector4> _1100(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, 0.0f, 0.0f);
            }

            return r;
        }

        /// <summary>
        /// Another all-constant pattern: each output entry is (1, 1, 0, 1), one per input vector.
        /// </summary>
        public static List<Vector4> _1101(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, 0.0f, 1.0f));
            }

            return r;
        }

        public static List<Vector4> _1101(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, 0.0f, 1.0f);
            }

            return r;
        }

        /// <summary>
        /// Only the last slot reads the input: (2, 3, 4) gives (1, 1, 0, 2).
        /// </summary>
        public static List<Vector4> _110x(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, 0.0f, v[i].x));
            }

            return r;
        }

        public static List<Vector4> _110x(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, 0.0f, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Only the last slot reads the input, here y: (2, 3, 4) gives (1, 1, 0, 3).
        /// </summary>
        public static List<Vector4> _110y(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, 0.0f, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _110y(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, 0.0f, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Only the last slot reads the input, here z: (2, 3, 4) gives (1, 1, 0, 4).
        /// </summary>
        public static List<Vector4> _110z(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, 0.0f, v[i].z));
            }

            return r;
        }

        public static List<Vector4> _110z(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, 0.0f, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// All-constant pattern producing (1, 1, 1, 0) once per input vector.
        /// </summary>
        public static List<Vector4> _1110(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, 1.0f, 0.0f));
            }

            return r;
        }

        public static List<Vector4> _1110(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, 1.0f, 0.0f);
            }

            return r;
        }

        /// <summary>
        /// All-constant pattern: every entry is (1, 1, 1, 1), and the count equals v.Count.
        /// </summary>
        public static List<Vector4> _1111(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
            }

            return r;
        }

        /// <summary>
        /// In-place fill of r's first v.Count slots with (1, 1, 1, 1); the values in v are never
        /// read.
        /// </summary>
        public static List<Vector4> _1111(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
            }

            return r;
        }

        /// <summary>
        /// Three leading 1s followed by x: (2, 3, 4) gives (1, 1, 1, 2).
        /// </summary>
        public static List<Vector4> _111x(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, 1.0f, v[i].x));
            }

            return r;
        }

        public static List<Vector4> _111x(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, 1.0f, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Three leading 1s followed by y: (2, 3, 4) gives (1, 1, 1, 3).
        /// </summary>
        public static List<Vector4> _111y(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, 1.0f, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _111y(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, 1.0f, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Three leading 1s followed by z: (2, 3, 4) gives (1, 1, 1, 4).
        /// </summary>
        public static List<Vector4> _111z(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, 1.0f, v[i].z));
            }

            return r;
        }

        public static List<Vector4> _111z(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, 1.0f, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// x in the third slot, then 0: (2, 3, 4) gives (1, 1, 2, 0).
        /// </summary>
        public static List<Vector4> _11x0(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, v[i].x, 0.0f));
            }

            return r;
        }

        public static List<Vector4> _11x0(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, v[i].x, 0.0f);
            }

            return r;
        }

        /// <summary>
        /// x in the third slot, then 1: (2, 3, 4) gives (1, 1, 2, 1).
        /// </summary>
        public static List<Vector4> _11x1(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, v[i].x, 1.0f));
            }

            return r;
        }

        public static List<Vector4> _11x1(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, v[i].x, 1.0f);
            }

            return r;
        }

        /// <summary>
        /// Repeats x in both trailing slots: (2, 3, 4) gives (1, 1, 2, 2).
        /// </summary>
        public static List<Vector4> _11xx(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, v[i].x, v[i].x));
            }

            return r;
        }

        public static List<Vector4> _11xx(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, v[i].x, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// x then y in input order: (2, 3, 4) gives (1, 1, 2, 3).
        /// </summary>
        public static List<Vector4> _11xy(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, v[i].x, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _11xy(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, v[i].x, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// x then z, dropping y: (2, 3, 4) gives (1, 1, 2, 4).
        /// </summary>
        public static List<Vector4> _11xz(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, v[i].x, v[i].z));
            }

            return r;
        }

        public static List<Vector4> _11xz(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, v[i].x, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// y in the third slot, then 0: (2, 3, 4) gives (1, 1, 3, 0).
        /// </summary>
        public static List<Vector4> _11y0(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, v[i].y, 0.0f));
            }

            return r;
        }

        public static List<Vector4> _11y0(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, v[i].y, 0.0f);
            }

            return r;
        }

        /// <summary>
        /// y in the third slot, then 1: (2, 3, 4) gives (1, 1, 3, 1).
        /// </summary>
        public static List<Vector4> _11y1(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, v[i].y, 1.0f));
            }

            return r;
        }

        public static List<Vector4> _11y1(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, v[i].y, 1.0f);
            }

            return r;
        }

        /// <summary>
        /// y before x: (2, 3, 4) gives (1, 1, 3, 2).
        /// </summary>
        public static List<Vector4> _11yx(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, v[i].y, v[i].x));
            }

            return r;
        }

        public static List<Vector4> _11yx(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, v[i].y, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Repeats y: (2, 3, 4) gives (1, 1, 3, 3).
        /// </summary>
        public static List<Vector4> _11yy(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, v[i].y, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _11yy(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, v[i].y, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// y then z, dropping x: (2, 3, 4) gives (1, 1, 3, 4).
        /// </summary>
        public static List<Vector4> _11yz(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, v[i].y, v[i].z));
            }

            return r;
        }

        public static List<Vector4> _11yz(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, v[i].y, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// z in the third slot, then 0: (2, 3, 4) gives (1, 1, 4, 0).
        /// </summary>
        public static List<Vector4> _11z0(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, v[i].z, 0.0f));
            }

            return r;
        }

        public static List<Vector4> _11z0(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, v[i].z, 0.0f);
            }

            return r;
        }

        /// <summary>
        /// z in the third slot, then 1: (2, 3, 4) gives (1, 1, 4, 1).
        /// </summary>
        public static List<Vector4> _11z1(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, v[i].z, 1.0f));
            }

            return r;
        }

        public static List<Vector4> _11z1(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, v[i].z, 1.0f);
            }

            return r;
        }

        /// <summary>
        /// z before x: (2, 3, 4) gives (1, 1, 4, 2).
        /// </summary>
        public static List<Vector4> _11zx(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, v[i].z, v[i].x));
            }

            return r;
        }

        public static List<Vector4> _11zx(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, v[i].z, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// z before y: (2, 3, 4) gives (1, 1, 4, 3).
        /// </summary>
        public static List<Vector4> _11zy(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, v[i].z, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _11zy(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, v[i].z, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Repeats z: (2, 3, 4) gives (1, 1, 4, 4).
        /// </summary>
        public static List<Vector4> _11zz(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, 1.0f, v[i].z, v[i].z));
            }

            return r;
        }

        /// <summary>
        /// In-place form of the (1, 1, z, z) pattern; a shorter r throws once i reaches r.Count.
        /// </summary>
        public static List<Vector4> _11zz(List<Vector3> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1.0f, 1.0f, v[i].z, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// The input's x moves into the second slot and the last two slots are 0: (2, 3, 4) gives
        /// (1, 2, 0, 0).
        /// </summary>
        public static List<Vector4> _1x00(List<Vector3> v)
        {
            // Capacity matches the input so the list is filled without regrowing, and an empty
            // input gives an empty list.
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1.0f, v[i].x, 0.0f, 0.0f));
            }

            return r;
        }
    }
}
