/*
 * Copies arrays of Unity Vector4 values while rearranging each element's components, so that every
 * result element takes its x from the source's w, its y from the source's x or y, and its z and w
 * from a source component or from the constant 0 or 1. Most component layouts come as a pair of
 * overloads. One allocates and returns a fresh array of v.Length. The other writes into the
 * caller's r and returns that same array, so one buffer can be reused across calls. Each method
 * walks v once by index and touches no shared state, so calls need no particular order, and v is
 * written only when the caller passes it as r.
 */
using UnityEngine;
namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Writes (w, x, 0, w) of each source element into the matching slot of r; for example a
        /// source (1, 2, 3, 4) becomes (4, 1, 0, 4). r must be non-null and at least v.Length long,
        /// or the loop throws. Slots of r past v.Length keep whatever they held before. r is never
        /// reassigned, so the ref only hands back the same array the caller passed.
        /// </summary>
        public static Vector4[] wx0w(Vector4[] v, ref Vector4[] r)
        {
            // Each new Vector4 is built wholly from v[i] before it is stored in r[i], and no other
            // index is read. Passing the same array as both v and r therefore rewrites it in
            // place, element by element, with correct results.
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, 0, v[i].w);
            return r;
        }
        /// <summary>
        /// Allocating form producing (w, x, 1, 0) per element, so (5, 6, 7, 8) becomes (8, 5, 1,
        /// 0). The result always has exactly v.Length elements. An empty v gives an empty array,
        /// and a null v throws at v.Length before anything is allocated.
        /// </summary>
        public static Vector4[] wx10(Vector4[] v)
        {
            // A new array on every call means the result never shares storage with v. Callers that
            // run this often can use the overload that takes r to avoid this allocation.
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, 1, 0);
            return r;
        }
        /// <summary>
        /// Same values as the allocating wx10, written into r. The return value is the very array
        /// passed in, so the call can be used directly as an expression or chained into another
        /// call that takes an array.
        /// </summary>
        public static Vector4[] wx10(Vector4[] v, ref Vector4[] r)
        {
            // The loop is bounded by v.Length, not r.Length. A longer r is only partly filled. A
            // shorter r throws IndexOutOfRangeException partway through, after the earlier slots
            // have already been overwritten, so r is left half-updated.
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, 1, 0);
            return r;
        }
        /// <summary>
        /// Both trailing components are the constant 1, so only the source's w and x are read and
        /// its y and z are ignored; (5, 6, 7, 8) becomes (8, 5, 1, 1).
        /// </summary>
        public static Vector4[] wx11(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, 1, 1);
            return r;
        }
        public static Vector4[] wx11(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, 1, 1);
            return r;
        }
        /// <summary>
        /// The source x is copied twice, into both the result's y and w, with 1 between them; (5,
        /// 6, 7, 8) becomes (8, 5, 1, 5).
        /// </summary>
        public static Vector4[] wx1x(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, 1, v[i].x);
            return r;
        }
        public static Vector4[] wx1x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, 1, v[i].x);
            return r;
        }
        /// <summary>
        /// Takes w, x, the constant 1, then y, so every source component except z is used; (5, 6,
        /// 7, 8) becomes (8, 5, 1, 6).
        /// </summary>
        public static Vector4[] wx1y(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, 1, v[i].y);
            return r;
        }
        public static Vector4[] wx1y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, 1, v[i].y);
            return r;
        }
        public static Vector4[] wx1z(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, 1, v[i].z);
            return r;
        }
        public static Vector4[] wx1z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, 1, v[i].z);
            return r;
        }
        /// <summary>
        /// The source w fills both the first and the last result component, with x and 1 in
        /// between; (5, 6, 7, 8) becomes (8, 5, 1, 8).
        /// </summary>
        public static Vector4[] wx1w(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, 1, v[i].w);
            return r;
        }
        public static Vector4[] wx1w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, 1, v[i].w);
            return r;
        }
        /// <summary>
        /// Gives (w, x, x, 0); (5, 6, 7, 8) becomes (8, 5, 5, 0). Components are copied as plain
        /// float values with no clamping or normalising, so NaN or infinity in a source element
        /// carries straight into the result.
        /// </summary>
        public static Vector4[] wxx0(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].x, 0);
            return r;
        }
        public static Vector4[] wxx0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].x, 0);
            return r;
        }
        public static Vector4[] wxx1(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].x, 1);
            return r;
        }
        public static Vector4[] wxx1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].x, 1);
            return r;
        }
        /// <summary>
        /// Three of the four result components come from the source x; (5, 6, 7, 8) becomes (8, 5,
        /// 5, 5). This holds for each element separately, whatever its values.
        /// </summary>
        public static Vector4[] wxxx(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].x, v[i].x);
            return r;
        }
        public static Vector4[] wxxx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].x, v[i].x);
            return r;
        }
        public static Vector4[] wxxy(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].x, v[i].y);
            return r;
        }
        public static Vector4[] wxxy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].x, v[i].y);
            return r;
        }
        /// <summary>
        /// Gives (w, x, x, z); (5, 6, 7, 8) becomes (8, 5, 5, 7). The source y is the only
        /// component not read.
        /// </summary>
        public static Vector4[] wxxz(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].x, v[i].z);
            return r;
        }
        public static Vector4[] wxxz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].x, v[i].z);
            return r;
        }
        public static Vector4[] wxxw(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].x, v[i].w);
            return r;
        }
        public static Vector4[] wxxw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].x, v[i].w);
            return r;
        }
        /// <summary>
        /// Gives (w, x, y, 0); (5, 6, 7, 8) becomes (8, 5, 6, 0). The source z is discarded, and a
        /// 0 takes the last slot.
        /// </summary>
        public static Vector4[] wxy0(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].y, 0);
            return r;
        }
        public static Vector4[] wxy0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].y, 0);
            return r;
        }
        public static Vector4[] wxy1(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].y, 1);
            return r;
        }
        public static Vector4[] wxy1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].y, 1);
            return r;
        }
        /// <summary>
        /// The source x is repeated in the last slot; (5, 6, 7, 8) becomes (8, 5, 6, 5).
        /// </summary>
        public static Vector4[] wxyx(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].y, v[i].x);
            return r;
        }
        public static Vector4[] wxyx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].y, v[i].x);
            return r;
        }
        public static Vector4[] wxyy(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].y, v[i].y);
            return r;
        }
        public static Vector4[] wxyy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].y, v[i].y);
            return r;
        }
        /// <summary>
        /// Every source component is kept and only their order changes; (5, 6, 7, 8) becomes (8, 5,
        /// 6, 7). Applying it four times brings the vector back: (8, 5, 6, 7), then (7, 8, 5, 6),
        /// then (6, 7, 8, 5), then (5, 6, 7, 8).
        /// </summary>
        public static Vector4[] wxyz(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].y, v[i].z);
            return r;
        }
        /// <summary>
        /// With r set to v, this rotates every element of the array in place. The order of steps
        /// inside each element's construction does not matter, because all four reads finish before
        /// the single store.
        /// </summary>
        public static Vector4[] wxyz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].y, v[i].z);
            return r;
        }
        public static Vector4[] wxyw(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].y, v[i].w);
            return r;
        }
        public static Vector4[] wxyw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].y, v[i].w);
            return r;
        }
        /// <summary>
        /// Gives (w, x, z, 0); (5, 6, 7, 8) becomes (8, 5, 7, 0). The source y is dropped.
        /// </summary>
        public static Vector4[] wxz0(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].z, 0);
            return r;
        }
        public static Vector4[] wxz0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].z, 0);
            return r;
        }
        public static Vector4[] wxz1(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].z, 1);
            return r;
        }
        public static Vector4[] wxz1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].z, 1);
            return r;
        }
        /// <summary>
        /// Gives (w, x, z, x), with the source x copied into both the second and the last slot; (5,
        /// 6, 7, 8) becomes (8, 5, 7, 5).
        /// </summary>
        public static Vector4[] wxzx(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].z, v[i].x);
            return r;
        }
        public static Vector4[] wxzx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].z, v[i].x);
            return r;
        }
        public static Vector4[] wxzy(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].z, v[i].y);
            return r;
        }
        public static Vector4[] wxzy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].z, v[i].y);
            return r;
        }
        public static Vector4[] wxzz(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].z, v[i].z);
            return r;
        }
        public static Vector4[] wxzz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].z, v[i].z);
            return r;
        }
        public static Vector4[] wxzw(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].z, v[i].w);
            return r;
        }
        public static Vector4[] wxzw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].z, v[i].w);
            return r;
        }
        /// <summary>
        /// The source w appears in both the first and the third slot, followed by 0; (5, 6, 7, 8)
        /// becomes (8, 5, 8, 0).
        /// </summary>
        public static Vector4[] wxw0(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].w, 0);
            return r;
        }
        public static Vector4[] wxw0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].w, 0);
            return r;
        }
        public static Vector4[] wxw1(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].w, 1);
            return r;
        }
        public static Vector4[] wxw1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].w, 1);
            return r;
        }
        /// <summary>
        /// The result repeats the pair (w, x); (5, 6, 7, 8) becomes (8, 5, 8, 5). Only two source
        /// components are read.
        /// </summary>
        public static Vector4[] wxwx(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].w, v[i].x);
            return r;
        }
        public static Vector4[] wxwx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].w, v[i].x);
            return r;
        }
        public static Vector4[] wxwy(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].w, v[i].y);
            return r;
        }
        public static Vector4[] wxwy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].w, v[i].y);
            return r;
        }
        public static Vector4[] wxwz(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].w, v[i].z);
            return r;
        }
        public static Vector4[] wxwz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].w, v[i].z);
            return r;
        }
        /// <summary>
        /// Three of the four result components come from the source w; (5, 6, 7, 8) becomes (8, 5,
        /// 8, 8).
        /// </summary>
        public static Vector4[] wxww(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].w, v[i].w);
            return r;
        }
        public static Vector4[] wxww(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].x, v[i].w, v[i].w);
            return r;
        }
        /// <summary>
        /// From here on, the second result component comes from the source y instead of x. This
        /// method gives (w, y, 0, 0), so (5, 6, 7, 8) becomes (8, 6, 0, 0).
        /// </summary>
        public static Vector4[] wy00(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 0, 0);
            return r;
        }
        public static Vector4[] wy00(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 0, 0);
            return r;
        }
        public static Vector4[] wy01(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 0, 1);
            return r;
        }
        public static Vector4[] wy01(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 0, 1);
            return r;
        }
        /// <summary>
        /// Gives (w, y, 0, x); (5, 6, 7, 8) becomes (8, 6, 0, 5). The source z is the only
        /// component left out.
        /// </summary>
        public static Vector4[] wy0x(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 0, v[i].x);
            return r;
        }
        public static Vector4[] wy0x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 0, v[i].x);
            return r;
        }
        public static Vector4[] wy0y(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 0, v[i].y);
            return r;
        }
        public static Vector4[] wy0y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 0, v[i].y);
            return r;
        }
        public static Vector4[] wy0z(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 0, v[i].z);
            return r;
        }
        public static Vector4[] wy0z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 0, v[i].z);
            return r;
        }
        public static Vector4[] wy0w(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 0, v[i].w);
            return r;
        }
        public static Vector4[] wy0w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 0, v[i].w);
            return r;
        }
        /// <summary>
        /// Gives (w, y, 1, 0); (5, 6, 7, 8) becomes (8, 6, 1, 0). Unlike wy00, the third slot is
        /// set to 1 rather than 0.
        /// </summary>
        public static Vector4[] wy10(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 1, 0);
            return r;
        }
        public static Vector4[] wy10(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 1, 0);
            return r;
        }
        public static Vector4[] wy11(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 1, 1);
            return r;
        }
        public static Vector4[] wy11(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 1, 1);
            return r;
        }
        /// <summary>
        /// Gives (w, y, 1, x); (5, 6, 7, 8) becomes (8, 6, 1, 5).
        /// </summary>
        public static Vector4[] wy1x(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 1, v[i].x);
            return r;
        }
        public static Vector4[] wy1x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 1, v[i].x);
            return r;
        }
        public static Vector4[] wy1y(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 1, v[i].y);
            return r;
        }
        public static Vector4[] wy1y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 1, v[i].y);
            return r;
        }
        public static Vector4[] wy1z(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 1, v[i].z);
            return r;
        }
        public static Vector4[] wy1z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 1, v[i].z);
            return r;
        }
        public static Vector4[] wy1w(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 1, v[i].w);
            return r;
        }
        public static Vector4[] wy1w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, 1, v[i].w);
            return r;
        }
        /// <summary>
        /// Reverses the source x and y and puts them after w, ending with 0; (5, 6, 7, 8) becomes
        /// (8, 6, 5, 0).
        /// </summary>
        public static Vector4[] wyx0(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, v[i].x, 0);
            return r;
        }
        public static Vector4[] wyx0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, v[i].x, 0);
            return r;
        }
        public static Vector4[] wyx1(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, v[i].x, 1);
            return r;
        }
        public static Vector4[] wyx1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, v[i].x, 1);
            return r;
        }
        /// <summary>
        /// Gives (w, y, x, x), with the source x in both trailing slots; (5, 6, 7, 8) becomes (8,
        /// 6, 5, 5).
        /// </summary>
        public static Vector4[] wyxx(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, v[i].x, v[i].x);
            return r;
        }
        public static Vector4[] wyxx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, v[i].x, v[i].x);
            return r;
        }
        public static Vector4[] wyxy(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, v[i].x, v[i].y);
            return r;
        }
        public static Vector4[] wyxy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, v[i].x, v[i].y);
            return r;
        }
        /// <summary>
        /// A full reordering that keeps all four source components; (5, 6, 7, 8) becomes (8, 6, 5,
        /// 7). The allocating form leaves v untouched, so the caller still holds both the old and
        /// the new values.
        /// </summary>
        public static Vector4[] wyxz(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, v[i].x, v[i].z);
            return r;
        }
        /// <summary>
        /// As with the other overloads that take r, only the first v.Length slots of r are written,
        /// and the returned reference is the caller's own array.
        /// </summary>
        public static Vector4[] wyxz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(v[i].w, v[i].y, v[i].x, v[i].z);
            return r;
        }
    }
}
