/*
 * Builds arrays of Unity Vector4 values by picking, repeating or dropping components of each input
 * element. In each method name, the four characters give, in order, the source of the result's x,
 * y, z and w: either a component letter of the input element or a literal 0 or 1. Every method in
 * this file takes the input's z as the result's x. Most swizzles come as a pair. One overload
 * allocates and returns a new array. The other writes into an array the caller supplies through
 * ref and returns that same array. The methods share no state, so they can be called in any order.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

namespace GARRAREX.Utils.Swizzles
{

    public static partial class Swizzle
    {

        /// <summary>
        /// Allocating form: the result has exactly v.Length elements, and element i depends only on
        /// v[i]. An empty input yields an empty array, and a null input throws
        /// NullReferenceException at v.Length before anything is allocated.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zxw0(Vector4[] v)
        {
            // A fresh array is filled, so the caller's v is only read and never changed by this
            // overload.
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Vector4 is a struct, so each slot gets its own value built from v[i]. For
                // example, (1,2,3,4) becomes (3,1,4,0): input y is dropped and the last slot is a
                // literal zero.
                r[i] = new Vector4(v[i].z, v[i].x, v[i].w, 0);
            }
            return r;
        }

        /// <summary>
        /// Non-allocating form: it overwrites r[0] through r[v.Length-1] and leaves any later
        /// elements of a longer r untouched. If r is shorter than v, it throws
        /// IndexOutOfRangeException partway, after the earlier slots were already written. r is
        /// never reassigned, so ref only passes the caller's variable, and the return value is the
        /// same array, which allows chaining.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zxw0(Vector4[] v, ref Vector4[] r)
        {
            // The bound comes from v, not r, so r's length is never checked up front. If v is
            // empty and r is null, the loop never runs and null is returned without an exception.
            for (int i = 0; i < v.Length; i++)
            {
                // All components of v[i] are read before r[i] is assigned, and only index i is
                // touched, so passing the same array as both v and r swizzles it in place
                // correctly.
                r[i] = new Vector4(v[i].z, v[i].x, v[i].w, 0);
            }
            return r;
        }



        /// <summary>
        /// Same shape as zxw0 but with a literal 1 in w. For example, (5,6,7,8) becomes (7,5,8,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zxw1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].w, 1);
            }
            return r;
        }

        /// <summary>
        /// Fills r in place with w forced to 1. It has the same length rules as the other ref
        /// overloads: r needs at least v.Length slots.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zxw1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].w, 1);
            }
            return r;
        }



        /// <summary>
        /// Input x is used twice, once in the result's y and again in its w. For example, (2,5,7,9)
        /// becomes (7,2,9,2), and input y is lost.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zxwx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].w, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Writes the zxwx pattern into r. When r and v are the same array, the original x survives
        /// into both slots because v[i] is read before r[i] is replaced.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zxwx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].w, v[i].x);
            }
            return r;
        }



        /// <summary>
        /// A pure reordering with no component lost or repeated: (2,5,7,9) becomes (7,2,9,5).
        /// Applying it repeatedly cycles the components.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zxwy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].w, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// In-place-capable version of zxwy, with the result written over r and r returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zxwy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].w, v[i].y);
            }
            return r;
        }



        /// <summary>
        /// Input z appears twice, as the result's x and w, so (2,5,7,9) becomes (7,2,9,7). Input y
        /// does not reach the output.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zxwz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].w, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Writes the zxwz pattern into r. The elements of r at index v.Length and above keep their
        /// previous values.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zxwz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].w, v[i].z);
            }
            return r;
        }



        /// <summary>
        /// Input w is repeated in the last two slots: (2,5,7,9) becomes (7,2,9,9).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zxww(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].w, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Fills r with the zxww pattern. A null r throws on the first write unless v is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zxww(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].x, v[i].w, v[i].w);
            }
            return r;
        }



        /// <summary>
        /// Keeps only z and y, swapped into the first two slots, and zeroes the rest: (1,2,3,4)
        /// becomes (3,2,0,0).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy00(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Input x and w are discarded entirely, so the result cannot be mapped back to the
                // input.
                r[i] = new Vector4(v[i].z, v[i].y, 0, 0);
            }
            return r;
        }

        /// <summary>
        /// Writes the zy00 pattern into r without allocating.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy00(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 0, 0);
            }
            return r;
        }



        /// <summary>
        /// Like zy00 but with w set to 1: (1,2,3,4) becomes (3,2,0,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy01(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 0, 1);
            }
            return r;
        }

        /// <summary>
        /// Fills r with (z, y, 0, 1) for each element of v.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy01(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 0, 1);
            }
            return r;
        }



        /// <summary>
        /// Input x moves to the result's w, with a zero in z. For example, (6,2,3,4) becomes
        /// (3,2,0,6).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy0x(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 0, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Writes the zy0x pattern into r. Reading v[i] before assigning r[i] keeps the in-place
        /// case correct even though x moves to w.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy0x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 0, v[i].x);
            }
            return r;
        }



        /// <summary>
        /// Input y fills both the result's y and w: (1,2,3,4) becomes (3,2,0,2).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy0y(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 0, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Writes (z, y, 0, y) into each r[i] for i below v.Length.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy0y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 0, v[i].y);
            }
            return r;
        }



        /// <summary>
        /// Input z is copied to x and w, and z is zeroed: (1,2,3,4) becomes (3,2,0,3).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy0z(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 0, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Fills r with the zy0z pattern. It throws IndexOutOfRangeException if r is shorter than
        /// v.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy0z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 0, v[i].z);
            }
            return r;
        }



        /// <summary>
        /// Keeps w in place while swapping z and y into the front and zeroing z: (1,2,3,4) becomes
        /// (3,2,0,4).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy0w(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 0, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Writes the zy0w pattern into r, with the source w left in its own slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy0w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 0, v[i].w);
            }
            return r;
        }



        /// <summary>
        /// Uses literal 1 in z and 0 in w: (1,2,3,4) becomes (3,2,1,0).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy10(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 1, 0);
            }
            return r;
        }

        /// <summary>
        /// Fills r with (z, y, 1, 0) and returns the same array that was passed in.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy10(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 1, 0);
            }
            return r;
        }



        /// <summary>
        /// Both trailing slots are literal 1: (1,2,3,4) becomes (3,2,1,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy11(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 1, 1);
            }
            return r;
        }

        /// <summary>
        /// Writes the zy11 pattern over r[0..v.Length-1].
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy11(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 1, 1);
            }
            return r;
        }



        /// <summary>
        /// Input x goes to w, and z holds the literal 1. For example, (6,2,3,4) becomes (3,2,1,6).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy1x(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 1, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Writes the zy1x pattern into r.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy1x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 1, v[i].x);
            }
            return r;
        }



        /// <summary>
        /// Input y is repeated in w: (1,2,3,4) becomes (3,2,1,2).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy1y(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 1, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Fills r with (z, y, 1, y) per element.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy1y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 1, v[i].y);
            }
            return r;
        }



        /// <summary>
        /// Input z is repeated in w: (1,2,3,4) becomes (3,2,1,3).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy1z(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 1, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Writes the zy1z pattern. Passing v as r overwrites v in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy1z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 1, v[i].z);
            }
            return r;
        }



        /// <summary>
        /// Keeps the original w, with a literal 1 in z: (1,2,3,4) becomes (3,2,1,4).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy1w(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 1, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Fills r with the zy1w pattern. Later slots of a longer r are not cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zy1w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, 1, v[i].w);
            }
            return r;
        }



        /// <summary>
        /// Reverses the first three components and zeroes w: (1,2,3,4) becomes (3,2,1,0). With
        /// these inputs this matches zy10, but here the third slot comes from input x, not a
        /// constant.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyx0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Input x moves from the first slot to the third.
                r[i] = new Vector4(v[i].z, v[i].y, v[i].x, 0);
            }
            return r;
        }

        /// <summary>
        /// Writes the zyx0 pattern into r. In-place use works because x is read from v[i] before
        /// r[i] is replaced.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyx0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].x, 0);
            }
            return r;
        }



        /// <summary>
        /// Reverses x, y and z and sets w to 1. For example, (1,2,3,4) becomes (3,2,1,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyx1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].x, 1);
            }
            return r;
        }

        /// <summary>
        /// Fills r with (z, y, x, 1) for each input element.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyx1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].x, 1);
            }
            return r;
        }



        /// <summary>
        /// Reverses the first three components and copies x again into w: (1,2,3,4) becomes
        /// (3,2,1,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyxx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].x, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Writes the zyxx pattern into r.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyxx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].x, v[i].x);
            }
            return r;
        }



        /// <summary>
        /// Input y is repeated in w after the reversal: (1,2,3,4) becomes (3,2,1,2).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyxy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].x, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Fills r with (z, y, x, y) per element.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyxy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].x, v[i].y);
            }
            return r;
        }



        /// <summary>
        /// Input z fills both the first and last slots: (1,2,3,4) becomes (3,2,1,3).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyxz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].x, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Writes the zyxz pattern into r and returns r.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyxz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].x, v[i].z);
            }
            return r;
        }



        /// <summary>
        /// Swaps x and z while keeping y and w in place. Applying it twice gives back the original
        /// element, so (1,2,3,4) becomes (3,2,1,4) and then (1,2,3,4) again.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyxw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // This is the only permutation in the zyx group that keeps all four input
                // components.
                r[i] = new Vector4(v[i].z, v[i].y, v[i].x, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// In-place zyxw on the same array is reversed by calling it again.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyxw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].x, v[i].w);
            }
            return r;
        }



        /// <summary>
        /// Input y fills the middle two slots and w is zeroed: (1,2,3,4) becomes (3,2,2,0).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyy0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].y, 0);
            }
            return r;
        }

        /// <summary>
        /// Writes the zyy0 pattern into r.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyy0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].y, 0);
            }
            return r;
        }



        /// <summary>
        /// Same as zyy0 but with w set to 1: (1,2,3,4) becomes (3,2,2,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyy1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].y, 1);
            }
            return r;
        }

        /// <summary>
        /// Fills r with (z, y, y, 1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyy1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].y, 1);
            }
            return r;
        }



        /// <summary>
        /// Input x lands only in w: (1,2,3,4) becomes (3,2,2,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyyx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].y, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Writes the zyyx pattern into r. A null r with a non-empty v throws
        /// NullReferenceException on the first assignment.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyyx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].y, v[i].x);
            }
            return r;
        }



        /// <summary>
        /// Input y fills three slots: (1,2,3,4) becomes (3,2,2,2). Only z and y of the input affect
        /// the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyyy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].y, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Fills r with the zyyy pattern.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyyy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].y, v[i].y);
            }
            return r;
        }



        /// <summary>
        /// The result is symmetric around the middle: (1,2,3,4) becomes (3,2,2,3).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyyz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].y, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Writes (z, y, y, z) into r per element.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyyz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].y, v[i].z);
            }
            return r;
        }



        /// <summary>
        /// Keeps the original w: (1,2,3,4) becomes (3,2,2,4).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyyw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].y, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Fills r with the zyyw pattern. Input x is dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyyw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].y, v[i].w);
            }
            return r;
        }



        /// <summary>
        /// Input z is repeated in the third slot, with w zeroed: (1,2,3,4) becomes (3,2,3,0).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyz0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].z, 0);
            }
            return r;
        }

        /// <summary>
        /// Writes the zyz0 pattern into r.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyz0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].z, 0);
            }
            return r;
        }



        /// <summary>
        /// Same as zyz0 with w set to 1: (1,2,3,4) becomes (3,2,3,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyz1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].z, 1);
            }
            return r;
        }

        /// <summary>
        /// Fills r with (z, y, z, 1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyz1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].z, 1);
            }
            return r;
        }



        /// <summary>
        /// Input x moves to w: (1,2,3,4) becomes (3,2,3,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyzx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].z, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Writes the zyzx pattern into r and returns that array.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyzx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].z, v[i].x);
            }
            return r;
        }



        /// <summary>
        /// The z and y pair is repeated twice: (1,2,3,4) becomes (3,2,3,2).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyzy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].z, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Fills r with (z, y, z, y).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyzy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].z, v[i].y);
            }
            return r;
        }



        /// <summary>
        /// Input z fills three of the four slots: (1,2,3,4) becomes (3,2,3,3).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyzz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].z, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Writes the zyzz pattern into r.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyzz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].z, v[i].z);
            }
            return r;
        }



        /// <summary>
        /// Keeps w in place, with z overwriting x's slot and its own: (1,2,3,4) becomes (3,2,3,4).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyzw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].z, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Fills r with the zyzw pattern. Input x does not reach the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyzw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].z, v[i].w);
            }
            return r;
        }



        /// <summary>
        /// Input w moves to the third slot and w is zeroed: (1,2,3,4) becomes (3,2,4,0).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyw0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].w, 0);
            }
            return r;
        }

        /// <summary>
        /// Writes the zyw0 pattern into r.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyw0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].w, 0);
            }
            return r;
        }



        /// <summary>
        /// Input w moves to the third slot and w is set to 1: (1,2,3,4) becomes (3,2,4,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyw1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].w, 1);
            }
            return r;
        }

        /// <summary>
        /// Fills r with (z, y, w, 1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyw1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].w, 1);
            }
            return r;
        }



        /// <summary>
        /// A full permutation of the input with no component lost: (1,2,3,4) becomes (3,2,4,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zywx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].w, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Writes the zywx pattern. Because it keeps every component, the in-place result holds the
        /// same four values, just reordered.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zywx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].w, v[i].x);
            }
            return r;
        }



        /// <summary>
        /// Input y is repeated in the last slot: (1,2,3,4) becomes (3,2,4,2).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zywy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].w, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Fills r with (z, y, w, y).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zywy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].w, v[i].y);
            }
            return r;
        }



        /// <summary>
        /// Input z is repeated in the last slot: (1,2,3,4) becomes (3,2,4,3).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zywz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].w, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Writes the zywz pattern into r.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zywz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].w, v[i].z);
            }
            return r;
        }



        /// <summary>
        /// Input w is doubled in the last two slots: (1,2,3,4) becomes (3,2,4,4).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyww(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].w, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Fills r with the zyww pattern. Input x is discarded.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zyww(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].w, v[i].w);
            }
            return r;
        }



        /// <summary>
        /// Broadcasts z into the first two slots and zeroes the rest: (1,2,3,4) becomes (3,3,0,0).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zz00(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].z, 0, 0);
            }
            return r;
        }

        /// <summary>
        /// Writes the zz00 pattern into r.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zz00(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].z, 0, 0);
            }
            return r;
        }



        /// <summary>
        /// Broadcasts z into the first two slots and sets w to 1: (1,2,3,4) becomes (3,3,0,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zz01(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].z, 0, 1);
            }
            return r;
        }

        /// <summary>
        /// Fills r with (z, z, 0, 1) for each index below v.Length.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zz01(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].z, 0, 1);
            }
            return r;
        }



        /// <summary>
        /// Input x moves to w: (1,2,3,4) becomes (3,3,0,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zz0x(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].z, 0, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Writes the zz0x pattern into r.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zz0x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].z, 0, v[i].x);
            }
            return r;
        }



        /// <summary>
        /// Input y moves to w: (1,2,3,4) becomes (3,3,0,2).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zz0y(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].z, 0, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Fills r with (z, z, 0, y).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zz0y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].z, 0, v[i].y);
            }
            return r;
        }



        /// <summary>
        /// Input z fills three slots around a zero: (1,2,3,4) becomes (3,3,0,3).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zz0z(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].z, 0, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Writes the zz0z pattern into r. Only input z affects the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zz0z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].z, v[i].z, 0, v[i].z);
            }
            return r;
        }



        /// <summary>
        /// Allocating form only: it returns a new array in which (1,2,3,4) becomes (3,3,0,4). An
        /// empty input gives an empty array.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector4[] zz0w(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Input w stays in its own slot, while x and y both take input z.
                r[i] = new Vector4(v[i].z, v[i].z, 0, v[i].w);
            }
            return r;
        }
    }
}
