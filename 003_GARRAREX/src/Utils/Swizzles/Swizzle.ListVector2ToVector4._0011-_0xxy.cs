/*
 * Each method turns every Vector2 in a list into a Vector4, building it from fixed 0 and 1 values
 * and the input's x and y. The output keeps the input's order. Most layouts come in two overloads.
 * One allocates and fills a new list sized to the input. The other overwrites the first v.Count
 * slots of a list the caller supplies and returns that same list. The methods keep no state and do
 * not call each other, so they can be called in any order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Writes the constant (0,0,1,1) into r[0] through r[v.Count-1]. Only v.Count is read; the
        /// vectors in v are never looked at. The List indexer setter does not grow a list, so r
        /// must already hold at least v.Count items. If it does not, an ArgumentOutOfRangeException
        /// is thrown at the first missing index, and the slots before it have already been written.
        /// Items of r past v.Count keep their old values.
        /// </summary>
        public static List<Vector4> _0011(List<Vector2> v, ref List<Vector4> r)
        {
            // The loop bound comes from v, not r. A longer r is allowed, but a shorter r fails
            // partway through.
            for (var i = 0; i < v.Count; i++)
            {
                // Vector4 is a struct, so this assignment replaces the stored value rather than
                // changing a shared object.
                r[i] = new Vector4(0, 0, 1, 1);
            }

            // The returned reference is the same list the caller passed in, so the result can be
            // used directly in an expression.
            return r;
        }

        /// <summary>
        /// Returns a new list with one Vector4 per input, with the input's x in the w component.
        /// For example, v = [(2,5),(7,-1)] gives [(0,0,1,2),(0,0,1,7)]. An empty v gives an empty
        /// list, and a null v throws NullReferenceException at v.Count.
        /// </summary>
        public static List<Vector4> _001x(List<Vector2> v)
        {
            // Setting the capacity to v.Count means the Add calls below never reallocate. The
            // list's Count still starts at zero and grows with each Add.
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // Add appends in loop order, so output index i always comes from input index i.
                r.Add(new Vector4(0, 0, 1, v[i].x));
            }

            return r;
        }

        /// <summary>
        /// Gives the same values as the allocating overload, but writes them in place. A caller can
        /// reuse one list across calls, provided it already holds at least v.Count items.
        /// </summary>
        public static List<Vector4> _001x(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 0, 1, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Puts the input's y in w. For example, (2,5) gives (0,0,1,5), and x is discarded.
        /// </summary>
        public static List<Vector4> _001y(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 0, 1, v[i].y));
            }

            return r;
        }

        /// <summary>
        /// The in-place form of the y-into-w layout. Slot i is overwritten, and r's length is
        /// neither checked nor changed.
        /// </summary>
        public static List<Vector4> _001y(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 0, 1, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Puts x in z, with w fixed at 0. For example, (3,4) gives (0,0,3,0).
        /// </summary>
        public static List<Vector4> _00x0(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 0, v[i].x, 0));
            }

            return r;
        }

        /// <summary>
        /// Writes (0,0,x,0) into the existing slots. An empty v leaves r untouched and returns it
        /// unchanged.
        /// </summary>
        public static List<Vector4> _00x0(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 0, v[i].x, 0);
            }

            return r;
        }

        /// <summary>
        /// Puts x in z, with w fixed at 1. For example, (3,4) gives (0,0,3,1).
        /// </summary>
        public static List<Vector4> _00x1(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 0, v[i].x, 1));
            }

            return r;
        }

        /// <summary>
        /// The in-place form of (0,0,x,1). r must have at least v.Count items before the call.
        /// </summary>
        public static List<Vector4> _00x1(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 0, v[i].x, 1);
            }

            return r;
        }

        /// <summary>
        /// Copies x into both z and w. For example, (3,4) gives (0,0,3,3), and y is not used.
        /// </summary>
        public static List<Vector4> _00xx(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 0, v[i].x, v[i].x));
            }

            return r;
        }

        /// <summary>
        /// Indexes v twice per element. Each read returns the same copied Vector2, so z and w
        /// always match.
        /// </summary>
        public static List<Vector4> _00xx(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 0, v[i].x, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Carries the input pair unchanged into z and w. For example, (3,4) gives (0,0,3,4).
        /// </summary>
        public static List<Vector4> _00xy(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 0, v[i].x, v[i].y));
            }

            return r;
        }

        /// <summary>
        /// The in-place form of (0,0,x,y). Any items past v.Count stay as they were.
        /// </summary>
        public static List<Vector4> _00xy(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 0, v[i].x, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Puts y in z, with w fixed at 0. For example, (3,4) gives (0,0,4,0).
        /// </summary>
        public static List<Vector4> _00y0(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 0, v[i].y, 0));
            }

            return r;
        }

        public static List<Vector4> _00y0(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 0, v[i].y, 0);
            }

            return r;
        }

        /// <summary>
        /// Puts y in z, with w fixed at 1. For example, (3,4) gives (0,0,4,1).
        /// </summary>
        public static List<Vector4> _00y1(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 0, v[i].y, 1));
            }

            return r;
        }

        public static List<Vector4> _00y1(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 0, v[i].y, 1);
            }

            return r;
        }

        /// <summary>
        /// Swaps the pair as it places it. For example, (3,4) gives (0,0,4,3), with y in z and x in
        /// w.
        /// </summary>
        public static List<Vector4> _00yx(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 0, v[i].y, v[i].x));
            }

            return r;
        }

        /// <summary>
        /// Writes the swapped pair in place. r[i] gets (0,0,v[i].y,v[i].x).
        /// </summary>
        public static List<Vector4> _00yx(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 0, v[i].y, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Copies y into both z and w. For example, (3,4) gives (0,0,4,4).
        /// </summary>
        public static List<Vector4> _00yy(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 0, v[i].y, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _00yy(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 0, v[i].y, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Every output element is the constant (0,1,0,0). The input's values are never read, so
        /// only the length of v matters.
        /// </summary>
        public static List<Vector4> _0100(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 1, 0, 0));
            }

            return r;
        }

        /// <summary>
        /// Fills the first v.Count slots of r with (0,1,0,0), whatever they held before.
        /// </summary>
        public static List<Vector4> _0100(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, 0, 0);
            }

            return r;
        }

        /// <summary>
        /// Produces v.Count copies of (0,1,0,1). For example, a three-item input gives three
        /// identical vectors.
        /// </summary>
        public static List<Vector4> _0101(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 1, 0, 1));
            }

            return r;
        }

        public static List<Vector4> _0101(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, 0, 1);
            }

            return r;
        }

        /// <summary>
        /// Puts x in w after the constants 0, 1 and 0. For example, (3,4) gives (0,1,0,3).
        /// </summary>
        public static List<Vector4> _010x(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 1, 0, v[i].x));
            }

            return r;
        }

        public static List<Vector4> _010x(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, 0, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Puts y in w after the constants 0, 1 and 0. For example, (3,4) gives (0,1,0,4).
        /// </summary>
        public static List<Vector4> _010y(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 1, 0, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _010y(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, 0, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Another all-constant layout, (0,1,1,0). The contents of v are ignored and only its Count
        /// sets the output length.
        /// </summary>
        public static List<Vector4> _0110(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 1, 1, 0));
            }

            return r;
        }

        public static List<Vector4> _0110(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, 1, 0);
            }

            return r;
        }

        /// <summary>
        /// Produces v.Count copies of (0,1,1,1).
        /// </summary>
        public static List<Vector4> _0111(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 1, 1, 1));
            }

            return r;
        }

        public static List<Vector4> _0111(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, 1, 1);
            }

            return r;
        }

        /// <summary>
        /// Puts x in w after the constants 0, 1 and 1. For example, (3,4) gives (0,1,1,3).
        /// </summary>
        public static List<Vector4> _011x(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 1, 1, v[i].x));
            }

            return r;
        }

        public static List<Vector4> _011x(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, 1, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Puts y in w after the constants 0, 1 and 1. For example, (3,4) gives (0,1,1,4).
        /// </summary>
        public static List<Vector4> _011y(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 1, 1, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _011y(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, 1, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Puts x in z between the constants. For example, (3,4) gives (0,1,3,0).
        /// </summary>
        public static List<Vector4> _01x0(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 1, v[i].x, 0));
            }

            return r;
        }

        public static List<Vector4> _01x0(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].x, 0);
            }

            return r;
        }

        /// <summary>
        /// Puts x in z, with w fixed at 1. For example, (3,4) gives (0,1,3,1).
        /// </summary>
        public static List<Vector4> _01x1(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 1, v[i].x, 1));
            }

            return r;
        }

        public static List<Vector4> _01x1(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].x, 1);
            }

            return r;
        }

        /// <summary>
        /// Copies x into z and w after the fixed 0 and 1. For example, (3,4) gives (0,1,3,3).
        /// </summary>
        public static List<Vector4> _01xx(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 1, v[i].x, v[i].x));
            }

            return r;
        }

        public static List<Vector4> _01xx(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].x, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Places the unchanged pair in z and w after the fixed 0 and 1. For example, (3,4) gives
        /// (0,1,3,4).
        /// </summary>
        public static List<Vector4> _01xy(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 1, v[i].x, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _01xy(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].x, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Puts y in z, with w fixed at 0. For example, (3,4) gives (0,1,4,0).
        /// </summary>
        public static List<Vector4> _01y0(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 1, v[i].y, 0));
            }

            return r;
        }

        public static List<Vector4> _01y0(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, 0);
            }

            return r;
        }

        /// <summary>
        /// Puts y in z, with w fixed at 1. For example, (3,4) gives (0,1,4,1).
        /// </summary>
        public static List<Vector4> _01y1(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 1, v[i].y, 1));
            }

            return r;
        }

        public static List<Vector4> _01y1(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, 1);
            }

            return r;
        }

        /// <summary>
        /// Puts the swapped pair after 0 and 1. For example, (3,4) gives (0,1,4,3).
        /// </summary>
        public static List<Vector4> _01yx(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 1, v[i].y, v[i].x));
            }

            return r;
        }

        public static List<Vector4> _01yx(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Copies y into z and w. For example, (3,4) gives (0,1,4,4).
        /// </summary>
        public static List<Vector4> _01yy(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, 1, v[i].y, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _01yy(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Moves x into the y component and zeroes the rest. For example, (3,4) gives (0,3,0,0).
        /// </summary>
        public static List<Vector4> _0x00(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, v[i].x, 0, 0));
            }

            return r;
        }

        public static List<Vector4> _0x00(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, 0);
            }

            return r;
        }

        /// <summary>
        /// Puts x in y, with w fixed at 1. For example, (3,4) gives (0,3,0,1).
        /// </summary>
        public static List<Vector4> _0x01(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, v[i].x, 0, 1));
            }

            return r;
        }

        public static List<Vector4> _0x01(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, 1);
            }

            return r;
        }

        /// <summary>
        /// Repeats x in the y and w components, with 0 in x and z. For example, (3,4) gives
        /// (0,3,0,3).
        /// </summary>
        public static List<Vector4> _0x0x(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, v[i].x, 0, v[i].x));
            }

            return r;
        }

        public static List<Vector4> _0x0x(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Spreads the pair into the y and w components. For example, (3,4) gives (0,3,0,4).
        /// </summary>
        public static List<Vector4> _0x0y(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, v[i].x, 0, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _0x0y(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Puts x in y, then the constants 1 and 0. For example, (3,4) gives (0,3,1,0).
        /// </summary>
        public static List<Vector4> _0x10(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, v[i].x, 1, 0));
            }

            return r;
        }

        public static List<Vector4> _0x10(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, 0);
            }

            return r;
        }

        /// <summary>
        /// Puts x in y, then 1 in both z and w. For example, (3,4) gives (0,3,1,1).
        /// </summary>
        public static List<Vector4> _0x11(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, v[i].x, 1, 1));
            }

            return r;
        }

        public static List<Vector4> _0x11(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, 1);
            }

            return r;
        }

        /// <summary>
        /// Puts x in y and w, with 1 in z. For example, (3,4) gives (0,3,1,3).
        /// </summary>
        public static List<Vector4> _0x1x(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, v[i].x, 1, v[i].x));
            }

            return r;
        }

        public static List<Vector4> _0x1x(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Puts x in y, 1 in z and the input's y in w. For example, (3,4) gives (0,3,1,4).
        /// </summary>
        public static List<Vector4> _0x1y(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, v[i].x, 1, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _0x1y(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Copies x into the y and z components, with w at 0. For example, (3,4) gives (0,3,3,0).
        /// </summary>
        public static List<Vector4> _0xx0(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, v[i].x, v[i].x, 0));
            }

            return r;
        }

        public static List<Vector4> _0xx0(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].x, 0);
            }

            return r;
        }

        /// <summary>
        /// Copies x into y and z, with w at 1. For example, (3,4) gives (0,3,3,1).
        /// </summary>
        public static List<Vector4> _0xx1(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, v[i].x, v[i].x, 1));
            }

            return r;
        }

        public static List<Vector4> _0xx1(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].x, 1);
            }

            return r;
        }

        /// <summary>
        /// Fills all three non-zero components with x. For example, (3,4) gives (0,3,3,3), and the
        /// input's y is dropped.
        /// </summary>
        public static List<Vector4> _0xxx(List<Vector2> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, v[i].x, v[i].x, v[i].x));
            }

            return r;
        }

        /// <summary>
        /// The in-place form of (0,x,x,x). An r shorter than v throws after the earlier slots are
        /// already updated.
        /// </summary>
        public static List<Vector4> _0xxx(List<Vector2> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].x, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Puts x in y and z and the input's y in w. For example, (3,4) gives (0,3,3,4), and an
        /// empty input gives an empty list.
        /// </summary>
        public static List<Vector4> _0xxy(List<Vector2> v)
        {
            // The list is pre-sized to the input length, so filling it never triggers a resize.
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(0, v[i].x, v[i].x, v[i].y));
            }

            return r;
        }
    }
}
