/*
 * Builds per-element rearrangements of Unity Vector4 arrays. Each method walks the input by index
 * and writes a new Vector4 for every element. The output x is always the source y, and the other
 * three components are chosen source components or the constants 0 and 1. Most patterns come in
 * two forms. One allocates and returns a fresh array the same length as the input. The other fills
 * a caller-supplied array r and returns that same reference, so one buffer can be reused across
 * calls. The methods share no state and need no call order.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{ 
    public static partial class Swizzle
    { 
        /// <summary>
        /// Each element becomes (y, 0, w, 0), so a source of (5, 6, 7, 8) yields (6, 0, 8, 0). A
        /// null input throws a NullReferenceException when Length is read, and an empty input
        /// returns a new empty array.
        /// </summary>
        public static Vector4[] y0w0(Vector4[] v)
        {
            // The result is sized to match the input, so indexes line up one to one and the input
            // array is never written to.
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                // Vector4 is a struct, so the result holds its own values and later edits to v do
                // not reach it. The integer literals become float components.
                result[i] = new Vector4(v[i].y, 0, v[i].w, 0);
            }

            return result;
        }

        /// <summary>
        /// Writes (y, 0, w, 0) into r instead of allocating. r must hold at least v.Length elements
        /// or an IndexOutOfRangeException is thrown, and any slots past v.Length keep their old
        /// values.
        /// </summary>
        public static Vector4[] y0w0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                // All arguments are read from v[i] before r[i] is assigned, so passing the same
                // array as v and r swizzles it in place correctly.
                r[i] = new Vector4(v[i].y, 0, v[i].w, 0);
            }

            return r;
        }

        /// <summary>
        /// A source of (5, 6, 7, 8) yields (6, 0, 8, 1), with the constant 1 fixed in w for every
        /// element whatever the input held.
        /// </summary>
        public static Vector4[] y0w1(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 0, v[i].w, 1);
            }

            return result;
        }

        /// <summary>
        /// The returned array is the same object as r. The ref parameter is never reassigned, so
        /// the caller's variable keeps pointing at the array it passed.
        /// </summary>
        public static Vector4[] y0w1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 0, v[i].w, 1);
            }

            return r;
        }

        /// <summary>
        /// Copies source x into the output w, so (5, 6, 7, 8) yields (6, 0, 8, 5).
        /// </summary>
        public static Vector4[] y0wx(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 0, v[i].w, v[i].x);
            }

            return result;
        }

        /// <summary>
        /// When v is empty the loop never runs and r comes back untouched. That holds even when r
        /// is null, because r is never dereferenced.
        /// </summary>
        public static Vector4[] y0wx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 0, v[i].w, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Source y appears twice, in output x and w, so (5, 6, 7, 8) yields (6, 0, 8, 6).
        /// </summary>
        public static Vector4[] y0wy(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 0, v[i].w, v[i].y);
            }

            return result;
        }

        /// <summary>
        /// A null v throws before anything is written, so r stays as it was.
        /// </summary>
        public static Vector4[] y0wy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 0, v[i].w, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Source z lands in output w, giving (6, 0, 8, 7) for (5, 6, 7, 8).
        /// </summary>
        public static Vector4[] y0wz(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 0, v[i].w, v[i].z);
            }

            return result;
        }

        /// <summary>
        /// If r is shorter than v, elements are written until the index runs past r, then the
        /// exception leaves r partly filled.
        /// </summary>
        public static Vector4[] y0wz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 0, v[i].w, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Source w fills both output z and w, so (5, 6, 7, 8) yields (6, 0, 8, 8).
        /// </summary>
        public static Vector4[] y0ww(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 0, v[i].w, v[i].w);
            }

            return result;
        }

        public static Vector4[] y0ww(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 0, v[i].w, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Only source y is used, so every element becomes (y, 1, 0, 0): (5, 6, 7, 8) yields (6, 1,
        /// 0, 0).
        /// </summary>
        public static Vector4[] y100(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, 0, 0);
            }

            return result;
        }

        /// <summary>
        /// Fills r in place with (y, 1, 0, 0) per element and hands back r for chaining.
        /// </summary>
        public static Vector4[] y100(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 0, 0);
            }

            return r;
        }

        /// <summary>
        /// Produces (y, 1, 0, 1), so (5, 6, 7, 8) yields (6, 1, 0, 1). Input x, z and w have no
        /// effect.
        /// </summary>
        public static Vector4[] y101(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, 0, 1);
            }

            return result;
        }

        public static Vector4[] y101(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 0, 1);
            }

            return r;
        }

        /// <summary>
        /// Output w takes source x: (5, 6, 7, 8) yields (6, 1, 0, 5).
        /// </summary>
        public static Vector4[] y10x(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, 0, v[i].x);
            }

            return result;
        }

        public static Vector4[] y10x(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 0, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Output x and w both take source y: (5, 6, 7, 8) yields (6, 1, 0, 6).
        /// </summary>
        public static Vector4[] y10y(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, 0, v[i].y);
            }

            return result;
        }

        public static Vector4[] y10y(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 0, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Output w takes source z: (5, 6, 7, 8) yields (6, 1, 0, 7).
        /// </summary>
        public static Vector4[] y10z(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, 0, v[i].z);
            }

            return result;
        }

        public static Vector4[] y10z(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 0, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Output w takes source w while output z is fixed at 0: (5, 6, 7, 8) yields (6, 1, 0, 8).
        /// </summary>
        public static Vector4[] y10w(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, 0, v[i].w);
            }

            return result;
        }

        public static Vector4[] y10w(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 0, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Two fixed ones follow the copied y: (5, 6, 7, 8) yields (6, 1, 1, 0).
        /// </summary>
        public static Vector4[] y110(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, 1, 0);
            }

            return result;
        }

        public static Vector4[] y110(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 1, 0);
            }

            return r;
        }

        /// <summary>
        /// Every component except x is 1, so (5, 6, 7, 8) yields (6, 1, 1, 1).
        /// </summary>
        public static Vector4[] y111(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, 1, 1);
            }

            return result;
        }

        public static Vector4[] y111(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 1, 1);
            }

            return r;
        }

        /// <summary>
        /// Output w takes source x: (5, 6, 7, 8) yields (6, 1, 1, 5).
        /// </summary>
        public static Vector4[] y11x(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, 1, v[i].x);
            }

            return result;
        }

        public static Vector4[] y11x(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 1, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Output w repeats source y: (5, 6, 7, 8) yields (6, 1, 1, 6).
        /// </summary>
        public static Vector4[] y11y(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, 1, v[i].y);
            }

            return result;
        }

        public static Vector4[] y11y(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 1, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Output w takes source z: (5, 6, 7, 8) yields (6, 1, 1, 7).
        /// </summary>
        public static Vector4[] y11z(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, 1, v[i].z);
            }

            return result;
        }

        public static Vector4[] y11z(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 1, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Keeps source w in place behind two constant ones: (5, 6, 7, 8) yields (6, 1, 1, 8).
        /// </summary>
        public static Vector4[] y11w(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, 1, v[i].w);
            }

            return result;
        }

        public static Vector4[] y11w(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 1, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Source x moves into output z: (5, 6, 7, 8) yields (6, 1, 5, 0).
        /// </summary>
        public static Vector4[] y1x0(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].x, 0);
            }

            return result;
        }

        public static Vector4[] y1x0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].x, 0);
            }

            return r;
        }

        /// <summary>
        /// Source x moves into output z and w is fixed at 1: (5, 6, 7, 8) yields (6, 1, 5, 1).
        /// </summary>
        public static Vector4[] y1x1(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].x, 1);
            }

            return result;
        }

        public static Vector4[] y1x1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].x, 1);
            }

            return r;
        }

        /// <summary>
        /// Source x fills both output z and w: (5, 6, 7, 8) yields (6, 1, 5, 5).
        /// </summary>
        public static Vector4[] y1xx(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].x, v[i].x);
            }

            return result;
        }

        public static Vector4[] y1xx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].x, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Output z takes x and output w takes y, so (5, 6, 7, 8) yields (6, 1, 5, 6).
        /// </summary>
        public static Vector4[] y1xy(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].x, v[i].y);
            }

            return result;
        }

        public static Vector4[] y1xy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].x, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Output z takes x and output w keeps z, so (5, 6, 7, 8) yields (6, 1, 5, 7).
        /// </summary>
        public static Vector4[] y1xz(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].x, v[i].z);
            }

            return result;
        }

        public static Vector4[] y1xz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].x, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Only the first three slots change: (5, 6, 7, 8) yields (6, 1, 5, 8), with w carried over
        /// as is.
        /// </summary>
        public static Vector4[] y1xw(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].x, v[i].w);
            }

            return result;
        }

        public static Vector4[] y1xw(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].x, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Source y appears in output x and z: (5, 6, 7, 8) yields (6, 1, 6, 0).
        /// </summary>
        public static Vector4[] y1y0(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].y, 0);
            }

            return result;
        }

        public static Vector4[] y1y0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].y, 0);
            }

            return r;
        }

        /// <summary>
        /// Source y appears in output x and z, with w fixed at 1: (5, 6, 7, 8) yields (6, 1, 6, 1).
        /// </summary>
        public static Vector4[] y1y1(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].y, 1);
            }

            return result;
        }

        public static Vector4[] y1y1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].y, 1);
            }

            return r;
        }

        /// <summary>
        /// (5, 6, 7, 8) yields (6, 1, 6, 5). Source z and w are discarded.
        /// </summary>
        public static Vector4[] y1yx(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].y, v[i].x);
            }

            return result;
        }

        public static Vector4[] y1yx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].y, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Source y fills three of the four outputs: (5, 6, 7, 8) yields (6, 1, 6, 6).
        /// </summary>
        public static Vector4[] y1yy(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].y, v[i].y);
            }

            return result;
        }

        public static Vector4[] y1yy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].y, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// (5, 6, 7, 8) yields (6, 1, 6, 7), with source z moved into output w.
        /// </summary>
        public static Vector4[] y1yz(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].y, v[i].z);
            }

            return result;
        }

        public static Vector4[] y1yz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].y, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// (5, 6, 7, 8) yields (6, 1, 6, 8). Source w stays in w.
        /// </summary>
        public static Vector4[] y1yw(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].y, v[i].w);
            }

            return result;
        }

        public static Vector4[] y1yw(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].y, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Source z stays in output z: (5, 6, 7, 8) yields (6, 1, 7, 0).
        /// </summary>
        public static Vector4[] y1z0(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].z, 0);
            }

            return result;
        }

        public static Vector4[] y1z0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].z, 0);
            }

            return r;
        }

        /// <summary>
        /// Source z stays in output z and w is fixed at 1: (5, 6, 7, 8) yields (6, 1, 7, 1).
        /// </summary>
        public static Vector4[] y1z1(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].z, 1);
            }

            return result;
        }

        public static Vector4[] y1z1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].z, 1);
            }

            return r;
        }

        /// <summary>
        /// (5, 6, 7, 8) yields (6, 1, 7, 5), with source x carried into output w.
        /// </summary>
        public static Vector4[] y1zx(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].z, v[i].x);
            }

            return result;
        }

        public static Vector4[] y1zx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].z, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// (5, 6, 7, 8) yields (6, 1, 7, 6), with source y used in both output x and w.
        /// </summary>
        public static Vector4[] y1zy(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].z, v[i].y);
            }

            return result;
        }

        public static Vector4[] y1zy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].z, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Source z fills output z and w: (5, 6, 7, 8) yields (6, 1, 7, 7).
        /// </summary>
        public static Vector4[] y1zz(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].z, v[i].z);
            }

            return result;
        }

        public static Vector4[] y1zz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].z, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Only output x and y change from the source: (5, 6, 7, 8) yields (6, 1, 7, 8).
        /// </summary>
        public static Vector4[] y1zw(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].z, v[i].w);
            }

            return result;
        }

        public static Vector4[] y1zw(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].z, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Source w moves into output z: (5, 6, 7, 8) yields (6, 1, 8, 0).
        /// </summary>
        public static Vector4[] y1w0(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].w, 0);
            }

            return result;
        }

        public static Vector4[] y1w0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].w, 0);
            }

            return r;
        }

        /// <summary>
        /// (5, 6, 7, 8) yields (6, 1, 8, 1).
        /// </summary>
        public static Vector4[] y1w1(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].w, 1);
            }

            return result;
        }

        public static Vector4[] y1w1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].w, 1);
            }

            return r;
        }

        /// <summary>
        /// (5, 6, 7, 8) yields (6, 1, 8, 5), with source x carried into output w.
        /// </summary>
        public static Vector4[] y1wx(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].w, v[i].x);
            }

            return result;
        }

        public static Vector4[] y1wx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].w, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// (5, 6, 7, 8) yields (6, 1, 8, 6), with source y in both output x and w.
        /// </summary>
        public static Vector4[] y1wy(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].w, v[i].y);
            }

            return result;
        }

        public static Vector4[] y1wy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].w, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Swaps source z and w into output w and z: (5, 6, 7, 8) yields (6, 1, 8, 7).
        /// </summary>
        public static Vector4[] y1wz(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].w, v[i].z);
            }

            return result;
        }

        public static Vector4[] y1wz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].w, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Source w fills output z and w: (5, 6, 7, 8) yields (6, 1, 8, 8).
        /// </summary>
        public static Vector4[] y1ww(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, 1, v[i].w, v[i].w);
            }

            return result;
        }

        public static Vector4[] y1ww(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].w, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Exchanges x and y and clears the rest: (5, 6, 7, 8) yields (6, 5, 0, 0).
        /// </summary>
        public static Vector4[] yx00(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, v[i].x, 0, 0);
            }

            return result;
        }

        /// <summary>
        /// In-place use works here too: with r as v, each element is rebuilt from its own values,
        /// since all arguments are read before the write.
        /// </summary>
        public static Vector4[] yx00(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 0, 0);
            }

            return r;
        }

        /// <summary>
        /// (5, 6, 7, 8) yields (6, 5, 0, 1): x and y exchanged, z cleared and w set to 1.
        /// </summary>
        public static Vector4[] yx01(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, v[i].x, 0, 1);
            }

            return result;
        }

        public static Vector4[] yx01(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 0, 1);
            }

            return r;
        }

        /// <summary>
        /// Source x appears in output y and w: (5, 6, 7, 8) yields (6, 5, 0, 5).
        /// </summary>
        public static Vector4[] yx0x(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, v[i].x, 0, v[i].x);
            }

            return result;
        }

        public static Vector4[] yx0x(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 0, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Source y appears in output x and w: (5, 6, 7, 8) yields (6, 5, 0, 6).
        /// </summary>
        public static Vector4[] yx0y(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, v[i].x, 0, v[i].y);
            }

            return result;
        }

        public static Vector4[] yx0y(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 0, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// (5, 6, 7, 8) yields (6, 5, 0, 7), with source z moved into output w.
        /// </summary>
        public static Vector4[] yx0z(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, v[i].x, 0, v[i].z);
            }

            return result;
        }

        public static Vector4[] yx0z(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 0, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// (5, 6, 7, 8) yields (6, 5, 0, 8). Only z is overwritten with 0 besides the x/y exchange.
        /// </summary>
        public static Vector4[] yx0w(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, v[i].x, 0, v[i].w);
            }

            return result;
        }

        public static Vector4[] yx0w(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 0, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Exchanges x and y, sets z to 1 and clears w: (5, 6, 7, 8) yields (6, 5, 1, 0). It always
        /// allocates a new array of the input's length.
        /// </summary>
        public static Vector4[] yx10(Vector4[] v)
        {
            var result = new Vector4[v.Length];

            for (var i = 0; i < v.Length; i++)
            {
                result[i] = new Vector4(v[i].y, v[i].x, 1, 0);
            }

            return result;
        }
    }
}
