/*
 * Builds per-element rearrangements of Vector4 lists. Each method name spells the output
 * components in order: a letter copies that component of the input element, and a digit is that
 * constant. The leading underscore exists only because C# identifiers cannot start with a digit.
 * Every pattern comes as a pair. The one-argument form returns a fresh list. The ref form
 * overwrites the first v.Count slots of a list the caller already owns, so a buffer can be reused
 * across calls. Every method reads only element i of v when producing element i of the result.
 */
using System.Collections.Generic;
using UnityEngine;
namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Fills r in place with (1, w, 0, y) per element and returns the same list object it was
        /// given. r must already contain at least v.Count elements. If r is shorter, r[i] throws
        /// ArgumentOutOfRangeException once i reaches r.Count, and the slots before that index have
        /// already been overwritten.
        /// </summary>
        public static List<Vector4> _1w0y(List<Vector4> v, ref List<Vector4> r)
        {
            // The bound is v.Count, not r.Count, so any elements of r beyond v.Count keep their
            // old values. With an empty v, nothing is touched and r is returned as is, even when r
            // is null.
            for (int i = 0; i < v.Count; i++)
            {
                // All four constructor arguments are evaluated before the indexer setter runs, so
                // passing the same list as v and r rewrites each element correctly. For example,
                // (2,3,4,5) becomes (1,5,0,3).
                r[i] = new(1, v[i].w, 0, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Allocating variant of the (1, w, 0, z) pattern: the input is left unchanged and the
        /// result always has exactly v.Count elements. A null v throws NullReferenceException at
        /// v.Count before any allocation.
        /// </summary>
        public static List<Vector4> _1w0z(List<Vector4> v)
        {
            // The capacity argument sizes the backing array up front, so the loop of Adds never
            // regrows it. Count still starts at 0, which is why this variant uses Add rather than
            // the indexer.
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Traced with x=2, y=3, z=4, w=5: the result element is (1, 5, 0, 4).
                r.Add(new(1, v[i].w, 0, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// Same rule as the allocating _1w0z, but writing into caller-provided storage. The caller
        /// must size r to at least v.Count beforehand, for example by keeping a list produced by
        /// the allocating overload and reusing it.
        /// </summary>
        public static List<Vector4> _1w0z(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, 0, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// w is copied into both the second and fourth slots, so (2,3,4,5) gives (1,5,0,5).
        /// </summary>
        public static List<Vector4> _1w0w(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, 0, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// In-place form of (1, w, 0, w). Because w is read from v[i] twice before the write,
        /// aliasing v and r still produces (1,5,0,5) for (2,3,4,5).
        /// </summary>
        public static List<Vector4> _1w0w(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, 0, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// The output depends on the input only through w. For example, (2,3,4,5) and (9,9,9,5)
        /// both map to (1,5,1,0).
        /// </summary>
        public static List<Vector4> _1w10(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, 1, 0));
            }
            return r;
        }

        /// <summary>
        /// Writes (1, w, 1, 0) into r[0..v.Count-1]; r must hold at least that many elements
        /// beforehand.
        /// </summary>
        public static List<Vector4> _1w10(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, 1, 0);
            }
            return r;
        }

        /// <summary>
        /// Three constant slots and one copied w: (2,3,4,5) becomes (1,5,1,1).
        /// </summary>
        public static List<Vector4> _1w11(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, 1, 1));
            }
            return r;
        }

        public static List<Vector4> _1w11(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, 1, 1);
            }
            return r;
        }

        /// <summary>
        /// x moves from the first slot to the last, behind the constants: (2,3,4,5) becomes
        /// (1,5,1,2).
        /// </summary>
        public static List<Vector4> _1w1x(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, 1, v[i].x));
            }
            return r;
        }

        public static List<Vector4> _1w1x(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, 1, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): y=3 lands in the fourth slot, giving (1,5,1,3).
        /// </summary>
        public static List<Vector4> _1w1y(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, 1, v[i].y));
            }
            return r;
        }

        public static List<Vector4> _1w1y(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, 1, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): the result is (1,5,1,4).
        /// </summary>
        public static List<Vector4> _1w1z(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, 1, v[i].z));
            }
            return r;
        }

        public static List<Vector4> _1w1z(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, 1, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// w fills both the second and fourth slots: (2,3,4,5) becomes (1,5,1,5).
        /// </summary>
        public static List<Vector4> _1w1w(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, 1, v[i].w));
            }
            return r;
        }

        public static List<Vector4> _1w1w(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, 1, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// x is copied into the third slot and the fourth is fixed at 0: (2,3,4,5) becomes
        /// (1,5,2,0).
        /// </summary>
        public static List<Vector4> _1wx0(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].x, 0));
            }
            return r;
        }

        /// <summary>
        /// Each index is written exactly once, in ascending order. An exception partway through
        /// leaves earlier slots updated and later ones unchanged.
        /// </summary>
        public static List<Vector4> _1wx0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].x, 0);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): the result is (1,5,2,1).
        /// </summary>
        public static List<Vector4> _1wx1(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].x, 1));
            }
            return r;
        }

        public static List<Vector4> _1wx1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].x, 1);
            }
            return r;
        }

        /// <summary>
        /// x is duplicated into the last two slots: (2,3,4,5) becomes (1,5,2,2).
        /// </summary>
        public static List<Vector4> _1wxx(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].x, v[i].x));
            }
            return r;
        }

        public static List<Vector4> _1wxx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].x, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Keeps x and y in order behind (1, w): (2,3,4,5) becomes (1,5,2,3).
        /// </summary>
        public static List<Vector4> _1wxy(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].x, v[i].y));
            }
            return r;
        }

        public static List<Vector4> _1wxy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].x, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): the result is (1,5,2,4).
        /// </summary>
        public static List<Vector4> _1wxz(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].x, v[i].z));
            }
            return r;
        }

        public static List<Vector4> _1wxz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].x, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): the result is (1,5,2,5), with w appearing twice.
        /// </summary>
        public static List<Vector4> _1wxw(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].x, v[i].w));
            }
            return r;
        }

        public static List<Vector4> _1wxw(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].x, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// y takes the third slot and the fourth is 0: (2,3,4,5) becomes (1,5,3,0).
        /// </summary>
        public static List<Vector4> _1wy0(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].y, 0));
            }
            return r;
        }

        public static List<Vector4> _1wy0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].y, 0);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): the result is (1,5,3,1).
        /// </summary>
        public static List<Vector4> _1wy1(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].y, 1));
            }
            return r;
        }

        public static List<Vector4> _1wy1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].y, 1);
            }
            return r;
        }

        /// <summary>
        /// Reverses x and y behind (1, w): (2,3,4,5) becomes (1,5,3,2).
        /// </summary>
        public static List<Vector4> _1wyx(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].y, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// Even with v and r as the same list, x is read from v[i] before r[i] is replaced, so the
        /// swap is not lost.
        /// </summary>
        public static List<Vector4> _1wyx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].y, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): the result is (1,5,3,3).
        /// </summary>
        public static List<Vector4> _1wyy(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].y, v[i].y));
            }
            return r;
        }

        public static List<Vector4> _1wyy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].y, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): the result is (1,5,3,4).
        /// </summary>
        public static List<Vector4> _1wyz(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].y, v[i].z));
            }
            return r;
        }

        public static List<Vector4> _1wyz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].y, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): the result is (1,5,3,5).
        /// </summary>
        public static List<Vector4> _1wyw(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].y, v[i].w));
            }
            return r;
        }

        public static List<Vector4> _1wyw(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].y, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// z takes the third slot and the fourth is 0: (2,3,4,5) becomes (1,5,4,0).
        /// </summary>
        public static List<Vector4> _1wz0(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].z, 0));
            }
            return r;
        }

        public static List<Vector4> _1wz0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].z, 0);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): the result is (1,5,4,1).
        /// </summary>
        public static List<Vector4> _1wz1(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].z, 1));
            }
            return r;
        }

        public static List<Vector4> _1wz1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].z, 1);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): the result is (1,5,4,2).
        /// </summary>
        public static List<Vector4> _1wzx(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].z, v[i].x));
            }
            return r;
        }

        public static List<Vector4> _1wzx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].z, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): the result is (1,5,4,3).
        /// </summary>
        public static List<Vector4> _1wzy(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].z, v[i].y));
            }
            return r;
        }

        public static List<Vector4> _1wzy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].z, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// z is duplicated into the last two slots: (2,3,4,5) becomes (1,5,4,4).
        /// </summary>
        public static List<Vector4> _1wzz(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].z, v[i].z));
            }
            return r;
        }

        public static List<Vector4> _1wzz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].z, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): the result is (1,5,4,5).
        /// </summary>
        public static List<Vector4> _1wzw(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].z, v[i].w));
            }
            return r;
        }

        public static List<Vector4> _1wzw(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].z, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// w is copied into the second and third slots: (2,3,4,5) becomes (1,5,5,0).
        /// </summary>
        public static List<Vector4> _1ww0(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].w, 0));
            }
            return r;
        }

        public static List<Vector4> _1ww0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].w, 0);
            }
            return r;
        }

        /// <summary>
        /// Like _1ww0, the output depends only on w; (2,3,4,5) becomes (1,5,5,1).
        /// </summary>
        public static List<Vector4> _1ww1(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].w, 1));
            }
            return r;
        }

        public static List<Vector4> _1ww1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].w, 1);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): the result is (1,5,5,2).
        /// </summary>
        public static List<Vector4> _1wwx(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].w, v[i].x));
            }
            return r;
        }

        public static List<Vector4> _1wwx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].w, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): the result is (1,5,5,3).
        /// </summary>
        public static List<Vector4> _1wwy(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].w, v[i].y));
            }
            return r;
        }

        public static List<Vector4> _1wwy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].w, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): the result is (1,5,5,4).
        /// </summary>
        public static List<Vector4> _1wwz(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].w, v[i].z));
            }
            return r;
        }

        public static List<Vector4> _1wwz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].w, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Broadcasts w into the last three slots after the constant 1: (2,3,4,5) becomes
        /// (1,5,5,5).
        /// </summary>
        public static List<Vector4> _1www(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(1, v[i].w, v[i].w, v[i].w));
            }
            return r;
        }

        public static List<Vector4> _1www(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(1, v[i].w, v[i].w, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Keeps only x and zeroes everything else: (2,3,4,5) becomes (2,0,0,0).
        /// </summary>
        public static List<Vector4> x000(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(v[i].x, 0, 0, 0));
            }
            return r;
        }

        /// <summary>
        /// In-place form of (x, 0, 0, 0). It has the same requirement that r already holds at least
        /// v.Count elements.
        /// </summary>
        public static List<Vector4> x000(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(v[i].x, 0, 0, 0);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): the result is (2,0,0,1), with the last slot fixed at 1 rather
        /// than copied.
        /// </summary>
        public static List<Vector4> x001(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(v[i].x, 0, 0, 1));
            }
            return r;
        }

        public static List<Vector4> x001(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(v[i].x, 0, 0, 1);
            }
            return r;
        }

        /// <summary>
        /// x appears at both ends: (2,3,4,5) becomes (2,0,0,2).
        /// </summary>
        public static List<Vector4> x00x(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(v[i].x, 0, 0, v[i].x));
            }
            return r;
        }

        public static List<Vector4> x00x(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(v[i].x, 0, 0, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): y=3 moves to the last slot, giving (2,0,0,3).
        /// </summary>
        public static List<Vector4> x00y(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(v[i].x, 0, 0, v[i].y));
            }
            return r;
        }

        public static List<Vector4> x00y(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(v[i].x, 0, 0, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Traced with (2,3,4,5): z=4 moves to the last slot, giving (2,0,0,4).
        /// </summary>
        public static List<Vector4> x00z(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new(v[i].x, 0, 0, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// Returns the same r it received, so the call can be chained or used as an expression. No
        /// new list is created and r's Count is unchanged.
        /// </summary>
        public static List<Vector4> x00z(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new(v[i].x, 0, 0, v[i].z);
            }
            return r;
        }
    }
}
