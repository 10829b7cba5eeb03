/*
 * Converts arrays of Unity Vector4 values into arrays of Vector3 values. Each output element takes
 * three components in a fixed order, chosen from the input's x, y, z and w or from the constants 0
 * and 1; the method name spells that order, so zyx yields (z, y, x). Most patterns come in two
 * forms: one allocates and returns a new array the same length as the input, and a ref form fills
 * a caller-supplied array in place and returns that same array. The methods share no state, do no
 * arithmetic on the values and can be called in any order.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Fills r in place instead of allocating, so one buffer can be reused across calls. r must
        /// have at least v.Length elements, or an IndexOutOfRangeException is thrown partway
        /// through. In that case every entry written before the failing index has already been
        /// overwritten. Entries at or beyond v.Length are left untouched. The return value is the
        /// same array object that r refers to.
        /// </summary>
        public static Vector3[] y11(Vector4[] v, ref Vector3[] r)
        {
            // The bound comes from v, not r, so a longer r is accepted. If v is empty, nothing is
            // written and r is returned unchanged, even if r is null.
            for (int i = 0; i < v.Length; i++)
            {
                // For v[i] = (2, 5, 7, 9) this stores (5, 1, 1); only y is read. The same sample
                // input is used in the examples below.
                r[i] = new Vector3(v[i].y, 1, 1);
            }
            return r;
        }

        /// <summary>
        /// The allocating form sizes its result from v.Length, so an empty input gives an empty
        /// array. A null v throws NullReferenceException when v.Length is read.
        /// </summary>
        public static Vector3[] y1x(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 1, 2). The integer literal 1 is converted to the float
                // 1f when passed to the Vector3 constructor.
                r[i] = new Vector3(v[i].y, 1, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Produces exactly the same values as the allocating y1x, but writes them into the
        /// caller's array. If r is null and v is non-empty, the first write throws.
        /// </summary>
        public static Vector3[] y1x(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, 1, v[i].x);
            }
            return r;
        }

        public static Vector3[] y1y(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 1, 5); y is read twice. Components are copied without
                // any arithmetic, so NaN or infinity passes through unchanged.
                r[i] = new Vector3(v[i].y, 1, v[i].y);
            }
            return r;
        }
        public static Vector3[] y1y(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, 1, v[i].y);
            }
            return r;
        }

        public static Vector3[] y1z(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 1, 7); the input's z stays in the third slot.
                r[i] = new Vector3(v[i].y, 1, v[i].z);
            }
            return r;
        }
        public static Vector3[] y1z(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, 1, v[i].z);
            }
            return r;
        }

        public static Vector3[] y1w(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 1, 9). This keeps w, which Unity's implicit
                // Vector4-to-Vector3 conversion would drop.
                r[i] = new Vector3(v[i].y, 1, v[i].w);
            }
            return r;
        }
        public static Vector3[] y1w(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, 1, v[i].w);
            }
            return r;
        }

        public static Vector3[] yx0(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Swaps x and y and sets the third component to zero: (2, 5, 7, 9) becomes (5, 2,
                // 0).
                r[i] = new Vector3(v[i].y, v[i].x, 0);
            }
            return r;
        }
        public static Vector3[] yx0(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].x, 0);
            }
            return r;
        }

        public static Vector3[] yx1(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 2, 1); the trailing 1 is the literal, not an input
                // component.
                r[i] = new Vector3(v[i].y, v[i].x, 1);
            }
            return r;
        }
        public static Vector3[] yx1(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].x, 1);
            }
            return r;
        }

        public static Vector3[] yxx(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 2, 2); x fills both the second and third slots.
                r[i] = new Vector3(v[i].y, v[i].x, v[i].x);
            }
            return r;
        }
        public static Vector3[] yxx(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].x, v[i].x);
            }
            return r;
        }

        public static Vector3[] yxy(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 2, 5).
                r[i] = new Vector3(v[i].y, v[i].x, v[i].y);
            }
            return r;
        }
        public static Vector3[] yxy(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].x, v[i].y);
            }
            return r;
        }

        public static Vector3[] yxz(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Swaps only the first two components and keeps z in place: (2, 5, 7, 9) becomes
                // (5, 2, 7). w is discarded.
                r[i] = new Vector3(v[i].y, v[i].x, v[i].z);
            }
            return r;
        }
        public static Vector3[] yxz(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].x, v[i].z);
            }
            return r;
        }

        public static Vector3[] yxw(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 2, 9); z is the component left out.
                r[i] = new Vector3(v[i].y, v[i].x, v[i].w);
            }
            return r;
        }
        public static Vector3[] yxw(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].x, v[i].w);
            }
            return r;
        }

        public static Vector3[] yy0(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 5, 0).
                r[i] = new Vector3(v[i].y, v[i].y, 0);
            }
            return r;
        }
        public static Vector3[] yy0(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].y, 0);
            }
            return r;
        }

        public static Vector3[] yy1(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 5, 1).
                r[i] = new Vector3(v[i].y, v[i].y, 1);
            }
            return r;
        }
        public static Vector3[] yy1(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].y, 1);
            }
            return r;
        }

        public static Vector3[] yyx(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 5, 2).
                r[i] = new Vector3(v[i].y, v[i].y, v[i].x);
            }
            return r;
        }
        public static Vector3[] yyx(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].y, v[i].x);
            }
            return r;
        }

        public static Vector3[] yyy(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Spreads y into all three slots: (2, 5, 7, 9) becomes (5, 5, 5).
                r[i] = new Vector3(v[i].y, v[i].y, v[i].y);
            }
            return r;
        }
        public static Vector3[] yyy(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].y, v[i].y);
            }
            return r;
        }

        public static Vector3[] yyz(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 5, 7).
                r[i] = new Vector3(v[i].y, v[i].y, v[i].z);
            }
            return r;
        }
        public static Vector3[] yyz(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].y, v[i].z);
            }
            return r;
        }

        public static Vector3[] yyw(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 5, 9).
                r[i] = new Vector3(v[i].y, v[i].y, v[i].w);
            }
            return r;
        }
        public static Vector3[] yyw(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].y, v[i].w);
            }
            return r;
        }

        public static Vector3[] yz0(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 7, 0).
                r[i] = new Vector3(v[i].y, v[i].z, 0);
            }
            return r;
        }
        public static Vector3[] yz0(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].z, 0);
            }
            return r;
        }

        public static Vector3[] yz1(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 7, 1).
                r[i] = new Vector3(v[i].y, v[i].z, 1);
            }
            return r;
        }
        public static Vector3[] yz1(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].z, 1);
            }
            return r;
        }

        public static Vector3[] yzx(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Rotates the first three components one place to the left: (2, 5, 7, 9) becomes
                // (5, 7, 2).
                r[i] = new Vector3(v[i].y, v[i].z, v[i].x);
            }
            return r;
        }
        public static Vector3[] yzx(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].z, v[i].x);
            }
            return r;
        }

        public static Vector3[] yzy(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 7, 5).
                r[i] = new Vector3(v[i].y, v[i].z, v[i].y);
            }
            return r;
        }
        public static Vector3[] yzy(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].z, v[i].y);
            }
            return r;
        }

        public static Vector3[] yzz(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 7, 7).
                r[i] = new Vector3(v[i].y, v[i].z, v[i].z);
            }
            return r;
        }
        public static Vector3[] yzz(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].z, v[i].z);
            }
            return r;
        }

        public static Vector3[] yzw(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Drops x and keeps the last three components in order: (2, 5, 7, 9) becomes (5,
                // 7, 9).
                r[i] = new Vector3(v[i].y, v[i].z, v[i].w);
            }
            return r;
        }
        public static Vector3[] yzw(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].z, v[i].w);
            }
            return r;
        }

        public static Vector3[] yw0(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 9, 0).
                r[i] = new Vector3(v[i].y, v[i].w, 0);
            }
            return r;
        }
        public static Vector3[] yw0(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].w, 0);
            }
            return r;
        }

        public static Vector3[] yw1(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 9, 1).
                r[i] = new Vector3(v[i].y, v[i].w, 1);
            }
            return r;
        }
        public static Vector3[] yw1(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].w, 1);
            }
            return r;
        }

        public static Vector3[] ywx(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 9, 2).
                r[i] = new Vector3(v[i].y, v[i].w, v[i].x);
            }
            return r;
        }
        public static Vector3[] ywx(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].w, v[i].x);
            }
            return r;
        }

        public static Vector3[] ywy(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 9, 5).
                r[i] = new Vector3(v[i].y, v[i].w, v[i].y);
            }
            return r;
        }
        public static Vector3[] ywy(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].w, v[i].y);
            }
            return r;
        }

        public static Vector3[] ywz(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 9, 7).
                r[i] = new Vector3(v[i].y, v[i].w, v[i].z);
            }
            return r;
        }
        public static Vector3[] ywz(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].w, v[i].z);
            }
            return r;
        }

        public static Vector3[] yww(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (5, 9, 9).
                r[i] = new Vector3(v[i].y, v[i].w, v[i].w);
            }
            return r;
        }
        public static Vector3[] yww(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].w, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// From here the first output component is the input's z instead of y. The allocating and
        /// ref overloads still come in matching pairs.
        /// </summary>
        public static Vector3[] z00(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Only z survives: (2, 5, 7, 9) becomes (7, 0, 0).
                r[i] = new Vector3(v[i].z, 0, 0);
            }
            return r;
        }
        public static Vector3[] z00(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, 0, 0);
            }
            return r;
        }

        public static Vector3[] z01(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 0, 1).
                r[i] = new Vector3(v[i].z, 0, 1);
            }
            return r;
        }
        public static Vector3[] z01(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, 0, 1);
            }
            return r;
        }

        public static Vector3[] z0x(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 0, 2).
                r[i] = new Vector3(v[i].z, 0, v[i].x);
            }
            return r;
        }
        public static Vector3[] z0x(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, 0, v[i].x);
            }
            return r;
        }

        public static Vector3[] z0y(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 0, 5).
                r[i] = new Vector3(v[i].z, 0, v[i].y);
            }
            return r;
        }
        public static Vector3[] z0y(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, 0, v[i].y);
            }
            return r;
        }

        public static Vector3[] z0z(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 0, 7).
                r[i] = new Vector3(v[i].z, 0, v[i].z);
            }
            return r;
        }
        public static Vector3[] z0z(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, 0, v[i].z);
            }
            return r;
        }

        public static Vector3[] z0w(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 0, 9).
                r[i] = new Vector3(v[i].z, 0, v[i].w);
            }
            return r;
        }
        public static Vector3[] z0w(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, 0, v[i].w);
            }
            return r;
        }

        public static Vector3[] z10(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 1, 0).
                r[i] = new Vector3(v[i].z, 1, 0);
            }
            return r;
        }
        public static Vector3[] z10(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, 1, 0);
            }
            return r;
        }

        public static Vector3[] z11(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 1, 1).
                r[i] = new Vector3(v[i].z, 1, 1);
            }
            return r;
        }
        public static Vector3[] z11(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, 1, 1);
            }
            return r;
        }

        public static Vector3[] z1x(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 1, 2).
                r[i] = new Vector3(v[i].z, 1, v[i].x);
            }
            return r;
        }
        public static Vector3[] z1x(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, 1, v[i].x);
            }
            return r;
        }

        public static Vector3[] z1y(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 1, 5).
                r[i] = new Vector3(v[i].z, 1, v[i].y);
            }
            return r;
        }
        public static Vector3[] z1y(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, 1, v[i].y);
            }
            return r;
        }

        public static Vector3[] z1z(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 1, 7).
                r[i] = new Vector3(v[i].z, 1, v[i].z);
            }
            return r;
        }
        public static Vector3[] z1z(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, 1, v[i].z);
            }
            return r;
        }

        public static Vector3[] z1w(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 1, 9).
                r[i] = new Vector3(v[i].z, 1, v[i].w);
            }
            return r;
        }
        public static Vector3[] z1w(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, 1, v[i].w);
            }
            return r;
        }

        public static Vector3[] zx0(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 2, 0).
                r[i] = new Vector3(v[i].z, v[i].x, 0);
            }
            return r;
        }
        public static Vector3[] zx0(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, v[i].x, 0);
            }
            return r;
        }

        public static Vector3[] zx1(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 2, 1).
                r[i] = new Vector3(v[i].z, v[i].x, 1);
            }
            return r;
        }
        public static Vector3[] zx1(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, v[i].x, 1);
            }
            return r;
        }

        public static Vector3[] zxx(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 2, 2).
                r[i] = new Vector3(v[i].z, v[i].x, v[i].x);
            }
            return r;
        }
        public static Vector3[] zxx(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, v[i].x, v[i].x);
            }
            return r;
        }
        
        public static Vector3[] zxy(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Rotates the first three components one place to the right, the inverse of yzx:
                // (2, 5, 7, 9) becomes (7, 2, 5).
                r[i] = new Vector3(v[i].z, v[i].x, v[i].y);
            }
            return r;
        }
        public static Vector3[] zxy(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, v[i].x, v[i].y);
            }
            return r;
        }

        public static Vector3[] zxz(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 2, 7).
                r[i] = new Vector3(v[i].z, v[i].x, v[i].z);
            }
            return r;
        }
        public static Vector3[] zxz(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, v[i].x, v[i].z);
            }
            return r;
        }

        public static Vector3[] zxw(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 2, 9).
                r[i] = new Vector3(v[i].z, v[i].x, v[i].w);
            }
            return r;
        }
        public static Vector3[] zxw(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, v[i].x, v[i].w);
            }
            return r;
        }

        public static Vector3[] zy0(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 5, 0).
                r[i] = new Vector3(v[i].z, v[i].y, 0);
            }
            return r;
        }
        public static Vector3[] zy0(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, v[i].y, 0);
            }
            return r;
        }

        public static Vector3[] zy1(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 5, 1).
                r[i] = new Vector3(v[i].z, v[i].y, 1);
            }
            return r;
        }
        public static Vector3[] zy1(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, v[i].y, 1);
            }
            return r;
        }

        public static Vector3[] zyx(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Reverses the first three components: (2, 5, 7, 9) becomes (7, 5, 2). Applying
                // the same pattern to the result restores the original x, y and z.
                r[i] = new Vector3(v[i].z, v[i].y, v[i].x);
            }
            return r;
        }
        public static Vector3[] zyx(Vector4[] v, ref Vector3[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector3(v[i].z, v[i].y, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Allocates a result the same length as v, so the output length always matches the input.
        /// Like every method here, it reads only the listed components, so w never affects the
        /// result.
        /// </summary>
        public static Vector3[] zyy(Vector4[] v)
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 5, 7, 9) becomes (7, 5, 5).
                r[i] = new Vector3(v[i].z, v[i].y, v[i].y);
            }
            return r;
        }
    }
}
