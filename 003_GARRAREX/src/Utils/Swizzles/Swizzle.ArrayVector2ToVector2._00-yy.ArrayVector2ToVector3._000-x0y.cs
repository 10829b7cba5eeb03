/*
 * Builds arrays of Vector2 or Vector3 from an array of Vector2, where each component of each
 * result element is one of four things: the input element's x, its y, a literal 0, or a literal 1.
 * The method name, read left to right, spells the result's components in order, with a leading
 * underscore only where the name would otherwise start with a digit. Each pattern comes as a pair
 * of overloads: one allocates a fresh result of v.Length elements, and the other fills a
 * caller-supplied array r and returns it. The methods share no state. Each loops once over v and
 * builds element i of the result from v[i] alone.
 */
namespace GARRAREX.Utils.Swizzles {
    using UnityEngine;
    
    public static partial class Swizzle {
        /// <summary>
        /// Allocates a result of v.Length elements and sets each to (0,0). The input's components
        /// are never read, only its length, so an empty v yields an empty array and a null v throws
        /// on v.Length.
        /// </summary>
        public static Vector2[] _00(Vector2[] v) {
            Vector2[] r = new Vector2[v.Length];
            // new Vector2[] already holds (0,0) in every slot because Vector2 is a struct whose
            // default is zero. The loop still writes each slot explicitly, as the non-constant
            // patterns must.
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(0, 0);
            }
            return r;
        }
        /// <summary>
        /// Writes into the caller's r instead of allocating, so a buffer can be reused across
        /// calls. r must hold at least v.Length elements, or the loop throws
        /// IndexOutOfRangeException partway, after the earlier slots are already overwritten. Slots
        /// of r beyond v.Length keep their old values.
        /// </summary>
        public static Vector2[] _00(Vector2[] v, ref Vector2[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(0, 0);
            }
            // Returns the same array the caller passed in. r is never reassigned here, so the
            // caller's variable still refers to the same array after the call.
            return r;
        }
        /// <summary>
        /// Gives one (0,1) per input element. For example, three inputs of any value produce three
        /// copies of (0,1).
        /// </summary>
        public static Vector2[] _01(Vector2[] v) {
            Vector2[] r = new Vector2[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(0, 1);
            }
            return r;
        }
        /// <summary>
        /// When v is empty the loop body never runs, so r is returned exactly as passed, even if it
        /// is null.
        /// </summary>
        public static Vector2[] _01(Vector2[] v, ref Vector2[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(0, 1);
            }
            return r;
        }
        /// <summary>
        /// Moves the input's x into the second slot and drops y. For example, (4,9) becomes (0,4).
        /// </summary>
        public static Vector2[] _0x(Vector2[] v) {
            Vector2[] r = new Vector2[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(0, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Element i depends only on v[i], and the right-hand side is evaluated before the store.
        /// Passing v itself as r therefore works in place: (4,9) becomes (0,4).
        /// </summary>
        public static Vector2[] _0x(Vector2[] v, ref Vector2[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(0, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Moves y into the second slot and drops x. For example, (4,9) becomes (0,9).
        /// </summary>
        public static Vector2[] _0y(Vector2[] v) {
            Vector2[] r = new Vector2[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(0, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// The same length rule applies: r needs at least v.Length slots, and extra slots are left
        /// untouched.
        /// </summary>
        public static Vector2[] _0y(Vector2[] v, ref Vector2[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(0, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Gives one (1,0) per input element. Only v.Length is used.
        /// </summary>
        public static Vector2[] _10(Vector2[] v) {
            Vector2[] r = new Vector2[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(1, 0);
            }
            return r;
        }
        /// <summary>
        /// Overwrites the first v.Length slots of r with (1,0), whatever they held before.
        /// </summary>
        public static Vector2[] _10(Vector2[] v, ref Vector2[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(1, 0);
            }
            return r;
        }
        /// <summary>
        /// Gives one (1,1) per input element. An empty v gives an empty array.
        /// </summary>
        public static Vector2[] _11(Vector2[] v) {
            Vector2[] r = new Vector2[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(1, 1);
            }
            return r;
        }
        public static Vector2[] _11(Vector2[] v, ref Vector2[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(1, 1);
            }
            return r;
        }
        /// <summary>
        /// The first slot is fixed at 1 and the second takes x. For example, (4,9) becomes (1,4).
        /// </summary>
        public static Vector2[] _1x(Vector2[] v) {
            Vector2[] r = new Vector2[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(1, v[i].x);
            }
            return r;
        }
        public static Vector2[] _1x(Vector2[] v, ref Vector2[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(1, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// The first slot is fixed at 1 and the second takes y. For example, (4,9) becomes (1,9).
        /// </summary>
        public static Vector2[] _1y(Vector2[] v) {
            Vector2[] r = new Vector2[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(1, v[i].y);
            }
            return r;
        }
        public static Vector2[] _1y(Vector2[] v, ref Vector2[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(1, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Keeps x and zeroes y. For example, (4,9) becomes (4,0).
        /// </summary>
        public static Vector2[] x0(Vector2[] v) {
            Vector2[] r = new Vector2[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].x, 0);
            }
            return r;
        }
        public static Vector2[] x0(Vector2[] v, ref Vector2[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].x, 0);
            }
            return r;
        }
        /// <summary>
        /// Keeps x and sets y to 1. For example, (4,9) becomes (4,1).
        /// </summary>
        public static Vector2[] x1(Vector2[] v) {
            Vector2[] r = new Vector2[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].x, 1);
            }
            return r;
        }
        public static Vector2[] x1(Vector2[] v, ref Vector2[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].x, 1);
            }
            return r;
        }
        /// <summary>
        /// Duplicates x into both slots. For example, (4,9) becomes (4,4).
        /// </summary>
        public static Vector2[] xx(Vector2[] v) {
            Vector2[] r = new Vector2[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].x, v[i].x);
            }
            return r;
        }
        public static Vector2[] xx(Vector2[] v, ref Vector2[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].x, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Copies every element unchanged into a new array. Because Vector2 is a value type, later
        /// writes to either array do not show in the other.
        /// </summary>
        public static Vector2[] xy(Vector2[] v) {
            Vector2[] r = new Vector2[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].x, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Copies v into r element by element. If r is v itself, each element is rewritten with its
        /// own value.
        /// </summary>
        public static Vector2[] xy(Vector2[] v, ref Vector2[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].x, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Moves y into the first slot and zeroes the second. For example, (4,9) becomes (9,0).
        /// </summary>
        public static Vector2[] y0(Vector2[] v) {
            Vector2[] r = new Vector2[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].y, 0);
            }
            return r;
        }
        public static Vector2[] y0(Vector2[] v, ref Vector2[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].y, 0);
            }
            return r;
        }
        /// <summary>
        /// Moves y first and sets the second slot to 1. For example, (4,9) becomes (9,1).
        /// </summary>
        public static Vector2[] y1(Vector2[] v) {
            Vector2[] r = new Vector2[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].y, 1);
            }
            return r;
        }
        public static Vector2[] y1(Vector2[] v, ref Vector2[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].y, 1);
            }
            return r;
        }
        /// <summary>
        /// Swaps the two components. For example, (4,9) becomes (9,4), and applying yx twice gives
        /// back the original values.
        /// </summary>
        public static Vector2[] yx(Vector2[] v) {
            Vector2[] r = new Vector2[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].y, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// An in-place swap with r equal to v works, because both v[i].y and v[i].x are read into
        /// the new Vector2 before r[i] is stored.
        /// </summary>
        public static Vector2[] yx(Vector2[] v, ref Vector2[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].y, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Duplicates y into both slots. For example, (4,9) becomes (9,9).
        /// </summary>
        public static Vector2[] yy(Vector2[] v) {
            Vector2[] r = new Vector2[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].y, v[i].y);
            }
            return r;
        }
        public static Vector2[] yy(Vector2[] v, ref Vector2[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector2(v[i].y, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// From here on the result is a Vector3, whose three name letters fill x, y and z in order.
        /// Here the result is all zeros, one per input element.
        /// </summary>
        public static Vector3[] _000(Vector2[] v) {
            // A fresh Vector3 array already holds (0,0,0) in every slot because Vector3 defaults
            // to zero. The loop then writes the same value again.
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 0, 0);
            }
            return r;
        }
        /// <summary>
        /// The result type is Vector3[] while v is Vector2[], so r cannot be the same array as v in
        /// this family.
        /// </summary>
        public static Vector3[] _000(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 0, 0);
            }
            return r;
        }
        /// <summary>
        /// Gives one (0,0,1) per input element. The input's values are ignored.
        /// </summary>
        public static Vector3[] _001(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 0, 1);
            }
            return r;
        }
        public static Vector3[] _001(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 0, 1);
            }
            return r;
        }
        /// <summary>
        /// Puts x in z and zeroes the rest. For example, (4,9) becomes (0,0,4).
        /// </summary>
        public static Vector3[] _00x(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 0, v[i].x);
            }
            return r;
        }
        public static Vector3[] _00x(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 0, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Puts y in z. For example, (4,9) becomes (0,0,9).
        /// </summary>
        public static Vector3[] _00y(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 0, v[i].y);
            }
            return r;
        }
        public static Vector3[] _00y(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 0, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Gives one (0,1,0) per input element.
        /// </summary>
        public static Vector3[] _010(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 1, 0);
            }
            return r;
        }
        public static Vector3[] _010(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 1, 0);
            }
            return r;
        }
        /// <summary>
        /// Gives one (0,1,1) per input element.
        /// </summary>
        public static Vector3[] _011(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 1, 1);
            }
            return r;
        }
        public static Vector3[] _011(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 1, 1);
            }
            return r;
        }
        /// <summary>
        /// The first two slots are fixed at 0 and 1, and z takes x. For example, (4,9) becomes
        /// (0,1,4).
        /// </summary>
        public static Vector3[] _01x(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 1, v[i].x);
            }
            return r;
        }
        public static Vector3[] _01x(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 1, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Same fixed prefix as _01x, with z taking y instead. For example, (4,9) becomes (0,1,9).
        /// </summary>
        public static Vector3[] _01y(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 1, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// r must have at least v.Length slots, or an IndexOutOfRangeException is thrown after some
        /// slots are written.
        /// </summary>
        public static Vector3[] _01y(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, 1, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Puts x in the middle slot. For example, (4,9) becomes (0,4,0).
        /// </summary>
        public static Vector3[] _0x0(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, v[i].x, 0);
            }
            return r;
        }
        public static Vector3[] _0x0(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, v[i].x, 0);
            }
            return r;
        }
        /// <summary>
        /// Puts x in the middle slot and fixes z at 1. For example, (4,9) becomes (0,4,1).
        /// </summary>
        public static Vector3[] _0x1(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, v[i].x, 1);
            }
            return r;
        }
        public static Vector3[] _0x1(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, v[i].x, 1);
            }
            return r;
        }
        /// <summary>
        /// Copies x into both y and z. For example, (4,9) becomes (0,4,4).
        /// </summary>
        public static Vector3[] _0xx(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, v[i].x, v[i].x);
            }
            return r;
        }
        public static Vector3[] _0xx(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, v[i].x, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Shifts the input one slot to the right behind a 0. For example, (4,9) becomes (0,4,9).
        /// </summary>
        public static Vector3[] _0xy(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, v[i].x, v[i].y);
            }
            return r;
        }
        public static Vector3[] _0xy(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, v[i].x, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Puts y in the middle slot. For example, (4,9) becomes (0,9,0).
        /// </summary>
        public static Vector3[] _0y0(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, v[i].y, 0);
            }
            return r;
        }
        public static Vector3[] _0y0(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, v[i].y, 0);
            }
            return r;
        }
        /// <summary>
        /// Puts y in the middle slot and fixes z at 1. For example, (4,9) becomes (0,9,1).
        /// </summary>
        public static Vector3[] _0y1(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, v[i].y, 1);
            }
            return r;
        }
        public static Vector3[] _0y1(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, v[i].y, 1);
            }
            return r;
        }
        /// <summary>
        /// Swaps the components behind a leading 0. For example, (4,9) becomes (0,9,4).
        /// </summary>
        public static Vector3[] _0yx(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, v[i].y, v[i].x);
            }
            return r;
        }
        public static Vector3[] _0yx(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, v[i].y, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Copies y into both y and z. For example, (4,9) becomes (0,9,9).
        /// </summary>
        public static Vector3[] _0yy(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, v[i].y, v[i].y);
            }
            return r;
        }
        public static Vector3[] _0yy(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(0, v[i].y, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Gives one (1,0,0) per input element.
        /// </summary>
        public static Vector3[] _100(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, 0, 0);
            }
            return r;
        }
        public static Vector3[] _100(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, 0, 0);
            }
            return r;
        }
        /// <summary>
        /// Gives one (1,0,1) per input element.
        /// </summary>
        public static Vector3[] _101(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, 0, 1);
            }
            return r;
        }
        public static Vector3[] _101(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, 0, 1);
            }
            return r;
        }
        /// <summary>
        /// Puts x in z behind the fixed 1 and 0. For example, (4,9) becomes (1,0,4).
        /// </summary>
        public static Vector3[] _10x(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, 0, v[i].x);
            }
            return r;
        }
        public static Vector3[] _10x(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, 0, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Puts y in z behind the fixed 1 and 0. For example, (4,9) becomes (1,0,9).
        /// </summary>
        public static Vector3[] _10y(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, 0, v[i].y);
            }
            return r;
        }
        public static Vector3[] _10y(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, 0, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Gives one (1,1,0) per input element.
        /// </summary>
        public static Vector3[] _110(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, 1, 0);
            }
            return r;
        }
        public static Vector3[] _110(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, 1, 0);
            }
            return r;
        }
        /// <summary>
        /// Gives one (1,1,1) per input element. An empty v yields an empty result.
        /// </summary>
        public static Vector3[] _111(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, 1, 1);
            }
            return r;
        }
        public static Vector3[] _111(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, 1, 1);
            }
            return r;
        }
        /// <summary>
        /// Puts x in z behind two fixed 1s. For example, (4,9) becomes (1,1,4).
        /// </summary>
        public static Vector3[] _11x(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, 1, v[i].x);
            }
            return r;
        }
        public static Vector3[] _11x(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, 1, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Puts y in z behind two fixed 1s. For example, (4,9) becomes (1,1,9).
        /// </summary>
        public static Vector3[] _11y(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, 1, v[i].y);
            }
            return r;
        }
        public static Vector3[] _11y(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, 1, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Puts x in the middle between a fixed 1 and 0. For example, (4,9) becomes (1,4,0).
        /// </summary>
        public static Vector3[] _1x0(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, v[i].x, 0);
            }
            return r;
        }
        public static Vector3[] _1x0(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, v[i].x, 0);
            }
            return r;
        }
        /// <summary>
        /// Puts x in the middle between two fixed 1s. For example, (4,9) becomes (1,4,1).
        /// </summary>
        public static Vector3[] _1x1(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, v[i].x, 1);
            }
            return r;
        }
        public static Vector3[] _1x1(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, v[i].x, 1);
            }
            return r;
        }
        /// <summary>
        /// Copies x into y and z behind a fixed 1. For example, (4,9) becomes (1,4,4).
        /// </summary>
        public static Vector3[] _1xx(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, v[i].x, v[i].x);
            }
            return r;
        }
        public static Vector3[] _1xx(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, v[i].x, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Shifts the input one slot to the right behind a 1. For example, (4,9) becomes (1,4,9).
        /// </summary>
        public static Vector3[] _1xy(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, v[i].x, v[i].y);
            }
            return r;
        }
        public static Vector3[] _1xy(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, v[i].x, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Puts y in the middle between a fixed 1 and 0. For example, (4,9) becomes (1,9,0).
        /// </summary>
        public static Vector3[] _1y0(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, v[i].y, 0);
            }
            return r;
        }
        public static Vector3[] _1y0(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, v[i].y, 0);
            }
            return r;
        }
        /// <summary>
        /// Puts y in the middle between two fixed 1s. For example, (4,9) becomes (1,9,1).
        /// </summary>
        public static Vector3[] _1y1(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, v[i].y, 1);
            }
            return r;
        }
        public static Vector3[] _1y1(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, v[i].y, 1);
            }
            return r;
        }
        /// <summary>
        /// Swaps the components behind a fixed 1. For example, (4,9) becomes (1,9,4).
        /// </summary>
        public static Vector3[] _1yx(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, v[i].y, v[i].x);
            }
            return r;
        }
        public static Vector3[] _1yx(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, v[i].y, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Copies y into y and z behind a fixed 1. For example, (4,9) becomes (1,9,9).
        /// </summary>
        public static Vector3[] _1yy(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, v[i].y, v[i].y);
            }
            return r;
        }
        public static Vector3[] _1yy(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(1, v[i].y, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Keeps x in place and zeroes y and z. For example, (4,9) becomes (4,0,0).
        /// </summary>
        public static Vector3[] x00(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, 0, 0);
            }
            return r;
        }
        public static Vector3[] x00(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, 0, 0);
            }
            return r;
        }
        /// <summary>
        /// Keeps x, zeroes y and sets z to 1. For example, (4,9) becomes (4,0,1).
        /// </summary>
        public static Vector3[] x01(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, 0, 1);
            }
            return r;
        }
        public static Vector3[] x01(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, 0, 1);
            }
            return r;
        }
        /// <summary>
        /// Copies x into both x and z, leaving the middle at 0. For example, (4,9) becomes (4,0,4).
        /// </summary>
        public static Vector3[] x0x(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, 0, v[i].x);
            }
            return r;
        }
        public static Vector3[] x0x(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, 0, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Keeps x in x and moves y into z, with the middle fixed at 0. For example, (4,9) becomes
        /// (4,0,9).
        /// </summary>
        public static Vector3[] x0y(Vector2[] v) {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, 0, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Fills the first v.Length slots of r with the (x,0,y) layout and returns r itself. A
        /// shorter r throws partway through, and a longer r keeps its trailing values.
        /// </summary>
        public static Vector3[] x0y(Vector2[] v, ref Vector3[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, 0, v[i].y);
            }
            return r;
        }
    }
}
