/*
 * Builds Vector4 lists from Vector3 lists using a fixed pattern for each method. The four
 * characters of a method's name give the output's x, y, z and w in turn: a letter copies that
 * input component, and 0 or 1 writes that constant. Every method here copies the input x into the
 * output x. Most patterns come as a pair of overloads: one allocates and fills a new list, and the
 * other overwrites the leading entries of a list the caller supplies and returns that same list.
 * Output element i always comes from input element i, so order is kept, and the methods share no
 * state.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Overwrites r in place rather than allocating. r must already hold at least v.Count
        /// entries, because the List indexer throws ArgumentOutOfRangeException once i reaches
        /// r.Count. Entries of r at index v.Count and beyond keep their old values. For v[0] = (2,
        /// 3, 4) the result is r[0] = (2, 0, 0, 0).
        /// </summary>
        public static List<Vector4> x000(List<Vector3> v, ref List<Vector4> r)
        {
            // An empty v skips the loop and returns r untouched. A null v throws on v.Count before
            // anything is written. A null r is only dereferenced by the first write, so with an
            // empty v it comes back as null.
            for (int i = 0; i < v.Count; i++)
            {
                // Vector3 is a struct, so v[i] yields a copy. Reading it never changes the input
                // list.
                r[i] = new Vector4(v[i].x, 0f, 0f, 0f);
            }
            // r is never reassigned, so after the call the caller's variable still refers to the
            // list it passed in. The returned value is that same list.
            return r;
        }

        /// <summary>
        /// Allocating form of the pattern x, 0, 0, 1. The result has exactly v.Count entries and is
        /// a list separate from v. Example: (2, 3, 4) becomes (2, 0, 0, 1). An empty v gives an
        /// empty list.
        /// </summary>
        public static List<Vector4> x001(List<Vector3> v)
        {
            // Capacity is set to v.Count up front, so the Add calls below never need to grow the
            // backing array.
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Add appends in loop order, so result index i lines up with input index i.
                r.Add(new Vector4(v[i].x, 0f, 0f, 1f));
            }
            return r;
        }

        /// <summary>
        /// Same pattern as the overload above, written into the existing r instead. r needs at
        /// least v.Count entries, and any entries past that are left as they were.
        /// </summary>
        public static List<Vector4> x001(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, 0f, 1f);
            }
            return r;
        }

        /// <summary>
        /// The input x is used twice, for the output x and w. Example: (2, 3, 4) becomes (2, 0, 0,
        /// 2). The input y and z are dropped.
        /// </summary>
        public static List<Vector4> x00x(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, 0f, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// In-place form of the x, 0, 0, x pattern. r must be at least as long as v, or the indexer
        /// throws partway through.
        /// </summary>
        public static List<Vector4> x00x(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, 0f, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// The output w takes the input y, and the input z is dropped. Example: (2, 3, 4) becomes
        /// (2, 0, 0, 3).
        /// </summary>
        public static List<Vector4> x00y(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, 0f, v[i].y));
            }
            return r;
        }

        public static List<Vector4> x00y(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, 0f, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// The output w takes the input z, and the input y is dropped. Example: (2, 3, 4) becomes
        /// (2, 0, 0, 4).
        /// </summary>
        public static List<Vector4> x00z(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, 0f, v[i].z));
            }
            return r;
        }

        public static List<Vector4> x00z(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, 0f, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// The constant 1 goes into z here, not w. Example: (2, 3, 4) becomes (2, 0, 1, 0).
        /// </summary>
        public static List<Vector4> x010(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, 1f, 0f));
            }
            return r;
        }

        /// <summary>
        /// In-place overload: it assigns through the indexer, so r's length does not change and
        /// must already cover every index of v.
        /// </summary>
        public static List<Vector4> x010(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, 1f, 0f);
            }
            return r;
        }

        /// <summary>
        /// Both z and w are the constant 1. Example: (2, 3, 4) becomes (2, 0, 1, 1).
        /// </summary>
        public static List<Vector4> x011(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, 1f, 1f));
            }
            return r;
        }

        public static List<Vector4> x011(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, 1f, 1f);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 0, 1, 2). The input x fills both the first and last
        /// slots.
        /// </summary>
        public static List<Vector4> x01x(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, 1f, v[i].x));
            }
            return r;
        }

        public static List<Vector4> x01x(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, 1f, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 0, 1, 3). The input y ends up in w.
        /// </summary>
        public static List<Vector4> x01y(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, 1f, v[i].y));
            }
            return r;
        }

        public static List<Vector4> x01y(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, 1f, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 0, 1, 4). The input z keeps its value but moves to the w
        /// slot.
        /// </summary>
        public static List<Vector4> x01z(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, 1f, v[i].z));
            }
            return r;
        }

        public static List<Vector4> x01z(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, 1f, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// The input x is copied into both x and z, and y and w are zero. Example: (2, 3, 4)
        /// becomes (2, 0, 2, 0).
        /// </summary>
        public static List<Vector4> x0x0(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, v[i].x, 0f));
            }
            return r;
        }

        public static List<Vector4> x0x0(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, v[i].x, 0f);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 0, 2, 1). Only the input x is read.
        /// </summary>
        public static List<Vector4> x0x1(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, v[i].x, 1f));
            }
            return r;
        }

        public static List<Vector4> x0x1(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, v[i].x, 1f);
            }
            return r;
        }

        /// <summary>
        /// Three output slots take the input x. Example: (2, 3, 4) becomes (2, 0, 2, 2).
        /// </summary>
        public static List<Vector4> x0xx(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, v[i].x, v[i].x));
            }
            return r;
        }

        public static List<Vector4> x0xx(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, v[i].x, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 0, 2, 3). The input z is dropped.
        /// </summary>
        public static List<Vector4> x0xy(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, v[i].x, v[i].y));
            }
            return r;
        }

        public static List<Vector4> x0xy(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, v[i].x, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 0, 2, 4). The input y is dropped.
        /// </summary>
        public static List<Vector4> x0xz(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, v[i].x, v[i].z));
            }
            return r;
        }

        public static List<Vector4> x0xz(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, v[i].x, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// The input y moves into the output z. Example: (2, 3, 4) becomes (2, 0, 3, 0).
        /// </summary>
        public static List<Vector4> x0y0(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, v[i].y, 0f));
            }
            return r;
        }

        public static List<Vector4> x0y0(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, v[i].y, 0f);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 0, 3, 1).
        /// </summary>
        public static List<Vector4> x0y1(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, v[i].y, 1f));
            }
            return r;
        }

        public static List<Vector4> x0y1(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, v[i].y, 1f);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 0, 3, 2). The input x appears in both x and w.
        /// </summary>
        public static List<Vector4> x0yx(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, v[i].y, v[i].x));
            }
            return r;
        }

        public static List<Vector4> x0yx(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, v[i].y, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// The input y is written to both z and w. Example: (2, 3, 4) becomes (2, 0, 3, 3).
        /// </summary>
        public static List<Vector4> x0yy(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, v[i].y, v[i].y));
            }
            return r;
        }

        public static List<Vector4> x0yy(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, v[i].y, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// All three input components are kept. A 0 is inserted at y, which shifts the input y and
        /// z one slot right. Example: (2, 3, 4) becomes (2, 0, 3, 4).
        /// </summary>
        public static List<Vector4> x0yz(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, v[i].y, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// In-place form of x, 0, y, z. As with the other ref overloads, r's entries past v.Count
        /// are left untouched.
        /// </summary>
        public static List<Vector4> x0yz(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, v[i].y, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// The input z moves into the output z slot with y zeroed. Example: (2, 3, 4) becomes (2,
        /// 0, 4, 0).
        /// </summary>
        public static List<Vector4> x0z0(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, v[i].z, 0f));
            }
            return r;
        }

        public static List<Vector4> x0z0(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, v[i].z, 0f);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 0, 4, 1).
        /// </summary>
        public static List<Vector4> x0z1(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, v[i].z, 1f));
            }
            return r;
        }

        public static List<Vector4> x0z1(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, v[i].z, 1f);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 0, 4, 2).
        /// </summary>
        public static List<Vector4> x0zx(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, v[i].z, v[i].x));
            }
            return r;
        }

        public static List<Vector4> x0zx(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, v[i].z, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// The input y and z come out in reverse order in z and w. Example: (2, 3, 4) becomes (2,
        /// 0, 4, 3).
        /// </summary>
        public static List<Vector4> x0zy(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, v[i].z, v[i].y));
            }
            return r;
        }

        public static List<Vector4> x0zy(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, v[i].z, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 0, 4, 4).
        /// </summary>
        public static List<Vector4> x0zz(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 0f, v[i].z, v[i].z));
            }
            return r;
        }

        public static List<Vector4> x0zz(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 0f, v[i].z, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// From here on the output y is the constant 1 rather than 0. Example: (2, 3, 4) becomes
        /// (2, 1, 0, 0).
        /// </summary>
        public static List<Vector4> x100(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 1f, 0f, 0f));
            }
            return r;
        }

        public static List<Vector4> x100(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 1f, 0f, 0f);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 1, 0, 1).
        /// </summary>
        public static List<Vector4> x101(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 1f, 0f, 1f));
            }
            return r;
        }

        public static List<Vector4> x101(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 1f, 0f, 1f);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 1, 0, 2).
        /// </summary>
        public static List<Vector4> x10x(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 1f, 0f, v[i].x));
            }
            return r;
        }

        public static List<Vector4> x10x(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 1f, 0f, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 1, 0, 3).
        /// </summary>
        public static List<Vector4> x10y(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 1f, 0f, v[i].y));
            }
            return r;
        }

        public static List<Vector4> x10y(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 1f, 0f, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 1, 0, 4).
        /// </summary>
        public static List<Vector4> x10z(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 1f, 0f, v[i].z));
            }
            return r;
        }

        public static List<Vector4> x10z(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 1f, 0f, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 1, 1, 0).
        /// </summary>
        public static List<Vector4> x110(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 1f, 1f, 0f));
            }
            return r;
        }

        public static List<Vector4> x110(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 1f, 1f, 0f);
            }
            return r;
        }

        /// <summary>
        /// Only the input x is read, and every other slot is 1. Example: (2, 3, 4) becomes (2, 1,
        /// 1, 1).
        /// </summary>
        public static List<Vector4> x111(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 1f, 1f, 1f));
            }
            return r;
        }

        public static List<Vector4> x111(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 1f, 1f, 1f);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 1, 1, 2).
        /// </summary>
        public static List<Vector4> x11x(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 1f, 1f, v[i].x));
            }
            return r;
        }

        public static List<Vector4> x11x(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 1f, 1f, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 1, 1, 3).
        /// </summary>
        public static List<Vector4> x11y(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 1f, 1f, v[i].y));
            }
            return r;
        }

        public static List<Vector4> x11y(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 1f, 1f, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 1, 1, 4).
        /// </summary>
        public static List<Vector4> x11z(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 1f, 1f, v[i].z));
            }
            return r;
        }

        public static List<Vector4> x11z(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 1f, 1f, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 1, 2, 0).
        /// </summary>
        public static List<Vector4> x1x0(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 1f, v[i].x, 0f));
            }
            return r;
        }

        public static List<Vector4> x1x0(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 1f, v[i].x, 0f);
            }
            return r;
        }

        /// <summary>
        /// Example: (2, 3, 4) becomes (2, 1, 2, 1).
        /// </summary>
        public static List<Vector4> x1x1(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 1f, v[i].x, 1f));
            }
            return r;
        }

        public static List<Vector4> x1x1(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 1f, v[i].x, 1f);
            }
            return r;
        }

        /// <summary>
        /// Three slots take the input x, and y is the constant 1. Example: (2, 3, 4) becomes (2, 1,
        /// 2, 2).
        /// </summary>
        public static List<Vector4> x1xx(List<Vector3> v)
        {
            List<Vector4> r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(v[i].x, 1f, v[i].x, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// When r is shorter than v, the exception is thrown at i = r.Count. Every earlier entry of
        /// r has already been overwritten by then, so the list is left partly updated.
        /// </summary>
        public static List<Vector4> x1xx(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(v[i].x, 1f, v[i].x, v[i].x);
            }
            return r;
        }
    }
}
