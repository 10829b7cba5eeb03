/*
 * Builds lists of Vector4 from a list of Vector2. Each output component is 0, 1, or the x or y of
 * the input element at the same index. The four characters after the underscore in each method
 * name give the output components in x, y, z, w order. Most patterns have two overloads. One
 * allocates a new list sized to the input and appends to it. The other overwrites the first
 * v.Count slots of a caller-supplied list r and returns that same list. The methods share no
 * state; each call reads only v and writes only its own result.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Overwrites slot i of r with (0, x, x, y) built from element i of v, so x fills two
        /// components. r must already hold at least v.Count items, because the List indexer cannot
        /// append. If r is shorter, an ArgumentOutOfRangeException is thrown partway through, after
        /// earlier slots have been overwritten. Slots of r beyond v.Count keep their old values.
        /// </summary>
        public static List<Vector4> _0xxy(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].x, v[i].x, v[i].y);
            }

            // Returns the list object the caller passed in. r is never reassigned, so the return
            // value and the caller's variable refer to one list.
            return r;
        }

        /// <summary>
        /// Creates a new list holding (0, x, y, 0) for each input element. For v = [(2, 3)] the
        /// result is [(0, 2, 3, 0)], which is the input shifted one component to the right and
        /// padded with zeros.
        /// </summary>
        public static List<Vector4> _0xy0(List<Vector2> v)
        {
            // Capacity is set to v.Count so the Add calls below never grow the list. A null v
            // throws a NullReferenceException here, before any output exists.
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Add appends in input order, so output index i always comes from input index i.
                list.Add(new Vector4(0f, v[i].x, v[i].y, 0f));
            }

            return list;
        }

        /// <summary>
        /// Same (0, x, y, 0) mapping as the overload above, written into the existing slots of r
        /// instead of into a new list.
        /// </summary>
        public static List<Vector4> _0xy0(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].x, v[i].y, 0f);
            }

            return r;
        }

        /// <summary>
        /// Like _0xy0 but with w fixed at 1, which yields (0, x, y, 1). For (2, 3) the element
        /// becomes (0, 2, 3, 1).
        /// </summary>
        public static List<Vector4> _0xy1(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].x, v[i].y, 1f));
            }

            return list;
        }

        /// <summary>
        /// Writes (0, x, y, 1) over r. If v is empty the loop never runs and r is returned
        /// untouched, even when r is null.
        /// </summary>
        public static List<Vector4> _0xy1(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].x, v[i].y, 1f);
            }

            return r;
        }

        /// <summary>
        /// Produces (0, x, y, x), with w repeating x. For (2, 3) this gives (0, 2, 3, 2).
        /// </summary>
        public static List<Vector4> _0xyx(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].x, v[i].y, v[i].x));
            }

            return list;
        }

        /// <summary>
        /// In-place form of (0, x, y, x). As with every ref overload here, r needs at least v.Count
        /// elements.
        /// </summary>
        public static List<Vector4> _0xyx(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].x, v[i].y, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Produces (0, x, y, y), with y copied into both z and w. For (2, 3) this gives (0, 2, 3,
        /// 3).
        /// </summary>
        public static List<Vector4> _0xyy(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].x, v[i].y, v[i].y));
            }

            return list;
        }

        /// <summary>
        /// Writes (0, x, y, y) into r slot by slot. Items already in r at those indices are
        /// replaced, not shifted.
        /// </summary>
        public static List<Vector4> _0xyy(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].x, v[i].y, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Only y of each element is kept, placed in the second component with zeros elsewhere. For
        /// (2, 3) this gives (0, 3, 0, 0), and x is never read.
        /// </summary>
        public static List<Vector4> _0y00(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].y, 0f, 0f));
            }

            return list;
        }

        /// <summary>
        /// In-place (0, y, 0, 0). Elements whose y is equal produce identical outputs whatever
        /// their x.
        /// </summary>
        public static List<Vector4> _0y00(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].y, 0f, 0f);
            }

            return r;
        }

        /// <summary>
        /// Produces (0, y, 0, 1). For (2, 3) this gives (0, 3, 0, 1).
        /// </summary>
        public static List<Vector4> _0y01(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].y, 0f, 1f));
            }

            return list;
        }

        /// <summary>
        /// Writes (0, y, 0, 1) over the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> _0y01(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].y, 0f, 1f);
            }

            return r;
        }

        /// <summary>
        /// Produces (0, y, 0, x), so y comes before x, the reverse of the input order. For (2, 3)
        /// this gives (0, 3, 0, 2).
        /// </summary>
        public static List<Vector4> _0y0x(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].y, 0f, v[i].x));
            }

            return list;
        }

        /// <summary>
        /// In-place (0, y, 0, x). A shorter r fails at the first missing index, after the earlier
        /// slots have been written.
        /// </summary>
        public static List<Vector4> _0y0x(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].y, 0f, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Produces (0, y, 0, y), with y in the second and fourth components. For (2, 3) this gives
        /// (0, 3, 0, 3).
        /// </summary>
        public static List<Vector4> _0y0y(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].y, 0f, v[i].y));
            }

            return list;
        }

        /// <summary>
        /// Writes (0, y, 0, y) into r and returns it.
        /// </summary>
        public static List<Vector4> _0y0y(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].y, 0f, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Produces (0, y, 1, 0). For (2, 3) this gives (0, 3, 1, 0).
        /// </summary>
        public static List<Vector4> _0y10(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].y, 1f, 0f));
            }

            return list;
        }

        /// <summary>
        /// In-place (0, y, 1, 0).
        /// </summary>
        public static List<Vector4> _0y10(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].y, 1f, 0f);
            }

            return r;
        }

        /// <summary>
        /// Produces (0, y, 1, 1), with both trailing components fixed at 1. For (2, 3) this gives
        /// (0, 3, 1, 1).
        /// </summary>
        public static List<Vector4> _0y11(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].y, 1f, 1f));
            }

            return list;
        }

        /// <summary>
        /// In-place (0, y, 1, 1).
        /// </summary>
        public static List<Vector4> _0y11(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].y, 1f, 1f);
            }

            return r;
        }

        /// <summary>
        /// Produces (0, y, 1, x). For (2, 3) this gives (0, 3, 1, 2).
        /// </summary>
        public static List<Vector4> _0y1x(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].y, 1f, v[i].x));
            }

            return list;
        }

        /// <summary>
        /// In-place (0, y, 1, x).
        /// </summary>
        public static List<Vector4> _0y1x(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].y, 1f, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Produces (0, y, 1, y). For (2, 3) this gives (0, 3, 1, 3).
        /// </summary>
        public static List<Vector4> _0y1y(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].y, 1f, v[i].y));
            }

            return list;
        }

        /// <summary>
        /// In-place (0, y, 1, y).
        /// </summary>
        public static List<Vector4> _0y1y(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].y, 1f, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Produces (0, y, x, 0), which swaps the two input components and puts them in the middle.
        /// For (2, 3) this gives (0, 3, 2, 0).
        /// </summary>
        public static List<Vector4> _0yx0(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].y, v[i].x, 0f));
            }

            return list;
        }

        /// <summary>
        /// In-place (0, y, x, 0).
        /// </summary>
        public static List<Vector4> _0yx0(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].y, v[i].x, 0f);
            }

            return r;
        }

        /// <summary>
        /// Produces (0, y, x, 1). For (2, 3) this gives (0, 3, 2, 1).
        /// </summary>
        public static List<Vector4> _0yx1(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].y, v[i].x, 1f));
            }

            return list;
        }

        /// <summary>
        /// In-place (0, y, x, 1).
        /// </summary>
        public static List<Vector4> _0yx1(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].y, v[i].x, 1f);
            }

            return r;
        }

        /// <summary>
        /// Produces (0, y, x, x). For (2, 3) this gives (0, 3, 2, 2).
        /// </summary>
        public static List<Vector4> _0yxx(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].y, v[i].x, v[i].x));
            }

            return list;
        }

        /// <summary>
        /// In-place (0, y, x, x).
        /// </summary>
        public static List<Vector4> _0yxx(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].y, v[i].x, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Produces (0, y, x, y). For (2, 3) this gives (0, 3, 2, 3).
        /// </summary>
        public static List<Vector4> _0yxy(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].y, v[i].x, v[i].y));
            }

            return list;
        }

        /// <summary>
        /// In-place (0, y, x, y).
        /// </summary>
        public static List<Vector4> _0yxy(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].y, v[i].x, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Produces (0, y, y, 0). For (2, 3) this gives (0, 3, 3, 0), and x is never read.
        /// </summary>
        public static List<Vector4> _0yy0(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].y, v[i].y, 0f));
            }

            return list;
        }

        /// <summary>
        /// In-place (0, y, y, 0).
        /// </summary>
        public static List<Vector4> _0yy0(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].y, v[i].y, 0f);
            }

            return r;
        }

        /// <summary>
        /// Produces (0, y, y, 1). For (2, 3) this gives (0, 3, 3, 1).
        /// </summary>
        public static List<Vector4> _0yy1(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].y, v[i].y, 1f));
            }

            return list;
        }

        /// <summary>
        /// In-place (0, y, y, 1).
        /// </summary>
        public static List<Vector4> _0yy1(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].y, v[i].y, 1f);
            }

            return r;
        }

        /// <summary>
        /// Produces (0, y, y, x). For (2, 3) this gives (0, 3, 3, 2).
        /// </summary>
        public static List<Vector4> _0yyx(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].y, v[i].y, v[i].x));
            }

            return list;
        }

        /// <summary>
        /// In-place (0, y, y, x).
        /// </summary>
        public static List<Vector4> _0yyx(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].y, v[i].y, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Produces (0, y, y, y), with y in all three trailing components. For (2, 3) this gives
        /// (0, 3, 3, 3).
        /// </summary>
        public static List<Vector4> _0yyy(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(0f, v[i].y, v[i].y, v[i].y));
            }

            return list;
        }

        /// <summary>
        /// In-place (0, y, y, y).
        /// </summary>
        public static List<Vector4> _0yyy(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0f, v[i].y, v[i].y, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Every output element is the constant (1, 0, 0, 0). v contributes only its Count, so the
        /// result holds one copy per input element and an empty input gives an empty list.
        /// </summary>
        public static List<Vector4> _1000(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // The same value is appended on each pass. The element at index i is not read.
                list.Add(new Vector4(1f, 0f, 0f, 0f));
            }

            return list;
        }

        /// <summary>
        /// Fills the first v.Count slots of r with (1, 0, 0, 0), whatever the input values are.
        /// </summary>
        public static List<Vector4> _1000(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 0f, 0f, 0f);
            }

            return r;
        }

        /// <summary>
        /// Constant (1, 0, 0, 1) repeated v.Count times. Only the length of v matters.
        /// </summary>
        public static List<Vector4> _1001(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(1f, 0f, 0f, 1f));
            }

            return list;
        }

        /// <summary>
        /// Writes the constant (1, 0, 0, 1) into each of the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> _1001(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 0f, 0f, 1f);
            }

            return r;
        }

        /// <summary>
        /// Produces (1, 0, 0, x), so only x reaches the output, in w. For (2, 3) this gives (1, 0,
        /// 0, 2).
        /// </summary>
        public static List<Vector4> _100x(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(1f, 0f, 0f, v[i].x));
            }

            return list;
        }

        /// <summary>
        /// In-place (1, 0, 0, x).
        /// </summary>
        public static List<Vector4> _100x(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 0f, 0f, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Produces (1, 0, 0, y). For (2, 3) this gives (1, 0, 0, 3).
        /// </summary>
        public static List<Vector4> _100y(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(1f, 0f, 0f, v[i].y));
            }

            return list;
        }

        /// <summary>
        /// In-place (1, 0, 0, y).
        /// </summary>
        public static List<Vector4> _100y(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 0f, 0f, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Constant (1, 0, 1, 0) for every input element. The input values are ignored.
        /// </summary>
        public static List<Vector4> _1010(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(1f, 0f, 1f, 0f));
            }

            return list;
        }

        /// <summary>
        /// Writes the constant (1, 0, 1, 0) over r.
        /// </summary>
        public static List<Vector4> _1010(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 0f, 1f, 0f);
            }

            return r;
        }

        /// <summary>
        /// Constant (1, 0, 1, 1) for every input element.
        /// </summary>
        public static List<Vector4> _1011(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(1f, 0f, 1f, 1f));
            }

            return list;
        }

        /// <summary>
        /// Writes the constant (1, 0, 1, 1) over r.
        /// </summary>
        public static List<Vector4> _1011(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 0f, 1f, 1f);
            }

            return r;
        }

        /// <summary>
        /// Produces (1, 0, 1, x). For (2, 3) this gives (1, 0, 1, 2).
        /// </summary>
        public static List<Vector4> _101x(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(1f, 0f, 1f, v[i].x));
            }

            return list;
        }

        /// <summary>
        /// In-place (1, 0, 1, x).
        /// </summary>
        public static List<Vector4> _101x(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 0f, 1f, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Produces (1, 0, 1, y). For (2, 3) this gives (1, 0, 1, 3).
        /// </summary>
        public static List<Vector4> _101y(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(1f, 0f, 1f, v[i].y));
            }

            return list;
        }

        /// <summary>
        /// In-place (1, 0, 1, y).
        /// </summary>
        public static List<Vector4> _101y(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 0f, 1f, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Produces (1, 0, x, 0). For (2, 3) this gives (1, 0, 2, 0).
        /// </summary>
        public static List<Vector4> _10x0(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(1f, 0f, v[i].x, 0f));
            }

            return list;
        }

        /// <summary>
        /// In-place (1, 0, x, 0).
        /// </summary>
        public static List<Vector4> _10x0(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 0f, v[i].x, 0f);
            }

            return r;
        }

        /// <summary>
        /// Produces (1, 0, x, 1). For (2, 3) this gives (1, 0, 2, 1).
        /// </summary>
        public static List<Vector4> _10x1(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(1f, 0f, v[i].x, 1f));
            }

            return list;
        }

        /// <summary>
        /// In-place (1, 0, x, 1).
        /// </summary>
        public static List<Vector4> _10x1(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 0f, v[i].x, 1f);
            }

            return r;
        }

        /// <summary>
        /// Produces (1, 0, x, x). For (2, 3) this gives (1, 0, 2, 2).
        /// </summary>
        public static List<Vector4> _10xx(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(1f, 0f, v[i].x, v[i].x));
            }

            return list;
        }

        /// <summary>
        /// In-place (1, 0, x, x).
        /// </summary>
        public static List<Vector4> _10xx(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 0f, v[i].x, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Produces (1, 0, x, y), with the input kept in order in z and w. For (2, 3) this gives
        /// (1, 0, 2, 3).
        /// </summary>
        public static List<Vector4> _10xy(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(1f, 0f, v[i].x, v[i].y));
            }

            return list;
        }

        /// <summary>
        /// In-place (1, 0, x, y).
        /// </summary>
        public static List<Vector4> _10xy(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 0f, v[i].x, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Produces (1, 0, y, 0). For (2, 3) this gives (1, 0, 3, 0).
        /// </summary>
        public static List<Vector4> _10y0(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(1f, 0f, v[i].y, 0f));
            }

            return list;
        }

        /// <summary>
        /// In-place (1, 0, y, 0).
        /// </summary>
        public static List<Vector4> _10y0(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 0f, v[i].y, 0f);
            }

            return r;
        }

        /// <summary>
        /// Produces (1, 0, y, 1). For (2, 3) this gives (1, 0, 3, 1).
        /// </summary>
        public static List<Vector4> _10y1(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(1f, 0f, v[i].y, 1f));
            }

            return list;
        }

        /// <summary>
        /// In-place (1, 0, y, 1).
        /// </summary>
        public static List<Vector4> _10y1(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 0f, v[i].y, 1f);
            }

            return r;
        }

        /// <summary>
        /// Produces (1, 0, y, x), with the input components swapped in z and w. For (2, 3) this
        /// gives (1, 0, 3, 2).
        /// </summary>
        public static List<Vector4> _10yx(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(1f, 0f, v[i].y, v[i].x));
            }

            return list;
        }

        /// <summary>
        /// In-place (1, 0, y, x).
        /// </summary>
        public static List<Vector4> _10yx(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 0f, v[i].y, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Produces (1, 0, y, y). For (2, 3) this gives (1, 0, 3, 3).
        /// </summary>
        public static List<Vector4> _10yy(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(1f, 0f, v[i].y, v[i].y));
            }

            return list;
        }

        /// <summary>
        /// In-place (1, 0, y, y).
        /// </summary>
        public static List<Vector4> _10yy(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 0f, v[i].y, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Constant (1, 1, 0, 0) repeated once per input element.
        /// </summary>
        public static List<Vector4> _1100(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(1f, 1f, 0f, 0f));
            }

            return list;
        }

        /// <summary>
        /// Writes the constant (1, 1, 0, 0) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> _1100(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, 0f, 0f);
            }

            return r;
        }

        /// <summary>
        /// Constant (1, 1, 0, 1) repeated once per input element. v is used only for its Count, and
        /// a null v throws on that read.
        /// </summary>
        public static List<Vector4> _1101(List<Vector2> v)
        {
            List<Vector4> list = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(new Vector4(1f, 1f, 0f, 1f));
            }

            return list;
        }
    }
}
