using System.Collections.Generic;

using UnityEngine;

namespace GARRAREX.Utils.Swizzles {

    /// <summary>
    /// Class containing swizzles for Vector4. 
    /// Swizzles work on the .x .y .z and .w properties of a Vector4 object - this class allows you to do a swizzle on a whole list of vector objects.
    /// </summary>
    public static partial class Swizzle {

        /// <summary>
        /// Swizzle wyw0 meaning w y w 0
        /// </summary>
        public static List<Vector4> wyw0(List<Vector4> v) {
            // Rule for every allocating overload in this class: capacity is set to v.Count so that
            // Add never has to reallocate. The result always has exactly v.Count elements in the
            // same order, and an empty v gives an empty list. A null v throws on v.Count before
            // anything is allocated. v is only read, so the caller's list is unchanged.
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Components are copied without arithmetic, so NaN and infinities pass through
                // unchanged. Example: (1,2,3,4) becomes (4,2,4,0). x is dropped and w appears
                // twice.
                r.Add(new Vector4(v[i].w, v[i].y, v[i].w, 0));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wyw0 meaning w y w 0
        /// </summary>
        public static List<Vector4> wyw0(List<Vector4> v, ref List<Vector4> r) {
            // Rule for every in-place overload in this class: r must already hold at least v.Count
            // elements, because assigning through the List indexer never grows the list. A shorter
            // r throws ArgumentOutOfRangeException partway through the loop, and the indices
            // before the failing one have already been overwritten by then. Elements of r past
            // v.Count are left as they were.
            for (int i = 0; i < v.Count; i++) {
                // v and r may be the same list. Each step reads only element i of v, as a Vector4
                // struct copy, and finishes building the new value before index i is written. No
                // later index depends on an earlier one, so every element still sees its own
                // original components. Example: (1,2,3,4) becomes (4,2,4,0).
                r[i] = new Vector4(v[i].w, v[i].y, v[i].w, 0);
            }
            // r is never reassigned, so the caller's reference still points at the list it passed
            // in, and the returned list is that same list. This allows the result to be used
            // directly in an expression.
            return r;
        }

        /// <summary>
        /// Swizzle wyw1 meaning w y w 1
        /// </summary>
        public static List<Vector4> wyw1(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // The literal 1 converts to 1f, so the last slot is exactly 1 whatever the input
                // holds. Example: (1,2,3,4) becomes (4,2,4,1).
                r.Add(new Vector4(v[i].w, v[i].y, v[i].w, 1));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wyw1 meaning w y w 1
        /// </summary>
        public static List<Vector4> wyw1(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].w, 1);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wywx meaning w y w x
        /// </summary>
        public static List<Vector4> wywx(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,2,4,1). Every slot here comes from the source, and
                // x moves into the last slot.
                r.Add(new Vector4(v[i].w, v[i].y, v[i].w, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wywx meaning w y w x
        /// </summary>
        public static List<Vector4> wywx(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].w, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wywy meaning w y w y
        /// </summary>
        public static List<Vector4> wywy(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,2,4,2). Only y and w survive, each written twice.
                r.Add(new Vector4(v[i].w, v[i].y, v[i].w, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wywy meaning w y w y
        /// </summary>
        public static List<Vector4> wywy(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].w, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wywz meaning w y w z
        /// </summary>
        public static List<Vector4> wywz(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,2,4,3). x is the only component dropped.
                r.Add(new Vector4(v[i].w, v[i].y, v[i].w, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wywz meaning w y w z
        /// </summary>
        public static List<Vector4> wywz(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].w, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wyww meaning w y w w
        /// </summary>
        public static List<Vector4> wyww(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,2,4,4). w fills three of the four slots.
                r.Add(new Vector4(v[i].w, v[i].y, v[i].w, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wyww meaning w y w w
        /// </summary>
        public static List<Vector4> wyww(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].y, v[i].w, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz00 meaning w z 0 0
        /// </summary>
        public static List<Vector4> wz00(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,0,0). Only z and w survive, and the last two
                // slots are always zero.
                r.Add(new Vector4(v[i].w, v[i].z, 0, 0));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz00 meaning w z 0 0
        /// </summary>
        public static List<Vector4> wz00(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, 0, 0);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz01 meaning w z 0 1
        /// </summary>
        public static List<Vector4> wz01(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,0,1). The last two slots are fixed at 0 and 1.
                r.Add(new Vector4(v[i].w, v[i].z, 0, 1));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz01 meaning w z 0 1
        /// </summary>
        public static List<Vector4> wz01(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, 0, 1);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz0x meaning w z 0 x
        /// </summary>
        public static List<Vector4> wz0x(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,0,1). This matches the wz01 output only because
                // x is 1 in this input.
                r.Add(new Vector4(v[i].w, v[i].z, 0, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz0x meaning w z 0 x
        /// </summary>
        public static List<Vector4> wz0x(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, 0, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz0y meaning w z 0 y
        /// </summary>
        public static List<Vector4> wz0y(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,0,2).
                r.Add(new Vector4(v[i].w, v[i].z, 0, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz0y meaning w z 0 y
        /// </summary>
        public static List<Vector4> wz0y(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, 0, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz0z meaning w z 0 z
        /// </summary>
        public static List<Vector4> wz0z(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4(v[i].w, v[i].z, 0, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz0z meaning w z 0 z
        /// </summary>
        public static List<Vector4> wz0z(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, 0, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz0w meaning w z 0 w
        /// </summary>
        public static List<Vector4> wz0w(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4(v[i].w, v[i].z, 0, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz0w meaning w z 0 w
        /// </summary>
        public static List<Vector4> wz0w(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, 0, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz10 meaning w z 1 0
        /// </summary>
        public static List<Vector4> wz10(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,1,0). The fixed values appear in the opposite
                // order from wz01.
                r.Add(new Vector4(v[i].w, v[i].z, 1, 0));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz10 meaning w z 1 0
        /// </summary>
        public static List<Vector4> wz10(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, 1, 0);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz11 meaning w z 1 1
        /// </summary>
        public static List<Vector4> wz11(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,1,1). The last two slots are always exactly 1.
                r.Add(new Vector4(v[i].w, v[i].z, 1, 1));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz11 meaning w z 1 1
        /// </summary>
        public static List<Vector4> wz11(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, 1, 1);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz1x meaning w z 1 x
        /// </summary>
        public static List<Vector4> wz1x(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,1,1). This matches wz11 only because x is 1 in
                // this input; with x = 5 the last slot would be 5.
                r.Add(new Vector4(v[i].w, v[i].z, 1, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz1x meaning w z 1 x
        /// </summary>
        public static List<Vector4> wz1x(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, 1, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz1y meaning w z 1 y
        /// </summary>
        public static List<Vector4> wz1y(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4(v[i].w, v[i].z, 1, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz1y meaning w z 1 y
        /// </summary>
        public static List<Vector4> wz1y(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, 1, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz1z meaning w z 1 z
        /// </summary>
        public static List<Vector4> wz1z(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4(v[i].w, v[i].z, 1, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz1z meaning w z 1 z
        /// </summary>
        public static List<Vector4> wz1z(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, 1, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz1w meaning w z 1 w
        /// </summary>
        public static List<Vector4> wz1w(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4(v[i].w, v[i].z, 1, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wz1w meaning w z 1 w
        /// </summary>
        public static List<Vector4> wz1w(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, 1, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzx0 meaning w z x 0
        /// </summary>
        public static List<Vector4> wzx0(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,1,0). y is dropped and the last slot is always
                // zero.
                r.Add(new Vector4(v[i].w, v[i].z, v[i].x, 0));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzx0 meaning w z x 0
        /// </summary>
        public static List<Vector4> wzx0(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].x, 0);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzx1 meaning w z x 1
        /// </summary>
        public static List<Vector4> wzx1(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,1,1). The fixed 1 replaces y.
                r.Add(new Vector4(v[i].w, v[i].z, v[i].x, 1));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzx1 meaning w z x 1
        /// </summary>
        public static List<Vector4> wzx1(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].x, 1);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzxx meaning w z x x
        /// </summary>
        public static List<Vector4> wzxx(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4(v[i].w, v[i].z, v[i].x, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzxx meaning w z x x
        /// </summary>
        public static List<Vector4> wzxx(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].x, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzxy meaning w z x y
        /// </summary>
        public static List<Vector4> wzxy(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,1,2). Each source component is used exactly
                // once, so no value is lost. Unlike wzyx, though, applying this twice gives
                // (2,1,4,3), not the original.
                r.Add(new Vector4(v[i].w, v[i].z, v[i].x, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzxy meaning w z x y
        /// </summary>
        public static List<Vector4> wzxy(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].x, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzxz meaning w z x z
        /// </summary>
        public static List<Vector4> wzxz(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,1,3). y is dropped and z is written twice.
                r.Add(new Vector4(v[i].w, v[i].z, v[i].x, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzxz meaning w z x z
        /// </summary>
        public static List<Vector4> wzxz(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].x, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzxw meaning w z x w
        /// </summary>
        public static List<Vector4> wzxw(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4(v[i].w, v[i].z, v[i].x, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzxw meaning w z x w
        /// </summary>
        public static List<Vector4> wzxw(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].x, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzy0 meaning w z y 0
        /// </summary>
        public static List<Vector4> wzy0(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,2,0). x is dropped and the last slot is always
                // zero.
                r.Add(new Vector4(v[i].w, v[i].z, v[i].y, 0));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzy0 meaning w z y 0
        /// </summary>
        public static List<Vector4> wzy0(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].y, 0);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzy1 meaning w z y 1
        /// </summary>
        public static List<Vector4> wzy1(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,2,1). This matches the wzyx output only because
                // x is 1 in this input; here the last slot is always 1.
                r.Add(new Vector4(v[i].w, v[i].z, v[i].y, 1));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzy1 meaning w z y 1
        /// </summary>
        public static List<Vector4> wzy1(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].y, 1);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzyx meaning w z y x
        /// </summary>
        public static List<Vector4> wzyx(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // This is the full reversal. (1,2,3,4) becomes (4,3,2,1). Applying wzyx to that
                // result gives (1,2,3,4) again, so this swizzle is its own inverse.
                r.Add(new Vector4(v[i].w, v[i].z, v[i].y, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzyx meaning w z y x
        /// </summary>
        public static List<Vector4> wzyx(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                // With v and r as the same list, this reverses the components of every element in
                // place. A second call on the same list restores the original values.
                r[i] = new Vector4(v[i].w, v[i].z, v[i].y, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzyy meaning w z y y
        /// </summary>
        public static List<Vector4> wzyy(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4(v[i].w, v[i].z, v[i].y, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzyy meaning w z y y
        /// </summary>
        public static List<Vector4> wzyy(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].y, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzyz meaning w z y z
        /// </summary>
        public static List<Vector4> wzyz(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,2,3).
                r.Add(new Vector4(v[i].w, v[i].z, v[i].y, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzyz meaning w z y z
        /// </summary>
        public static List<Vector4> wzyz(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].y, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzyw meaning w z y w
        /// </summary>
        public static List<Vector4> wzyw(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4(v[i].w, v[i].z, v[i].y, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzyw meaning w z y w
        /// </summary>
        public static List<Vector4> wzyw(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].y, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzz0 meaning w z z 0
        /// </summary>
        public static List<Vector4> wzz0(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,3,0). z fills both middle slots.
                r.Add(new Vector4(v[i].w, v[i].z, v[i].z, 0));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzz0 meaning w z z 0
        /// </summary>
        public static List<Vector4> wzz0(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].z, 0);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzz1 meaning w z z 1
        /// </summary>
        public static List<Vector4> wzz1(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4(v[i].w, v[i].z, v[i].z, 1));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzz1 meaning w z z 1
        /// </summary>
        public static List<Vector4> wzz1(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].z, 1);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzzx meaning w z z x
        /// </summary>
        public static List<Vector4> wzzx(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,3,1). y is dropped.
                r.Add(new Vector4(v[i].w, v[i].z, v[i].z, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzzx meaning w z z x
        /// </summary>
        public static List<Vector4> wzzx(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].z, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzzy meaning w z z y
        /// </summary>
        public static List<Vector4> wzzy(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4(v[i].w, v[i].z, v[i].z, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzzy meaning w z z y
        /// </summary>
        public static List<Vector4> wzzy(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].z, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzzz meaning w z z z
        /// </summary>
        public static List<Vector4> wzzz(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,3,3). Only z and w survive, with z in three
                // slots.
                r.Add(new Vector4(v[i].w, v[i].z, v[i].z, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzzz meaning w z z z
        /// </summary>
        public static List<Vector4> wzzz(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].z, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzzw meaning w z z w
        /// </summary>
        public static List<Vector4> wzzw(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,3,4). The output is symmetric, so reversing its
                // components leaves it unchanged.
                r.Add(new Vector4(v[i].w, v[i].z, v[i].z, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzzw meaning w z z w
        /// </summary>
        public static List<Vector4> wzzw(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].z, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzw0 meaning w z w 0
        /// </summary>
        public static List<Vector4> wzw0(List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // Example: (1,2,3,4) becomes (4,3,4,0). x and y are both dropped.
                r.Add(new Vector4(v[i].w, v[i].z, v[i].w, 0));
            }
            return r;
        }

        /// <summary>
        /// Swizzle wzw0 meaning w z w 0
        /// </summary>
        public static List<Vector4> wzw0(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].w, 0);
            }
            return r;
        }
    }
}
