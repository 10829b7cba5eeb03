/*
 * Builds Vector4 arrays from Vector2 arrays, one output element per input element, with each of
 * the four components taken from the source x, the source y, or a constant 0 or 1, as spelled
 * after the leading underscore. The underscore is needed because a C# identifier cannot begin with
 * a digit. Every pattern here sets the first component to 0. As in the Vector3 patterns, each
 * pattern has an allocating overload sized to v.Length and an in-place overload that overwrites
 * the first v.Length slots of the caller's r and returns r. In patterns whose names contain only 0
 * and 1, the input's values are never read and only v.Length matters.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles {
    public static partial class Swizzle {
        
        /// <summary>
        /// The result depends only on v.Length. A new Vector4 array already starts with zero
        /// vectors, and the loop writes (0, 0, 0, 0) into each slot again. For a v of length 3, the
        /// output is three zero vectors.
        /// </summary>
        public static Vector4[] _0000(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, 0, 0);
            }
            return r;
        }
	
        /// <summary>
        /// Resets the first v.Length slots of r to zero vectors and leaves the rest of r as it was.
        /// If r is shorter than v, the call throws after the earlier slots have been written.
        /// </summary>
        public static Vector4[] _0000(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, 0, 0);
            }
            return r; 
        }
	
        /// <summary>
        /// Every element becomes (0, 0, 0, 1) whatever v holds. A null v still throws when Length
        /// is read.
        /// </summary>
        public static Vector4[] _0001(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, 0, 1);
            }
            return r;
        }
	
        public static Vector4[] _0001(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, 0, 1);
            }
            return r; 
        }
	
        /// <summary>
        /// Places x in the last component: (3, 4) gives (0, 0, 0, 3).
        /// </summary>
        public static Vector4[] _000x(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, 0, v[i].x);
            }
            return r;
        }
	
        /// <summary>
        /// r must be non-null and have at least v.Length elements. The method never reassigns r, so
        /// the returned array is the caller's own.
        /// </summary>
        public static Vector4[] _000x(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, 0, v[i].x);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (0, 0, 0, 4).
        /// </summary>
        public static Vector4[] _000y(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, 0, v[i].y);
            }
            return r;
        }
	
        public static Vector4[] _000y(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, 0, v[i].y);
            }
            return r; 
        }
	
        public static Vector4[] _0010(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, 1, 0);
            }
            return r;
        }
	
        public static Vector4[] _0010(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, 1, 0);
            }
            return r; 
        }
	
        /// <summary>
        /// Constant pattern: each slot receives (0, 0, 1, 1), and v supplies only the count.
        /// </summary>
        public static Vector4[] _0011(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, 1, 1);
            }
            return r;
        }
	
        public static Vector4[] _0011(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, 1, 1);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (0, 0, 1, 3).
        /// </summary>
        public static Vector4[] _001x(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, 1, v[i].x);
            }
            return r;
        }
	
        public static Vector4[] _001x(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, 1, v[i].x);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (0, 0, 1, 4).
        /// </summary>
        public static Vector4[] _001y(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, 1, v[i].y);
            }
            return r;
        }
	
        public static Vector4[] _001y(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, 1, v[i].y);
            }
            return r; 
        }
	
        /// <summary>
        /// Puts x in the third component: (3, 4) gives (0, 0, 3, 0).
        /// </summary>
        public static Vector4[] _00x0(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].x, 0);
            }
            return r;
        }
	
        public static Vector4[] _00x0(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].x, 0);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (0, 0, 3, 1).
        /// </summary>
        public static Vector4[] _00x1(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].x, 1);
            }
            return r;
        }
	
        public static Vector4[] _00x1(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].x, 1);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (0, 0, 3, 3).
        /// </summary>
        public static Vector4[] _00xx(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].x, v[i].x);
            }
            return r;
        }
	
        public static Vector4[] _00xx(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].x, v[i].x);
            }
            return r; 
        }
	
        /// <summary>
        /// Moves the pair unchanged into the last two components: (3, 4) gives (0, 0, 3, 4).
        /// </summary>
        public static Vector4[] _00xy(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].x, v[i].y);
            }
            return r;
        }
	
        public static Vector4[] _00xy(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].x, v[i].y);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (0, 0, 4, 0).
        /// </summary>
        public static Vector4[] _00y0(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].y, 0);
            }
            return r;
        }
	
        public static Vector4[] _00y0(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].y, 0);
            }
            return r; 
        }
	
        public static Vector4[] _00y1(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].y, 1);
            }
            return r;
        }
	
        public static Vector4[] _00y1(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].y, 1);
            }
            return r; 
        }
	
        /// <summary>
        /// The mirror of _00xy, with the source components swapped: (3, 4) gives (0, 0, 4, 3).
        /// </summary>
        public static Vector4[] _00yx(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].y, v[i].x);
            }
            return r;
        }
	
        public static Vector4[] _00yx(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].y, v[i].x);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (0, 0, 4, 4).
        /// </summary>
        public static Vector4[] _00yy(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].y, v[i].y);
            }
            return r;
        }
	
        public static Vector4[] _00yy(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 0, v[i].y, v[i].y);
            }
            return r; 
        }
	
        /// <summary>
        /// Constant pattern: the loop runs v.Length times but never reads an element, so an empty v
        /// returns an empty array while a null v throws at v.Length.
        /// </summary>
        public static Vector4[] _0100(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 0, 0);
            }
            return r;
        }
	
        public static Vector4[] _0100(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 0, 0);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: any input element gives (0, 1, 0, 1).
        /// </summary>
        public static Vector4[] _0101(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 0, 1);
            }
            return r;
        }
	
        public static Vector4[] _0101(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 0, 1);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (0, 1, 0, 3).
        /// </summary>
        public static Vector4[] _010x(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 0, v[i].x);
            }
            return r;
        }
	
        public static Vector4[] _010x(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 0, v[i].x);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (0, 1, 0, 4).
        /// </summary>
        public static Vector4[] _010y(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 0, v[i].y);
            }
            return r;
        }
	
        public static Vector4[] _010y(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 0, v[i].y);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: any input element gives (0, 1, 1, 0).
        /// </summary>
        public static Vector4[] _0110(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 1, 0);
            }
            return r;
        }
	
        public static Vector4[] _0110(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 1, 0);
            }
            return r; 
        }
	
        /// <summary>
        /// Each slot gets the constant (0, 1, 1, 1), and v supplies only the length.
        /// </summary>
        public static Vector4[] _0111(Vector2[] v)  {
            var r = new Vector4[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 1, 1);
            }
            return r;
        }
	
        /// <summary>
        /// As in the other in-place overloads, r needs at least v.Length elements, slots past that
        /// are untouched, and the returned reference is r itself, not a copy.
        /// </summary>
        public static Vector4[] _0111(Vector2[] v, ref Vector4[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector4(0, 1, 1, 1);
            }
            return r; 
        }
	
        
    }
}
