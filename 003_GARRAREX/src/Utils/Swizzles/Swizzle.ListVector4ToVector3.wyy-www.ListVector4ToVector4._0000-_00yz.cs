/*
 * Builds per-element swizzles of Unity Vector4 lists, reordering, repeating or dropping components
 * and filling slots with the constants 0 or 1, into Vector3 or Vector4 lists. Each swizzle comes
 * as a pair of overloads. One allocates a fresh list and appends one result per input element. The
 * other overwrites the first v.Count entries of a caller-supplied list and returns that same list.
 * No state is shared between methods, and each element's result depends only on the input element
 * at the same index.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Returns a new list of (w, y, y) per element, so (1,2,3,4) becomes (4,2,2). A null v
        /// throws NullReferenceException at v.Count, and an empty v yields an empty list.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wyy(List<Vector4> v)
        {
            // Capacity is preset to the input length so the Add calls below never have to grow the
            // backing array.
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Each v[i] is a separate List indexer call that returns a copy of the struct, so
                // reading its fields never alters the input list.
                r.Add(new Vector3(v[i].w, v[i].y, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// Writes into an existing list instead of allocating. r must already hold at least v.Count
        /// elements, or the indexer throws ArgumentOutOfRangeException. Entries past v.Count keep
        /// their old values, and r is never reassigned, so the caller's variable still points to
        /// the same list.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wyy(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Indexer assignment replaces slot i rather than appending. If v is empty the loop
                // never runs and r is returned as passed, even when it is null.
                r[i] = new Vector3(v[i].w, v[i].y, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Keeps y and z in order behind a leading w, so (1,2,3,4) becomes (4,2,3); x is dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wyz(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector3(v[i].w, v[i].y, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// In-place form of wyz; same length precondition on r as the other ref overloads.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wyz(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].w, v[i].y, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Repeats w in the first and last slots around y, so (1,2,3,4) becomes (4,2,4).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wyw(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector3(v[i].w, v[i].y, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// Only the first v.Count entries of r are overwritten with (w, y, w).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wyw(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].w, v[i].y, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Puts a literal 0 in the third slot, so (1,2,3,4) becomes (4,3,0); the input x and y are
        /// ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wz0(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector3(v[i].w, v[i].z, 0.0f));
            }
            return r;
        }

        /// <summary>
        /// The constant 0 is written for every element regardless of the input's components.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wz0(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].w, v[i].z, 0.0f);
            }
            return r;
        }

        /// <summary>
        /// Same as wz0 but with the constant 1 in the third slot: (1,2,3,4) becomes (4,3,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wz1(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector3(v[i].w, v[i].z, 1.0f));
            }
            return r;
        }

        /// <summary>
        /// In-place form of wz1; r shorter than v throws partway through, leaving the earlier
        /// entries already overwritten.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wz1(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].w, v[i].z, 1.0f);
            }
            return r;
        }

        /// <summary>
        /// Rotates x to the end after w and z, so (5,6,7,8) becomes (8,7,5); y is dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wzx(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector3(v[i].w, v[i].z, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// Writes (w, z, x) into r[i] for each index of v.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wzx(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].w, v[i].z, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Yields y, z, w in reverse order, so (1,2,3,4) becomes (4,3,2).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wzy(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector3(v[i].w, v[i].z, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// In-place form of wzy; x of each input element is not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wzy(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].w, v[i].z, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Duplicates z after w, so (1,2,3,4) becomes (4,3,3).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wzz(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector3(v[i].w, v[i].z, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// Overwrites r[i] with (w, z, z); r keeps its Count because nothing is appended.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wzz(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].w, v[i].z, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Places w on both sides of z, so (1,2,3,4) becomes (4,3,4).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wzw(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector3(v[i].w, v[i].z, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// In-place form of wzw, with the same length requirement on r.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wzw(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].w, v[i].z, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Copies w into the first two slots and 0 into the third, so (1,2,3,4) becomes (4,4,0).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> ww0(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector3(v[i].w, v[i].w, 0.0f));
            }
            return r;
        }

        /// <summary>
        /// Each written value depends only on w of the matching input element.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> ww0(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].w, v[i].w, 0.0f);
            }
            return r;
        }

        /// <summary>
        /// Like ww0 but ends in 1, so (1,2,3,4) becomes (4,4,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> ww1(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector3(v[i].w, v[i].w, 1.0f));
            }
            return r;
        }

        /// <summary>
        /// In-place form of ww1; entries of r beyond v.Count are left untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> ww1(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].w, v[i].w, 1.0f);
            }
            return r;
        }

        /// <summary>
        /// Two copies of w followed by x, so (1,2,3,4) becomes (4,4,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wwx(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector3(v[i].w, v[i].w, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// Writes (w, w, x) per index.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wwx(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].w, v[i].w, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Two copies of w followed by y, so (1,2,3,4) becomes (4,4,2).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wwy(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector3(v[i].w, v[i].w, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// In-place form of wwy.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wwy(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].w, v[i].w, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Two copies of w followed by z, so (1,2,3,4) becomes (4,4,3).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wwz(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector3(v[i].w, v[i].w, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// In-place form of wwz, with the same precondition that r.Count is at least v.Count.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> wwz(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].w, v[i].w, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Broadcasts w to all three slots, so (1,2,3,4) becomes (4,4,4).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> www(List<Vector4> v)
        {
            var r = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector3(v[i].w, v[i].w, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// In-place form of www; the returned reference is r itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<Vector3> www(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(v[i].w, v[i].w, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Reads only v.Count, never the elements, so the result is v.Count zero vectors. For
        /// example, three inputs give three (0,0,0,0) entries and an empty input gives an empty
        /// list.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _0000(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, 0.0f, 0.0f));
            }
            return r;
        }

        /// <summary>
        /// Zeroes the first v.Count entries of r. Because the input and output types match, r may
        /// be the same list as v, which then gets cleared element by element.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _0000(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, 0.0f, 0.0f);
            }
            return r;
        }

        /// <summary>
        /// Produces v.Count copies of (0,0,0,1) whatever the input values are.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _0001(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, 0.0f, 1.0f));
            }
            return r;
        }

        /// <summary>
        /// Sets the first v.Count entries of r to (0,0,0,1) and leaves the rest as they were.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _0001(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, 0.0f, 1.0f);
            }
            return r;
        }

        /// <summary>
        /// Moves x into the w slot and zeroes the rest, so (1,2,3,4) becomes (0,0,0,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _000x(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, 0.0f, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// The arguments, including v[i].x, are evaluated before the indexer setter runs, so
        /// passing the same list as v and r still rewrites each element correctly in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _000x(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, 0.0f, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Moves y into the w slot, so (1,2,3,4) becomes (0,0,0,2).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _000y(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, 0.0f, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// In-place form of _000y.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _000y(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, 0.0f, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Moves z into the w slot, so (1,2,3,4) becomes (0,0,0,3).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _000z(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, 0.0f, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// In-place form of _000z.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _000z(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, 0.0f, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Keeps only w, in its own slot, so (1,2,3,4) becomes (0,0,0,4).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _000w(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, 0.0f, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// When r is the same list as v, this clears x, y and z of each element while keeping w.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _000w(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, 0.0f, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Produces v.Count copies of (0,0,1,0); the input elements are never read.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _0010(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, 1.0f, 0.0f));
            }
            return r;
        }

        /// <summary>
        /// Overwrites the first v.Count entries with (0,0,1,0).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _0010(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, 1.0f, 0.0f);
            }
            return r;
        }

        /// <summary>
        /// Produces v.Count copies of (0,0,1,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _0011(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, 1.0f, 1.0f));
            }
            return r;
        }

        /// <summary>
        /// In-place form of _0011.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _0011(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, 1.0f, 1.0f);
            }
            return r;
        }

        /// <summary>
        /// Constant 1 in z with x moved to w, so (1,2,3,4) becomes (0,0,1,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _001x(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, 1.0f, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// In-place form of _001x.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _001x(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, 1.0f, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Constant 1 in z with y moved to w, so (1,2,3,4) becomes (0,0,1,2).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _001y(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, 1.0f, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// In-place form of _001y.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _001y(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, 1.0f, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Constant 1 in z with the input z moved to w, so (1,2,3,4) becomes (0,0,1,3).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _001z(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, 1.0f, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// In-place form of _001z.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _001z(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, 1.0f, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Constant 1 in z with w kept in w, so (1,2,3,4) becomes (0,0,1,4).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _001w(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, 1.0f, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// In-place form of _001w.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _001w(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, 1.0f, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Moves x into the z slot with zeros elsewhere, so (1,2,3,4) becomes (0,0,1,0).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00x0(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, v[i].x, 0.0f));
            }
            return r;
        }

        /// <summary>
        /// In-place form of _00x0.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00x0(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, v[i].x, 0.0f);
            }
            return r;
        }

        /// <summary>
        /// x into z and constant 1 into w, so (1,2,3,4) becomes (0,0,1,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00x1(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, v[i].x, 1.0f));
            }
            return r;
        }

        /// <summary>
        /// In-place form of _00x1.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00x1(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, v[i].x, 1.0f);
            }
            return r;
        }

        /// <summary>
        /// Duplicates x into both z and w, so (1,2,3,4) becomes (0,0,1,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00xx(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, v[i].x, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// In-place form of _00xx.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00xx(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, v[i].x, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Shifts x and y up into z and w, so (1,2,3,4) becomes (0,0,1,2).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00xy(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, v[i].x, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// Element i is read in full before slot i is written, and no other index is read, so using
        /// v as r shifts each element in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00xy(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, v[i].x, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// x into z and z into w, so (1,2,3,4) becomes (0,0,1,3).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00xz(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, v[i].x, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// In-place form of _00xz.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00xz(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, v[i].x, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// x into z with w kept, so (1,2,3,4) becomes (0,0,1,4).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00xw(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, v[i].x, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// In-place form of _00xw.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00xw(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, v[i].x, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Moves y into z with zeros elsewhere, so (1,2,3,4) becomes (0,0,2,0).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00y0(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, v[i].y, 0.0f));
            }
            return r;
        }

        /// <summary>
        /// In-place form of _00y0.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00y0(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, v[i].y, 0.0f);
            }
            return r;
        }

        /// <summary>
        /// y into z and constant 1 into w, so (1,2,3,4) becomes (0,0,2,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00y1(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, v[i].y, 1.0f));
            }
            return r;
        }

        /// <summary>
        /// In-place form of _00y1.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00y1(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, v[i].y, 1.0f);
            }
            return r;
        }

        /// <summary>
        /// Swaps the order of x and y as they move into z and w, so (1,2,3,4) becomes (0,0,2,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00yx(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, v[i].y, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// In-place form of _00yx.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00yx(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, v[i].y, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Duplicates y into both z and w, so (1,2,3,4) becomes (0,0,2,2).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00yy(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, v[i].y, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// In-place form of _00yy.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00yy(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, v[i].y, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Shifts y and z up one slot into z and w, so (1,2,3,4) becomes (0,0,2,3).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00yz(List<UnityEngine.Vector4> v)
        {
            var r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new UnityEngine.Vector4(0.0f, 0.0f, v[i].y, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// In-place form of _00yz. Like every ref overload here, it returns r itself, never a new
        /// list.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<UnityEngine.Vector4> _00yz(List<UnityEngine.Vector4> v, ref List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new UnityEngine.Vector4(0.0f, 0.0f, v[i].y, v[i].z);
            }
            return r;
        }
    }
}
