/*
 * Builds, for a list of four-component vectors, a list of three-component vectors whose x, y and z
 * are each a constant 0, a constant 1, or one chosen component of the matching source vector, with
 * the method name spelling the three picks from left to right. Most swizzles come as a pair of
 * overloads: one allocates a new list with capacity v.Count and appends the results in order, and
 * the other overwrites slots 0 to v.Count - 1 of a caller-supplied list r and returns that same
 * list. Neither form alters v, and both forms give the same values for the same input. The
 * overwriting form needs r to already hold at least v.Count items, and it leaves any later slots
 * untouched.
 */
namespace GARRAREX.Utils.Swizzles
{
    using System.Collections.Generic;
    using UnityEngine;

    public static partial class Swizzle
    {
        #region _011
        // ---------------- 011 ----------------
        public static List<Vector3> _011(List<Vector4> v, ref List<Vector3> r)
        {
            // Only v.Count is read here and the vectors in v play no part, so every written slot
            // becomes (0, 1, 1) whatever the input holds.
            for (int i = 0; i < v.Count; i++)
            {
                // The indexer throws ArgumentOutOfRangeException once i reaches r.Count, and by
                // then the earlier slots have already been overwritten.
                r[i] = new Vector3(0f, 1f, 1f);
            }
            // The reference handed back is the caller's r, not a copy; the ref modifier never
            // replaces it with another list.
            return r;
        }
        #endregion

