/*
 * Turns a list of Vector2 into a list of Vector4, one output per input in the same order. The
 * first output component is always the input's y, and each other component is the input's x, its
 * y, or the constant 0 or 1, fixed per method. Most patterns come as a pair of overloads. One
 * overload allocates a new list sized to the input and appends to it; the other overwrites the
 * first v.Count entries of a list the caller supplies and returns that same list. No method keeps
 * state, so calls need no particular order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GARRAREX.Utils.Swizzles
{
    // For Every Vector2 Swizzles function
    public static partial class Swizzle
    {
        /// <summary>
        /// Maps each element (x, y) to (y, 0, 0, x); for v = [(2, 5), (-1, 3)] it returns [(5, 0,
        /// 0, 2), (3, 0, 0, -1)]. An empty input gives an empty list, and a null input throws as
        /// soon as v.Count is read.
        /// </summary>
        public static List<Vector4> y00x(List<Vector2> v) 
        {
            // Capacity is preset to v.Count so the appends below never have to regrow the backing
            // array; Count still starts at 0, which is why elements are added rather than assigned
            // by index.
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Vector4's four-argument constructor takes x, y, z, w in that order, so the
                // arguments read left to right as the output components.
                r.Add(new Vector4(v[i].y, 0, 0, v[i].x));
            }
            return r;
        }
        /// <summary>
        /// Writes into r instead of allocating, so a caller can reuse one buffer across calls. r
        /// must already hold at least v.Count elements, because the list indexer cannot grow a list
        /// and throws ArgumentOutOfRangeException past r.Count. Entries at v.Count and beyond keep
        /// their old values.
        /// </summary>
        public static List<Vector4> y00x(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, 0, v[i].x);
            }
            // The returned reference is the same list passed in as r, so the caller sees the
            // result through either one.
            return r;
        }
        /// <summary>
        /// Copies y into both the first and last slot and never reads x; (2, 5) becomes (5, 0, 0,
        /// 5).
        /// </summary>
        public static List<Vector4> y00y(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 0, 0, v[i].y));
            }
            return r;
        }
        /// <summary>
        /// Same in-place contract as the other ref overloads: r.Count must be at least v.Count, and
        /// results overwrite r from index 0 onward.
        /// </summary>
        public static List<Vector4> y00y(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, 0, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Only the first component depends on the input; (2, 5) becomes (5, 0, 1, 0), so the
        /// output elements differ only in their first value.
        /// </summary>
        public static List<Vector4> y010(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 0, 1, 0));
            }
            return r;
        }
        /// <summary>
        /// If v and r have equal counts, every slot of r is replaced. A longer r keeps its tail
        /// untouched, so earlier data can remain there.
        /// </summary>
        public static List<Vector4> y010(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, 1, 0);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 0, 1, 1): the input's y followed by the fixed values 0, 1, 1.
        /// </summary>
        public static List<Vector4> y011(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 0, 1, 1));
            }
            return r;
        }
        public static List<Vector4> y011(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, 1, 1);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 0, 1, 2), with the input's y first, its x last, and the constants 0
        /// and 1 between them.
        /// </summary>
        public static List<Vector4> y01x(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 0, 1, v[i].x));
            }
            return r;
        }
        /// <summary>
        /// Overwrites r[0] through r[v.Count - 1]; when v is empty nothing is written and r is
        /// returned unchanged.
        /// </summary>
        public static List<Vector4> y01x(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, 1, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 0, 1, 5); x is not read.
        /// </summary>
        public static List<Vector4> y01y(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 0, 1, v[i].y));
            }
            return r;
        }
        public static List<Vector4> y01y(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, 1, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Puts x in the third slot: (2, 5) becomes (5, 0, 2, 0).
        /// </summary>
        public static List<Vector4> y0x0(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 0, v[i].x, 0));
            }
            return r;
        }
        public static List<Vector4> y0x0(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, v[i].x, 0);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 0, 2, 1).
        /// </summary>
        public static List<Vector4> y0x1(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 0, v[i].x, 1));
            }
            return r;
        }
        public static List<Vector4> y0x1(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, v[i].x, 1);
            }
            return r;
        }
        /// <summary>
        /// x fills both the third and fourth slot: (2, 5) becomes (5, 0, 2, 2).
        /// </summary>
        public static List<Vector4> y0xx(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 0, v[i].x, v[i].x));
            }
            return r;
        }
        /// <summary>
        /// Because Vector4 is a struct and the list indexer returns a copy, r[i] has to be assigned
        /// a whole new value; setting a single component such as r[i].z would not compile.
        /// </summary>
        public static List<Vector4> y0xx(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, v[i].x, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 0, 2, 5).
        /// </summary>
        public static List<Vector4> y0xy(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 0, v[i].x, v[i].y));
            }
            return r;
        }
        public static List<Vector4> y0xy(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, v[i].x, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// y goes in the first and third slots: (2, 5) becomes (5, 0, 5, 0).
        /// </summary>
        public static List<Vector4> y0y0(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 0, v[i].y, 0));
            }
            return r;
        }
        public static List<Vector4> y0y0(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, v[i].y, 0);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 0, 5, 1).
        /// </summary>
        public static List<Vector4> y0y1(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 0, v[i].y, 1));
            }
            return r;
        }
        public static List<Vector4> y0y1(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, v[i].y, 1);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 0, 5, 2).
        /// </summary>
        public static List<Vector4> y0yx(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 0, v[i].y, v[i].x));
            }
            return r;
        }
        /// <summary>
        /// r is taken by ref but is not reassigned here, so the caller's variable keeps pointing at
        /// the same list it passed.
        /// </summary>
        public static List<Vector4> y0yx(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, v[i].y, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Every non-constant slot is y: (2, 5) becomes (5, 0, 5, 5).
        /// </summary>
        public static List<Vector4> y0yy(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 0, v[i].y, v[i].y));
            }
            return r;
        }
        public static List<Vector4> y0yy(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 0, v[i].y, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// From here on the second component is the constant 1: (2, 5) becomes (5, 1, 0, 0).
        /// </summary>
        public static List<Vector4> y100(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 1, 0, 0));
            }
            return r;
        }
        /// <summary>
        /// The loop bound comes from v, not r. With a shorter r, the call throws partway through,
        /// after the earlier entries have already been overwritten.
        /// </summary>
        public static List<Vector4> y100(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 0, 0);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 1, 0, 1).
        /// </summary>
        public static List<Vector4> y101(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 1, 0, 1));
            }
            return r;
        }
        public static List<Vector4> y101(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 0, 1);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 1, 0, 2).
        /// </summary>
        public static List<Vector4> y10x(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 1, 0, v[i].x));
            }
            return r;
        }
        public static List<Vector4> y10x(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 0, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 1, 0, 5).
        /// </summary>
        public static List<Vector4> y10y(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 1, 0, v[i].y));
            }
            return r;
        }
        public static List<Vector4> y10y(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 0, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 1, 1, 0).
        /// </summary>
        public static List<Vector4> y110(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 1, 1, 0));
            }
            return r;
        }
        public static List<Vector4> y110(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 1, 0);
            }
            return r;
        }
        /// <summary>
        /// Three constant ones follow y: (2, 5) becomes (5, 1, 1, 1).
        /// </summary>
        public static List<Vector4> y111(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 1, 1, 1));
            }
            return r;
        }
        /// <summary>
        /// The same r can be passed again after v changes. Every slot up to v.Count is recomputed
        /// from v on each call, and nothing is cached between calls.
        /// </summary>
        public static List<Vector4> y111(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 1, 1);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 1, 1, 2).
        /// </summary>
        public static List<Vector4> y11x(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 1, 1, v[i].x));
            }
            return r;
        }
        public static List<Vector4> y11x(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 1, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 1, 1, 5).
        /// </summary>
        public static List<Vector4> y11y(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 1, 1, v[i].y));
            }
            return r;
        }
        public static List<Vector4> y11y(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 1, 1, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 1, 2, 0).
        /// </summary>
        public static List<Vector4> y1x0(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 1, v[i].x, 0));
            }
            return r;
        }
        public static List<Vector4> y1x0(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].x, 0);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 1, 2, 1).
        /// </summary>
        public static List<Vector4> y1x1(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 1, v[i].x, 1));
            }
            return r;
        }
        public static List<Vector4> y1x1(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].x, 1);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 1, 2, 2).
        /// </summary>
        public static List<Vector4> y1xx(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 1, v[i].x, v[i].x));
            }
            return r;
        }
        public static List<Vector4> y1xx(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].x, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 1, 2, 5).
        /// </summary>
        public static List<Vector4> y1xy(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 1, v[i].x, v[i].y));
            }
            return r;
        }
        public static List<Vector4> y1xy(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].x, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 1, 5, 0).
        /// </summary>
        public static List<Vector4> y1y0(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 1, v[i].y, 0));
            }
            return r;
        }
        public static List<Vector4> y1y0(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].y, 0);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 1, 5, 1).
        /// </summary>
        public static List<Vector4> y1y1(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 1, v[i].y, 1));
            }
            return r;
        }
        public static List<Vector4> y1y1(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].y, 1);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 1, 5, 2).
        /// </summary>
        public static List<Vector4> y1yx(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 1, v[i].y, v[i].x));
            }
            return r;
        }
        public static List<Vector4> y1yx(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].y, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 1, 5, 5).
        /// </summary>
        public static List<Vector4> y1yy(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, 1, v[i].y, v[i].y));
            }
            return r;
        }
        /// <summary>
        /// r must hold at least v.Count entries before the call; an empty r with a non-empty v
        /// throws on the first assignment.
        /// </summary>
        public static List<Vector4> y1yy(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, 1, v[i].y, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Swaps the two input components into the first two slots and pads with zeros: (2, 5)
        /// becomes (5, 2, 0, 0).
        /// </summary>
        public static List<Vector4> yx00(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, v[i].x, 0, 0));
            }
            return r;
        }
        /// <summary>
        /// Writes in place under the same rule as the other ref overloads: r.Count must be at least
        /// v.Count, and slots past v.Count are left as they were.
        /// </summary>
        public static List<Vector4> yx00(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 0, 0);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 2, 0, 1).
        /// </summary>
        public static List<Vector4> yx01(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, v[i].x, 0, 1));
            }
            return r;
        }
        public static List<Vector4> yx01(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 0, 1);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 2, 0, 2).
        /// </summary>
        public static List<Vector4> yx0x(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, v[i].x, 0, v[i].x));
            }
            return r;
        }
        public static List<Vector4> yx0x(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 0, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 2, 0, 5).
        /// </summary>
        public static List<Vector4> yx0y(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, v[i].x, 0, v[i].y));
            }
            return r;
        }
        public static List<Vector4> yx0y(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 0, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 2, 1, 0).
        /// </summary>
        public static List<Vector4> yx10(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, v[i].x, 1, 0));
            }
            return r;
        }
        public static List<Vector4> yx10(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 1, 0);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 2, 1, 1).
        /// </summary>
        public static List<Vector4> yx11(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, v[i].x, 1, 1));
            }
            return r;
        }
        public static List<Vector4> yx11(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 1, 1);
            }
            return r;
        }
        /// <summary>
        /// (2, 5) becomes (5, 2, 1, 2).
        /// </summary>
        public static List<Vector4> yx1x(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, v[i].x, 1, v[i].x));
            }
            return r;
        }
        public static List<Vector4> yx1x(List<Vector2> v, ref List<Vector4> r) 
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 1, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// The swapped pair is followed by 1 and then y again: (2, 5) becomes (5, 2, 1, 5). Like
        /// the other single-argument overloads, it returns a new list and leaves v unchanged.
        /// </summary>
        public static List<Vector4> yx1y(List<Vector2> v) 
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].y, v[i].x, 1, v[i].y));
            }
            return r;
        }

    }
}
