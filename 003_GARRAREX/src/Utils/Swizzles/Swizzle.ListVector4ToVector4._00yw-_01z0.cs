/*
 * Builds per-element rearrangements of lists of Unity Vector4 values. Each method maps element i
 * of the input to a new Vector4 whose components are the constants 0 or 1, or copies of the
 * input's x, y, z or w, in the order spelled after the underscore in its name. Every mapping comes
 * in two forms: one allocates and returns a new list with the same count, and the other overwrites
 * the first v.Count slots of a list the caller supplies and returns that same list. The methods
 * share no state and can be called in any order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Returns (0, 0, y, w) for each element, so (1, 2, 3, 4) becomes (0, 0, 2, 4). A null v
        /// throws at v.Count, and an empty v yields an empty list.
        /// </summary>
        public static List<Vector4> _00yw (List<Vector4> v)
        {
            // Reserving v.Count slots up front lets every Add below fill existing capacity without
            // regrowing the backing array. The list's Count still starts at zero and grows as the
            // loop adds.
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,0f,v[i].y,v[i].w));
            return r;
        }
        
        /// <summary>
        /// Writes into an existing list instead of allocating. r must already hold at least v.Count
        /// elements, because the indexer setter never grows a list and throws
        /// ArgumentOutOfRangeException at or past Count. Slots from v.Count onward keep their old
        /// values.
        /// </summary>
        public static List<Vector4> _00yw(List<Vector4> v, ref List<Vector4> r)
        {
            // Passing one list as both v and r rewrites it in place, because each step reads only
            // element i before it assigns element i.
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,0f,v[i].y,v[i].w);
            // r is never reassigned, so the caller's variable still points at the same list that
            // is returned here. That lets the call be chained or assigned.
            return r;
        }
        
        /// <summary>
        /// Keeps only z and places it third, between zeros, so (5, 6, 7, 8) becomes (0, 0, 7, 0).
        /// </summary>
        public static List<Vector4> _00z0 (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,0f,v[i].z,0f));
            return r;
        }
        
        /// <summary>
        /// Follows the same rules as the in-place _00yw: r needs at least v.Count entries, and
        /// entries past that are left alone.
        /// </summary>
        public static List<Vector4> _00z0(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,0f,v[i].z,0f);
            return r;
        }
        
        /// <summary>
        /// z goes in the third slot and w is fixed at 1, so (5, 6, 7, 8) becomes (0, 0, 7, 1).
        /// </summary>
        public static List<Vector4> _00z1 (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,0f,v[i].z,1f));
            return r;
        }
        
        public static List<Vector4> _00z1(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,0f,v[i].z,1f);
            return r;
        }
        
        /// <summary>
        /// x moves from the first position to the last, so (5, 6, 7, 8) becomes (0, 0, 7, 5).
        /// </summary>
        public static List<Vector4> _00zx (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,0f,v[i].z,v[i].x));
            return r;
        }
        
        /// <summary>
        /// Element i of r gets the z and x of element i of v, so an r that is shorter than v throws
        /// partway through. Any slots written before the throw stay changed.
        /// </summary>
        public static List<Vector4> _00zx(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,0f,v[i].z,v[i].x);
            return r;
        }
        
        /// <summary>
        /// z goes third and y fourth, so (5, 6, 7, 8) becomes (0, 0, 7, 6).
        /// </summary>
        public static List<Vector4> _00zy (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,0f,v[i].z,v[i].y));
            return r;
        }
        
        public static List<Vector4> _00zy(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,0f,v[i].z,v[i].y);
            return r;
        }
        
        /// <summary>
        /// z is copied into both of the last two components, so (5, 6, 7, 8) becomes (0, 0, 7, 7).
        /// </summary>
        public static List<Vector4> _00zz (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,0f,v[i].z,v[i].z));
            return r;
        }
        
        public static List<Vector4> _00zz(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,0f,v[i].z,v[i].z);
            return r;
        }
        
        /// <summary>
        /// Keeps the input's last two components where they are and zeroes x and y, so (5, 6, 7, 8)
        /// becomes (0, 0, 7, 8).
        /// </summary>
        public static List<Vector4> _00zw (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,0f,v[i].z,v[i].w));
            return r;
        }
        
        /// <summary>
        /// When v and r are the same list, this only clears x and y of each of the first v.Count
        /// elements.
        /// </summary>
        public static List<Vector4> _00zw(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,0f,v[i].z,v[i].w);
            return r;
        }
        
        /// <summary>
        /// w moves into the third slot and the fourth is zero, so (5, 6, 7, 8) becomes (0, 0, 8,
        /// 0).
        /// </summary>
        public static List<Vector4> _00w0 (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,0f,v[i].w,0f));
            return r;
        }
        
        public static List<Vector4> _00w0(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,0f,v[i].w,0f);
            return r;
        }
        
        /// <summary>
        /// w goes third and the fourth is fixed at 1, so (5, 6, 7, 8) becomes (0, 0, 8, 1).
        /// </summary>
        public static List<Vector4> _00w1 (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,0f,v[i].w,1f));
            return r;
        }
        
        public static List<Vector4> _00w1(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,0f,v[i].w,1f);
            return r;
        }
        
        /// <summary>
        /// w goes third and x fourth, so (5, 6, 7, 8) becomes (0, 0, 8, 5).
        /// </summary>
        public static List<Vector4> _00wx (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,0f,v[i].w,v[i].x));
            return r;
        }
        
        public static List<Vector4> _00wx(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,0f,v[i].w,v[i].x);
            return r;
        }
        
        /// <summary>
        /// w goes third and y fourth, so (5, 6, 7, 8) becomes (0, 0, 8, 6).
        /// </summary>
        public static List<Vector4> _00wy (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,0f,v[i].w,v[i].y));
            return r;
        }
        
        /// <summary>
        /// Both components are read from v[i] before r[i] is assigned, so using the same list for v
        /// and r still gives (0, 0, w, y).
        /// </summary>
        public static List<Vector4> _00wy(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,0f,v[i].w,v[i].y);
            return r;
        }
        
        /// <summary>
        /// Swaps the input's last two components and zeroes the first two, so (5, 6, 7, 8) becomes
        /// (0, 0, 8, 7).
        /// </summary>
        public static List<Vector4> _00wz (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,0f,v[i].w,v[i].z));
            return r;
        }
        
        public static List<Vector4> _00wz(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,0f,v[i].w,v[i].z);
            return r;
        }
        
        /// <summary>
        /// w fills both of the last two components, so (5, 6, 7, 8) becomes (0, 0, 8, 8).
        /// </summary>
        public static List<Vector4> _00ww (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,0f,v[i].w,v[i].w));
            return r;
        }
        
        public static List<Vector4> _00ww(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,0f,v[i].w,v[i].w);
            return r;
        }
        
        /// <summary>
        /// Reads no component of the input, so only v.Count matters. The result is v.Count copies
        /// of (0, 1, 0, 0) whatever the elements hold, and an empty input still gives an empty
        /// list.
        /// </summary>
        public static List<Vector4> _0100 (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,0f,0f));
            return r;
        }
        
        /// <summary>
        /// Element values in v are never read here, but r must still be at least v.Count long, or
        /// the indexer throws.
        /// </summary>
        public static List<Vector4> _0100(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,0f,0f);
            return r;
        }
        
        /// <summary>
        /// Gives a constant (0, 1, 0, 1) per element, with the length taken from v.
        /// </summary>
        public static List<Vector4> _0101 (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,0f,1f));
            return r;
        }
        
        public static List<Vector4> _0101(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,0f,1f);
            return r;
        }
        
        /// <summary>
        /// x goes in the last slot after the fixed 0, 1, 0, so (5, 6, 7, 8) becomes (0, 1, 0, 5).
        /// </summary>
        public static List<Vector4> _010x (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,0f,v[i].x));
            return r;
        }
        
        public static List<Vector4> _010x(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,0f,v[i].x);
            return r;
        }
        
        /// <summary>
        /// y goes in the last slot, so (5, 6, 7, 8) becomes (0, 1, 0, 6).
        /// </summary>
        public static List<Vector4> _010y (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,0f,v[i].y));
            return r;
        }
        
        public static List<Vector4> _010y(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,0f,v[i].y);
            return r;
        }
        
        /// <summary>
        /// z goes in the last slot, so (5, 6, 7, 8) becomes (0, 1, 0, 7).
        /// </summary>
        public static List<Vector4> _010z (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,0f,v[i].z));
            return r;
        }
        
        public static List<Vector4> _010z(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,0f,v[i].z);
            return r;
        }
        
        /// <summary>
        /// Keeps w in its own position and replaces the rest with 0, 1, 0, so (5, 6, 7, 8) becomes
        /// (0, 1, 0, 8).
        /// </summary>
        public static List<Vector4> _010w (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,0f,v[i].w));
            return r;
        }
        
        /// <summary>
        /// With v and r as one list, each element's w survives and its x, y and z are overwritten
        /// with 0, 1 and 0.
        /// </summary>
        public static List<Vector4> _010w(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,0f,v[i].w);
            return r;
        }
        
        /// <summary>
        /// Gives a constant (0, 1, 1, 0) per element, independent of the element values.
        /// </summary>
        public static List<Vector4> _0110 (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,1f,0f));
            return r;
        }
        
        public static List<Vector4> _0110(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,1f,0f);
            return r;
        }
        
        /// <summary>
        /// Gives a constant (0, 1, 1, 1) per element, so only the x component is zero.
        /// </summary>
        public static List<Vector4> _0111 (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,1f,1f));
            return r;
        }
        
        public static List<Vector4> _0111(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,1f,1f);
            return r;
        }
        
        /// <summary>
        /// x goes in the last slot, so (5, 6, 7, 8) becomes (0, 1, 1, 5).
        /// </summary>
        public static List<Vector4> _011x (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,1f,v[i].x));
            return r;
        }
        
        public static List<Vector4> _011x(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,1f,v[i].x);
            return r;
        }
        
        /// <summary>
        /// y goes in the last slot, so (5, 6, 7, 8) becomes (0, 1, 1, 6).
        /// </summary>
        public static List<Vector4> _011y (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,1f,v[i].y));
            return r;
        }
        
        public static List<Vector4> _011y(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,1f,v[i].y);
            return r;
        }
        
        /// <summary>
        /// z goes in the last slot, so (5, 6, 7, 8) becomes (0, 1, 1, 7).
        /// </summary>
        public static List<Vector4> _011z (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,1f,v[i].z));
            return r;
        }
        
        public static List<Vector4> _011z(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,1f,v[i].z);
            return r;
        }
        
        /// <summary>
        /// Keeps w and sets the first three components to 0, 1 and 1, so (5, 6, 7, 8) becomes (0,
        /// 1, 1, 8).
        /// </summary>
        public static List<Vector4> _011w (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,1f,v[i].w));
            return r;
        }
        
        /// <summary>
        /// If r is longer than v, only the first v.Count entries change and the tail of r is
        /// returned as it was.
        /// </summary>
        public static List<Vector4> _011w(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,1f,v[i].w);
            return r;
        }
        
        /// <summary>
        /// x goes third and the fourth is zero, so (5, 6, 7, 8) becomes (0, 1, 5, 0).
        /// </summary>
        public static List<Vector4> _01x0 (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,v[i].x,0f));
            return r;
        }
        
        public static List<Vector4> _01x0(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,v[i].x,0f);
            return r;
        }
        
        /// <summary>
        /// x goes third and the fourth is 1, so (5, 6, 7, 8) becomes (0, 1, 5, 1).
        /// </summary>
        public static List<Vector4> _01x1 (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,v[i].x,1f));
            return r;
        }
        
        public static List<Vector4> _01x1(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,v[i].x,1f);
            return r;
        }
        
        /// <summary>
        /// x is copied into both of the last two components, so (5, 6, 7, 8) becomes (0, 1, 5, 5).
        /// </summary>
        public static List<Vector4> _01xx (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,v[i].x,v[i].x));
            return r;
        }
        
        public static List<Vector4> _01xx(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,v[i].x,v[i].x);
            return r;
        }
        
        /// <summary>
        /// x and y move into the last two slots in their original order, so (5, 6, 7, 8) becomes
        /// (0, 1, 5, 6).
        /// </summary>
        public static List<Vector4> _01xy (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,v[i].x,v[i].y));
            return r;
        }
        
        public static List<Vector4> _01xy(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,v[i].x,v[i].y);
            return r;
        }
        
        /// <summary>
        /// x goes third and z fourth, so (5, 6, 7, 8) becomes (0, 1, 5, 7).
        /// </summary>
        public static List<Vector4> _01xz (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,v[i].x,v[i].z));
            return r;
        }
        
        public static List<Vector4> _01xz(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,v[i].x,v[i].z);
            return r;
        }
        
        /// <summary>
        /// x goes third and w stays fourth, so (5, 6, 7, 8) becomes (0, 1, 5, 8).
        /// </summary>
        public static List<Vector4> _01xw (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,v[i].x,v[i].w));
            return r;
        }
        
        /// <summary>
        /// Using the same list for v and r works here too, because x and w are both read before
        /// element i is replaced.
        /// </summary>
        public static List<Vector4> _01xw(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,v[i].x,v[i].w);
            return r;
        }
        
        /// <summary>
        /// y goes third and the fourth is zero, so (5, 6, 7, 8) becomes (0, 1, 6, 0).
        /// </summary>
        public static List<Vector4> _01y0 (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,v[i].y,0f));
            return r;
        }
        
        public static List<Vector4> _01y0(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,v[i].y,0f);
            return r;
        }
        
        /// <summary>
        /// y goes third and the fourth is 1, so (5, 6, 7, 8) becomes (0, 1, 6, 1).
        /// </summary>
        public static List<Vector4> _01y1 (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,v[i].y,1f));
            return r;
        }
        
        public static List<Vector4> _01y1(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,v[i].y,1f);
            return r;
        }
        
        /// <summary>
        /// y goes third and x fourth, reversing the input's first two components, so (5, 6, 7, 8)
        /// becomes (0, 1, 6, 5).
        /// </summary>
        public static List<Vector4> _01yx (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,v[i].y,v[i].x));
            return r;
        }
        
        public static List<Vector4> _01yx(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,v[i].y,v[i].x);
            return r;
        }
        
        /// <summary>
        /// y is copied into both of the last two components, so (5, 6, 7, 8) becomes (0, 1, 6, 6).
        /// </summary>
        public static List<Vector4> _01yy (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,v[i].y,v[i].y));
            return r;
        }
        
        public static List<Vector4> _01yy(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,v[i].y,v[i].y);
            return r;
        }
        
        /// <summary>
        /// y and z shift one slot to the right, so (5, 6, 7, 8) becomes (0, 1, 6, 7).
        /// </summary>
        public static List<Vector4> _01yz (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,v[i].y,v[i].z));
            return r;
        }
        
        public static List<Vector4> _01yz(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,v[i].y,v[i].z);
            return r;
        }
        
        /// <summary>
        /// y goes third and w stays fourth, so (5, 6, 7, 8) becomes (0, 1, 6, 8).
        /// </summary>
        public static List<Vector4> _01yw (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,v[i].y,v[i].w));
            return r;
        }
        
        /// <summary>
        /// The returned reference is the same r the caller passed, so the caller's r and the return
        /// value can be used interchangeably.
        /// </summary>
        public static List<Vector4> _01yw(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,v[i].y,v[i].w);
            return r;
        }
        
        /// <summary>
        /// z goes third and the fourth is zero, so (5, 6, 7, 8) becomes (0, 1, 7, 0).
        /// </summary>
        public static List<Vector4> _01z0 (List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                r.Add(new Vector4(0f,1f,v[i].z,0f));
            return r;
        }
        
        /// <summary>
        /// Like every in-place overload here, it throws if r holds fewer than v.Count elements, and
        /// it keeps any entries past v.Count.
        /// </summary>
        public static List<Vector4> _01z0(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(0f,1f,v[i].z,0f);
            return r;
        }
    }
}
