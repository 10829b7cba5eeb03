/*
 * Builds arrays of Vector4 whose components are picked, per element, from the x, y, z or w of the
 * matching input vector or set to the constants 0 or 1; the four characters of each method name
 * spell the output components in order. Each mapping comes as a pair: one overload allocates and
 * returns a new array, and the other writes into a caller-supplied array r and returns that same
 * reference. Neither overload changes the input array, and the methods share no state, so calls
 * can happen in any order. Element i of the output depends only on element i of the input.
 */
namespace GARRAREX.Utils.Swizzles
{
    using UnityEngine;

    public static partial class Swizzle

    {
        /// <summary>
        /// Reads each input element once and builds a fresh Vector4 from its x and y with 1 in the
        /// second and fourth slots; for v[i] = (2, 3, 5, 7) the result is (2, 1, 3, 1), so z and w
        /// are dropped.
        /// </summary>
        public static Vector4[] x1y1(Vector4[] v)
        {
            // The output always has exactly v.Length elements, so an empty input yields an empty
            // array rather than null; a null v throws NullReferenceException here before anything
            // is allocated.
            var result = new Vector4[v.Length];
            // Indices run in ascending order, and output slot i is written only from input slot i,
            // so no element's result depends on any other element.
            for (var i = 0; i < v.Length; i++)
            {
                // Vector4 is a struct, so this stores a value copy; later changes to v do not
                // reach result.
                result[i] = new Vector4(v[i].x, 1.0f, v[i].y, 1.0f);
            }

            // The caller owns the returned array; no reference to it is kept anywhere else.
            return result;
        }

        /// <summary>
        /// Same mapping as the allocating overload, written into r instead; r must hold at least
        /// v.Length elements, and any slots past that are left as they were.
        /// </summary>
        public static Vector4[] x1y1(Vector4[] v, ref Vector4[] r)
        {
            // The bound is v.Length, not r.Length, so a shorter r throws IndexOutOfRangeException
            // part way through, after the earlier slots have already been overwritten.
            for (var i = 0; i < v.Length; i++)
            {
                // Passing the same array as both v and r works, because all components of v[i] are
                // read into the new Vector4 before r[i] is assigned, and no other index is
                // touched.
                r[i] = new Vector4(v[i].x, 1.0f, v[i].y, 1.0f);
            }

            // Returns the caller's array itself, not a copy; with an empty v the loop never runs,
            // so even a null r comes back unchanged as null.
            return r;
        }

        /// <summary>
        /// Copies x into both the first and last slots: (2, 3, 5, 7) becomes (2, 1, 3, 2), and the
        /// input z and w are not used.
        /// </summary>
        public static Vector4[] x1yx(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, 1.0f, v[i].y, v[i].x);
            }

