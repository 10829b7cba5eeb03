/*
 * Builds Vector4 arrays from Vector3 arrays, placing chosen components of each input vector, or
 * the constants 0 and 1, into the four lanes of each output vector. Every operation comes in two
 * forms. One allocates a new array the length of v. The other writes into the caller's array r and
 * returns that same array, so one buffer can be reused across calls. Both forms walk v by index
 * and write to the same index, so output element i depends only on input element i. Every method
 * here puts 0 in the output x lane.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles {
    public static partial class Swizzle {

        /// <summary>
        /// Allocates a fresh array sized to v, so the result always has exactly v.Length elements.
        /// An empty v gives an empty array. A null v throws NullReferenceException at v.Length
        /// before anything is allocated. Only z survives: for v[i] = (3, 5, 7) the result is (0, 0,
        /// 7, 0).
        /// </summary>
        public static Vector4[] _00z0(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // Vector4 is a struct, so this writes a value straight into the array slot with no
                // per-element heap allocation; the float is copied as is, so NaN or infinity in z
                // passes through unchanged.
                a[i] = new Vector4(0, 0, v[i].z, 0);
            }
            return a;
        }
        /// <summary>
        /// Fills r in place instead of allocating. r must hold at least v.Length elements. If it
        /// holds fewer, the write at index r.Length throws IndexOutOfRangeException after the
        /// earlier slots have already been overwritten. Slots past v.Length keep their old values.
        /// r is never reassigned, so the returned array and the caller's variable are the same
        /// object.
        /// </summary>
        public static Vector4[] _00z0(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].z, 0);
            }
            return r;
        }
        /// <summary>
        /// Same as _00z0 except that the w lane is the constant 1, so (3, 5, 7) becomes (0, 0, 7,
        /// 1).
        /// </summary>
        public static Vector4[] _00z1(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 0, v[i].z, 1);
            }
            return a;
        }
        /// <summary>
        /// Because each iteration overwrites all four lanes of r[i], stale contents in the first
        /// v.Length slots never leak into the result, whatever r held before.
        /// </summary>
        public static Vector4[] _00z1(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].z, 1);
            }
            return r;
        }
        /// <summary>
        /// Reorders as well as selects: z goes to the third lane and x to the fourth, so (3, 5, 7)
        /// becomes (0, 0, 7, 3) and y is dropped.
        /// </summary>
        public static Vector4[] _00zx(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 0, v[i].z, v[i].x);
            }
            return a;
        }
        /// <summary>
        /// Reads v[i] and writes r[i] in the same iteration. Since v holds Vector3 and r holds
        /// Vector4, the two can never be the same array, so no input is overwritten before it is
        /// read.
        /// </summary>
        public static Vector4[] _00zx(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].z, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) becomes (0, 0, 7, 5); x is discarded.
        /// </summary>
        public static Vector4[] _00zy(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 0, v[i].z, v[i].y);
            }
            return a;
        }
        /// <summary>
        /// If v is empty the loop body never runs, so even a null r is returned as null without an
        /// exception. With a non-empty v, a null r throws NullReferenceException at the first
        /// write.
        /// </summary>
        public static Vector4[] _00zy(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].z, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Duplicates z into both the third and fourth lanes: (3, 5, 7) becomes (0, 0, 7, 7).
        /// </summary>
        public static Vector4[] _00zz(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 0, v[i].z, v[i].z);
            }
            return a;
        }
        public static Vector4[] _00zz(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].z, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Reads no component of v, only its length, so every element is (0, 1, 0, 0) whatever the
        /// input holds; v must still be non-null for v.Length.
        /// </summary>
        public static Vector4[] _0100(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, 0, 0);
            }
            return a;
        }
        /// <summary>
        /// Stamps the same constant vector into each of the first v.Length slots of r; the vectors
        /// inside v are never read.
        /// </summary>
        public static Vector4[] _0100(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 0, 0);
            }
            return r;
        }
        /// <summary>
        /// Produces v.Length copies of the constant (0, 1, 0, 1); the contents of v have no effect.
        /// </summary>
        public static Vector4[] _0101(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, 0, 1);
            }
            return a;
        }
        public static Vector4[] _0101(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 0, 1);
            }
            return r;
        }
        /// <summary>
        /// Keeps only x and moves it to the w lane: (3, 5, 7) gives (0, 1, 0, 3).
        /// </summary>
        public static Vector4[] _010x(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, 0, v[i].x);
            }
            return a;
        }
        public static Vector4[] _010x(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 0, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Keeps only y, in the w lane: (3, 5, 7) gives (0, 1, 0, 5).
        /// </summary>
        public static Vector4[] _010y(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, 0, v[i].y);
            }
            return a;
        }
        public static Vector4[] _010y(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 0, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Keeps only z, in the w lane: (3, 5, 7) gives (0, 1, 0, 7).
        /// </summary>
        public static Vector4[] _010z(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, 0, v[i].z);
            }
            return a;
        }
        public static Vector4[] _010z(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 0, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Constant (0, 1, 1, 0) for each entry of v; only the count of v matters.
        /// </summary>
        public static Vector4[] _0110(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, 1, 0);
            }
            return a;
        }
        public static Vector4[] _0110(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 1, 0);
            }
            return r;
        }
        /// <summary>
        /// Constant (0, 1, 1, 1) for each entry of v, so for an input of length 3 the result is
        /// three identical vectors.
        /// </summary>
        public static Vector4[] _0111(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, 1, 1);
            }
            return a;
        }
        public static Vector4[] _0111(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 1, 1);
            }
            return r;
        }
        /// <summary>
        /// Two constant lanes of 1 followed by x: (3, 5, 7) gives (0, 1, 1, 3).
        /// </summary>
        public static Vector4[] _011x(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, 1, v[i].x);
            }
            return a;
        }
        public static Vector4[] _011x(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 1, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) gives (0, 1, 1, 5).
        /// </summary>
        public static Vector4[] _011y(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, 1, v[i].y);
            }
            return a;
        }
        public static Vector4[] _011y(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 1, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) gives (0, 1, 1, 7).
        /// </summary>
        public static Vector4[] _011z(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, 1, v[i].z);
            }
            return a;
        }
        public static Vector4[] _011z(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 1, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// x moves from the first lane to the third: (3, 5, 7) gives (0, 1, 3, 0).
        /// </summary>
        public static Vector4[] _01x0(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, v[i].x, 0);
            }
            return a;
        }
        public static Vector4[] _01x0(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, v[i].x, 0);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) gives (0, 1, 3, 1); x is the only lane taken from the input.
        /// </summary>
        public static Vector4[] _01x1(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, v[i].x, 1);
            }
            return a;
        }
        public static Vector4[] _01x1(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, v[i].x, 1);
            }
            return r;
        }
        /// <summary>
        /// Duplicates x into the last two lanes: (3, 5, 7) gives (0, 1, 3, 3).
        /// </summary>
        public static Vector4[] _01xx(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, v[i].x, v[i].x);
            }
            return a;
        }
        public static Vector4[] _01xx(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, v[i].x, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Shifts x and y up two lanes, behind the constants 0 and 1: (3, 5, 7) gives (0, 1, 3, 5)
        /// and z is lost.
        /// </summary>
        public static Vector4[] _01xy(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, v[i].x, v[i].y);
            }
            return a;
        }
        public static Vector4[] _01xy(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, v[i].x, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Skips y: (3, 5, 7) gives (0, 1, 3, 7).
        /// </summary>
        public static Vector4[] _01xz(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, v[i].x, v[i].z);
            }
            return a;
        }
        public static Vector4[] _01xz(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, v[i].x, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) gives (0, 1, 5, 0); only y is carried over.
        /// </summary>
        public static Vector4[] _01y0(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, v[i].y, 0);
            }
            return a;
        }
        public static Vector4[] _01y0(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, v[i].y, 0);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) gives (0, 1, 5, 1).
        /// </summary>
        public static Vector4[] _01y1(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, v[i].y, 1);
            }
            return a;
        }
        public static Vector4[] _01y1(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, v[i].y, 1);
            }
            return r;
        }
        /// <summary>
        /// Reverses the order of x and y in the last two lanes: (3, 5, 7) gives (0, 1, 5, 3).
        /// </summary>
        public static Vector4[] _01yx(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, v[i].y, v[i].x);
            }
            return a;
        }
        public static Vector4[] _01yx(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, v[i].y, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Duplicates y: (3, 5, 7) gives (0, 1, 5, 5).
        /// </summary>
        public static Vector4[] _01yy(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, v[i].y, v[i].y);
            }
            return a;
        }
        public static Vector4[] _01yy(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, v[i].y, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Keeps y and z in their order, shifted up one lane: (3, 5, 7) gives (0, 1, 5, 7) and x is
        /// lost.
        /// </summary>
        public static Vector4[] _01yz(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, v[i].y, v[i].z);
            }
            return a;
        }
        public static Vector4[] _01yz(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, v[i].y, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) gives (0, 1, 7, 0).
        /// </summary>
        public static Vector4[] _01z0(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, v[i].z, 0);
            }
            return a;
        }
        public static Vector4[] _01z0(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, v[i].z, 0);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) gives (0, 1, 7, 1).
        /// </summary>
        public static Vector4[] _01z1(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, v[i].z, 1);
            }
            return a;
        }
        public static Vector4[] _01z1(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, v[i].z, 1);
            }
            return r;
        }
        /// <summary>
        /// z comes before x: (3, 5, 7) gives (0, 1, 7, 3).
        /// </summary>
        public static Vector4[] _01zx(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, v[i].z, v[i].x);
            }
            return a;
        }
        public static Vector4[] _01zx(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, v[i].z, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// z comes before y: (3, 5, 7) gives (0, 1, 7, 5).
        /// </summary>
        public static Vector4[] _01zy(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, v[i].z, v[i].y);
            }
            return a;
        }
        public static Vector4[] _01zy(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, v[i].z, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Duplicates z: (3, 5, 7) gives (0, 1, 7, 7).
        /// </summary>
        public static Vector4[] _01zz(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, 1, v[i].z, v[i].z);
            }
            return a;
        }
        public static Vector4[] _01zz(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, v[i].z, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// x moves into the second lane and all other lanes are zero: (3, 5, 7) gives (0, 3, 0, 0).
        /// An input with x = 0 yields the all-zero vector.
        /// </summary>
        public static Vector4[] _0x00(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, 0, 0);
            }
            return a;
        }
        public static Vector4[] _0x00(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, 0, 0);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) gives (0, 3, 0, 1).
        /// </summary>
        public static Vector4[] _0x01(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, 0, 1);
            }
            return a;
        }
        public static Vector4[] _0x01(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, 0, 1);
            }
            return r;
        }
        /// <summary>
        /// Copies x into both the second and fourth lanes: (3, 5, 7) gives (0, 3, 0, 3).
        /// </summary>
        public static Vector4[] _0x0x(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, 0, v[i].x);
            }
            return a;
        }
        public static Vector4[] _0x0x(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, 0, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) gives (0, 3, 0, 5); the zero in the third lane separates x from y.
        /// </summary>
        public static Vector4[] _0x0y(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, 0, v[i].y);
            }
            return a;
        }
        public static Vector4[] _0x0y(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, 0, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) gives (0, 3, 0, 7).
        /// </summary>
        public static Vector4[] _0x0z(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, 0, v[i].z);
            }
            return a;
        }
        public static Vector4[] _0x0z(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, 0, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) gives (0, 3, 1, 0).
        /// </summary>
        public static Vector4[] _0x10(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, 1, 0);
            }
            return a;
        }
        public static Vector4[] _0x10(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, 1, 0);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) gives (0, 3, 1, 1).
        /// </summary>
        public static Vector4[] _0x11(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, 1, 1);
            }
            return a;
        }
        public static Vector4[] _0x11(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, 1, 1);
            }
            return r;
        }
        /// <summary>
        /// x appears on both sides of the constant 1: (3, 5, 7) gives (0, 3, 1, 3).
        /// </summary>
        public static Vector4[] _0x1x(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, 1, v[i].x);
            }
            return a;
        }
        public static Vector4[] _0x1x(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, 1, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) gives (0, 3, 1, 5).
        /// </summary>
        public static Vector4[] _0x1y(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, 1, v[i].y);
            }
            return a;
        }
        public static Vector4[] _0x1y(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, 1, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) gives (0, 3, 1, 7).
        /// </summary>
        public static Vector4[] _0x1z(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, 1, v[i].z);
            }
            return a;
        }
        public static Vector4[] _0x1z(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, 1, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Duplicates x into the middle two lanes: (3, 5, 7) gives (0, 3, 3, 0).
        /// </summary>
        public static Vector4[] _0xx0(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, v[i].x, 0);
            }
            return a;
        }
        public static Vector4[] _0xx0(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, v[i].x, 0);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) gives (0, 3, 3, 1).
        /// </summary>
        public static Vector4[] _0xx1(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, v[i].x, 1);
            }
            return a;
        }
        public static Vector4[] _0xx1(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, v[i].x, 1);
            }
            return r;
        }
        /// <summary>
        /// Broadcasts x into the last three lanes: (3, 5, 7) gives (0, 3, 3, 3).
        /// </summary>
        public static Vector4[] _0xxx(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, v[i].x, v[i].x);
            }
            return a;
        }
        public static Vector4[] _0xxx(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, v[i].x, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) gives (0, 3, 3, 5).
        /// </summary>
        public static Vector4[] _0xxy(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, v[i].x, v[i].y);
            }
            return a;
        }
        public static Vector4[] _0xxy(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, v[i].x, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) gives (0, 3, 3, 7).
        /// </summary>
        public static Vector4[] _0xxz(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, v[i].x, v[i].z);
            }
            return a;
        }
        public static Vector4[] _0xxz(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, v[i].x, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Shifts x and y one lane up: (3, 5, 7) gives (0, 3, 5, 0). z is dropped, so it cannot be
        /// recovered from the result.
        /// </summary>
        public static Vector4[] _0xy0(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, v[i].y, 0);
            }
            return a;
        }
        public static Vector4[] _0xy0(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, v[i].y, 0);
            }
            return r;
        }
        /// <summary>
        /// Same shift with a trailing 1: (3, 5, 7) gives (0, 3, 5, 1).
        /// </summary>
        public static Vector4[] _0xy1(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, v[i].y, 1);
            }
            return a;
        }
        public static Vector4[] _0xy1(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, v[i].y, 1);
            }
            return r;
        }
        /// <summary>
        /// (3, 5, 7) gives (0, 3, 5, 3); x is read twice from the same input element.
        /// </summary>
        public static Vector4[] _0xyx(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, v[i].y, v[i].x);
            }
            return a;
        }
        public static Vector4[] _0xyx(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, v[i].y, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Duplicates y after x: (3, 5, 7) gives (0, 3, 5, 5).
        /// </summary>
        public static Vector4[] _0xyy(Vector3[] v) {
            Vector4[] a = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                a[i] = new Vector4(0, v[i].x, v[i].y, v[i].y);
            }
            return a;
        }
        /// <summary>
        /// Like every in-place form here, it writes only the first v.Length slots of r and returns
        /// the very array passed in, so the caller can keep one buffer sized to the largest input
        /// and reuse it without allocating.
        /// </summary>
        public static Vector4[] _0xyy(Vector3[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, v[i].x, v[i].y, v[i].y);
            }
            return r;
        }
    }
}
