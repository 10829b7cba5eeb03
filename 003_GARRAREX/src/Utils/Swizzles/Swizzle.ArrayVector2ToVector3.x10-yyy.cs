/*
 * Builds Vector3 arrays from Vector2 arrays, one output element per input element, where each of
 * the three output components is the source x, the source y, or a constant 0 or 1, in the order
 * the method name spells. Each pattern comes in two overloads. The first allocates a new array of
 * v.Length and fills it. The second writes into the caller's array r and returns that same array,
 * so one buffer can be reused across calls without new allocations. Output index i is built only
 * from v[i], so no state is shared between methods or between calls.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles {
    public static partial class Swizzle {
        
        /// <summary>
        /// Allocates an output exactly as long as v, so an empty v yields an empty array and a null
        /// v throws when Length is read. Example: (2, 5) becomes (2, 1, 0), and the source y is
        /// dropped.
        /// </summary>
        public static Vector3[] x10(Vector2[] v)  {
            var r = new Vector3[v.Length];
            // The loop bound comes from v alone; each pass reads one input element and writes the
            // matching output slot.
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, 1, 0);
            }
            return r;
        }
	
        /// <summary>
        /// Fills r in place without allocating. r must be non-null and hold at least v.Length
        /// elements, or indexing throws. Elements of r past v.Length keep whatever they held
        /// before. The method never assigns to r, so the caller's variable still refers to the
        /// array it passed, and that same array is returned.
        /// </summary>
        public static Vector3[] x10(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                // Each slot is replaced with a newly built vector, so r needs no clearing before
                // the call.
                r[i] = new Vector3(v[i].x, 1, 0);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (-3, 8) gives (-3, 1, 1); only x is read from each element.
        /// </summary>
        public static Vector3[] x11(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, 1, 1);
            }
            return r;
        }
	
        /// <summary>
        /// If r is shorter than v, the call throws partway through, after the earlier slots of r
        /// have already been overwritten.
        /// </summary>
        public static Vector3[] x11(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, 1, 1);
            }
            return r; 
        }
	
        /// <summary>
        /// Copies x into both the first and the last component, so (4, 9) gives (4, 1, 4).
        /// </summary>
        public static Vector3[] x1x(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, 1, v[i].x);
            }
            return r;
        }
	
        public static Vector3[] x1x(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, 1, v[i].x);
            }
            return r; 
        }
	
        /// <summary>
        /// Keeps both source components and puts the constant 1 between them: (2, 3) becomes (2, 1,
        /// 3).
        /// </summary>
        public static Vector3[] x1y(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, 1, v[i].y);
            }
            return r;
        }
	
        /// <summary>
        /// Because every index below v.Length is overwritten, passing the same r on each call
        /// leaves no leftovers in that range.
        /// </summary>
        public static Vector3[] x1y(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, 1, v[i].y);
            }
            return r; 
        }
	
        /// <summary>
        /// Duplicates x into the first two components: (7, 1) gives (7, 7, 0).
        /// </summary>
        public static Vector3[] xx0(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, v[i].x, 0);
            }
            return r;
        }
	
        public static Vector3[] xx0(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, v[i].x, 0);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (7, 1) gives (7, 7, 1).
        /// </summary>
        public static Vector3[] xx1(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, v[i].x, 1);
            }
            return r;
        }
	
        public static Vector3[] xx1(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, v[i].x, 1);
            }
            return r; 
        }
	
        /// <summary>
        /// Broadcasts x to all three components, so y never affects the result: (6, -2) gives (6,
        /// 6, 6).
        /// </summary>
        public static Vector3[] xxx(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, v[i].x, v[i].x);
            }
            return r;
        }
	
        public static Vector3[] xxx(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, v[i].x, v[i].x);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (1, 2) gives (1, 1, 2).
        /// </summary>
        public static Vector3[] xxy(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, v[i].x, v[i].y);
            }
            return r;
        }
	
        public static Vector3[] xxy(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, v[i].x, v[i].y);
            }
            return r; 
        }
	
        /// <summary>
        /// Keeps x and y in their own order and fixes z at 0: (3, 4) gives (3, 4, 0). The int
        /// literal converts implicitly to float.
        /// </summary>
        public static Vector3[] xy0(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, v[i].y, 0);
            }
            return r;
        }
	
        public static Vector3[] xy0(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, v[i].y, 0);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (3, 4, 1).
        /// </summary>
        public static Vector3[] xy1(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, v[i].y, 1);
            }
            return r;
        }
	
        public static Vector3[] xy1(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, v[i].y, 1);
            }
            return r; 
        }
	
        /// <summary>
        /// Repeats x after y: (3, 4) gives (3, 4, 3).
        /// </summary>
        public static Vector3[] xyx(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, v[i].y, v[i].x);
            }
            return r;
        }
	
        public static Vector3[] xyx(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, v[i].y, v[i].x);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (3, 4, 4).
        /// </summary>
        public static Vector3[] xyy(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, v[i].y, v[i].y);
            }
            return r;
        }
	
        public static Vector3[] xyy(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].x, v[i].y, v[i].y);
            }
            return r; 
        }
	
        /// <summary>
        /// Only y is read, and it lands in the first component: (3, 4) gives (4, 0, 0).
        /// </summary>
        public static Vector3[] y00(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, 0, 0);
            }
            return r;
        }
	
        public static Vector3[] y00(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, 0, 0);
            }
            return r; 
        }
	
        public static Vector3[] y01(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, 0, 1);
            }
            return r;
        }
	
        public static Vector3[] y01(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, 0, 1);
            }
            return r; 
        }
	
        /// <summary>
        /// Swaps the two sources into the outer components with 0 between them: (3, 4) gives (4, 0,
        /// 3).
        /// </summary>
        public static Vector3[] y0x(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, 0, v[i].x);
            }
            return r;
        }
	
        public static Vector3[] y0x(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, 0, v[i].x);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (4, 0, 4).
        /// </summary>
        public static Vector3[] y0y(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, 0, v[i].y);
            }
            return r;
        }
	
        public static Vector3[] y0y(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, 0, v[i].y);
            }
            return r; 
        }
	
        public static Vector3[] y10(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, 1, 0);
            }
            return r;
        }
	
        public static Vector3[] y10(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, 1, 0);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (4, 1, 1).
        /// </summary>
        public static Vector3[] y11(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, 1, 1);
            }
            return r;
        }
	
        public static Vector3[] y11(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, 1, 1);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (4, 1, 3).
        /// </summary>
        public static Vector3[] y1x(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, 1, v[i].x);
            }
            return r;
        }
	
        public static Vector3[] y1x(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, 1, v[i].x);
            }
            return r; 
        }
	
        public static Vector3[] y1y(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, 1, v[i].y);
            }
            return r;
        }
	
        public static Vector3[] y1y(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, 1, v[i].y);
            }
            return r; 
        }
	
        /// <summary>
        /// Reverses the source order and sets z to 0: (3, 4) gives (4, 3, 0).
        /// </summary>
        public static Vector3[] yx0(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, v[i].x, 0);
            }
            return r;
        }
	
        public static Vector3[] yx0(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, v[i].x, 0);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (4, 3, 1).
        /// </summary>
        public static Vector3[] yx1(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, v[i].x, 1);
            }
            return r;
        }
	
        public static Vector3[] yx1(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, v[i].x, 1);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (4, 3, 3).
        /// </summary>
        public static Vector3[] yxx(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, v[i].x, v[i].x);
            }
            return r;
        }
	
        public static Vector3[] yxx(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, v[i].x, v[i].x);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (4, 3, 4).
        /// </summary>
        public static Vector3[] yxy(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, v[i].x, v[i].y);
            }
            return r;
        }
	
        public static Vector3[] yxy(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, v[i].x, v[i].y);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (4, 4, 0).
        /// </summary>
        public static Vector3[] yy0(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, v[i].y, 0);
            }
            return r;
        }
	
        public static Vector3[] yy0(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, v[i].y, 0);
            }
            return r; 
        }
	
        public static Vector3[] yy1(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, v[i].y, 1);
            }
            return r;
        }
	
        public static Vector3[] yy1(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, v[i].y, 1);
            }
            return r; 
        }
	
        /// <summary>
        /// Example: (3, 4) gives (4, 4, 3).
        /// </summary>
        public static Vector3[] yyx(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, v[i].y, v[i].x);
            }
            return r;
        }
	
        public static Vector3[] yyx(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, v[i].y, v[i].x);
            }
            return r; 
        }
	
        /// <summary>
        /// Broadcasts y, so each output depends only on that element's y: (3, 4) gives (4, 4, 4).
        /// </summary>
        public static Vector3[] yyy(Vector2[] v)  {
            var r = new Vector3[v.Length];
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, v[i].y, v[i].y);
            }
            return r;
        }
	
        /// <summary>
        /// Like the other in-place overloads, this returns r itself, so a caller that ignores the
        /// return value still finds the results in its own array.
        /// </summary>
        public static Vector3[] yyy(Vector2[] v, ref Vector3[] r)  {
            for (var i = 0; i < v.Length; i++) {
                r[i] = new Vector3(v[i].y, v[i].y, v[i].y);
            }
            return r; 
        }
        
    }
}
