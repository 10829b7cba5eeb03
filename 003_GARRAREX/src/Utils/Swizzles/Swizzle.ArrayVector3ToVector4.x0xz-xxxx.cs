/*
 * Expands each Vector3 of an array into a Vector4 whose four slots are filled, in the order the
 * method name spells, with the source's x, y or z or with the constant 0 or 1; in every method
 * here the first slot is the source x. Most patterns come in two forms: one allocates and returns
 * a new array, and one writes into a caller-supplied array passed by ref and returns that same
 * array. The methods share no state and do not call one another, so their order does not matter.
 * Element i of the output is always built from element i of the input alone.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Builds a new array of the same length as v, where element i becomes (v[i].x, 0, v[i].x,
        /// v[i].z), so y is dropped and x fills two slots. For example (2, 5, 7) becomes (2, 0, 2,
        /// 7). An empty input gives an empty output, and a null v throws NullReferenceException
        /// when v.Length is read.
        /// </summary>
        public static Vector4[] x0xz(Vector3[] v)
        {
            // Sizing r from v.Length keeps indices one to one, so the loop can write r[i] without
            // a bounds check of its own.
            var r = new Vector4[v.Length];
            // The loop stops at v.Length, so the input's length alone decides how many elements
            // are produced.
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].x, v[i].z);
            return r;
        }

        /// <summary>
        /// Writes into the caller's r instead of allocating. r must hold at least v.Length
        /// elements, or the write at index r.Length throws IndexOutOfRangeException after the
        /// earlier elements are already overwritten. Slots of r past v.Length keep their old
        /// values. If v is empty, r is returned unchanged, even when it is null.
        /// </summary>
        public static Vector4[] x0xz(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].x, v[i].z);
            // This is the same array reference that came in through the ref parameter, so the
            // return value is only a convenience for chaining or assignment.
            return r;
        }

        /// <summary>
        /// Keeps x and y in slots one and three and zeroes slots two and four, so z has no effect.
        /// For example (2, 5, 7) becomes (2, 0, 5, 0).
        /// </summary>
        public static Vector4[] x0y0(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].y, 0);
            return r;
        }

        /// <summary>
        /// Same mapping as the allocating x0y0, filling r from index 0 to v.Length - 1 under the
        /// same length precondition on r.
        /// </summary>
        public static Vector4[] x0y0(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].y, 0);
            return r;
        }

        /// <summary>
        /// Like x0y0, but w is the constant 1 rather than 0. For example (2, 5, 7) becomes (2, 0,
        /// 5, 1). The integer literals 0 and 1 are converted implicitly to float by the Vector4
        /// constructor.
        /// </summary>
        public static Vector4[] x0y1(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].y, 1);
            return r;
        }

        public static Vector4[] x0y1(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].y, 1);
            return r;
        }

        /// <summary>
        /// Copies x into both the first and last slots with y in the third. For example (2, 5, 7)
        /// becomes (2, 0, 5, 2).
        /// </summary>
        public static Vector4[] x0yx(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].y, v[i].x);
            return r;
        }

        public static Vector4[] x0yx(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].y, v[i].x);
            return r;
        }

        /// <summary>
        /// y fills both of the last two slots. For example (2, 5, 7) becomes (2, 0, 5, 5).
        /// </summary>
        public static Vector4[] x0yy(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].y, v[i].y);
            return r;
        }

        public static Vector4[] x0yy(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].y, v[i].y);
            return r;
        }

        /// <summary>
        /// Keeps all three source components in their order and inserts a zero as the second slot,
        /// so z moves to w. For example (2, 5, 7) becomes (2, 0, 5, 7).
        /// </summary>
        public static Vector4[] x0yz(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].y, v[i].z);
            return r;
        }

        /// <summary>
        /// Fills the caller's array with the x0yz mapping. Reusing one r across repeated calls
        /// avoids a new allocation on each call, as long as r stays at least as long as v.
        /// </summary>
        public static Vector4[] x0yz(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].y, v[i].z);
            return r;
        }

        /// <summary>
        /// Keeps only x and z, putting z in the third slot and zeros in slots two and four. For
        /// example (2, 5, 7) becomes (2, 0, 7, 0).
        /// </summary>
        public static Vector4[] x0z0(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].z, 0);
            return r;
        }

        public static Vector4[] x0z0(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].z, 0);
            return r;
        }

        /// <summary>
        /// Same as x0z0, but with 1 in w. For example (2, 5, 7) becomes (2, 0, 7, 1).
        /// </summary>
        public static Vector4[] x0z1(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].z, 1);
            return r;
        }

        public static Vector4[] x0z1(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].z, 1);
            return r;
        }

        /// <summary>
        /// z goes to the third slot and x is repeated in w. For example (2, 5, 7) becomes (2, 0, 7,
        /// 2).
        /// </summary>
        public static Vector4[] x0zx(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].z, v[i].x);
            return r;
        }

        public static Vector4[] x0zx(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].z, v[i].x);
            return r;
        }

        /// <summary>
        /// Puts z before y, so the last two source components come out in reverse order. For
        /// example (2, 5, 7) becomes (2, 0, 7, 5).
        /// </summary>
        public static Vector4[] x0zy(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].z, v[i].y);
            return r;
        }

        public static Vector4[] x0zy(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].z, v[i].y);
            return r;
        }

        /// <summary>
        /// Duplicates z into the last two slots and discards y. For example (2, 5, 7) becomes (2,
        /// 0, 7, 7).
        /// </summary>
        public static Vector4[] x0zz(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].z, v[i].z);
            return r;
        }

        /// <summary>
        /// Fills r with the x0zz mapping. Only indices below v.Length are touched, so a longer r
        /// keeps its tail.
        /// </summary>
        public static Vector4[] x0zz(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 0, v[i].z, v[i].z);
            return r;
        }

        /// <summary>
        /// Reads only x from each source, so two inputs that differ only in y or z give equal
        /// outputs. For example (2, 5, 7) becomes (2, 1, 0, 0).
        /// </summary>
        public static Vector4[] x100(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 0, 0);
            return r;
        }

        public static Vector4[] x100(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 0, 0);
            return r;
        }

        /// <summary>
        /// Reads only x, with the constants 1, 0, 1 after it. For example (2, 5, 7) becomes (2, 1,
        /// 0, 1).
        /// </summary>
        public static Vector4[] x101(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 0, 1);
            return r;
        }

        public static Vector4[] x101(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 0, 1);
            return r;
        }

        /// <summary>
        /// x appears in both the first and last slots around the constants 1 and 0. For example (2,
        /// 5, 7) becomes (2, 1, 0, 2).
        /// </summary>
        public static Vector4[] x10x(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 0, v[i].x);
            return r;
        }

        public static Vector4[] x10x(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 0, v[i].x);
            return r;
        }

        /// <summary>
        /// Source y lands in w after the constants. For example (2, 5, 7) becomes (2, 1, 0, 5).
        /// </summary>
        public static Vector4[] x10y(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 0, v[i].y);
            return r;
        }

        public static Vector4[] x10y(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 0, v[i].y);
            return r;
        }

        /// <summary>
        /// Source z lands in w and y is discarded. For example (2, 5, 7) becomes (2, 1, 0, 7).
        /// </summary>
        public static Vector4[] x10z(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 0, v[i].z);
            return r;
        }

        public static Vector4[] x10z(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 0, v[i].z);
            return r;
        }

        /// <summary>
        /// Only x comes from the input. For example (2, 5, 7) becomes (2, 1, 1, 0).
        /// </summary>
        public static Vector4[] x110(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 1, 0);
            return r;
        }

        public static Vector4[] x110(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 1, 0);
            return r;
        }

        /// <summary>
        /// x followed by three ones. For example (2, 5, 7) becomes (2, 1, 1, 1).
        /// </summary>
        public static Vector4[] x111(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 1, 1);
            return r;
        }

        /// <summary>
        /// Fills r with the x111 mapping. Because slots two to four are constants, only x varies
        /// between the written elements.
        /// </summary>
        public static Vector4[] x111(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 1, 1);
            return r;
        }

        public static Vector4[] x11x(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 1, v[i].x);
            return r;
        }

        public static Vector4[] x11x(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 1, v[i].x);
            return r;
        }

        /// <summary>
        /// The constant 1 sits in slots two and three and y goes to w. For example (2, 5, 7)
        /// becomes (2, 1, 1, 5).
        /// </summary>
        public static Vector4[] x11y(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 1, v[i].y);
            return r;
        }

        public static Vector4[] x11y(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 1, v[i].y);
            return r;
        }

        public static Vector4[] x11z(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 1, v[i].z);
            return r;
        }

        public static Vector4[] x11z(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, 1, v[i].z);
            return r;
        }

        /// <summary>
        /// x fills slots one and three around a 1, and w is 0. For example (2, 5, 7) becomes (2, 1,
        /// 2, 0).
        /// </summary>
        public static Vector4[] x1x0(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].x, 0);
            return r;
        }

        public static Vector4[] x1x0(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].x, 0);
            return r;
        }

        public static Vector4[] x1x1(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].x, 1);
            return r;
        }

        public static Vector4[] x1x1(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].x, 1);
            return r;
        }

        /// <summary>
        /// x fills three slots and the second slot is 1. For example (2, 5, 7) becomes (2, 1, 2,
        /// 2).
        /// </summary>
        public static Vector4[] x1xx(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].x, v[i].x);
            return r;
        }

        public static Vector4[] x1xx(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].x, v[i].x);
            return r;
        }

        public static Vector4[] x1xy(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].x, v[i].y);
            return r;
        }

        public static Vector4[] x1xy(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].x, v[i].y);
            return r;
        }

        /// <summary>
        /// Repeats x in the third slot and keeps z in w, dropping y. For example (2, 5, 7) becomes
        /// (2, 1, 2, 7).
        /// </summary>
        public static Vector4[] x1xz(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].x, v[i].z);
            return r;
        }

        public static Vector4[] x1xz(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].x, v[i].z);
            return r;
        }

        public static Vector4[] x1y0(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].y, 0);
            return r;
        }

        public static Vector4[] x1y0(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].y, 0);
            return r;
        }

        /// <summary>
        /// y goes to the third slot, with 1 in both the second and fourth. For example (2, 5, 7)
        /// becomes (2, 1, 5, 1).
        /// </summary>
        public static Vector4[] x1y1(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].y, 1);
            return r;
        }

        public static Vector4[] x1y1(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].y, 1);
            return r;
        }

        public static Vector4[] x1yx(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].y, v[i].x);
            return r;
        }

        public static Vector4[] x1yx(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].y, v[i].x);
            return r;
        }

        public static Vector4[] x1yy(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].y, v[i].y);
            return r;
        }

        public static Vector4[] x1yy(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].y, v[i].y);
            return r;
        }

        /// <summary>
        /// Keeps all three components in their order and inserts the constant 1 as the second slot.
        /// For example (2, 5, 7) becomes (2, 1, 5, 7).
        /// </summary>
        public static Vector4[] x1yz(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].y, v[i].z);
            return r;
        }

        /// <summary>
        /// Fills r with the x1yz mapping. r must be non-null with at least v.Length elements unless
        /// v is empty.
        /// </summary>
        public static Vector4[] x1yz(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].y, v[i].z);
            return r;
        }

        public static Vector4[] x1z0(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].z, 0);
            return r;
        }

        public static Vector4[] x1z0(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].z, 0);
            return r;
        }

        /// <summary>
        /// z goes to the third slot between two ones. For example (2, 5, 7) becomes (2, 1, 7, 1).
        /// </summary>
        public static Vector4[] x1z1(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].z, 1);
            return r;
        }

        public static Vector4[] x1z1(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].z, 1);
            return r;
        }

        public static Vector4[] x1zx(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].z, v[i].x);
            return r;
        }

        public static Vector4[] x1zx(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].z, v[i].x);
            return r;
        }

        /// <summary>
        /// The last two slots take z then y, which reverses their source order. For example (2, 5,
        /// 7) becomes (2, 1, 7, 5).
        /// </summary>
        public static Vector4[] x1zy(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].z, v[i].y);
            return r;
        }

        public static Vector4[] x1zy(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].z, v[i].y);
            return r;
        }

        public static Vector4[] x1zz(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].z, v[i].z);
            return r;
        }

        public static Vector4[] x1zz(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, 1, v[i].z, v[i].z);
            return r;
        }

        /// <summary>
        /// Copies x into the first two slots and zeroes the rest. For example (2, 5, 7) becomes (2,
        /// 2, 0, 0).
        /// </summary>
        public static Vector4[] xx00(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 0, 0);
            return r;
        }

        public static Vector4[] xx00(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 0, 0);
            return r;
        }

        public static Vector4[] xx01(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 0, 1);
            return r;
        }

        public static Vector4[] xx01(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 0, 1);
            return r;
        }

        public static Vector4[] xx0x(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 0, v[i].x);
            return r;
        }

        public static Vector4[] xx0x(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 0, v[i].x);
            return r;
        }

        /// <summary>
        /// Doubled x, then a 0, then y in w. For example (2, 5, 7) becomes (2, 2, 0, 5).
        /// </summary>
        public static Vector4[] xx0y(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 0, v[i].y);
            return r;
        }

        public static Vector4[] xx0y(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 0, v[i].y);
            return r;
        }

        public static Vector4[] xx0z(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 0, v[i].z);
            return r;
        }

        public static Vector4[] xx0z(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 0, v[i].z);
            return r;
        }

        public static Vector4[] xx10(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 1, 0);
            return r;
        }

        public static Vector4[] xx10(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 1, 0);
            return r;
        }

        /// <summary>
        /// Doubled x followed by two ones. For example (2, 5, 7) becomes (2, 2, 1, 1).
        /// </summary>
        public static Vector4[] xx11(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 1, 1);
            return r;
        }

        public static Vector4[] xx11(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 1, 1);
            return r;
        }

        public static Vector4[] xx1x(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 1, v[i].x);
            return r;
        }

        public static Vector4[] xx1x(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 1, v[i].x);
            return r;
        }

        public static Vector4[] xx1y(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 1, v[i].y);
            return r;
        }

        public static Vector4[] xx1y(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 1, v[i].y);
            return r;
        }

        /// <summary>
        /// Doubled x, then a 1, then z in w. For example (2, 5, 7) becomes (2, 2, 1, 7).
        /// </summary>
        public static Vector4[] xx1z(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 1, v[i].z);
            return r;
        }

        public static Vector4[] xx1z(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, 1, v[i].z);
            return r;
        }

        /// <summary>
        /// x is copied into the first three slots and w is 0. For example (2, 5, 7) becomes (2, 2,
        /// 2, 0).
        /// </summary>
        public static Vector4[] xxx0(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, v[i].x, 0);
            return r;
        }

        public static Vector4[] xxx0(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, v[i].x, 0);
            return r;
        }

        /// <summary>
        /// Same as xxx0, but w is 1. For example (2, 5, 7) becomes (2, 2, 2, 1).
        /// </summary>
        public static Vector4[] xxx1(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, v[i].x, 1);
            return r;
        }

        /// <summary>
        /// Fills r with the xxx1 mapping. Elements of r at or beyond v.Length are left as they
        /// were.
        /// </summary>
        public static Vector4[] xxx1(Vector3[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, v[i].x, 1);
            return r;
        }

        /// <summary>
        /// Broadcasts x to all four slots, so y and z have no effect. For example (2, 5, 7) becomes
        /// (2, 2, 2, 2). The result has the same length as v and is newly allocated on each call.
        /// </summary>
        public static Vector4[] xxxx(Vector3[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; ++i) 
                r[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].x);
            return r;
        }
    }
}
