/*
 * Builds reshuffled copies of lists of Vector4, with one method for each fixed output pattern.
 * Each output element is assembled from the input element at the same index, using its z, w, x and
 * y components or the constants 0 and 1. Most patterns have two overloads: one allocates a fresh
 * list sized to the input and appends to it, and the other overwrites the first v.Count slots of a
 * list the caller supplies and returns that same list. The input list is only read, and no state
 * is shared between calls, so the methods can be called in any order. A null input list throws on
 * the first read of v.Count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Returns a new list whose element i is (v[i].z, v[i].w, v[i].z, 1), so (1, 2, 3, 4)
        /// becomes (3, 4, 3, 1). An empty input yields an empty list.
        /// </summary>
        public static List<Vector4> zwz1(List<Vector4> v)
        {
            // Presetting the capacity to v.Count means the Add calls below never regrow the
            // backing array. Count still starts at 0, which is why this overload appends rather
            // than assigning by index.
            List<Vector4> result = new List<Vector4>(v.Count);
            // Vector4 is a struct, so v[i] hands back a copy and reading its fields leaves the
            // input untouched. Output order matches input order index for index.
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].z, v[i].w, v[i].z, 1f));
            return result;
        }
        /// <summary>
        /// Writes into r by index, so r must already hold at least v.Count elements or the List
        /// indexer throws ArgumentOutOfRangeException. A list created with only a capacity has
        /// Count 0 and fails on the first write. Slots past v.Count keep their old values. Passing
        /// the same list as both v and r works in place, because every component of v[i] is read
        /// before r[i] is replaced. r is never reassigned, so the returned list is the caller's
        /// own.
        /// </summary>
        public static List<Vector4> zwz1(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].z, v[i].w, v[i].z, 1f); return r; }

        /// <summary>
        /// Element i becomes (z, w, z, x), so (5, 6, 7, 8) gives (7, 8, 7, 5).
        /// </summary>
        public static List<Vector4> zwzx(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].z, v[i].w, v[i].z, v[i].x));
            return result;
        }
        /// <summary>
        /// Has the same contract as the other in-place overloads: r needs Count &gt;= v.Count, and
        /// only indices 0 through v.Count - 1 are rewritten.
        /// </summary>
        public static List<Vector4> zwzx(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].z, v[i].w, v[i].z, v[i].x); return r; }

        /// <summary>
        /// Element i becomes (z, w, z, y), so (5, 6, 7, 8) gives (7, 8, 7, 6).
        /// </summary>
        public static List<Vector4> zwzy(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].z, v[i].w, v[i].z, v[i].y));
            return result;
        }
        /// <summary>
        /// Returns r itself rather than a copy, so chained in-place calls keep writing into one
        /// buffer.
        /// </summary>
        public static List<Vector4> zwzy(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].z, v[i].w, v[i].z, v[i].y); return r; }

        /// <summary>
        /// Here z fills three of the four slots, so (5, 6, 7, 8) gives (7, 8, 7, 7).
        /// </summary>
        public static List<Vector4> zwzz(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].z, v[i].w, v[i].z, v[i].z));
            return result;
        }
        /// <summary>
        /// With v and r the same list, each element becomes its own (z, w, z, z) in one pass with
        /// no temporary list.
        /// </summary>
        public static List<Vector4> zwzz(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].z, v[i].w, v[i].z, v[i].z); return r; }

        /// <summary>
        /// Repeats the z, w pair twice, so (5, 6, 7, 8) gives (7, 8, 7, 8).
        /// </summary>
        public static List<Vector4> zwzw(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].z, v[i].w, v[i].z, v[i].w));
            return result;
        }
        /// <summary>
        /// If v is longer than r, this throws partway through, after r[0] to r[r.Count - 1] have
        /// already been overwritten, and that partial update stays in place.
        /// </summary>
        public static List<Vector4> zwzw(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].z, v[i].w, v[i].z, v[i].w); return r; }

        /// <summary>
        /// The last slot is the constant 0 rather than a component, so (5, 6, 7, 8) gives (7, 8, 8,
        /// 0).
        /// </summary>
        public static List<Vector4> zww0(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].z, v[i].w, v[i].w, 0f));
            return result;
        }
        /// <summary>
        /// An empty v leaves r unchanged, and r is returned as is.
        /// </summary>
        public static List<Vector4> zww0(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].z, v[i].w, v[i].w, 0f); return r; }

        /// <summary>
        /// The last slot is the constant 1, so (5, 6, 7, 8) gives (7, 8, 8, 1).
        /// </summary>
        public static List<Vector4> zww1(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].z, v[i].w, v[i].w, 1f));
            return result;
        }
        /// <summary>
        /// Overwrites r[i] with (z, w, w, 1) for each i below v.Count.
        /// </summary>
        public static List<Vector4> zww1(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].z, v[i].w, v[i].w, 1f); return r; }

        /// <summary>
        /// Produces (z, w, w, x), so (5, 6, 7, 8) gives (7, 8, 8, 5).
        /// </summary>
        public static List<Vector4> zwwx(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].z, v[i].w, v[i].w, v[i].x));
            return result;
        }
        /// <summary>
        /// In-place form of (z, w, w, x). Because x is read before r[i] is written, aliasing v and
        /// r still produces the right result.
        /// </summary>
        public static List<Vector4> zwwx(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].z, v[i].w, v[i].w, v[i].x); return r; }

        /// <summary>
        /// Produces (z, w, w, y), so (5, 6, 7, 8) gives (7, 8, 8, 6).
        /// </summary>
        public static List<Vector4> zwwy(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].z, v[i].w, v[i].w, v[i].y));
            return result;
        }
        /// <summary>
        /// Writes (z, w, w, y) into the existing slots of r.
        /// </summary>
        public static List<Vector4> zwwy(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].z, v[i].w, v[i].w, v[i].y); return r; }

        /// <summary>
        /// Produces (z, w, w, z), so (5, 6, 7, 8) gives (7, 8, 8, 7).
        /// </summary>
        public static List<Vector4> zwwz(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].z, v[i].w, v[i].w, v[i].z));
            return result;
        }
        /// <summary>
        /// Writes (z, w, w, z) into r and leaves any elements of r past v.Count as they were.
        /// </summary>
        public static List<Vector4> zwwz(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].z, v[i].w, v[i].w, v[i].z); return r; }

        /// <summary>
        /// Copies w into the last three slots, so (5, 6, 7, 8) gives (7, 8, 8, 8).
        /// </summary>
        public static List<Vector4> zwww(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].z, v[i].w, v[i].w, v[i].w));
            return result;
        }
        /// <summary>
        /// Writes (z, w, w, w) into r by index.
        /// </summary>
        public static List<Vector4> zwww(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].z, v[i].w, v[i].w, v[i].w); return r; }

        /// <summary>
        /// Moves w into the first slot and zeroes the rest, so (5, 6, 7, 8) gives (8, 0, 0, 0).
        /// </summary>
        public static List<Vector4> w000(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, 0f, 0f));
            return result;
        }
        /// <summary>
        /// Overwrites the first v.Count slots of r with (w, 0, 0, 0).
        /// </summary>
        public static List<Vector4> w000(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, 0f, 0f); return r; }

        /// <summary>
        /// Produces (w, 0, 0, 1), so (5, 6, 7, 8) gives (8, 0, 0, 1).
        /// </summary>
        public static List<Vector4> w001(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, 0f, 1f));
            return result;
        }
        /// <summary>
        /// Overwrites the first v.Count slots of r with (w, 0, 0, 1).
        /// </summary>
        public static List<Vector4> w001(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, 0f, 1f); return r; }

        /// <summary>
        /// Produces (w, 0, 0, x), so (5, 6, 7, 8) gives (8, 0, 0, 5).
        /// </summary>
        public static List<Vector4> w00x(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, 0f, v[i].x));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, 0, x). Old values in r are discarded, not blended.
        /// </summary>
        public static List<Vector4> w00x(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, 0f, v[i].x); return r; }

        /// <summary>
        /// Produces (w, 0, 0, y), so (5, 6, 7, 8) gives (8, 0, 0, 6).
        /// </summary>
        public static List<Vector4> w00y(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, 0f, v[i].y));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, 0, y) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w00y(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, 0f, v[i].y); return r; }

        /// <summary>
        /// Produces (w, 0, 0, z), so (5, 6, 7, 8) gives (8, 0, 0, 7).
        /// </summary>
        public static List<Vector4> w00z(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, 0f, v[i].z));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, 0, z) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w00z(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, 0f, v[i].z); return r; }

        /// <summary>
        /// Puts w at both ends, so (5, 6, 7, 8) gives (8, 0, 0, 8).
        /// </summary>
        public static List<Vector4> w00w(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, 0f, v[i].w));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, 0, w) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w00w(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, 0f, v[i].w); return r; }

        /// <summary>
        /// Only w comes from the input, so (5, 6, 7, 8) gives (8, 0, 1, 0).
        /// </summary>
        public static List<Vector4> w010(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, 1f, 0f));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, 1, 0) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w010(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, 1f, 0f); return r; }

        /// <summary>
        /// Produces (w, 0, 1, 1), so (5, 6, 7, 8) gives (8, 0, 1, 1).
        /// </summary>
        public static List<Vector4> w011(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, 1f, 1f));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, 1, 1) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w011(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, 1f, 1f); return r; }

        /// <summary>
        /// Produces (w, 0, 1, x), so (5, 6, 7, 8) gives (8, 0, 1, 5).
        /// </summary>
        public static List<Vector4> w01x(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, 1f, v[i].x));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, 1, x) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w01x(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, 1f, v[i].x); return r; }

        /// <summary>
        /// Produces (w, 0, 1, y), so (5, 6, 7, 8) gives (8, 0, 1, 6).
        /// </summary>
        public static List<Vector4> w01y(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, 1f, v[i].y));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, 1, y) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w01y(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, 1f, v[i].y); return r; }

        /// <summary>
        /// Produces (w, 0, 1, z), so (5, 6, 7, 8) gives (8, 0, 1, 7).
        /// </summary>
        public static List<Vector4> w01z(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, 1f, v[i].z));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, 1, z) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w01z(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, 1f, v[i].z); return r; }

        /// <summary>
        /// Produces (w, 0, 1, w), so (5, 6, 7, 8) gives (8, 0, 1, 8).
        /// </summary>
        public static List<Vector4> w01w(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, 1f, v[i].w));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, 1, w) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w01w(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, 1f, v[i].w); return r; }

        /// <summary>
        /// Produces (w, 0, x, 0), so (5, 6, 7, 8) gives (8, 0, 5, 0).
        /// </summary>
        public static List<Vector4> w0x0(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, v[i].x, 0f));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, x, 0) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w0x0(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, v[i].x, 0f); return r; }

        /// <summary>
        /// Produces (w, 0, x, 1), so (5, 6, 7, 8) gives (8, 0, 5, 1).
        /// </summary>
        public static List<Vector4> w0x1(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, v[i].x, 1f));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, x, 1) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w0x1(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, v[i].x, 1f); return r; }

        /// <summary>
        /// Produces (w, 0, x, x), so (5, 6, 7, 8) gives (8, 0, 5, 5).
        /// </summary>
        public static List<Vector4> w0xx(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, v[i].x, v[i].x));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, x, x) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w0xx(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, v[i].x, v[i].x); return r; }

        /// <summary>
        /// Produces (w, 0, x, y), so (5, 6, 7, 8) gives (8, 0, 5, 6).
        /// </summary>
        public static List<Vector4> w0xy(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, v[i].x, v[i].y));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, x, y) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w0xy(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, v[i].x, v[i].y); return r; }

        /// <summary>
        /// Produces (w, 0, x, z), so (5, 6, 7, 8) gives (8, 0, 5, 7).
        /// </summary>
        public static List<Vector4> w0xz(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, v[i].x, v[i].z));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, x, z) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w0xz(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, v[i].x, v[i].z); return r; }

        /// <summary>
        /// Produces (w, 0, x, w), so (5, 6, 7, 8) gives (8, 0, 5, 8).
        /// </summary>
        public static List<Vector4> w0xw(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, v[i].x, v[i].w));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, x, w) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w0xw(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, v[i].x, v[i].w); return r; }

        /// <summary>
        /// Produces (w, 0, y, 0), so (5, 6, 7, 8) gives (8, 0, 6, 0).
        /// </summary>
        public static List<Vector4> w0y0(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, v[i].y, 0f));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, y, 0) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w0y0(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, v[i].y, 0f); return r; }

        /// <summary>
        /// Produces (w, 0, y, 1), so (5, 6, 7, 8) gives (8, 0, 6, 1).
        /// </summary>
        public static List<Vector4> w0y1(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, v[i].y, 1f));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, y, 1) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w0y1(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, v[i].y, 1f); return r; }

        /// <summary>
        /// Produces (w, 0, y, x), so (5, 6, 7, 8) gives (8, 0, 6, 5).
        /// </summary>
        public static List<Vector4> w0yx(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, v[i].y, v[i].x));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, y, x) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w0yx(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, v[i].y, v[i].x); return r; }

        /// <summary>
        /// Produces (w, 0, y, y), so (5, 6, 7, 8) gives (8, 0, 6, 6).
        /// </summary>
        public static List<Vector4> w0yy(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, v[i].y, v[i].y));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, y, y) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w0yy(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, v[i].y, v[i].y); return r; }

        /// <summary>
        /// Produces (w, 0, y, z), so (5, 6, 7, 8) gives (8, 0, 6, 7).
        /// </summary>
        public static List<Vector4> w0yz(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, v[i].y, v[i].z));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, y, z) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w0yz(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, v[i].y, v[i].z); return r; }

        /// <summary>
        /// Produces (w, 0, y, w), so (5, 6, 7, 8) gives (8, 0, 6, 8).
        /// </summary>
        public static List<Vector4> w0yw(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, v[i].y, v[i].w));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, y, w) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w0yw(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, v[i].y, v[i].w); return r; }

        /// <summary>
        /// Produces (w, 0, z, 0), so (5, 6, 7, 8) gives (8, 0, 7, 0).
        /// </summary>
        public static List<Vector4> w0z0(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, v[i].z, 0f));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, z, 0) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w0z0(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, v[i].z, 0f); return r; }

        /// <summary>
        /// Produces (w, 0, z, 1), so (5, 6, 7, 8) gives (8, 0, 7, 1).
        /// </summary>
        public static List<Vector4> w0z1(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, v[i].z, 1f));
            return result;
        }
        /// <summary>
        /// Writes (w, 0, z, 1) into the first v.Count slots of r.
        /// </summary>
        public static List<Vector4> w0z1(List<Vector4> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) r[i] = new Vector4(v[i].w, 0f, v[i].z, 1f); return r; }

        /// <summary>
        /// Produces (w, 0, z, x), so (5, 6, 7, 8) gives (8, 0, 7, 5). This pattern has only the
        /// allocating form, so each call creates a new list.
        /// </summary>
        public static List<Vector4> w0zx(List<Vector4> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) result.Add(new Vector4(v[i].w, 0f, v[i].z, v[i].x));
            return result;
        }
    }
}
