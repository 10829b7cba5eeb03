/*
 * Expands arrays of Unity Vector3 values into arrays of Vector4 values, one element at a time. For
 * every method here, the first output component is the constant 1, and each remaining component is
 * either a constant 0 or 1 or a copy of the source's x, y or z. In every method, the letters after
 * the underscore list the four output components in the order the code builds them. Most shapes
 * come in two overloads: one allocates a fresh array sized to the input, and the other writes into
 * a caller-supplied array and returns that same array. No state is shared between calls, and each
 * output element depends only on the input element at the same index.
 */
using UnityEngine;
namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Allocating overload. It sizes the result from v.Length, so an empty input gives an empty
        /// array and a null input throws when Length is read. For example, (2, 3, 4) becomes (1, 1,
        /// 3, 2): the y and x components are copied in reversed order and z is dropped.
        /// </summary>
        public static Vector4[] _11yx(Vector3[] v)
        {
            // A new array is allocated on every call. Callers that run this repeatedly can avoid
            // the allocation by using the overload below with a reused buffer.
            Vector4[] ret = new Vector4[v.Length];
            // The integer literals 1 are converted to 1f exactly. Copied components pass through
            // unchanged, including NaN and infinities, because no arithmetic is applied.
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,1,v[i].y,v[i].x);
            return ret;
        }
        /// <summary>
        /// Buffer overload. The loop bound comes from v, not r, so r must have at least v.Length
        /// elements. If r is shorter, an IndexOutOfRangeException is thrown after the earlier slots
        /// have already been overwritten. If r is longer, the slots past v.Length keep their old
        /// contents. The method never reassigns r, so the returned reference is the same array the
        /// caller passed, which allows the call to be used inline.
        /// </summary>
        public static Vector4[] _11yx(Vector3[] v,ref Vector4[] r)
        {
            // Each slot is replaced by a whole new Vector4, so whatever r held at that index has
            // no effect on the result. Because v and r have different element types, they can
            // never be the same array, so a write to r cannot disturb input that has not been read
            // yet.
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,1,v[i].y,v[i].x);
            return r;
        }
        /// <summary>
        /// Duplicates y into both trailing slots: (2, 3, 4) becomes (1, 1, 3, 3). The x and z
        /// components are never read.
        /// </summary>
        public static Vector4[] _11yy(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,1,v[i].y,v[i].y);
            return ret;
        }
        /// <summary>
        /// Same element rule as the allocating form above, written into the caller's buffer. The
        /// length rules described for the first buffer overload apply here unchanged.
        /// </summary>
        public static Vector4[] _11yy(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,1,v[i].y,v[i].y);
            return r;
        }
        /// <summary>
        /// Copies y and z in their original order after two constant 1s: (2, 3, 4) becomes (1, 1,
        /// 3, 4). Only x is discarded.
        /// </summary>
        public static Vector4[] _11yz(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,1,v[i].y,v[i].z);
            return ret;
        }
        public static Vector4[] _11yz(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,1,v[i].y,v[i].z);
            return r;
        }
        /// <summary>
        /// The last component is the constant 0, so only z carries input data: (2, 3, 4) becomes
        /// (1, 1, 4, 0).
        /// </summary>
        public static Vector4[] _11z0(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,1,v[i].z,0);
            return ret;
        }
        public static Vector4[] _11z0(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,1,v[i].z,0);
            return r;
        }
        /// <summary>
        /// Differs from the method above only in the constant last component, which is 1: (2, 3, 4)
        /// becomes (1, 1, 4, 1).
        /// </summary>
        public static Vector4[] _11z1(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,1,v[i].z,1);
            return ret;
        }
        public static Vector4[] _11z1(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,1,v[i].z,1);
            return r;
        }
        /// <summary>
        /// Places z before x: (2, 3, 4) becomes (1, 1, 4, 2). The y component is ignored.
        /// </summary>
        public static Vector4[] _11zx(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,1,v[i].z,v[i].x);
            return ret;
        }
        public static Vector4[] _11zx(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,1,v[i].z,v[i].x);
            return r;
        }
        /// <summary>
        /// Places z before y, the reverse of their source order: (2, 3, 4) becomes (1, 1, 4, 3).
        /// </summary>
        public static Vector4[] _11zy(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,1,v[i].z,v[i].y);
            return ret;
        }
        public static Vector4[] _11zy(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,1,v[i].z,v[i].y);
            return r;
        }
        /// <summary>
        /// Repeats z twice: (2, 3, 4) becomes (1, 1, 4, 4). An all-zero input still yields (1, 1,
        /// 0, 0), because the leading constants do not depend on v.
        /// </summary>
        public static Vector4[] _11zz(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,1,v[i].z,v[i].z);
            return ret;
        }
        public static Vector4[] _11zz(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,1,v[i].z,v[i].z);
            return r;
        }
        /// <summary>
        /// Only x reaches the output, in the second slot, and y and z are never read: (2, 3, 4)
        /// becomes (1, 2, 0, 0).
        /// </summary>
        public static Vector4[] _1x00(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,0,0);
            return ret;
        }
        public static Vector4[] _1x00(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,0,0);
            return r;
        }
        /// <summary>
        /// Like the method above but with a trailing 1: (2, 3, 4) becomes (1, 2, 0, 1).
        /// </summary>
        public static Vector4[] _1x01(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,0,1);
            return ret;
        }
        public static Vector4[] _1x01(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,0,1);
            return r;
        }
        /// <summary>
        /// Writes x into both the second and fourth slots around a constant 0: (2, 3, 4) becomes
        /// (1, 2, 0, 2).
        /// </summary>
        public static Vector4[] _1x0x(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,0,v[i].x);
            return ret;
        }
        public static Vector4[] _1x0x(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,0,v[i].x);
            return r;
        }
        /// <summary>
        /// Places x and y around a constant 0 in the third slot: (2, 3, 4) becomes (1, 2, 0, 3).
        /// </summary>
        public static Vector4[] _1x0y(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,0,v[i].y);
            return ret;
        }
        public static Vector4[] _1x0y(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,0,v[i].y);
            return r;
        }
        /// <summary>
        /// Keeps x and z and replaces y's position with 0: (2, 3, 4) becomes (1, 2, 0, 4).
        /// </summary>
        public static Vector4[] _1x0z(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,0,v[i].z);
            return ret;
        }
        public static Vector4[] _1x0z(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,0,v[i].z);
            return r;
        }
        /// <summary>
        /// The third slot is the constant 1 and the fourth is 0: (2, 3, 4) becomes (1, 2, 1, 0).
        /// </summary>
        public static Vector4[] _1x10(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,1,0);
            return ret;
        }
        public static Vector4[] _1x10(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,1,0);
            return r;
        }
        /// <summary>
        /// Three of the four components are the constant 1, so only x varies between elements: (2,
        /// 3, 4) becomes (1, 2, 1, 1).
        /// </summary>
        public static Vector4[] _1x11(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,1,1);
            return ret;
        }
        public static Vector4[] _1x11(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,1,1);
            return r;
        }
        /// <summary>
        /// Repeats x in the second and fourth slots with a 1 between them: (2, 3, 4) becomes (1, 2,
        /// 1, 2).
        /// </summary>
        public static Vector4[] _1x1x(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,1,v[i].x);
            return ret;
        }
        public static Vector4[] _1x1x(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,1,v[i].x);
            return r;
        }
        public static Vector4[] _1x1y(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,1,v[i].y);
            return ret;
        }
        public static Vector4[] _1x1y(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,1,v[i].y);
            return r;
        }
        /// <summary>
        /// Keeps x and z in source order and places the constant 1 where y would sit: (2, 3, 4)
        /// becomes (1, 2, 1, 4).
        /// </summary>
        public static Vector4[] _1x1z(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,1,v[i].z);
            return ret;
        }
        public static Vector4[] _1x1z(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,1,v[i].z);
            return r;
        }
        /// <summary>
        /// Repeats x in two adjacent slots and ends with 0: (2, 3, 4) becomes (1, 2, 2, 0).
        /// </summary>
        public static Vector4[] _1xx0(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,v[i].x,0);
            return ret;
        }
        public static Vector4[] _1xx0(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,v[i].x,0);
            return r;
        }
        public static Vector4[] _1xx1(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,v[i].x,1);
            return ret;
        }
        public static Vector4[] _1xx1(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,v[i].x,1);
            return r;
        }
        /// <summary>
        /// Broadcasts x into all three variable slots: (2, 3, 4) becomes (1, 2, 2, 2). The y and z
        /// components have no effect.
        /// </summary>
        public static Vector4[] _1xxx(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,v[i].x,v[i].x);
            return ret;
        }
        public static Vector4[] _1xxx(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,v[i].x,v[i].x);
            return r;
        }
        /// <summary>
        /// Writes x twice and then y: (2, 3, 4) becomes (1, 2, 2, 3).
        /// </summary>
        public static Vector4[] _1xxy(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,v[i].x,v[i].y);
            return ret;
        }
        public static Vector4[] _1xxy(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,v[i].x,v[i].y);
            return r;
        }
        public static Vector4[] _1xxz(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,v[i].x,v[i].z);
            return ret;
        }
        public static Vector4[] _1xxz(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,v[i].x,v[i].z);
            return r;
        }
        /// <summary>
        /// Keeps x and y in order, shifted one slot right by the leading 1, and drops z in favour
        /// of 0: (2, 3, 4) becomes (1, 2, 3, 0).
        /// </summary>
        public static Vector4[] _1xy0(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,v[i].y,0);
            return ret;
        }
        public static Vector4[] _1xy0(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,v[i].y,0);
            return r;
        }
        public static Vector4[] _1xy1(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,v[i].y,1);
            return ret;
        }
        public static Vector4[] _1xy1(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,v[i].y,1);
            return r;
        }
        /// <summary>
        /// Writes x, then y, then x again: (2, 3, 4) becomes (1, 2, 3, 2).
        /// </summary>
        public static Vector4[] _1xyx(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,v[i].y,v[i].x);
            return ret;
        }
        public static Vector4[] _1xyx(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,v[i].y,v[i].x);
            return r;
        }
        public static Vector4[] _1xyy(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,v[i].y,v[i].y);
            return ret;
        }
        public static Vector4[] _1xyy(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,v[i].y,v[i].y);
            return r;
        }
        /// <summary>
        /// Keeps all three source components in their original order, shifted one slot right by the
        /// leading 1, so no input data is lost: (2, 3, 4) becomes (1, 2, 3, 4).
        /// </summary>
        public static Vector4[] _1xyz(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,v[i].y,v[i].z);
            return ret;
        }
        /// <summary>
        /// Buffer form of the order-preserving copy above. It returns r itself, so the caller's
        /// array and the return value refer to the same storage.
        /// </summary>
        public static Vector4[] _1xyz(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,v[i].y,v[i].z);
            return r;
        }
        /// <summary>
        /// Keeps x and z and ends with 0: (2, 3, 4) becomes (1, 2, 4, 0).
        /// </summary>
        public static Vector4[] _1xz0(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,v[i].z,0);
            return ret;
        }
        public static Vector4[] _1xz0(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,v[i].z,0);
            return r;
        }
        public static Vector4[] _1xz1(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,v[i].z,1);
            return ret;
        }
        public static Vector4[] _1xz1(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,v[i].z,1);
            return r;
        }
        public static Vector4[] _1xzx(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,v[i].z,v[i].x);
            return ret;
        }
        public static Vector4[] _1xzx(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,v[i].z,v[i].x);
            return r;
        }
        /// <summary>
        /// All three source components are kept, with y and z swapped: (2, 3, 4) becomes (1, 2, 4,
        /// 3).
        /// </summary>
        public static Vector4[] _1xzy(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,v[i].z,v[i].y);
            return ret;
        }
        public static Vector4[] _1xzy(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,v[i].z,v[i].y);
            return r;
        }
        public static Vector4[] _1xzz(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].x,v[i].z,v[i].z);
            return ret;
        }
        public static Vector4[] _1xzz(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].x,v[i].z,v[i].z);
            return r;
        }
        /// <summary>
        /// Only y carries over, into the second slot: (2, 3, 4) becomes (1, 3, 0, 0).
        /// </summary>
        public static Vector4[] _1y00(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].y,0,0);
            return ret;
        }
        public static Vector4[] _1y00(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].y,0,0);
            return r;
        }
        public static Vector4[] _1y01(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].y,0,1);
            return ret;
        }
        public static Vector4[] _1y01(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].y,0,1);
            return r;
        }
        /// <summary>
        /// Puts y first and x last with a 0 between them: (2, 3, 4) becomes (1, 3, 0, 2).
        /// </summary>
        public static Vector4[] _1y0x(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].y,0,v[i].x);
            return ret;
        }
        public static Vector4[] _1y0x(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].y,0,v[i].x);
            return r;
        }
        public static Vector4[] _1y0y(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].y,0,v[i].y);
            return ret;
        }
        public static Vector4[] _1y0y(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].y,0,v[i].y);
            return r;
        }
        public static Vector4[] _1y0z(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].y,0,v[i].z);
            return ret;
        }
        public static Vector4[] _1y0z(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].y,0,v[i].z);
            return r;
        }
        /// <summary>
        /// Writes y followed by the constants 1 and 0: (2, 3, 4) becomes (1, 3, 1, 0).
        /// </summary>
        public static Vector4[] _1y10(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].y,1,0);
            return ret;
        }
        public static Vector4[] _1y10(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].y,1,0);
            return r;
        }
        public static Vector4[] _1y11(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].y,1,1);
            return ret;
        }
        public static Vector4[] _1y11(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].y,1,1);
            return r;
        }
        public static Vector4[] _1y1x(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].y,1,v[i].x);
            return ret;
        }
        public static Vector4[] _1y1x(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].y,1,v[i].x);
            return r;
        }
        /// <summary>
        /// Repeats y around a constant 1: (2, 3, 4) becomes (1, 3, 1, 3).
        /// </summary>
        public static Vector4[] _1y1y(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].y,1,v[i].y);
            return ret;
        }
        public static Vector4[] _1y1y(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].y,1,v[i].y);
            return r;
        }
        public static Vector4[] _1y1z(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].y,1,v[i].z);
            return ret;
        }
        public static Vector4[] _1y1z(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].y,1,v[i].z);
            return r;
        }
        /// <summary>
        /// Swaps x and y and ends with 0: (2, 3, 4) becomes (1, 3, 2, 0).
        /// </summary>
        public static Vector4[] _1yx0(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].y,v[i].x,0);
            return ret;
        }
        public static Vector4[] _1yx0(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].y,v[i].x,0);
            return r;
        }
        public static Vector4[] _1yx1(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].y,v[i].x,1);
            return ret;
        }
        public static Vector4[] _1yx1(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].y,v[i].x,1);
            return r;
        }
        /// <summary>
        /// Writes y and then x twice: (2, 3, 4) becomes (1, 3, 2, 2).
        /// </summary>
        public static Vector4[] _1yxx(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].y,v[i].x,v[i].x);
            return ret;
        }
        public static Vector4[] _1yxx(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].y,v[i].x,v[i].x);
            return r;
        }
        public static Vector4[] _1yxy(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].y,v[i].x,v[i].y);
            return ret;
        }
        public static Vector4[] _1yxy(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].y,v[i].x,v[i].y);
            return r;
        }
        /// <summary>
        /// A full permutation that swaps x and y and keeps z last: (2, 3, 4) becomes (1, 3, 2, 4).
        /// All three inputs survive.
        /// </summary>
        public static Vector4[] _1yxz(Vector3[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].y,v[i].x,v[i].z);
            return ret;
        }
        /// <summary>
        /// Buffer form of the permutation above. It fills only indices 0 through v.Length - 1 of r
        /// and leaves any later slots untouched.
        /// </summary>
        public static Vector4[] _1yxz(Vector3[] v,ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++) r[i] = new Vector4(1,v[i].y,v[i].x,v[i].z);
            return r;
        }
        /// <summary>
        /// Writes y twice and then 0: (2, 3, 4) becomes (1, 3, 3, 0). Neither x nor z is read.
        /// </summary>
        public static Vector4[] _1yy0(Vector3[] v)
        {
            // As in the other allocating overloads, the result length always equals the input
            // length, and an empty input yields an empty array.
            Vector4[] ret = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) ret[i] = new Vector4(1,v[i].y,v[i].y,0);
            return ret;
        }
    }
}
