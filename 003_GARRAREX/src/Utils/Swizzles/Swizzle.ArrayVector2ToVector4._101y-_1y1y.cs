/*
 * Builds Vector4 arrays from Vector2 arrays, producing one output element for each input element.
 * Each output component is the constant 1, the constant 0, or the source x or y. The characters
 * after the underscore in each method name list those four components in x, y, z, w order, and
 * every pattern here begins with 1. Each pattern comes in two overloads. One allocates a fresh
 * array sized to the input. The other overwrites a caller-supplied array and returns that same
 * array, so the caller can reuse its storage across calls. The methods share no state and need no
 * particular call order.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Allocates a result the same length as v. An empty input yields an empty array, and a
        /// null input throws NullReferenceException when Length is read. Each output element holds
        /// the constants 1, 0 and 1 and takes only y from the source, so x is never read. Example:
        /// (2, 5) becomes (1, 0, 1, 5).
        /// </summary>
        public static Vector4[] _101y(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                // Vector4's constructor takes components in x, y, z, w order, so the source y
                // lands in the w slot here.
                ret[i] = new Vector4(1f, 0f, 1f, v[i].y);
            }
            
            return ret;
        }
        
        /// <summary>
        /// Writes into the caller's array instead of allocating, so r must already exist and have
        /// at least v.Length elements. If r is shorter, IndexOutOfRangeException is thrown after
        /// the earlier slots have already been overwritten. Slots past v.Length keep their old
        /// values: with r of length 4 and v of length 2, only r[0] and r[1] change.
        /// </summary>
        public static Vector4[] _101y(Vector2[] v, ref Vector4[] r) 
        {
            
            // The loop bound comes from v, not r, so the caller must make sure r's length is large
            // enough.
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 0f, 1f, v[i].y);
            }
            
            // The ref parameter is never reassigned, so the returned reference, the argument and
            // the caller's variable all point to the same array.
            return r;
        }
        
        /// <summary>
        /// Reads only the source x and places it in z. Example: (2, 5) becomes (1, 0, 2, 0).
        /// </summary>
        public static Vector4[] _10x0(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 0f, v[i].x, 0f);
            }
            
            return ret;
        }
        
        /// <summary>
        /// Follows the same reuse rules as the other ref overloads: r needs at least v.Length
        /// slots, and it is returned rather than replaced.
        /// </summary>
        public static Vector4[] _10x0(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 0f, v[i].x, 0f);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 0, 2, 1).
        /// </summary>
        public static Vector4[] _10x1(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 0f, v[i].x, 1f);
            }
            
            return ret;
        }
        
        /// <summary>
        /// If v is empty the loop never runs, so r comes back exactly as passed, even when it is
        /// null.
        /// </summary>
        public static Vector4[] _10x1(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 0f, v[i].x, 1f);
            }
            
            return r;
        }
        
        /// <summary>
        /// The source x fills both z and w. Example: (2, 5) becomes (1, 0, 2, 2).
        /// </summary>
        public static Vector4[] _10xx(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 0f, v[i].x, v[i].x);
            }
            
            return ret;
        }
        
        public static Vector4[] _10xx(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 0f, v[i].x, v[i].x);
            }
            
            return r;
        }
        
        /// <summary>
        /// Copies the whole source vector unchanged into z and w behind a fixed (1, 0) prefix.
        /// Example: (2, 5) becomes (1, 0, 2, 5).
        /// </summary>
        public static Vector4[] _10xy(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 0f, v[i].x, v[i].y);
            }
            
            return ret;
        }
        
        /// <summary>
        /// Each slot r[i] is replaced by a new value rather than having only its z and w updated,
        /// so whatever r held before is fully discarded.
        /// </summary>
        public static Vector4[] _10xy(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 0f, v[i].x, v[i].y);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 0, 5, 0); the source x is ignored.
        /// </summary>
        public static Vector4[] _10y0(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 0f, v[i].y, 0f);
            }
            
            return ret;
        }
        
        public static Vector4[] _10y0(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 0f, v[i].y, 0f);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 0, 5, 1).
        /// </summary>
        public static Vector4[] _10y1(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 0f, v[i].y, 1f);
            }
            
            return ret;
        }
        
        public static Vector4[] _10y1(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 0f, v[i].y, 1f);
            }
            
            return r;
        }
        
        /// <summary>
        /// Swaps the source components as they move into z and w. Example: (2, 5) becomes (1, 0, 5,
        /// 2).
        /// </summary>
        public static Vector4[] _10yx(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 0f, v[i].y, v[i].x);
            }
            
            return ret;
        }
        
        public static Vector4[] _10yx(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 0f, v[i].y, v[i].x);
            }
            
            return r;
        }
        
        /// <summary>
        /// The source y fills both z and w. Example: (2, 5) becomes (1, 0, 5, 5).
        /// </summary>
        public static Vector4[] _10yy(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 0f, v[i].y, v[i].y);
            }
            
            return ret;
        }
        
        public static Vector4[] _10yy(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 0f, v[i].y, v[i].y);
            }
            
            return r;
        }
        
        /// <summary>
        /// No component depends on the source, so v's values are unused and only its length
        /// matters. Every element of the result is (1, 1, 0, 0), and a null v still throws because
        /// its Length is read.
        /// </summary>
        public static Vector4[] _1100(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 1f, 0f, 0f);
            }
            
            return ret;
        }
        
        /// <summary>
        /// Fills the first v.Length slots of r with the same constant; any slots of r beyond that
        /// are left as they were.
        /// </summary>
        public static Vector4[] _1100(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 1f, 0f, 0f);
            }
            
            return r;
        }
        
        /// <summary>
        /// Constant-only, like the other all-digit patterns: every element becomes (1, 1, 0, 1)
        /// whatever v holds.
        /// </summary>
        public static Vector4[] _1101(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 1f, 0f, 1f);
            }
            
            return ret;
        }
        
        public static Vector4[] _1101(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 1f, 0f, 1f);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 1, 0, 2).
        /// </summary>
        public static Vector4[] _110x(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 1f, 0f, v[i].x);
            }
            
            return ret;
        }
        
        public static Vector4[] _110x(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 1f, 0f, v[i].x);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 1, 0, 5).
        /// </summary>
        public static Vector4[] _110y(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 1f, 0f, v[i].y);
            }
            
            return ret;
        }
        
        public static Vector4[] _110y(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 1f, 0f, v[i].y);
            }
            
            return r;
        }
        
        /// <summary>
        /// Depends only on v.Length; each element is (1, 1, 1, 0).
        /// </summary>
        public static Vector4[] _1110(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 1f, 1f, 0f);
            }
            
            return ret;
        }
        
        public static Vector4[] _1110(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 1f, 1f, 0f);
            }
            
            return r;
        }
        
        /// <summary>
        /// Depends only on v.Length; each element has all four components equal to 1. With v of
        /// length 3 the result is three copies of (1, 1, 1, 1).
        /// </summary>
        public static Vector4[] _1111(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 1f, 1f, 1f);
            }
            
            return ret;
        }
        
        /// <summary>
        /// A null r throws NullReferenceException on the first write, but only when v has at least
        /// one element.
        /// </summary>
        public static Vector4[] _1111(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 1f, 1f, 1f);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 1, 1, 2).
        /// </summary>
        public static Vector4[] _111x(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 1f, 1f, v[i].x);
            }
            
            return ret;
        }
        
        public static Vector4[] _111x(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 1f, 1f, v[i].x);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 1, 1, 5).
        /// </summary>
        public static Vector4[] _111y(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 1f, 1f, v[i].y);
            }
            
            return ret;
        }
        
        public static Vector4[] _111y(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 1f, 1f, v[i].y);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 1, 2, 0).
        /// </summary>
        public static Vector4[] _11x0(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 1f, v[i].x, 0f);
            }
            
            return ret;
        }
        
        public static Vector4[] _11x0(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].x, 0f);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 1, 2, 1).
        /// </summary>
        public static Vector4[] _11x1(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 1f, v[i].x, 1f);
            }
            
            return ret;
        }
        
        public static Vector4[] _11x1(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].x, 1f);
            }
            
            return r;
        }
        
        /// <summary>
        /// The source x fills both z and w. Example: (2, 5) becomes (1, 1, 2, 2).
        /// </summary>
        public static Vector4[] _11xx(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 1f, v[i].x, v[i].x);
            }
            
            return ret;
        }
        
        public static Vector4[] _11xx(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].x, v[i].x);
            }
            
            return r;
        }
        
        /// <summary>
        /// Passes the source vector through into z and w after a (1, 1) prefix. Example: (2, 5)
        /// becomes (1, 1, 2, 5).
        /// </summary>
        public static Vector4[] _11xy(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 1f, v[i].x, v[i].y);
            }
            
            return ret;
        }
        
        /// <summary>
        /// Passing the same r on every call avoids a new allocation each time, as long as v never
        /// grows past r's length.
        /// </summary>
        public static Vector4[] _11xy(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].x, v[i].y);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 1, 5, 0).
        /// </summary>
        public static Vector4[] _11y0(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 1f, v[i].y, 0f);
            }
            
            return ret;
        }
        
        public static Vector4[] _11y0(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].y, 0f);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 1, 5, 1).
        /// </summary>
        public static Vector4[] _11y1(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 1f, v[i].y, 1f);
            }
            
            return ret;
        }
        
        public static Vector4[] _11y1(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].y, 1f);
            }
            
            return r;
        }
        
        /// <summary>
        /// The source components are swapped into z and w. Example: (2, 5) becomes (1, 1, 5, 2).
        /// </summary>
        public static Vector4[] _11yx(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 1f, v[i].y, v[i].x);
            }
            
            return ret;
        }
        
        public static Vector4[] _11yx(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].y, v[i].x);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 1, 5, 5).
        /// </summary>
        public static Vector4[] _11yy(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, 1f, v[i].y, v[i].y);
            }
            
            return ret;
        }
        
        public static Vector4[] _11yy(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].y, v[i].y);
            }
            
            return r;
        }
        
        /// <summary>
        /// The source x moves into the y slot, and the remaining two slots are zero. Example: (2,
        /// 5) becomes (1, 2, 0, 0).
        /// </summary>
        public static Vector4[] _1x00(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].x, 0f, 0f);
            }
            
            return ret;
        }
        
        /// <summary>
        /// Elements are written in index order, so an IndexOutOfRangeException from a short r
        /// leaves a prefix of r updated and the rest untouched.
        /// </summary>
        public static Vector4[] _1x00(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].x, 0f, 0f);
            }
            
            return r;
        }

        /// <summary>
        /// Example: (2, 5) becomes (1, 2, 0, 1).
        /// </summary>
        public static Vector4[] _1x01(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].x, 0f, 1f);
            }
            
            return ret;
        }
        
        public static Vector4[] _1x01(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].x, 0f, 1f);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 2, 0, 2).
        /// </summary>
        public static Vector4[] _1x0x(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].x, 0f, v[i].x);
            }
            
            return ret;
        }
        
        public static Vector4[] _1x0x(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].x, 0f, v[i].x);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 2, 0, 5).
        /// </summary>
        public static Vector4[] _1x0y(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].x, 0f, v[i].y);
            }
            
            return ret;
        }
        
        public static Vector4[] _1x0y(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].x, 0f, v[i].y);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 2, 1, 0).
        /// </summary>
        public static Vector4[] _1x10(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].x, 1f, 0f);
            }
            
            return ret;
        }
        
        public static Vector4[] _1x10(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].x, 1f, 0f);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 2, 1, 1).
        /// </summary>
        public static Vector4[] _1x11(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].x, 1f, 1f);
            }
            
            return ret;
        }

        public static Vector4[] _1x11(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].x, 1f, 1f);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 2, 1, 2).
        /// </summary>
        public static Vector4[] _1x1x(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].x, 1f, v[i].x);
            }
            
            return ret;
        }

        public static Vector4[] _1x1x(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].x, 1f, v[i].x);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 2, 1, 5).
        /// </summary>
        public static Vector4[] _1x1y(Vector2[] v) 
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].x, 1f, v[i].y);
            }
            
            return ret;
        }

        public static Vector4[] _1x1y(Vector2[] v, ref Vector4[] r) 
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].x, 1f, v[i].y);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 2, 2, 0).
        /// </summary>
        public static Vector4[] _1xx0(Vector2[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].x, v[i].x, 0f);
            }
            
            return ret;
        }
        
        public static Vector4[] _1xx0(Vector2[] v, ref Vector4[] r)
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].x, v[i].x, 0f);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 2, 2, 1).
        /// </summary>
        public static Vector4[] _1xx1(Vector2[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].x, v[i].x, 1f);
            }
            
            return ret;
        }
        
        public static Vector4[] _1xx1(Vector2[] v, ref Vector4[] r)
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].x, v[i].x, 1f);
            }
            
            return r;
        }

        /// <summary>
        /// The source x fills all three trailing components. Example: (2, 5) becomes (1, 2, 2, 2).
        /// </summary>
        public static Vector4[] _1xxx(Vector2[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].x, v[i].x, v[i].x);
            }
            
            return ret;
        }

        public static Vector4[] _1xxx(Vector2[] v, ref Vector4[] r)
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].x, v[i].x, v[i].x);
            }
            
            return r;
        }

        /// <summary>
        /// Example: (2, 5) becomes (1, 2, 2, 5).
        /// </summary>
        public static Vector4[] _1xxy(Vector2[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].x, v[i].x, v[i].y);
            }
            
            return ret;
        }

        public static Vector4[] _1xxy(Vector2[] v, ref Vector4[] r)
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].x, v[i].x, v[i].y);
            }
            
            return r;
        }
        
        /// <summary>
        /// Shifts the source vector one place to the right, with 1 in front and 0 behind. Example:
        /// (2, 5) becomes (1, 2, 5, 0).
        /// </summary>
        public static Vector4[] _1xy0(Vector2[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].x, v[i].y, 0f);
            }
            
            return ret;
        }
        
        public static Vector4[] _1xy0(Vector2[] v, ref Vector4[] r)
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].x, v[i].y, 0f);
            }
            
            return r;
        }

        /// <summary>
        /// Example: (2, 5) becomes (1, 2, 5, 1).
        /// </summary>
        public static Vector4[] _1xy1(Vector2[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].x, v[i].y, 1f);
            }
            
            return ret;
        }
        
        /// <summary>
        /// As with every ref overload, v and r may differ in length; only indices below v.Length
        /// are touched.
        /// </summary>
        public static Vector4[] _1xy1(Vector2[] v, ref Vector4[] r)
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].x, v[i].y, 1f);
            }
            
            return r;
        }

        /// <summary>
        /// Example: (2, 5) becomes (1, 2, 5, 2).
        /// </summary>
        public static Vector4[] _1xyx(Vector2[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].x, v[i].y, v[i].x);
            }
            
            return ret;
        }
        
        public static Vector4[] _1xyx(Vector2[] v, ref Vector4[] r)
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].x, v[i].y, v[i].x);
            }
            
            return r;
        }

        /// <summary>
        /// Example: (2, 5) becomes (1, 2, 5, 5).
        /// </summary>
        public static Vector4[] _1xyy(Vector2[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].x, v[i].y, v[i].y);
            }
            
            return ret;
        }

        public static Vector4[] _1xyy(Vector2[] v, ref Vector4[] r)
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].x, v[i].y, v[i].y);
            }
            
            return r;
        }
        
        /// <summary>
        /// The source y moves into the y slot, and the rest are zero. Example: (2, 5) becomes (1,
        /// 5, 0, 0).
        /// </summary>
        public static Vector4[] _1y00(Vector2[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].y, 0f, 0f);
            }
            
            return ret;
        }
        
        public static Vector4[] _1y00(Vector2[] v, ref Vector4[] r)
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].y, 0f, 0f);
            }
            
            return r;
        }

        /// <summary>
        /// Example: (2, 5) becomes (1, 5, 0, 1).
        /// </summary>
        public static Vector4[] _1y01(Vector2[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].y, 0f, 1f);
            }
            
            return ret;
        }
        
        public static Vector4[] _1y01(Vector2[] v, ref Vector4[] r)
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].y, 0f, 1f);
            }
            
            return r;
        }

        /// <summary>
        /// Example: (2, 5) becomes (1, 5, 0, 2).
        /// </summary>
        public static Vector4[] _1y0x(Vector2[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].y, 0f, v[i].x);
            }
            
            return ret;
        }
        
        public static Vector4[] _1y0x(Vector2[] v, ref Vector4[] r)
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].y, 0f, v[i].x);
            }
            
            return r;
        }

        /// <summary>
        /// Example: (2, 5) becomes (1, 5, 0, 5).
        /// </summary>
        public static Vector4[] _1y0y(Vector2[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].y, 0f, v[i].y);
            }
            
            return ret;
        }

        public static Vector4[] _1y0y(Vector2[] v, ref Vector4[] r)
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].y, 0f, v[i].y);
            }
            
            return r;
        }
        
        /// <summary>
        /// Example: (2, 5) becomes (1, 5, 1, 0).
        /// </summary>
        public static Vector4[] _1y10(Vector2[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].y, 1f, 0f);
            }
            
            return ret;
        }
        
        public static Vector4[] _1y10(Vector2[] v, ref Vector4[] r)
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].y, 1f, 0f);
            }
            
            return r;
        }

        /// <summary>
        /// Example: (2, 5) becomes (1, 5, 1, 1).
        /// </summary>
        public static Vector4[] _1y11(Vector2[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].y, 1f, 1f);
            }
            
            return ret;
        }
        
        public static Vector4[] _1y11(Vector2[] v, ref Vector4[] r)
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].y, 1f, 1f);
            }
            
            return r;
        }

        /// <summary>
        /// Example: (2, 5) becomes (1, 5, 1, 2).
        /// </summary>
        public static Vector4[] _1y1x(Vector2[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].y, 1f, v[i].x);
            }
            
            return ret;
        }
        
        public static Vector4[] _1y1x(Vector2[] v, ref Vector4[] r)
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].y, 1f, v[i].x);
            }
            
            return r;
        }

        /// <summary>
        /// Example: (2, 5) becomes (1, 5, 1, 5).
        /// </summary>
        public static Vector4[] _1y1y(Vector2[] v)
        {
            Vector4[] ret = new Vector4[v.Length];
            
            for(int i = 0; i < v.Length; i++)
            {
                ret[i] = new Vector4(1f, v[i].y, 1f, v[i].y);
            }
            
            return ret;
        }

        /// <summary>
        /// Returns r itself. With an empty v, even a null r is returned without an exception,
        /// because the loop never writes to it.
        /// </summary>
        public static Vector4[] _1y1y(Vector2[] v, ref Vector4[] r)
        {
            
            for(int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1f, v[i].y, 1f, v[i].y);
            }
            
            return r;
        }
    }
}
