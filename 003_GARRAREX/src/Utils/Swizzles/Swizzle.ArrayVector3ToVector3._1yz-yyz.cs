/*
 * Builds Vector3 arrays by rearranging, repeating or replacing the x, y and z of each element of
 * an input array, with the constants 0 or 1 filling some slots. Read position by position, each
 * method name spells its output: a letter copies that component of the source vector and a digit
 * writes that constant, so for an element (2,5,7) x0z gives (2,0,7) and _1zx gives (1,7,2). Most
 * patterns come in two overloads: one allocates and returns a fresh array of length v.Length, the
 * other fills the caller's array r and returns that same reference. No state is shared between
 * calls, and each output element depends only on v[i].
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {

        /// <summary>
        /// Writes (1, v[i].y, v[i].z) into r[i] for every index of v. r must be non-null and at
        /// least v.Length long; a shorter r throws IndexOutOfRangeException partway, after the
        /// earlier slots are already overwritten. Slots of r past v.Length keep their old values.
        /// Each v[i] is fully read before r[i] is written, so passing the same array as v and r
        /// rewrites it in place.
        /// </summary>
        public static Vector3[] _1yz(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(1, v[i].y, v[i].z); } return r; }
        /// <summary>
        /// The new array matches v in length, so an empty v yields an empty array and a null v
        /// throws at v.Length before anything is allocated. Example: (2,5,7) becomes (1,7,0), with
        /// z moving into the y slot and the old x and y dropped.
        /// </summary>
        public static Vector3[] _1z0(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(1, v[i].z, 0); } return rtn; }
        /// <summary>
        /// r is never reassigned, so the caller's variable still points at the same array that is
        /// returned. The return value can be chained or ignored.
        /// </summary>
        public static Vector3[] _1z0(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(1, v[i].z, 0); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (1,7,1), so only z survives, and it sits between two constant
        /// ones.
        /// </summary>
        public static Vector3[] _1z1(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(1, v[i].z, 1); } return rtn; }
        public static Vector3[] _1z1(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(1, v[i].z, 1); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (1,7,2); z moves to y, x moves to z, and the x slot is filled
        /// with 1.
        /// </summary>
        public static Vector3[] _1zx(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(1, v[i].z, v[i].x); } return rtn; }
        public static Vector3[] _1zx(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(1, v[i].z, v[i].x); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (1,7,5), which swaps y and z and replaces x with 1.
        /// </summary>
        public static Vector3[] _1zy(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(1, v[i].z, v[i].y); } return rtn; }
        public static Vector3[] _1zy(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(1, v[i].z, v[i].y); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (1,7,7), with z duplicated into the last two slots.
        /// </summary>
        public static Vector3[] _1zz(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(1, v[i].z, v[i].z); } return rtn; }
        public static Vector3[] _1zz(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(1, v[i].z, v[i].z); } return r; }
        /// <summary>
        /// Keeps only x and zeroes the rest. Example: (2,5,7) becomes (2,0,0), the projection onto
        /// the x axis.
        /// </summary>
        public static Vector3[] x00(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, 0, 0); } return rtn; }
        /// <summary>
        /// Reusing one r across calls avoids allocating a new array per call. The same length and
        /// in-place rules as the other ref overloads apply.
        /// </summary>
        public static Vector3[] x00(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, 0, 0); } return r; }
        public static Vector3[] x01(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, 0, 1); } return rtn; }
        public static Vector3[] x01(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, 0, 1); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (2,0,2), with x copied into z and y zeroed.
        /// </summary>
        public static Vector3[] x0x(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, 0, v[i].x); } return rtn; }
        public static Vector3[] x0x(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, 0, v[i].x); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (2,0,5); the old y moves into the z slot and y itself is
        /// zeroed.
        /// </summary>
        public static Vector3[] x0y(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, 0, v[i].y); } return rtn; }
        public static Vector3[] x0y(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, 0, v[i].y); } return r; }
        /// <summary>
        /// Zeroes only y. Example: (2,5,7) becomes (2,0,7), flattening each point onto the XZ
        /// plane.
        /// </summary>
        public static Vector3[] x0z(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, 0, v[i].z); } return rtn; }
        public static Vector3[] x0z(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, 0, v[i].z); } return r; }
        /// <summary>
        /// The x1 group forces y to 1. Here (2,5,7) becomes (2,1,0).
        /// </summary>
        public static Vector3[] x10(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, 1, 0); } return rtn; }
        public static Vector3[] x10(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, 1, 0); } return r; }
        public static Vector3[] x11(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, 1, 1); } return rtn; }
        public static Vector3[] x11(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, 1, 1); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (2,1,2), with x mirrored into z around a constant 1.
        /// </summary>
        public static Vector3[] x1x(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, 1, v[i].x); } return rtn; }
        public static Vector3[] x1x(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, 1, v[i].x); } return r; }
        public static Vector3[] x1y(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, 1, v[i].y); } return rtn; }
        public static Vector3[] x1y(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, 1, v[i].y); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (2,1,7); only y changes, replaced by 1.
        /// </summary>
        public static Vector3[] x1z(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, 1, v[i].z); } return rtn; }
        public static Vector3[] x1z(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, 1, v[i].z); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (2,2,0), with x duplicated into y and z cleared.
        /// </summary>
        public static Vector3[] xx0(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, v[i].x, 0); } return rtn; }
        public static Vector3[] xx0(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, v[i].x, 0); } return r; }
        public static Vector3[] xx1(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, v[i].x, 1); } return rtn; }
        public static Vector3[] xx1(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, v[i].x, 1); } return r; }
        /// <summary>
        /// Broadcasts x to all three slots. Example: (2,5,7) becomes (2,2,2).
        /// </summary>
        public static Vector3[] xxx(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, v[i].x, v[i].x); } return rtn; }
        public static Vector3[] xxx(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, v[i].x, v[i].x); } return r; }
        public static Vector3[] xxy(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, v[i].x, v[i].y); } return rtn; }
        public static Vector3[] xxy(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, v[i].x, v[i].y); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (2,2,7); y is overwritten by x and z is kept.
        /// </summary>
        public static Vector3[] xxz(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, v[i].x, v[i].z); } return rtn; }
        public static Vector3[] xxz(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, v[i].x, v[i].z); } return r; }
        /// <summary>
        /// Zeroes only z. Example: (2,5,7) becomes (2,5,0), flattening onto the XY plane.
        /// </summary>
        public static Vector3[] xy0(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, v[i].y, 0); } return rtn; }
        public static Vector3[] xy0(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, v[i].y, 0); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (2,5,1); x and y are kept and z is set to 1.
        /// </summary>
        public static Vector3[] xy1(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, v[i].y, 1); } return rtn; }
        public static Vector3[] xy1(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, v[i].y, 1); } return r; }
        public static Vector3[] xyx(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, v[i].y, v[i].x); } return rtn; }
        public static Vector3[] xyx(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, v[i].y, v[i].x); } return r; }
        public static Vector3[] xyy(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, v[i].y, v[i].y); } return rtn; }
        public static Vector3[] xyy(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, v[i].y, v[i].y); } return r; }
        /// <summary>
        /// Identity pattern. Vector3 is a struct, so the returned array holds copies, and changing
        /// its elements later leaves v untouched.
        /// </summary>
        public static Vector3[] xyz(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, v[i].y, v[i].z); } return rtn; }
        /// <summary>
        /// Copies v into the first v.Length slots of r. When r is v itself, the array is unchanged.
        /// </summary>
        public static Vector3[] xyz(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, v[i].y, v[i].z); } return r; }
        public static Vector3[] xz0(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, v[i].z, 0); } return rtn; }
        public static Vector3[] xz0(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, v[i].z, 0); } return r; }
        public static Vector3[] xz1(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, v[i].z, 1); } return rtn; }
        public static Vector3[] xz1(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, v[i].z, 1); } return r; }
        public static Vector3[] xzx(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, v[i].z, v[i].x); } return rtn; }
        public static Vector3[] xzx(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, v[i].z, v[i].x); } return r; }
        /// <summary>
        /// Swaps y and z. Example: (2,5,7) becomes (2,7,5), and applying it twice gives back the
        /// original.
        /// </summary>
        public static Vector3[] xzy(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, v[i].z, v[i].y); } return rtn; }
        public static Vector3[] xzy(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, v[i].z, v[i].y); } return r; }
        public static Vector3[] xzz(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].x, v[i].z, v[i].z); } return rtn; }
        public static Vector3[] xzz(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].x, v[i].z, v[i].z); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (5,0,0); y moves into x and the other two slots are zeroed.
        /// </summary>
        public static Vector3[] y00(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, 0, 0); } return rtn; }
        public static Vector3[] y00(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, 0, 0); } return r; }
        public static Vector3[] y01(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, 0, 1); } return rtn; }
        public static Vector3[] y01(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, 0, 1); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (5,0,2); x and y trade places through the z slot while y is
        /// zeroed.
        /// </summary>
        public static Vector3[] y0x(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, 0, v[i].x); } return rtn; }
        public static Vector3[] y0x(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, 0, v[i].x); } return r; }
        public static Vector3[] y0y(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, 0, v[i].y); } return rtn; }
        public static Vector3[] y0y(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, 0, v[i].y); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (5,0,7), with y moved into x and z kept.
        /// </summary>
        public static Vector3[] y0z(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, 0, v[i].z); } return rtn; }
        public static Vector3[] y0z(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, 0, v[i].z); } return r; }
        /// <summary>
        /// The y1 group puts y in x and forces the middle slot to 1. Here (2,5,7) becomes (5,1,0).
        /// </summary>
        public static Vector3[] y10(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, 1, 0); } return rtn; }
        public static Vector3[] y10(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, 1, 0); } return r; }
        public static Vector3[] y11(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, 1, 1); } return rtn; }
        public static Vector3[] y11(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, 1, 1); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (5,1,2).
        /// </summary>
        public static Vector3[] y1x(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, 1, v[i].x); } return rtn; }
        public static Vector3[] y1x(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, 1, v[i].x); } return r; }
        public static Vector3[] y1y(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, 1, v[i].y); } return rtn; }
        public static Vector3[] y1y(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, 1, v[i].y); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (5,1,7); x is replaced by y and y by 1.
        /// </summary>
        public static Vector3[] y1z(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, 1, v[i].z); } return rtn; }
        public static Vector3[] y1z(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, 1, v[i].z); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (5,2,0), which swaps x and y and clears z.
        /// </summary>
        public static Vector3[] yx0(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, v[i].x, 0); } return rtn; }
        public static Vector3[] yx0(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, v[i].x, 0); } return r; }
        public static Vector3[] yx1(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, v[i].x, 1); } return rtn; }
        public static Vector3[] yx1(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, v[i].x, 1); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (5,2,2), with y in x and x duplicated into y and z.
        /// </summary>
        public static Vector3[] yxx(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, v[i].x, v[i].x); } return rtn; }
        public static Vector3[] yxx(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, v[i].x, v[i].x); } return r; }
        public static Vector3[] yxy(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, v[i].x, v[i].y); } return rtn; }
        public static Vector3[] yxy(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, v[i].x, v[i].y); } return r; }
        /// <summary>
        /// Swaps x and y. Example: (2,5,7) becomes (5,2,7).
        /// </summary>
        public static Vector3[] yxz(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, v[i].x, v[i].z); } return rtn; }
        /// <summary>
        /// The constructor receives v[i].y, v[i].x and v[i].z before r[i] is assigned. So with r
        /// and v as the same array, the swap still sees the original x and does not overwrite it
        /// first.
        /// </summary>
        public static Vector3[] yxz(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, v[i].x, v[i].z); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (5,5,0).
        /// </summary>
        public static Vector3[] yy0(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, v[i].y, 0); } return rtn; }
        public static Vector3[] yy0(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, v[i].y, 0); } return r; }
        public static Vector3[] yy1(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, v[i].y, 1); } return rtn; }
        public static Vector3[] yy1(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, v[i].y, 1); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (5,5,2); y fills the first two slots and x moves to z.
        /// </summary>
        public static Vector3[] yyx(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, v[i].y, v[i].x); } return rtn; }
        public static Vector3[] yyx(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, v[i].y, v[i].x); } return r; }
        /// <summary>
        /// Broadcasts y to all three slots. Example: (2,5,7) becomes (5,5,5).
        /// </summary>
        public static Vector3[] yyy(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, v[i].y, v[i].y); } return rtn; }
        public static Vector3[] yyy(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, v[i].y, v[i].y); } return r; }
        /// <summary>
        /// Example: (2,5,7) becomes (5,5,7); x is overwritten by y and z is kept.
        /// </summary>
        public static Vector3[] yyz(Vector3[] v) { var rtn = new Vector3[v.Length]; for (int i = 0; i < v.Length; ++i) { rtn[i] = new Vector3(v[i].y, v[i].y, v[i].z); } return rtn; }
        /// <summary>
        /// The same contract as the other ref overloads: r needs at least v.Length slots, later
        /// slots are left alone, and r itself is returned.
        /// </summary>
        public static Vector3[] yyz(Vector3[] v, ref Vector3[] r) { for (int i = 0; i < v.Length; ++i) { r[i] = new Vector3(v[i].y, v[i].y, v[i].z); } return r; }
    }
}
