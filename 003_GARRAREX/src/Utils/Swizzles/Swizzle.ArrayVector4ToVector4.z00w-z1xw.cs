/*
 * Builds new Vector4 arrays from Vector4 arrays, one element at a time, where each output element
 * depends only on the input element at the same index. In every method the output x is the input
 * z, the output y is the constant 0 or 1, and the output z and w are each either 0, 1 or a copy of
 * one input component. Apart from z00w, which here has only the ref form, each output shape has
 * two overloads. One allocates a fresh array of the input's length, and the other fills a
 * caller-supplied array passed by ref and returns that same array. The methods share no state and
 * can be called in any order.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Fills r[i] with (v[i].z, 0, 0, v[i].w) for every index of v; with input (2,3,4,5) the
        /// output is (4,0,0,5). r must already exist and hold at least v.Length elements. If it is
        /// shorter, an IndexOutOfRangeException is thrown at the first missing index, and the
        /// elements before it have already been written. Elements of r beyond v.Length keep their
        /// previous values, and a null v or r throws NullReferenceException.
        /// </summary>
        public static Vector4[] z00w(Vector4[] v, ref Vector4[] r)
        {
            // The bound comes from v, not r, so the length of v alone decides how many elements
            // are written; an empty v writes nothing and returns r untouched.
            for (int i = 0; i < v.Length; i++)
            {
                // v and r may be the same array: the fields of v[i] are read into the constructor
                // arguments before r[i] is assigned, and no other index is read, so later
                // iterations never see overwritten data.
                r[i] = new Vector4(v[i].z, 0, 0, v[i].w);
            }
            // Returns the same reference the caller passed, so the result can be used inline; the
            // ref parameter is never reassigned here, so the caller's variable still points at the
            // array it supplied.
            return r;
        }

        /// <summary>
        /// Allocating overload producing (z, 0, 1, 0) per element, e.g. (2,3,4,5) becomes
        /// (4,0,1,0); the input array is only read and never modified.
        /// </summary>
        public static Vector4[] z010(Vector4[] v)
        {
            // The result is sized exactly to v, so an empty input yields an empty array and a null
            // input throws NullReferenceException on v.Length.
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // The integer literals 0 and 1 convert implicitly to float for the Vector4
                // constructor, so the constant components are exactly 0f and 1f.
                r[i] = new Vector4(v[i].z, 0, 1, 0);
            }
            return r;
        }

        /// <summary>
        /// Same mapping as the allocating z010 but written into the caller's array, which avoids an
        /// allocation per call when the same buffer is reused; r needs at least v.Length elements.
        /// </summary>
        public static Vector4[] z010(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, 1, 0);
            }
            return r;
        }

        /// <summary>
        /// Input w is discarded along with x and y; the last three components are the constants 0,
        /// 1, 1, so (2,3,4,5) becomes (4,0,1,1).
        /// </summary>
        public static Vector4[] z011(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, 1, 1);
            }
            return r;
        }

        /// <summary>
        /// Writes (z, 0, 1, 1) into r in place; elements of r past v.Length are left as they were.
        /// </summary>
        public static Vector4[] z011(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, 1, 1);
            }
            return r;
        }

        /// <summary>
        /// The input x moves to the output w, so (2,3,4,5) becomes (4,0,1,2); x and z end up at
        /// opposite ends of the vector.
        /// </summary>
        public static Vector4[] z01x(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, 1, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Buffer-filling form of z01x; because each element reads only its own index, passing the
        /// same array as v and r transforms it in place.
        /// </summary>
        public static Vector4[] z01x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, 1, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Produces (z, 0, 1, y); for (2,3,4,5) the result is (4,0,1,3).
        /// </summary>
        public static Vector4[] z01y(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, 1, v[i].y);
            }
            return r;
        }

        public static Vector4[] z01y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, 1, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// The input z is copied to both the output x and w, so (2,3,4,5) becomes (4,0,1,4).
        /// </summary>
        public static Vector4[] z01z(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, 1, v[i].z);
            }
            return r;
        }

        public static Vector4[] z01z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, 1, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Keeps the input w in place while replacing x with z, so (2,3,4,5) becomes (4,0,1,5).
        /// </summary>
        public static Vector4[] z01w(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, 1, v[i].w);
            }
            return r;
        }

        public static Vector4[] z01w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, 1, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// The input x goes to the output z and w is zeroed: (2,3,4,5) becomes (4,0,2,0).
        /// </summary>
        public static Vector4[] z0x0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].x, 0);
            }
            return r;
        }

        public static Vector4[] z0x0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].x, 0);
            }
            return r;
        }

        /// <summary>
        /// Like z0x0 but with w fixed to 1, so (2,3,4,5) becomes (4,0,2,1).
        /// </summary>
        public static Vector4[] z0x1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].x, 1);
            }
            return r;
        }

        public static Vector4[] z0x1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].x, 1);
            }
            return r;
        }

        /// <summary>
        /// The input x fills both the output z and w: (2,3,4,5) becomes (4,0,2,2).
        /// </summary>
        public static Vector4[] z0xx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].x, v[i].x);
            }
            return r;
        }

        public static Vector4[] z0xx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].x, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// The input x and y shift to the output z and w, so (2,3,4,5) becomes (4,0,2,3).
        /// </summary>
        public static Vector4[] z0xy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].x, v[i].y);
            }
            return r;
        }

        public static Vector4[] z0xy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].x, v[i].y);
            }
            return r;
        }

        public static Vector4[] z0xz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].x, v[i].z);
            }
            return r;
        }

        public static Vector4[] z0xz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].x, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Produces (z, 0, x, w); for (2,3,4,5) the result is (4,0,2,5), leaving only the input y
        /// unused.
        /// </summary>
        public static Vector4[] z0xw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].x, v[i].w);
            }
            return r;
        }

        public static Vector4[] z0xw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].x, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// The input y moves to the output z with w zeroed: (2,3,4,5) becomes (4,0,3,0).
        /// </summary>
        public static Vector4[] z0y0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].y, 0);
            }
            return r;
        }

        public static Vector4[] z0y0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].y, 0);
            }
            return r;
        }

        public static Vector4[] z0y1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].y, 1);
            }
            return r;
        }

        public static Vector4[] z0y1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].y, 1);
            }
            return r;
        }

        /// <summary>
        /// Produces (z, 0, y, x), so (2,3,4,5) becomes (4,0,3,2); the input w is not read.
        /// </summary>
        public static Vector4[] z0yx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].y, v[i].x);
            }
            return r;
        }

        public static Vector4[] z0yx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].y, v[i].x);
            }
            return r;
        }

        public static Vector4[] z0yy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].y, v[i].y);
            }
            return r;
        }

        public static Vector4[] z0yy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].y, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// The input z appears in both the output x and w: (2,3,4,5) becomes (4,0,3,4).
        /// </summary>
        public static Vector4[] z0yz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].y, v[i].z);
            }
            return r;
        }

        public static Vector4[] z0yz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].y, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Only the input x is dropped: (2,3,4,5) becomes (4,0,3,5).
        /// </summary>
        public static Vector4[] z0yw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].y, v[i].w);
            }
            return r;
        }

        public static Vector4[] z0yw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].y, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// The input z is copied to the output x and z, and both remaining slots are 0: (2,3,4,5)
        /// becomes (4,0,4,0).
        /// </summary>
        public static Vector4[] z0z0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].z, 0);
            }
            return r;
        }

        public static Vector4[] z0z0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].z, 0);
            }
            return r;
        }

        public static Vector4[] z0z1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].z, 1);
            }
            return r;
        }

        public static Vector4[] z0z1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].z, 1);
            }
            return r;
        }

        /// <summary>
        /// Produces (z, 0, z, x); for (2,3,4,5) the result is (4,0,4,2).
        /// </summary>
        public static Vector4[] z0zx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].z, v[i].x);
            }
            return r;
        }

        public static Vector4[] z0zx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].z, v[i].x);
            }
            return r;
        }

        public static Vector4[] z0zy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].z, v[i].y);
            }
            return r;
        }

        public static Vector4[] z0zy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].z, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Three of the four outputs are the input z: (2,3,4,5) becomes (4,0,4,4).
        /// </summary>
        public static Vector4[] z0zz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].z, v[i].z);
            }
            return r;
        }

        public static Vector4[] z0zz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].z, v[i].z);
            }
            return r;
        }

        public static Vector4[] z0zw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].z, v[i].w);
            }
            return r;
        }

        public static Vector4[] z0zw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].z, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// The input w moves to the output z and the output w is 0: (2,3,4,5) becomes (4,0,5,0).
        /// </summary>
        public static Vector4[] z0w0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].w, 0);
            }
            return r;
        }

        public static Vector4[] z0w0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].w, 0);
            }
            return r;
        }

        public static Vector4[] z0w1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].w, 1);
            }
            return r;
        }

        public static Vector4[] z0w1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].w, 1);
            }
            return r;
        }

        /// <summary>
        /// The input w and x land in the output z and w, so (2,3,4,5) becomes (4,0,5,2).
        /// </summary>
        public static Vector4[] z0wx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].w, v[i].x);
            }
            return r;
        }

        public static Vector4[] z0wx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].w, v[i].x);
            }
            return r;
        }

        public static Vector4[] z0wy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].w, v[i].y);
            }
            return r;
        }

        public static Vector4[] z0wy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].w, v[i].y);
            }
            return r;
        }

        public static Vector4[] z0wz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].w, v[i].z);
            }
            return r;
        }

        public static Vector4[] z0wz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].w, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// The input w fills both trailing slots: (2,3,4,5) becomes (4,0,5,5).
        /// </summary>
        public static Vector4[] z0ww(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].w, v[i].w);
            }
            return r;
        }

        public static Vector4[] z0ww(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 0, v[i].w, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// From this method on, the output y is the constant 1 instead of 0; (2,3,4,5) becomes
        /// (4,1,0,0).
        /// </summary>
        public static Vector4[] z100(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 0, 0);
            }
            return r;
        }

        public static Vector4[] z100(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 0, 0);
            }
            return r;
        }

        /// <summary>
        /// Produces (z, 1, 0, 1); only the input z is read, so (2,3,4,5) becomes (4,1,0,1).
        /// </summary>
        public static Vector4[] z101(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 0, 1);
            }
            return r;
        }

        public static Vector4[] z101(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 0, 1);
            }
            return r;
        }

        /// <summary>
        /// The input x goes to the output w: (2,3,4,5) becomes (4,1,0,2).
        /// </summary>
        public static Vector4[] z10x(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 0, v[i].x);
            }
            return r;
        }

        public static Vector4[] z10x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 0, v[i].x);
            }
            return r;
        }

        public static Vector4[] z10y(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 0, v[i].y);
            }
            return r;
        }

        public static Vector4[] z10y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 0, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// The input z is written to both the output x and w: (2,3,4,5) becomes (4,1,0,4).
        /// </summary>
        public static Vector4[] z10z(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 0, v[i].z);
            }
            return r;
        }

        public static Vector4[] z10z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 0, v[i].z);
            }
            return r;
        }

        public static Vector4[] z10w(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 0, v[i].w);
            }
            return r;
        }

        public static Vector4[] z10w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 0, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Produces (z, 1, 1, 0); for (2,3,4,5) the result is (4,1,1,0).
        /// </summary>
        public static Vector4[] z110(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 1, 0);
            }
            return r;
        }

        public static Vector4[] z110(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 1, 0);
            }
            return r;
        }

        /// <summary>
        /// Every output component except x is the constant 1, so (2,3,4,5) becomes (4,1,1,1).
        /// </summary>
        public static Vector4[] z111(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 1, 1);
            }
            return r;
        }

        public static Vector4[] z111(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 1, 1);
            }
            return r;
        }

        /// <summary>
        /// Produces (z, 1, 1, x): (2,3,4,5) becomes (4,1,1,2).
        /// </summary>
        public static Vector4[] z11x(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 1, v[i].x);
            }
            return r;
        }

        public static Vector4[] z11x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 1, v[i].x);
            }
            return r;
        }

        public static Vector4[] z11y(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 1, v[i].y);
            }
            return r;
        }

        public static Vector4[] z11y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 1, v[i].y);
            }
            return r;
        }

        public static Vector4[] z11z(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 1, v[i].z);
            }
            return r;
        }

        public static Vector4[] z11z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 1, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// The input w is kept in place behind two constant ones: (2,3,4,5) becomes (4,1,1,5).
        /// </summary>
        public static Vector4[] z11w(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 1, v[i].w);
            }
            return r;
        }

        public static Vector4[] z11w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, 1, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// The input x moves to the output z with w zeroed: (2,3,4,5) becomes (4,1,2,0).
        /// </summary>
        public static Vector4[] z1x0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, v[i].x, 0);
            }
            return r;
        }

        public static Vector4[] z1x0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, v[i].x, 0);
            }
            return r;
        }

        public static Vector4[] z1x1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, v[i].x, 1);
            }
            return r;
        }

        public static Vector4[] z1x1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, v[i].x, 1);
            }
            return r;
        }

        /// <summary>
        /// The input x fills both the output z and w: (2,3,4,5) becomes (4,1,2,2).
        /// </summary>
        public static Vector4[] z1xx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, v[i].x, v[i].x);
            }
            return r;
        }

        public static Vector4[] z1xx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, v[i].x, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Produces (z, 1, x, y), so (2,3,4,5) becomes (4,1,2,3).
        /// </summary>
        public static Vector4[] z1xy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, v[i].x, v[i].y);
            }
            return r;
        }

        public static Vector4[] z1xy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, v[i].x, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// The input z is used twice, as the output x and w: (2,3,4,5) becomes (4,1,2,4).
        /// </summary>
        public static Vector4[] z1xz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, v[i].x, v[i].z);
            }
            return r;
        }

        public static Vector4[] z1xz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, v[i].x, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Only the input y is discarded and replaced by 1: (2,3,4,5) becomes (4,1,2,5).
        /// </summary>
        public static Vector4[] z1xw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, v[i].x, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Buffer-filling form of z1xw. It writes v.Length elements into r and returns r itself,
        /// and it throws once it reaches an index that r lacks.
        /// </summary>
        public static Vector4[] z1xw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, 1, v[i].x, v[i].w);
            }
            return r;
        }
    }
}
