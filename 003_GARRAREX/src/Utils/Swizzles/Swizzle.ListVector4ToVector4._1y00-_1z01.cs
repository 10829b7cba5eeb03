/*
 * Builds lists of Vector4 in which each element is rebuilt from the matching element of the source
 * list. The first component is always the constant 1, and the other three are a constant 0 or 1 or
 * a chosen source component, in the order the method name spells after its leading digit. Most
 * patterns come in two forms: one allocates a new list with capacity v.Count and appends to it,
 * the other overwrites the first v.Count slots of a list r supplied by the caller and returns that
 * same list. The methods hold no shared state, so they can be called in any order. Output element
 * i reads only input element i, so passing the same list as both v and r rewrites it in place
 * without disturbing elements not yet read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Writes (1, y, 0, 0) for each element, so (2,3,4,5) becomes (1,3,0,0). r must already
        /// hold at least v.Count elements, because the List indexer cannot grow a list. A shorter r
        /// throws ArgumentOutOfRangeException partway through, and the slots before that point are
        /// already overwritten.
        /// </summary>
        public static List<Vector4> _1y00(List<Vector4> v, ref List<Vector4> r)
        {
            // The loop bound comes from v, not r, so slots of r past v.Count keep their old
            // values, and an empty v leaves r untouched.
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, 0f, 0f);
            
            // The same reference that came in is handed back, so the call can be used as an
            // expression. r is never reassigned here even though it is passed by ref.
            return r;
        }
        
        /// <summary>
        /// Allocating form: (2,3,4,5) becomes (1,3,0,1). An empty input yields a new empty list
        /// rather than null.
        /// </summary>
        public static List<Vector4> _1y01(List<Vector4> v)
        {
            // Setting the capacity to v.Count up front means the Add calls below never need to
            // enlarge the backing array.
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, 0f, 1f));
            
            return result;
        }
        
        /// <summary>
        /// Gives the same values as the allocating _1y01 but stores them into r, which may be the
        /// same list as v.
        /// </summary>
        public static List<Vector4> _1y01(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, 0f, 1f);
            
            return r;
        }
        
        /// <summary>
        /// The fourth slot takes the source x, so (2,3,4,5) becomes (1,3,0,2).
        /// </summary>
        public static List<Vector4> _1y0x(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, 0f, v[i].x));
            
            return result;
        }
        
        /// <summary>
        /// Each r[i] is assigned a new Vector4 whose arguments are all read from v[i] before the
        /// store, which is why aliasing v and r is harmless here.
        /// </summary>
        public static List<Vector4> _1y0x(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, 0f, v[i].x);
            
            return r;
        }
        
        /// <summary>
        /// The source y appears twice, in the second and fourth slots: (2,3,4,5) becomes (1,3,0,3).
        /// </summary>
        public static List<Vector4> _1y0y(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, 0f, v[i].y));
            
            return result;
        }
        
        public static List<Vector4> _1y0y(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, 0f, v[i].y);
            
            return r;
        }
        
        /// <summary>
        /// The fourth slot takes z: (2,3,4,5) becomes (1,3,0,4).
        /// </summary>
        public static List<Vector4> _1y0z(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, 0f, v[i].z));
            
            return result;
        }
        
        public static List<Vector4> _1y0z(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, 0f, v[i].z);
            
            return r;
        }
        
        /// <summary>
        /// The fourth slot takes w: (2,3,4,5) becomes (1,3,0,5).
        /// </summary>
        public static List<Vector4> _1y0w(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, 0f, v[i].w));
            
            return result;
        }
        
        /// <summary>
        /// In-place form of _1y0w. If r is shorter than v, the exception comes from the indexer
        /// only when the loop reaches the first missing slot.
        /// </summary>
        public static List<Vector4> _1y0w(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, 0f, v[i].w);
            
            return r;
        }
        
        /// <summary>
        /// The third slot becomes the constant 1 instead of 0: (2,3,4,5) becomes (1,3,1,0).
        /// </summary>
        public static List<Vector4> _1y10(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, 1f, 0f));
            
            return result;
        }
        
        public static List<Vector4> _1y10(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, 1f, 0f);
            
            return r;
        }
        
        /// <summary>
        /// Only the source y survives, between three constant ones: (2,3,4,5) becomes (1,3,1,1).
        /// </summary>
        public static List<Vector4> _1y11(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, 1f, 1f));
            
            return result;
        }
        
        public static List<Vector4> _1y11(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, 1f, 1f);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,1,2): the constants fill the first and third slots, and x moves
        /// to the fourth.
        /// </summary>
        public static List<Vector4> _1y1x(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, 1f, v[i].x));
            
            return result;
        }
        
        public static List<Vector4> _1y1x(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, 1f, v[i].x);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,1,3), with y copied into both the second and fourth slots.
        /// </summary>
        public static List<Vector4> _1y1y(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, 1f, v[i].y));
            
            return result;
        }
        
        public static List<Vector4> _1y1y(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, 1f, v[i].y);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,1,4).
        /// </summary>
        public static List<Vector4> _1y1z(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, 1f, v[i].z));
            
            return result;
        }
        
        public static List<Vector4> _1y1z(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, 1f, v[i].z);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,1,5). The z of the source is dropped entirely.
        /// </summary>
        public static List<Vector4> _1y1w(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, 1f, v[i].w));
            
            return result;
        }
        
        public static List<Vector4> _1y1w(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, 1f, v[i].w);
            
            return r;
        }
        
        /// <summary>
        /// The third slot now takes a source component, x, so (2,3,4,5) becomes (1,3,2,0).
        /// </summary>
        public static List<Vector4> _1yx0(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].x, 0f));
            
            return result;
        }
        
        public static List<Vector4> _1yx0(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].x, 0f);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,2,1).
        /// </summary>
        public static List<Vector4> _1yx1(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].x, 1f));
            
            return result;
        }
        
        public static List<Vector4> _1yx1(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].x, 1f);
            
            return r;
        }
        
        /// <summary>
        /// x fills both the third and fourth slots: (2,3,4,5) becomes (1,3,2,2).
        /// </summary>
        public static List<Vector4> _1yxx(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].x, v[i].x));
            
            return result;
        }
        
        public static List<Vector4> _1yxx(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].x, v[i].x);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,2,3). x and y alternate after the leading 1.
        /// </summary>
        public static List<Vector4> _1yxy(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].x, v[i].y));
            
            return result;
        }
        
        public static List<Vector4> _1yxy(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].x, v[i].y);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,2,4): x and y trade places and w is dropped.
        /// </summary>
        public static List<Vector4> _1yxz(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].x, v[i].z));
            
            return result;
        }
        
        public static List<Vector4> _1yxz(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].x, v[i].z);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,2,5). Only z is lost, and x and y trade places.
        /// </summary>
        public static List<Vector4> _1yxw(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].x, v[i].w));
            
            return result;
        }
        
        public static List<Vector4> _1yxw(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].x, v[i].w);
            
            return r;
        }
        
        /// <summary>
        /// y is copied into the second and third slots: (2,3,4,5) becomes (1,3,3,0).
        /// </summary>
        public static List<Vector4> _1yy0(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].y, 0f));
            
            return result;
        }
        
        public static List<Vector4> _1yy0(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].y, 0f);
            
            return r;
        }
        
        public static List<Vector4> _1yy1(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].y, 1f));
            
            return result;
        }
        
        public static List<Vector4> _1yy1(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].y, 1f);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,3,2).
        /// </summary>
        public static List<Vector4> _1yyx(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].y, v[i].x));
            
            return result;
        }
        
        public static List<Vector4> _1yyx(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].y, v[i].x);
            
            return r;
        }
        
        /// <summary>
        /// Every slot after the leading 1 holds the source y: (2,3,4,5) becomes (1,3,3,3).
        /// </summary>
        public static List<Vector4> _1yyy(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].y, v[i].y));
            
            return result;
        }
        
        public static List<Vector4> _1yyy(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].y, v[i].y);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,3,4).
        /// </summary>
        public static List<Vector4> _1yyz(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].y, v[i].z));
            
            return result;
        }
        
        public static List<Vector4> _1yyz(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].y, v[i].z);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,3,5).
        /// </summary>
        public static List<Vector4> _1yyw(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].y, v[i].w));
            
            return result;
        }
        
        public static List<Vector4> _1yyw(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].y, v[i].w);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,4,0): y and z keep their order but shift up after the constant 1.
        /// </summary>
        public static List<Vector4> _1yz0(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].z, 0f));
            
            return result;
        }
        
        public static List<Vector4> _1yz0(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].z, 0f);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,4,1).
        /// </summary>
        public static List<Vector4> _1yz1(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].z, 1f));
            
            return result;
        }
        
        public static List<Vector4> _1yz1(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].z, 1f);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,4,2): all three of x, y and z are kept but rotated.
        /// </summary>
        public static List<Vector4> _1yzx(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].z, v[i].x));
            
            return result;
        }
        
        public static List<Vector4> _1yzx(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].z, v[i].x);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,4,3).
        /// </summary>
        public static List<Vector4> _1yzy(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].z, v[i].y));
            
            return result;
        }
        
        public static List<Vector4> _1yzy(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].z, v[i].y);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,4,4).
        /// </summary>
        public static List<Vector4> _1yzz(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].z, v[i].z));
            
            return result;
        }
        
        public static List<Vector4> _1yzz(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].z, v[i].z);
            
            return r;
        }
        
        /// <summary>
        /// Only x is replaced: (2,3,4,5) becomes (1,3,4,5). This keeps y, z and w in their own
        /// slots and forces the first component to 1.
        /// </summary>
        public static List<Vector4> _1yzw(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].z, v[i].w));
            
            return result;
        }
        
        /// <summary>
        /// In-place form of _1yzw. With v and r the same list, only each element's x is overwritten
        /// with 1.
        /// </summary>
        public static List<Vector4> _1yzw(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].z, v[i].w);
            
            return r;
        }
        
        /// <summary>
        /// w moves into the third slot: (2,3,4,5) becomes (1,3,5,0).
        /// </summary>
        public static List<Vector4> _1yw0(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].w, 0f));
            
            return result;
        }
        
        public static List<Vector4> _1yw0(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].w, 0f);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,5,1).
        /// </summary>
        public static List<Vector4> _1yw1(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].w, 1f));
            
            return result;
        }
        
        public static List<Vector4> _1yw1(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].w, 1f);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,5,2).
        /// </summary>
        public static List<Vector4> _1ywx(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].w, v[i].x));
            
            return result;
        }
        
        public static List<Vector4> _1ywx(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].w, v[i].x);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,5,3).
        /// </summary>
        public static List<Vector4> _1ywy(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].w, v[i].y));
            
            return result;
        }
        
        public static List<Vector4> _1ywy(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].w, v[i].y);
            
            return r;
        }
        
        /// <summary>
        /// w and z come out in reverse order: (2,3,4,5) becomes (1,3,5,4).
        /// </summary>
        public static List<Vector4> _1ywz(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].w, v[i].z));
            
            return result;
        }
        
        public static List<Vector4> _1ywz(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].w, v[i].z);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,3,5,5).
        /// </summary>
        public static List<Vector4> _1yww(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].y, v[i].w, v[i].w));
            
            return result;
        }
        
        public static List<Vector4> _1yww(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].y, v[i].w, v[i].w);
            
            return r;
        }
        
        /// <summary>
        /// The second slot now takes z instead of y: (2,3,4,5) becomes (1,4,0,0).
        /// </summary>
        public static List<Vector4> _1z00(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].z, 0f, 0f));
            
            return result;
        }
        
        /// <summary>
        /// In-place form of _1z00. A null r throws as soon as the loop writes its first element,
        /// but an empty v returns before r is touched.
        /// </summary>
        public static List<Vector4> _1z00(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].z, 0f, 0f);
            
            return r;
        }
        
        /// <summary>
        /// (2,3,4,5) becomes (1,4,0,1).
        /// </summary>
        public static List<Vector4> _1z01(List<Vector4> v)
        {
            var result = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++)
                result.Add(new Vector4(1f, v[i].z, 0f, 1f));
            
            return result;
        }
        
        /// <summary>
        /// Writes (1, z, 0, 1) into r. As with the other in-place forms, r must already hold at
        /// least v.Count elements, and its later slots keep their old values.
        /// </summary>
        public static List<Vector4> _1z01(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++)
                r[i] = new Vector4(1f, v[i].z, 0f, 1f);
            
            return r;
        }
    }
}
