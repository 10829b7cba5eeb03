/*
 * Converts arrays of Unity Vector2 into arrays of Vector4 by rearranging each element's x and y
 * and filling any remaining slots with the constant 0 or 1. In every method here, the four
 * characters of the name give the output components in order, so xy01 turns (2, 5) into (2, 5, 0,
 * 1). Most patterns come as a pair. One overload allocates a new array the length of the input.
 * The other writes into a caller-supplied array passed by ref and returns that same array, so a
 * caller can reuse one buffer across calls. No method keeps state or depends on call order, and
 * each walks the input once from index 0 upward.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        #region Original
        /// <summary>
        /// Copies x into the first three slots and sets w to 0, so (3, -1) becomes (3, 3, 3, 0) and
        /// y is ignored. The caller must supply r with at least v.Length slots. Otherwise the loop
        /// throws IndexOutOfRangeException when i reaches r.Length, after the earlier slots have
        /// already been overwritten.
        /// </summary>
        public static Vector4[] xxx0(Vector2[] v, ref Vector4[] r)
        {
            // The bound is v.Length, not r.Length, so a longer r keeps its trailing elements
            // untouched and an empty v leaves r exactly as it was.
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].x, v[i].x, 0.0f);
            // Returns the very array the caller passed in. Because r is never reassigned, the
            // caller's variable still refers to it after the call, and a null r comes back null
            // when v is empty.
            return r;
        }

        /// <summary>
        /// In the allocating form, the result length always equals v.Length, and (3, -1) becomes
        /// (3, 3, 3, 1).
        /// </summary>
        public static Vector4[] xxx1(Vector2[] v)
        {
            // A null v throws NullReferenceException here before anything is allocated. The new
            // array starts zero-filled, but the loop writes every index below v.Length, so no
            // default (0, 0, 0, 0) survives.
            Vector4[] r = new Vector4[v.Length];
            // Vector4 is a struct, so each assignment stores a value copy; later edits to the
            // returned array never reach v, and v is only read.
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].x, v[i].x, 1.0f);
            return r;
        }

        /// <summary>
        /// The buffer-filling form of xxx1 gives the same values as the allocating overload,
        /// element for element, but changes only indices 0 through v.Length - 1 of r.
        /// </summary>
        public static Vector4[] xxx1(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].x, v[i].x, 1.0f);
            // Returning r lets a call be used inline, for example passed straight to another
            // method, while still filling the caller's buffer.
            return r;
        }

        /// <summary>
        /// Broadcasts x into all four components, so (0.5, 9) gives (0.5, 0.5, 0.5, 0.5) and y has
        /// no effect on the result.
        /// </summary>
        public static Vector4[] xxxx(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].x);
            // No arithmetic is done, so NaN or infinity in an x is copied as is into all four
            // slots.
            return r;
        }

        /// <summary>
        /// The same broadcast written into r, which must have r.Length &gt;= v.Length.
        /// </summary>
        public static Vector4[] xxxx(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].x);
            return r;
        }

        /// <summary>
        /// Repeats x three times and keeps y last, so (2, 7) becomes (2, 2, 2, 7).
        /// </summary>
        public static Vector4[] xxxy(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].y);
            return r;
        }

        /// <summary>
        /// Writes the same (x, x, x, y) pattern into r in place.
        /// </summary>
        public static Vector4[] xxxy(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].y);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (2, 2, 7, 0); the w slot is the constant 0, not a copy of either input.
        /// </summary>
        public static Vector4[] xxy0(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].x, v[i].y, 0.0f);
            return r;
        }

        /// <summary>
        /// Each r[i] is replaced as a whole, so any earlier w stored in r is overwritten with 0
        /// rather than preserved.
        /// </summary>
        public static Vector4[] xxy0(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].x, v[i].y, 0.0f);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (2, 2, 7, 1): x twice, then y, then a constant 1.
        /// </summary>
        public static Vector4[] xxy1(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].x, v[i].y, 1.0f);
            return r;
        }

        /// <summary>
        /// The in-place variant of xxy1, with the same length rule on r.
        /// </summary>
        public static Vector4[] xxy1(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].x, v[i].y, 1.0f);
            return r;
        }

        /// <summary>
        /// x fills the first, second and fourth slots, with y in the third, so (2, 7) gives (2, 2,
        /// 7, 2).
        /// </summary>
        public static Vector4[] xxyx(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].x);
            return r;
        }

        public static Vector4[] xxyx(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].x);
            return r;
        }

        /// <summary>
        /// Duplicates each component in place, so (2, 7) becomes (2, 2, 7, 7).
        /// </summary>
        public static Vector4[] xxyy(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].y);
            return r;
        }

        /// <summary>
        /// Writes (x, x, y, y) into r; r entries past v.Length are not touched.
        /// </summary>
        public static Vector4[] xxyy(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].y);
            return r;
        }

        /// <summary>
        /// Keeps x and y in their own slots and zeroes z and w, so (2, 7) becomes (2, 7, 0, 0), the
        /// same values Unity's implicit Vector2-to-Vector4 conversion produces.
        /// </summary>
        public static Vector4[] xy00(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, 0.0f, 0.0f);
            return r;
        }

        /// <summary>
        /// Fills r with (x, y, 0, 0). Any z and w previously held in r are lost, because the whole
        /// element is replaced.
        /// </summary>
        public static Vector4[] xy00(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, 0.0f, 0.0f);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (2, 7, 0, 1), which places the point on the z = 0 plane with w = 1 in
        /// homogeneous form.
        /// </summary>
        public static Vector4[] xy01(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, 0.0f, 1.0f);
            return r;
        }

        /// <summary>
        /// Writes (x, y, 0, 1) into r; with an empty v it returns r unchanged.
        /// </summary>
        public static Vector4[] xy01(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, 0.0f, 1.0f);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (2, 7, 0, 2), with x repeated in w.
        /// </summary>
        public static Vector4[] xy0x(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, 0.0f, v[i].x);
            return r;
        }

        public static Vector4[] xy0x(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, 0.0f, v[i].x);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (2, 7, 0, 7), with y repeated in w.
        /// </summary>
        public static Vector4[] xy0y(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, 0.0f, v[i].y);
            return r;
        }

        public static Vector4[] xy0y(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, 0.0f, v[i].y);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (2, 7, 1, 0): the constant 1 goes into z and w stays 0.
        /// </summary>
        public static Vector4[] xy10(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, 1.0f, 0.0f);
            return r;
        }

        public static Vector4[] xy10(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, 1.0f, 0.0f);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (2, 7, 1, 1).
        /// </summary>
        public static Vector4[] xy11(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, 1.0f, 1.0f);
            return r;
        }

        /// <summary>
        /// Writes (x, y, 1, 1) into r, under the same rule r.Length &gt;= v.Length.
        /// </summary>
        public static Vector4[] xy11(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, 1.0f, 1.0f);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (2, 7, 1, 2), with x copied into w.
        /// </summary>
        public static Vector4[] xy1x(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, 1.0f, v[i].x);
            return r;
        }

        public static Vector4[] xy1x(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, 1.0f, v[i].x);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (2, 7, 1, 7), with y copied into w.
        /// </summary>
        public static Vector4[] xy1y(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, 1.0f, v[i].y);
            return r;
        }

        public static Vector4[] xy1y(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, 1.0f, v[i].y);
            return r;
        }

        /// <summary>
        /// The source pair followed by x and a zero, so (2, 7) becomes (2, 7, 2, 0).
        /// </summary>
        public static Vector4[] xyx0(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, 0.0f);
            return r;
        }

        public static Vector4[] xyx0(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, 0.0f);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (2, 7, 2, 1).
        /// </summary>
        public static Vector4[] xyx1(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, 1.0f);
            return r;
        }

        public static Vector4[] xyx1(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, 1.0f);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (2, 7, 2, 2), with x filling both z and w.
        /// </summary>
        public static Vector4[] xyxx(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].x);
            return r;
        }

        public static Vector4[] xyxx(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].x);
            return r;
        }

        /// <summary>
        /// Tiles the pair twice, so (2, 7) becomes (2, 7, 2, 7).
        /// </summary>
        public static Vector4[] xyxy(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].y);
            return r;
        }

        /// <summary>
        /// Writes the tiled (x, y, x, y) into r; a shorter r throws partway through, leaving the
        /// earlier slots already written.
        /// </summary>
        public static Vector4[] xyxy(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].y);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (2, 7, 7, 0).
        /// </summary>
        public static Vector4[] xyy0(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, 0.0f);
            return r;
        }

        public static Vector4[] xyy0(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, 0.0f);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (2, 7, 7, 1).
        /// </summary>
        public static Vector4[] xyy1(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, 1.0f);
            return r;
        }

        public static Vector4[] xyy1(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, 1.0f);
            return r;
        }

        /// <summary>
        /// Mirrors the pair, so (2, 7) becomes (2, 7, 7, 2) and reads the same from either end.
        /// </summary>
        public static Vector4[] xyyx(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].x);
            return r;
        }

        public static Vector4[] xyyx(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].x);
            return r;
        }

        /// <summary>
        /// y fills the last three slots, so (2, 7) becomes (2, 7, 7, 7).
        /// </summary>
        public static Vector4[] xyyy(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].y);
            return r;
        }

        /// <summary>
        /// Writes (x, y, y, y) into r in place.
        /// </summary>
        public static Vector4[] xyyy(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].y);
            return r;
        }

        /// <summary>
        /// Moves y into the first slot and zeroes the rest; x is dropped, so (2, 7) becomes (7, 0,
        /// 0, 0).
        /// </summary>
        public static Vector4[] y000(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, 0.0f, 0.0f);
            return r;
        }

        /// <summary>
        /// Fills r with (y, 0, 0, 0), under the same length and null rules as the other
        /// buffer-filling overloads.
        /// </summary>
        public static Vector4[] y000(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, 0.0f, 0.0f);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 0, 0, 1).
        /// </summary>
        public static Vector4[] y001(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, 0.0f, 1.0f);
            return r;
        }

        public static Vector4[] y001(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, 0.0f, 1.0f);
            return r;
        }

        /// <summary>
        /// Swaps the two inputs across the ends of the vector, so (2, 7) becomes (7, 0, 0, 2).
        /// </summary>
        public static Vector4[] y00x(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, 0.0f, v[i].x);
            return r;
        }

        public static Vector4[] y00x(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, 0.0f, v[i].x);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 0, 0, 7); x does not appear.
        /// </summary>
        public static Vector4[] y00y(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, 0.0f, v[i].y);
            return r;
        }

        public static Vector4[] y00y(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, 0.0f, v[i].y);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 0, 1, 0).
        /// </summary>
        public static Vector4[] y010(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, 1.0f, 0.0f);
            return r;
        }

        public static Vector4[] y010(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, 1.0f, 0.0f);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 0, 1, 1).
        /// </summary>
        public static Vector4[] y011(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, 1.0f, 1.0f);
            return r;
        }

        public static Vector4[] y011(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, 1.0f, 1.0f);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 0, 1, 2).
        /// </summary>
        public static Vector4[] y01x(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, 1.0f, v[i].x);
            return r;
        }

        public static Vector4[] y01x(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, 1.0f, v[i].x);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 0, 1, 7).
        /// </summary>
        public static Vector4[] y01y(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, 1.0f, v[i].y);
            return r;
        }

        public static Vector4[] y01y(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, 1.0f, v[i].y);
            return r;
        }

        /// <summary>
        /// y goes first and x third, with zeros between and after, so (2, 7) becomes (7, 0, 2, 0).
        /// </summary>
        public static Vector4[] y0x0(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, v[i].x, 0.0f);
            return r;
        }

        public static Vector4[] y0x0(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, v[i].x, 0.0f);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 0, 2, 1).
        /// </summary>
        public static Vector4[] y0x1(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, v[i].x, 1.0f);
            return r;
        }

        public static Vector4[] y0x1(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, v[i].x, 1.0f);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 0, 2, 2).
        /// </summary>
        public static Vector4[] y0xx(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, v[i].x, v[i].x);
            return r;
        }

        public static Vector4[] y0xx(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, v[i].x, v[i].x);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 0, 2, 7).
        /// </summary>
        public static Vector4[] y0xy(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, v[i].x, v[i].y);
            return r;
        }

        public static Vector4[] y0xy(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, v[i].x, v[i].y);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 0, 7, 0); x is dropped.
        /// </summary>
        public static Vector4[] y0y0(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, v[i].y, 0.0f);
            return r;
        }

        public static Vector4[] y0y0(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, v[i].y, 0.0f);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 0, 7, 1).
        /// </summary>
        public static Vector4[] y0y1(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, v[i].y, 1.0f);
            return r;
        }

        public static Vector4[] y0y1(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, v[i].y, 1.0f);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 0, 7, 2).
        /// </summary>
        public static Vector4[] y0yx(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, v[i].y, v[i].x);
            return r;
        }

        public static Vector4[] y0yx(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, v[i].y, v[i].x);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 0, 7, 7).
        /// </summary>
        public static Vector4[] y0yy(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, v[i].y, v[i].y);
            return r;
        }

        public static Vector4[] y0yy(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 0.0f, v[i].y, v[i].y);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 1, 0, 0): y, then a constant 1, then zeros.
        /// </summary>
        public static Vector4[] y100(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 1.0f, 0.0f, 0.0f);
            return r;
        }

        public static Vector4[] y100(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 1.0f, 0.0f, 0.0f);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 1, 0, 1).
        /// </summary>
        public static Vector4[] y101(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 1.0f, 0.0f, 1.0f);
            return r;
        }

        public static Vector4[] y101(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 1.0f, 0.0f, 1.0f);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 1, 0, 2).
        /// </summary>
        public static Vector4[] y10x(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 1.0f, 0.0f, v[i].x);
            return r;
        }

        public static Vector4[] y10x(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 1.0f, 0.0f, v[i].x);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 1, 0, 7).
        /// </summary>
        public static Vector4[] y10y(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 1.0f, 0.0f, v[i].y);
            return r;
        }

        public static Vector4[] y10y(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 1.0f, 0.0f, v[i].y);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 1, 1, 0).
        /// </summary>
        public static Vector4[] y110(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 1.0f, 1.0f, 0.0f);
            return r;
        }

        public static Vector4[] y110(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 1.0f, 1.0f, 0.0f);
            return r;
        }

        /// <summary>
        /// y followed by three ones, so (2, 7) becomes (7, 1, 1, 1).
        /// </summary>
        public static Vector4[] y111(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 1.0f, 1.0f, 1.0f);
            return r;
        }

        public static Vector4[] y111(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 1.0f, 1.0f, 1.0f);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 1, 1, 2).
        /// </summary>
        public static Vector4[] y11x(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 1.0f, 1.0f, v[i].x);
            return r;
        }

        public static Vector4[] y11x(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 1.0f, 1.0f, v[i].x);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 1, 1, 7).
        /// </summary>
        public static Vector4[] y11y(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 1.0f, 1.0f, v[i].y);
            return r;
        }

        public static Vector4[] y11y(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 1.0f, 1.0f, v[i].y);
            return r;
        }

        /// <summary>
        /// (2, 7) becomes (7, 1, 2, 0), with x moved to the third slot.
        /// </summary>
        public static Vector4[] y1x0(Vector2[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 1.0f, v[i].x, 0.0f);
            return r;
        }

        /// <summary>
        /// Writes (y, 1, x, 0) into r. As with every buffer-filling overload here, r must hold at
        /// least v.Length elements, and the same array is returned.
        /// </summary>
        public static Vector4[] y1x0(Vector2[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
                r[i] = new Vector4(v[i].y, 1.0f, v[i].x, 0.0f);
            return r;
        }
        #endregion Original
    }
}
