/*
 * Maps arrays of Unity vectors, element by element, into new Vector2 or Vector3 arrays. Each
 * output component is either copied from a component of the source vector or fixed at 0 or 1, as
 * the letters and digits in the method name spell out in slot order. Every method walks the input
 * from index 0 to v.Length - 1 and writes output index e from input index e only, so length and
 * order are kept. Most shapes come as a pair: one overload allocates a fresh result sized to the
 * input, and the other fills a caller-supplied array passed by ref and returns that same array. No
 * state is shared between calls.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /* ____Swizzling___Methods__________________________________ */

        /* first two wordtoken will be the x and y value of the Vector
         * __x|y_____________________________________________________ */

        public static Vector2[] yy(Vector3[] v)
        {
            // The result is sized from v.Length, so an empty input gives an empty array, and a
            // null input throws NullReferenceException before anything is allocated.
            Vector2[] _yy = new Vector2[v.Length];
            // The y component is read into both slots, so (1, 2, 3) becomes (2, 2).
            for (int e = 0; e < v.Length; e++) _yy[e] = new Vector2(v[e].y, v[e].y);
            return _yy;
        }

        /// <summary>
        /// Fills r instead of allocating, so one buffer can be reused across repeated calls. r must
        /// hold at least v.Length elements, or the loop throws IndexOutOfRangeException partway
        /// through with the earlier slots already written. Slots past v.Length keep whatever they
        /// held.
        /// </summary>
        public static Vector2[] yy(Vector3[] v, ref Vector2[] r)
        {
            // Vector2 is a struct, so each assignment stores a value in the slot, and no element
            // of r aliases anything in v.
            for (int e = 0; e < v.Length; e++) r[e] = new Vector2(v[e].y, v[e].y);
            // The returned array is the very object the caller passed in as r, not a copy.
            return r;
        }

        public static Vector2[] yz(Vector3[] v)
        {
            Vector2[] _yz = new Vector2[v.Length];
            // Drops x and keeps y then z in order, so (1, 2, 3) becomes (2, 3).
            for (int e = 0; e < v.Length; e++) _yz[e] = new Vector2(v[e].y, v[e].z);
            return _yz;
        }

        /// <summary>
        /// Same contract as the other fill overloads: r needs a length of at least v.Length, and
        /// only its first v.Length slots are overwritten.
        /// </summary>
        public static Vector2[] yz(Vector3[] v, ref Vector2[] r)
        {
            // With an empty v the loop body never runs, and r comes back untouched.
            for (int e = 0; e < v.Length; e++) r[e] = new Vector2(v[e].y, v[e].z);
            return r;
        }

        public static Vector2[] z0(Vector3[] v)
        {
            Vector2[] _z0 = new Vector2[v.Length];
            // The digit in the name is a literal: the first slot takes z and the second is the int
            // 0, implicitly converted to 0f. So (1, 2, 3) becomes (3, 0).
            for (int e = 0; e < v.Length; e++) _z0[e] = new Vector2(v[e].z, 0);
            return _z0;
        }

        public static Vector2[] z0(Vector3[] v, ref Vector2[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector2(v[e].z, 0);
            return r;
        }

        public static Vector2[] z1(Vector3[] v)
        {
            Vector2[] _z1 = new Vector2[v.Length];
            // The fixed second slot is 1 here instead of 0, so (4, 5, 6) becomes (6, 1).
            for (int e = 0; e < v.Length; e++) _z1[e] = new Vector2(v[e].z, 1);
            return _z1;
        }

        public static Vector2[] z1(Vector3[] v, ref Vector2[] r)
        {
            // If r is longer than v, for example 5 slots for 3 inputs, slots 3 and 4 keep their
            // old values.
            for (int e = 0; e < v.Length; e++) r[e] = new Vector2(v[e].z, 1);
            return r;
        }

        public static Vector2[] zx(Vector3[] v)
        {
            Vector2[] _zx = new Vector2[v.Length];
            // Order in the name is order in the output, so z comes first and x second: (1, 2, 3)
            // becomes (3, 1).
            for (int e = 0; e < v.Length; e++) _zx[e] = new Vector2(v[e].z, v[e].x);
            return _zx;
        }

        public static Vector2[] zx(Vector3[] v, ref Vector2[] r)
        {
            // v and r have different element types, so they can never be the same array, and
            // writing r cannot disturb source values still to be read.
            for (int e = 0; e < v.Length; e++) r[e] = new Vector2(v[e].z, v[e].x);
            return r;
        }

        public static Vector2[] zy(Vector3[] v)
        {
            Vector2[] _zy = new Vector2[v.Length];
            // Puts z before y, so (1, 2, 3) becomes (3, 2).
            for (int e = 0; e < v.Length; e++) _zy[e] = new Vector2(v[e].z, v[e].y);
            return _zy;
        }

        public static Vector2[] zy(Vector3[] v, ref Vector2[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector2(v[e].z, v[e].y);
            return r;
        }

        public static Vector2[] zz(Vector3[] v)
        {
            Vector2[] _zz = new Vector2[v.Length];
            // Both slots repeat z, so (1, 2, 3) becomes (3, 3), and x and y are never read.
            for (int e = 0; e < v.Length; e++) _zz[e] = new Vector2(v[e].z, v[e].z);
            return _zz;
        }

        public static Vector2[] zz(Vector3[] v, ref Vector2[] r)
        {
            // The loop bound comes from v, not from r, so the length check on r is left to the
            // caller.
            for (int e = 0; e < v.Length; e++) r[e] = new Vector2(v[e].z, v[e].z);
            return r;
        }

        /* first three wordtoken will be the x , y and z value of the Vector
         * __x|y|z___________________________________________________________________ */

        public static Vector3[] _000(Vector3[] v)
        {
            // Only v.Length is read here; the elements of v never affect the output.
            Vector3[] _000 = new Vector3[v.Length];
            // Each slot is set to the zero vector, so the result is v.Length copies of (0, 0, 0).
            for (int e = 0; e < v.Length; e++) _000[e] = new Vector3(0f, 0f, 0f);
            return _000;
        }

        public static Vector3[] _000(Vector3[] v, ref Vector3[] r)
        {
            // In the fill overload the zeros must be written explicitly, because r may still hold
            // data from an earlier call.
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, 0f, 0f);
            return r;
        }

        public static Vector3[] _001(Vector3[] v)
        {
            Vector3[] _001 = new Vector3[v.Length];
            // Another constant shape: each element becomes (0, 0, 1) whatever the source vector
            // holds, in an array as long as v.
            for (int e = 0; e < v.Length; e++) _001[e] = new Vector3(0f, 0f, 1f);
            return _001;
        }

        public static Vector3[] _001(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, 0f, 1f);
            return r;
        }

        public static Vector3[] _00x(Vector3[] v)
        {
            Vector3[] _00x = new Vector3[v.Length];
            // Source x moves into the z slot with the first two slots zeroed, so (7, 8, 9) becomes
            // (0, 0, 7).
            for (int e = 0; e < v.Length; e++) _00x[e] = new Vector3(0f, 0f, v[e].x);
            return _00x;
        }

        public static Vector3[] _00x(Vector3[] v, ref Vector3[] r)
        {
            // Unlike the constant shapes, this reads v[e].x, so each input value shows up in r at
            // the same index.
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, 0f, v[e].x);
            return r;
        }

        public static Vector3[] _00y(Vector3[] v)
        {
            Vector3[] _00y = new Vector3[v.Length];
            // Source y goes to the last slot, so (7, 8, 9) becomes (0, 0, 8).
            for (int e = 0; e < v.Length; e++) _00y[e] = new Vector3(0f, 0f, v[e].y);
            return _00y;
        }

        public static Vector3[] _00y(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, 0f, v[e].y);
            return r;
        }

        public static Vector3[] _00z(Vector3[] v)
        {
            Vector3[] _00z = new Vector3[v.Length];
            // Keeps only z in its own slot, so (7, 8, 9) becomes (0, 0, 9).
            for (int e = 0; e < v.Length; e++) _00z[e] = new Vector3(0f, 0f, v[e].z);
            return _00z;
        }

        public static Vector3[] _00z(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, 0f, v[e].z);
            return r;
        }

        public static Vector3[] _010(Vector3[] v)
        {
            Vector3[] _010 = new Vector3[v.Length];
            // Each element becomes (0, 1, 0) for any input; only the count of v matters.
            for (int e = 0; e < v.Length; e++) _010[e] = new Vector3(0f, 1f, 0f);
            return _010;
        }

        public static Vector3[] _010(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, 1f, 0f);
            return r;
        }

        public static Vector3[] _011(Vector3[] v)
        {
            Vector3[] _011 = new Vector3[v.Length];
            // Each element becomes (0, 1, 1), again independent of the contents of v.
            for (int e = 0; e < v.Length; e++) _011[e] = new Vector3(0f, 1f, 1f);
            return _011;
        }

        public static Vector3[] _011(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, 1f, 1f);
            return r;
        }

        public static Vector3[] _01x(Vector3[] v)
        {
            Vector3[] _01x = new Vector3[v.Length];
            // Mixes two constants with one read, so (7, 8, 9) becomes (0, 1, 7).
            for (int e = 0; e < v.Length; e++) _01x[e] = new Vector3(0f, 1f, v[e].x);
            return _01x;
        }

        public static Vector3[] _01x(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, 1f, v[e].x);
            return r;
        }

        public static Vector3[] _01y(Vector3[] v)
        {
            Vector3[] _01y = new Vector3[v.Length];
            // (7, 8, 9) becomes (0, 1, 8).
            for (int e = 0; e < v.Length; e++) _01y[e] = new Vector3(0f, 1f, v[e].y);
            return _01y;
        }

        public static Vector3[] _01y(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, 1f, v[e].y);
            return r;
        }

        public static Vector3[] _01z(Vector3[] v)
        {
            Vector3[] _01z = new Vector3[v.Length];
            // (7, 8, 9) becomes (0, 1, 9).
            for (int e = 0; e < v.Length; e++) _01z[e] = new Vector3(0f, 1f, v[e].z);
            return _01z;
        }

        public static Vector3[] _01z(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, 1f, v[e].z);
            return r;
        }

        public static Vector3[] _0x0(Vector3[] v)
        {
            Vector3[] _0x0 = new Vector3[v.Length];
            // Digit positions are fixed per slot, so x lands in the middle: (7, 8, 9) becomes (0,
            // 7, 0).
            for (int e = 0; e < v.Length; e++) _0x0[e] = new Vector3(0f, v[e].x, 0f);
            return _0x0;
        }

        public static Vector3[] _0x0(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, v[e].x, 0f);
            return r;
        }

        public static Vector3[] _0x1(Vector3[] v)
        {
            Vector3[] _0x1 = new Vector3[v.Length];
            // (7, 8, 9) becomes (0, 7, 1).
            for (int e = 0; e < v.Length; e++) _0x1[e] = new Vector3(0f, v[e].x, 1f);
            return _0x1;
        }

        public static Vector3[] _0x1(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, v[e].x, 1f);
            return r;
        }

        public static Vector3[] _0xx(Vector3[] v)
        {
            Vector3[] _0xx = new Vector3[v.Length];
            // x is copied into both the y and z slots, so (7, 8, 9) becomes (0, 7, 7).
            for (int e = 0; e < v.Length; e++) _0xx[e] = new Vector3(0f, v[e].x, v[e].x);
            return _0xx;
        }

        public static Vector3[] _0xx(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, v[e].x, v[e].x);
            return r;
        }

        public static Vector3[] _0xy(Vector3[] v)
        {
            Vector3[] _0xy = new Vector3[v.Length];
            // Shifts x and y one slot to the right behind a leading 0, so (7, 8, 9) becomes (0, 7,
            // 8).
            for (int e = 0; e < v.Length; e++) _0xy[e] = new Vector3(0f, v[e].x, v[e].y);
            return _0xy;
        }

        public static Vector3[] _0xy(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, v[e].x, v[e].y);
            return r;
        }

        public static Vector3[] _0xz(Vector3[] v)
        {
            Vector3[] _0xz = new Vector3[v.Length];
            // (7, 8, 9) becomes (0, 7, 9).
            for (int e = 0; e < v.Length; e++) _0xz[e] = new Vector3(0f, v[e].x, v[e].z);
            return _0xz;
        }

        public static Vector3[] _0xz(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, v[e].x, v[e].z);
            return r;
        }

        public static Vector3[] _0y0(Vector3[] v)
        {
            Vector3[] _0y0 = new Vector3[v.Length];
            // Keeps y in its own slot and clears the others, so (7, 8, 9) becomes (0, 8, 0).
            for (int e = 0; e < v.Length; e++) _0y0[e] = new Vector3(0f, v[e].y, 0f);
            return _0y0;
        }

        public static Vector3[] _0y0(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, v[e].y, 0f);
            return r;
        }

        public static Vector3[] _0y1(Vector3[] v)
        {
            Vector3[] _0y1 = new Vector3[v.Length];
            // (7, 8, 9) becomes (0, 8, 1).
            for (int e = 0; e < v.Length; e++) _0y1[e] = new Vector3(0f, v[e].y, 1f);
            return _0y1;
        }

        public static Vector3[] _0y1(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, v[e].y, 1f);
            return r;
        }

        public static Vector3[] _0yx(Vector3[] v)
        {
            Vector3[] _0yx = new Vector3[v.Length];
            // Puts the first two source components into the last two slots in reverse order, so
            // (7, 8, 9) becomes (0, 8, 7).
            for (int e = 0; e < v.Length; e++) _0yx[e] = new Vector3(0f, v[e].y, v[e].x);
            return _0yx;
        }

        public static Vector3[] _0yx(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, v[e].y, v[e].x);
            return r;
        }

        public static Vector3[] _0yy(Vector3[] v)
        {
            Vector3[] _0yy = new Vector3[v.Length];
            // (7, 8, 9) becomes (0, 8, 8).
            for (int e = 0; e < v.Length; e++) _0yy[e] = new Vector3(0f, v[e].y, v[e].y);
            return _0yy;
        }

        public static Vector3[] _0yy(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, v[e].y, v[e].y);
            return r;
        }

        public static Vector3[] _0yz(Vector3[] v)
        {
            Vector3[] _0yz = new Vector3[v.Length];
            // Keeps y and z in place and clears x, so (7, 8, 9) becomes (0, 8, 9).
            for (int e = 0; e < v.Length; e++) _0yz[e] = new Vector3(0f, v[e].y, v[e].z);
            return _0yz;
        }

        public static Vector3[] _0yz(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, v[e].y, v[e].z);
            return r;
        }

        public static Vector3[] _0z0(Vector3[] v)
        {
            Vector3[] _0z0 = new Vector3[v.Length];
            // (7, 8, 9) becomes (0, 9, 0).
            for (int e = 0; e < v.Length; e++) _0z0[e] = new Vector3(0f, v[e].z, 0f);
            return _0z0;
        }

        public static Vector3[] _0z0(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, v[e].z, 0f);
            return r;
        }

        public static Vector3[] _0z1(Vector3[] v)
        {
            Vector3[] _0z1 = new Vector3[v.Length];
            // (7, 8, 9) becomes (0, 9, 1).
            for (int e = 0; e < v.Length; e++) _0z1[e] = new Vector3(0f, v[e].z, 1f);
            return _0z1;
        }

        public static Vector3[] _0z1(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, v[e].z, 1f);
            return r;
        }

        public static Vector3[] _0zx(Vector3[] v)
        {
            Vector3[] _0zx = new Vector3[v.Length];
            // (7, 8, 9) becomes (0, 9, 7).
            for (int e = 0; e < v.Length; e++) _0zx[e] = new Vector3(0f, v[e].z, v[e].x);
            return _0zx;
        }

        public static Vector3[] _0zx(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, v[e].z, v[e].x);
            return r;
        }

        public static Vector3[] _0zy(Vector3[] v)
        {
            Vector3[] _0zy = new Vector3[v.Length];
            // Swaps y and z behind a leading 0, so (7, 8, 9) becomes (0, 9, 8).
            for (int e = 0; e < v.Length; e++) _0zy[e] = new Vector3(0f, v[e].z, v[e].y);
            return _0zy;
        }

        public static Vector3[] _0zy(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, v[e].z, v[e].y);
            return r;
        }

        public static Vector3[] _0zz(Vector3[] v)
        {
            Vector3[] _0zz = new Vector3[v.Length];
            // (7, 8, 9) becomes (0, 9, 9).
            for (int e = 0; e < v.Length; e++) _0zz[e] = new Vector3(0f, v[e].z, v[e].z);
            return _0zz;
        }

        public static Vector3[] _0zz(Vector3[] v, ref Vector3[] r)
        {
            // As in the other fill overloads, r keeps any contents past index v.Length - 1.
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(0f, v[e].z, v[e].z);
            return r;
        }

        public static Vector3[] _100(Vector3[] v)
        {
            Vector3[] _100 = new Vector3[v.Length];
            // Shapes starting with 1 mirror the 0-prefixed group with the first slot fixed at 1f.
            // Here all three slots are constant, so every element is (1, 0, 0).
            for (int e = 0; e < v.Length; e++) _100[e] = new Vector3(1f, 0f, 0f);
            return _100;
        }

        public static Vector3[] _100(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, 0f, 0f);
            return r;
        }

        public static Vector3[] _101(Vector3[] v)
        {
            Vector3[] _101 = new Vector3[v.Length];
            // Every element is (1, 0, 1).
            for (int e = 0; e < v.Length; e++) _101[e] = new Vector3(1f, 0f, 1f);
            return _101;
        }

        public static Vector3[] _101(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, 0f, 1f);
            return r;
        }

        public static Vector3[] _10x(Vector3[] v)
        {
            Vector3[] _10x = new Vector3[v.Length];
            // (7, 8, 9) becomes (1, 0, 7).
            for (int e = 0; e < v.Length; e++) _10x[e] = new Vector3(1f, 0f, v[e].x);
            return _10x;
        }

        public static Vector3[] _10x(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, 0f, v[e].x);
            return r;
        }

        public static Vector3[] _10y(Vector3[] v)
        {
            Vector3[] _10y = new Vector3[v.Length];
            // (7, 8, 9) becomes (1, 0, 8).
            for (int e = 0; e < v.Length; e++) _10y[e] = new Vector3(1f, 0f, v[e].y);
            return _10y;
        }

        public static Vector3[] _10y(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, 0f, v[e].y);
            return r;
        }

        public static Vector3[] _10z(Vector3[] v)
        {
            Vector3[] _10z = new Vector3[v.Length];
            // (7, 8, 9) becomes (1, 0, 9).
            for (int e = 0; e < v.Length; e++) _10z[e] = new Vector3(1f, 0f, v[e].z);
            return _10z;
        }

        public static Vector3[] _10z(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, 0f, v[e].z);
            return r;
        }

        public static Vector3[] _110(Vector3[] v)
        {
            Vector3[] _110 = new Vector3[v.Length];
            // Every element is (1, 1, 0); v is consulted only for its length.
            for (int e = 0; e < v.Length; e++) _110[e] = new Vector3(1f, 1f, 0f);
            return _110;
        }

        public static Vector3[] _110(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, 1f, 0f);
            return r;
        }

        public static Vector3[] _111(Vector3[] v)
        {
            Vector3[] _111 = new Vector3[v.Length];
            // Every element is (1, 1, 1).
            for (int e = 0; e < v.Length; e++) _111[e] = new Vector3(1f, 1f, 1f);
            return _111;
        }

        public static Vector3[] _111(Vector3[] v, ref Vector3[] r)
        {
            // Fills the first v.Length slots of r with ones; with an empty v, r comes back
            // unchanged.
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, 1f, 1f);
            return r;
        }

        public static Vector3[] _11x(Vector3[] v)
        {
            Vector3[] _11x = new Vector3[v.Length];
            // (7, 8, 9) becomes (1, 1, 7).
            for (int e = 0; e < v.Length; e++) _11x[e] = new Vector3(1f, 1f, v[e].x);
            return _11x;
        }

        public static Vector3[] _11x(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, 1f, v[e].x);
            return r;
        }

        public static Vector3[] _11y(Vector3[] v)
        {
            Vector3[] _11y = new Vector3[v.Length];
            // (7, 8, 9) becomes (1, 1, 8).
            for (int e = 0; e < v.Length; e++) _11y[e] = new Vector3(1f, 1f, v[e].y);
            return _11y;
        }

        public static Vector3[] _11y(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, 1f, v[e].y);
            return r;
        }

        public static Vector3[] _11z(Vector3[] v)
        {
            Vector3[] _11z = new Vector3[v.Length];
            // (7, 8, 9) becomes (1, 1, 9).
            for (int e = 0; e < v.Length; e++) _11z[e] = new Vector3(1f, 1f, v[e].z);
            return _11z;
        }

        public static Vector3[] _11z(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, 1f, v[e].z);
            return r;
        }

        public static Vector3[] _1x0(Vector3[] v)
        {
            Vector3[] _1x0 = new Vector3[v.Length];
            for (int e = 0; e < v.Length; e++) _1x0[e] = new Vector3(1f, v[e].x, 0f);
            // (7, 8, 9) becomes (1, 7, 0).
            return _1x0;
        }

        public static Vector3[] _1x0(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, v[e].x, 0f);
            return r;
        }

        public static Vector3[] _1x1(Vector3[] v)
        {
            Vector3[] _1x1 = new Vector3[v.Length];
            // (7, 8, 9) becomes (1, 7, 1).
            for (int e = 0; e < v.Length; e++) _1x1[e] = new Vector3(1f, v[e].x, 1f);
            return _1x1;
        }

        public static Vector3[] _1x1(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, v[e].x, 1f);
            return r;
        }

        public static Vector3[] _1xx(Vector3[] v)
        {
            Vector3[] _1xx = new Vector3[v.Length];
            // (7, 8, 9) becomes (1, 7, 7).
            for (int e = 0; e < v.Length; e++) _1xx[e] = new Vector3(1f, v[e].x, v[e].x);
            return _1xx;
        }

        public static Vector3[] _1xx(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, v[e].x, v[e].x);
            return r;
        }

        public static Vector3[] _1xy(Vector3[] v)
        {
            Vector3[] _1xy = new Vector3[v.Length];
            // A leading 1 followed by x and y, so (7, 8, 9) becomes (1, 7, 8).
            for (int e = 0; e < v.Length; e++) _1xy[e] = new Vector3(1f, v[e].x, v[e].y);
            return _1xy;
        }

        public static Vector3[] _1xy(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, v[e].x, v[e].y);
            return r;
        }

        public static Vector3[] _1xz(Vector3[] v)
        {
            Vector3[] _1xz = new Vector3[v.Length];
            // (7, 8, 9) becomes (1, 7, 9).
            for (int e = 0; e < v.Length; e++) _1xz[e] = new Vector3(1f, v[e].x, v[e].z);
            return _1xz;
        }

        public static Vector3[] _1xz(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, v[e].x, v[e].z);
            return r;
        }

        public static Vector3[] _1y0(Vector3[] v)
        {
            Vector3[] _1y0 = new Vector3[v.Length];
            // (7, 8, 9) becomes (1, 8, 0).
            for (int e = 0; e < v.Length; e++) _1y0[e] = new Vector3(1f, v[e].y, 0f);
            return _1y0;
        }

        public static Vector3[] _1y0(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, v[e].y, 0f);
            return r;
        }

        public static Vector3[] _1y1(Vector3[] v)
        {
            Vector3[] _1y1 = new Vector3[v.Length];
            // (7, 8, 9) becomes (1, 8, 1).
            for (int e = 0; e < v.Length; e++) _1y1[e] = new Vector3(1f, v[e].y, 1f);
            return _1y1;
        }

        public static Vector3[] _1y1(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, v[e].y, 1f);
            return r;
        }

        public static Vector3[] _1yx(Vector3[] v)
        {
            Vector3[] _1yx = new Vector3[v.Length];
            // (7, 8, 9) becomes (1, 8, 7).
            for (int e = 0; e < v.Length; e++) _1yx[e] = new Vector3(1f, v[e].y, v[e].x);
            return _1yx;
        }

        public static Vector3[] _1yx(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, v[e].y, v[e].x);
            return r;
        }

        public static Vector3[] _1yy(Vector3[] v)
        {
            Vector3[] _1yy = new Vector3[v.Length];
            // (7, 8, 9) becomes (1, 8, 8).
            for (int e = 0; e < v.Length; e++) _1yy[e] = new Vector3(1f, v[e].y, v[e].y);
            return _1yy;
        }

        public static Vector3[] _1yy(Vector3[] v, ref Vector3[] r)
        {
            for (int e = 0; e < v.Length; e++) r[e] = new Vector3(1f, v[e].y, v[e].y);
            return r;
        }

        public static Vector3[] _1yz(Vector3[] v)
        {
            // Allocates like the other single-argument overloads, so each call returns a new array
            // as long as v.
            Vector3[] _1yz = new Vector3[v.Length];
            // Replaces x with 1 and keeps y and z, so (7, 8, 9) becomes (1, 8, 9).
            for (int e = 0; e < v.Length; e++) _1yz[e] = new Vector3(1f, v[e].y, v[e].z);
            return _1yz;
        }
    }
}
