/*
 * Builds, for each Vector4 in a list, a new Vector4 whose components follow the method name read
 * left to right: the digits 1 and 0 are written as constants, and the letters x, y, z and w copy
 * that component of the input element. Each pattern comes in two forms that compute the same
 * values. One returns a fresh list whose capacity is set to the input count. The other overwrites
 * the first v.Count slots of a caller-supplied list r and returns that same list. Nothing is
 * shared between calls, and no call depends on another having run first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Pattern 1,0,w,y: input (2,3,4,5) gives (1,0,5,3), because the third slot takes w and the
        /// fourth takes y. Input order is kept, so output element i comes from input element i. A
        /// null v throws at v.Count, and an empty v yields an empty list.
        /// </summary>
        public static List<Vector4> _10wy(List<Vector4> v)
        {
            // With the capacity set to v.Count, the Add calls below fill the list without the
            // backing array growing. The list starts with Count 0, so Add must be used here rather
            // than indexing.
            List<Vector4> rs = new List<Vector4>(v.Count);
            // The list is not changed inside the loop, so the loop runs exactly v.Count times.
            for (int i = 0; i < v.Count; i++)
            {
                // v[i] is read twice through the List indexer. Each read returns a copy of the
                // struct, so the input list is not modified.
                rs.Add(new Vector4(1f, 0f, v[i].w, v[i].y));
            }
            return rs;
        }
      
      
        /// <summary>
        /// Writes the same values as the one-argument _10wy into r instead of allocating. r must
        /// already hold at least v.Count elements. Indexing past r.Count throws
        /// ArgumentOutOfRangeException, and any slots written before that stay changed. Slots at
        /// v.Count and beyond are left as they were, so an r with Count 5 and a v with Count 3
        /// keeps its last two entries.
        /// </summary>
        public static List<Vector4> _10wy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // The right side is built from v[i] before the store, so the same list can be
                // passed as both v and r. Each element is read before its own slot is overwritten,
                // and later indices are not touched yet.
                r[i] = new Vector4(1f, 0f, v[i].w, v[i].y);
            }
            // Returns the list that r refers to, which is the same object the caller passed in. r
            // itself is never reassigned, so the result can be chained or ignored.
            return r;
        }
      
      
        /// <summary>
        /// Pattern 1,0,w,z: input (2,3,4,5) becomes (1,0,5,4).
        /// </summary>
        public static List<Vector4> _10wz(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 0f, v[i].w, v[i].z));
            }
            return rs;
        }
      
      
        /// <summary>
        /// In-place counterpart of _10wz. It needs r.Count to be at least v.Count and leaves any
        /// further entries of r as they were.
        /// </summary>
        public static List<Vector4> _10wz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 0f, v[i].w, v[i].z);
            }
            return r;
        }
      
      
        /// <summary>
        /// Both variable slots take w, so (2,3,4,5) becomes (1,0,5,5). The x, y and z of the input
        /// are not read.
        /// </summary>
        public static List<Vector4> _10ww(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 0f, v[i].w, v[i].w));
            }
            return rs;
        }
      
      
        /// <summary>
        /// Writes (1,0,w,w) into each of the first v.Count slots of r. If r is shorter, the call
        /// throws partway through, after the earlier slots have already been overwritten.
        /// </summary>
        public static List<Vector4> _10ww(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 0f, v[i].w, v[i].w);
            }
            return r;
        }
      
      
        /// <summary>
        /// The result uses no input components at all; v only supplies the count. Three inputs of
        /// any value give three copies of (1,1,0,0), and an empty v still gives an empty list.
        /// </summary>
        public static List<Vector4> _1100(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, 0f, 0f));
            }
            return rs;
        }
      
      
        /// <summary>
        /// Fills the first v.Count entries of r with (1,1,0,0) whatever v holds. Only v.Count is
        /// used, and r needs at least that many elements.
        /// </summary>
        public static List<Vector4> _1100(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, 0f, 0f);
            }
            return r;
        }
      
      
        /// <summary>
        /// Adds the constant (1,1,0,1) once per element. The values in v are ignored, and only its
        /// count decides how many vectors are added.
        /// </summary>
        public static List<Vector4> _1101(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, 0f, 1f));
            }
            return rs;
        }
      
      
        public static List<Vector4> _1101(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, 0f, 1f);
            }
            return r;
        }
      
      
        /// <summary>
        /// Pattern 1,1,0,x: (2,3,4,5) becomes (1,1,0,2), with the input x moved to the last slot.
        /// </summary>
        public static List<Vector4> _110x(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, 0f, v[i].x));
            }
            return rs;
        }
      
      
        public static List<Vector4> _110x(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, 0f, v[i].x);
            }
            return r;
        }
      
      
        /// <summary>
        /// Pattern 1,1,0,y: (2,3,4,5) becomes (1,1,0,3).
        /// </summary>
        public static List<Vector4> _110y(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, 0f, v[i].y));
            }
            return rs;
        }
      
      
        public static List<Vector4> _110y(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, 0f, v[i].y);
            }
            return r;
        }
      
      
        public static List<Vector4> _110z(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, 0f, v[i].z));
            }
            return rs;
        }
      
      
        public static List<Vector4> _110z(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, 0f, v[i].z);
            }
            return r;
        }
      
      
        public static List<Vector4> _110w(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, 0f, v[i].w));
            }
            return rs;
        }
      
      
        public static List<Vector4> _110w(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, 0f, v[i].w);
            }
            return r;
        }
      
      
        /// <summary>
        /// Another constant pattern: each output is (1,1,1,0) whatever the input, with one output
        /// per element of v.
        /// </summary>
        public static List<Vector4> _1110(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, 1f, 0f));
            }
            return rs;
        }
      
      
        public static List<Vector4> _1110(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, 1f, 0f);
            }
            return r;
        }
      
      
        /// <summary>
        /// Each output is (1,1,1,1), so a v holding 4 elements gives four all-ones vectors.
        /// </summary>
        public static List<Vector4> _1111(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, 1f, 1f));
            }
            return rs;
        }
      
      
        public static List<Vector4> _1111(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, 1f, 1f);
            }
            return r;
        }
      
      
        /// <summary>
        /// Pattern 1,1,1,x: (2,3,4,5) becomes (1,1,1,2).
        /// </summary>
        public static List<Vector4> _111x(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, 1f, v[i].x));
            }
            return rs;
        }
      
      
        public static List<Vector4> _111x(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, 1f, v[i].x);
            }
            return r;
        }
      
      
        public static List<Vector4> _111y(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, 1f, v[i].y));
            }
            return rs;
        }
      
      
        public static List<Vector4> _111y(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, 1f, v[i].y);
            }
            return r;
        }
      
      
        public static List<Vector4> _111z(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, 1f, v[i].z));
            }
            return rs;
        }
      
      
        public static List<Vector4> _111z(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, 1f, v[i].z);
            }
            return r;
        }
      
      
        /// <summary>
        /// Keeps only w and moves it to the last slot: (2,3,4,5) becomes (1,1,1,5).
        /// </summary>
        public static List<Vector4> _111w(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, 1f, v[i].w));
            }
            return rs;
        }
      
      
        public static List<Vector4> _111w(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, 1f, v[i].w);
            }
            return r;
        }
      
      
        /// <summary>
        /// Pattern 1,1,x,0: the input x goes to the third slot and the fourth is the constant 0, so
        /// (2,3,4,5) becomes (1,1,2,0).
        /// </summary>
        public static List<Vector4> _11x0(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].x, 0f));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11x0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].x, 0f);
            }
            return r;
        }
      
      
        public static List<Vector4> _11x1(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].x, 1f));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11x1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].x, 1f);
            }
            return r;
        }
      
      
        /// <summary>
        /// x is copied into both variable slots: (2,3,4,5) becomes (1,1,2,2).
        /// </summary>
        public static List<Vector4> _11xx(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].x, v[i].x));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11xx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].x, v[i].x);
            }
            return r;
        }
      
      
        /// <summary>
        /// Copies x and y into the last two slots in their own order: (2,3,4,5) becomes (1,1,2,3).
        /// </summary>
        public static List<Vector4> _11xy(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].x, v[i].y));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11xy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].x, v[i].y);
            }
            return r;
        }
      
      
        public static List<Vector4> _11xz(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].x, v[i].z));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11xz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].x, v[i].z);
            }
            return r;
        }
      
      
        public static List<Vector4> _11xw(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].x, v[i].w));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11xw(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].x, v[i].w);
            }
            return r;
        }
      
      
        public static List<Vector4> _11y0(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].y, 0f));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11y0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].y, 0f);
            }
            return r;
        }
      
      
        /// <summary>
        /// Pattern 1,1,y,1: (2,3,4,5) becomes (1,1,3,1), with the input y in the third slot
        /// followed by a constant 1.
        /// </summary>
        public static List<Vector4> _11y1(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].y, 1f));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11y1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].y, 1f);
            }
            return r;
        }
      
      
        /// <summary>
        /// Uses the same components as _11xy but swapped: (2,3,4,5) becomes (1,1,3,2).
        /// </summary>
        public static List<Vector4> _11yx(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].y, v[i].x));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11yx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].y, v[i].x);
            }
            return r;
        }
      
      
        public static List<Vector4> _11yy(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].y, v[i].y));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11yy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].y, v[i].y);
            }
            return r;
        }
      
      
        public static List<Vector4> _11yz(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].y, v[i].z));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11yz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].y, v[i].z);
            }
            return r;
        }
      
      
        public static List<Vector4> _11yw(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].y, v[i].w));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11yw(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].y, v[i].w);
            }
            return r;
        }
      
      
        /// <summary>
        /// Pattern 1,1,z,0: (2,3,4,5) becomes (1,1,4,0).
        /// </summary>
        public static List<Vector4> _11z0(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].z, 0f));
            }
            return rs;
        }
      
      
        /// <summary>
        /// In-place form of _11z0. r needs a Count of at least v.Count. r may be the same list as
        /// v, because each slot is written only after its own source element is read.
        /// </summary>
        public static List<Vector4> _11z0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].z, 0f);
            }
            return r;
        }
      
      
        public static List<Vector4> _11z1(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].z, 1f));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11z1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].z, 1f);
            }
            return r;
        }
      
      
        /// <summary>
        /// Pattern 1,1,z,x: (2,3,4,5) becomes (1,1,4,2).
        /// </summary>
        public static List<Vector4> _11zx(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].z, v[i].x));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11zx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].z, v[i].x);
            }
            return r;
        }
      
      
        public static List<Vector4> _11zy(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].z, v[i].y));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11zy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].z, v[i].y);
            }
            return r;
        }
      
      
        /// <summary>
        /// (2,3,4,5) becomes (1,1,4,4), because only the z of each input is used.
        /// </summary>
        public static List<Vector4> _11zz(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].z, v[i].z));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11zz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].z, v[i].z);
            }
            return r;
        }
      
      
        /// <summary>
        /// Keeps z and w in their own slots and replaces x and y with 1: (2,3,4,5) becomes
        /// (1,1,4,5).
        /// </summary>
        public static List<Vector4> _11zw(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].z, v[i].w));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11zw(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].z, v[i].w);
            }
            return r;
        }
      
      
        /// <summary>
        /// Pattern 1,1,w,0: (2,3,4,5) becomes (1,1,5,0).
        /// </summary>
        public static List<Vector4> _11w0(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].w, 0f));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11w0(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].w, 0f);
            }
            return r;
        }
      
      
        /// <summary>
        /// Pattern 1,1,w,1: (2,3,4,5) becomes (1,1,5,1).
        /// </summary>
        public static List<Vector4> _11w1(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].w, 1f));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11w1(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].w, 1f);
            }
            return r;
        }
      
      
        /// <summary>
        /// Pattern 1,1,w,x: (2,3,4,5) becomes (1,1,5,2), with w moved forward and x moved to the
        /// end.
        /// </summary>
        public static List<Vector4> _11wx(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].w, v[i].x));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11wx(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].w, v[i].x);
            }
            return r;
        }
      
      
        public static List<Vector4> _11wy(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].w, v[i].y));
            }
            return rs;
        }
      
      
        public static List<Vector4> _11wy(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].w, v[i].y);
            }
            return r;
        }
      
      
        /// <summary>
        /// Pattern 1,1,w,z: (2,3,4,5) becomes (1,1,5,4), the reverse of the order that _11zw keeps.
        /// </summary>
        public static List<Vector4> _11wz(List<Vector4> v)
        {
            List<Vector4> rs = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                rs.Add(new Vector4(1f, 1f, v[i].w, v[i].z));
            }
            return rs;
        }
      
      
        /// <summary>
        /// Overwrites r[0] through r[v.Count-1] with (1,1,w,z) taken from the matching v element,
        /// then returns r. With an empty v nothing is written, and r comes back unchanged.
        /// </summary>
        public static List<Vector4> _11wz(List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1f, 1f, v[i].w, v[i].z);
            }
            return r;
        }
    }
    
}
