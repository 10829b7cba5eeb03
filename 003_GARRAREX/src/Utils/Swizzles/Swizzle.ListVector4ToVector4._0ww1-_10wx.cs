/*
 * Builds lists of Unity Vector4 values from an input list, one output vector per input element,
 * where each output component is a literal 0 or 1 or a copy of the input's x, y, z or w, in the
 * order the method name spells them. Every swizzle comes as a pair. The one-argument form
 * allocates a fresh list sized to v.Count and appends to it. The ref form overwrites the first
 * v.Count slots of a caller-supplied list r by index and hands back that same r. Neither form
 * modifies v or keeps state between calls, and a null v fails on the first v.Count read in both.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Traced with a source element (2,3,5,7), meaning x=2, y=3, z=5, w=7: the result is
        /// (0,7,7,1), with x replaced by 0, y and z both taking w, and w fixed at 1. An empty v
        /// yields an empty, non-null list.
        /// </summary>
        public static List<Vector4> _0ww1(List<Vector4> v)
        {
            // Capacity is preset to v.Count, so the Add calls below never have to grow the backing
            // array.
            List<Vector4> ret = new List<Vector4>(v.Count);

            // Elements are appended in input order, so index i of the result always corresponds to
            // index i of v.
            for (int _0ww1 = 0; _0ww1 < v.Count; _0ww1++)
            {
                // Vector4 is a struct, so v[_0ww1] yields a copy and the source element is never
                // altered.
                ret.Add(new Vector4(0.0f, v[_0ww1].w, v[_0ww1].w, 1.0f));
            }

            return ret;
        }
        /// <summary>
        /// r must already hold at least v.Count elements, or the indexer assignment throws
        /// ArgumentOutOfRangeException; slots past v.Count keep their old values. Each new vector
        /// is built from v[i] before r[i] is written, and later iterations read only higher
        /// indices, so passing the same list as v and r swizzles it in place correctly.
        /// </summary>
        public static List<Vector4> _0ww1(List<Vector4> v, ref List<Vector4> r)
        {
            // With an empty v nothing is written, so even a null r comes back without an
            // exception.
            for (int _0ww1 = 0; _0ww1 < v.Count; _0ww1++)
            {
                r[_0ww1] = new Vector4(0.0f, v[_0ww1].w, v[_0ww1].w, 1.0f);
            }

            // The returned list is r itself, not a copy; the ref parameter is never reassigned, so
            // the caller's variable still points at the same list.
            return r;
        }
        /// <summary>
        /// Differs from _0ww1 only in the last slot, which copies the source x instead of a
        /// constant: (2,3,5,7) becomes (0,7,7,2).
        /// </summary>
        public static List<Vector4> _0wwx(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _0wwx = 0; _0wwx < v.Count; _0wwx++)
            {
                ret.Add(new Vector4(0.0f, v[_0wwx].w, v[_0wwx].w, v[_0wwx].x));
            }

            return ret;
        }
        /// <summary>
        /// Writes the same vectors as the allocating _0wwx into r[0] through r[v.Count-1] and
        /// returns r.
        /// </summary>
        public static List<Vector4> _0wwx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _0wwx = 0; _0wwx < v.Count; _0wwx++)
            {
                r[_0wwx] = new Vector4(0.0f, v[_0wwx].w, v[_0wwx].w, v[_0wwx].x);
            }

            return r;
        }
        /// <summary>
        /// Last slot copies the source y: (2,3,5,7) becomes (0,7,7,3).
        /// </summary>
        public static List<Vector4> _0wwy(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _0wwy = 0; _0wwy < v.Count; _0wwy++)
            {
                ret.Add(new Vector4(0.0f, v[_0wwy].w, v[_0wwy].w, v[_0wwy].y));
            }

            return ret;
        }
        /// <summary>
        /// In-place counterpart of _0wwy; r needs a Count of at least v.Count.
        /// </summary>
        public static List<Vector4> _0wwy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _0wwy = 0; _0wwy < v.Count; _0wwy++)
            {
                r[_0wwy] = new Vector4(0.0f, v[_0wwy].w, v[_0wwy].w, v[_0wwy].y);
            }

            return r;
        }
        /// <summary>
        /// Last slot copies the source z: (2,3,5,7) becomes (0,7,7,5).
        /// </summary>
        public static List<Vector4> _0wwz(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _0wwz = 0; _0wwz < v.Count; _0wwz++)
            {
                ret.Add(new Vector4(0.0f, v[_0wwz].w, v[_0wwz].w, v[_0wwz].z));
            }

            return ret;
        }
        /// <summary>
        /// Overwrites existing entries of r rather than appending, so r's Count is unchanged.
        /// </summary>
        public static List<Vector4> _0wwz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _0wwz = 0; _0wwz < v.Count; _0wwz++)
            {
                r[_0wwz] = new Vector4(0.0f, v[_0wwz].w, v[_0wwz].w, v[_0wwz].z);
            }

            return r;
        }
        /// <summary>
        /// Source w fills all three non-zero slots: (2,3,5,7) becomes (0,7,7,7).
        /// </summary>
        public static List<Vector4> _0www(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _0www = 0; _0www < v.Count; _0www++)
            {
                ret.Add(new Vector4(0.0f, v[_0www].w, v[_0www].w, v[_0www].w));
            }

            return ret;
        }
        /// <summary>
        /// Same output as the allocating _0www, written by index into r; v and r may be the same
        /// list.
        /// </summary>
        public static List<Vector4> _0www(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _0www = 0; _0www < v.Count; _0www++)
            {
                r[_0www] = new Vector4(0.0f, v[_0www].w, v[_0www].w, v[_0www].w);
            }

            return r;
        }
        /// <summary>
        /// Element values are never read; v only supplies the count. Three inputs give three
        /// identical vectors (1,0,0,0), and an empty v gives an empty list.
        /// </summary>
        public static List<Vector4> _1000(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _1000 = 0; _1000 < v.Count; _1000++)
            {
                // Each iteration adds an independent Vector4 value, so later changes to one result
                // element do not affect the others.
                ret.Add(new Vector4(1.0f, 0.0f, 0.0f, 0.0f));
            }

            return ret;
        }
        /// <summary>
        /// Replaces the first v.Count entries of r with (1,0,0,0) whatever they held before.
        /// </summary>
        public static List<Vector4> _1000(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _1000 = 0; _1000 < v.Count; _1000++)
            {
                r[_1000] = new Vector4(1.0f, 0.0f, 0.0f, 0.0f);
            }

            return r;
        }
        /// <summary>
        /// Constant output independent of element contents: v.Count copies of (1,0,0,1).
        /// </summary>
        public static List<Vector4> _1001(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _1001 = 0; _1001 < v.Count; _1001++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, 0.0f, 1.0f));
            }

            return ret;
        }
        /// <summary>
        /// Fills r[0..v.Count-1] with (1,0,0,1); the contents of v are not read.
        /// </summary>
        public static List<Vector4> _1001(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _1001 = 0; _1001 < v.Count; _1001++)
            {
                r[_1001] = new Vector4(1.0f, 0.0f, 0.0f, 1.0f);
            }

            return r;
        }
        /// <summary>
        /// Only the last slot depends on the input: (2,3,5,7) becomes (1,0,0,2).
        /// </summary>
        public static List<Vector4> _100x(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _100x = 0; _100x < v.Count; _100x++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, 0.0f, v[_100x].x));
            }

            return ret;
        }
        /// <summary>
        /// Ref form of _100x; an r shorter than v throws on the first index it lacks.
        /// </summary>
        public static List<Vector4> _100x(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _100x = 0; _100x < v.Count; _100x++)
            {
                r[_100x] = new Vector4(1.0f, 0.0f, 0.0f, v[_100x].x);
            }

            return r;
        }
        /// <summary>
        /// Last slot takes the source y: (2,3,5,7) becomes (1,0,0,3).
        /// </summary>
        public static List<Vector4> _100y(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _100y = 0; _100y < v.Count; _100y++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, 0.0f, v[_100y].y));
            }

            return ret;
        }
        /// <summary>
        /// Writes into r by index and returns the same list instance.
        /// </summary>
        public static List<Vector4> _100y(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _100y = 0; _100y < v.Count; _100y++)
            {
                r[_100y] = new Vector4(1.0f, 0.0f, 0.0f, v[_100y].y);
            }

            return r;
        }
        /// <summary>
        /// Last slot takes the source z: (2,3,5,7) becomes (1,0,0,5).
        /// </summary>
        public static List<Vector4> _100z(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _100z = 0; _100z < v.Count; _100z++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, 0.0f, v[_100z].z));
            }

            return ret;
        }
        /// <summary>
        /// In-place form of _100z; entries of r beyond v.Count are left as they were.
        /// </summary>
        public static List<Vector4> _100z(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _100z = 0; _100z < v.Count; _100z++)
            {
                r[_100z] = new Vector4(1.0f, 0.0f, 0.0f, v[_100z].z);
            }

            return r;
        }
        /// <summary>
        /// Last slot takes the source w, so the vector keeps only w: (2,3,5,7) becomes (1,0,0,7).
        /// </summary>
        public static List<Vector4> _100w(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _100w = 0; _100w < v.Count; _100w++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, 0.0f, v[_100w].w));
            }

            return ret;
        }
        /// <summary>
        /// Ref form of _100w; safe to call with r and v being the same list.
        /// </summary>
        public static List<Vector4> _100w(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _100w = 0; _100w < v.Count; _100w++)
            {
                r[_100w] = new Vector4(1.0f, 0.0f, 0.0f, v[_100w].w);
            }

            return r;
        }
        /// <summary>
        /// Constant output: v.Count copies of (1,0,1,0), with the input contents ignored.
        /// </summary>
        public static List<Vector4> _1010(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _1010 = 0; _1010 < v.Count; _1010++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, 1.0f, 0.0f));
            }

            return ret;
        }
        /// <summary>
        /// Overwrites r's first v.Count slots with (1,0,1,0).
        /// </summary>
        public static List<Vector4> _1010(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _1010 = 0; _1010 < v.Count; _1010++)
            {
                r[_1010] = new Vector4(1.0f, 0.0f, 1.0f, 0.0f);
            }

            return r;
        }
        /// <summary>
        /// Constant output: v.Count copies of (1,0,1,1).
        /// </summary>
        public static List<Vector4> _1011(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _1011 = 0; _1011 < v.Count; _1011++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, 1.0f, 1.0f));
            }

            return ret;
        }
        /// <summary>
        /// Fills r by index with (1,0,1,1); with an empty v it returns r untouched.
        /// </summary>
        public static List<Vector4> _1011(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _1011 = 0; _1011 < v.Count; _1011++)
            {
                r[_1011] = new Vector4(1.0f, 0.0f, 1.0f, 1.0f);
            }

            return r;
        }
        /// <summary>
        /// Last slot takes the source x: (2,3,5,7) becomes (1,0,1,2).
        /// </summary>
        public static List<Vector4> _101x(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _101x = 0; _101x < v.Count; _101x++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, 1.0f, v[_101x].x));
            }

            return ret;
        }
        /// <summary>
        /// Same vectors as the allocating _101x, stored into existing slots of r.
        /// </summary>
        public static List<Vector4> _101x(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _101x = 0; _101x < v.Count; _101x++)
            {
                r[_101x] = new Vector4(1.0f, 0.0f, 1.0f, v[_101x].x);
            }

            return r;
        }
        /// <summary>
        /// Last slot takes the source y: (2,3,5,7) becomes (1,0,1,3).
        /// </summary>
        public static List<Vector4> _101y(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _101y = 0; _101y < v.Count; _101y++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, 1.0f, v[_101y].y));
            }

            return ret;
        }
        /// <summary>
        /// Ref form of _101y; r's Count must be at least v.Count.
        /// </summary>
        public static List<Vector4> _101y(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _101y = 0; _101y < v.Count; _101y++)
            {
                r[_101y] = new Vector4(1.0f, 0.0f, 1.0f, v[_101y].y);
            }

            return r;
        }
        /// <summary>
        /// Last slot takes the source z: (2,3,5,7) becomes (1,0,1,5).
        /// </summary>
        public static List<Vector4> _101z(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _101z = 0; _101z < v.Count; _101z++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, 1.0f, v[_101z].z));
            }

            return ret;
        }
        /// <summary>
        /// Writes into r and returns it; no new list is allocated here.
        /// </summary>
        public static List<Vector4> _101z(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _101z = 0; _101z < v.Count; _101z++)
            {
                r[_101z] = new Vector4(1.0f, 0.0f, 1.0f, v[_101z].z);
            }

            return r;
        }
        /// <summary>
        /// Last slot takes the source w: (2,3,5,7) becomes (1,0,1,7).
        /// </summary>
        public static List<Vector4> _101w(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _101w = 0; _101w < v.Count; _101w++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, 1.0f, v[_101w].w));
            }

            return ret;
        }
        /// <summary>
        /// In-place form of _101w; the tail of r past v.Count keeps its old values.
        /// </summary>
        public static List<Vector4> _101w(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _101w = 0; _101w < v.Count; _101w++)
            {
                r[_101w] = new Vector4(1.0f, 0.0f, 1.0f, v[_101w].w);
            }

            return r;
        }
        /// <summary>
        /// The source x moves into the third slot and w becomes 0: (2,3,5,7) becomes (1,0,2,0).
        /// </summary>
        public static List<Vector4> _10x0(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10x0 = 0; _10x0 < v.Count; _10x0++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10x0].x, 0.0f));
            }

            return ret;
        }
        /// <summary>
        /// Ref form of _10x0; entries are assigned by index, not appended.
        /// </summary>
        public static List<Vector4> _10x0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10x0 = 0; _10x0 < v.Count; _10x0++)
            {
                r[_10x0] = new Vector4(1.0f, 0.0f, v[_10x0].x, 0.0f);
            }

            return r;
        }
        /// <summary>
        /// The source x goes to the third slot and w is fixed at 1: (2,3,5,7) becomes (1,0,2,1).
        /// </summary>
        public static List<Vector4> _10x1(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10x1 = 0; _10x1 < v.Count; _10x1++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10x1].x, 1.0f));
            }

            return ret;
        }
        /// <summary>
        /// Same output as the allocating _10x1, written into r.
        /// </summary>
        public static List<Vector4> _10x1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10x1 = 0; _10x1 < v.Count; _10x1++)
            {
                r[_10x1] = new Vector4(1.0f, 0.0f, v[_10x1].x, 1.0f);
            }

            return r;
        }
        /// <summary>
        /// The source x fills both trailing slots: (2,3,5,7) becomes (1,0,2,2).
        /// </summary>
        public static List<Vector4> _10xx(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10xx = 0; _10xx < v.Count; _10xx++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10xx].x, v[_10xx].x));
            }

            return ret;
        }
        /// <summary>
        /// Ref form of _10xx; aliasing v and r is fine because v[i] is read before r[i] is
        /// replaced.
        /// </summary>
        public static List<Vector4> _10xx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10xx = 0; _10xx < v.Count; _10xx++)
            {
                r[_10xx] = new Vector4(1.0f, 0.0f, v[_10xx].x, v[_10xx].x);
            }

            return r;
        }
        /// <summary>
        /// The source x and y shift into the last two slots: (2,3,5,7) becomes (1,0,2,3).
        /// </summary>
        public static List<Vector4> _10xy(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10xy = 0; _10xy < v.Count; _10xy++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10xy].x, v[_10xy].y));
            }

            return ret;
        }
        /// <summary>
        /// Writes (1,0,x,y) for each input into the matching slot of r.
        /// </summary>
        public static List<Vector4> _10xy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10xy = 0; _10xy < v.Count; _10xy++)
            {
                r[_10xy] = new Vector4(1.0f, 0.0f, v[_10xy].x, v[_10xy].y);
            }

            return r;
        }
        /// <summary>
        /// The source x and z fill the last two slots: (2,3,5,7) becomes (1,0,2,5).
        /// </summary>
        public static List<Vector4> _10xz(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10xz = 0; _10xz < v.Count; _10xz++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10xz].x, v[_10xz].z));
            }

            return ret;
        }
        /// <summary>
        /// Ref form of _10xz; r shorter than v throws ArgumentOutOfRangeException.
        /// </summary>
        public static List<Vector4> _10xz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10xz = 0; _10xz < v.Count; _10xz++)
            {
                r[_10xz] = new Vector4(1.0f, 0.0f, v[_10xz].x, v[_10xz].z);
            }

            return r;
        }
        /// <summary>
        /// The source x and w fill the last two slots: (2,3,5,7) becomes (1,0,2,7).
        /// </summary>
        public static List<Vector4> _10xw(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10xw = 0; _10xw < v.Count; _10xw++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10xw].x, v[_10xw].w));
            }

            return ret;
        }
        /// <summary>
        /// Stores into r and returns that same list instance.
        /// </summary>
        public static List<Vector4> _10xw(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10xw = 0; _10xw < v.Count; _10xw++)
            {
                r[_10xw] = new Vector4(1.0f, 0.0f, v[_10xw].x, v[_10xw].w);
            }

            return r;
        }
        /// <summary>
        /// The source y moves to the third slot and w becomes 0: (2,3,5,7) becomes (1,0,3,0).
        /// </summary>
        public static List<Vector4> _10y0(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10y0 = 0; _10y0 < v.Count; _10y0++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10y0].y, 0.0f));
            }

            return ret;
        }
        /// <summary>
        /// Ref form of _10y0; only the first v.Count entries of r change.
        /// </summary>
        public static List<Vector4> _10y0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10y0 = 0; _10y0 < v.Count; _10y0++)
            {
                r[_10y0] = new Vector4(1.0f, 0.0f, v[_10y0].y, 0.0f);
            }

            return r;
        }
        /// <summary>
        /// The source y goes to the third slot and w is fixed at 1: (2,3,5,7) becomes (1,0,3,1).
        /// </summary>
        public static List<Vector4> _10y1(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10y1 = 0; _10y1 < v.Count; _10y1++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10y1].y, 1.0f));
            }

            return ret;
        }
        /// <summary>
        /// Same vectors as the allocating _10y1, written by index into r.
        /// </summary>
        public static List<Vector4> _10y1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10y1 = 0; _10y1 < v.Count; _10y1++)
            {
                r[_10y1] = new Vector4(1.0f, 0.0f, v[_10y1].y, 1.0f);
            }

            return r;
        }
        /// <summary>
        /// The source y and x, swapped, fill the last two slots: (2,3,5,7) becomes (1,0,3,2).
        /// </summary>
        public static List<Vector4> _10yx(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10yx = 0; _10yx < v.Count; _10yx++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10yx].y, v[_10yx].x));
            }

            return ret;
        }
        /// <summary>
        /// Ref form of _10yx; works in place because each element's x and y are read before it is
        /// overwritten.
        /// </summary>
        public static List<Vector4> _10yx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10yx = 0; _10yx < v.Count; _10yx++)
            {
                r[_10yx] = new Vector4(1.0f, 0.0f, v[_10yx].y, v[_10yx].x);
            }

            return r;
        }
        /// <summary>
        /// The source y fills both trailing slots: (2,3,5,7) becomes (1,0,3,3).
        /// </summary>
        public static List<Vector4> _10yy(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10yy = 0; _10yy < v.Count; _10yy++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10yy].y, v[_10yy].y));
            }

            return ret;
        }
        /// <summary>
        /// Overwrites r's leading entries; with an empty v, r is returned as passed.
        /// </summary>
        public static List<Vector4> _10yy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10yy = 0; _10yy < v.Count; _10yy++)
            {
                r[_10yy] = new Vector4(1.0f, 0.0f, v[_10yy].y, v[_10yy].y);
            }

            return r;
        }
        /// <summary>
        /// The source y and z fill the last two slots: (2,3,5,7) becomes (1,0,3,5).
        /// </summary>
        public static List<Vector4> _10yz(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10yz = 0; _10yz < v.Count; _10yz++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10yz].y, v[_10yz].z));
            }

            return ret;
        }
        /// <summary>
        /// Ref form of _10yz; r must be at least as long as v.
        /// </summary>
        public static List<Vector4> _10yz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10yz = 0; _10yz < v.Count; _10yz++)
            {
                r[_10yz] = new Vector4(1.0f, 0.0f, v[_10yz].y, v[_10yz].z);
            }

            return r;
        }
        /// <summary>
        /// The source y and w fill the last two slots: (2,3,5,7) becomes (1,0,3,7).
        /// </summary>
        public static List<Vector4> _10yw(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10yw = 0; _10yw < v.Count; _10yw++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10yw].y, v[_10yw].w));
            }

            return ret;
        }
        /// <summary>
        /// Writes into r rather than allocating, and returns r.
        /// </summary>
        public static List<Vector4> _10yw(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10yw = 0; _10yw < v.Count; _10yw++)
            {
                r[_10yw] = new Vector4(1.0f, 0.0f, v[_10yw].y, v[_10yw].w);
            }

            return r;
        }
        /// <summary>
        /// The source z moves to the third slot and w becomes 0: (2,3,5,7) becomes (1,0,5,0).
        /// </summary>
        public static List<Vector4> _10z0(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10z0 = 0; _10z0 < v.Count; _10z0++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10z0].z, 0.0f));
            }

            return ret;
        }
        /// <summary>
        /// Ref form of _10z0; slots of r past v.Count stay as they were.
        /// </summary>
        public static List<Vector4> _10z0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10z0 = 0; _10z0 < v.Count; _10z0++)
            {
                r[_10z0] = new Vector4(1.0f, 0.0f, v[_10z0].z, 0.0f);
            }

            return r;
        }
        /// <summary>
        /// The source z goes to the third slot and w is fixed at 1: (2,3,5,7) becomes (1,0,5,1).
        /// </summary>
        public static List<Vector4> _10z1(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10z1 = 0; _10z1 < v.Count; _10z1++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10z1].z, 1.0f));
            }

            return ret;
        }
        /// <summary>
        /// Same output as the allocating _10z1, stored by index into r.
        /// </summary>
        public static List<Vector4> _10z1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10z1 = 0; _10z1 < v.Count; _10z1++)
            {
                r[_10z1] = new Vector4(1.0f, 0.0f, v[_10z1].z, 1.0f);
            }

            return r;
        }
        /// <summary>
        /// The source z then x fill the last two slots: (2,3,5,7) becomes (1,0,5,2).
        /// </summary>
        public static List<Vector4> _10zx(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10zx = 0; _10zx < v.Count; _10zx++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10zx].z, v[_10zx].x));
            }

            return ret;
        }
        /// <summary>
        /// Ref form of _10zx; in-place use with v and r the same list is correct.
        /// </summary>
        public static List<Vector4> _10zx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10zx = 0; _10zx < v.Count; _10zx++)
            {
                r[_10zx] = new Vector4(1.0f, 0.0f, v[_10zx].z, v[_10zx].x);
            }

            return r;
        }
        /// <summary>
        /// The source z then y fill the last two slots: (2,3,5,7) becomes (1,0,5,3).
        /// </summary>
        public static List<Vector4> _10zy(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10zy = 0; _10zy < v.Count; _10zy++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10zy].z, v[_10zy].y));
            }

            return ret;
        }
        /// <summary>
        /// Writes (1,0,z,y) per element into the matching slot of r.
        /// </summary>
        public static List<Vector4> _10zy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10zy = 0; _10zy < v.Count; _10zy++)
            {
                r[_10zy] = new Vector4(1.0f, 0.0f, v[_10zy].z, v[_10zy].y);
            }

            return r;
        }
        /// <summary>
        /// The source z fills both trailing slots: (2,3,5,7) becomes (1,0,5,5).
        /// </summary>
        public static List<Vector4> _10zz(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10zz = 0; _10zz < v.Count; _10zz++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10zz].z, v[_10zz].z));
            }

            return ret;
        }
        /// <summary>
        /// Ref form of _10zz; throws if r has fewer elements than v.
        /// </summary>
        public static List<Vector4> _10zz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10zz = 0; _10zz < v.Count; _10zz++)
            {
                r[_10zz] = new Vector4(1.0f, 0.0f, v[_10zz].z, v[_10zz].z);
            }

            return r;
        }
        /// <summary>
        /// The source z and w keep their order but both appear in the last two slots: (2,3,5,7)
        /// becomes (1,0,5,7).
        /// </summary>
        public static List<Vector4> _10zw(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10zw = 0; _10zw < v.Count; _10zw++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10zw].z, v[_10zw].w));
            }

            return ret;
        }
        /// <summary>
        /// Stores into r and returns the same instance the caller passed.
        /// </summary>
        public static List<Vector4> _10zw(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10zw = 0; _10zw < v.Count; _10zw++)
            {
                r[_10zw] = new Vector4(1.0f, 0.0f, v[_10zw].z, v[_10zw].w);
            }

            return r;
        }
        /// <summary>
        /// The source w moves to the third slot and the last slot becomes 0: (2,3,5,7) becomes
        /// (1,0,7,0).
        /// </summary>
        public static List<Vector4> _10w0(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10w0 = 0; _10w0 < v.Count; _10w0++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10w0].w, 0.0f));
            }

            return ret;
        }
        /// <summary>
        /// Ref form of _10w0; only indices below v.Count are written.
        /// </summary>
        public static List<Vector4> _10w0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10w0 = 0; _10w0 < v.Count; _10w0++)
            {
                r[_10w0] = new Vector4(1.0f, 0.0f, v[_10w0].w, 0.0f);
            }

            return r;
        }
        /// <summary>
        /// The source w goes to the third slot and the last slot is fixed at 1: (2,3,5,7) becomes
        /// (1,0,7,1).
        /// </summary>
        public static List<Vector4> _10w1(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10w1 = 0; _10w1 < v.Count; _10w1++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10w1].w, 1.0f));
            }

            return ret;
        }
        /// <summary>
        /// Same vectors as the allocating _10w1, written into r.
        /// </summary>
        public static List<Vector4> _10w1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10w1 = 0; _10w1 < v.Count; _10w1++)
            {
                r[_10w1] = new Vector4(1.0f, 0.0f, v[_10w1].w, 1.0f);
            }

            return r;
        }
        /// <summary>
        /// The source w then x fill the last two slots: (2,3,5,7) becomes (1,0,7,2).
        /// </summary>
        public static List<Vector4> _10wx(List<Vector4> v)
        {
            List<Vector4> ret = new List<Vector4>(v.Count);

            for (int _10wx = 0; _10wx < v.Count; _10wx++)
            {
                ret.Add(new Vector4(1.0f, 0.0f, v[_10wx].w, v[_10wx].x));
            }

            return ret;
        }
        /// <summary>
        /// Ref form of _10wx; like every ref form here it needs r.Count of at least v.Count and
        /// returns r itself.
        /// </summary>
        public static List<Vector4> _10wx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int _10wx = 0; _10wx < v.Count; _10wx++)
            {
                r[_10wx] = new Vector4(1.0f, 0.0f, v[_10wx].w, v[_10wx].x);
            }

            return r;
        }
    }
}
