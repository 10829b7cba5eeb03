/*
 * Builds arrays of Vector4 by taking each input vector and reordering, repeating or replacing its
 * components. The letters in a method name pick source components in output order, and a digit 0
 * or 1 puts that constant in its slot. Most patterns come as two overloads: one allocates a new
 * result array, and the ref one fills an array the caller supplies and returns it. The methods
 * share no state and call no other code here. Each output element is built only from the input
 * element at the same index.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle {
        /// <summary>
        /// Allocating overload: the result always has v.Length elements, so an empty input gives an
        /// empty array. A null v throws NullReferenceException when its Length is read. For
        /// example, (1,2,3,4) becomes (2,2,2,0).
        /// </summary>
        public static Vector4[] yyy0(Vector4[] v) {
            // A fresh array is allocated, so later changes to v or to the result do not affect
            // each other.
            Vector4[] r = new Vector4[v.Length];
            // The loop bound comes only from v, so each input index maps to the same output index
            // and nothing is skipped.
            for (int i = 0; i < v.Length; i++) {
                // Vector4 is a struct, so the new value is built from copies of the component
                // floats and stored in the array slot.
                r[i] = new Vector4(v[i].y, v[i].y, v[i].y, 0f);
            }
            return r;
        }

        /// <summary>
        /// Buffer overload: it writes into r instead of allocating. r must be non-null and at least
        /// v.Length long. If r is shorter, an IndexOutOfRangeException stops the loop part way, and
        /// the slots before that point are already overwritten. Slots past v.Length keep their old
        /// values. The method never reassigns r, so the caller's variable still names the same
        /// array afterward.
        /// </summary>
        public static Vector4[] yyy0(Vector4[] v, ref Vector4[] r) {
            // v and r may be the same array. Element i reads only v[i], and the whole new vector
            // is built before it is stored, so this works in place.
            for (int i = 0; i < v.Length; i++) {
                // The constructor arguments are evaluated before the store into r[i], which is why
                // an aliased v[i] is read before it is overwritten.
                r[i] = new Vector4(v[i].y, v[i].y, v[i].y, 0f);
            }
            // Returning the same r that was passed in lets the caller chain this result straight
            // into another swizzle call.
            return r;
        }

        /// <summary>
        /// This is yyy0 with the fourth slot set to 1f. For example, (1,2,3,4) becomes (2,2,2,1).
        /// </summary>
        public static Vector4[] yyy1(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].y, 1f);
            }
            return r;
        }

        /// <summary>
        /// Same buffer rules as the other ref overloads: r needs at least v.Length slots, and any
        /// extra slots are left as they were.
        /// </summary>
        public static Vector4[] yyy1(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].y, 1f);
            }
            return r;
        }

        /// <summary>
        /// Moves x into the last slot after three copies of y. For example, (1,2,3,4) becomes
        /// (2,2,2,1).
        /// </summary>
        public static Vector4[] yyyx(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].y, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// When r is v, the in-place result still holds, because x and y are read from the old v[i]
        /// before it is replaced.
        /// </summary>
        public static Vector4[] yyyx(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].y, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Broadcasts y to all four slots. For example, (1,2,3,4) becomes (2,2,2,2).
        /// </summary>
        public static Vector4[] yyyy(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].y, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// The buffer variant of yyyy. It has the same length requirement on r, and element i
        /// depends only on v[i].
        /// </summary>
        public static Vector4[] yyyy(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].y, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,2,2,3). The source w is dropped.
        /// </summary>
        public static Vector4[] yyyz(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].y, v[i].z);
            }
            return r;
        }

        public static Vector4[] yyyz(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].y, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,2,2,4). Only x is lost, and w stays in its own slot.
        /// </summary>
        public static Vector4[] yyyw(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].y, v[i].w);
            }
            return r;
        }

        public static Vector4[] yyyw(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].y, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// The third slot takes z and the last is fixed at 0f. For example, (1,2,3,4) becomes
        /// (2,2,3,0).
        /// </summary>
        public static Vector4[] yyz0(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].z, 0f);
            }
            return r;
        }

        public static Vector4[] yyz0(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].z, 0f);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,2,3,1). The 1f replaces the source w.
        /// </summary>
        public static Vector4[] yyz1(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].z, 1f);
            }
            return r;
        }

        public static Vector4[] yyz1(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].z, 1f);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,2,3,1), with x moved to the fourth slot.
        /// </summary>
        public static Vector4[] yyzx(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].z, v[i].x);
            }
            return r;
        }

        public static Vector4[] yyzx(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].z, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,2,3,2). y fills three of the four slots.
        /// </summary>
        public static Vector4[] yyzy(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].z, v[i].y);
            }
            return r;
        }

        public static Vector4[] yyzy(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].z, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,2,3,3). The x and w of the input are dropped.
        /// </summary>
        public static Vector4[] yyzz(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].z, v[i].z);
            }
            return r;
        }

        public static Vector4[] yyzz(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].z, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,2,3,4). Only the first slot changes, from x to y.
        /// </summary>
        public static Vector4[] yyzw(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].z, v[i].w);
            }
            return r;
        }

        public static Vector4[] yyzw(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].z, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// From here the third slot takes w. For example, (1,2,3,4) becomes (2,2,4,0).
        /// </summary>
        public static Vector4[] yyw0(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].w, 0f);
            }
            return r;
        }

        public static Vector4[] yyw0(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].w, 0f);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,2,4,1).
        /// </summary>
        public static Vector4[] yyw1(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].w, 1f);
            }
            return r;
        }

        public static Vector4[] yyw1(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].w, 1f);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,2,4,1). Here the 1 comes from the source x, not from a
        /// constant.
        /// </summary>
        public static Vector4[] yywx(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].w, v[i].x);
            }
            return r;
        }

        public static Vector4[] yywx(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].w, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,2,4,2).
        /// </summary>
        public static Vector4[] yywy(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].w, v[i].y);
            }
            return r;
        }

        public static Vector4[] yywy(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].w, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,2,4,3). The last two slots hold w and z in swapped
        /// order.
        /// </summary>
        public static Vector4[] yywz(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].w, v[i].z);
            }
            return r;
        }

        public static Vector4[] yywz(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].w, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,2,4,4).
        /// </summary>
        public static Vector4[] yyww(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].w, v[i].w);
            }
            return r;
        }

        public static Vector4[] yyww(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].y, v[i].w, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// The second slot switches to z from here on. Both trailing slots are 0f, so (1,2,3,4)
        /// becomes (2,3,0,0).
        /// </summary>
        public static Vector4[] yz00(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 0f, 0f);
            }
            return r;
        }

        public static Vector4[] yz00(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 0f, 0f);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,3,0,1).
        /// </summary>
        public static Vector4[] yz01(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 0f, 1f);
            }
            return r;
        }

        public static Vector4[] yz01(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 0f, 1f);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,3,0,1). Compared with yz01, the last slot copies x
        /// instead of a fixed 1.
        /// </summary>
        public static Vector4[] yz0x(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 0f, v[i].x);
            }
            return r;
        }

        public static Vector4[] yz0x(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 0f, v[i].x);
            }
            return r;
        }

        public static Vector4[] yz0y(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 0f, v[i].y);
            }
            return r;
        }

        public static Vector4[] yz0y(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 0f, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,3,0,3).
        /// </summary>
        public static Vector4[] yz0z(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 0f, v[i].z);
            }
            return r;
        }

        public static Vector4[] yz0z(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 0f, v[i].z);
            }
            return r;
        }

        public static Vector4[] yz0w(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 0f, v[i].w);
            }
            return r;
        }

        public static Vector4[] yz0w(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 0f, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// With the constants swapped, (1,2,3,4) becomes (2,3,1,0).
        /// </summary>
        public static Vector4[] yz10(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 1f, 0f);
            }
            return r;
        }

        public static Vector4[] yz10(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 1f, 0f);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,3,1,1).
        /// </summary>
        public static Vector4[] yz11(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 1f, 1f);
            }
            return r;
        }

        public static Vector4[] yz11(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 1f, 1f);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,3,1,1). The constant fills the third slot and the
        /// source x fills the fourth.
        /// </summary>
        public static Vector4[] yz1x(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 1f, v[i].x);
            }
            return r;
        }

        public static Vector4[] yz1x(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 1f, v[i].x);
            }
            return r;
        }

        public static Vector4[] yz1y(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 1f, v[i].y);
            }
            return r;
        }

        public static Vector4[] yz1y(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 1f, v[i].y);
            }
            return r;
        }

        public static Vector4[] yz1z(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 1f, v[i].z);
            }
            return r;
        }

        public static Vector4[] yz1z(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 1f, v[i].z);
            }
            return r;
        }

        public static Vector4[] yz1w(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 1f, v[i].w);
            }
            return r;
        }

        public static Vector4[] yz1w(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, 1f, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Rotates x, y and z to the left and sets the fourth slot to 0f, so (1,2,3,4) becomes
        /// (2,3,1,0).
        /// </summary>
        public static Vector4[] yzx0(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].x, 0f);
            }
            return r;
        }

        public static Vector4[] yzx0(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].x, 0f);
            }
            return r;
        }

        public static Vector4[] yzx1(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].x, 1f);
            }
            return r;
        }

        public static Vector4[] yzx1(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].x, 1f);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,3,1,1).
        /// </summary>
        public static Vector4[] yzxx(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].x, v[i].x);
            }
            return r;
        }

        public static Vector4[] yzxx(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].x, v[i].x);
            }
            return r;
        }

        public static Vector4[] yzxy(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].x, v[i].y);
            }
            return r;
        }

        public static Vector4[] yzxy(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].x, v[i].y);
            }
            return r;
        }

        public static Vector4[] yzxz(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].x, v[i].z);
            }
            return r;
        }

        public static Vector4[] yzxz(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].x, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// A three-component rotation that keeps w. For example, (1,2,3,4) becomes (2,3,1,4).
        /// </summary>
        public static Vector4[] yzxw(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].x, v[i].w);
            }
            return r;
        }

        public static Vector4[] yzxw(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].x, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,3,2,0).
        /// </summary>
        public static Vector4[] yzy0(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].y, 0f);
            }
            return r;
        }

        public static Vector4[] yzy0(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].y, 0f);
            }
            return r;
        }

        public static Vector4[] yzy1(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].y, 1f);
            }
            return r;
        }

        public static Vector4[] yzy1(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].y, 1f);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,3,2,1).
        /// </summary>
        public static Vector4[] yzyx(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].y, v[i].x);
            }
            return r;
        }

        public static Vector4[] yzyx(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].y, v[i].x);
            }
            return r;
        }

        public static Vector4[] yzyy(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].y, v[i].y);
            }
            return r;
        }

        public static Vector4[] yzyy(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].y, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Repeats the (y,z) pair twice. For example, (1,2,3,4) becomes (2,3,2,3).
        /// </summary>
        public static Vector4[] yzyz(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].y, v[i].z);
            }
            return r;
        }

        public static Vector4[] yzyz(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].y, v[i].z);
            }
            return r;
        }

        public static Vector4[] yzyw(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].y, v[i].w);
            }
            return r;
        }

        public static Vector4[] yzyw(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].y, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,3,3,0).
        /// </summary>
        public static Vector4[] yzz0(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].z, 0f);
            }
            return r;
        }

        public static Vector4[] yzz0(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].z, 0f);
            }
            return r;
        }

        public static Vector4[] yzz1(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].z, 1f);
            }
            return r;
        }

        public static Vector4[] yzz1(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].z, 1f);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,3,3,1).
        /// </summary>
        public static Vector4[] yzzx(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].z, v[i].x);
            }
            return r;
        }

        public static Vector4[] yzzx(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].z, v[i].x);
            }
            return r;
        }

        public static Vector4[] yzzy(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].z, v[i].y);
            }
            return r;
        }

        public static Vector4[] yzzy(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].z, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// For example, (1,2,3,4) becomes (2,3,3,3).
        /// </summary>
        public static Vector4[] yzzz(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].z, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Same contract as the other buffer overloads. r must be large enough, it may be the same
        /// array as v, and it is returned unchanged in identity.
        /// </summary>
        public static Vector4[] yzzz(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].z, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// This pattern has only an allocating overload in this class. For example, (1,2,3,4)
        /// becomes (2,3,3,4), so only the first two slots change.
        /// </summary>
        public static Vector4[] yzzw(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(v[i].y, v[i].z, v[i].z, v[i].w);
            }
            // The caller owns the returned array. Nothing else here keeps a reference to it.
            return r;
        }
    }
}
