/*
 * Rearranges the components of each Vector4 in an array, building each output element from the
 * source's x, y, z or w or from the constants 0 and 1, in the order the method name spells. Every
 * pattern comes as a pair of overloads. One allocates and returns a new array of the same length.
 * The other writes into a caller-supplied array r and returns that same array. No state is shared,
 * and output element i depends only on input element i, so the loops hold no ordering dependence
 * between elements.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles {
    public static partial class Swizzle {
        /// <summary>
        /// Allocating overload: each element (x, y, z, w) becomes (z, w, x, w), so (1, 2, 3, 4)
        /// becomes (3, 4, 1, 4) and the source y is dropped. An empty input yields an empty array.
        /// A null input throws when v.Length is read.
        /// </summary>
        public static Vector4[] zwxw(Vector4[] v) {
            // The result is sized exactly to v.Length so indices match one to one. Every default
            // zero element is overwritten by the loop below, so none of those zeros survive.
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                // All four constructor arguments are read from v[i] before the new struct is
                // stored. Vector4 is a value type, so the stored element shares nothing with the
                // source and later edits to v do not affect it.
                array[i] = new Vector4(v[i].z, v[i].w, v[i].x, v[i].w);
            }
            // The caller receives a new array, and the input array is left unchanged.
            return array;
        }
        /// <summary>
        /// Non-allocating overload: fills r[0..v.Length-1] with the same (z, w, x, w) pattern. r
        /// must be non-null and at least v.Length long, or an exception is thrown partway through
        /// and only the elements before the failing index are written. Elements of r past v.Length
        /// keep their old values.
        /// </summary>
        public static Vector4[] zwxw(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                // Passing the same array as both v and r is allowed here. Each output element
                // reads only v[i], and all reads finish before r[i] is assigned, so the array can
                // be swizzled in place.
                r[i] = new Vector4(v[i].z, v[i].w, v[i].x, v[i].w);
            }
            // The method never assigns r itself, so the ref only passes the caller's reference
            // through. The returned value is that same array, which allows the call to be used
            // inline.
            return r;
        }
        /// <summary>
        /// Pattern (z, w, y, 0): (1, 2, 3, 4) becomes (3, 4, 2, 0). The source x is discarded, and
        /// the output w is always 0 whatever the input holds.
        /// </summary>
        public static Vector4[] zwy0(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].z, v[i].w, v[i].y, 0f);
            }
            return array;
        }
        public static Vector4[] zwy0(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                // The literal 0f overwrites whatever r[i].w held before, so stale data in a reused
                // buffer never leaks through.
                r[i] = new Vector4(v[i].z, v[i].w, v[i].y, 0f);
            }
            return r;
        }
        /// <summary>
        /// Pattern (z, w, y, 1): (1, 2, 3, 4) becomes (3, 4, 2, 1). The output w is fixed at 1
        /// rather than taken from any input component.
        /// </summary>
        public static Vector4[] zwy1(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].z, v[i].w, v[i].y, 1f);
            }
            return array;
        }
        public static Vector4[] zwy1(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].z, v[i].w, v[i].y, 1f);
            }
            return r;
        }
        /// <summary>
        /// Pattern (z, w, y, x) is a full permutation that keeps all four values. Applying it
        /// repeatedly cycles with period four: (1, 2, 3, 4) → (3, 4, 2, 1) → (2, 1, 4, 3) → (4, 3,
        /// 1, 2) → (1, 2, 3, 4).
        /// </summary>
        public static Vector4[] zwyx(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].z, v[i].w, v[i].y, v[i].x);
            }
            return array;
        }
        /// <summary>
        /// The in-place use with r == v works for this permutation too, since each element is
        /// rebuilt from its own copy of the four source values.
        /// </summary>
        public static Vector4[] zwyx(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].z, v[i].w, v[i].y, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Pattern (z, w, y, y): y fills both output z and output w. For example (1, 2, 3, 4)
        /// becomes (3, 4, 2, 2), and x is lost.
        /// </summary>
        public static Vector4[] zwyy(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].z, v[i].w, v[i].y, v[i].y);
            }
            return array;
        }
        public static Vector4[] zwyy(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].z, v[i].w, v[i].y, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Pattern (z, w, y, z): the source z appears twice. For example (1, 2, 3, 4) becomes (3,
        /// 4, 2, 3).
        /// </summary>
        public static Vector4[] zwyz(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].z, v[i].w, v[i].y, v[i].z);
            }
            return array;
        }
        public static Vector4[] zwyz(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].z, v[i].w, v[i].y, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Pattern (z, w, y, w): the source w appears twice. For example (1, 2, 3, 4) becomes (3,
        /// 4, 2, 4).
        /// </summary>
        public static Vector4[] zwyw(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].z, v[i].w, v[i].y, v[i].w);
            }
            return array;
        }
        public static Vector4[] zwyw(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].z, v[i].w, v[i].y, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// Pattern (z, w, z, 0): for example (1, 2, 3, 4) becomes (3, 4, 3, 0). Neither x nor y of
        /// the source reaches the output.
        /// </summary>
        public static Vector4[] zwz0(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].z, v[i].w, v[i].z, 0f);
            }
            return array;
        }
        public static Vector4[] zwz0(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].z, v[i].w, v[i].z, 0f);
            }
            return r;
        }
        /// <summary>
        /// Pattern (z, w, z, 1): for example (1, 2, 3, 4) becomes (3, 4, 3, 1).
        /// </summary>
        public static Vector4[] zwz1(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].z, v[i].w, v[i].z, 1f);
            }
            return array;
        }
        public static Vector4[] zwz1(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].z, v[i].w, v[i].z, 1f);
            }
            return r;
        }
        /// <summary>
        /// Pattern (z, w, z, x): for example (1, 2, 3, 4) becomes (3, 4, 3, 1), which here matches
        /// zwz1 only because the source x happens to be 1.
        /// </summary>
        public static Vector4[] zwzx(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].z, v[i].w, v[i].z, v[i].x);
            }
            return array;
        }
        public static Vector4[] zwzx(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].z, v[i].w, v[i].z, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Pattern (z, w, z, y): for example (1, 2, 3, 4) becomes (3, 4, 3, 2).
        /// </summary>
        public static Vector4[] zwzy(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].z, v[i].w, v[i].z, v[i].y);
            }
            return array;
        }
        public static Vector4[] zwzy(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].z, v[i].w, v[i].z, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Pattern (z, w, z, z): z fills three of the four slots. For example (1, 2, 3, 4) becomes
        /// (3, 4, 3, 3).
        /// </summary>
        public static Vector4[] zwzz(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].z, v[i].w, v[i].z, v[i].z);
            }
            return array;
        }
        public static Vector4[] zwzz(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].z, v[i].w, v[i].z, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Pattern (z, w, z, w) copies the upper pair into both halves: (1, 2, 3, 4) becomes (3, 4,
        /// 3, 4). Applying it a second time changes nothing, because the output's z and w equal its
        /// x and y.
        /// </summary>
        public static Vector4[] zwzw(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].z, v[i].w, v[i].z, v[i].w);
            }
            return array;
        }
        public static Vector4[] zwzw(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].z, v[i].w, v[i].z, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// Pattern (z, w, w, 0): for example (1, 2, 3, 4) becomes (3, 4, 4, 0).
        /// </summary>
        public static Vector4[] zww0(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].z, v[i].w, v[i].w, 0f);
            }
            return array;
        }
        public static Vector4[] zww0(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].z, v[i].w, v[i].w, 0f);
            }
            return r;
        }
        /// <summary>
        /// Pattern (z, w, w, 1): for example (1, 2, 3, 4) becomes (3, 4, 4, 1).
        /// </summary>
        public static Vector4[] zww1(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].z, v[i].w, v[i].w, 1f);
            }
            return array;
        }
        public static Vector4[] zww1(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].z, v[i].w, v[i].w, 1f);
            }
            return r;
        }
        /// <summary>
        /// Pattern (z, w, w, x): for example (1, 2, 3, 4) becomes (3, 4, 4, 1).
        /// </summary>
        public static Vector4[] zwwx(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].z, v[i].w, v[i].w, v[i].x);
            }
            return array;
        }
        public static Vector4[] zwwx(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].z, v[i].w, v[i].w, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Pattern (z, w, w, y): for example (1, 2, 3, 4) becomes (3, 4, 4, 2).
        /// </summary>
        public static Vector4[] zwwy(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].z, v[i].w, v[i].w, v[i].y);
            }
            return array;
        }
        public static Vector4[] zwwy(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].z, v[i].w, v[i].w, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Pattern (z, w, w, z) mirrors the upper pair: (1, 2, 3, 4) becomes (3, 4, 4, 3).
        /// </summary>
        public static Vector4[] zwwz(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].z, v[i].w, v[i].w, v[i].z);
            }
            return array;
        }
        public static Vector4[] zwwz(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].z, v[i].w, v[i].w, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Pattern (z, w, w, w): w fills every slot but the first. For example (1, 2, 3, 4) becomes
        /// (3, 4, 4, 4).
        /// </summary>
        public static Vector4[] zwww(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].z, v[i].w, v[i].w, v[i].w);
            }
            return array;
        }
        public static Vector4[] zwww(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].z, v[i].w, v[i].w, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, 0, 0) moves the source w into x and zeroes the rest: (1, 2, 3, 4) becomes
        /// (4, 0, 0, 0). Three of the four outputs are constants.
        /// </summary>
        public static Vector4[] w000(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, 0f, 0f);
            }
            return array;
        }
        public static Vector4[] w000(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                // Each r[i] is fully replaced, so a buffer holding old data ends up with exactly
                // (w, 0, 0, 0) in every written slot.
                r[i] = new Vector4(v[i].w, 0f, 0f, 0f);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, 0, 1): for example (1, 2, 3, 4) becomes (4, 0, 0, 1), whatever the source
        /// x, y and z were.
        /// </summary>
        public static Vector4[] w001(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, 0f, 1f);
            }
            return array;
        }
        public static Vector4[] w001(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, 0f, 1f);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, 0, x) swaps the outer components and zeroes the middle: (1, 2, 3, 4)
        /// becomes (4, 0, 0, 1).
        /// </summary>
        public static Vector4[] w00x(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, 0f, v[i].x);
            }
            return array;
        }
        public static Vector4[] w00x(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, 0f, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, 0, y): for example (1, 2, 3, 4) becomes (4, 0, 0, 2).
        /// </summary>
        public static Vector4[] w00y(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, 0f, v[i].y);
            }
            return array;
        }
        public static Vector4[] w00y(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, 0f, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, 0, z): for example (1, 2, 3, 4) becomes (4, 0, 0, 3).
        /// </summary>
        public static Vector4[] w00z(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, 0f, v[i].z);
            }
            return array;
        }
        public static Vector4[] w00z(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, 0f, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, 0, w): the source w appears at both ends. For example (1, 2, 3, 4)
        /// becomes (4, 0, 0, 4).
        /// </summary>
        public static Vector4[] w00w(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, 0f, v[i].w);
            }
            return array;
        }
        public static Vector4[] w00w(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, 0f, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, 1, 0): for example (1, 2, 3, 4) becomes (4, 0, 1, 0). Only the first
        /// output component depends on the input.
        /// </summary>
        public static Vector4[] w010(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, 1f, 0f);
            }
            return array;
        }
        public static Vector4[] w010(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, 1f, 0f);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, 1, 1): for example (1, 2, 3, 4) becomes (4, 0, 1, 1).
        /// </summary>
        public static Vector4[] w011(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, 1f, 1f);
            }
            return array;
        }
        public static Vector4[] w011(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, 1f, 1f);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, 1, x): for example (1, 2, 3, 4) becomes (4, 0, 1, 1). Here x and the
        /// constant agree only by coincidence of the sample.
        /// </summary>
        public static Vector4[] w01x(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, 1f, v[i].x);
            }
            return array;
        }
        public static Vector4[] w01x(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, 1f, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, 1, y): for example (1, 2, 3, 4) becomes (4, 0, 1, 2).
        /// </summary>
        public static Vector4[] w01y(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, 1f, v[i].y);
            }
            return array;
        }
        public static Vector4[] w01y(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, 1f, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, 1, z): for example (1, 2, 3, 4) becomes (4, 0, 1, 3).
        /// </summary>
        public static Vector4[] w01z(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, 1f, v[i].z);
            }
            return array;
        }
        public static Vector4[] w01z(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, 1f, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, 1, w): for example (1, 2, 3, 4) becomes (4, 0, 1, 4).
        /// </summary>
        public static Vector4[] w01w(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, 1f, v[i].w);
            }
            return array;
        }
        public static Vector4[] w01w(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, 1f, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, x, 0): for example (1, 2, 3, 4) becomes (4, 0, 1, 0).
        /// </summary>
        public static Vector4[] w0x0(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, v[i].x, 0f);
            }
            return array;
        }
        public static Vector4[] w0x0(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, v[i].x, 0f);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, x, 1): for example (1, 2, 3, 4) becomes (4, 0, 1, 1).
        /// </summary>
        public static Vector4[] w0x1(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, v[i].x, 1f);
            }
            return array;
        }
        public static Vector4[] w0x1(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, v[i].x, 1f);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, x, x): for example (1, 2, 3, 4) becomes (4, 0, 1, 1).
        /// </summary>
        public static Vector4[] w0xx(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, v[i].x, v[i].x);
            }
            return array;
        }
        public static Vector4[] w0xx(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, v[i].x, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, x, y) shifts x and y into the upper half and puts w first: (1, 2, 3, 4)
        /// becomes (4, 0, 1, 2). The source z is dropped.
        /// </summary>
        public static Vector4[] w0xy(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, v[i].x, v[i].y);
            }
            return array;
        }
        public static Vector4[] w0xy(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, v[i].x, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, x, z): for example (1, 2, 3, 4) becomes (4, 0, 1, 3).
        /// </summary>
        public static Vector4[] w0xz(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, v[i].x, v[i].z);
            }
            return array;
        }
        public static Vector4[] w0xz(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, v[i].x, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, x, w): for example (1, 2, 3, 4) becomes (4, 0, 1, 4).
        /// </summary>
        public static Vector4[] w0xw(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, v[i].x, v[i].w);
            }
            return array;
        }
        public static Vector4[] w0xw(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, v[i].x, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, y, 0): for example (1, 2, 3, 4) becomes (4, 0, 2, 0).
        /// </summary>
        public static Vector4[] w0y0(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, v[i].y, 0f);
            }
            return array;
        }
        public static Vector4[] w0y0(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, v[i].y, 0f);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, y, 1): for example (1, 2, 3, 4) becomes (4, 0, 2, 1).
        /// </summary>
        public static Vector4[] w0y1(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, v[i].y, 1f);
            }
            return array;
        }
        public static Vector4[] w0y1(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, v[i].y, 1f);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, y, x): for example (1, 2, 3, 4) becomes (4, 0, 2, 1). Only z is lost,
        /// since the middle slot is fixed at 0.
        /// </summary>
        public static Vector4[] w0yx(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, v[i].y, v[i].x);
            }
            return array;
        }
        public static Vector4[] w0yx(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, v[i].y, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, y, y): for example (1, 2, 3, 4) becomes (4, 0, 2, 2).
        /// </summary>
        public static Vector4[] w0yy(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, v[i].y, v[i].y);
            }
            return array;
        }
        public static Vector4[] w0yy(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, v[i].y, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, y, z): for example (1, 2, 3, 4) becomes (4, 0, 2, 3).
        /// </summary>
        public static Vector4[] w0yz(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, v[i].y, v[i].z);
            }
            return array;
        }
        public static Vector4[] w0yz(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, v[i].y, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, y, w): for example (1, 2, 3, 4) becomes (4, 0, 2, 4).
        /// </summary>
        public static Vector4[] w0yw(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, v[i].y, v[i].w);
            }
            return array;
        }
        public static Vector4[] w0yw(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, v[i].y, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, z, 0): for example (1, 2, 3, 4) becomes (4, 0, 3, 0).
        /// </summary>
        public static Vector4[] w0z0(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, v[i].z, 0f);
            }
            return array;
        }
        public static Vector4[] w0z0(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, v[i].z, 0f);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, z, 1): for example (1, 2, 3, 4) becomes (4, 0, 3, 1).
        /// </summary>
        public static Vector4[] w0z1(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, v[i].z, 1f);
            }
            return array;
        }
        public static Vector4[] w0z1(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, v[i].z, 1f);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, z, x): for example (1, 2, 3, 4) becomes (4, 0, 3, 1).
        /// </summary>
        public static Vector4[] w0zx(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, v[i].z, v[i].x);
            }
            return array;
        }
        public static Vector4[] w0zx(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, v[i].z, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, z, y): for example (1, 2, 3, 4) becomes (4, 0, 3, 2). This reverses the
        /// order of y, z and w into slots x, z and w, with y and w trading places.
        /// </summary>
        public static Vector4[] w0zy(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, v[i].z, v[i].y);
            }
            return array;
        }
        public static Vector4[] w0zy(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, v[i].z, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Pattern (w, 0, z, z): for example (1, 2, 3, 4) becomes (4, 0, 3, 3).
        /// </summary>
        public static Vector4[] w0zz(Vector4[] v) {
            Vector4[] array = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i += 1) {
                array[i] = new Vector4(v[i].w, 0f, v[i].z, v[i].z);
            }
            return array;
        }
        /// <summary>
        /// As with every ref overload here, r must hold at least v.Length elements. An empty v
        /// leaves r untouched and returns it as is.
        /// </summary>
        public static Vector4[] w0zz(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i += 1) {
                r[i] = new Vector4(v[i].w, 0f, v[i].z, v[i].z);
            }
            return r;
        }
    }
}
