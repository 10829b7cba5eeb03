/*
 * Builds, for every element of a Vector4 array, a new Vector4 whose first two components are the
 * input's y and x, or its y twice, and whose last two are each either another input component or
 * the constant 0 or 1. The method name spells the output components in x, y, z, w order, with
 * digits standing for those constants. Most layouts come in two overloads: one allocates a fresh
 * array the length of the input and returns it, the other writes into a caller-supplied array r
 * and returns that same array. Each result element depends only on the input element at the same
 * index, so the methods share no state and can be called in any order.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

// 为序列Swizzles
namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Writes into the caller's array r instead of allocating. r must be at least v.Length
        /// long, or the loop throws IndexOutOfRangeException at the first index past r's end. Slots
        /// of r beyond v.Length keep their old values. For an element (1,2,3,4) the result is
        /// (2,1,1,0). r is never reassigned inside the method, so the caller's variable still
        /// refers to the same array afterwards.
        /// </summary>
        public static Vector4[] yx10(Vector4[] v, ref Vector4[] r)
        {
            // Each input element is read into the constructor before its result slot is assigned,
            // and only index i of v is read. Passing the same array as both v and r therefore
            // overwrites it in place without corrupting later elements.
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, 1, 0); }
            // Returning r as well as filling it lets a call be used as an expression. When v is
            // empty the loop does not run and r comes back unchanged.
            return r;
        }

        /// <summary>
        /// Allocating form: the result always has exactly v.Length elements, so an empty input
        /// gives an empty array and a null input throws at v.Length. For (1,2,3,4) each element
        /// becomes (2,1,1,1).
        /// </summary>
        public static Vector4[] yx11(Vector4[] v)
        {
            // Because a new array is created on every call, the returned array is never the input,
            // and editing it leaves v untouched. Each call costs one allocation, which the ref
            // overload avoids by reusing r.
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, 1, 1); }
            return r;
        }

        public static Vector4[] yx11(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, 1, 1); }
            return r;
        }

        /// <summary>
        /// The fourth component repeats x, so x appears twice in the result. For (5,6,7,8) the
        /// result is (6,5,1,5).
        /// </summary>
        public static Vector4[] yx1x(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, 1, v[i].x); }
            return r;
        }

        /// <summary>
        /// Same layout as the allocating yx1x, but written into r. r must be at least as long as v.
        /// </summary>
        public static Vector4[] yx1x(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, 1, v[i].x); }
            return r;
        }

        public static Vector4[] yx1y(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, 1, v[i].y); }
            return r;
        }

        public static Vector4[] yx1y(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, 1, v[i].y); }
            return r;
        }

        /// <summary>
        /// The fourth component carries z across, shifted one place later. For (1,2,3,4) the result
        /// is (2,1,1,3). w is dropped.
        /// </summary>
        public static Vector4[] yx1z(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, 1, v[i].z); }
            return r;
        }

        public static Vector4[] yx1z(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, 1, v[i].z); }
            return r;
        }

        public static Vector4[] yx1w(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, 1, v[i].w); }
            return r;
        }

        public static Vector4[] yx1w(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, 1, v[i].w); }
            return r;
        }

        /// <summary>
        /// The third component duplicates x and w is replaced by 0. For (1,2,3,4) the result is
        /// (2,1,1,0), the same as yx10 only when x happens to be 1.
        /// </summary>
        public static Vector4[] yxx0(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].x, 0); }
            return r;
        }

        public static Vector4[] yxx0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].x, 0); }
            return r;
        }

        public static Vector4[] yxx1(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].x, 1); }
            return r;
        }

        public static Vector4[] yxx1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].x, 1); }
            return r;
        }

        /// <summary>
        /// x fills three of the four slots, so the input's z and w are lost. For (1,2,3,4) the
        /// result is (2,1,1,1).
        /// </summary>
        public static Vector4[] yxxx(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].x, v[i].x); }
            return r;
        }

        public static Vector4[] yxxx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].x, v[i].x); }
            return r;
        }

        public static Vector4[] yxxy(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].x, v[i].y); }
            return r;
        }

        public static Vector4[] yxxy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].x, v[i].y); }
            return r;
        }

        public static Vector4[] yxxz(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].x, v[i].z); }
            return r;
        }

        public static Vector4[] yxxz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].x, v[i].z); }
            return r;
        }

        public static Vector4[] yxxw(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].x, v[i].w); }
            return r;
        }

        public static Vector4[] yxxw(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].x, v[i].w); }
            return r;
        }

        public static Vector4[] yxy0(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].y, 0); }
            return r;
        }

        public static Vector4[] yxy0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].y, 0); }
            return r;
        }

        public static Vector4[] yxy1(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].y, 1); }
            return r;
        }

        public static Vector4[] yxy1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].y, 1); }
            return r;
        }

        /// <summary>
        /// Repeats the swapped pair in both halves. For (1,2,3,4) the result is (2,1,2,1).
        /// </summary>
        public static Vector4[] yxyx(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].y, v[i].x); }
            return r;
        }

        public static Vector4[] yxyx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].y, v[i].x); }
            return r;
        }

        public static Vector4[] yxyy(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].y, v[i].y); }
            return r;
        }

        public static Vector4[] yxyy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].y, v[i].y); }
            return r;
        }

        public static Vector4[] yxyz(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].y, v[i].z); }
            return r;
        }

        public static Vector4[] yxyz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].y, v[i].z); }
            return r;
        }

        public static Vector4[] yxyw(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].y, v[i].w); }
            return r;
        }

        public static Vector4[] yxyw(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].y, v[i].w); }
            return r;
        }

        public static Vector4[] yxz0(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].z, 0); }
            return r;
        }

        public static Vector4[] yxz0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].z, 0); }
            return r;
        }

        public static Vector4[] yxz1(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].z, 1); }
            return r;
        }

        public static Vector4[] yxz1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].z, 1); }
            return r;
        }

        public static Vector4[] yxzx(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].z, v[i].x); }
            return r;
        }

        public static Vector4[] yxzx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].z, v[i].x); }
            return r;
        }

        public static Vector4[] yxzy(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].z, v[i].y); }
            return r;
        }

        public static Vector4[] yxzy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].z, v[i].y); }
            return r;
        }

        public static Vector4[] yxzz(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].z, v[i].z); }
            return r;
        }

        public static Vector4[] yxzz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].z, v[i].z); }
            return r;
        }

        /// <summary>
        /// Only x and y are exchanged; z and w stay in place. Applying it twice restores the input:
        /// (1,2,3,4) becomes (2,1,3,4), then (1,2,3,4) again.
        /// </summary>
        public static Vector4[] yxzw(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].z, v[i].w); }
            return r;
        }

        /// <summary>
        /// With v and r as the same array, this swaps x and y of every element in place without
        /// allocating. Because the swap is its own inverse, a second call undoes the first.
        /// </summary>
        public static Vector4[] yxzw(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].z, v[i].w); }
            return r;
        }

        public static Vector4[] yxw0(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].w, 0); }
            return r;
        }

        public static Vector4[] yxw0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].w, 0); }
            return r;
        }

        public static Vector4[] yxw1(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].w, 1); }
            return r;
        }

        public static Vector4[] yxw1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].w, 1); }
            return r;
        }

        public static Vector4[] yxwx(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].w, v[i].x); }
            return r;
        }

        public static Vector4[] yxwx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].w, v[i].x); }
            return r;
        }

        public static Vector4[] yxwy(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].w, v[i].y); }
            return r;
        }

        public static Vector4[] yxwy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].w, v[i].y); }
            return r;
        }

        public static Vector4[] yxwz(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].w, v[i].z); }
            return r;
        }

        /// <summary>
        /// Exchanges both pairs: x with y and z with w. For (1,2,3,4) the result is (2,1,4,3), and
        /// a second call gives (1,2,3,4) again.
        /// </summary>
        public static Vector4[] yxwz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].w, v[i].z); }
            return r;
        }

        public static Vector4[] yxww(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].w, v[i].w); }
            return r;
        }

        /// <summary>
        /// Both trailing slots copy w, so the input's z is discarded. For (1,2,3,4) the result is
        /// (2,1,4,4).
        /// </summary>
        public static Vector4[] yxww(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].w, v[i].w); }
            return r;
        }

        /// <summary>
        /// From here on the first two slots both hold y. x survives only if it appears in a later
        /// slot. For (1,2,3,4) the result is (2,2,0,0), discarding x, z and w.
        /// </summary>
        public static Vector4[] yy00(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 0, 0); }
            return r;
        }

        /// <summary>
        /// Ref form of yy00. Every slot of r up to v.Length is fully overwritten, so whatever r
        /// held there before has no effect on the result.
        /// </summary>
        public static Vector4[] yy00(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 0, 0); }
            return r;
        }

        public static Vector4[] yy01(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 0, 1); }
            return r;
        }

        public static Vector4[] yy01(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 0, 1); }
            return r;
        }

        /// <summary>
        /// The constant 0 sits in the third slot while x moves to the fourth. For (1,2,3,4) the
        /// result is (2,2,0,1).
        /// </summary>
        public static Vector4[] yy0x(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 0, v[i].x); }
            return r;
        }

        public static Vector4[] yy0x(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 0, v[i].x); }
            return r;
        }

        public static Vector4[] yy0y(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 0, v[i].y); }
            return r;
        }

        public static Vector4[] yy0y(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 0, v[i].y); }
            return r;
        }

        public static Vector4[] yy0z(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 0, v[i].z); }
            return r;
        }

        public static Vector4[] yy0z(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 0, v[i].z); }
            return r;
        }

        public static Vector4[] yy0w(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 0, v[i].w); }
            return r;
        }

        public static Vector4[] yy0w(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 0, v[i].w); }
            return r;
        }

        /// <summary>
        /// The constants are 1 then 0. For (1,2,3,4) the result is (2,2,1,0).
        /// </summary>
        public static Vector4[] yy10(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 1, 0); }
            return r;
        }

        public static Vector4[] yy10(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 1, 0); }
            return r;
        }

        /// <summary>
        /// Both trailing slots are the constant 1, so the result depends on y alone. For (1,2,3,4)
        /// the result is (2,2,1,1).
        /// </summary>
        public static Vector4[] yy11(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 1, 1); }
            return r;
        }

        public static Vector4[] yy11(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 1, 1); }
            return r;
        }

        public static Vector4[] yy1x(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 1, v[i].x); }
            return r;
        }

        public static Vector4[] yy1x(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 1, v[i].x); }
            return r;
        }

        public static Vector4[] yy1y(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 1, v[i].y); }
            return r;
        }

        public static Vector4[] yy1y(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 1, v[i].y); }
            return r;
        }

        public static Vector4[] yy1z(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 1, v[i].z); }
            return r;
        }

        public static Vector4[] yy1z(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 1, v[i].z); }
            return r;
        }

        /// <summary>
        /// Keeps w in its own slot after the constant 1. For (1,2,3,4) the result is (2,2,1,4).
        /// </summary>
        public static Vector4[] yy1w(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 1, v[i].w); }
            return r;
        }

        public static Vector4[] yy1w(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, 1, v[i].w); }
            return r;
        }

        /// <summary>
        /// x reappears in the third slot and w becomes 0. For (1,2,3,4) the result is (2,2,1,0).
        /// </summary>
        public static Vector4[] yyx0(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, v[i].x, 0); }
            return r;
        }

        public static Vector4[] yyx0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, v[i].x, 0); }
            return r;
        }

        public static Vector4[] yyx1(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, v[i].x, 1); }
            return r;
        }

        public static Vector4[] yyx1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, v[i].x, 1); }
            return r;
        }

        /// <summary>
        /// y fills the first half and x the second. For (1,2,3,4) the result is (2,2,1,1), which
        /// coincides with yy11 only because x is 1 here.
        /// </summary>
        public static Vector4[] yyxx(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, v[i].x, v[i].x); }
            return r;
        }

        public static Vector4[] yyxx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, v[i].x, v[i].x); }
            return r;
        }

        public static Vector4[] yyxy(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, v[i].x, v[i].y); }
            return r;
        }

        public static Vector4[] yyxy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, v[i].x, v[i].y); }
            return r;
        }

        /// <summary>
        /// Carries z across one slot later, after x. For (1,2,3,4) the result is (2,2,1,3), and w
        /// is dropped.
        /// </summary>
        public static Vector4[] yyxz(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, v[i].x, v[i].z); }
            return r;
        }

        public static Vector4[] yyxz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, v[i].x, v[i].z); }
            return r;
        }

        /// <summary>
        /// Keeps w in place, puts x third, and replaces the input's x and z with y in the first two
        /// slots. For (1,2,3,4) the result is (2,2,1,4).
        /// </summary>
        public static Vector4[] yyxw(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, v[i].x, v[i].w); }
            return r;
        }

        /// <summary>
        /// Ref form of yyxw. As with every ref overload here, r must hold at least v.Length
        /// elements, and the same array r is returned.
        /// </summary>
        public static Vector4[] yyxw(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].y, v[i].x, v[i].w); }
            return r;
        }
    }
}
