/*
 * Builds Vector4 arrays from Vector2 arrays by placing each element's x and y into four output
 * slots, with the constant 0 or 1 in any slot the pattern asks for. Each method name spells the
 * pattern left to right as the result's x, y, z and w: the letters x and y name source components,
 * and the digits 0 and 1 name constants. Most patterns come in two forms. One allocates a new
 * array of v.Length; the other writes into a caller-supplied array r and returns that same array.
 * The methods share no state, so calls can happen in any order.
 */
using UnityEngine;
namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
       
   
            /// <summary>
            /// The leading underscore lets this pattern be a legal C# identifier, since an
            /// identifier cannot begin with the digit 1. For v[i] = (2, 5) the result is (1, 5, 2,
            /// 0), so x and y swap places and land in the middle two slots. A null v throws at
            /// v.Length, and an empty v returns an empty array.
            /// </summary>
            public static Vector4[] _1yx0(Vector2[] v)
            {
                // The result has exactly one slot per input element, so output index i always
                // matches source index i.
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(1, v[i].y, v[i].x, 0);
                }
                return r;
            }

            /// <summary>
            /// Fills r instead of allocating, so a caller can reuse one buffer across calls. r must
            /// be non-null and at least v.Length long, or the loop throws IndexOutOfRangeException
            /// partway through and leaves earlier slots already written. Slots past v.Length keep
            /// their old values.
            /// </summary>
            public static Vector4[] _1yx0(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    // Vector4 is a struct, so each assignment replaces the whole element rather
                    // than changing a shared object.
                    r[i] = new Vector4(1, v[i].y, v[i].x, 0);
                }
                // r is never reassigned inside the method, so the returned reference is the
                // caller's own array.
                return r;
            }
            /// <summary>
            /// Same layout as _1yx0 with w set to 1: (2, 5) becomes (1, 5, 2, 1).
            /// </summary>
            public static Vector4[] _1yx1(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(1, v[i].y, v[i].x, 1);
                }
                return r;
            }

            /// <summary>
            /// Writes into r under the same length rule as the other in-place overloads and returns
            /// the same array.
            /// </summary>
            public static Vector4[] _1yx1(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(1, v[i].y, v[i].x, 1);
                }
                return r;
            }
            /// <summary>
            /// x fills both z and w: (2, 5) becomes (1, 5, 2, 2).
            /// </summary>
            public static Vector4[] _1yxx(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(1, v[i].y, v[i].x, v[i].x);
                }
                return r;
            }

            public static Vector4[] _1yxx(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(1, v[i].y, v[i].x, v[i].x);
                }
                return r;
            }
            /// <summary>
            /// y fills both y and w: (2, 5) becomes (1, 5, 2, 5).
            /// </summary>
            public static Vector4[] _1yxy(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(1, v[i].y, v[i].x, v[i].y);
                }
                return r;
            }

            /// <summary>
            /// If r has 10 slots and v has 4, only slots 0 to 3 are written, and slots 4 to 9 keep
            /// whatever an earlier call left there.
            /// </summary>
            public static Vector4[] _1yxy(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(1, v[i].y, v[i].x, v[i].y);
                }
                return r;
            }
            /// <summary>
            /// x is not read at all: (2, 5) becomes (1, 5, 5, 0), so inputs that differ only in x
            /// give equal outputs.
            /// </summary>
            public static Vector4[] _1yy0(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(1, v[i].y, v[i].y, 0);
                }
                return r;
            }

            public static Vector4[] _1yy0(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(1, v[i].y, v[i].y, 0);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (1, 5, 5, 1); x is unused.
            /// </summary>
            public static Vector4[] _1yy1(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(1, v[i].y, v[i].y, 1);
                }
                return r;
            }

            public static Vector4[] _1yy1(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(1, v[i].y, v[i].y, 1);
                }
                return r;
            }
            /// <summary>
            /// x moves to the last slot: (2, 5) becomes (1, 5, 5, 2).
            /// </summary>
            public static Vector4[] _1yyx(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(1, v[i].y, v[i].y, v[i].x);
                }
                return r;
            }

            public static Vector4[] _1yyx(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(1, v[i].y, v[i].y, v[i].x);
                }
                return r;
            }
            /// <summary>
            /// Three copies of y after the constant: (2, 5) becomes (1, 5, 5, 5).
            /// </summary>
            public static Vector4[] _1yyy(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(1, v[i].y, v[i].y, v[i].y);
                }
                return r;
            }

            /// <summary>
            /// An r of length 0 works only when v is also empty; otherwise the first write throws.
            /// </summary>
            public static Vector4[] _1yyy(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(1, v[i].y, v[i].y, v[i].y);
                }
                return r;
            }
            /// <summary>
            /// First of the patterns that keep x in the first slot. (2, 5) becomes (2, 0, 0, 0),
            /// and y is discarded.
            /// </summary>
            public static Vector4[] x000(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, 0, 0);
                }
                return r;
            }

            /// <summary>
            /// In-place form; r needs at least v.Length slots, and the returned array is r itself.
            /// </summary>
            public static Vector4[] x000(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, 0, 0);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 0, 0, 1); y is discarded.
            /// </summary>
            public static Vector4[] x001(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, 0, 1);
                }
                return r;
            }

            public static Vector4[] x001(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, 0, 1);
                }
                return r;
            }
            /// <summary>
            /// x is copied to both ends: (2, 5) becomes (2, 0, 0, 2).
            /// </summary>
            public static Vector4[] x00x(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, 0, v[i].x);
                }
                return r;
            }

            public static Vector4[] x00x(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, 0, v[i].x);
                }
                return r;
            }
            /// <summary>
            /// x and y land in the first and last slots: (2, 5) becomes (2, 0, 0, 5).
            /// </summary>
            public static Vector4[] x00y(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, 0, v[i].y);
                }
                return r;
            }

            /// <summary>
            /// Reusing one r across frames avoids a fresh allocation per call, as long as r stays
            /// at least as long as v.
            /// </summary>
            public static Vector4[] x00y(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, 0, v[i].y);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 0, 1, 0); y is discarded.
            /// </summary>
            public static Vector4[] x010(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, 1, 0);
                }
                return r;
            }

            public static Vector4[] x010(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, 1, 0);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 0, 1, 1).
            /// </summary>
            public static Vector4[] x011(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, 1, 1);
                }
                return r;
            }

            public static Vector4[] x011(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, 1, 1);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 0, 1, 2).
            /// </summary>
            public static Vector4[] x01x(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, 1, v[i].x);
                }
                return r;
            }

            public static Vector4[] x01x(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, 1, v[i].x);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 0, 1, 5), the source order kept with the constants 0 and 1
            /// between them.
            /// </summary>
            public static Vector4[] x01y(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, 1, v[i].y);
                }
                return r;
            }

            public static Vector4[] x01y(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, 1, v[i].y);
                }
                return r;
            }
            /// <summary>
            /// x fills the even slots: (2, 5) becomes (2, 0, 2, 0).
            /// </summary>
            public static Vector4[] x0x0(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, v[i].x, 0);
                }
                return r;
            }

            /// <summary>
            /// Writes v.Length elements into r; a shorter r throws IndexOutOfRangeException once i
            /// reaches r.Length.
            /// </summary>
            public static Vector4[] x0x0(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, v[i].x, 0);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 0, 2, 1).
            /// </summary>
            public static Vector4[] x0x1(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, v[i].x, 1);
                }
                return r;
            }

            public static Vector4[] x0x1(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, v[i].x, 1);
                }
                return r;
            }
            /// <summary>
            /// (-3, 5) becomes (-3, 0, -3, -3); a negative x is copied unchanged.
            /// </summary>
            public static Vector4[] x0xx(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, v[i].x, v[i].x);
                }
                return r;
            }

            public static Vector4[] x0xx(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, v[i].x, v[i].x);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 0, 2, 5).
            /// </summary>
            public static Vector4[] x0xy(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, v[i].x, v[i].y);
                }
                return r;
            }

            public static Vector4[] x0xy(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, v[i].x, v[i].y);
                }
                return r;
            }
            /// <summary>
            /// x and y go to the first and third slots: (2, 5) becomes (2, 0, 5, 0).
            /// </summary>
            public static Vector4[] x0y0(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, v[i].y, 0);
                }
                return r;
            }

            /// <summary>
            /// Same in-place rule: r is filled up to v.Length and returned as the same reference.
            /// </summary>
            public static Vector4[] x0y0(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, v[i].y, 0);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 0, 5, 1).
            /// </summary>
            public static Vector4[] x0y1(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, v[i].y, 1);
                }
                return r;
            }

            public static Vector4[] x0y1(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, v[i].y, 1);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 0, 5, 2).
            /// </summary>
            public static Vector4[] x0yx(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, v[i].y, v[i].x);
                }
                return r;
            }

            public static Vector4[] x0yx(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, v[i].y, v[i].x);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 0, 5, 5).
            /// </summary>
            public static Vector4[] x0yy(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, v[i].y, v[i].y);
                }
                return r;
            }

            public static Vector4[] x0yy(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 0, v[i].y, v[i].y);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 1, 0, 0); y is discarded.
            /// </summary>
            public static Vector4[] x100(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, 0, 0);
                }
                return r;
            }

            /// <summary>
            /// A null r throws on the first write when v is non-empty. With an empty v the loop
            /// never runs and the null is returned as is.
            /// </summary>
            public static Vector4[] x100(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, 0, 0);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 1, 0, 1).
            /// </summary>
            public static Vector4[] x101(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, 0, 1);
                }
                return r;
            }

            public static Vector4[] x101(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, 0, 1);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 1, 0, 2).
            /// </summary>
            public static Vector4[] x10x(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, 0, v[i].x);
                }
                return r;
            }

            public static Vector4[] x10x(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, 0, v[i].x);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 1, 0, 5).
            /// </summary>
            public static Vector4[] x10y(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, 0, v[i].y);
                }
                return r;
            }

            public static Vector4[] x10y(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, 0, v[i].y);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 1, 1, 0).
            /// </summary>
            public static Vector4[] x110(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, 1, 0);
                }
                return r;
            }

            /// <summary>
            /// In-place form; only indices below v.Length are written.
            /// </summary>
            public static Vector4[] x110(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, 1, 0);
                }
                return r;
            }
            /// <summary>
            /// All three trailing slots are the constant 1: (2, 5) becomes (2, 1, 1, 1).
            /// </summary>
            public static Vector4[] x111(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, 1, 1);
                }
                return r;
            }

            public static Vector4[] x111(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, 1, 1);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 1, 1, 2).
            /// </summary>
            public static Vector4[] x11x(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, 1, v[i].x);
                }
                return r;
            }

            public static Vector4[] x11x(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, 1, v[i].x);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 1, 1, 5).
            /// </summary>
            public static Vector4[] x11y(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, 1, v[i].y);
                }
                return r;
            }

            public static Vector4[] x11y(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, 1, v[i].y);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 1, 2, 0).
            /// </summary>
            public static Vector4[] x1x0(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, v[i].x, 0);
                }
                return r;
            }

            /// <summary>
            /// Writes into r and returns it, so the call can sit inside an expression that uses the
            /// filled buffer.
            /// </summary>
            public static Vector4[] x1x0(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, v[i].x, 0);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 1, 2, 1).
            /// </summary>
            public static Vector4[] x1x1(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, v[i].x, 1);
                }
                return r;
            }

            public static Vector4[] x1x1(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, v[i].x, 1);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 1, 2, 2).
            /// </summary>
            public static Vector4[] x1xx(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, v[i].x, v[i].x);
                }
                return r;
            }

            public static Vector4[] x1xx(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, v[i].x, v[i].x);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 1, 2, 5).
            /// </summary>
            public static Vector4[] x1xy(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, v[i].x, v[i].y);
                }
                return r;
            }

            public static Vector4[] x1xy(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, v[i].x, v[i].y);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 1, 5, 0).
            /// </summary>
            public static Vector4[] x1y0(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, v[i].y, 0);
                }
                return r;
            }

            /// <summary>
            /// Same length rule as the other in-place overloads: r must have at least v.Length
            /// slots.
            /// </summary>
            public static Vector4[] x1y0(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, v[i].y, 0);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 1, 5, 1).
            /// </summary>
            public static Vector4[] x1y1(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, v[i].y, 1);
                }
                return r;
            }

            public static Vector4[] x1y1(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, v[i].y, 1);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 1, 5, 2).
            /// </summary>
            public static Vector4[] x1yx(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, v[i].y, v[i].x);
                }
                return r;
            }

            public static Vector4[] x1yx(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, v[i].y, v[i].x);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 1, 5, 5).
            /// </summary>
            public static Vector4[] x1yy(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, v[i].y, v[i].y);
                }
                return r;
            }

            public static Vector4[] x1yy(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, 1, v[i].y, v[i].y);
                }
                return r;
            }
            /// <summary>
            /// First of the patterns with x in both leading slots: (2, 5) becomes (2, 2, 0, 0).
            /// </summary>
            public static Vector4[] xx00(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, v[i].x, 0, 0);
                }
                return r;
            }

            /// <summary>
            /// In-place form; the returned array is r, filled for indices 0 through v.Length minus
            /// 1.
            /// </summary>
            public static Vector4[] xx00(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, v[i].x, 0, 0);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 2, 0, 1).
            /// </summary>
            public static Vector4[] xx01(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, v[i].x, 0, 1);
                }
                return r;
            }

            public static Vector4[] xx01(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, v[i].x, 0, 1);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 2, 0, 2).
            /// </summary>
            public static Vector4[] xx0x(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, v[i].x, 0, v[i].x);
                }
                return r;
            }

            public static Vector4[] xx0x(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, v[i].x, 0, v[i].x);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 2, 0, 5).
            /// </summary>
            public static Vector4[] xx0y(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, v[i].x, 0, v[i].y);
                }
                return r;
            }

            public static Vector4[] xx0y(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, v[i].x, 0, v[i].y);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 2, 1, 0).
            /// </summary>
            public static Vector4[] xx10(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, v[i].x, 1, 0);
                }
                return r;
            }

            /// <summary>
            /// Entries of r beyond v.Length are left untouched rather than cleared.
            /// </summary>
            public static Vector4[] xx10(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, v[i].x, 1, 0);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 2, 1, 1).
            /// </summary>
            public static Vector4[] xx11(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, v[i].x, 1, 1);
                }
                return r;
            }

            public static Vector4[] xx11(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, v[i].x, 1, 1);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 2, 1, 2).
            /// </summary>
            public static Vector4[] xx1x(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, v[i].x, 1, v[i].x);
                }
                return r;
            }

            public static Vector4[] xx1x(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, v[i].x, 1, v[i].x);
                }
                return r;
            }
            /// <summary>
            /// (2, 5) becomes (2, 2, 1, 5).
            /// </summary>
            public static Vector4[] xx1y(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, v[i].x, 1, v[i].y);
                }
                return r;
            }

            /// <summary>
            /// In-place form; r needs at least v.Length slots and is returned as the same
            /// reference.
            /// </summary>
            public static Vector4[] xx1y(Vector2[] v, ref Vector4[] r)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, v[i].x, 1, v[i].y);
                }
                return r;
            }
            /// <summary>
            /// x fills the first three slots: (2, 5) becomes (2, 2, 2, 0). This pattern only has
            /// the allocating form, so every call creates a new array of v.Length.
            /// </summary>
            public static Vector4[] xxx0(Vector2[] v)
            {
                Vector4[] r = new Vector4[v.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    r[i] = new Vector4(v[i].x, v[i].x, v[i].x, 0);
                }
                return r;
            }


    }
}
