using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        // in array vec4 functions
        public static Vector4[] _1zw0(Vector4[] v)
        {
            // There is one output element per input element, so an empty input gives an empty
            // array and a null input throws at v.Length before anything is allocated. The input
            // array is only read, never written.
            Vector4[] r = new Vector4[v.Length];
            // No arithmetic is done, so NaN and infinite components pass through unchanged and
            // nothing can overflow.
            for (var i = 0; i < v.Length; i++)
            {
                // The name spells the output components in order, with a leading underscore
                // because a C# identifier cannot start with a digit. For v[i] = (2, 3, 4, 5) this
                // gives (1, 4, 5, 0). The 1 and 0 are int literals converted exactly to float.
                r[i] = new Vector4(1, v[i].z, v[i].w, 0);
            }
            // The caller owns the new array, and each element is a Vector4 value, so later writes
            // to it do not touch v.
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1zw0(Vector4[] v, ref Vector4[] r)
        {
            // r is not allocated or resized here. It must be non-null and hold at least v.Length
            // elements, or the loop throws partway through with the earlier slots already
            // overwritten. Slots at index v.Length and beyond keep their old values.
            for (var i = 0; i < v.Length; i++)
            {
                // Each slot reads only v at the same index, and the constructor arguments are
                // evaluated before the store. So passing the same array as both v and r rewrites
                // it in place, element by element, with no element read after it has been
                // replaced.
                r[i] = new Vector4(1, v[i].z, v[i].w, 0);
            }
            // r is never reassigned, so the returned reference and the caller's variable both
            // point to the array that was passed in. An empty v returns r untouched.
            return r;
        }
        public static Vector4[] _1zw1(Vector4[] v)
        {
            // Same pattern as _1zw0 with w fixed at 1. Every allocating overload below follows the
            // same rules for null and empty input.
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) becomes (1, 4, 5, 1).
                r[i] = new Vector4(1, v[i].z, v[i].w, 1);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1zw1(Vector4[] v, ref Vector4[] r)
        {
            // Same contract as the other ref overload: r needs at least v.Length slots and is
            // returned as passed.
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].z, v[i].w, 1);
            }
            return r;
        }
        public static Vector4[] _1zwx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // x moves from the front to the back, so (2, 3, 4, 5) becomes (1, 4, 5, 2).
                r[i] = new Vector4(1, v[i].z, v[i].w, v[i].x);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1zwx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].z, v[i].w, v[i].x);
            }
            return r;
        }
        public static Vector4[] _1zwy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // y lands in w and x is dropped, so (2, 3, 4, 5) becomes (1, 4, 5, 3).
                r[i] = new Vector4(1, v[i].z, v[i].w, v[i].y);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1zwy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].z, v[i].w, v[i].y);
            }
            return r;
        }
        public static Vector4[] _1zwz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // z is read twice, into y and into w, so (2, 3, 4, 5) becomes (1, 4, 5, 4).
                r[i] = new Vector4(1, v[i].z, v[i].w, v[i].z);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1zwz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].z, v[i].w, v[i].z);
            }
            return r;
        }
        public static Vector4[] _1zww(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // w is read twice, so (2, 3, 4, 5) becomes (1, 4, 5, 5).
                r[i] = new Vector4(1, v[i].z, v[i].w, v[i].w);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1zww(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].z, v[i].w, v[i].w);
            }
            return r;
        }
        public static Vector4[] _1w00(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // Only the input w survives, in y, and the input x, y and z are dropped, so (2, 3,
                // 4, 5) becomes (1, 5, 0, 0).
                r[i] = new Vector4(1, v[i].w, 0, 0);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1w00(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 0, 0);
            }
            return r;
        }
        public static Vector4[] _1w01(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 0, 1);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1w01(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                // The last digit is the constant 1, not the input w, so (2, 3, 4, 5) becomes (1,
                // 5, 0, 1).
                r[i] = new Vector4(1, v[i].w, 0, 1);
            }
            return r;
        }
        public static Vector4[] _1w0x(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) becomes (1, 5, 0, 2).
                r[i] = new Vector4(1, v[i].w, 0, v[i].x);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1w0x(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 0, v[i].x);
            }
            return r;
        }
        public static Vector4[] _1w0y(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 0, v[i].y);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1w0y(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 0, v[i].y);
            }
            return r;
        }
        public static Vector4[] _1w0z(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 0, v[i].z);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1w0z(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 0, v[i].z);
            }
            return r;
        }
        public static Vector4[] _1w0w(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 0, v[i].w);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1w0w(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 0, v[i].w);
            }
            return r;
        }
        public static Vector4[] _1w10(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // The third character is the digit 1, not a component, so z is set to one and (2,
                // 3, 4, 5) becomes (1, 5, 1, 0).
                r[i] = new Vector4(1, v[i].w, 1, 0);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1w10(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 1, 0);
            }
            return r;
        }
        public static Vector4[] _1w11(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) becomes (1, 5, 1, 1).
                r[i] = new Vector4(1, v[i].w, 1, 1);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1w11(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 1, 1);
            }
            return r;
        }
        public static Vector4[] _1w1x(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 1, v[i].x);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1w1x(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 1, v[i].x);
            }
            return r;
        }
        public static Vector4[] _1w1y(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 1, v[i].y);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1w1y(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 1, v[i].y);
            }
            return r;
        }
        public static Vector4[] _1w1z(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 1, v[i].z);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1w1z(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 1, v[i].z);
            }
            return r;
        }
        public static Vector4[] _1w1w(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 1, v[i].w);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1w1w(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, 1, v[i].w);
            }
            return r;
        }
        public static Vector4[] _1wx0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].x, 0);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wx0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].x, 0);
            }
            return r;
        }
        public static Vector4[] _1wx1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].x, 1);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wx1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].x, 1);
            }
            return r;
        }
        public static Vector4[] _1wxx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // x is read twice, so (2, 3, 4, 5) becomes (1, 5, 2, 2).
                r[i] = new Vector4(1, v[i].w, v[i].x, v[i].x);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wxx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].x, v[i].x);
            }
            return r;
        }
        public static Vector4[] _1wxy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // x and y sit right behind w and z is dropped, so (2, 3, 4, 5) becomes (1, 5, 2,
                // 3).
                r[i] = new Vector4(1, v[i].w, v[i].x, v[i].y);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wxy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].x, v[i].y);
            }
            return r;
        }
        public static Vector4[] _1wxz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].x, v[i].z);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wxz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].x, v[i].z);
            }
            return r;
        }
        public static Vector4[] _1wxw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].x, v[i].w);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wxw(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].x, v[i].w);
            }
            return r;
        }
        public static Vector4[] _1wy0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].y, 0);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wy0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].y, 0);
            }
            return r;
        }
        public static Vector4[] _1wy1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].y, 1);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wy1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].y, 1);
            }
            return r;
        }
        public static Vector4[] _1wyx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // Compared with _1wxy the last two slots are swapped, so (2, 3, 4, 5) becomes (1,
                // 5, 3, 2).
                r[i] = new Vector4(1, v[i].w, v[i].y, v[i].x);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wyx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].y, v[i].x);
            }
            return r;
        }
        public static Vector4[] _1wyy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].y, v[i].y);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wyy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].y, v[i].y);
            }
            return r;
        }
        public static Vector4[] _1wyz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].y, v[i].z);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wyz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].y, v[i].z);
            }
            return r;
        }
        public static Vector4[] _1wyw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].y, v[i].w);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wyw(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].y, v[i].w);
            }
            return r;
        }
        public static Vector4[] _1wz0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) becomes (1, 5, 4, 0).
                r[i] = new Vector4(1, v[i].w, v[i].z, 0);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wz0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].z, 0);
            }
            return r;
        }
        public static Vector4[] _1wz1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].z, 1);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wz1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].z, 1);
            }
            return r;
        }
        public static Vector4[] _1wzx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) becomes (1, 5, 4, 2).
                r[i] = new Vector4(1, v[i].w, v[i].z, v[i].x);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wzx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].z, v[i].x);
            }
            return r;
        }
        public static Vector4[] _1wzy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].z, v[i].y);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wzy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].z, v[i].y);
            }
            return r;
        }
        public static Vector4[] _1wzz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].z, v[i].z);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wzz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].z, v[i].z);
            }
            return r;
        }
        public static Vector4[] _1wzw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].z, v[i].w);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wzw(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].z, v[i].w);
            }
            return r;
        }
        public static Vector4[] _1ww0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // w fills both middle slots, so (2, 3, 4, 5) becomes (1, 5, 5, 0).
                r[i] = new Vector4(1, v[i].w, v[i].w, 0);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1ww0(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].w, 0);
            }
            return r;
        }
        public static Vector4[] _1ww1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].w, 1);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1ww1(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].w, 1);
            }
            return r;
        }
        public static Vector4[] _1wwx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].w, v[i].x);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wwx(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].w, v[i].x);
            }
            return r;
        }
        public static Vector4[] _1wwy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].w, v[i].y);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wwy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].w, v[i].y);
            }
            return r;
        }
        public static Vector4[] _1wwz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].w, v[i].z);
            }
            return r;
        }
	
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1wwz(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].w, v[i].z);
            }
            return r;
        }
		
        public static Vector4[] _1www(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // w is copied into all three non-constant slots, so (2, 3, 4, 5) becomes (1, 5, 5,
                // 5).
                r[i] = new Vector4(1, v[i].w, v[i].w, v[i].w);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] _1www(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, v[i].w, v[i].w, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// A name that starts with a component letter is already a valid identifier, so it has no
        /// leading underscore.
        /// </summary>
        public static Vector4[] x000(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // x stays in place and the rest is cleared, so (2, 3, 4, 5) becomes (2, 0, 0, 0).
                r[i] = new Vector4(v[i].x, 0, 0, 0);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] x000(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                // When v and r are the same array, x is read before the store, so each element
                // keeps its own x.
                r[i] = new Vector4(v[i].x, 0, 0, 0);
            }
            return r;
        }
        public static Vector4[] x001(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // w is the constant 1, not the input w, so (2, 3, 4, 5) becomes (2, 0, 0, 1).
                r[i] = new Vector4(v[i].x, 0, 0, 1);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] x001(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 0, 0, 1);
            }
            return r;
        }
        public static Vector4[] x00x(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // x is read twice, so (2, 3, 4, 5) becomes (2, 0, 0, 2).
                r[i] = new Vector4(v[i].x, 0, 0, v[i].x);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] x00x(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 0, 0, v[i].x);
            }
            return r;
        }
        public static Vector4[] x00y(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) becomes (2, 0, 0, 3).
                r[i] = new Vector4(v[i].x, 0, 0, v[i].y);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] x00y(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 0, 0, v[i].y);
            }
            return r;
        }
        public static Vector4[] x00z(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) becomes (2, 0, 0, 4).
                r[i] = new Vector4(v[i].x, 0, 0, v[i].z);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] x00z(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 0, 0, v[i].z);
            }
            return r;
        }
        public static Vector4[] x00w(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // Only x and w are kept, each in its own slot, so (2, 3, 4, 5) becomes (2, 0, 0,
                // 5).
                r[i] = new Vector4(v[i].x, 0, 0, v[i].w);
            }
            return r;
        }
		
        // in array vec4 functions includes pass by reference sets result in passed result array
        public static Vector4[] x00w(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].x, 0, 0, v[i].w);
            }
            return r;
        }
        public static Vector4[] x010(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++)
            {
                // z is the constant 1, so (2, 3, 4, 5) becomes (2, 0, 1, 0).
                r[i] = new Vector4(v[i].x, 0, 1, 0);
            }
            return r;
        }
    }
}
