/*
 * Rearranges the components of every Vector4 in an array, so each output element has the four
 * values spelled by the method name in x, y, z, w order: a letter copies that component of the
 * input element and a digit puts in the constant 0 or 1. Most names come as a pair. One form
 * allocates a new array of the input's length and returns it. The other writes element by element
 * into the caller's array r and returns that same reference. Both loop over v.Length, so a null v
 * throws a NullReferenceException before any element is written.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Each output element takes its values from the matching input element, so (1,2,3,4)
        /// becomes (2,3,3,4), with z copied into both middle slots. r must already hold at least
        /// v.Length elements, or the loop throws IndexOutOfRangeException partway through and
        /// leaves the earlier slots overwritten. Slots past v.Length are left as they were.
        /// </summary>
        public static Vector4[] yzzw(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].z, v[i].z, v[i].w); } return r; }
        /// <summary>
        /// Drops x, moves y, z and w down one slot and fills w with 0, so (1,2,3,4) becomes
        /// (2,3,4,0). An empty input returns a new empty array.
        /// </summary>
        public static Vector4[] yzw0(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].z, v[i].w, 0); } return r; }  // Inefficient - avoid use
        /// <summary>
        /// The same array can be passed as both v and r. All three reads of v[i] finish before r[i]
        /// is assigned, and no other index is touched, so the swizzle works in place.
        /// </summary>
        public static Vector4[] yzw0(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].z, v[i].w, 0); } return r; }
        /// <summary>
        /// Same shift as yzw0 but w is set to 1, so (1,2,3,4) becomes (2,3,4,1).
        /// </summary>
        public static Vector4[] yzw1(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].z, v[i].w, 1); } return r; }  // Inefficient - avoid use
        public static Vector4[] yzw1(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].z, v[i].w, 1); } return r; }
        /// <summary>
        /// Rotates the components left by one, so (1,2,3,4) becomes (2,3,4,1). Applying it four
        /// times gives back the original values.
        /// </summary>
        public static Vector4[] yzwx(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].z, v[i].w, v[i].x); } return r; }  // Inefficient - avoid use
        /// <summary>
        /// The returned reference is the r that was passed in, so the caller can chain it into
        /// another call or ignore it. The method never reassigns r, so the caller's variable still
        /// points to the same array afterwards.
        /// </summary>
        public static Vector4[] yzwx(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].z, v[i].w, v[i].x); } return r; }
        /// <summary>
        /// The output w repeats the input y, so (1,2,3,4) becomes (2,3,4,2).
        /// </summary>
        public static Vector4[] yzwy(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].z, v[i].w, v[i].y); } return r; }  // Inefficient - avoid use
        public static Vector4[] yzwy(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].z, v[i].w, v[i].y); } return r; }
        /// <summary>
        /// The output w repeats the input z, so (1,2,3,4) becomes (2,3,4,3).
        /// </summary>
        public static Vector4[] yzwz(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].z, v[i].w, v[i].z); } return r; }  // Inefficient - avoid use
        public static Vector4[] yzwz(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].z, v[i].w, v[i].z); } return r; }
        /// <summary>
        /// The input w fills the last two slots, so (1,2,3,4) becomes (2,3,4,4).
        /// </summary>
        public static Vector4[] yzww(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].z, v[i].w, v[i].w); } return r; }  // Inefficient - avoid use
        public static Vector4[] yzww(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].z, v[i].w, v[i].w); } return r; }
        /// <summary>
        /// Keeps only y and w, packed into x and y, and zeroes the rest, so (1,2,3,4) becomes
        /// (2,4,0,0).
        /// </summary>
        public static Vector4[] yw00(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 0, 0); } return r; }  // Inefficient - avoid use
        public static Vector4[] yw00(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 0, 0); } return r; }
        /// <summary>
        /// Same packing as yw00 but the last slot is 1, so (1,2,3,4) becomes (2,4,0,1).
        /// </summary>
        public static Vector4[] yw01(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 0, 1); } return r; }  // Inefficient - avoid use
        public static Vector4[] yw01(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 0, 1); } return r; }
        /// <summary>
        /// The input x moves to the output w, after a zero in z, so (1,2,3,4) becomes (2,4,0,1).
        /// With these inputs this matches yw01, but here the last value follows x instead of being
        /// fixed.
        /// </summary>
        public static Vector4[] yw0x(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 0, v[i].x); } return r; }  // Inefficient - avoid use
        public static Vector4[] yw0x(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 0, v[i].x); } return r; }
        public static Vector4[] yw0y(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 0, v[i].y); } return r; }  // Inefficient - avoid use
        public static Vector4[] yw0y(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 0, v[i].y); } return r; }
        /// <summary>
        /// The input z lands in the output w, so (1,2,3,4) becomes (2,4,0,3).
        /// </summary>
        public static Vector4[] yw0z(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 0, v[i].z); } return r; }  // Inefficient - avoid use
        public static Vector4[] yw0z(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 0, v[i].z); } return r; }
        public static Vector4[] yw0w(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 0, v[i].w); } return r; }  // Inefficient - avoid use
        public static Vector4[] yw0w(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 0, v[i].w); } return r; }
        /// <summary>
        /// The constant 1 goes in z and 0 in w, so (1,2,3,4) becomes (2,4,1,0).
        /// </summary>
        public static Vector4[] yw10(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 1, 0); } return r; }  // Inefficient - avoid use
        public static Vector4[] yw10(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 1, 0); } return r; }
        /// <summary>
        /// Both trailing slots are the constant 1, so (1,2,3,4) becomes (2,4,1,1).
        /// </summary>
        public static Vector4[] yw11(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 1, 1); } return r; }  // Inefficient - avoid use
        public static Vector4[] yw11(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 1, 1); } return r; }
        /// <summary>
        /// The constant 1 goes in z and the input x in w, so (1,2,3,4) becomes (2,4,1,1). For other
        /// inputs this differs from yw11, because only the z slot is fixed.
        /// </summary>
        public static Vector4[] yw1x(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 1, v[i].x); } return r; }  // Inefficient - avoid use
        public static Vector4[] yw1x(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 1, v[i].x); } return r; }
        public static Vector4[] yw1y(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 1, v[i].y); } return r; }  // Inefficient - avoid use
        public static Vector4[] yw1y(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 1, v[i].y); } return r; }
        public static Vector4[] yw1z(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 1, v[i].z); } return r; }  // Inefficient - avoid use
        public static Vector4[] yw1z(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 1, v[i].z); } return r; }
        public static Vector4[] yw1w(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 1, v[i].w); } return r; }  // Inefficient - avoid use
        public static Vector4[] yw1w(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, 1, v[i].w); } return r; }
        /// <summary>
        /// Takes the three components y, w and x in that order and puts 0 in the last slot, so
        /// (1,2,3,4) becomes (2,4,1,0).
        /// </summary>
        public static Vector4[] ywx0(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].x, 0); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywx0(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].x, 0); } return r; }
        public static Vector4[] ywx1(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].x, 1); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywx1(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].x, 1); } return r; }
        /// <summary>
        /// The input x is copied into both z and w, so (1,2,3,4) becomes (2,4,1,1).
        /// </summary>
        public static Vector4[] ywxx(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].x, v[i].x); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywxx(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].x, v[i].x); } return r; }
        public static Vector4[] ywxy(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].x, v[i].y); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywxy(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].x, v[i].y); } return r; }
        /// <summary>
        /// Uses all four inputs once each, so it reorders values without losing any: (1,2,3,4)
        /// becomes (2,4,1,3).
        /// </summary>
        public static Vector4[] ywxz(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].x, v[i].z); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywxz(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].x, v[i].z); } return r; }
        /// <summary>
        /// The input w appears twice, in the output y and w, so (1,2,3,4) becomes (2,4,1,4).
        /// </summary>
        public static Vector4[] ywxw(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].x, v[i].w); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywxw(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].x, v[i].w); } return r; }
        public static Vector4[] ywy0(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].y, 0); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywy0(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].y, 0); } return r; }
        public static Vector4[] ywy1(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].y, 1); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywy1(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].y, 1); } return r; }
        /// <summary>
        /// The input y appears in both x and z, followed by x, so (1,2,3,4) becomes (2,4,2,1).
        /// </summary>
        public static Vector4[] ywyx(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].y, v[i].x); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywyx(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].y, v[i].x); } return r; }
        public static Vector4[] ywyy(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].y, v[i].y); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywyy(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].y, v[i].y); } return r; }
        public static Vector4[] ywyz(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].y, v[i].z); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywyz(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].y, v[i].z); } return r; }
        /// <summary>
        /// Repeats the (y, w) pair twice, so (1,2,3,4) becomes (2,4,2,4).
        /// </summary>
        public static Vector4[] ywyw(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].y, v[i].w); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywyw(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].y, v[i].w); } return r; }
        public static Vector4[] ywz0(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].z, 0); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywz0(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].z, 0); } return r; }
        public static Vector4[] ywz1(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].z, 1); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywz1(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].z, 1); } return r; }
        /// <summary>
        /// Another full reorder that uses each input once: (1,2,3,4) becomes (2,4,3,1). Because
        /// nothing is dropped, a suitable reorder can rebuild the input from the output.
        /// </summary>
        public static Vector4[] ywzx(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].z, v[i].x); } return r; }  // Inefficient - avoid use
        /// <summary>
        /// Same contract as the other ref forms: r must be at least v.Length long, and v and r may
        /// be the same array.
        /// </summary>
        public static Vector4[] ywzx(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].z, v[i].x); } return r; }
        public static Vector4[] ywzy(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].z, v[i].y); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywzy(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].z, v[i].y); } return r; }
        public static Vector4[] ywzz(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].z, v[i].z); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywzz(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].z, v[i].z); } return r; }
        public static Vector4[] ywzw(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].z, v[i].w); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywzw(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].z, v[i].w); } return r; }
        /// <summary>
        /// The input w fills both middle slots and the last slot is 0, so (1,2,3,4) becomes
        /// (2,4,4,0).
        /// </summary>
        public static Vector4[] yww0(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].w, 0); } return r; }  // Inefficient - avoid use
        public static Vector4[] yww0(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].w, 0); } return r; }
        public static Vector4[] yww1(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].w, 1); } return r; }  // Inefficient - avoid use
        public static Vector4[] yww1(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].w, 1); } return r; }
        /// <summary>
        /// The input w fills both middle slots and the input x goes last, so (1,2,3,4) becomes
        /// (2,4,4,1).
        /// </summary>
        public static Vector4[] ywwx(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].w, v[i].x); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywwx(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].w, v[i].x); } return r; }
        public static Vector4[] ywwy(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].w, v[i].y); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywwy(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].w, v[i].y); } return r; }
        public static Vector4[] ywwz(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].w, v[i].z); } return r; }  // Inefficient - avoid use
        public static Vector4[] ywwz(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].w, v[i].z); } return r; }
        /// <summary>
        /// Keeps y in x and copies w into the other three slots, so (1,2,3,4) becomes (2,4,4,4).
        /// </summary>
        public static Vector4[] ywww(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].w, v[i].w); } return r; }  // Inefficient - avoid use
        /// <summary>
        /// Each element is built as a new Vector4 struct value, so later changes to v do not affect
        /// r unless the two are the same array.
        /// </summary>
        public static Vector4[] ywww(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].y, v[i].w, v[i].w, v[i].w); } return r; }
        /// <summary>
        /// Keeps only the input z, moved to x, with the rest zeroed, so (1,2,3,4) becomes
        /// (3,0,0,0).
        /// </summary>
        public static Vector4[] z000(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, 0, 0, 0); } return r; }  // Inefficient - avoid use
        public static Vector4[] z000(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, 0, 0, 0); } return r; }
        /// <summary>
        /// Same as z000 but w is 1, so (1,2,3,4) becomes (3,0,0,1).
        /// </summary>
        public static Vector4[] z001(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, 0, 0, 1); } return r; }  // Inefficient - avoid use
        public static Vector4[] z001(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, 0, 0, 1); } return r; }
        /// <summary>
        /// Puts z first, zeroes y and z, and moves the input x to w, so (1,2,3,4) becomes
        /// (3,0,0,1).
        /// </summary>
        public static Vector4[] z00x(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, 0, 0, v[i].x); } return r; }  // Inefficient - avoid use
        public static Vector4[] z00x(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, 0, 0, v[i].x); } return r; }
        /// <summary>
        /// The input y goes to w, so (1,2,3,4) becomes (3,0,0,2).
        /// </summary>
        public static Vector4[] z00y(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, 0, 0, v[i].y); } return r; }  // Inefficient - avoid use
        public static Vector4[] z00y(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, 0, 0, v[i].y); } return r; }
        /// <summary>
        /// The input z appears at both ends, so (1,2,3,4) becomes (3,0,0,3).
        /// </summary>
        public static Vector4[] z00z(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, 0, 0, v[i].z); } return r; }  // Inefficient - avoid use
        public static Vector4[] z00z(Vector4[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, 0, 0, v[i].z); } return r; }
        /// <summary>
        /// Moves z to x and keeps w in place, with zeros between, so (1,2,3,4) becomes (3,0,0,4).
        /// The result is a new array the same length as v, and a zero-length v gives a zero-length
        /// result.
        /// </summary>
        public static Vector4[] z00w(Vector4[] v) { Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, 0, 0, v[i].w); } return r; }  // Inefficient - avoid use

    }
}
