/*
 * Builds new Vector3 lists by rearranging each input element's components. Each three-character
 * method name spells the result's x, y and z in order: a letter copies that component of the
 * input, and 0 or 1 is a constant. Every pattern has two overloads that walk v by index. One
 * allocates and returns a fresh list. The other overwrites the first v.Count slots of the caller's
 * list r and returns that same list. The methods share no state, so calls can come in any order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Writes (x, z, x) of each v[i] into r[i]. r must already hold at least v.Count elements.
        /// Otherwise the List indexer throws ArgumentOutOfRangeException at the first missing slot,
        /// and the slots before it stay overwritten. Slots of r past v.Count keep their old values.
        /// </summary>
        public static List<Vector3> xzx(List<Vector3> v, ref List<Vector3> r)
        {
            // The bound comes from v alone, so a longer r is allowed, but a shorter r fails
            // partway through.
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (1, 3, 1). Passing the same list as v and r works in
                // place, because the new Vector3 is fully built from v[i] before r[i] is replaced,
                // and no step reads an index already written.
                r[i] = new Vector3(v[i].x, v[i].z, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// The allocating form. The list is created with capacity v.Count, so the Add calls never
        /// need to regrow it. An empty v returns an empty list, and a null v throws
        /// NullReferenceException at v.Count.
        /// </summary>
        public static List<Vector3> xzy(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (1, 3, 2), which swaps y and z. Applying this twice
                // gives back the input.
                r.Add(new Vector3(v[i].x, v[i].z, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// r is never reassigned inside the method, so ref only passes the reference along. The
        /// caller's variable still points at the same list that is returned.
        /// </summary>
        public static List<Vector3> xzy(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (4, 5, 6) is stored as (4, 6, 5).
                r[i] = new Vector3(v[i].x, v[i].z, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// The input's y is dropped and z fills both the result's y and z.
        /// </summary>
        public static List<Vector3> xzz(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (1, 3, 3).
                r.Add(new Vector3(v[i].x, v[i].z, v[i].z));
            }
            return r;
        }

        public static List<Vector3> xzz(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) is stored as (1, 3, 3), with the same capacity rules as the
                // other overloads that take r.
                r[i] = new Vector3(v[i].x, v[i].z, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Keeps only the input's y, moved into the result's x, and zeroes the other two
        /// components.
        /// </summary>
        public static List<Vector3> y00(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // The integer literals convert implicitly to float. Example: (1, 2, 3) becomes (2,
                // 0, 0).
                r.Add(new Vector3(v[i].y, 0, 0));
            }
            return r;
        }

        public static List<Vector3> y00(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (7, 8, 9) is stored as (8, 0, 0). The input's x and z are discarded.
                r[i] = new Vector3(v[i].y, 0, 0);
            }
            return r;
        }

        public static List<Vector3> y01(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 0, 1). The constant 1 sits in z whatever the
                // input is.
                r.Add(new Vector3(v[i].y, 0, 1));
            }
            return r;
        }

        public static List<Vector3> y01(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) is stored as (2, 0, 1). r needs at least v.Count elements.
                r[i] = new Vector3(v[i].y, 0, 1);
            }
            return r;
        }

        public static List<Vector3> y0x(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 0, 1). This matches y01 here only because the
                // input's x is 1.
                r.Add(new Vector3(v[i].y, 0, v[i].x));
            }
            return r;
        }

        public static List<Vector3> y0x(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (5, 6, 7) is stored as (6, 0, 5).
                r[i] = new Vector3(v[i].y, 0, v[i].x);
            }
            return r;
        }

        public static List<Vector3> y0y(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // The input's y is copied into both x and z. Example: (1, 2, 3) becomes (2, 0, 2).
                r.Add(new Vector3(v[i].y, 0, v[i].y));
            }
            return r;
        }

        public static List<Vector3> y0y(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].y, 0, v[i].y);
            }
            return r;
        }

        public static List<Vector3> y0z(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 0, 3). Only the input's x is lost.
                r.Add(new Vector3(v[i].y, 0, v[i].z));
            }
            return r;
        }

        public static List<Vector3> y0z(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) is stored as (2, 0, 3).
                r[i] = new Vector3(v[i].y, 0, v[i].z);
            }
            return r;
        }

        public static List<Vector3> y10(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 1, 0).
                r.Add(new Vector3(v[i].y, 1, 0));
            }
            return r;
        }

        public static List<Vector3> y10(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (4, 5, 6) is stored as (5, 1, 0).
                r[i] = new Vector3(v[i].y, 1, 0);
            }
            return r;
        }

        public static List<Vector3> y11(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 1, 1).
                r.Add(new Vector3(v[i].y, 1, 1));
            }
            return r;
        }

        public static List<Vector3> y11(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].y, 1, 1);
            }
            return r;
        }

        public static List<Vector3> y1x(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 1, 1). The result's z copies the input's x.
                r.Add(new Vector3(v[i].y, 1, v[i].x));
            }
            return r;
        }

        public static List<Vector3> y1x(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (4, 5, 6) is stored as (5, 1, 4).
                r[i] = new Vector3(v[i].y, 1, v[i].x);
            }
            return r;
        }

        public static List<Vector3> y1y(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 1, 2).
                r.Add(new Vector3(v[i].y, 1, v[i].y));
            }
            return r;
        }

        public static List<Vector3> y1y(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].y, 1, v[i].y);
            }
            return r;
        }

        public static List<Vector3> y1z(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 1, 3). The constant 1 replaces the input's x in
                // the y slot.
                r.Add(new Vector3(v[i].y, 1, v[i].z));
            }
            return r;
        }

        public static List<Vector3> y1z(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (4, 5, 6) is stored as (5, 1, 6).
                r[i] = new Vector3(v[i].y, 1, v[i].z);
            }
            return r;
        }

        public static List<Vector3> yx0(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Swaps x and y and zeroes z. Example: (1, 2, 3) becomes (2, 1, 0).
                r.Add(new Vector3(v[i].y, v[i].x, 0));
            }
            return r;
        }

        public static List<Vector3> yx0(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (4, 5, 6) is stored as (5, 4, 0).
                r[i] = new Vector3(v[i].y, v[i].x, 0);
            }
            return r;
        }

        public static List<Vector3> yx1(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 1, 1).
                r.Add(new Vector3(v[i].y, v[i].x, 1));
            }
            return r;
        }

        public static List<Vector3> yx1(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].x, 1);
            }
            return r;
        }

        public static List<Vector3> yxx(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 1, 1). The input's x fills both y and z.
                r.Add(new Vector3(v[i].y, v[i].x, v[i].x));
            }
            return r;
        }

        public static List<Vector3> yxx(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (4, 5, 6) is stored as (5, 4, 4).
                r[i] = new Vector3(v[i].y, v[i].x, v[i].x);
            }
            return r;
        }

        public static List<Vector3> yxy(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 1, 2).
                r.Add(new Vector3(v[i].y, v[i].x, v[i].y));
            }
            return r;
        }

        public static List<Vector3> yxy(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].x, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Swaps x and y and keeps z, so applying it twice returns the original values.
        /// </summary>
        public static List<Vector3> yxz(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 1, 3).
                r.Add(new Vector3(v[i].y, v[i].x, v[i].z));
            }
            return r;
        }

        public static List<Vector3> yxz(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Safe to call with the same list as v and r, because each element is read
                // completely before its slot is overwritten. Example: (4, 5, 6) is stored as (5,
                // 4, 6).
                r[i] = new Vector3(v[i].y, v[i].x, v[i].z);
            }
            return r;
        }

        public static List<Vector3> yy0(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 2, 0).
                r.Add(new Vector3(v[i].y, v[i].y, 0));
            }
            return r;
        }

        public static List<Vector3> yy0(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].y, 0);
            }
            return r;
        }

        public static List<Vector3> yy1(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 2, 1).
                r.Add(new Vector3(v[i].y, v[i].y, 1));
            }
            return r;
        }

        public static List<Vector3> yy1(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].y, 1);
            }
            return r;
        }

        public static List<Vector3> yyx(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 2, 1).
                r.Add(new Vector3(v[i].y, v[i].y, v[i].x));
            }
            return r;
        }

        public static List<Vector3> yyx(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].y, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Copies the input's y into all three components.
        /// </summary>
        public static List<Vector3> yyy(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 2, 2).
                r.Add(new Vector3(v[i].y, v[i].y, v[i].y));
            }
            return r;
        }

        public static List<Vector3> yyy(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (4, 5, 6) is stored as (5, 5, 5).
                r[i] = new Vector3(v[i].y, v[i].y, v[i].y);
            }
            return r;
        }

        public static List<Vector3> yyz(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 2, 3).
                r.Add(new Vector3(v[i].y, v[i].y, v[i].z));
            }
            return r;
        }

        public static List<Vector3> yyz(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].y, v[i].z);
            }
            return r;
        }

        public static List<Vector3> yz0(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Shifts y and z down one slot and zeroes z. Example: (1, 2, 3) becomes (2, 3, 0).
                r.Add(new Vector3(v[i].y, v[i].z, 0));
            }
            return r;
        }

        public static List<Vector3> yz0(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].z, 0);
            }
            return r;
        }

        public static List<Vector3> yz1(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 3, 1).
                r.Add(new Vector3(v[i].y, v[i].z, 1));
            }
            return r;
        }

        public static List<Vector3> yz1(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].z, 1);
            }
            return r;
        }

        /// <summary>
        /// Rotates the components cyclically, so applying it three times returns the input.
        /// </summary>
        public static List<Vector3> yzx(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 3, 1). A second application gives (3, 1, 2), and
                // a third gives (1, 2, 3).
                r.Add(new Vector3(v[i].y, v[i].z, v[i].x));
            }
            return r;
        }

        public static List<Vector3> yzx(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // The rotation reads all of v[i] before writing r[i], so it also works in place.
                // Example: (4, 5, 6) is stored as (5, 6, 4).
                r[i] = new Vector3(v[i].y, v[i].z, v[i].x);
            }
            return r;
        }

        public static List<Vector3> yzy(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 3, 2).
                r.Add(new Vector3(v[i].y, v[i].z, v[i].y));
            }
            return r;
        }

        public static List<Vector3> yzy(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].z, v[i].y);
            }
            return r;
        }

        public static List<Vector3> yzz(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (2, 3, 3).
                r.Add(new Vector3(v[i].y, v[i].z, v[i].z));
            }
            return r;
        }

        public static List<Vector3> yzz(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].y, v[i].z, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Keeps only the input's z, moved into x, with y and z set to 0.
        /// </summary>
        public static List<Vector3> z00(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (3, 0, 0).
                r.Add(new Vector3(v[i].z, 0, 0));
            }
            return r;
        }

        public static List<Vector3> z00(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (4, 5, 6) is stored as (6, 0, 0).
                r[i] = new Vector3(v[i].z, 0, 0);
            }
            return r;
        }

        public static List<Vector3> z01(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (3, 0, 1).
                r.Add(new Vector3(v[i].z, 0, 1));
            }
            return r;
        }

        public static List<Vector3> z01(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].z, 0, 1);
            }
            return r;
        }

        public static List<Vector3> z0x(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (3, 0, 1). The result's z copies the input's x.
                r.Add(new Vector3(v[i].z, 0, v[i].x));
            }
            return r;
        }

        public static List<Vector3> z0x(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (4, 5, 6) is stored as (6, 0, 4).
                r[i] = new Vector3(v[i].z, 0, v[i].x);
            }
            return r;
        }

        public static List<Vector3> z0y(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (3, 0, 2).
                r.Add(new Vector3(v[i].z, 0, v[i].y));
            }
            return r;
        }

        public static List<Vector3> z0y(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].z, 0, v[i].y);
            }
            return r;
        }

        public static List<Vector3> z0z(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (3, 0, 3).
                r.Add(new Vector3(v[i].z, 0, v[i].z));
            }
            return r;
        }

        public static List<Vector3> z0z(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].z, 0, v[i].z);
            }
            return r;
        }

        public static List<Vector3> z10(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (3, 1, 0).
                r.Add(new Vector3(v[i].z, 1, 0));
            }
            return r;
        }

        public static List<Vector3> z10(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].z, 1, 0);
            }
            return r;
        }

        public static List<Vector3> z11(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (3, 1, 1).
                r.Add(new Vector3(v[i].z, 1, 1));
            }
            return r;
        }

        public static List<Vector3> z11(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].z, 1, 1);
            }
            return r;
        }

        public static List<Vector3> z1x(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (3, 1, 1).
                r.Add(new Vector3(v[i].z, 1, v[i].x));
            }
            return r;
        }

        public static List<Vector3> z1x(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (4, 5, 6) is stored as (6, 1, 4).
                r[i] = new Vector3(v[i].z, 1, v[i].x);
            }
            return r;
        }

        public static List<Vector3> z1y(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (3, 1, 2).
                r.Add(new Vector3(v[i].z, 1, v[i].y));
            }
            return r;
        }

        public static List<Vector3> z1y(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].z, 1, v[i].y);
            }
            return r;
        }

        public static List<Vector3> z1z(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (3, 1, 3).
                r.Add(new Vector3(v[i].z, 1, v[i].z));
            }
            return r;
        }

        public static List<Vector3> z1z(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].z, 1, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Puts z first, x second and 0 last, dropping the input's y.
        /// </summary>
        public static List<Vector3> zx0(List<Vector3> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (1, 2, 3) becomes (3, 1, 0).
                r.Add(new Vector3(v[i].z, v[i].x, 0));
            }
            return r;
        }

        /// <summary>
        /// Same contract as every overload that takes r. It needs r.Count at least v.Count, leaves
        /// any extra slots alone and returns the list it was given.
        /// </summary>
        public static List<Vector3> zx0(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Example: (4, 5, 6) is stored as (6, 4, 0).
                r[i] = new Vector3(v[i].z, v[i].x, 0);
            }
            return r;
        }
    }
}
