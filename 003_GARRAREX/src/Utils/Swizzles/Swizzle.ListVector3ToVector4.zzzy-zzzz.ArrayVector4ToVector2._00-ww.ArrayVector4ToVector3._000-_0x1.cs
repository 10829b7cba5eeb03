/*
 * Builds element-by-element rearrangements of Unity vector collections. Each method walks its
 * input by index and produces one output vector per input element. Every output component is
 * either a chosen field of that element or the constant 0 or 1. Each operation comes as a pair of
 * overloads that compute the same values: one allocates a fresh List or array sized to the input,
 * and the other overwrites the leading entries of a caller-supplied collection and returns that
 * same collection. No fields or shared state are involved, so the calls can be made in any order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles {
    public static partial class Swizzle {
        /// <summary>
        /// Returns a new list with one Vector4 per input element, in input order; for example (1,
        /// 2, 3) becomes (3, 3, 3, 2). An empty input gives an empty list, and a null input throws
        /// NullReferenceException as soon as Count is read.
        /// </summary>
        public static List<Vector4> zzzy(List<Vector3> v) {
            // The capacity is preset to the input count so the Add calls below never have to
            // regrow the list; Count still starts at zero and rises by one with each Add.
            List<Vector4> res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Vector4 is a struct, so each output entry is its own value and later edits to
                // the result list never reach the input list.
                res.Add(new Vector4(v[i].z, v[i].z, v[i].z, v[i].y));
            }

            return res;
        }

        /// <summary>
        /// Fills r in place instead of allocating. r must already hold at least v.Count elements,
        /// because the List indexer throws ArgumentOutOfRangeException for an index at or past
        /// Count. A list created with only a capacity, such as new List&lt;Vector4&gt;(n), still
        /// has Count zero and fails on the first write.
        /// </summary>
        public static List<Vector4> zzzy(List<Vector3> v, ref List<Vector4> r) {
            // The loop bound comes from v, not r, so a longer r is only partly overwritten. For
            // example, with v of two elements and r of five, r[2] through r[4] keep their old
            // values.
            for (int i = 0; i < v.Count; i++) {
                // r holds Vector4 and v holds Vector3, so they can never be the same list, and
                // writing r[i] cannot change a value that is still to be read from v.
                r[i] = new Vector4(v[i].z, v[i].z, v[i].z, v[i].y);
            }

            // The returned reference is r itself, the same list object the caller passed in, so
            // the call can also be used directly as an expression.
            return r;
        }

        /// <summary>
        /// Spreads the z field across all four components; for example (1, 2, 3) becomes (3, 3, 3,
        /// 3). The output length and order match the input.
        /// </summary>
        public static List<Vector4> zzzz(List<Vector3> v) {
            List<Vector4> res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                res.Add(new Vector4(v[i].z, v[i].z, v[i].z, v[i].z));
            }

            return res;
        }

        /// <summary>
        /// Follows the same size rule as the other list overload: r needs a Count of at least
        /// v.Count beforehand. A list returned earlier by the allocating zzzz for an input of equal
        /// length meets this rule, and it is refilled in place here.
        /// </summary>
        public static List<Vector4> zzzz(List<Vector3> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, v[i].z, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Each allocating array overload creates an array of exactly v.Length elements. A
        /// zero-length input returns a zero-length array. Here the element values of v are never
        /// read, only its Length, so every entry comes out as (0, 0).
        /// </summary>
        public static Vector2[] _00(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                // The integer literals convert implicitly to float when passed to the Vector2
                // constructor.
                res[i] = new Vector2(0, 0);
            }

            return res;
        }

        /// <summary>
        /// The array overloads write indices 0 through v.Length - 1 of r. r must be at least that
        /// long, or the write throws IndexOutOfRangeException, and any later slots keep their
        /// values. r is taken by ref but is never reassigned, so the caller's variable still refers
        /// to the same array afterwards.
        /// </summary>
        public static Vector2[] _00(Vector4[] v, ref Vector2[] r) {

            // If v is empty, the loop body never runs and r is returned exactly as passed, even
            // when r is null.
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(0, 0);
            }

            return r;
        }

        /// <summary>
        /// Again only the length of v matters: every element becomes (0, 1), so a three-element
        /// input yields three copies of (0, 1).
        /// </summary>
        public static Vector2[] _01(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(0, 1);
            }

            return res;
        }

        public static Vector2[] _01(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(0, 1);
            }

            return r;
        }

        /// <summary>
        /// Example: an input element (5, 6, 7, 8) yields (0, 5); the first component is fixed at
        /// zero and the second copies x.
        /// </summary>
        public static Vector2[] _0x(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(0, v[i].x);
            }

            return res;
        }

        /// <summary>
        /// With a four-element r and a two-element v, only r[0] and r[1] are replaced with (0, x);
        /// r[2] and r[3] are left as they were.
        /// </summary>
        public static Vector2[] _0x(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(0, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (0, 6), with the y field as the second component.
        /// </summary>
        public static Vector2[] _0y(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(0, v[i].y);
            }

            return res;
        }

        public static Vector2[] _0y(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(0, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (0, 7), taking z into the second component.
        /// </summary>
        public static Vector2[] _0z(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(0, v[i].z);
            }

            return res;
        }

        public static Vector2[] _0z(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(0, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (0, 8), taking w into the second component.
        /// </summary>
        public static Vector2[] _0w(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(0, v[i].w);
            }

            return res;
        }

        /// <summary>
        /// Uses the same length precondition on r as the other array overloads; the input is only
        /// read, never modified.
        /// </summary>
        public static Vector2[] _0w(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(0, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Returns the constant (1, 0) for every element; the input supplies only the count, so its
        /// field values have no effect.
        /// </summary>
        public static Vector2[] _10(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(1, 0);
            }

            return res;
        }

        public static Vector2[] _10(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(1, 0);
            }

            return r;
        }

        /// <summary>
        /// Returns the constant (1, 1) for every element, one per input slot.
        /// </summary>
        public static Vector2[] _11(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(1, 1);
            }

            return res;
        }

        public static Vector2[] _11(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(1, 1);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (1, 5), with the first component fixed at one.
        /// </summary>
        public static Vector2[] _1x(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(1, v[i].x);
            }

            return res;
        }

        public static Vector2[] _1x(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(1, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (1, 6).
        /// </summary>
        public static Vector2[] _1y(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(1, v[i].y);
            }

            return res;
        }

        public static Vector2[] _1y(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(1, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (1, 7).
        /// </summary>
        public static Vector2[] _1z(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(1, v[i].z);
            }

            return res;
        }

        public static Vector2[] _1z(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(1, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (1, 8).
        /// </summary>
        public static Vector2[] _1w(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(1, v[i].w);
            }

            return res;
        }

        public static Vector2[] _1w(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(1, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Places x first and zero second: (5, 6, 7, 8) yields (5, 0).
        /// </summary>
        public static Vector2[] x0(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].x, 0);
            }

            return res;
        }

        public static Vector2[] x0(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].x, 0);
            }

            return r;
        }

        /// <summary>
        /// Places x first and one second: (5, 6, 7, 8) yields (5, 1).
        /// </summary>
        public static Vector2[] x1(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].x, 1);
            }

            return res;
        }

        public static Vector2[] x1(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].x, 1);
            }

            return r;
        }

        /// <summary>
        /// Duplicates x into both components: (5, 6, 7, 8) yields (5, 5).
        /// </summary>
        public static Vector2[] xx(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].x, v[i].x);
            }

            return res;
        }

        public static Vector2[] xx(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].x, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Keeps the first two fields in their order and drops z and w: (5, 6, 7, 8) yields (5, 6).
        /// </summary>
        public static Vector2[] xy(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].x, v[i].y);
            }

            return res;
        }

        public static Vector2[] xy(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].x, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (5, 7), skipping y.
        /// </summary>
        public static Vector2[] xz(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].x, v[i].z);
            }

            return res;
        }

        public static Vector2[] xz(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].x, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (5, 8), pairing the first and last fields.
        /// </summary>
        public static Vector2[] xw(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].x, v[i].w);
            }

            return res;
        }

        public static Vector2[] xw(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].x, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (6, 0).
        /// </summary>
        public static Vector2[] y0(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].y, 0);
            }

            return res;
        }

        public static Vector2[] y0(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].y, 0);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (6, 1).
        /// </summary>
        public static Vector2[] y1(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].y, 1);
            }

            return res;
        }

        public static Vector2[] y1(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].y, 1);
            }

            return r;
        }

        /// <summary>
        /// Swaps the first two fields: (5, 6, 7, 8) yields (6, 5).
        /// </summary>
        public static Vector2[] yx(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].y, v[i].x);
            }

            return res;
        }

        public static Vector2[] yx(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].y, v[i].x);
            }

            return r;
        }

        public static Vector2[] yy(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].y, v[i].y);
            }

            return res;
        }

        public static Vector2[] yy(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].y, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (6, 7).
        /// </summary>
        public static Vector2[] yz(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].y, v[i].z);
            }

            return res;
        }

        public static Vector2[] yz(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].y, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (6, 8).
        /// </summary>
        public static Vector2[] yw(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].y, v[i].w);
            }

            return res;
        }

        public static Vector2[] yw(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].y, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (7, 0).
        /// </summary>
        public static Vector2[] z0(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].z, 0);
            }

            return res;
        }

        public static Vector2[] z0(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].z, 0);
            }

            return r;
        }

        public static Vector2[] z1(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].z, 1);
            }

            return res;
        }

        public static Vector2[] z1(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].z, 1);
            }

            return r;
        }

        /// <summary>
        /// Reverses x and z into a pair: (5, 6, 7, 8) yields (7, 5).
        /// </summary>
        public static Vector2[] zx(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].z, v[i].x);
            }

            return res;
        }

        public static Vector2[] zx(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].z, v[i].x);
            }

            return r;
        }

        public static Vector2[] zy(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].z, v[i].y);
            }

            return res;
        }

        public static Vector2[] zy(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].z, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Duplicates z: (5, 6, 7, 8) yields (7, 7).
        /// </summary>
        public static Vector2[] zz(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].z, v[i].z);
            }

            return res;
        }

        public static Vector2[] zz(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].z, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Keeps the last two fields in order: (5, 6, 7, 8) yields (7, 8).
        /// </summary>
        public static Vector2[] zw(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].z, v[i].w);
            }

            return res;
        }

        public static Vector2[] zw(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].z, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (8, 0).
        /// </summary>
        public static Vector2[] w0(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].w, 0);
            }

            return res;
        }

        public static Vector2[] w0(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].w, 0);
            }

            return r;
        }

        public static Vector2[] w1(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].w, 1);
            }

            return res;
        }

        public static Vector2[] w1(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].w, 1);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (8, 5), with w first.
        /// </summary>
        public static Vector2[] wx(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].w, v[i].x);
            }

            return res;
        }

        public static Vector2[] wx(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].w, v[i].x);
            }

            return r;
        }

        public static Vector2[] wy(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].w, v[i].y);
            }

            return res;
        }

        public static Vector2[] wy(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].w, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Swaps the last two fields: (5, 6, 7, 8) yields (8, 7).
        /// </summary>
        public static Vector2[] wz(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].w, v[i].z);
            }

            return res;
        }

        public static Vector2[] wz(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].w, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Duplicates w: (5, 6, 7, 8) yields (8, 8).
        /// </summary>
        public static Vector2[] ww(Vector4[] v) {
            Vector2[] res = new Vector2[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector2(v[i].w, v[i].w);
            }

            return res;
        }

        /// <summary>
        /// This is the last two-component in-place overload; r must again be a Vector2 array with a
        /// length of at least v.Length.
        /// </summary>
        public static Vector2[] ww(Vector4[] v, ref Vector2[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].w, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// From here on the results are Vector3 arrays with v.Length entries. As with the constant
        /// two-component methods, only the length of v is read, so every slot holds (0, 0, 0).
        /// </summary>
        public static Vector3[] _000(Vector4[] v) {
            Vector3[] res = new Vector3[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector3(0, 0, 0);
            }

            return res;
        }

        /// <summary>
        /// The in-place three-component overloads take a Vector3 array r that must be at least
        /// v.Length long. Entries past that point are untouched, and r is returned unchanged in
        /// identity.
        /// </summary>
        public static Vector3[] _000(Vector4[] v, ref Vector3[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 0, 0);
            }

            return r;
        }

        /// <summary>
        /// Returns the constant (0, 0, 1) for every element, one per input slot.
        /// </summary>
        public static Vector3[] _001(Vector4[] v) {
            Vector3[] res = new Vector3[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector3(0, 0, 1);
            }

            return res;
        }

        public static Vector3[] _001(Vector4[] v, ref Vector3[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 0, 1);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (0, 0, 5), moving x into the third component.
        /// </summary>
        public static Vector3[] _00x(Vector4[] v) {
            Vector3[] res = new Vector3[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector3(0, 0, v[i].x);
            }

            return res;
        }

        public static Vector3[] _00x(Vector4[] v, ref Vector3[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 0, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (0, 0, 6).
        /// </summary>
        public static Vector3[] _00y(Vector4[] v) {
            Vector3[] res = new Vector3[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector3(0, 0, v[i].y);
            }

            return res;
        }

        public static Vector3[] _00y(Vector4[] v, ref Vector3[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 0, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (0, 0, 7).
        /// </summary>
        public static Vector3[] _00z(Vector4[] v) {
            Vector3[] res = new Vector3[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector3(0, 0, v[i].z);
            }

            return res;
        }

        public static Vector3[] _00z(Vector4[] v, ref Vector3[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 0, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (0, 0, 8).
        /// </summary>
        public static Vector3[] _00w(Vector4[] v) {
            Vector3[] res = new Vector3[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector3(0, 0, v[i].w);
            }

            return res;
        }

        public static Vector3[] _00w(Vector4[] v, ref Vector3[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 0, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Returns the constant (0, 1, 0) for every element; the input fields are not read.
        /// </summary>
        public static Vector3[] _010(Vector4[] v) {
            Vector3[] res = new Vector3[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector3(0, 1, 0);
            }

            return res;
        }

        public static Vector3[] _010(Vector4[] v, ref Vector3[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 1, 0);
            }

            return r;
        }

        /// <summary>
        /// Returns the constant (0, 1, 1) for every element; the input fields are not read.
        /// </summary>
        public static Vector3[] _011(Vector4[] v) {
            Vector3[] res = new Vector3[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector3(0, 1, 1);
            }

            return res;
        }

        public static Vector3[] _011(Vector4[] v, ref Vector3[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 1, 1);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (0, 1, 5).
        /// </summary>
        public static Vector3[] _01x(Vector4[] v) {
            Vector3[] res = new Vector3[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector3(0, 1, v[i].x);
            }

            return res;
        }

        public static Vector3[] _01x(Vector4[] v, ref Vector3[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 1, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (0, 1, 6).
        /// </summary>
        public static Vector3[] _01y(Vector4[] v) {
            Vector3[] res = new Vector3[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector3(0, 1, v[i].y);
            }

            return res;
        }

        public static Vector3[] _01y(Vector4[] v, ref Vector3[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 1, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (0, 1, 7).
        /// </summary>
        public static Vector3[] _01z(Vector4[] v) {
            Vector3[] res = new Vector3[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector3(0, 1, v[i].z);
            }

            return res;
        }

        public static Vector3[] _01z(Vector4[] v, ref Vector3[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 1, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (0, 1, 8).
        /// </summary>
        public static Vector3[] _01w(Vector4[] v) {
            Vector3[] res = new Vector3[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector3(0, 1, v[i].w);
            }

            return res;
        }

        public static Vector3[] _01w(Vector4[] v, ref Vector3[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 1, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Places x in the middle between two zeros: (5, 6, 7, 8) yields (0, 5, 0).
        /// </summary>
        public static Vector3[] _0x0(Vector4[] v) {
            Vector3[] res = new Vector3[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector3(0, v[i].x, 0);
            }

            return res;
        }

        public static Vector3[] _0x0(Vector4[] v, ref Vector3[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, v[i].x, 0);
            }

            return r;
        }

        /// <summary>
        /// Example: (5, 6, 7, 8) yields (0, 5, 1), with the constants at both ends.
        /// </summary>
        public static Vector3[] _0x1(Vector4[] v) {
            Vector3[] res = new Vector3[v.Length];

            for (int i = 0; i < v.Length; i++) {
                res[i] = new Vector3(0, v[i].x, 1);
            }

            return res;
        }

        /// <summary>
        /// Fills r in place with (0, x, 1) for each input element and returns r. An empty v leaves
        /// r as passed, and an r shorter than v throws on the first index past its end.
        /// </summary>
        public static Vector3[] _0x1(Vector4[] v, ref Vector3[] r) {

            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, v[i].x, 1);
            }

            return r;
        }
    }
}
