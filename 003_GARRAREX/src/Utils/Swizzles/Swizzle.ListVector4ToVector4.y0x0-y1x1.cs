/*
 * Builds new Vector4 values from each element of a list of Vector4, picking every output component
 * in the order of the method name's four characters: a letter copies that component of the source
 * element, and a digit writes that constant. Every method here starts its output with the source
 * y. Each allocating overload returns a new list with one output per input, in the same order, and
 * leaves the input list untouched. Each overload taking ref r instead overwrites the first v.Count
 * slots of a list the caller has already filled. No state is kept between calls, so the methods
 * can be called in any order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Worked example: the input (1,2,3,4) becomes (2,0,1,0), because y goes first, then 0,
        /// then x, then 0. A null v throws NullReferenceException at v.Count before any list is
        /// created. An empty v gives a new empty list, never null.
        /// </summary>
        public static List<Vector4> y0x0(List<Vector4> v)
        {
            // The capacity is set to v.Count so the Adds below never regrow the backing array.
            // Count still starts at 0, so the loop has to Add; assigning r[i] here would throw
            // ArgumentOutOfRangeException.
            var r = new List<Vector4>(v.Count);
            // Reading v[i] from a List<Vector4> yields a struct copy, so the output elements share
            // nothing with v, and later edits to r never reach the input.
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].x, 0));
            return r;
        }

        /// <summary>
        /// The caller must pass an r that already holds at least v.Count elements, because
        /// assigning through the List indexer never grows the list. Slots past v.Count keep their
        /// old values. r is never reassigned, so the ref only passes the caller's own list through.
        /// If v is empty, the loop never runs and r comes back untouched, even when it is null.
        /// </summary>
        public static List<Vector4> y0x0(List<Vector4> v, ref List<Vector4> r)
        {
            // v and r may be the same list. All the constructor arguments are read from v[i]
            // before r[i] is stored, and no later pass reads index i again, so the swizzle then
            // works in place. If r is shorter than v, the first index past its end throws
            // ArgumentOutOfRangeException, and the slots before that index have already been
            // overwritten.
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].x, 0);
            // Returns the same list object the caller passed, so a call can be chained or used as
            // an expression.
            return r;
        }

        public static List<Vector4> y0x1(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].x, 1));
            return r;
        }

        /// <summary>
        /// Follows the same contract as the ref overload of y0x0: r is pre-sized, and it is
        /// overwritten in place from index 0 up to v.Count - 1. Here (1,2,3,4) becomes (2,0,1,1).
        /// </summary>
        public static List<Vector4> y0x1(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].x, 1);
            return r;
        }

        /// <summary>
        /// A source component may appear more than once. Here x fills both z and w, so (1,2,3,4)
        /// becomes (2,0,1,1).
        /// </summary>
        public static List<Vector4> y0xx(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].x, v[i].x));
            return r;
        }

        public static List<Vector4> y0xx(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].x, v[i].x);
            return r;
        }

        public static List<Vector4> y0xy(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].x, v[i].y));
            return r;
        }

        public static List<Vector4> y0xy(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].x, v[i].y);
            return r;
        }

        /// <summary>
        /// The last two characters pull x and then z, so (1,2,3,4) becomes (2,0,1,3). The fourth
        /// output component, not the third, gets the source z.
        /// </summary>
        public static List<Vector4> y0xz(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].x, v[i].z));
            return r;
        }

        public static List<Vector4> y0xz(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].x, v[i].z);
            return r;
        }

        public static List<Vector4> y0xw(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].x, v[i].w));
            return r;
        }

        public static List<Vector4> y0xw(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].x, v[i].w);
            return r;
        }

        /// <summary>
        /// y is copied twice and x, z and w are never read, so the result depends only on the
        /// source y: (1,2,3,4) becomes (2,0,2,0).
        /// </summary>
        public static List<Vector4> y0y0(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].y, 0));
            return r;
        }

        public static List<Vector4> y0y0(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].y, 0);
            return r;
        }

        public static List<Vector4> y0y1(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].y, 1));
            return r;
        }

        public static List<Vector4> y0y1(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].y, 1);
            return r;
        }

        public static List<Vector4> y0yx(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].y, v[i].x));
            return r;
        }

        public static List<Vector4> y0yx(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].y, v[i].x);
            return r;
        }

        public static List<Vector4> y0yy(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].y, v[i].y));
            return r;
        }

        public static List<Vector4> y0yy(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].y, v[i].y);
            return r;
        }

        public static List<Vector4> y0yz(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].y, v[i].z));
            return r;
        }

        public static List<Vector4> y0yz(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].y, v[i].z);
            return r;
        }

        public static List<Vector4> y0yw(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].y, v[i].w));
            return r;
        }

        public static List<Vector4> y0yw(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].y, v[i].w);
            return r;
        }

        /// <summary>
        /// The third output component takes the source z: (1,2,3,4) becomes (2,0,3,0).
        /// </summary>
        public static List<Vector4> y0z0(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].z, 0));
            return r;
        }

        public static List<Vector4> y0z0(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].z, 0);
            return r;
        }

        public static List<Vector4> y0z1(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].z, 1));
            return r;
        }

        public static List<Vector4> y0z1(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].z, 1);
            return r;
        }

        public static List<Vector4> y0zx(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].z, v[i].x));
            return r;
        }

        public static List<Vector4> y0zx(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].z, v[i].x);
            return r;
        }

        public static List<Vector4> y0zy(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].z, v[i].y));
            return r;
        }

        public static List<Vector4> y0zy(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].z, v[i].y);
            return r;
        }

        public static List<Vector4> y0zz(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].z, v[i].z));
            return r;
        }

        public static List<Vector4> y0zz(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].z, v[i].z);
            return r;
        }

        public static List<Vector4> y0zw(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].z, v[i].w));
            return r;
        }

        public static List<Vector4> y0zw(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].z, v[i].w);
            return r;
        }

        /// <summary>
        /// The third output component takes the source w: (1,2,3,4) becomes (2,0,4,0).
        /// </summary>
        public static List<Vector4> y0w0(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].w, 0));
            return r;
        }

        public static List<Vector4> y0w0(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].w, 0);
            return r;
        }

        public static List<Vector4> y0w1(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].w, 1));
            return r;
        }

        public static List<Vector4> y0w1(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].w, 1);
            return r;
        }

        public static List<Vector4> y0wx(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].w, v[i].x));
            return r;
        }

        public static List<Vector4> y0wx(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].w, v[i].x);
            return r;
        }

        public static List<Vector4> y0wy(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].w, v[i].y));
            return r;
        }

        public static List<Vector4> y0wy(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].w, v[i].y);
            return r;
        }

        public static List<Vector4> y0wz(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].w, v[i].z));
            return r;
        }

        public static List<Vector4> y0wz(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].w, v[i].z);
            return r;
        }

        public static List<Vector4> y0ww(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 0, v[i].w, v[i].w));
            return r;
        }

        public static List<Vector4> y0ww(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 0, v[i].w, v[i].w);
            return r;
        }

        /// <summary>
        /// This begins the patterns whose second component is the constant 1 rather than 0. Only y
        /// is read, so (1,2,3,4) and (9,2,7,7) both become (2,1,0,0).
        /// </summary>
        public static List<Vector4> y100(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 1, 0, 0));
            return r;
        }

        public static List<Vector4> y100(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 1, 0, 0);
            return r;
        }

        public static List<Vector4> y101(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 1, 0, 1));
            return r;
        }

        public static List<Vector4> y101(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 1, 0, 1);
            return r;
        }

        /// <summary>
        /// The third component is fixed at 0, and the fourth takes the source x: (1,2,3,4) becomes
        /// (2,1,0,1).
        /// </summary>
        public static List<Vector4> y10x(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 1, 0, v[i].x));
            return r;
        }

        public static List<Vector4> y10x(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 1, 0, v[i].x);
            return r;
        }

        public static List<Vector4> y10y(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 1, 0, v[i].y));
            return r;
        }

        public static List<Vector4> y10y(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 1, 0, v[i].y);
            return r;
        }

        public static List<Vector4> y10z(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 1, 0, v[i].z));
            return r;
        }

        public static List<Vector4> y10z(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 1, 0, v[i].z);
            return r;
        }

        /// <summary>
        /// The source w lands in the fourth slot beside two constants: (1,2,3,4) becomes (2,1,0,4).
        /// </summary>
        public static List<Vector4> y10w(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 1, 0, v[i].w));
            return r;
        }

        public static List<Vector4> y10w(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 1, 0, v[i].w);
            return r;
        }

        public static List<Vector4> y110(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 1, 1, 0));
            return r;
        }

        public static List<Vector4> y110(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 1, 1, 0);
            return r;
        }

        /// <summary>
        /// Three of the four components are the constant 1, so every input element with y = 2 gives
        /// (2,1,1,1), whatever its x, z and w are.
        /// </summary>
        public static List<Vector4> y111(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 1, 1, 1));
            return r;
        }

        /// <summary>
        /// This overwrites r[i] with (v[i].y,1,1,1). It throws on a short r, just like the other
        /// ref overloads.
        /// </summary>
        public static List<Vector4> y111(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 1, 1, 1);
            return r;
        }

        /// <summary>
        /// The fourth component copies the source x after two constant 1s: (5,2,3,4) becomes
        /// (2,1,1,5).
        /// </summary>
        public static List<Vector4> y11x(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 1, 1, v[i].x));
            return r;
        }

        public static List<Vector4> y11x(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 1, 1, v[i].x);
            return r;
        }

        public static List<Vector4> y11y(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 1, 1, v[i].y));
            return r;
        }

        public static List<Vector4> y11y(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 1, 1, v[i].y);
            return r;
        }

        public static List<Vector4> y11z(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 1, 1, v[i].z));
            return r;
        }

        public static List<Vector4> y11z(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 1, 1, v[i].z);
            return r;
        }

        public static List<Vector4> y11w(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 1, 1, v[i].w));
            return r;
        }

        public static List<Vector4> y11w(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 1, 1, v[i].w);
            return r;
        }

        /// <summary>
        /// The third component takes the source x again after the constant 1: (5,2,3,4) becomes
        /// (2,1,5,0).
        /// </summary>
        public static List<Vector4> y1x0(List<Vector4> v)
        {
            var r = new List<Vector4>(v.Count);
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 1, v[i].x, 0));
            return r;
        }

        public static List<Vector4> y1x0(List<Vector4> v, ref List<Vector4> r)
        {
            for (var i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].y, 1, v[i].x, 0);
            return r;
        }

        /// <summary>
        /// This differs from y111 only in the third component, which copies the source x instead of
        /// holding 1. So (5,2,3,4) gives (2,1,5,1) here but (2,1,1,1) from y111. The two agree only
        /// when x is 1.
        /// </summary>
        public static List<Vector4> y1x1(List<Vector4> v)
        {
            // Like the other allocating overloads, this creates a fresh list sized to v.Count, so
            // the caller owns the result and can change it without touching v.
            var r = new List<Vector4>(v.Count);
            // Each element's y, then 1, x and 1 are written in that order. A list of three
            // elements gives a list of three outputs at the same indexes.
            for (var i = 0; i < v.Count; i++) r.Add(new Vector4(v[i].y, 1, v[i].x, 1));
            return r;
        }
    }
}
