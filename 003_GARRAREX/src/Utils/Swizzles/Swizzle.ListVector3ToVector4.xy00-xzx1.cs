/*
 * Converts a List of Vector3 into a List of Vector4, element by element. The four letters of each
 * method name, read left to right, choose the result's x, y, z and w: a letter copies that
 * component of the input element, and 0 or 1 puts in that constant. Each swizzle comes as a pair
 * of overloads. The first builds and returns a new list the size of the input. The second
 * overwrites the first v.Count entries of a list the caller passes in and returns that same list.
 * The overloads share no state and can be called in any order, and output index i always comes
 * from input index i.
 */
using System.Collections.Generic;
using UnityEngine;

    namespace GARRAREX.Utils.Swizzles
    {
        public static partial class Swizzle
        {
            #region xy00

            /// <summary>
            /// Allocates a new list on every call. An empty input gives an empty list, and a null
            /// input throws at v.Count before anything is allocated. Example: (2, 5, 7) becomes (2,
            /// 5, 0, 0), so z is discarded.
            /// </summary>
            public static List<Vector4> xy00(List<Vector3> v)
            {
                // Setting the capacity to v.Count lets each Add fill reserved storage without the
                // list growing in the middle of the loop. Count still starts at zero, which is why
                // this overload appends with Add rather than writing through the indexer.
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    // Vector3 is a struct, so each v[i] returns a copy. Reading three components
                    // this way indexes the list three times but never changes the input list.
                    list.Add(new Vector4(v[i].x, v[i].y, 0, 0));
                }

                return list;
            }

            /// <summary>
            /// Reuses storage instead of allocating. r must already hold at least v.Count elements,
            /// because the indexer only replaces existing entries and throws
            /// ArgumentOutOfRangeException past r.Count. Entries at index v.Count and beyond keep
            /// their old values. r is never reassigned, so the caller's variable and the returned
            /// reference point to the same list.
            /// </summary>
            public static List<Vector4> xy00(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    // The whole element is replaced with a new Vector4, because assigning a single
                    // field such as r[i].x on a struct returned by a List indexer does not
                    // compile.
                    r[i] = new Vector4(v[i].x, v[i].y, 0, 0);
                }

                // Returning r lets the call be used inside an expression. The caller's list
                // already holds the results once the loop ends, whether or not the return value is
                // used.
                return r;
            }
            #endregion
            #region xy01

            /// <summary>
            /// Puts 0 in z and 1 in w: (2, 5, 7) gives (2, 5, 0, 1).
            /// </summary>
            public static List<Vector4> xy01(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, 0, 1));
                }

                return list;
            }

            /// <summary>
            /// If r has fewer entries than v, the exception comes partway through the loop. Entries
            /// before the failing index have already been overwritten, so r is left partly updated.
            /// </summary>
            public static List<Vector4> xy01(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, 0, 1);
                }

                return r;
            }
            #endregion
            #region xy0x

            /// <summary>
            /// Copies x into both the first and the last slot: (2, 5, 7) gives (2, 5, 0, 2).
            /// </summary>
            public static List<Vector4> xy0x(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, 0, v[i].x));
                }

                return list;
            }

            /// <summary>
            /// The loop bound is v.Count, not r.Count, so a longer r is only partly rewritten, and
            /// a shorter r throws once i reaches r.Count.
            /// </summary>
            public static List<Vector4> xy0x(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, 0, v[i].x);
                }

                return r;
            }
            #endregion
            #region xy0y

            /// <summary>
            /// Copies y into the last slot as well: (2, 5, 7) gives (2, 5, 0, 5).
            /// </summary>
            public static List<Vector4> xy0y(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, 0, v[i].y));
                }

                return list;
            }

            /// <summary>
            /// Writes (x, y, 0, y) into r[i] for each i below v.Count. An empty v leaves r
            /// untouched and returns it as passed in.
            /// </summary>
            public static List<Vector4> xy0y(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, 0, v[i].y);
                }

                return r;
            }
            #endregion
            #region xy0z

            /// <summary>
            /// Keeps all three input components but moves z to w and puts 0 in z: (2, 5, 7) gives
            /// (2, 5, 0, 7).
            /// </summary>
            public static List<Vector4> xy0z(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, 0, v[i].z));
                }

                return list;
            }

            /// <summary>
            /// Same length rule as the other in-place overloads: r.Count must be at least v.Count.
            /// </summary>
            public static List<Vector4> xy0z(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, 0, v[i].z);
                }

                return r;
            }
            #endregion
            #region xy10

            /// <summary>
            /// Puts 1 in z and 0 in w: (2, 5, 7) gives (2, 5, 1, 0).
            /// </summary>
            public static List<Vector4> xy10(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, 1, 0));
                }

                return list;
            }

            /// <summary>
            /// Overwrites, never appends, so r.Count after the call is the same as before it.
            /// </summary>
            public static List<Vector4> xy10(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, 1, 0);
                }

                return r;
            }
            #endregion
            #region xy11

            /// <summary>
            /// Both trailing slots are 1: (2, 5, 7) gives (2, 5, 1, 1).
            /// </summary>
            public static List<Vector4> xy11(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, 1, 1));
                }

                return list;
            }

            /// <summary>
            /// Each write replaces the existing entry, so earlier contents of r at those indices
            /// are lost.
            /// </summary>
            public static List<Vector4> xy11(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, 1, 1);
                }

                return r;
            }
            #endregion
            #region xy1x

            /// <summary>
            /// (2, 5, 7) gives (2, 5, 1, 2), with x repeated in w.
            /// </summary>
            public static List<Vector4> xy1x(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, 1, v[i].x));
                }

                return list;
            }

            /// <summary>
            /// A null r throws when the indexer is first used, but only if v is non-empty, because
            /// the loop body never runs for an empty v.
            /// </summary>
            public static List<Vector4> xy1x(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, 1, v[i].x);
                }

                return r;
            }
            #endregion
            #region xy1y

            /// <summary>
            /// (2, 5, 7) gives (2, 5, 1, 5), with y repeated in w.
            /// </summary>
            public static List<Vector4> xy1y(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, 1, v[i].y));
                }

                return list;
            }

            /// <summary>
            /// Writes in place from index 0 up to v.Count - 1, in ascending order.
            /// </summary>
            public static List<Vector4> xy1y(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, 1, v[i].y);
                }

                return r;
            }
            #endregion
            #region xy1z

            /// <summary>
            /// Moves z to w and puts 1 in z: (2, 5, 7) gives (2, 5, 1, 7).
            /// </summary>
            public static List<Vector4> xy1z(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, 1, v[i].z));
                }

                return list;
            }

            /// <summary>
            /// The result depends only on v[i], so output entries do not depend on one another, and
            /// a failure at index k leaves entries 0 to k - 1 already written.
            /// </summary>
            public static List<Vector4> xy1z(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, 1, v[i].z);
                }

                return r;
            }
            #endregion
            #region xyx0

            /// <summary>
            /// Repeats x in z and puts 0 in w: (2, 5, 7) gives (2, 5, 2, 0).
            /// </summary>
            public static List<Vector4> xyx0(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, v[i].x, 0));
                }

                return list;
            }

            /// <summary>
            /// Input z is never read, so changing z in the input does not change the output.
            /// </summary>
            public static List<Vector4> xyx0(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, v[i].x, 0);
                }

                return r;
            }
            #endregion
            #region xyx1

            /// <summary>
            /// (2, 5, 7) gives (2, 5, 2, 1).
            /// </summary>
            public static List<Vector4> xyx1(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, v[i].x, 1));
                }

                return list;
            }

            /// <summary>
            /// Needs r to be pre-filled to at least v.Count entries, for example by an earlier call
            /// to the allocating overload.
            /// </summary>
            public static List<Vector4> xyx1(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, v[i].x, 1);
                }

                return r;
            }
            #endregion
            #region xyxx

            /// <summary>
            /// x fills three slots: (2, 5, 7) gives (2, 5, 2, 2).
            /// </summary>
            public static List<Vector4> xyxx(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, v[i].x, v[i].x));
                }

                return list;
            }

            /// <summary>
            /// Writes (x, y, x, x) per element and returns the caller's list.
            /// </summary>
            public static List<Vector4> xyxx(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].x);
                }

                return r;
            }
            #endregion
            #region xyxy

            /// <summary>
            /// Repeats the xy pair: (2, 5, 7) gives (2, 5, 2, 5).
            /// </summary>
            public static List<Vector4> xyxy(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, v[i].x, v[i].y));
                }

                return list;
            }

            /// <summary>
            /// In-place form of the repeated xy pair. Extra entries in r are left as they were.
            /// </summary>
            public static List<Vector4> xyxy(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].y);
                }

                return r;
            }
            #endregion
            #region xyxz

            /// <summary>
            /// (2, 5, 7) gives (2, 5, 2, 7), so z survives only in w.
            /// </summary>
            public static List<Vector4> xyxz(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, v[i].x, v[i].z));
                }

                return list;
            }

            /// <summary>
            /// Input x appears twice in each written element, once in x and once in z.
            /// </summary>
            public static List<Vector4> xyxz(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].z);
                }

                return r;
            }
            #endregion
            #region xyy0

            /// <summary>
            /// Repeats y in z and puts 0 in w: (2, 5, 7) gives (2, 5, 5, 0).
            /// </summary>
            public static List<Vector4> xyy0(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, v[i].y, 0));
                }

                return list;
            }

            /// <summary>
            /// Entries are overwritten in index order, and no element is read from r.
            /// </summary>
            public static List<Vector4> xyy0(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, v[i].y, 0);
                }

                return r;
            }
            #endregion
            #region xyy1

            /// <summary>
            /// (2, 5, 7) gives (2, 5, 5, 1).
            /// </summary>
            public static List<Vector4> xyy1(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, v[i].y, 1));
                }

                return list;
            }

            /// <summary>
            /// Same preconditions as every in-place overload here: non-null v, and r with at least
            /// v.Count entries whenever v is non-empty.
            /// </summary>
            public static List<Vector4> xyy1(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, v[i].y, 1);
                }

                return r;
            }
            #endregion
            #region xyyx

            /// <summary>
            /// The last two slots mirror the first two: (2, 5, 7) gives (2, 5, 5, 2).
            /// </summary>
            public static List<Vector4> xyyx(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, v[i].y, v[i].x));
                }

                return list;
            }

            /// <summary>
            /// Writes (x, y, y, x) per element.
            /// </summary>
            public static List<Vector4> xyyx(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].x);
                }

                return r;
            }
            #endregion
            #region xyyy

            /// <summary>
            /// y fills three slots: (2, 5, 7) gives (2, 5, 5, 5).
            /// </summary>
            public static List<Vector4> xyyy(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, v[i].y, v[i].y));
                }

                return list;
            }

            /// <summary>
            /// Input z is never read by this pair.
            /// </summary>
            public static List<Vector4> xyyy(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].y);
                }

                return r;
            }
            #endregion
            #region xyyz

            /// <summary>
            /// (2, 5, 7) gives (2, 5, 5, 7).
            /// </summary>
            public static List<Vector4> xyyz(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, v[i].y, v[i].z));
                }

                return list;
            }

            /// <summary>
            /// Overwrites r[0] to r[v.Count - 1] and leaves the rest of r alone.
            /// </summary>
            public static List<Vector4> xyyz(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].z);
                }

                return r;
            }
            #endregion
            #region xyz0

            /// <summary>
            /// Keeps the input components in place and appends w = 0: (2, 5, 7) gives (2, 5, 7, 0).
            /// These are the same values Unity's implicit Vector3-to-Vector4 conversion produces.
            /// </summary>
            public static List<Vector4> xyz0(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, v[i].z, 0));
                }

                return list;
            }

            /// <summary>
            /// In-place form of the w = 0 extension. NaN or infinite components are copied through
            /// unchanged, because the constructor only assigns.
            /// </summary>
            public static List<Vector4> xyz0(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, v[i].z, 0);
                }

                return r;
            }
            #endregion
            #region xyz1

            /// <summary>
            /// Appends w = 1: (2, 5, 7) gives (2, 5, 7, 1).
            /// </summary>
            public static List<Vector4> xyz1(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, v[i].z, 1));
                }

                return list;
            }

            /// <summary>
            /// Writes (x, y, z, 1) into each existing entry of r below v.Count.
            /// </summary>
            public static List<Vector4> xyz1(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, v[i].z, 1);
                }

                return r;
            }
            #endregion
            #region xyzx

            /// <summary>
            /// (2, 5, 7) gives (2, 5, 7, 2).
            /// </summary>
            public static List<Vector4> xyzx(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, v[i].z, v[i].x));
                }

                return list;
            }

            /// <summary>
            /// Output count is unchanged, and only indices below v.Count are touched.
            /// </summary>
            public static List<Vector4> xyzx(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].x);
                }

                return r;
            }
            #endregion
            #region xyzy

            /// <summary>
            /// (2, 5, 7) gives (2, 5, 7, 5).
            /// </summary>
            public static List<Vector4> xyzy(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, v[i].z, v[i].y));
                }

                return list;
            }

            /// <summary>
            /// Writes (x, y, z, y) per element.
            /// </summary>
            public static List<Vector4> xyzy(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].y);
                }

                return r;
            }
            #endregion
            #region xyzz

            /// <summary>
            /// Repeats z in w: (2, 5, 7) gives (2, 5, 7, 7).
            /// </summary>
            public static List<Vector4> xyzz(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].y, v[i].z, v[i].z));
                }

                return list;
            }

            /// <summary>
            /// Last in-place overload that keeps input y in the second slot. The pairs below put z
            /// there instead.
            /// </summary>
            public static List<Vector4> xyzz(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].z);
                }

                return r;
            }
            #endregion
            #region xz00

            /// <summary>
            /// Drops y and moves z into the second slot: (2, 5, 7) gives (2, 7, 0, 0).
            /// </summary>
            public static List<Vector4> xz00(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].z, 0, 0));
                }

                return list;
            }

            /// <summary>
            /// Input y is never read, so any y value gives the same output.
            /// </summary>
            public static List<Vector4> xz00(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].z, 0, 0);
                }

                return r;
            }
            #endregion
            #region xz01

            /// <summary>
            /// (2, 5, 7) gives (2, 7, 0, 1).
            /// </summary>
            public static List<Vector4> xz01(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].z, 0, 1));
                }

                return list;
            }

            /// <summary>
            /// Writes (x, z, 0, 1) into r[i] for each i below v.Count.
            /// </summary>
            public static List<Vector4> xz01(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].z, 0, 1);
                }

                return r;
            }
            #endregion
            #region xz0x

            /// <summary>
            /// (2, 5, 7) gives (2, 7, 0, 2).
            /// </summary>
            public static List<Vector4> xz0x(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].z, 0, v[i].x));
                }

                return list;
            }

            /// <summary>
            /// Same length rule: r.Count must not be smaller than v.Count.
            /// </summary>
            public static List<Vector4> xz0x(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].z, 0, v[i].x);
                }

                return r;
            }
            #endregion
            #region xz0y

            /// <summary>
            /// y is kept here but moved to w: (2, 5, 7) gives (2, 7, 0, 5).
            /// </summary>
            public static List<Vector4> xz0y(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].z, 0, v[i].y));
                }

                return list;
            }

            /// <summary>
            /// Every input component appears once in the output, just in a different order, with 0
            /// in z.
            /// </summary>
            public static List<Vector4> xz0y(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].z, 0, v[i].y);
                }

                return r;
            }
            #endregion
            #region xz0z

            /// <summary>
            /// z fills both the second and the last slot: (2, 5, 7) gives (2, 7, 0, 7).
            /// </summary>
            public static List<Vector4> xz0z(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].z, 0, v[i].z));
                }

                return list;
            }

            /// <summary>
            /// Overwrites and returns the same list the caller passed in.
            /// </summary>
            public static List<Vector4> xz0z(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].z, 0, v[i].z);
                }

                return r;
            }
            #endregion
            #region xz10

            /// <summary>
            /// (2, 5, 7) gives (2, 7, 1, 0).
            /// </summary>
            public static List<Vector4> xz10(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].z, 1, 0));
                }

                return list;
            }

            /// <summary>
            /// An empty v returns r unchanged without touching it.
            /// </summary>
            public static List<Vector4> xz10(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].z, 1, 0);
                }

                return r;
            }
            #endregion
            #region xz11

            /// <summary>
            /// (2, 5, 7) gives (2, 7, 1, 1).
            /// </summary>
            public static List<Vector4> xz11(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].z, 1, 1));
                }

                return list;
            }

            /// <summary>
            /// Writes (x, z, 1, 1) per element.
            /// </summary>
            public static List<Vector4> xz11(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].z, 1, 1);
                }

                return r;
            }
            #endregion
            #region xz1x

            /// <summary>
            /// (2, 5, 7) gives (2, 7, 1, 2).
            /// </summary>
            public static List<Vector4> xz1x(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].z, 1, v[i].x));
                }

                return list;
            }

            /// <summary>
            /// Entries of r from index v.Count on keep their earlier values.
            /// </summary>
            public static List<Vector4> xz1x(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].z, 1, v[i].x);
                }

                return r;
            }
            #endregion
            #region xz1y

            /// <summary>
            /// (2, 5, 7) gives (2, 7, 1, 5), so y ends up in w.
            /// </summary>
            public static List<Vector4> xz1y(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].z, 1, v[i].y));
                }

                return list;
            }

            /// <summary>
            /// Each input component appears once in the written element, with 1 in z.
            /// </summary>
            public static List<Vector4> xz1y(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].z, 1, v[i].y);
                }

                return r;
            }
            #endregion
            #region xz1z

            /// <summary>
            /// (2, 5, 7) gives (2, 7, 1, 7).
            /// </summary>
            public static List<Vector4> xz1z(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].z, 1, v[i].z));
                }

                return list;
            }

            /// <summary>
            /// A throw from the indexer partway through leaves r partly overwritten.
            /// </summary>
            public static List<Vector4> xz1z(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].z, 1, v[i].z);
                }

                return r;
            }
            #endregion
            #region xzx0

            /// <summary>
            /// Repeats x in z: (2, 5, 7) gives (2, 7, 2, 0).
            /// </summary>
            public static List<Vector4> xzx0(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].z, v[i].x, 0));
                }

                return list;
            }

            /// <summary>
            /// Writes (x, z, x, 0) per element, and input y is not read.
            /// </summary>
            public static List<Vector4> xzx0(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].z, v[i].x, 0);
                }

                return r;
            }
            #endregion
            #region xzx1

            /// <summary>
            /// (2, 5, 7) gives (2, 7, 2, 1).
            /// </summary>
            public static List<Vector4> xzx1(List<Vector3> v)
            {
                List<Vector4> list = new List<Vector4>(v.Count);
                for (int i = 0; i < v.Count; ++i)
                {
                    list.Add(new Vector4(v[i].x, v[i].z, v[i].x, 1));
                }

                return list;
            }

            /// <summary>
            /// Writes (x, z, x, 1) into r for indices below v.Count and returns r.
            /// </summary>
            public static List<Vector4> xzx1(List<Vector3> v, ref List<Vector4> r)
            {
                for (int i = 0; i < v.Count; ++i)
                {
                    r[i] = new Vector4(v[i].x, v[i].z, v[i].x, 1);
                }

                return r;
            }
            #endregion
        }
    }
