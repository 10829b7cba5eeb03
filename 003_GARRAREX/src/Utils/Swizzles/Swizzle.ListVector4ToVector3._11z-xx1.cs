/*
 * Builds a List<Vector3> from a List<Vector4>, element by element: each output component is either
 * copied from one of the input's x, y, z or w, or set to the constant 0 or 1. Most arrangements
 * come in two forms. One allocates a new list with capacity v.Count and appends results in input
 * order. The other overwrites the first v.Count slots of a list the caller supplies and returns
 * that same list, so that list must already have a Count of at least v.Count. A null v throws on
 * v.Count in either form, and an empty v produces an empty list or leaves r unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Writes (1, 1, v[i].z) into r[i]; input (2, 3, 4, 5) yields (1, 1, 4). r must already
        /// hold at least v.Count elements: a list made with new List&lt;Vector3&gt;(n) has Count 0,
        /// so r[0] throws ArgumentOutOfRangeException even though its capacity is n.
        /// </summary>
        public static List<Vector3> _11z(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                // Assigning through the indexer replaces an existing element and never grows r,
                // which is why the length precondition matters; elements at index v.Count and
                // beyond keep their old values.
                r[i] = new Vector3(1, 1, v[i].z);
            }

            // The returned list is the same object passed in as r, so the result can be chained or
            // ignored; the ref variable itself is never reassigned.
            return r;
        }

        /// <summary>
        /// Returns a new list of (1, 1, v[i].w), one entry per input element in the same order;
        /// input (2, 3, 4, 5) gives (1, 1, 5), and an empty input gives an empty list.
        /// </summary>
        public static List<Vector3> _11w(List<Vector4> v)
        {
            // Capacity v.Count lets the Add calls below fill the list without reallocating; Count
            // still starts at 0 and reaches v.Count after the loop.
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // v is only read here, so the caller's input list keeps its contents.
                r.Add(new Vector3(1, 1, v[i].w));
            }

            return r;
        }

        /// <summary>
        /// In-place form of the method above: overwrites r[0] through r[v.Count - 1] with (1, 1,
        /// v[i].w).
        /// </summary>
        public static List<Vector3> _11w(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, 1, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].x, 0); input (2, 3, 4, 5) gives (1, 2, 0).
        /// </summary>
        public static List<Vector3> _1x0(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].x, 0));
            }

            return r;
        }

        /// <summary>
        /// Writes the same (1, v[i].x, 0) values into the first v.Count slots of r instead of
        /// allocating.
        /// </summary>
        public static List<Vector3> _1x0(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].x, 0);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].x, 1); input (2, 3, 4, 5) gives (1, 2, 1).
        /// </summary>
        public static List<Vector3> _1x1(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].x, 1));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].x, 1); r.Count must be at least v.Count.
        /// </summary>
        public static List<Vector3> _1x1(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].x, 1);
            }

            return r;
        }

        /// <summary>
        /// Copies x into both the output y and z after the constant 1: input (2, 3, 4, 5) gives (1,
        /// 2, 2).
        /// </summary>
        public static List<Vector3> _1xx(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].x, v[i].x));
            }

            return r;
        }

        /// <summary>
        /// In-place version that duplicates x into y and z of each r[i].
        /// </summary>
        public static List<Vector3> _1xx(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].x, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].x, v[i].y); input (2, 3, 4, 5) gives (1, 2, 3), and the input z and
        /// w are dropped.
        /// </summary>
        public static List<Vector3> _1xy(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].x, v[i].y));
            }

            return r;
        }

        /// <summary>
        /// Overwrites each r[i] with (1, v[i].x, v[i].y).
        /// </summary>
        public static List<Vector3> _1xy(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].x, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].x, v[i].z); input (2, 3, 4, 5) gives (1, 2, 4).
        /// </summary>
        public static List<Vector3> _1xz(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].x, v[i].z));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].x, v[i].z).
        /// </summary>
        public static List<Vector3> _1xz(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].x, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].x, v[i].w); input (2, 3, 4, 5) gives (1, 2, 5).
        /// </summary>
        public static List<Vector3> _1xw(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].x, v[i].w));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].x, v[i].w).
        /// </summary>
        public static List<Vector3> _1xw(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].x, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].y, 0); input (2, 3, 4, 5) gives (1, 3, 0).
        /// </summary>
        public static List<Vector3> _1y0(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].y, 0));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].y, 0).
        /// </summary>
        public static List<Vector3> _1y0(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].y, 0);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].y, 1); input (2, 3, 4, 5) gives (1, 3, 1).
        /// </summary>
        public static List<Vector3> _1y1(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].y, 1));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].y, 1).
        /// </summary>
        public static List<Vector3> _1y1(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].y, 1);
            }

            return r;
        }

        /// <summary>
        /// Places y before x, swapping their order: input (2, 3, 4, 5) gives (1, 3, 2).
        /// </summary>
        public static List<Vector3> _1yx(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].y, v[i].x));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].y, v[i].x).
        /// </summary>
        public static List<Vector3> _1yx(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].y, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].y, v[i].y), with y duplicated.
        /// </summary>
        public static List<Vector3> _1yy(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].y, v[i].y));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].y, v[i].y).
        /// </summary>
        public static List<Vector3> _1yy(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].y, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].y, v[i].z); input (2, 3, 4, 5) gives (1, 3, 4).
        /// </summary>
        public static List<Vector3> _1yz(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].y, v[i].z));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].y, v[i].z).
        /// </summary>
        public static List<Vector3> _1yz(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].y, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].y, v[i].w); input (2, 3, 4, 5) gives (1, 3, 5).
        /// </summary>
        public static List<Vector3> _1yw(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].y, v[i].w));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].y, v[i].w).
        /// </summary>
        public static List<Vector3> _1yw(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].y, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].z, 0); input (2, 3, 4, 5) gives (1, 4, 0).
        /// </summary>
        public static List<Vector3> _1z0(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].z, 0));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].z, 0).
        /// </summary>
        public static List<Vector3> _1z0(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].z, 0);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].z, 1).
        /// </summary>
        public static List<Vector3> _1z1(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].z, 1));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].z, 1).
        /// </summary>
        public static List<Vector3> _1z1(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].z, 1);
            }

            return r;
        }

        /// <summary>
        /// z comes before x: input (2, 3, 4, 5) gives (1, 4, 2).
        /// </summary>
        public static List<Vector3> _1zx(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].z, v[i].x));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].z, v[i].x).
        /// </summary>
        public static List<Vector3> _1zx(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].z, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].z, v[i].y); input (2, 3, 4, 5) gives (1, 4, 3).
        /// </summary>
        public static List<Vector3> _1zy(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].z, v[i].y));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].z, v[i].y).
        /// </summary>
        public static List<Vector3> _1zy(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].z, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].z, v[i].z), with z duplicated.
        /// </summary>
        public static List<Vector3> _1zz(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].z, v[i].z));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].z, v[i].z).
        /// </summary>
        public static List<Vector3> _1zz(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].z, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].z, v[i].w); input (2, 3, 4, 5) gives (1, 4, 5).
        /// </summary>
        public static List<Vector3> _1zw(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].z, v[i].w));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].z, v[i].w).
        /// </summary>
        public static List<Vector3> _1zw(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].z, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].w, 0); input (2, 3, 4, 5) gives (1, 5, 0).
        /// </summary>
        public static List<Vector3> _1w0(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].w, 0));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].w, 0).
        /// </summary>
        public static List<Vector3> _1w0(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].w, 0);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].w, 1).
        /// </summary>
        public static List<Vector3> _1w1(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].w, 1));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].w, 1).
        /// </summary>
        public static List<Vector3> _1w1(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].w, 1);
            }

            return r;
        }

        /// <summary>
        /// w comes before x: input (2, 3, 4, 5) gives (1, 5, 2).
        /// </summary>
        public static List<Vector3> _1wx(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].w, v[i].x));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].w, v[i].x).
        /// </summary>
        public static List<Vector3> _1wx(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].w, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].w, v[i].y); input (2, 3, 4, 5) gives (1, 5, 3).
        /// </summary>
        public static List<Vector3> _1wy(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].w, v[i].y));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].w, v[i].y).
        /// </summary>
        public static List<Vector3> _1wy(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].w, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].w, v[i].z); input (2, 3, 4, 5) gives (1, 5, 4).
        /// </summary>
        public static List<Vector3> _1wz(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].w, v[i].z));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].w, v[i].z).
        /// </summary>
        public static List<Vector3> _1wz(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].w, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// New list of (1, v[i].w, v[i].w), with w duplicated.
        /// </summary>
        public static List<Vector3> _1ww(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(1, v[i].w, v[i].w));
            }

            return r;
        }

        /// <summary>
        /// In-place (1, v[i].w, v[i].w).
        /// </summary>
        public static List<Vector3> _1ww(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(1, v[i].w, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// From here on, x is copied into the output x. This method keeps only x and zeroes the
        /// rest: input (2, 3, 4, 5) gives (2, 0, 0).
        /// </summary>
        public static List<Vector3> x00(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(v[i].x, 0, 0));
            }

            return r;
        }

        /// <summary>
        /// In-place (v[i].x, 0, 0); any r element past v.Count is not cleared.
        /// </summary>
        public static List<Vector3> x00(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(v[i].x, 0, 0);
            }

            return r;
        }

        /// <summary>
        /// New list of (v[i].x, 0, 1); input (2, 3, 4, 5) gives (2, 0, 1).
        /// </summary>
        public static List<Vector3> x01(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(v[i].x, 0, 1));
            }

            return r;
        }

        /// <summary>
        /// In-place (v[i].x, 0, 1).
        /// </summary>
        public static List<Vector3> x01(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(v[i].x, 0, 1);
            }

            return r;
        }

        /// <summary>
        /// x goes into both the output x and z around a 0: input (2, 3, 4, 5) gives (2, 0, 2).
        /// </summary>
        public static List<Vector3> x0x(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(v[i].x, 0, v[i].x));
            }

            return r;
        }

        /// <summary>
        /// In-place (v[i].x, 0, v[i].x).
        /// </summary>
        public static List<Vector3> x0x(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(v[i].x, 0, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// New list of (v[i].x, 0, v[i].y); input (2, 3, 4, 5) gives (2, 0, 3), so y moves into z.
        /// </summary>
        public static List<Vector3> x0y(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(v[i].x, 0, v[i].y));
            }

            return r;
        }

        /// <summary>
        /// In-place (v[i].x, 0, v[i].y).
        /// </summary>
        public static List<Vector3> x0y(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(v[i].x, 0, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// New list of (v[i].x, 0, v[i].z); input (2, 3, 4, 5) gives (2, 0, 4).
        /// </summary>
        public static List<Vector3> x0z(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(v[i].x, 0, v[i].z));
            }

            return r;
        }

        /// <summary>
        /// In-place (v[i].x, 0, v[i].z).
        /// </summary>
        public static List<Vector3> x0z(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(v[i].x, 0, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// New list of (v[i].x, 0, v[i].w); input (2, 3, 4, 5) gives (2, 0, 5).
        /// </summary>
        public static List<Vector3> x0w(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(v[i].x, 0, v[i].w));
            }

            return r;
        }

        /// <summary>
        /// In-place (v[i].x, 0, v[i].w).
        /// </summary>
        public static List<Vector3> x0w(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(v[i].x, 0, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// New list of (v[i].x, 1, 0); input (2, 3, 4, 5) gives (2, 1, 0).
        /// </summary>
        public static List<Vector3> x10(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(v[i].x, 1, 0));
            }

            return r;
        }

        /// <summary>
        /// In-place (v[i].x, 1, 0).
        /// </summary>
        public static List<Vector3> x10(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(v[i].x, 1, 0);
            }

            return r;
        }

        /// <summary>
        /// New list of (v[i].x, 1, 1).
        /// </summary>
        public static List<Vector3> x11(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(v[i].x, 1, 1));
            }

            return r;
        }

        /// <summary>
        /// In-place (v[i].x, 1, 1).
        /// </summary>
        public static List<Vector3> x11(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(v[i].x, 1, 1);
            }

            return r;
        }

        /// <summary>
        /// New list of (v[i].x, 1, v[i].x); input (2, 3, 4, 5) gives (2, 1, 2).
        /// </summary>
        public static List<Vector3> x1x(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(v[i].x, 1, v[i].x));
            }

            return r;
        }

        /// <summary>
        /// In-place (v[i].x, 1, v[i].x).
        /// </summary>
        public static List<Vector3> x1x(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(v[i].x, 1, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// New list of (v[i].x, 1, v[i].y); input (2, 3, 4, 5) gives (2, 1, 3).
        /// </summary>
        public static List<Vector3> x1y(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(v[i].x, 1, v[i].y));
            }

            return r;
        }

        /// <summary>
        /// In-place (v[i].x, 1, v[i].y).
        /// </summary>
        public static List<Vector3> x1y(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(v[i].x, 1, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// New list of (v[i].x, 1, v[i].z); input (2, 3, 4, 5) gives (2, 1, 4).
        /// </summary>
        public static List<Vector3> x1z(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(v[i].x, 1, v[i].z));
            }

            return r;
        }

        /// <summary>
        /// In-place (v[i].x, 1, v[i].z).
        /// </summary>
        public static List<Vector3> x1z(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(v[i].x, 1, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// New list of (v[i].x, 1, v[i].w); input (2, 3, 4, 5) gives (2, 1, 5).
        /// </summary>
        public static List<Vector3> x1w(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(v[i].x, 1, v[i].w));
            }

            return r;
        }

        /// <summary>
        /// In-place (v[i].x, 1, v[i].w).
        /// </summary>
        public static List<Vector3> x1w(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(v[i].x, 1, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// New list with x in both the output x and y and 0 in z: input (2, 3, 4, 5) gives (2, 2,
        /// 0).
        /// </summary>
        public static List<Vector3> xx0(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(v[i].x, v[i].x, 0));
            }

            return r;
        }

        /// <summary>
        /// In-place (v[i].x, v[i].x, 0); r.Count must be at least v.Count.
        /// </summary>
        public static List<Vector3> xx0(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector3(v[i].x, v[i].x, 0);
            }

            return r;
        }

        /// <summary>
        /// New list of (v[i].x, v[i].x, 1), allocated with capacity v.Count: input (2, 3, 4, 5)
        /// gives (2, 2, 1).
        /// </summary>
        public static List<Vector3> xx1(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector3(v[i].x, v[i].x, 1));
            }

            return r;
        }
    }
}
