/*
 * Builds `Vector4` arrays from an input array. Each output element starts with the constant 1; its
 * other three components are taken from x, y, z or w of the input element at the same index, or
 * set to the constants 0 or 1. Most mappings come in two forms: one allocates a result array of
 * the input's length, and the other writes into a caller-supplied array and returns that same
 * array. The methods share no state, and each makes one pass over `v` in index order. In every
 * method here, the four characters after the underscore list the output components in the order
 * the constructor receives them.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Writes (1, x, 0, w) of each `v[i]` into `r[i]`, so v[i] = (2,3,5,7) gives (1,2,0,7). `r`
        /// must have at least `v.Length` elements, or the loop throws `IndexOutOfRangeException`.
        /// Elements of `r` past `v.Length` keep their old values. `r` is never reassigned, so the
        /// caller's variable still refers to the same array, and the return value is that array.
        /// </summary>
        public static Vector4[] _1x0w (Vector4[] v, ref Vector4[] r)
        {
            // The loop bound comes from `v`, not `r`. A null `v` throws before anything is
            // written, and an empty `v` returns `r` untouched, even when `r` is null.
            for (int i = 0; i < v.Length; ++i)
            {
                // Every argument reads `v[i]` before the store, and later iterations read only
                // higher indices. Passing one array as both `v` and `r` therefore rewrites it in
                // place without ever reading an element that was already overwritten.
                r[i] = new Vector4 (1, v[i].x, 0, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Allocating form that only reads x: (2,3,5,7) becomes (1,2,1,0), so changes to y, z or w
        /// of the input never affect the result.
        /// </summary>
        public static Vector4[] _1x10 (Vector4[] v)
        {
            // The new array starts as zero vectors, and every index below `v.Length` is
            // overwritten, so no zero entries remain. An empty `v` yields an empty array, not
            // null.
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, 1, 0);
            }
            return r;
        }

        /// <summary>
        /// Same mapping as the allocating overload, but written into `r`, so repeated calls with
        /// one buffer avoid a new array each time. The length, null and aliasing rules described
        /// for `_1x0w` apply here too.
        /// </summary>
        public static Vector4[] _1x10 (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, 1, 0);
            }
            return r;
        }

        /// <summary>
        /// Three of the four outputs are constants: (2,3,5,7) becomes (1,2,1,1).
        /// </summary>
        public static Vector4[] _1x11 (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, 1, 1);
            }
            return r;
        }

        /// <summary>
        /// `v` is only read, so the input array is left unchanged unless the same array is also
        /// passed as `r`.
        /// </summary>
        public static Vector4[] _1x11 (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, 1, 1);
            }
            return r;
        }

        /// <summary>
        /// x is copied into both y and w of the result: (2,3,5,7) gives (1,2,1,2).
        /// </summary>
        public static Vector4[] _1x1x (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, 1, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// `Vector4` is a struct, so the store copies the value. When `v` and `r` are different
        /// arrays, later edits to `r[i]` never reach `v[i]`.
        /// </summary>
        public static Vector4[] _1x1x (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, 1, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,1,3): the input y moves to the last slot.
        /// </summary>
        public static Vector4[] _1x1y (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, 1, v[i].y);
            }
            return r;
        }

        public static Vector4[] _1x1y (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, 1, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,1,5): z is moved into the w slot, and the input w is dropped.
        /// </summary>
        public static Vector4[] _1x1z (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, 1, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Buffered form. If `r` is shorter than `v`, the elements before the failing index have
        /// already been written when the exception is thrown.
        /// </summary>
        public static Vector4[] _1x1z (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, 1, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,1,7): w is the only component that stays in its own slot.
        /// </summary>
        public static Vector4[] _1x1w (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, 1, v[i].w);
            }
            return r;
        }

        public static Vector4[] _1x1w (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, 1, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,2,0): x fills both middle slots.
        /// </summary>
        public static Vector4[] _1xx0 (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].x, 0);
            }
            return r;
        }

        public static Vector4[] _1xx0 (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].x, 0);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,2,1).
        /// </summary>
        public static Vector4[] _1xx1 (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].x, 1);
            }
            return r;
        }

        public static Vector4[] _1xx1 (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].x, 1);
            }
            return r;
        }

        /// <summary>
        /// Only x is read, so (2,3,5,7) gives (1,2,2,2). Inputs that differ only in y, z or w map
        /// to identical elements.
        /// </summary>
        public static Vector4[] _1xxx (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].x, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Buffered form of the mapping above. The returned reference is `r` itself, so the result
        /// can be passed straight to another buffered call.
        /// </summary>
        public static Vector4[] _1xxx (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].x, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,2,3).
        /// </summary>
        public static Vector4[] _1xxy (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].x, v[i].y);
            }
            return r;
        }

        public static Vector4[] _1xxy (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].x, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,2,5).
        /// </summary>
        public static Vector4[] _1xxz (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].x, v[i].z);
            }
            return r;
        }

        public static Vector4[] _1xxz (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].x, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,2,7): y and z of the input are not read.
        /// </summary>
        public static Vector4[] _1xxw (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].x, v[i].w);
            }
            return r;
        }

        public static Vector4[] _1xxw (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].x, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,3,0): x and y each move up one slot, and z and w are dropped.
        /// </summary>
        public static Vector4[] _1xy0 (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].y, 0);
            }
            return r;
        }

        public static Vector4[] _1xy0 (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].y, 0);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,3,1).
        /// </summary>
        public static Vector4[] _1xy1 (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].y, 1);
            }
            return r;
        }

        public static Vector4[] _1xy1 (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].y, 1);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,3,2): x appears twice, and z and w are unused.
        /// </summary>
        public static Vector4[] _1xyx (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].y, v[i].x);
            }
            return r;
        }

        public static Vector4[] _1xyx (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].y, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,3,3).
        /// </summary>
        public static Vector4[] _1xyy (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].y, v[i].y);
            }
            return r;
        }

        public static Vector4[] _1xyy (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].y, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,3,5): x, y and z each shift up one position, the input w is
        /// discarded, and the constant takes the first slot.
        /// </summary>
        public static Vector4[] _1xyz (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].y, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Buffered form. If the same array is passed as `v` and `r`, the input w of each element
        /// is lost after the call, because nothing stores it.
        /// </summary>
        public static Vector4[] _1xyz (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].y, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,3,7): only z of the input is discarded.
        /// </summary>
        public static Vector4[] _1xyw (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].y, v[i].w);
            }
            return r;
        }

        public static Vector4[] _1xyw (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].y, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,5,0).
        /// </summary>
        public static Vector4[] _1xz0 (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].z, 0);
            }
            return r;
        }

        public static Vector4[] _1xz0 (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].z, 0);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,5,1).
        /// </summary>
        public static Vector4[] _1xz1 (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].z, 1);
            }
            return r;
        }

        public static Vector4[] _1xz1 (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].z, 1);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,5,2).
        /// </summary>
        public static Vector4[] _1xzx (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].z, v[i].x);
            }
            return r;
        }

        public static Vector4[] _1xzx (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].z, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,5,3): y and z trade places relative to the input order.
        /// </summary>
        public static Vector4[] _1xzy (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].z, v[i].y);
            }
            return r;
        }

        public static Vector4[] _1xzy (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].z, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,5,5).
        /// </summary>
        public static Vector4[] _1xzz (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].z, v[i].z);
            }
            return r;
        }

        public static Vector4[] _1xzz (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].z, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,5,7): the input y is the only component dropped.
        /// </summary>
        public static Vector4[] _1xzw (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].z, v[i].w);
            }
            return r;
        }

        public static Vector4[] _1xzw (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].z, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,7,0).
        /// </summary>
        public static Vector4[] _1xw0 (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].w, 0);
            }
            return r;
        }

        public static Vector4[] _1xw0 (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].w, 0);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,7,1).
        /// </summary>
        public static Vector4[] _1xw1 (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].w, 1);
            }
            return r;
        }

        public static Vector4[] _1xw1 (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].w, 1);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,7,2).
        /// </summary>
        public static Vector4[] _1xwx (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].w, v[i].x);
            }
            return r;
        }

        public static Vector4[] _1xwx (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].w, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,7,3).
        /// </summary>
        public static Vector4[] _1xwy (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].w, v[i].y);
            }
            return r;
        }

        public static Vector4[] _1xwy (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].w, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,7,5): w comes before z in the result.
        /// </summary>
        public static Vector4[] _1xwz (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].w, v[i].z);
            }
            return r;
        }

        public static Vector4[] _1xwz (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].w, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,2,7,7).
        /// </summary>
        public static Vector4[] _1xww (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].w, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Buffered form. As in the others, `r` is filled from index 0 up to `v.Length` minus one
        /// and is not resized.
        /// </summary>
        public static Vector4[] _1xww (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].x, v[i].w, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Only y is read: (2,3,5,7) gives (1,3,0,0).
        /// </summary>
        public static Vector4[] _1y00 (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 0, 0);
            }
            return r;
        }

        public static Vector4[] _1y00 (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 0, 0);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,3,0,1).
        /// </summary>
        public static Vector4[] _1y01 (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 0, 1);
            }
            return r;
        }

        public static Vector4[] _1y01 (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 0, 1);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,3,0,2): x moves from the second slot to the last.
        /// </summary>
        public static Vector4[] _1y0x (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 0, v[i].x);
            }
            return r;
        }

        public static Vector4[] _1y0x (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 0, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,3,0,3).
        /// </summary>
        public static Vector4[] _1y0y (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 0, v[i].y);
            }
            return r;
        }

        public static Vector4[] _1y0y (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 0, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,3,0,5).
        /// </summary>
        public static Vector4[] _1y0z (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 0, v[i].z);
            }
            return r;
        }

        public static Vector4[] _1y0z (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 0, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,3,0,7).
        /// </summary>
        public static Vector4[] _1y0w (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 0, v[i].w);
            }
            return r;
        }

        public static Vector4[] _1y0w (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 0, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,3,1,0).
        /// </summary>
        public static Vector4[] _1y10 (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 1, 0);
            }
            return r;
        }

        public static Vector4[] _1y10 (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 1, 0);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,3,1,1).
        /// </summary>
        public static Vector4[] _1y11 (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 1, 1);
            }
            return r;
        }

        public static Vector4[] _1y11 (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 1, 1);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,3,1,2).
        /// </summary>
        public static Vector4[] _1y1x (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 1, v[i].x);
            }
            return r;
        }

        public static Vector4[] _1y1x (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 1, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,3,1,3).
        /// </summary>
        public static Vector4[] _1y1y (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 1, v[i].y);
            }
            return r;
        }

        public static Vector4[] _1y1y (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 1, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,3,1,5).
        /// </summary>
        public static Vector4[] _1y1z (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 1, v[i].z);
            }
            return r;
        }

        public static Vector4[] _1y1z (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 1, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,3,1,7).
        /// </summary>
        public static Vector4[] _1y1w (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 1, v[i].w);
            }
            return r;
        }

        public static Vector4[] _1y1w (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, 1, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,3,2,0): y and x appear in the reverse of their input order.
        /// </summary>
        public static Vector4[] _1yx0 (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, v[i].x, 0);
            }
            return r;
        }

        public static Vector4[] _1yx0 (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, v[i].x, 0);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,3,2,1).
        /// </summary>
        public static Vector4[] _1yx1 (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, v[i].x, 1);
            }
            return r;
        }

        public static Vector4[] _1yx1 (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, v[i].x, 1);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,3,2,2).
        /// </summary>
        public static Vector4[] _1yxx (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, v[i].x, v[i].x);
            }
            return r;
        }

        public static Vector4[] _1yxx (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, v[i].x, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,3,2,3).
        /// </summary>
        public static Vector4[] _1yxy (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, v[i].x, v[i].y);
            }
            return r;
        }

        public static Vector4[] _1yxy (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, v[i].x, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,3,2,5): the first three input components keep their positions
        /// relative to each other except for the x and y swap, and w is dropped.
        /// </summary>
        public static Vector4[] _1yxz (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, v[i].x, v[i].z);
            }
            return r;
        }

        public static Vector4[] _1yxz (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, v[i].x, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// (2,3,5,7) gives (1,3,2,7): z is the only input component discarded.
        /// </summary>
        public static Vector4[] _1yxw (Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; ++i)
            {
                r[i] = new Vector4 (1, v[i].y, v[i].x, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Buffered form. An empty `v` leaves `r` as it was, a short `r` throws part-way through,
        /// and the same array is returned for chaining.
        /// </summary>
        public static Vector4[] _1yxw (Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i)
            {
                // Both `v[i].y` and `v[i].x` are read before the store, so an in-place call still
                // swaps the two correctly instead of copying one over the other.
                r[i] = new Vector4 (1, v[i].y, v[i].x, v[i].w);
            }
            return r;
        }
    }
}
