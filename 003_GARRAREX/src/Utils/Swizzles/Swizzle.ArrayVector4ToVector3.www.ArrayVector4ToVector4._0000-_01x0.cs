/*
 * Builds new Vector4 or Vector3 arrays from a Vector4 array, with one output element for each
 * input element. Each output component is either a fixed 0 or 1 or a copy of the input's x, y, z
 * or w. Apart from www, every shape comes in two overloads. One allocates a fresh array of
 * v.Length elements; the other fills an array the caller passes by ref and returns that same
 * array, so storage can be reused. No state is shared between methods and no call order is
 * required: each method reads only v and writes only its own result array.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Fills r with three copies of each input's w, so an input of (1, 2, 3, 4) becomes (4, 4,
        /// 4). Only the ref form exists for this shape. r must already hold at least v.Length
        /// elements, because the loop indexes r by positions of v and never checks or resizes r.
        /// </summary>
        public static Vector3[] www(Vector4[] v, ref Vector3[] r)
        {
            // The loop bound comes from v, not r. If r is shorter, the write at index r.Length
            // throws IndexOutOfRangeException partway through, and the earlier slots stay
            // overwritten. If r is longer, its tail keeps whatever values it had. A null v throws
            // on v.Length before anything is written.
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector3(v[i].w, v[i].w, v[i].w); }
            return r;
        }
        /// <summary>
        /// Produces one all-zero vector per input element. The contents of v are never read, so
        /// only its length matters, and an empty input gives an empty result.
        /// </summary>
        public static Vector4[] _0000(Vector4[] v)
        {
            // A new array is allocated on every call, so the result never shares storage with v or
            // with any earlier result.
            Vector4[] r = new Vector4[v.Length];
            // Vector4 is a value type, so each slot holds its own copy; changing one element of
            // the result later leaves every other element as it was.
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 0f, 0f); }
            return r;
        }
        /// <summary>
        /// Ref form of the all-zero fill. It overwrites the first v.Length slots of r with (0, 0,
        /// 0, 0) and returns the same array instance it was given, because r itself is never
        /// reassigned inside the method.
        /// </summary>
        public static Vector4[] _0000(Vector4[] v, ref Vector4[] r)
        {
            // With an empty v the loop body never runs, so even a null r comes back as is without
            // an exception. With a non-empty v, a null r throws NullReferenceException at the
            // first write.
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 0f, 0f); }
            return r;
        }
        /// <summary>
        /// Each output is the constant (0, 0, 0, 1), whatever the input values are; three inputs
        /// give three copies of (0, 0, 0, 1).
        /// </summary>
        public static Vector4[] _0001(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 0f, 1f); }
            return r;
        }
        /// <summary>
        /// Nothing from r's previous contents is read, so calling this twice with the same r leaves
        /// identical contents after each call.
        /// </summary>
        public static Vector4[] _0001(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 0f, 1f); }
            return r;
        }
        /// <summary>
        /// The first shape whose output depends on v: w receives the input's x while x, y and z are
        /// zero, so (5, 6, 7, 8) becomes (0, 0, 0, 5).
        /// </summary>
        public static Vector4[] _000x(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            // The loop reads only v[i] to build r[i], so element order is preserved: output index
            // i always comes from input index i.
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 0f, v[i].x); }
            return r;
        }
        /// <summary>
        /// Passing the same array as both v and r gives the expected result here and in every other
        /// method. Element i is read into the new Vector4 before r[i] is assigned, and no other
        /// index is touched. In place, (5, 6, 7, 8) turns into (0, 0, 0, 5).
        /// </summary>
        public static Vector4[] _000x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 0f, v[i].x); }
            return r;
        }
        /// <summary>
        /// y goes to w and the rest are zero: (5, 6, 7, 8) gives (0, 0, 0, 6).
        /// </summary>
        public static Vector4[] _000y(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 0f, v[i].y); }
            return r;
        }
        public static Vector4[] _000y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 0f, v[i].y); }
            return r;
        }
        /// <summary>
        /// z goes to w: (5, 6, 7, 8) gives (0, 0, 0, 7).
        /// </summary>
        public static Vector4[] _000z(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 0f, v[i].z); }
            return r;
        }
        public static Vector4[] _000z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 0f, v[i].z); }
            return r;
        }
        /// <summary>
        /// w stays in w and the other three are cleared: (5, 6, 7, 8) gives (0, 0, 0, 8). Among the
        /// four methods that zero x, y and z and copy one input component into w, only this one
        /// keeps that component in its own slot.
        /// </summary>
        public static Vector4[] _000w(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 0f, v[i].w); }
            return r;
        }
        public static Vector4[] _000w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 0f, v[i].w); }
            return r;
        }
        /// <summary>
        /// Constant (0, 0, 1, 0) per element; as with the other constant shapes, v contributes only
        /// its length.
        /// </summary>
        public static Vector4[] _0010(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 1f, 0f); }
            return r;
        }
        public static Vector4[] _0010(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 1f, 0f); }
            return r;
        }
        /// <summary>
        /// Constant (0, 0, 1, 1) per element, independent of v's values.
        /// </summary>
        public static Vector4[] _0011(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 1f, 1f); }
            return r;
        }
        public static Vector4[] _0011(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 1f, 1f); }
            return r;
        }
        /// <summary>
        /// z is fixed at 1 and w takes the input's x: (5, 6, 7, 8) gives (0, 0, 1, 5).
        /// </summary>
        public static Vector4[] _001x(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 1f, v[i].x); }
            return r;
        }
        public static Vector4[] _001x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 1f, v[i].x); }
            return r;
        }
        public static Vector4[] _001y(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 1f, v[i].y); }
            return r;
        }
        public static Vector4[] _001y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 1f, v[i].y); }
            return r;
        }
        public static Vector4[] _001z(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 1f, v[i].z); }
            return r;
        }
        public static Vector4[] _001z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 1f, v[i].z); }
            return r;
        }
        /// <summary>
        /// z is fixed at 1 and w keeps the input's w: (5, 6, 7, 8) gives (0, 0, 1, 8).
        /// </summary>
        public static Vector4[] _001w(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 1f, v[i].w); }
            return r;
        }
        public static Vector4[] _001w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, 1f, v[i].w); }
            return r;
        }
        /// <summary>
        /// The input's x moves into output z and w is zeroed: (5, 6, 7, 8) gives (0, 0, 5, 0).
        /// </summary>
        public static Vector4[] _00x0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].x, 0f); }
            return r;
        }
        public static Vector4[] _00x0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].x, 0f); }
            return r;
        }
        /// <summary>
        /// x moves into z and w is fixed at 1: (5, 6, 7, 8) gives (0, 0, 5, 1).
        /// </summary>
        public static Vector4[] _00x1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].x, 1f); }
            return r;
        }
        public static Vector4[] _00x1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].x, 1f); }
            return r;
        }
        /// <summary>
        /// One input component is written twice: x fills both z and w, so (5, 6, 7, 8) gives (0, 0,
        /// 5, 5).
        /// </summary>
        public static Vector4[] _00xx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].x, v[i].x); }
            return r;
        }
        public static Vector4[] _00xx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].x, v[i].x); }
            return r;
        }
        /// <summary>
        /// The input's first two components shift into the last two slots: (5, 6, 7, 8) gives (0,
        /// 0, 5, 6).
        /// </summary>
        public static Vector4[] _00xy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].x, v[i].y); }
            return r;
        }
        /// <summary>
        /// Applied in place with v and r the same array, each element (5, 6, 7, 8) becomes (0, 0,
        /// 5, 6). Later elements still see their own original values, since only index i is read
        /// for slot i.
        /// </summary>
        public static Vector4[] _00xy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].x, v[i].y); }
            return r;
        }
        public static Vector4[] _00xz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].x, v[i].z); }
            return r;
        }
        public static Vector4[] _00xz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].x, v[i].z); }
            return r;
        }
        public static Vector4[] _00xw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].x, v[i].w); }
            return r;
        }
        public static Vector4[] _00xw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].x, v[i].w); }
            return r;
        }
        public static Vector4[] _00y0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].y, 0f); }
            return r;
        }
        public static Vector4[] _00y0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].y, 0f); }
            return r;
        }
        public static Vector4[] _00y1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].y, 1f); }
            return r;
        }
        public static Vector4[] _00y1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].y, 1f); }
            return r;
        }
        /// <summary>
        /// The order is reversed: y goes to z and x goes to w, so (5, 6, 7, 8) gives (0, 0, 6, 5).
        /// </summary>
        public static Vector4[] _00yx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].y, v[i].x); }
            return r;
        }
        public static Vector4[] _00yx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].y, v[i].x); }
            return r;
        }
        /// <summary>
        /// y fills both z and w: (5, 6, 7, 8) gives (0, 0, 6, 6).
        /// </summary>
        public static Vector4[] _00yy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].y, v[i].y); }
            return r;
        }
        public static Vector4[] _00yy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].y, v[i].y); }
            return r;
        }
        public static Vector4[] _00yz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].y, v[i].z); }
            return r;
        }
        public static Vector4[] _00yz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].y, v[i].z); }
            return r;
        }
        public static Vector4[] _00yw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].y, v[i].w); }
            return r;
        }
        public static Vector4[] _00yw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].y, v[i].w); }
            return r;
        }
        /// <summary>
        /// z stays in z while every other slot is cleared: (5, 6, 7, 8) gives (0, 0, 7, 0).
        /// </summary>
        public static Vector4[] _00z0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].z, 0f); }
            return r;
        }
        public static Vector4[] _00z0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].z, 0f); }
            return r;
        }
        public static Vector4[] _00z1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].z, 1f); }
            return r;
        }
        public static Vector4[] _00z1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].z, 1f); }
            return r;
        }
        /// <summary>
        /// z goes to z and x goes to w: (5, 6, 7, 8) gives (0, 0, 7, 5).
        /// </summary>
        public static Vector4[] _00zx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].z, v[i].x); }
            return r;
        }
        public static Vector4[] _00zx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].z, v[i].x); }
            return r;
        }
        public static Vector4[] _00zy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].z, v[i].y); }
            return r;
        }
        public static Vector4[] _00zy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].z, v[i].y); }
            return r;
        }
        /// <summary>
        /// z fills both z and w: (5, 6, 7, 8) gives (0, 0, 7, 7).
        /// </summary>
        public static Vector4[] _00zz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].z, v[i].z); }
            return r;
        }
        public static Vector4[] _00zz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].z, v[i].z); }
            return r;
        }
        /// <summary>
        /// z and w keep their positions while x and y are cleared: (5, 6, 7, 8) gives (0, 0, 7, 8).
        /// Applied in place, this zeroes only the first two components of every element.
        /// </summary>
        public static Vector4[] _00zw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].z, v[i].w); }
            return r;
        }
        public static Vector4[] _00zw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].z, v[i].w); }
            return r;
        }
        /// <summary>
        /// w moves into z and w is zeroed: (5, 6, 7, 8) gives (0, 0, 8, 0).
        /// </summary>
        public static Vector4[] _00w0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].w, 0f); }
            return r;
        }
        public static Vector4[] _00w0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].w, 0f); }
            return r;
        }
        public static Vector4[] _00w1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].w, 1f); }
            return r;
        }
        public static Vector4[] _00w1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].w, 1f); }
            return r;
        }
        /// <summary>
        /// w goes to z and x goes to w: (5, 6, 7, 8) gives (0, 0, 8, 5).
        /// </summary>
        public static Vector4[] _00wx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].w, v[i].x); }
            return r;
        }
        public static Vector4[] _00wx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].w, v[i].x); }
            return r;
        }
        public static Vector4[] _00wy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].w, v[i].y); }
            return r;
        }
        public static Vector4[] _00wy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].w, v[i].y); }
            return r;
        }
        public static Vector4[] _00wz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].w, v[i].z); }
            return r;
        }
        public static Vector4[] _00wz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].w, v[i].z); }
            return r;
        }
        /// <summary>
        /// w fills both z and w: (5, 6, 7, 8) gives (0, 0, 8, 8).
        /// </summary>
        public static Vector4[] _00ww(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].w, v[i].w); }
            return r;
        }
        public static Vector4[] _00ww(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 0f, v[i].w, v[i].w); }
            return r;
        }
        /// <summary>
        /// Constant (0, 1, 0, 0) per element; here y is the fixed 1 and the input values are
        /// ignored.
        /// </summary>
        public static Vector4[] _0100(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 0f, 0f); }
            return r;
        }
        public static Vector4[] _0100(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 0f, 0f); }
            return r;
        }
        public static Vector4[] _0101(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 0f, 1f); }
            return r;
        }
        public static Vector4[] _0101(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 0f, 1f); }
            return r;
        }
        /// <summary>
        /// y is fixed at 1 and w takes the input's x: (5, 6, 7, 8) gives (0, 1, 0, 5).
        /// </summary>
        public static Vector4[] _010x(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 0f, v[i].x); }
            return r;
        }
        public static Vector4[] _010x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 0f, v[i].x); }
            return r;
        }
        public static Vector4[] _010y(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 0f, v[i].y); }
            return r;
        }
        public static Vector4[] _010y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 0f, v[i].y); }
            return r;
        }
        public static Vector4[] _010z(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 0f, v[i].z); }
            return r;
        }
        public static Vector4[] _010z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 0f, v[i].z); }
            return r;
        }
        public static Vector4[] _010w(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 0f, v[i].w); }
            return r;
        }
        public static Vector4[] _010w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 0f, v[i].w); }
            return r;
        }
        /// <summary>
        /// Constant (0, 1, 1, 0) per element; only v.Length affects the result.
        /// </summary>
        public static Vector4[] _0110(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 1f, 0f); }
            return r;
        }
        public static Vector4[] _0110(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 1f, 0f); }
            return r;
        }
        /// <summary>
        /// Constant (0, 1, 1, 1) per element; three inputs give three such vectors.
        /// </summary>
        public static Vector4[] _0111(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 1f, 1f); }
            return r;
        }
        public static Vector4[] _0111(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 1f, 1f); }
            return r;
        }
        /// <summary>
        /// y and z are fixed at 1 and w takes the input's x: (5, 6, 7, 8) gives (0, 1, 1, 5).
        /// </summary>
        public static Vector4[] _011x(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 1f, v[i].x); }
            return r;
        }
        public static Vector4[] _011x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 1f, v[i].x); }
            return r;
        }
        public static Vector4[] _011y(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 1f, v[i].y); }
            return r;
        }
        public static Vector4[] _011y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 1f, v[i].y); }
            return r;
        }
        public static Vector4[] _011z(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 1f, v[i].z); }
            return r;
        }
        public static Vector4[] _011z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 1f, v[i].z); }
            return r;
        }
        public static Vector4[] _011w(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 1f, v[i].w); }
            return r;
        }
        public static Vector4[] _011w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, 1f, v[i].w); }
            return r;
        }
        /// <summary>
        /// y is fixed at 1 and the input's x moves into z: (5, 6, 7, 8) gives (0, 1, 5, 0).
        /// </summary>
        public static Vector4[] _01x0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, v[i].x, 0f); }
            return r;
        }
        /// <summary>
        /// Ref form of the same mapping. The returned reference is the r the caller passed in, so
        /// the return value and the caller's variable refer to one array.
        /// </summary>
        public static Vector4[] _01x0(Vector4[] v, ref Vector4[] r)
        {
            // Components are copied without clamping or conversion, so a NaN or infinity in v[i].x
            // appears unchanged in the output's z.
            for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(0f, 1f, v[i].x, 0f); }
            return r;
        }
    }
}
