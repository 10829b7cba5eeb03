/*
 * Builds lists of Vector2 or Vector3 from a list of Vector4, one output per input at the same
 * index, by picking components x, y, z or w in the order the method name spells and putting the
 * constants 0 or 1 where the name has a digit. Each pattern has an allocating form, which creates
 * a new list with Add, and an overwriting form, which writes through the indexer into a list the
 * caller passes and returns it. The methods share no state and never modify v. The overwriting
 * form requires the caller to size r to at least v.Count first, for example with an earlier result
 * of the allocating form for an input of the same length.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        //0y

        /// <summary>
        /// 0.0f, v.y
        /// </summary>
        public static List<Vector2> _0y(List<Vector4> v, ref List<Vector2> r)
        {
            // The loop is bounded by v.Count, not r.Count, so r must already hold at least v.Count
            // elements. The List indexer cannot grow a list and throws ArgumentOutOfRangeException
            // for an index at or past r.Count. Entries of r beyond v.Count keep their old values.
            for (var i = 0; i < v.Count; i++)
            {
                // Vector2 is a struct and the List indexer returns a copy, so a single component
                // such as r[i].y cannot be set in place. The whole vector is rebuilt and stored
                // instead. For v[i] = (1, 2, 3, 4) this writes (0, 2).
                r[i] = new Vector2(0.0f, v[i].y);
            }
            // r is never reassigned, so the return value is the same list the caller passed in.
            // With an empty v it comes back untouched.
            return r;
        }

        //0z

        /// <summary>
        /// 0.0f, v.z
        /// </summary>
        public static List<Vector2> _0z(List<Vector4> v)
        {
            // A capacity of v.Count reserves room for every Add below, so the backing array is not
            // regrown inside the loop. Count still starts at zero.
            var r = new List<Vector2>(v.Count);
            // Order is kept, one output per input. An empty v gives an empty list, and a null v
            // throws at v.Count.
            for (var i = 0; i < v.Count; i++)
            {
                // Example: v = [(1, 2, 3, 4), (5, 6, 7, 8)] yields [(0, 3), (0, 7)].
                r.Add(new Vector2(0.0f, v[i].z));
            }
            // The result is a new list the caller owns; v is only read.
            return r;
        }

        /// <summary>
        /// 0.0f, v.z
        /// </summary>
        public static List<Vector2> _0z(List<Vector4> v, ref List<Vector2> r)
        {
            // Needs r.Count >= v.Count before the call, for instance a list returned earlier by
            // the allocating _0z for an input of the same length.
            for (var i = 0; i < v.Count; i++)
            {
                // For v[i] = (5, 6, 7, 8) the slot becomes (0, 7), replacing whatever r held at
                // index i.
                r[i] = new Vector2(0.0f, v[i].z);
            }
            // The caller's list is already updated, and returning it as well lets the call be used
            // as an expression.
            return r;
        }

        //0w

        /// <summary>
        /// 0.0f, v.w
        /// </summary>
        public static List<Vector2> _0w(List<Vector4> v)
        {
            // Pre-sized like the other allocating overloads so the Add calls do not reallocate.
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // Only w is read, and it moves to the second slot: (1, 2, 3, 4) becomes (0, 4).
                r.Add(new Vector2(0.0f, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// 0.0f, v.w
        /// </summary>
        public static List<Vector2> _0w(List<Vector4> v, ref List<Vector2> r)
        {
            // Reusing one r across calls avoids a new list each time, as long as its Count still
            // covers v.
            for (var i = 0; i < v.Count; i++)
            {
                // x, y and z of each input are dropped. For (5, 6, 7, 8) the slot becomes (0, 8).
                r[i] = new Vector2(0.0f, v[i].w);
            }
            return r;
        }

        //10

        /// <summary>
        /// 1.0f, 0.0f
        /// </summary>
        public static List<Vector2> _10(List<Vector4> v)
        {
            // _10 reads no component of v; the input only decides how many elements are produced.
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // Every element is the constant (1, 0), so three inputs of any value give [(1, 0),
                // (1, 0), (1, 0)].
                r.Add(new Vector2(1.0f, 0.0f));
            }
            return r;
        }

        /// <summary>
        /// 1.0f, 0.0f
        /// </summary>
        public static List<Vector2> _10(List<Vector4> v, ref List<Vector2> r)
        {
            // No component is read, but the loop still runs v.Count times, so only the first
            // v.Count slots of r are set to (1, 0).
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(1.0f, 0.0f);
            }
            return r;
        }

        //11

        /// <summary>
        /// 1.0f, 1.0f
        /// </summary>
        public static List<Vector2> _11(List<Vector4> v)
        {
            // v serves only as a count here as well.
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // Two inputs give [(1, 1), (1, 1)] regardless of their contents.
                r.Add(new Vector2(1.0f, 1.0f));
            }
            return r;
        }

        /// <summary>
        /// 1.0f, 1.0f
        /// </summary>
        public static List<Vector2> _11(List<Vector4> v, ref List<Vector2> r)
        {
            // Same precondition as the other overwriting forms: r.Count must be at least v.Count.
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(1.0f, 1.0f);
            }
            return r;
        }

        //1x

        /// <summary>
        /// 1.0f, v.x
        /// </summary>
        public static List<Vector2> _1x(List<Vector4> v)
        {
            // The constant 1 comes first and one source component second.
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) this adds (1, 5).
                r.Add(new Vector2(1.0f, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// 1.0f, v.x
        /// </summary>
        public static List<Vector2> _1x(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) the slot becomes (1, 1), because x happens to equal the
                // constant.
                r[i] = new Vector2(1.0f, v[i].x);
            }
            return r;
        }

        //1y

        /// <summary>
        /// 1.0f, v.y
        /// </summary>
        public static List<Vector2> _1y(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) this adds (1, 6).
                r.Add(new Vector2(1.0f, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// 1.0f, v.y
        /// </summary>
        public static List<Vector2> _1y(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // Only y is read; for (1, 2, 3, 4) the slot becomes (1, 2).
                r[i] = new Vector2(1.0f, v[i].y);
            }
            return r;
        }

        //1z

        /// <summary>
        /// 1.0f, v.z
        /// </summary>
        public static List<Vector2> _1z(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) this adds (1, 7).
                r.Add(new Vector2(1.0f, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// 1.0f, v.z
        /// </summary>
        public static List<Vector2> _1z(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) the slot becomes (1, 3).
                r[i] = new Vector2(1.0f, v[i].z);
            }
            return r;
        }

        //1w

        /// <summary>
        /// 1.0f, v.w
        /// </summary>
        public static List<Vector2> _1w(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) this adds (1, 8).
                r.Add(new Vector2(1.0f, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// 1.0f, v.w
        /// </summary>
        public static List<Vector2> _1w(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) the slot becomes (1, 4).
                r[i] = new Vector2(1.0f, v[i].w);
            }
            return r;
        }

        //x0

        /// <summary>
        /// v.x, 0.0f
        /// </summary>
        public static List<Vector2> x0(List<Vector4> v)
        {
            // From here on the first output component comes from the input and the second is a
            // constant or another component.
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) this adds (1, 0).
                r.Add(new Vector2(v[i].x, 0.0f));
            }
            return r;
        }

        /// <summary>
        /// v.x, 0.0f
        /// </summary>
        public static List<Vector2> x0(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) the slot becomes (5, 0).
                r[i] = new Vector2(v[i].x, 0.0f);
            }
            return r;
        }

        //x1

        /// <summary>
        /// v.x, 1.0f
        /// </summary>
        public static List<Vector2> x1(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) this adds (5, 1).
                r.Add(new Vector2(v[i].x, 1.0f));
            }
            return r;
        }

        /// <summary>
        /// v.x, 1.0f
        /// </summary>
        public static List<Vector2> x1(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) the slot becomes (1, 1).
                r[i] = new Vector2(v[i].x, 1.0f);
            }
            return r;
        }

        //xx

        /// <summary>
        /// v.x, v.x
        /// </summary>
        public static List<Vector2> xx(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // x is read into both slots: (5, 6, 7, 8) gives (5, 5).
                r.Add(new Vector2(v[i].x, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// v.x, v.x
        /// </summary>
        public static List<Vector2> xx(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) the slot becomes (1, 1).
                r[i] = new Vector2(v[i].x, v[i].x);
            }
            return r;
        }

        //xy

        /// <summary>
        /// v.x, v.y
        /// </summary>
        public static List<Vector2> xy(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // The first two components are kept in order: (1, 2, 3, 4) gives (1, 2).
                r.Add(new Vector2(v[i].x, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// v.x, v.y
        /// </summary>
        public static List<Vector2> xy(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) the slot becomes (5, 6).
                r[i] = new Vector2(v[i].x, v[i].y);
            }
            return r;
        }

        //xz

        /// <summary>
        /// v.x, v.z
        /// </summary>
        public static List<Vector2> xz(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // y is skipped: (1, 2, 3, 4) gives (1, 3).
                r.Add(new Vector2(v[i].x, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// v.x, v.z
        /// </summary>
        public static List<Vector2> xz(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) the slot becomes (5, 7).
                r[i] = new Vector2(v[i].x, v[i].z);
            }
            return r;
        }

        //xw

        /// <summary>
        /// v.x, v.w
        /// </summary>
        public static List<Vector2> xw(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) this adds (1, 4).
                r.Add(new Vector2(v[i].x, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// v.x, v.w
        /// </summary>
        public static List<Vector2> xw(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) the slot becomes (5, 8).
                r[i] = new Vector2(v[i].x, v[i].w);
            }
            return r;
        }

        //y0

        /// <summary>
        /// v.y, 0.0f
        /// </summary>
        public static List<Vector2> y0(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) this adds (2, 0).
                r.Add(new Vector2(v[i].y, 0.0f));
            }
            return r;
        }

        /// <summary>
        /// v.y, 0.0f
        /// </summary>
        public static List<Vector2> y0(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) the slot becomes (6, 0).
                r[i] = new Vector2(v[i].y, 0.0f);
            }
            return r;
        }

        //y1

        /// <summary>
        /// v.y, 1.0f
        /// </summary>
        public static List<Vector2> y1(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) this adds (2, 1).
                r.Add(new Vector2(v[i].y, 1.0f));
            }
            return r;
        }

        /// <summary>
        /// v.y, 1.0f
        /// </summary>
        public static List<Vector2> y1(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) the slot becomes (6, 1).
                r[i] = new Vector2(v[i].y, 1.0f);
            }
            return r;
        }

        //yx

        /// <summary>
        /// v.y, v.x
        /// </summary>
        public static List<Vector2> yx(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // The order of xy is reversed: (1, 2, 3, 4) gives (2, 1).
                r.Add(new Vector2(v[i].y, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// v.y, v.x
        /// </summary>
        public static List<Vector2> yx(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) the slot becomes (6, 5).
                r[i] = new Vector2(v[i].y, v[i].x);
            }
            return r;
        }

        //yy

        /// <summary>
        /// v.y, v.y
        /// </summary>
        public static List<Vector2> yy(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) this adds (2, 2).
                r.Add(new Vector2(v[i].y, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// v.y, v.y
        /// </summary>
        public static List<Vector2> yy(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(v[i].y, v[i].y);
            }
            return r;
        }

        //yz

        /// <summary>
        /// v.y, v.z
        /// </summary>
        public static List<Vector2> yz(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) this adds (2, 3).
                r.Add(new Vector2(v[i].y, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// v.y, v.z
        /// </summary>
        public static List<Vector2> yz(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(v[i].y, v[i].z);
            }
            return r;
        }

        //yw

        /// <summary>
        /// v.y, v.w
        /// </summary>
        public static List<Vector2> yw(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) this adds (2, 4).
                r.Add(new Vector2(v[i].y, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// v.y, v.w
        /// </summary>
        public static List<Vector2> yw(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(v[i].y, v[i].w);
            }
            return r;
        }

        //z0

        /// <summary>
        /// v.z, 0.0f
        /// </summary>
        public static List<Vector2> z0(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) this adds (3, 0).
                r.Add(new Vector2(v[i].z, 0.0f));
            }
            return r;
        }

        /// <summary>
        /// v.z, 0.0f
        /// </summary>
        public static List<Vector2> z0(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(v[i].z, 0.0f);
            }
            return r;
        }

        //z1

        /// <summary>
        /// v.z, 1.0f
        /// </summary>
        public static List<Vector2> z1(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) this adds (3, 1).
                r.Add(new Vector2(v[i].z, 1.0f));
            }
            return r;
        }

        /// <summary>
        /// v.z, 1.0f
        /// </summary>
        public static List<Vector2> z1(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(v[i].z, 1.0f);
            }
            return r;
        }

        //zx

        /// <summary>
        /// v.z, v.x
        /// </summary>
        public static List<Vector2> zx(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) this adds (3, 1), the same as z1 only because x is 1 in this
                // input; (5, 6, 7, 8) gives (7, 5).
                r.Add(new Vector2(v[i].z, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// v.z, v.x
        /// </summary>
        public static List<Vector2> zx(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(v[i].z, v[i].x);
            }
            return r;
        }

        //zy

        /// <summary>
        /// v.z, v.y
        /// </summary>
        public static List<Vector2> zy(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) this adds (3, 2).
                r.Add(new Vector2(v[i].z, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// v.z, v.y
        /// </summary>
        public static List<Vector2> zy(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(v[i].z, v[i].y);
            }
            return r;
        }

        //zz

        /// <summary>
        /// v.z, v.z
        /// </summary>
        public static List<Vector2> zz(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) this adds (7, 7).
                r.Add(new Vector2(v[i].z, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// v.z, v.z
        /// </summary>
        public static List<Vector2> zz(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(v[i].z, v[i].z);
            }
            return r;
        }

        //zw

        /// <summary>
        /// v.z, v.w
        /// </summary>
        public static List<Vector2> zw(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // The last two components are kept in order: (1, 2, 3, 4) gives (3, 4).
                r.Add(new Vector2(v[i].z, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// v.z, v.w
        /// </summary>
        public static List<Vector2> zw(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(v[i].z, v[i].w);
            }
            return r;
        }

        //w0

        /// <summary>
        /// v.w, 0.0f
        /// </summary>
        public static List<Vector2> w0(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) this adds (4, 0).
                r.Add(new Vector2(v[i].w, 0.0f));
            }
            return r;
        }

        /// <summary>
        /// v.w, 0.0f
        /// </summary>
        public static List<Vector2> w0(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(v[i].w, 0.0f);
            }
            return r;
        }

        //w1

        /// <summary>
        /// v.w, 1.0f
        /// </summary>
        public static List<Vector2> w1(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) this adds (8, 1).
                r.Add(new Vector2(v[i].w, 1.0f));
            }
            return r;
        }

        /// <summary>
        /// v.w, 1.0f
        /// </summary>
        public static List<Vector2> w1(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(v[i].w, 1.0f);
            }
            return r;
        }

        //wx

        /// <summary>
        /// v.w, v.x
        /// </summary>
        public static List<Vector2> wx(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) this adds (4, 1).
                r.Add(new Vector2(v[i].w, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// v.w, v.x
        /// </summary>
        public static List<Vector2> wx(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(v[i].w, v[i].x);
            }
            return r;
        }

        //wy

        /// <summary>
        /// v.w, v.y
        /// </summary>
        public static List<Vector2> wy(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) this adds (4, 2).
                r.Add(new Vector2(v[i].w, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// v.w, v.y
        /// </summary>
        public static List<Vector2> wy(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(v[i].w, v[i].y);
            }
            return r;
        }

        //wz

        /// <summary>
        /// v.w, v.z
        /// </summary>
        public static List<Vector2> wz(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // The order of zw is reversed: (1, 2, 3, 4) gives (4, 3).
                r.Add(new Vector2(v[i].w, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// v.w, v.z
        /// </summary>
        public static List<Vector2> wz(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(v[i].w, v[i].z);
            }
            return r;
        }

        //ww

        /// <summary>
        /// v.w, v.w
        /// </summary>
        public static List<Vector2> ww(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) this adds (8, 8).
                r.Add(new Vector2(v[i].w, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// v.w, v.w
        /// </summary>
        public static List<Vector2> ww(List<Vector4> v, ref List<Vector2> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(v[i].w, v[i].w);
            }
            return r;
        }


        //000

        public static List<Vector3> _000(List<Vector4> v)
        {
            // The Vector3 methods follow the same two-form pattern, with three-letter names
            // mapping to x, y and z of the result.
            var r = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // Constant zero vectors, so two inputs of any value give [(0, 0, 0), (0, 0, 0)].
                r.Add(new Vector3(0.0f, 0.0f, 0.0f));
            }
            return r;
        }

        /// <summary>
        /// Overwrites the first v.Count slots of a Vector3 list the caller has already sized.
        /// r.Count must be at least v.Count, or the indexer throws.
        /// </summary>
        public static List<Vector3> _000(List<Vector4> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // Like Vector2, Vector3 is a struct, so whole vectors are assigned rather than
                // single components.
                r[i] = new Vector3(0.0f, 0.0f, 0.0f);
            }
            return r;
        }
    
        //001

        public static List<Vector3> _001(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // Each element is (0, 0, 1), whatever the input holds.
                r.Add(new Vector3(0.0f, 0.0f, 1.0f));
            }
            return r;
        }

        /// <summary>
        /// Reads only v.Count; r must already have that many elements.
        /// </summary>
        public static List<Vector3> _001(List<Vector4> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0.0f, 0.0f, 1.0f);
            }
            return r;
        }
    
        //00x

        public static List<Vector3> _00x(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) this adds (0, 0, 5).
                r.Add(new Vector3(0.0f, 0.0f, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// Overwrites only the first v.Count slots of r and returns the same list.
        /// </summary>
        public static List<Vector3> _00x(List<Vector4> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) the slot becomes (0, 0, 1).
                r[i] = new Vector3(0.0f, 0.0f, v[i].x);
            }
            return r;
        }
    
        //00y

        public static List<Vector3> _00y(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) this adds (0, 0, 6).
                r.Add(new Vector3(0.0f, 0.0f, v[i].y));
            }
            return r;
        }

        public static List<Vector3> _00y(List<Vector4> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) the slot becomes (0, 0, 2).
                r[i] = new Vector3(0.0f, 0.0f, v[i].y);
            }
            return r;
        }
    
        //00z

        public static List<Vector3> _00z(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) this adds (0, 0, 7).
                r.Add(new Vector3(0.0f, 0.0f, v[i].z));
            }
            return r;
        }

        public static List<Vector3> _00z(List<Vector4> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) the slot becomes (0, 0, 3).
                r[i] = new Vector3(0.0f, 0.0f, v[i].z);
            }
            return r;
        }
    
        //00w

        public static List<Vector3> _00w(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // For (5, 6, 7, 8) this adds (0, 0, 8).
                r.Add(new Vector3(0.0f, 0.0f, v[i].w));
            }
            return r;
        }

        public static List<Vector3> _00w(List<Vector4> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                // For (1, 2, 3, 4) the slot becomes (0, 0, 4).
                r[i] = new Vector3(0.0f, 0.0f, v[i].w);
            }
            return r;
        }
    
        //010

        public static List<Vector3> _010(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // Each element is the constant (0, 1, 0); v only sets how many.
                r.Add(new Vector3(0.0f, 1.0f, 0.0f));
            }
            return r;
        }

        /// <summary>
        /// An empty v leaves r as it was and returns it.
        /// </summary>
        public static List<Vector3> _010(List<Vector4> v, ref List<Vector3> r)
        {
            for (var i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0.0f, 1.0f, 0.0f);
            }
            return r;
        }
    
        //011

        public static List<Vector3> _011(List<Vector4> v)
        {
            // Capacity matches the input count, and the values below do not depend on v.
            var r = new List<Vector3>(v.Count);
            for (var i = 0; i < v.Count; i++)
            {
                // Two inputs give [(0, 1, 1), (0, 1, 1)].
                r.Add(new Vector3(0.0f, 1.0f, 1.0f));
            }
            // A new list is returned, so repeated calls never share storage.
            return r;
        }
    }
}