            return result;
        }

        /// <summary>
        /// Fills r with (x, 1, y, x) per element; slots of r beyond v.Length keep their old values.
        /// </summary>
        public static Vector4[] x1yx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 1.0f, v[i].y, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Repeats y in the last two slots: (2, 3, 5, 7) becomes (2, 1, 3, 3).
        /// </summary>
        public static Vector4[] x1yy(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, 1.0f, v[i].y, v[i].y);
            }

            return result;
        }

        /// <summary>
        /// In-place form of the (x, 1, y, y) mapping; r needs a length of at least v.Length.
        /// </summary>
        public static Vector4[] x1yy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 1.0f, v[i].y, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Keeps x, y and z in order and puts 1 in the second slot, so z moves from third to
        /// fourth: (2, 3, 5, 7) becomes (2, 1, 3, 5) and w is lost.
        /// </summary>
        public static Vector4[] x1yz(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, 1.0f, v[i].y, v[i].z);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, 1, y, z) into r; calling with r equal to v replaces each vector with its own
        /// remapping.
        /// </summary>
        public static Vector4[] x1yz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 1.0f, v[i].y, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Only the input z is discarded: (2, 3, 5, 7) becomes (2, 1, 3, 7).
        /// </summary>
        public static Vector4[] x1yw(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, 1.0f, v[i].y, v[i].w);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, 1, y, w) into r and returns r, so the call can serve as an argument to
        /// another call.
        /// </summary>
        public static Vector4[] x1yw(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 1.0f, v[i].y, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Skips y and ends with the constant 0: (2, 3, 5, 7) becomes (2, 1, 5, 0).
        /// </summary>
        public static Vector4[] x1z0(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, 1.0f, v[i].z, 0.0f);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, 1, z, 0) into r; when v is empty, nothing in r is touched.
        /// </summary>
        public static Vector4[] x1z0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 1.0f, v[i].z, 0.0f);
            }

            return r;
        }

        /// <summary>
        /// Constants 1 sit in the second and fourth slots around x and z: (2, 3, 5, 7) becomes (2,
        /// 1, 5, 1).
        /// </summary>
        public static Vector4[] x1z1(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, 1.0f, v[i].z, 1.0f);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, 1, z, 1); a too-short r leaves the earlier slots already rewritten
        /// when the exception is thrown.
        /// </summary>
        public static Vector4[] x1z1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 1.0f, v[i].z, 1.0f);
            }

            return r;
        }

        /// <summary>
        /// Uses x twice and z once: (2, 3, 5, 7) becomes (2, 1, 5, 2).
        /// </summary>
        public static Vector4[] x1zx(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, 1.0f, v[i].z, v[i].x);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, 1, z, x) into r at the same index it reads from v.
        /// </summary>
        public static Vector4[] x1zx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 1.0f, v[i].z, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Swaps y behind z: (2, 3, 5, 7) becomes (2, 1, 5, 3), with w unused.
        /// </summary>
        public static Vector4[] x1zy(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, 1.0f, v[i].z, v[i].y);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, 1, z, y); because r[i] is built from a snapshot of v[i], aliasing v
        /// and r gives the same result.
        /// </summary>
        public static Vector4[] x1zy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 1.0f, v[i].z, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Duplicates z into the last two slots: (2, 3, 5, 7) becomes (2, 1, 5, 5).
        /// </summary>
        public static Vector4[] x1zz(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, 1.0f, v[i].z, v[i].z);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, 1, z, z) into r and returns the same array reference it received.
        /// </summary>
        public static Vector4[] x1zz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 1.0f, v[i].z, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Puts 1 where y was and keeps the other three components in place: (2, 3, 5, 7) becomes
        /// (2, 1, 5, 7).
        /// </summary>
        public static Vector4[] x1zw(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, 1.0f, v[i].z, v[i].w);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, 1, z, w), the only mapping in this pair that leaves x, z and w in
        /// their original slots.
        /// </summary>
        public static Vector4[] x1zw(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 1.0f, v[i].z, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Moves w to the third slot and clears the fourth: (2, 3, 5, 7) becomes (2, 1, 7, 0).
        /// </summary>
        public static Vector4[] x1w0(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, 1.0f, v[i].w, 0.0f);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, 1, w, 0) into r; slots past v.Length keep their prior contents.
        /// </summary>
        public static Vector4[] x1w0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 1.0f, v[i].w, 0.0f);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 1, 7, 1); only x and w of the input are used.
        /// </summary>
        public static Vector4[] x1w1(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, 1.0f, v[i].w, 1.0f);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, 1, w, 1); the loop bound comes from v, so r must not be shorter.
        /// </summary>
        public static Vector4[] x1w1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 1.0f, v[i].w, 1.0f);
            }

            return r;
        }

        /// <summary>
        /// Copies x to the last slot after w: (2, 3, 5, 7) becomes (2, 1, 7, 2).
        /// </summary>
        public static Vector4[] x1wx(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, 1.0f, v[i].w, v[i].x);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, 1, w, x) into r, overwriting whatever each target slot held.
        /// </summary>
        public static Vector4[] x1wx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 1.0f, v[i].w, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Reverses the order of y and w after the constant: (2, 3, 5, 7) becomes (2, 1, 7, 3).
        /// </summary>
        public static Vector4[] x1wy(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, 1.0f, v[i].w, v[i].y);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, 1, w, y); with an empty v, r is returned untouched.
        /// </summary>
        public static Vector4[] x1wy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 1.0f, v[i].w, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Places w before z: (2, 3, 5, 7) becomes (2, 1, 7, 5), and y is dropped.
        /// </summary>
        public static Vector4[] x1wz(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, 1.0f, v[i].w, v[i].z);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, 1, w, z) into r and returns r itself rather than a new array.
        /// </summary>
        public static Vector4[] x1wz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 1.0f, v[i].w, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Repeats w in the last two slots: (2, 3, 5, 7) becomes (2, 1, 7, 7).
        /// </summary>
        public static Vector4[] x1ww(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, 1.0f, v[i].w, v[i].w);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, 1, w, w); each r[i] is replaced by a value copy.
        /// </summary>
        public static Vector4[] x1ww(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 1.0f, v[i].w, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Keeps only x, twice, and zeroes the rest: (2, 3, 5, 7) becomes (2, 2, 0, 0).
        /// </summary>
        public static Vector4[] xx00(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, 0.0f, 0.0f);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, x, 0, 0) into r; a null v throws before r is read.
        /// </summary>
        public static Vector4[] xx00(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, 0.0f, 0.0f);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 2, 0, 1): x is duplicated and the tail is the constant pair 0,
        /// 1.
        /// </summary>
        public static Vector4[] xx01(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, 0.0f, 1.0f);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, x, 0, 1) over the first v.Length slots of r.
        /// </summary>
        public static Vector4[] xx01(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, 0.0f, 1.0f);
            }

            return r;
        }

        /// <summary>
        /// Uses x in three slots around one zero: (2, 3, 5, 7) becomes (2, 2, 0, 2).
        /// </summary>
        public static Vector4[] xx0x(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, 0.0f, v[i].x);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, x, 0, x) into r; reading from and writing to the same array gives the same
        /// values.
        /// </summary>
        public static Vector4[] xx0x(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, 0.0f, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Ends with y: (2, 3, 5, 7) becomes (2, 2, 0, 3).
        /// </summary>
        public static Vector4[] xx0y(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, 0.0f, v[i].y);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, x, 0, y), returning the caller's r.
        /// </summary>
        public static Vector4[] xx0y(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, 0.0f, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Ends with z: (2, 3, 5, 7) becomes (2, 2, 0, 5).
        /// </summary>
        public static Vector4[] xx0z(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, 0.0f, v[i].z);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, x, 0, z) into r; if r is shorter than v, the exception comes after the
        /// earlier slots have been written.
        /// </summary>
        public static Vector4[] xx0z(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, 0.0f, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Keeps w in the last slot: (2, 3, 5, 7) becomes (2, 2, 0, 7).
        /// </summary>
        public static Vector4[] xx0w(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, 0.0f, v[i].w);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, x, 0, w).
        /// </summary>
        public static Vector4[] xx0w(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, 0.0f, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// The constants come in the order 1 then 0: (2, 3, 5, 7) becomes (2, 2, 1, 0).
        /// </summary>
        public static Vector4[] xx10(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, 1.0f, 0.0f);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, x, 1, 0) into r element by element in ascending order.
        /// </summary>
        public static Vector4[] xx10(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, 1.0f, 0.0f);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 2, 1, 1); only the input x matters.
        /// </summary>
        public static Vector4[] xx11(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, 1.0f, 1.0f);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, x, 1, 1); the result for index i needs only v[i].
        /// </summary>
        public static Vector4[] xx11(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, 1.0f, 1.0f);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 2, 1, 2), with x in three slots.
        /// </summary>
        public static Vector4[] xx1x(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, 1.0f, v[i].x);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, x, 1, x) into r and returns that same array.
        /// </summary>
        public static Vector4[] xx1x(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, 1.0f, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 2, 1, 3).
        /// </summary>
        public static Vector4[] xx1y(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, 1.0f, v[i].y);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, x, 1, y); r needs at least v.Length slots.
        /// </summary>
        public static Vector4[] xx1y(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, 1.0f, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 2, 1, 5).
        /// </summary>
        public static Vector4[] xx1z(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, 1.0f, v[i].z);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, x, 1, z) into r; slots past v.Length stay as they were.
        /// </summary>
        public static Vector4[] xx1z(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, 1.0f, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 2, 1, 7): x is doubled, 1 is put in the third slot and w is
        /// kept last.
        /// </summary>
        public static Vector4[] xx1w(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, 1.0f, v[i].w);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, x, 1, w).
        /// </summary>
        public static Vector4[] xx1w(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, 1.0f, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Fills the first three slots with x and clears the fourth: (2, 3, 5, 7) becomes (2, 2, 2,
        /// 0).
        /// </summary>
        public static Vector4[] xxx0(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].x, 0.0f);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, x, x, 0) into r; an empty v returns r unchanged.
        /// </summary>
        public static Vector4[] xxx0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].x, 0.0f);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 2, 2, 1).
        /// </summary>
        public static Vector4[] xxx1(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].x, 1.0f);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, x, x, 1) over r.
        /// </summary>
        public static Vector4[] xxx1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].x, 1.0f);
            }

            return r;
        }

        /// <summary>
        /// Broadcasts x to all four slots: (2, 3, 5, 7) becomes (2, 2, 2, 2), and y, z and w are
        /// ignored.
        /// </summary>
        public static Vector4[] xxxx(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].x);
            }

            return result;
        }

        /// <summary>
        /// Writes the broadcast (x, x, x, x) into r; aliasing r with v replaces every vector with
        /// its own x repeated four times.
        /// </summary>
        public static Vector4[] xxxx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 2, 2, 3).
        /// </summary>
        public static Vector4[] xxxy(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].y);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, x, x, y).
        /// </summary>
        public static Vector4[] xxxy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 2, 2, 5).
        /// </summary>
        public static Vector4[] xxxz(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].z);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, x, x, z) into r and returns r.
        /// </summary>
        public static Vector4[] xxxz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Only y and z are replaced by x: (2, 3, 5, 7) becomes (2, 2, 2, 7).
        /// </summary>
        public static Vector4[] xxxw(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].w);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, x, x, w).
        /// </summary>
        public static Vector4[] xxxw(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 2, 3, 0), which shifts y one slot to the right.
        /// </summary>
        public static Vector4[] xxy0(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].y, 0.0f);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, x, y, 0) into r.
        /// </summary>
        public static Vector4[] xxy0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].y, 0.0f);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 2, 3, 1).
        /// </summary>
        public static Vector4[] xxy1(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].y, 1.0f);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, x, y, 1); a too-short r throws part way through the loop.
        /// </summary>
        public static Vector4[] xxy1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].y, 1.0f);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 2, 3, 2).
        /// </summary>
        public static Vector4[] xxyx(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].x);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, x, y, x) into r.
        /// </summary>
        public static Vector4[] xxyx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Doubles each of x and y: (2, 3, 5, 7) becomes (2, 2, 3, 3).
        /// </summary>
        public static Vector4[] xxyy(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].y);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, x, y, y).
        /// </summary>
        public static Vector4[] xxyy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Shifts y and z one slot right and drops w: (2, 3, 5, 7) becomes (2, 2, 3, 5).
        /// </summary>
        public static Vector4[] xxyz(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].z);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, x, y, z) into r; because v[i] is fully read first, aliasing does not lose the
        /// original y.
        /// </summary>
        public static Vector4[] xxyz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Overwrites only z: (2, 3, 5, 7) becomes (2, 2, 3, 7).
        /// </summary>
        public static Vector4[] xxyw(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].w);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, x, y, w).
        /// </summary>
        public static Vector4[] xxyw(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 2, 5, 0).
        /// </summary>
        public static Vector4[] xxz0(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].z, 0.0f);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, x, z, 0) into r.
        /// </summary>
        public static Vector4[] xxz0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].z, 0.0f);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 2, 5, 1).
        /// </summary>
        public static Vector4[] xxz1(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].z, 1.0f);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, x, z, 1).
        /// </summary>
        public static Vector4[] xxz1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].z, 1.0f);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 2, 5, 2).
        /// </summary>
        public static Vector4[] xxzx(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].z, v[i].x);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, x, z, x) into r.
        /// </summary>
        public static Vector4[] xxzx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].z, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 2, 5, 3).
        /// </summary>
        public static Vector4[] xxzy(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].z, v[i].y);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, x, z, y).
        /// </summary>
        public static Vector4[] xxzy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].z, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 2, 5, 5).
        /// </summary>
        public static Vector4[] xxzz(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].z, v[i].z);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, x, z, z) into r.
        /// </summary>
        public static Vector4[] xxzz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].z, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Overwrites only y, with x: (2, 3, 5, 7) becomes (2, 2, 5, 7).
        /// </summary>
        public static Vector4[] xxzw(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].z, v[i].w);
            }

            return result;
        }

        /// <summary>
        /// In-place form of (x, x, z, w); z and w stay in their own slots.
        /// </summary>
        public static Vector4[] xxzw(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].z, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// (2, 3, 5, 7) becomes (2, 2, 7, 0), moving w to the third slot.
        /// </summary>
        public static Vector4[] xxw0(Vector4[] v)
        {
            var result = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].x, v[i].x, v[i].w, 0.0f);
            }

            return result;
        }

        /// <summary>
        /// Writes (x, x, w, 0) into r and returns that same reference; when v is empty, r is
        /// returned even if it is null.
        /// </summary>
        public static Vector4[] xxw0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].w, 0.0f);
            }

            return r;
        }
    }
}
