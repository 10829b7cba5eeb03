/*
 * Converts each Vector4 in a list to a Vector3 by picking components in the order the method name
 * spells. A letter (x, y, z, w) copies that component of the source element, and a digit 0 or 1
 * puts that literal constant in the slot. Most names come as two overloads. One takes only the
 * source and builds a new list. The other takes a ref list and overwrites its elements by index.
 * Neither overload depends on shared state, so calls can be made in any order.
 */
using System.Collections.Generic;
using UnityEngine;
namespace GARRAREX.Utils.Swizzles {
    public static partial class Swizzle {
        /// <summary>
        /// Writes into the existing list r by index rather than appending. r must already hold at
        /// least v.Count elements, or the indexer throws ArgumentOutOfRangeException partway
        /// through, leaving the earlier slots overwritten. Slots past v.Count are left as they
        /// were. r is never reassigned, so the returned list is the caller's own list. For v[i] =
        /// (1,2,3,4) the slot becomes (3,2,0).
        /// </summary>
        public static List<Vector3> zy0(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].z, v[i].y, 0); } return r; }
        /// <summary>
        /// Allocates a fresh list with capacity v.Count, so the Add calls never need to grow it.
        /// The result has exactly v.Count elements in source order, and an empty input gives an
        /// empty list. A null v throws at v.Count before anything is allocated. For (1,2,3,4) this
        /// yields (3,2,1).
        /// </summary>
        public static List<Vector3> zy1(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].z, v[i].y, 1)); } return r; }
        /// <summary>
        /// Same in-place contract as the other ref overloads: r is sized by the caller, and only
        /// its first v.Count slots change.
        /// </summary>
        public static List<Vector3> zy1(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].z, v[i].y, 1); } return r; }
        /// <summary>
        /// The third slot takes x, so the first three source components come out reversed. For
        /// example, (1,2,3,4) becomes (3,2,1) and w is dropped.
        /// </summary>
        public static List<Vector3> zyx(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].z, v[i].y, v[i].x)); } return r; }
        public static List<Vector3> zyx(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].z, v[i].y, v[i].x); } return r; }
        /// <summary>
        /// A source component may be repeated: y fills both the second and third slots, so
        /// (1,2,3,4) gives (3,2,2).
        /// </summary>
        public static List<Vector3> zyy(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].z, v[i].y, v[i].y)); } return r; }
        public static List<Vector3> zyy(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].z, v[i].y, v[i].y); } return r; }
        public static List<Vector3> zyz(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].z, v[i].y, v[i].z)); } return r; }
        public static List<Vector3> zyz(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].z, v[i].y, v[i].z); } return r; }
        public static List<Vector3> zyw(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].z, v[i].y, v[i].w)); } return r; }
        public static List<Vector3> zyw(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].z, v[i].y, v[i].w); } return r; }
        /// <summary>
        /// With z repeated and a literal zero last, (1,2,3,4) becomes (3,3,0). The source's x and w
        /// play no part in the result.
        /// </summary>
        public static List<Vector3> zz0(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].z, v[i].z, 0)); } return r; }
        public static List<Vector3> zz0(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].z, v[i].z, 0); } return r; }
        public static List<Vector3> zz1(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].z, v[i].z, 1)); } return r; }
        public static List<Vector3> zz1(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].z, v[i].z, 1); } return r; }
        /// <summary>
        /// Pairs duplicated z with x. For example, (5,6,7,8) gives (7,7,5).
        /// </summary>
        public static List<Vector3> zzx(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].z, v[i].z, v[i].x)); } return r; }
        public static List<Vector3> zzx(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].z, v[i].z, v[i].x); } return r; }
        public static List<Vector3> zzy(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].z, v[i].z, v[i].y)); } return r; }
        public static List<Vector3> zzy(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].z, v[i].z, v[i].y); } return r; }
        /// <summary>
        /// All three slots read z, so every output element lies on the line where x, y and z are
        /// equal. (1,2,3,4) gives (3,3,3).
        /// </summary>
        public static List<Vector3> zzz(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].z, v[i].z, v[i].z)); } return r; }
        public static List<Vector3> zzz(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].z, v[i].z, v[i].z); } return r; }
        public static List<Vector3> zzw(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].z, v[i].z, v[i].w)); } return r; }
        public static List<Vector3> zzw(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].z, v[i].z, v[i].w); } return r; }
        /// <summary>
        /// Copies the last two source components into the first two slots and zeroes the third.
        /// (1,2,3,4) gives (3,4,0).
        /// </summary>
        public static List<Vector3> zw0(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].z, v[i].w, 0)); } return r; }
        public static List<Vector3> zw0(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].z, v[i].w, 0); } return r; }
        public static List<Vector3> zw1(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].z, v[i].w, 1)); } return r; }
        public static List<Vector3> zw1(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].z, v[i].w, 1); } return r; }
        /// <summary>
        /// Wraps around to x after w. (1,2,3,4) gives (3,4,1), the same as rotating x, z and w with
        /// y left out.
        /// </summary>
        public static List<Vector3> zwx(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].z, v[i].w, v[i].x)); } return r; }
        public static List<Vector3> zwx(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].z, v[i].w, v[i].x); } return r; }
        public static List<Vector3> zwy(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].z, v[i].w, v[i].y)); } return r; }
        public static List<Vector3> zwy(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].z, v[i].w, v[i].y); } return r; }
        public static List<Vector3> zwz(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].z, v[i].w, v[i].z)); } return r; }
        public static List<Vector3> zwz(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].z, v[i].w, v[i].z); } return r; }
        /// <summary>
        /// Takes z once and w twice. (1,2,3,4) gives (3,4,4).
        /// </summary>
        public static List<Vector3> zww(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].z, v[i].w, v[i].w)); } return r; }
        public static List<Vector3> zww(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].z, v[i].w, v[i].w); } return r; }
        /// <summary>
        /// Only w survives, placed in x, with the other two slots zero. (1,2,3,4) gives (4,0,0).
        /// </summary>
        public static List<Vector3> w00(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, 0, 0)); } return r; }
        public static List<Vector3> w00(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, 0, 0); } return r; }
        /// <summary>
        /// The digits are fixed values, not source reads, so every element's y is 0 and z is 1
        /// whatever the input holds. (9,9,9,4) gives (4,0,1).
        /// </summary>
        public static List<Vector3> w01(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, 0, 1)); } return r; }
        public static List<Vector3> w01(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, 0, 1); } return r; }
        /// <summary>
        /// Mixes a constant into the middle slot. (1,2,3,4) gives (4,0,1): w first, literal zero,
        /// then x.
        /// </summary>
        public static List<Vector3> w0x(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, 0, v[i].x)); } return r; }
        public static List<Vector3> w0x(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, 0, v[i].x); } return r; }
        public static List<Vector3> w0y(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, 0, v[i].y)); } return r; }
        public static List<Vector3> w0y(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, 0, v[i].y); } return r; }
        public static List<Vector3> w0z(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, 0, v[i].z)); } return r; }
        public static List<Vector3> w0z(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, 0, v[i].z); } return r; }
        /// <summary>
        /// w appears in both outer slots around a zero. (1,2,3,4) gives (4,0,4).
        /// </summary>
        public static List<Vector3> w0w(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, 0, v[i].w)); } return r; }
        public static List<Vector3> w0w(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, 0, v[i].w); } return r; }
        /// <summary>
        /// Constant 1 in the second slot and 0 in the third. (1,2,3,4) gives (4,1,0).
        /// </summary>
        public static List<Vector3> w10(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, 1, 0)); } return r; }
        public static List<Vector3> w10(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, 1, 0); } return r; }
        /// <summary>
        /// Only the first slot varies per element. Each output is (w,1,1), so (1,2,3,4) gives
        /// (4,1,1).
        /// </summary>
        public static List<Vector3> w11(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, 1, 1)); } return r; }
        public static List<Vector3> w11(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, 1, 1); } return r; }
        /// <summary>
        /// (1,2,3,4) gives (4,1,1) here as well, but the last 1 comes from the source x, not from a
        /// constant. That last value changes when x changes.
        /// </summary>
        public static List<Vector3> w1x(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, 1, v[i].x)); } return r; }
        public static List<Vector3> w1x(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, 1, v[i].x); } return r; }
        public static List<Vector3> w1y(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, 1, v[i].y)); } return r; }
        public static List<Vector3> w1y(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, 1, v[i].y); } return r; }
        public static List<Vector3> w1z(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, 1, v[i].z)); } return r; }
        public static List<Vector3> w1z(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, 1, v[i].z); } return r; }
        public static List<Vector3> w1w(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, 1, v[i].w)); } return r; }
        public static List<Vector3> w1w(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, 1, v[i].w); } return r; }
        /// <summary>
        /// w then x, with a zero third slot. (1,2,3,4) gives (4,1,0).
        /// </summary>
        public static List<Vector3> wx0(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, v[i].x, 0)); } return r; }
        public static List<Vector3> wx0(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, v[i].x, 0); } return r; }
        public static List<Vector3> wx1(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, v[i].x, 1)); } return r; }
        public static List<Vector3> wx1(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, v[i].x, 1); } return r; }
        /// <summary>
        /// x fills two slots after w. (1,2,3,4) gives (4,1,1).
        /// </summary>
        public static List<Vector3> wxx(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, v[i].x, v[i].x)); } return r; }
        public static List<Vector3> wxx(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, v[i].x, v[i].x); } return r; }
        /// <summary>
        /// Moves w to the front and shifts x and y one place right, dropping z. (1,2,3,4) gives
        /// (4,1,2).
        /// </summary>
        public static List<Vector3> wxy(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, v[i].x, v[i].y)); } return r; }
        public static List<Vector3> wxy(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, v[i].x, v[i].y); } return r; }
        public static List<Vector3> wxz(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, v[i].x, v[i].z)); } return r; }
        public static List<Vector3> wxz(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, v[i].x, v[i].z); } return r; }
        /// <summary>
        /// Sandwiches x between two copies of w. (1,2,3,4) gives (4,1,4).
        /// </summary>
        public static List<Vector3> wxw(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, v[i].x, v[i].w)); } return r; }
        public static List<Vector3> wxw(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, v[i].x, v[i].w); } return r; }
        /// <summary>
        /// Skips x and z. (1,2,3,4) gives (4,2,0).
        /// </summary>
        public static List<Vector3> wy0(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, v[i].y, 0)); } return r; }
        public static List<Vector3> wy0(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, v[i].y, 0); } return r; }
        public static List<Vector3> wy1(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, v[i].y, 1)); } return r; }
        public static List<Vector3> wy1(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, v[i].y, 1); } return r; }
        /// <summary>
        /// The allocating variant for w, y, x. (1,2,3,4) gives (4,2,1), and v itself is not
        /// modified.
        /// </summary>
        public static List<Vector3> wyx(List<Vector4> v) { List<Vector3> r = new List<Vector3>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector3(v[i].w, v[i].y, v[i].x)); } return r; }
        /// <summary>
        /// In-place variant for w, y, x. Each r[i] gets (v[i].w, v[i].y, v[i].x). A null r throws
        /// NullReferenceException on the first write, but only when v is non-empty. An empty v
        /// returns r untouched.
        /// </summary>
        public static List<Vector3> wyx(List<Vector4> v, ref List<Vector3> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].w, v[i].y, v[i].x); } return r; }
    }
}