        #region _01x
        // ---------------- 01x ----------------
        public static List<Vector3> _01x(List<Vector4> v)
        {
            // Setting the capacity to v.Count lets every Add fit without the list regrowing; an
            // empty v gives an empty list.
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) this appends (0, 1, 2); the output keeps the same order
                // and length as v.
                lst.Add(new Vector3(0f, 1f, v[i].x));
            }
            return lst;
        }

        /// <summary>
        /// Writes the same values as the allocating _01x, but into r; r must already contain at
        /// least v.Count elements, since the indexer cannot append.
        /// </summary>
        public static List<Vector3> _01x(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Slot i depends only on v[i], so results line up index for index with the input.
                r[i] = new Vector3(0f, 1f, v[i].x);
            }
            return r;
        }
        #endregion

        #region _01y
        // ---------------- 01y ----------------
        public static List<Vector3> _01y(List<Vector4> v)
        {
            // A null v throws NullReferenceException here, before any list is built.
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (0, 1, 3).
                lst.Add(new Vector3(0f, 1f, v[i].y));
            }
            return lst;
        }

        /// <summary>
        /// A null r only fails once the loop writes to it, so with an empty v this returns the null
        /// r without error.
        /// </summary>
        public static List<Vector3> _01y(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // The loop runs to v.Count, not r.Count, so a longer r keeps its old values past
                // that point.
                r[i] = new Vector3(0f, 1f, v[i].y);
            }
            return r;
        }
        #endregion

        #region _01z
        // ---------------- 01z ----------------
        public static List<Vector3> _01z(List<Vector4> v)
        {
            // Each call returns a new list, so callers can modify it without affecting any other
            // result.
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (0, 1, 4).
                lst.Add(new Vector3(0f, 1f, v[i].z));
            }
            return lst;
        }

        /// <summary>
        /// No new list is created; repeated calls with the same r reuse its storage.
        /// </summary>
        public static List<Vector3> _01z(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 1, 7).
                r[i] = new Vector3(0f, 1f, v[i].z);
            }
            return r;
        }
        #endregion

        #region _01w
        // ---------------- 01w ----------------
        public static List<Vector3> _01w(List<Vector4> v)
        {
            // The list starts empty with room for v.Count items, and the loop below fills it in
            // order.
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // The fourth component is used: (2, 3, 4, 5) gives (0, 1, 5).
                lst.Add(new Vector3(0f, 1f, v[i].w));
            }
            return lst;
        }

        /// <summary>
        /// r is expected to be sized to at least v.Count already, for example by an earlier call to
        /// the allocating overload.
        /// </summary>
        public static List<Vector3> _01w(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 1, 9).
                r[i] = new Vector3(0f, 1f, v[i].w);
            }
            return r;
        }
        #endregion

        #region _0x0
        // ---------------- 0x0 ----------------
        public static List<Vector3> _0x0(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // The source component goes into the middle slot: (2, 3, 4, 5) gives (0, 2, 0).
                lst.Add(new Vector3(0f, v[i].x, 0f));
            }
            return lst;
        }

        /// <summary>
        /// Overwrites r in place; if r is shorter than v, the call throws partway through with some
        /// slots already replaced.
        /// </summary>
        public static List<Vector3> _0x0(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, -1, 0).
                r[i] = new Vector3(0f, v[i].x, 0f);
            }
            return r;
        }
        #endregion

        #region _0x1
        // ---------------- 0x1 ----------------
        public static List<Vector3> _0x1(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (0, 2, 1).
                lst.Add(new Vector3(0f, v[i].x, 1f));
            }
            return lst;
        }

        /// <summary>
        /// Returns r itself, so the result can be passed straight on to another call.
        /// </summary>
        public static List<Vector3> _0x1(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // The constants in the first and third slots ignore v; only the middle slot
                // follows v[i].x.
                r[i] = new Vector3(0f, v[i].x, 1f);
            }
            return r;
        }
        #endregion

        #region _0xx
        // ---------------- 0xx ----------------
        public static List<Vector3> _0xx(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // x is read twice, so (2, 3, 4, 5) gives (0, 2, 2).
                lst.Add(new Vector3(0f, v[i].x, v[i].x));
            }
            return lst;
        }

        /// <summary>
        /// Empty v leaves r exactly as it was and returns it.
        /// </summary>
        public static List<Vector3> _0xx(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, -1, -1).
                r[i] = new Vector3(0f, v[i].x, v[i].x);
            }
            return r;
        }
        #endregion

        #region _0xy
        // ---------------- 0xy ----------------
        public static List<Vector3> _0xy(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // The first two source components move right by one slot: (2, 3, 4, 5) gives (0,
                // 2, 3).
                lst.Add(new Vector3(0f, v[i].x, v[i].y));
            }
            return lst;
        }

        /// <summary>
        /// Gives the same values as the allocating _0xy, written into the existing elements of r.
        /// </summary>
        public static List<Vector3> _0xy(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, -1, 0.5).
                r[i] = new Vector3(0f, v[i].x, v[i].y);
            }
            return r;
        }
        #endregion

        #region _0xz
        // ---------------- 0xz ----------------
        public static List<Vector3> _0xz(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (0, 2, 4); y and w are dropped.
                lst.Add(new Vector3(0f, v[i].x, v[i].z));
            }
            return lst;
        }

        /// <summary>
        /// r needs at least v.Count elements; its Count is never changed here.
        /// </summary>
        public static List<Vector3> _0xz(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, -1, 7).
                r[i] = new Vector3(0f, v[i].x, v[i].z);
            }
            return r;
        }
        #endregion

        #region _0xw
        // ---------------- 0xw ----------------
        public static List<Vector3> _0xw(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (0, 2, 5).
                lst.Add(new Vector3(0f, v[i].x, v[i].w));
            }
            return lst;
        }

        /// <summary>
        /// The loop bound comes from v, so slots of r beyond v.Count are neither read nor written.
        /// </summary>
        public static List<Vector3> _0xw(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, -1, 9).
                r[i] = new Vector3(0f, v[i].x, v[i].w);
            }
            return r;
        }
        #endregion

        #region _0y0
        // ---------------- 0y0 ----------------
        public static List<Vector3> _0y0(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Only y survives, in the middle slot: (2, 3, 4, 5) gives (0, 3, 0).
                lst.Add(new Vector3(0f, v[i].y, 0f));
            }
            return lst;
        }

        /// <summary>
        /// Overwrites r in place and returns the same instance.
        /// </summary>
        public static List<Vector3> _0y0(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 0.5, 0).
                r[i] = new Vector3(0f, v[i].y, 0f);
            }
            return r;
        }
        #endregion

        #region _0y1
        // ---------------- 0y1 ----------------
        public static List<Vector3> _0y1(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (0, 3, 1).
                lst.Add(new Vector3(0f, v[i].y, 1f));
            }
            return lst;
        }

        /// <summary>
        /// A shorter r makes the indexer throw once i reaches r.Count.
        /// </summary>
        public static List<Vector3> _0y1(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 0.5, 1).
                r[i] = new Vector3(0f, v[i].y, 1f);
            }
            return r;
        }
        #endregion

        #region _0yx
        // ---------------- 0yx ----------------
        public static List<Vector3> _0yx(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // y comes before x here, reversing their source order: (2, 3, 4, 5) gives (0, 3,
                // 2).
                lst.Add(new Vector3(0f, v[i].y, v[i].x));
            }
            return lst;
        }

        /// <summary>
        /// Gives the same values as the allocating _0yx, stored in r's existing slots.
        /// </summary>
        public static List<Vector3> _0yx(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 0.5, -1).
                r[i] = new Vector3(0f, v[i].y, v[i].x);
            }
            return r;
        }
        #endregion

        #region _0yy
        // ---------------- 0yy ----------------
        public static List<Vector3> _0yy(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // y is read twice: (2, 3, 4, 5) gives (0, 3, 3).
                lst.Add(new Vector3(0f, v[i].y, v[i].y));
            }
            return lst;
        }

        /// <summary>
        /// Empty v leaves r unchanged.
        /// </summary>
        public static List<Vector3> _0yy(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 0.5, 0.5).
                r[i] = new Vector3(0f, v[i].y, v[i].y);
            }
            return r;
        }
        #endregion

        #region _0yz
        // ---------------- 0yz ----------------
        public static List<Vector3> _0yz(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Drops x and w and shifts y and z right by one slot: (2, 3, 4, 5) gives (0, 3,
                // 4).
                lst.Add(new Vector3(0f, v[i].y, v[i].z));
            }
            return lst;
        }

        /// <summary>
        /// r must hold at least v.Count vectors before the call.
        /// </summary>
        public static List<Vector3> _0yz(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 0.5, 7).
                r[i] = new Vector3(0f, v[i].y, v[i].z);
            }
            return r;
        }
        #endregion

        #region _0yw
        // ---------------- 0yw ----------------
        public static List<Vector3> _0yw(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (0, 3, 5).
                lst.Add(new Vector3(0f, v[i].y, v[i].w));
            }
            return lst;
        }

        /// <summary>
        /// Returns the caller's list rather than a copy of it.
        /// </summary>
        public static List<Vector3> _0yw(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 0.5, 9).
                r[i] = new Vector3(0f, v[i].y, v[i].w);
            }
            return r;
        }
        #endregion

        #region _0z0
        // ---------------- 0z0 ----------------
        public static List<Vector3> _0z0(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (0, 4, 0).
                lst.Add(new Vector3(0f, v[i].z, 0f));
            }
            return lst;
        }

        /// <summary>
        /// Slots of r past v.Count keep their earlier contents.
        /// </summary>
        public static List<Vector3> _0z0(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 7, 0).
                r[i] = new Vector3(0f, v[i].z, 0f);
            }
            return r;
        }
        #endregion

        #region _0z1
        // ---------------- 0z1 ----------------
        public static List<Vector3> _0z1(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (0, 4, 1).
                lst.Add(new Vector3(0f, v[i].z, 1f));
            }
            return lst;
        }

        /// <summary>
        /// Gives the same values as the allocating _0z1, without creating a list.
        /// </summary>
        public static List<Vector3> _0z1(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 7, 1).
                r[i] = new Vector3(0f, v[i].z, 1f);
            }
            return r;
        }
        #endregion

        #region _0zx
        // ---------------- 0zx ----------------
        public static List<Vector3> _0zx(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // z comes before x: (2, 3, 4, 5) gives (0, 4, 2).
                lst.Add(new Vector3(0f, v[i].z, v[i].x));
            }
            return lst;
        }

        /// <summary>
        /// A null r with a non-empty v throws on the first write.
        /// </summary>
        public static List<Vector3> _0zx(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 7, -1).
                r[i] = new Vector3(0f, v[i].z, v[i].x);
            }
            return r;
        }
        #endregion

        #region _0zy
        // ---------------- 0zy ----------------
        public static List<Vector3> _0zy(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // z and y are swapped relative to their source order: (2, 3, 4, 5) gives (0, 4,
                // 3).
                lst.Add(new Vector3(0f, v[i].z, v[i].y));
            }
            return lst;
        }

        /// <summary>
        /// Overwrites r in place, from index 0 up to v.Count - 1.
        /// </summary>
        public static List<Vector3> _0zy(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 7, 0.5).
                r[i] = new Vector3(0f, v[i].z, v[i].y);
            }
            return r;
        }
        #endregion

        #region _0zz
        // ---------------- 0zz ----------------
        public static List<Vector3> _0zz(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // z is read twice: (2, 3, 4, 5) gives (0, 4, 4).
                lst.Add(new Vector3(0f, v[i].z, v[i].z));
            }
            return lst;
        }

        /// <summary>
        /// r must already be at least as long as v.
        /// </summary>
        public static List<Vector3> _0zz(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 7, 7).
                r[i] = new Vector3(0f, v[i].z, v[i].z);
            }
            return r;
        }
        #endregion

        #region _0zw
        // ---------------- 0zw ----------------
        public static List<Vector3> _0zw(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Keeps the last two source components in order: (2, 3, 4, 5) gives (0, 4, 5).
                lst.Add(new Vector3(0f, v[i].z, v[i].w));
            }
            return lst;
        }

        /// <summary>
        /// Returns the same list it was given, now holding the new values.
        /// </summary>
        public static List<Vector3> _0zw(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 7, 9).
                r[i] = new Vector3(0f, v[i].z, v[i].w);
            }
            return r;
        }
        #endregion

        #region _0w0
        // ---------------- 0w0 ----------------
        public static List<Vector3> _0w0(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (0, 5, 0).
                lst.Add(new Vector3(0f, v[i].w, 0f));
            }
            return lst;
        }

        /// <summary>
        /// Empty v returns r untouched.
        /// </summary>
        public static List<Vector3> _0w0(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 9, 0).
                r[i] = new Vector3(0f, v[i].w, 0f);
            }
            return r;
        }
        #endregion

        #region _0w1
        // ---------------- 0w1 ----------------
        public static List<Vector3> _0w1(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (0, 5, 1).
                lst.Add(new Vector3(0f, v[i].w, 1f));
            }
            return lst;
        }

        /// <summary>
        /// Gives the same values as the allocating _0w1, written over r's elements.
        /// </summary>
        public static List<Vector3> _0w1(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 9, 1).
                r[i] = new Vector3(0f, v[i].w, 1f);
            }
            return r;
        }
        #endregion

        #region _0wx
        // ---------------- 0wx ----------------
        public static List<Vector3> _0wx(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // w comes before x: (2, 3, 4, 5) gives (0, 5, 2).
                lst.Add(new Vector3(0f, v[i].w, v[i].x));
            }
            return lst;
        }

        /// <summary>
        /// The indexer throws if r has fewer than v.Count items.
        /// </summary>
        public static List<Vector3> _0wx(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 9, -1).
                r[i] = new Vector3(0f, v[i].w, v[i].x);
            }
            return r;
        }
        #endregion

        #region _0wy
        // ---------------- 0wy ----------------
        public static List<Vector3> _0wy(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (0, 5, 3).
                lst.Add(new Vector3(0f, v[i].w, v[i].y));
            }
            return lst;
        }

        /// <summary>
        /// Overwrites r in place and returns it.
        /// </summary>
        public static List<Vector3> _0wy(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 9, 0.5).
                r[i] = new Vector3(0f, v[i].w, v[i].y);
            }
            return r;
        }
        #endregion

        #region _0wz
        // ---------------- 0wz ----------------
        public static List<Vector3> _0wz(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Takes the last two source components in reverse: (2, 3, 4, 5) gives (0, 5, 4).
                lst.Add(new Vector3(0f, v[i].w, v[i].z));
            }
            return lst;
        }

        /// <summary>
        /// r's Count stays the same; only existing slots are replaced.
        /// </summary>
        public static List<Vector3> _0wz(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 9, 7).
                r[i] = new Vector3(0f, v[i].w, v[i].z);
            }
            return r;
        }
        #endregion

        #region _0ww
        // ---------------- 0ww ----------------
        public static List<Vector3> _0ww(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // w is read twice: (2, 3, 4, 5) gives (0, 5, 5).
                lst.Add(new Vector3(0f, v[i].w, v[i].w));
            }
            return lst;
        }

        /// <summary>
        /// Slots of r beyond v.Count are not touched.
        /// </summary>
        public static List<Vector3> _0ww(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (0, 9, 9).
                r[i] = new Vector3(0f, v[i].w, v[i].w);
            }
            return r;
        }
        #endregion

        #region _100
        // ---------------- 100 ----------------
        public static List<Vector3> _100(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Every element is (1, 0, 0); v only decides how many are produced.
                lst.Add(new Vector3(1f, 0f, 0f));
            }
            return lst;
        }

        /// <summary>
        /// Reads nothing from v except its Count.
        /// </summary>
        public static List<Vector3> _100(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Fills slots 0 to v.Count - 1 with the same constant vector.
                r[i] = new Vector3(1f, 0f, 0f);
            }
            return r;
        }
        #endregion

        #region _101
        // ---------------- 101 ----------------
        public static List<Vector3> _101(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Every element is (1, 0, 1), whatever v holds.
                lst.Add(new Vector3(1f, 0f, 1f));
            }
            return lst;
        }

        /// <summary>
        /// r must hold at least v.Count items, even though v's values are ignored.
        /// </summary>
        public static List<Vector3> _101(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Slot i gets the constant (1, 0, 1), regardless of v[i].
                r[i] = new Vector3(1f, 0f, 1f);
            }
            return r;
        }
        #endregion

        #region _10x
        // ---------------- 10x ----------------
        public static List<Vector3> _10x(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (1, 0, 2).
                lst.Add(new Vector3(1f, 0f, v[i].x));
            }
            return lst;
        }

        /// <summary>
        /// Gives the same values as the allocating _10x, stored into r.
        /// </summary>
        public static List<Vector3> _10x(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (1, 0, -1).
                r[i] = new Vector3(1f, 0f, v[i].x);
            }
            return r;
        }
        #endregion

        #region _10y
        // ---------------- 10y ----------------
        public static List<Vector3> _10y(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (1, 0, 3).
                lst.Add(new Vector3(1f, 0f, v[i].y));
            }
            return lst;
        }

        /// <summary>
        /// Returns r itself after overwriting its first v.Count slots.
        /// </summary>
        public static List<Vector3> _10y(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (1, 0, 0.5).
                r[i] = new Vector3(1f, 0f, v[i].y);
            }
            return r;
        }
        #endregion

        #region _10z
        // ---------------- 10z ----------------
        public static List<Vector3> _10z(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (1, 0, 4).
                lst.Add(new Vector3(1f, 0f, v[i].z));
            }
            return lst;
        }

        /// <summary>
        /// A shorter r throws partway through, leaving the earlier slots already replaced.
        /// </summary>
        public static List<Vector3> _10z(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (1, 0, 7).
                r[i] = new Vector3(1f, 0f, v[i].z);
            }
            return r;
        }
        #endregion

        #region _10w
        // ---------------- 10w ----------------
        public static List<Vector3> _10w(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (1, 0, 5).
                lst.Add(new Vector3(1f, 0f, v[i].w));
            }
            return lst;
        }

        /// <summary>
        /// Empty v leaves r as it was.
        /// </summary>
        public static List<Vector3> _10w(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (1, 0, 9).
                r[i] = new Vector3(1f, 0f, v[i].w);
            }
            return r;
        }
        #endregion

        #region _110
        // ---------------- 110 ----------------
        public static List<Vector3> _110(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Every element is (1, 1, 0); only v.Count matters.
                lst.Add(new Vector3(1f, 1f, 0f));
            }
            return lst;
        }

        /// <summary>
        /// Ignores the vectors in v and uses only their count.
        /// </summary>
        public static List<Vector3> _110(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Slot i gets the constant (1, 1, 0).
                r[i] = new Vector3(1f, 1f, 0f);
            }
            return r;
        }
        #endregion

        #region _111
        // ---------------- 111 ----------------
        public static List<Vector3> _111(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Every element is (1, 1, 1), one for each entry of v.
                lst.Add(new Vector3(1f, 1f, 1f));
            }
            return lst;
        }

        /// <summary>
        /// r must still be at least v.Count long, even though v's values go unused.
        /// </summary>
        public static List<Vector3> _111(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Slot i gets the constant (1, 1, 1), regardless of v[i].
                r[i] = new Vector3(1f, 1f, 1f);
            }
            return r;
        }
        #endregion

        #region _11x
        // ---------------- 11x ----------------
        public static List<Vector3> _11x(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (1, 1, 2).
                lst.Add(new Vector3(1f, 1f, v[i].x));
            }
            return lst;
        }

        /// <summary>
        /// Gives the same values as the allocating _11x, written into r.
        /// </summary>
        public static List<Vector3> _11x(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (1, 1, -1).
                r[i] = new Vector3(1f, 1f, v[i].x);
            }
            return r;
        }
        #endregion

        #region _11y
        // ---------------- 11y ----------------
        public static List<Vector3> _11y(List<Vector4> v)
        {
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (1, 1, 3).
                lst.Add(new Vector3(1f, 1f, v[i].y));
            }
            return lst;
        }

        /// <summary>
        /// Overwrites r in place and returns the same list.
        /// </summary>
        public static List<Vector3> _11y(List<Vector4> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With v[i] = (-1, 0.5, 7, 9) slot i becomes (1, 1, 0.5).
                r[i] = new Vector3(1f, 1f, v[i].y);
            }
            return r;
        }
        #endregion

        #region _11z
        // ---------------- 11z ----------------
        public static List<Vector3> _11z(List<Vector4> v)
        {
            // Allocates a new list with room for v.Count results.
            List<Vector3> lst = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For v[i] = (2, 3, 4, 5) the new element is (1, 1, 4).
                lst.Add(new Vector3(1f, 1f, v[i].z));
            }
            // The list returned has exactly v.Count elements, in the same order as v.
            return lst;
        }
        #endregion
    }
}
