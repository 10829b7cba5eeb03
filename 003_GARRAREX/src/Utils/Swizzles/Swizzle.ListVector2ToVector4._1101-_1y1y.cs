/*
 * Converts lists of Vector2 into lists of Vector4, one output per input element, using a fixed
 * pattern spelled by the method name. Its four characters give the output's x, y, z and w in
 * order: 0 and 1 are constants, and x or y copies that field of the matching input element. Every
 * pattern here starts with 1. Most patterns come in two overloads. One allocates and returns a new
 * list. The other overwrites the first v.Count slots of a caller-supplied list r by index and
 * returns that same list. The methods share no state and need no call order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Writes the constant (1, 1, 0, 1) into r[0] through r[v.Count - 1]. v supplies only a
        /// count, so none of its vectors are read. r must already hold at least v.Count entries,
        /// because the List indexer does not grow a list and throws ArgumentOutOfRangeException at
        /// or past Count. Slots from v.Count upward keep whatever they held, so a longer r comes
        /// back partly old and partly new.
        /// </summary>
        public static List<Vector4> _1101(List<Vector2> v, ref List<Vector4> r)
        {
            // If r is shorter than v, the exception is thrown partway through the loop, after the
            // lower indices have already been overwritten. A null v or r fails on first use with
            // NullReferenceException.
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, 1, 0, 1);
            // r is never reassigned, so the returned list and the caller's variable are the same
            // object.
            return r;
        }
        /// <summary>
        /// Returns a new list whose element i is (1, 1, 0, v[i].x); for v[i] = (4, 9) that is (1,
        /// 1, 0, 4).
        /// </summary>
        public static List<Vector4> _110x(List<Vector2> v)
        {
            // The capacity equals v.Count, so the Add calls never reallocate. Count starts at 0
            // and ends at v.Count, and an empty v gives an empty list rather than null.
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, 1, 0, v[i].x));
            return r;
        }
        /// <summary>
        /// Gives the same values as the allocating _110x, but stored at indices 0 to v.Count - 1 of
        /// an existing r, which must be at least that long.
        /// </summary>
        public static List<Vector4> _110x(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, 1, 0, v[i].x);
            return r;
        }
        /// <summary>
        /// Moves the input's y into w: (2, 6) becomes (1, 1, 0, 6), and the input's x is ignored.
        /// </summary>
        public static List<Vector4> _110y(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, 1, 0, v[i].y));
            return r;
        }
        /// <summary>
        /// Same rule as the allocating _110y; each r[i] is replaced whole, so nothing in r's old
        /// value survives at those indices.
        /// </summary>
        public static List<Vector4> _110y(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, 1, 0, v[i].y);
            return r;
        }
        /// <summary>
        /// Ignores the input values and returns v.Count copies of (1, 1, 1, 0). Vector4 is a
        /// struct, so each slot holds its own value and changing one does not affect the others.
        /// </summary>
        public static List<Vector4> _1110(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, 1, 1, 0));
            return r;
        }
        /// <summary>
        /// Fills r[0..v.Count-1] with (1, 1, 1, 0); only v.Count is read from v.
        /// </summary>
        public static List<Vector4> _1110(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, 1, 1, 0);
            return r;
        }
        /// <summary>
        /// All four components are the constant 1, so only the length of v affects the result:
        /// three inputs give three (1, 1, 1, 1) entries.
        /// </summary>
        public static List<Vector4> _1111(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, 1, 1, 1));
            return r;
        }
        /// <summary>
        /// In-place form of _1111, with the same length rule on r as the other overloads taking r.
        /// </summary>
        public static List<Vector4> _1111(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, 1, 1, 1);
            return r;
        }
        /// <summary>
        /// Puts x into w after three constant 1s: (5, 8) maps to (1, 1, 1, 5).
        /// </summary>
        public static List<Vector4> _111x(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, 1, 1, v[i].x));
            return r;
        }
        public static List<Vector4> _111x(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, 1, 1, v[i].x);
            return r;
        }
        /// <summary>
        /// Puts y into w after three constant 1s: (5, 8) maps to (1, 1, 1, 8).
        /// </summary>
        public static List<Vector4> _111y(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, 1, 1, v[i].y));
            return r;
        }
        public static List<Vector4> _111y(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, 1, 1, v[i].y);
            return r;
        }
        /// <summary>
        /// x goes to z and w is 0: (3, 7) gives (1, 1, 3, 0).
        /// </summary>
        public static List<Vector4> _11x0(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, 1, v[i].x, 0));
            return r;
        }
        public static List<Vector4> _11x0(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, 1, v[i].x, 0);
            return r;
        }
        /// <summary>
        /// x goes to z and w is 1: (3, 7) gives (1, 1, 3, 1).
        /// </summary>
        public static List<Vector4> _11x1(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, 1, v[i].x, 1));
            return r;
        }
        public static List<Vector4> _11x1(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, 1, v[i].x, 1);
            return r;
        }
        /// <summary>
        /// Reads x twice, into both z and w, and never reads y: (3, 7) gives (1, 1, 3, 3).
        /// </summary>
        public static List<Vector4> _11xx(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, 1, v[i].x, v[i].x));
            return r;
        }
        public static List<Vector4> _11xx(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, 1, v[i].x, v[i].x);
            return r;
        }
        /// <summary>
        /// Keeps x and y in their order but shifts them into z and w: (3, 7) gives (1, 1, 3, 7).
        /// </summary>
        public static List<Vector4> _11xy(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, 1, v[i].x, v[i].y));
            return r;
        }
        /// <summary>
        /// In-place form of _11xy, writing each r[i] from v[i] at the same index, so element order
        /// is kept.
        /// </summary>
        public static List<Vector4> _11xy(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, 1, v[i].x, v[i].y);
            return r;
        }
        /// <summary>
        /// y goes to z and w is 0: (3, 7) gives (1, 1, 7, 0).
        /// </summary>
        public static List<Vector4> _11y0(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, 1, v[i].y, 0));
            return r;
        }
        public static List<Vector4> _11y0(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, 1, v[i].y, 0);
            return r;
        }
        public static List<Vector4> _11y1(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, 1, v[i].y, 1));
            return r;
        }
        public static List<Vector4> _11y1(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, 1, v[i].y, 1);
            return r;
        }
        /// <summary>
        /// Reverses the pair into z and w: (2, 7) gives (1, 1, 7, 2).
        /// </summary>
        public static List<Vector4> _11yx(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, 1, v[i].y, v[i].x));
            return r;
        }
        public static List<Vector4> _11yx(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, 1, v[i].y, v[i].x);
            return r;
        }
        /// <summary>
        /// Copies y into both z and w: (2, 7) gives (1, 1, 7, 7).
        /// </summary>
        public static List<Vector4> _11yy(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, 1, v[i].y, v[i].y));
            return r;
        }
        public static List<Vector4> _11yy(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, 1, v[i].y, v[i].y);
            return r;
        }
        /// <summary>
        /// Puts the input x into the output's y slot, with z and w set to 0: (6, 2) gives (1, 6, 0,
        /// 0). Output component names do not follow input field names.
        /// </summary>
        public static List<Vector4> _1x00(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].x, 0, 0));
            return r;
        }
        public static List<Vector4> _1x00(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].x, 0, 0);
            return r;
        }
        /// <summary>
        /// x to y, then constants 0 and 1: (6, 2) gives (1, 6, 0, 1).
        /// </summary>
        public static List<Vector4> _1x01(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].x, 0, 1));
            return r;
        }
        public static List<Vector4> _1x01(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].x, 0, 1);
            return r;
        }
        public static List<Vector4> _1x0x(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].x, 0, v[i].x));
            return r;
        }
        public static List<Vector4> _1x0x(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].x, 0, v[i].x);
            return r;
        }
        /// <summary>
        /// x to y and y to w, with a 0 between them: (6, 2) gives (1, 6, 0, 2).
        /// </summary>
        public static List<Vector4> _1x0y(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].x, 0, v[i].y));
            return r;
        }
        public static List<Vector4> _1x0y(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].x, 0, v[i].y);
            return r;
        }
        /// <summary>
        /// (6, 2) gives (1, 6, 1, 0); only x is read from each input element.
        /// </summary>
        public static List<Vector4> _1x10(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].x, 1, 0));
            return r;
        }
        public static List<Vector4> _1x10(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].x, 1, 0);
            return r;
        }
        public static List<Vector4> _1x11(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].x, 1, 1));
            return r;
        }
        public static List<Vector4> _1x11(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].x, 1, 1);
            return r;
        }
        /// <summary>
        /// x appears in both y and w around a constant 1: (6, 2) gives (1, 6, 1, 6).
        /// </summary>
        public static List<Vector4> _1x1x(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].x, 1, v[i].x));
            return r;
        }
        public static List<Vector4> _1x1x(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].x, 1, v[i].x);
            return r;
        }
        /// <summary>
        /// (6, 2) gives (1, 6, 1, 2); input x and y land in the output's y and w.
        /// </summary>
        public static List<Vector4> _1x1y(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].x, 1, v[i].y));
            return r;
        }
        public static List<Vector4> _1x1y(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].x, 1, v[i].y);
            return r;
        }
        /// <summary>
        /// Duplicates x into y and z, with w 0: (4, 9) gives (1, 4, 4, 0).
        /// </summary>
        public static List<Vector4> _1xx0(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].x, v[i].x, 0));
            return r;
        }
        public static List<Vector4> _1xx0(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].x, v[i].x, 0);
            return r;
        }
        public static List<Vector4> _1xx1(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].x, v[i].x, 1));
            return r;
        }
        public static List<Vector4> _1xx1(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].x, v[i].x, 1);
            return r;
        }
        /// <summary>
        /// Spreads x over y, z and w and never reads the input's y: (4, 9) gives (1, 4, 4, 4).
        /// </summary>
        public static List<Vector4> _1xxx(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].x, v[i].x, v[i].x));
            return r;
        }
        public static List<Vector4> _1xxx(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].x, v[i].x, v[i].x);
            return r;
        }
        /// <summary>
        /// (4, 9) gives (1, 4, 4, 9); x fills two slots before y is placed in w.
        /// </summary>
        public static List<Vector4> _1xxy(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].x, v[i].x, v[i].y));
            return r;
        }
        public static List<Vector4> _1xxy(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].x, v[i].x, v[i].y);
            return r;
        }
        /// <summary>
        /// Copies the Vector2 whole into the middle two components: (3, 5) gives (1, 3, 5, 0).
        /// </summary>
        public static List<Vector4> _1xy0(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].x, v[i].y, 0));
            return r;
        }
        public static List<Vector4> _1xy0(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].x, v[i].y, 0);
            return r;
        }
        /// <summary>
        /// Same as _1xy0 but with w set to 1: (3, 5) gives (1, 3, 5, 1).
        /// </summary>
        public static List<Vector4> _1xy1(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].x, v[i].y, 1));
            return r;
        }
        public static List<Vector4> _1xy1(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].x, v[i].y, 1);
            return r;
        }
        /// <summary>
        /// x is used for both y and w: (3, 5) gives (1, 3, 5, 3).
        /// </summary>
        public static List<Vector4> _1xyx(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].x, v[i].y, v[i].x));
            return r;
        }
        public static List<Vector4> _1xyx(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].x, v[i].y, v[i].x);
            return r;
        }
        /// <summary>
        /// y is used for both z and w: (3, 5) gives (1, 3, 5, 5).
        /// </summary>
        public static List<Vector4> _1xyy(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].x, v[i].y, v[i].y));
            return r;
        }
        public static List<Vector4> _1xyy(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].x, v[i].y, v[i].y);
            return r;
        }
        /// <summary>
        /// Puts the input's y into the output's y, with z and w 0: (3, 5) gives (1, 5, 0, 0).
        /// </summary>
        public static List<Vector4> _1y00(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].y, 0, 0));
            return r;
        }
        public static List<Vector4> _1y00(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].y, 0, 0);
            return r;
        }
        /// <summary>
        /// (3, 5) gives (1, 5, 0, 1); the input's x is not read.
        /// </summary>
        public static List<Vector4> _1y01(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].y, 0, 1));
            return r;
        }
        public static List<Vector4> _1y01(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].y, 0, 1);
            return r;
        }
        /// <summary>
        /// Swapped placement with a 0 in z: (3, 5) gives (1, 5, 0, 3).
        /// </summary>
        public static List<Vector4> _1y0x(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].y, 0, v[i].x));
            return r;
        }
        public static List<Vector4> _1y0x(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].y, 0, v[i].x);
            return r;
        }
        /// <summary>
        /// y appears in both y and w: (3, 5) gives (1, 5, 0, 5).
        /// </summary>
        public static List<Vector4> _1y0y(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].y, 0, v[i].y));
            return r;
        }
        public static List<Vector4> _1y0y(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].y, 0, v[i].y);
            return r;
        }
        /// <summary>
        /// (3, 5) gives (1, 5, 1, 0).
        /// </summary>
        public static List<Vector4> _1y10(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].y, 1, 0));
            return r;
        }
        public static List<Vector4> _1y10(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].y, 1, 0);
            return r;
        }
        /// <summary>
        /// (3, 5) gives (1, 5, 1, 1); only y is read from each element.
        /// </summary>
        public static List<Vector4> _1y11(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].y, 1, 1));
            return r;
        }
        public static List<Vector4> _1y11(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].y, 1, 1);
            return r;
        }
        /// <summary>
        /// y and x are swapped around a constant 1: (3, 5) gives (1, 5, 1, 3).
        /// </summary>
        public static List<Vector4> _1y1x(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].y, 1, v[i].x));
            return r;
        }
        /// <summary>
        /// In-place form of _1y1x; it needs r.Count &gt;= v.Count and leaves any later entries of r
        /// untouched.
        /// </summary>
        public static List<Vector4> _1y1x(List<Vector2> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
                r[i] = new Vector4(1, v[i].y, 1, v[i].x);
            return r;
        }
        /// <summary>
        /// Returns a new list holding (1, v[i].y, 1, v[i].y) for each element: (0.5, 2) gives (1,
        /// 2, 1, 2). The input list is only read.
        /// </summary>
        public static List<Vector4> _1y1y(List<Vector2> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            // v[i] is read twice per iteration; both reads return copies of the same stored
            // struct, so the two y values match.
            for (int i = 0; i < v.Count; i++)
                r.Add(new Vector4(1, v[i].y, 1, v[i].y));
            return r;
        }
    }
}
