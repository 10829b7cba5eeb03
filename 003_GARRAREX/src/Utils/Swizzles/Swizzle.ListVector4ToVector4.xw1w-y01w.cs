/*
 * Maps each Vector4 in a list to a new Vector4 whose four components are each either taken from
 * the source's x, y, z or w or set to the constant 0 or 1. The characters of a method's name give
 * its output components in order. Each mapping comes as a pair of overloads with the same
 * per-element logic. The one-argument form allocates a new list sized to the input, appends the
 * results and leaves the input unchanged. The ref form overwrites r[0] through r[v.Count - 1] of a
 * list the caller supplies and returns that same list, so r must already hold at least v.Count
 * elements.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle
    {
        /// <summary>
        /// Returns (x, w, 1, w) for each element; for example (2, 3, 4, 5) becomes (2, 5, 1, 5). A
        /// null v throws on v.Count, and an empty v yields an empty list.
        /// </summary>
        public static List<Vector4> xw1w(List<Vector4> v)
        {
	        // Capacity is preset to v.Count so the Add calls below never regrow the backing array;
	        // Count still starts at 0, so results are appended rather than assigned by index.
	        var v_result = new List<Vector4>(v.Count);
            // Output order matches input order, one result per source element.
            for(int i = 0; i < v.Count; i++)
            {
                // Vector4 is a struct, so each v[i] read returns a copy and the source list itself
                // is never modified.
                v_result.Add(new Vector4(v[i].x, v[i].w, 1, v[i].w));
            }
            // The caller owns the returned list; later changes to v do not affect it.
            return v_result;
        }
        /// <summary>
        /// Same mapping as the overload above, written into r in place so no list is allocated. r
        /// is never reassigned, so the caller's variable still refers to the same list afterward.
        /// </summary>
        public static List<Vector4> xw1w(List<Vector4> v, ref List<Vector4> r)
        {
	        // The loop is bounded by v.Count, not r.Count: r must hold at least that many elements
	        // or the List indexer throws ArgumentOutOfRangeException, and entries of r past
	        // v.Count keep their old values.
	        for (int i = 0; i < v.Count; i++)
            {
                // All constructor arguments are read from v[i] before r[i] is written, so passing
                // the same list as both v and r converts it in place correctly.
                r[i] = new Vector4(v[i].x, v[i].w, 1, v[i].w);
            }
            // This is the same object that was passed in, returned so the call can be used as an
            // expression.
            return r;
        }
        /// <summary>
        /// Produces (x, w, x, 0): x is duplicated into z and w is cleared, e.g. (2, 3, 4, 5)
        /// becomes (2, 5, 2, 0).
        /// </summary>
        public static List<Vector4> xwx0(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].x, 0));
            }
            return v_result;
        }
        /// <summary>
        /// As with every ref overload here, r.Count must be at least v.Count before the call.
        /// </summary>
        public static List<Vector4> xwx0(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].x, 0);
            }
            return r;
        }
        /// <summary>
        /// Like xwx0 but with the last component forced to 1, e.g. (2, 3, 4, 5) becomes (2, 5, 2,
        /// 1).
        /// </summary>
        public static List<Vector4> xwx1(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].x, 1));
            }
            return v_result;
        }
        public static List<Vector4> xwx1(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].x, 1);
            }
            return r;
        }
        /// <summary>
        /// Three output slots take x and only the second carries w: (2, 3, 4, 5) becomes (2, 5, 2,
        /// 2).
        /// </summary>
        public static List<Vector4> xwxx(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].x, v[i].x));
            }
            return v_result;
        }
        public static List<Vector4> xwxx(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].x, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// The source y moves to the last slot: (2, 3, 4, 5) becomes (2, 5, 2, 3).
        /// </summary>
        public static List<Vector4> xwxy(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].x, v[i].y));
            }
            return v_result;
        }
        public static List<Vector4> xwxy(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].x, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// The source z ends up in the last slot: (2, 3, 4, 5) becomes (2, 5, 2, 4).
        /// </summary>
        public static List<Vector4> xwxz(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].x, v[i].z));
            }
            return v_result;
        }
        /// <summary>
        /// Each r[i] is replaced as a whole, so nothing from its previous value survives.
        /// </summary>
        public static List<Vector4> xwxz(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].x, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// The pair (x, w) is repeated twice: (2, 3, 4, 5) becomes (2, 5, 2, 5).
        /// </summary>
        public static List<Vector4> xwxw(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].x, v[i].w));
            }
            return v_result;
        }
        public static List<Vector4> xwxw(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].x, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// The source z is dropped and the last slot cleared: (2, 3, 4, 5) becomes (2, 5, 3, 0).
        /// </summary>
        public static List<Vector4> xwy0(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].y, 0));
            }
            return v_result;
        }
        /// <summary>
        /// Constant slots are written too, so whatever r[i] held before is fully overwritten, not
        /// merged.
        /// </summary>
        public static List<Vector4> xwy0(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].y, 0);
            }
            return r;
        }
        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 5, 3, 1); only the constant in the last slot differs from xwy0.
        /// </summary>
        public static List<Vector4> xwy1(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].y, 1));
            }
            return v_result;
        }
        public static List<Vector4> xwy1(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].y, 1);
            }
            return r;
        }
        /// <summary>
        /// x appears in both the first and last slots: (2, 3, 4, 5) becomes (2, 5, 3, 2).
        /// </summary>
        public static List<Vector4> xwyx(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].y, v[i].x));
            }
            return v_result;
        }
        public static List<Vector4> xwyx(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].y, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// y fills the last two slots: (2, 3, 4, 5) becomes (2, 5, 3, 3).
        /// </summary>
        public static List<Vector4> xwyy(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].y, v[i].y));
            }
            return v_result;
        }
        public static List<Vector4> xwyy(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].y, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Every source component appears exactly once, so this is a pure reordering: (2, 3, 4, 5)
        /// becomes (2, 5, 3, 4), with w moved to the second slot and y and z shifted right.
        /// </summary>
        public static List<Vector4> xwyz(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].y, v[i].z));
            }
            return v_result;
        }
        /// <summary>
        /// If v is empty the loop never runs, so r is returned unchanged even when it is null;
        /// otherwise a null r throws on the first write.
        /// </summary>
        public static List<Vector4> xwyz(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].y, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// w appears in the second and last slots: (2, 3, 4, 5) becomes (2, 5, 3, 5).
        /// </summary>
        public static List<Vector4> xwyw(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].y, v[i].w));
            }
            return v_result;
        }
        public static List<Vector4> xwyw(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].y, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// The source y is dropped and the last slot cleared: (2, 3, 4, 5) becomes (2, 5, 4, 0).
        /// </summary>
        public static List<Vector4> xwz0(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].z, 0));
            }
            return v_result;
        }
        public static List<Vector4> xwz0(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].z, 0);
            }
            return r;
        }
        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 5, 4, 1).
        /// </summary>
        public static List<Vector4> xwz1(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].z, 1));
            }
            return v_result;
        }
        public static List<Vector4> xwz1(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].z, 1);
            }
            return r;
        }
        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 5, 4, 2), with x repeated in the last slot.
        /// </summary>
        public static List<Vector4> xwzx(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].z, v[i].x));
            }
            return v_result;
        }
        public static List<Vector4> xwzx(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].z, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Another pure reordering: it keeps x and reverses y, z and w, so (2, 3, 4, 5) becomes (2,
        /// 5, 4, 3).
        /// </summary>
        public static List<Vector4> xwzy(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].z, v[i].y));
            }
            return v_result;
        }
        public static List<Vector4> xwzy(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].z, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// z fills the last two slots: (2, 3, 4, 5) becomes (2, 5, 4, 4).
        /// </summary>
        public static List<Vector4> xwzz(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].z, v[i].z));
            }
            return v_result;
        }
        public static List<Vector4> xwzz(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].z, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 5, 4, 5), with w in the second and last slots.
        /// </summary>
        public static List<Vector4> xwzw(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].z, v[i].w));
            }
            return v_result;
        }
        public static List<Vector4> xwzw(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].z, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// w fills the middle two slots and the last is cleared: (2, 3, 4, 5) becomes (2, 5, 5, 0).
        /// </summary>
        public static List<Vector4> xww0(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].w, 0));
            }
            return v_result;
        }
        public static List<Vector4> xww0(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].w, 0);
            }
            return r;
        }
        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 5, 5, 1).
        /// </summary>
        public static List<Vector4> xww1(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].w, 1));
            }
            return v_result;
        }
        public static List<Vector4> xww1(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].w, 1);
            }
            return r;
        }
        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 5, 5, 2), with x at both ends.
        /// </summary>
        public static List<Vector4> xwwx(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].w, v[i].x));
            }
            return v_result;
        }
        public static List<Vector4> xwwx(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].w, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 5, 5, 3).
        /// </summary>
        public static List<Vector4> xwwy(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].w, v[i].y));
            }
            return v_result;
        }
        public static List<Vector4> xwwy(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].w, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 5, 5, 4).
        /// </summary>
        public static List<Vector4> xwwz(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].w, v[i].z));
            }
            return v_result;
        }
        public static List<Vector4> xwwz(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].w, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// x is kept and w fills the other three slots: (2, 3, 4, 5) becomes (2, 5, 5, 5).
        /// </summary>
        public static List<Vector4> xwww(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].x, v[i].w, v[i].w, v[i].w));
            }
            return v_result;
        }
        public static List<Vector4> xwww(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, v[i].w, v[i].w, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// Only y survives and moves into the first slot; the rest are zero: (2, 3, 4, 5) becomes
        /// (3, 0, 0, 0).
        /// </summary>
        public static List<Vector4> y000(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].y, 0, 0, 0));
            }
            return v_result;
        }
        /// <summary>
        /// Here too, writes stop at index v.Count - 1, so a longer r keeps its tail.
        /// </summary>
        public static List<Vector4> y000(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, 0, 0);
            }
            return r;
        }
        /// <summary>
        /// (2, 3, 4, 5) becomes (3, 0, 0, 1).
        /// </summary>
        public static List<Vector4> y001(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].y, 0, 0, 1));
            }
            return v_result;
        }
        public static List<Vector4> y001(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, 0, 1);
            }
            return r;
        }
        /// <summary>
        /// The source x moves to the last slot: (2, 3, 4, 5) becomes (3, 0, 0, 2).
        /// </summary>
        public static List<Vector4> y00x(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].y, 0, 0, v[i].x));
            }
            return v_result;
        }
        public static List<Vector4> y00x(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, 0, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// y is copied into both the first and last slots: (2, 3, 4, 5) becomes (3, 0, 0, 3).
        /// </summary>
        public static List<Vector4> y00y(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].y, 0, 0, v[i].y));
            }
            return v_result;
        }
        public static List<Vector4> y00y(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, 0, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// (2, 3, 4, 5) becomes (3, 0, 0, 4).
        /// </summary>
        public static List<Vector4> y00z(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].y, 0, 0, v[i].z));
            }
            return v_result;
        }
        public static List<Vector4> y00z(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, 0, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// (2, 3, 4, 5) becomes (3, 0, 0, 5).
        /// </summary>
        public static List<Vector4> y00w(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].y, 0, 0, v[i].w));
            }
            return v_result;
        }
        public static List<Vector4> y00w(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, 0, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// The third slot is fixed at 1: (2, 3, 4, 5) becomes (3, 0, 1, 0).
        /// </summary>
        public static List<Vector4> y010(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].y, 0, 1, 0));
            }
            return v_result;
        }
        public static List<Vector4> y010(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, 1, 0);
            }
            return r;
        }
        /// <summary>
        /// (2, 3, 4, 5) becomes (3, 0, 1, 1).
        /// </summary>
        public static List<Vector4> y011(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].y, 0, 1, 1));
            }
            return v_result;
        }
        public static List<Vector4> y011(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, 1, 1);
            }
            return r;
        }
        /// <summary>
        /// (2, 3, 4, 5) becomes (3, 0, 1, 2).
        /// </summary>
        public static List<Vector4> y01x(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].y, 0, 1, v[i].x));
            }
            return v_result;
        }
        public static List<Vector4> y01x(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, 1, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// (2, 3, 4, 5) becomes (3, 0, 1, 3).
        /// </summary>
        public static List<Vector4> y01y(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].y, 0, 1, v[i].y));
            }
            return v_result;
        }
        public static List<Vector4> y01y(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, 1, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// (2, 3, 4, 5) becomes (3, 0, 1, 4).
        /// </summary>
        public static List<Vector4> y01z(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].y, 0, 1, v[i].z));
            }
            return v_result;
        }
        public static List<Vector4> y01z(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, 1, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Only y and w carry source data: (2, 3, 4, 5) becomes (3, 0, 1, 5).
        /// </summary>
        public static List<Vector4> y01w(List<Vector4> v)
        {
	        var v_result = new List<Vector4>(v.Count);
            for(int i = 0; i < v.Count; i++)
            {
                v_result.Add(new Vector4(v[i].y, 0, 1, v[i].w));
            }
            return v_result;
        }
        /// <summary>
        /// Passing v as r rewrites the list into this mapping in place, because each element is
        /// read in full before its slot is replaced.
        /// </summary>
        public static List<Vector4> y01w(List<Vector4> v, ref List<Vector4> r)
        {
	        for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, 1, v[i].w);
            }
            return r;
        }
    }
}
