/*
 * Copies components of each Vector3 in an array into a new Vector4. Each method name spells the
 * four output components in order: a letter copies that input component, and 0 or 1 writes that
 * constant. Most patterns come in two forms. One overload allocates a result array as long as the
 * input; the other writes into a caller-supplied array passed by ref and returns that same array.
 * In both, result element i comes only from input element i, and no state is kept between calls.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{

    public static partial class Swizzle
    {
        /// <summary>
        /// Allocating form. With v = (1,2,3), each element becomes (1,3,1,0). The y input component
        /// is dropped, and x appears twice.
        /// </summary>
        public static Vector4[] xzx0(Vector3[] v)
        {
            // The result has exactly v.Length slots, so an empty input yields an empty array. A
            // null input throws when Length is read, before anything is allocated.
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].x, 0);
            return r;
        }

        /// <summary>
        /// Writes into r rather than allocating, so the caller can reuse one buffer across calls. r
        /// must hold at least v.Length elements. If it is shorter, IndexOutOfRangeException is
        /// thrown once i passes its end, after the earlier slots have already been overwritten.
        /// Slots at or beyond v.Length keep their old values.
        /// </summary>
        public static Vector4[] xzx0(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].x, 0);
            // r itself is never reassigned, so this return value and the caller's variable refer
            // to the same array.
            return r;
        }


        /// <summary>
        /// Same layout as xzx0, except w is the constant 1 rather than 0. With (1,2,3) this gives
        /// (1,3,1,1).
        /// </summary>
        public static Vector4[] xzx1(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].x, 1);
            return r;
        }

        /// <summary>
        /// Same in-place rules as xzx0: r needs at least v.Length slots, and its later slots are
        /// left untouched.
        /// </summary>
        public static Vector4[] xzx1(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].x, 1);
            return r;
        }


        /// <summary>
        /// x fills three of the four slots. With (4,5,6) this gives (4,6,4,4), which is why it
        /// differs from xzx1 only when x is not 1.
        /// </summary>
        public static Vector4[] xzxx(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].x, v[i].x);
            return r;
        }

        /// <summary>
        /// In-place form. Element i of r is replaced wholesale with a freshly built Vector4, so
        /// none of its previous components survive.
        /// </summary>
        public static Vector4[] xzxx(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].x, v[i].x);
            return r;
        }


        /// <summary>
        /// All three inputs appear, with y moved to w. With (1,2,3) this gives (1,3,1,2).
        /// </summary>
        public static Vector4[] xzxy(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].x, v[i].y);
            return r;
        }

        public static Vector4[] xzxy(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].x, v[i].y);
            return r;
        }


        /// <summary>
        /// x and z repeat as a pair. With (1,2,3) this gives (1,3,1,3).
        /// </summary>
        public static Vector4[] xzxz(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].x, v[i].z);
            return r;
        }

        public static Vector4[] xzxz(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].x, v[i].z);
            return r;
        }


        /// <summary>
        /// A full x, z, y reordering with w cleared. With (1,2,3) this gives (1,3,2,0).
        /// </summary>
        public static Vector4[] xzy0(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].y, 0);
            return r;
        }

        /// <summary>
        /// Same in-place rules as above. A shorter r fails partway through, after its leading slots
        /// have been written.
        /// </summary>
        public static Vector4[] xzy0(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].y, 0);
            return r;
        }


        /// <summary>
        /// The reordering plus w = 1. With (1,2,3) this gives (1,3,2,1).
        /// </summary>
        public static Vector4[] xzy1(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].y, 1);
            return r;
        }

        public static Vector4[] xzy1(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].y, 1);
            return r;
        }


        /// <summary>
        /// With (4,5,6) this gives (4,6,5,4). x is copied into both the first and last slots.
        /// </summary>
        public static Vector4[] xzyx(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].y, v[i].x);
            return r;
        }

        public static Vector4[] xzyx(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].y, v[i].x);
            return r;
        }


        /// <summary>
        /// y is duplicated into z and w. With (1,2,3) this gives (1,3,2,2).
        /// </summary>
        public static Vector4[] xzyy(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].y, v[i].y);
            return r;
        }

        public static Vector4[] xzyy(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].y, v[i].y);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (1,3,2,3), so z appears in both the second and fourth slots.
        /// </summary>
        public static Vector4[] xzyz(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].y, v[i].z);
            return r;
        }

        public static Vector4[] xzyz(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].y, v[i].z);
            return r;
        }


        /// <summary>
        /// z fills the middle pair and y is dropped. With (1,2,3) this gives (1,3,3,0).
        /// </summary>
        public static Vector4[] xzz0(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].z, 0);
            return r;
        }

        public static Vector4[] xzz0(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].z, 0);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (1,3,3,1).
        /// </summary>
        public static Vector4[] xzz1(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].z, 1);
            return r;
        }

        public static Vector4[] xzz1(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].z, 1);
            return r;
        }


        /// <summary>
        /// With (4,5,6) this gives (4,6,6,4). The middle slots hold z, and the outer slots hold x.
        /// </summary>
        public static Vector4[] xzzx(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].z, v[i].x);
            return r;
        }

        public static Vector4[] xzzx(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].z, v[i].x);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (1,3,3,2).
        /// </summary>
        public static Vector4[] xzzy(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].z, v[i].y);
            return r;
        }

        public static Vector4[] xzzy(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].z, v[i].y);
            return r;
        }


        /// <summary>
        /// z fills the last three slots. With (1,2,3) this gives (1,3,3,3).
        /// </summary>
        public static Vector4[] xzzz(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].z, v[i].z);
            return r;
        }

        public static Vector4[] xzzz(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].x, v[i].z, v[i].z, v[i].z);
            return r;
        }


        /// <summary>
        /// Only y survives, in x; the other three slots are zero. With (1,2,3) this gives
        /// (2,0,0,0).
        /// </summary>
        public static Vector4[] y000(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 0, 0);
            return r;
        }

        /// <summary>
        /// Writes y into the first slot of each r element and zeroes the rest, overwriting whatever
        /// r held at those indices.
        /// </summary>
        public static Vector4[] y000(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 0, 0);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,0,1).
        /// </summary>
        public static Vector4[] y001(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 0, 1);
            return r;
        }

        public static Vector4[] y001(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 0, 1);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,0,1). It matches y001 only because x is 1 here.
        /// </summary>
        public static Vector4[] y00x(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 0, v[i].x);
            return r;
        }

        public static Vector4[] y00x(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 0, v[i].x);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,0,2).
        /// </summary>
        public static Vector4[] y00y(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 0, v[i].y);
            return r;
        }

        public static Vector4[] y00y(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 0, v[i].y);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,0,3).
        /// </summary>
        public static Vector4[] y00z(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 0, v[i].z);
            return r;
        }

        public static Vector4[] y00z(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 0, v[i].z);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,1,0).
        /// </summary>
        public static Vector4[] y010(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 1, 0);
            return r;
        }

        public static Vector4[] y010(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 1, 0);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,1,1).
        /// </summary>
        public static Vector4[] y011(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 1, 1);
            return r;
        }

        public static Vector4[] y011(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 1, 1);
            return r;
        }


        /// <summary>
        /// With (4,5,6) this gives (5,0,1,4). The input x lands last.
        /// </summary>
        public static Vector4[] y01x(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 1, v[i].x);
            return r;
        }

        public static Vector4[] y01x(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 1, v[i].x);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,1,2).
        /// </summary>
        public static Vector4[] y01y(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 1, v[i].y);
            return r;
        }

        public static Vector4[] y01y(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 1, v[i].y);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,1,3).
        /// </summary>
        public static Vector4[] y01z(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 1, v[i].z);
            return r;
        }

        public static Vector4[] y01z(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, 1, v[i].z);
            return r;
        }


        /// <summary>
        /// Input x moves to the z slot. With (1,2,3) this gives (2,0,1,0).
        /// </summary>
        public static Vector4[] y0x0(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].x, 0);
            return r;
        }

        public static Vector4[] y0x0(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].x, 0);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,1,1).
        /// </summary>
        public static Vector4[] y0x1(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].x, 1);
            return r;
        }

        public static Vector4[] y0x1(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].x, 1);
            return r;
        }


        /// <summary>
        /// With (4,5,6) this gives (5,0,4,4).
        /// </summary>
        public static Vector4[] y0xx(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].x, v[i].x);
            return r;
        }

        public static Vector4[] y0xx(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].x, v[i].x);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,1,2).
        /// </summary>
        public static Vector4[] y0xy(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].x, v[i].y);
            return r;
        }

        public static Vector4[] y0xy(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].x, v[i].y);
            return r;
        }


        /// <summary>
        /// Every input component appears once, around a zero in slot two. With (1,2,3) this gives
        /// (2,0,1,3).
        /// </summary>
        public static Vector4[] y0xz(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].x, v[i].z);
            return r;
        }

        public static Vector4[] y0xz(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].x, v[i].z);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,2,0).
        /// </summary>
        public static Vector4[] y0y0(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].y, 0);
            return r;
        }

        public static Vector4[] y0y0(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].y, 0);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,2,1).
        /// </summary>
        public static Vector4[] y0y1(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].y, 1);
            return r;
        }

        public static Vector4[] y0y1(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].y, 1);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,2,1).
        /// </summary>
        public static Vector4[] y0yx(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].y, v[i].x);
            return r;
        }

        public static Vector4[] y0yx(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].y, v[i].x);
            return r;
        }


        /// <summary>
        /// y fills three slots. With (1,2,3) this gives (2,0,2,2).
        /// </summary>
        public static Vector4[] y0yy(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].y, v[i].y);
            return r;
        }

        public static Vector4[] y0yy(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].y, v[i].y);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,2,3).
        /// </summary>
        public static Vector4[] y0yz(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].y, v[i].z);
            return r;
        }

        public static Vector4[] y0yz(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].y, v[i].z);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,3,0).
        /// </summary>
        public static Vector4[] y0z0(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].z, 0);
            return r;
        }

        public static Vector4[] y0z0(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].z, 0);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,3,1).
        /// </summary>
        public static Vector4[] y0z1(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].z, 1);
            return r;
        }

        public static Vector4[] y0z1(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].z, 1);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,3,1).
        /// </summary>
        public static Vector4[] y0zx(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].z, v[i].x);
            return r;
        }

        public static Vector4[] y0zx(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].z, v[i].x);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,3,2).
        /// </summary>
        public static Vector4[] y0zy(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].z, v[i].y);
            return r;
        }

        public static Vector4[] y0zy(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].z, v[i].y);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,0,3,3).
        /// </summary>
        public static Vector4[] y0zz(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].z, v[i].z);
            return r;
        }

        public static Vector4[] y0zz(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 0, v[i].z, v[i].z);
            return r;
        }


        /// <summary>
        /// The second slot is now the constant 1. With (1,2,3) this gives (2,1,0,0).
        /// </summary>
        public static Vector4[] y100(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 1, 0, 0);
            return r;
        }

        public static Vector4[] y100(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 1, 0, 0);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,1,0,1).
        /// </summary>
        public static Vector4[] y101(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 1, 0, 1);
            return r;
        }

        public static Vector4[] y101(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 1, 0, 1);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,1,0,1).
        /// </summary>
        public static Vector4[] y10x(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 1, 0, v[i].x);
            return r;
        }

        public static Vector4[] y10x(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 1, 0, v[i].x);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,1,0,2).
        /// </summary>
        public static Vector4[] y10y(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 1, 0, v[i].y);
            return r;
        }

        public static Vector4[] y10y(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 1, 0, v[i].y);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,1,0,3).
        /// </summary>
        public static Vector4[] y10z(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 1, 0, v[i].z);
            return r;
        }

        public static Vector4[] y10z(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 1, 0, v[i].z);
            return r;
        }


        /// <summary>
        /// With (1,2,3) this gives (2,1,1,0).
        /// </summary>
        public static Vector4[] y110(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 1, 1, 0);
            return r;
        }

        public static Vector4[] y110(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 1, 1, 0);
            return r;
        }


        /// <summary>
        /// Only y is read; all other slots are 1. With (1,2,3) this gives (2,1,1,1).
        /// </summary>
        public static Vector4[] y111(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 1, 1, 1);
            return r;
        }

        /// <summary>
        /// In-place form. The loop bound comes from v, not r, so a longer r keeps its trailing
        /// elements unchanged.
        /// </summary>
        public static Vector4[] y111(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 1, 1, 1);
            return r;
        }


        /// <summary>
        /// With (4,5,6) this gives (5,1,1,4).
        /// </summary>
        public static Vector4[] y11x(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 1, 1, v[i].x);
            return r;
        }

        public static Vector4[] y11x(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 1, 1, v[i].x);
            return r;
        }


        /// <summary>
        /// y appears first and last. With (1,2,3) this gives (2,1,1,2). Like the other allocating
        /// forms, an empty input returns an empty array.
        /// </summary>
        public static Vector4[] y11y(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].y, 1, 1, v[i].y);
            return r;
        }
    }
}
