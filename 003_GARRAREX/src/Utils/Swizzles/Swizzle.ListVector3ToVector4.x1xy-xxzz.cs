/*
 * Builds lists of Vector4 from lists of Vector3 by filling each of the four output components with
 * the input element's x, y or z, or with the constant 0 or 1, in the order the method name spells.
 * Each pattern comes as two overloads. One allocates a new list sized to the input and appends to
 * it. The other overwrites the first v.Count slots of a list the caller passes in and returns that
 * same list. Both walk the input once in index order, never modify it, and share no state between
 * calls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// The result is created with capacity v.Count, so the Add calls fill it without regrowing.
        /// An empty input gives an empty list, and a null input throws at v.Count before anything
        /// is allocated.
        /// </summary>
        public static List<Vector4> x1xy(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            // The bound is re-read from v.Count on every pass, and each v[i] goes through the List
            // indexer, which returns a copy of the Vector3 struct.
            for (int i = 0; i < v.Count; i++)
            {
                // Worked example: the input (2, 3, 4) becomes (2, 1, 2, 3). x fills both the first
                // and third slots, and z is never read.
                res.Add(new Vector4(v[i].x, 1, v[i].x, v[i].y));
            }
            return res;
        }


        /// <summary>
        /// Overwrites elements instead of appending, so r's Count never changes. r must already
        /// hold at least v.Count elements, or the indexer throws ArgumentOutOfRangeException. Slots
        /// past v.Count keep their old values.
        /// </summary>
        public static List<Vector4> x1xy(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // The whole element is replaced. With v = [(2, 3, 4)] and r = [(9, 9, 9, 9), (8,
                // 8, 8, 8)], r ends as [(2, 1, 2, 3), (8, 8, 8, 8)].
                r[i] = (new Vector4(v[i].x, 1, v[i].x, v[i].y));
            }
            // The returned reference is the list the caller supplied, so the return value and the
            // argument show the same writes.
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) yields (2, 1, 2, 4). y is the component left out.
        /// </summary>
        public static List<Vector4> x1xz(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, 1, v[i].x, v[i].z));
            }
            return res;
        }


        /// <summary>
        /// When v is empty the loop body never runs, and r comes back exactly as given, even if r
        /// is itself empty.
        /// </summary>
        public static List<Vector4> x1xz(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, 1, v[i].x, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// The constant 0 goes in w. Worked example: (2, 3, 4) gives (2, 1, 3, 0), and z is
        /// ignored.
        /// </summary>
        public static List<Vector4> x1y0(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, 1, v[i].y, 0));
            }
            return res;
        }


        /// <summary>
        /// If r is shorter than v, the exception is thrown only when i reaches r.Count. By then the
        /// earlier slots of r have already been overwritten, so the caller's list is left partly
        /// updated.
        /// </summary>
        public static List<Vector4> x1y0(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, 1, v[i].y, 0));
            }
            return r;
        }

        /// <summary>
        /// Worked example: both constants are 1, so (2, 3, 4) gives (2, 1, 3, 1).
        /// </summary>
        public static List<Vector4> x1y1(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, 1, v[i].y, 1));
            }
            return res;
        }


        public static List<Vector4> x1y1(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, 1, v[i].y, 1));
            }
            return r;
        }

        /// <summary>
        /// x is read twice, for the first and last slots. Worked example: (2, 3, 4) gives (2, 1, 3,
        /// 2).
        /// </summary>
        public static List<Vector4> x1yx(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, 1, v[i].y, v[i].x));
            }
            return res;
        }


        /// <summary>
        /// Slot i depends only on v[i], so the loop order has no effect on the final contents of r.
        /// </summary>
        public static List<Vector4> x1yx(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, 1, v[i].y, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// Worked example: y is duplicated into the last two slots, so (2, 3, 4) gives (2, 1, 3,
        /// 3).
        /// </summary>
        public static List<Vector4> x1yy(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, 1, v[i].y, v[i].y));
            }
            return res;
        }


        public static List<Vector4> x1yy(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, 1, v[i].y, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// This pattern keeps all three input components in their original order, with 1 inserted
        /// second. Worked example: (2, 3, 4) gives (2, 1, 3, 4).
        /// </summary>
        public static List<Vector4> x1yz(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, 1, v[i].y, v[i].z));
            }
            return res;
        }


        /// <summary>
        /// Same in-place contract as the other ref overloads: r must already be at least as long as
        /// v, and its Count is not changed here.
        /// </summary>
        public static List<Vector4> x1yz(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, 1, v[i].y, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// Worked example: y is skipped and z moves to the third slot, so (2, 3, 4) gives (2, 1, 4,
        /// 0).
        /// </summary>
        public static List<Vector4> x1z0(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, 1, v[i].z, 0));
            }
            return res;
        }


        public static List<Vector4> x1z0(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, 1, v[i].z, 0));
            }
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) gives (2, 1, 4, 1).
        /// </summary>
        public static List<Vector4> x1z1(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, 1, v[i].z, 1));
            }
            return res;
        }


        public static List<Vector4> x1z1(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, 1, v[i].z, 1));
            }
            return r;
        }

        /// <summary>
        /// Worked example: x returns in the last slot, so (2, 3, 4) gives (2, 1, 4, 2).
        /// </summary>
        public static List<Vector4> x1zx(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, 1, v[i].z, v[i].x));
            }
            return res;
        }


        public static List<Vector4> x1zx(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, 1, v[i].z, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// y and z appear in reverse of their input order. Worked example: (2, 3, 4) gives (2, 1,
        /// 4, 3).
        /// </summary>
        public static List<Vector4> x1zy(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, 1, v[i].z, v[i].y));
            }
            return res;
        }


        public static List<Vector4> x1zy(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, 1, v[i].z, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// Worked example: z fills the last two slots, so (2, 3, 4) gives (2, 1, 4, 4).
        /// </summary>
        public static List<Vector4> x1zz(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, 1, v[i].z, v[i].z));
            }
            return res;
        }


        public static List<Vector4> x1zz(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, 1, v[i].z, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// Only x is read here, and the other two slots are zero. Worked example: (2, 3, 4) gives
        /// (2, 2, 0, 0).
        /// </summary>
        public static List<Vector4> xx00(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, 0, 0));
            }
            return res;
        }


        /// <summary>
        /// Writes by index, with the same requirement as the other in-place overloads: r needs at
        /// least v.Count elements already present.
        /// </summary>
        public static List<Vector4> xx00(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, 0, 0));
            }
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) gives (2, 2, 0, 1).
        /// </summary>
        public static List<Vector4> xx01(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, 0, 1));
            }
            return res;
        }


        public static List<Vector4> xx01(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, 0, 1));
            }
            return r;
        }

        /// <summary>
        /// x fills three of the four slots. Worked example: (2, 3, 4) gives (2, 2, 0, 2).
        /// </summary>
        public static List<Vector4> xx0x(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, 0, v[i].x));
            }
            return res;
        }


        public static List<Vector4> xx0x(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, 0, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) gives (2, 2, 0, 3).
        /// </summary>
        public static List<Vector4> xx0y(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, 0, v[i].y));
            }
            return res;
        }


        public static List<Vector4> xx0y(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, 0, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) gives (2, 2, 0, 4).
        /// </summary>
        public static List<Vector4> xx0z(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, 0, v[i].z));
            }
            return res;
        }


        public static List<Vector4> xx0z(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, 0, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// The constants swap places compared with xx01. Worked example: (2, 3, 4) gives (2, 2, 1,
        /// 0).
        /// </summary>
        public static List<Vector4> xx10(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, 1, 0));
            }
            return res;
        }


        public static List<Vector4> xx10(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, 1, 0));
            }
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) gives (2, 2, 1, 1).
        /// </summary>
        public static List<Vector4> xx11(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, 1, 1));
            }
            return res;
        }


        public static List<Vector4> xx11(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, 1, 1));
            }
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) gives (2, 2, 1, 2).
        /// </summary>
        public static List<Vector4> xx1x(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, 1, v[i].x));
            }
            return res;
        }


        public static List<Vector4> xx1x(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, 1, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) gives (2, 2, 1, 3).
        /// </summary>
        public static List<Vector4> xx1y(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, 1, v[i].y));
            }
            return res;
        }


        public static List<Vector4> xx1y(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, 1, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) gives (2, 2, 1, 4).
        /// </summary>
        public static List<Vector4> xx1z(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, 1, v[i].z));
            }
            return res;
        }


        public static List<Vector4> xx1z(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, 1, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// x is copied into the first three slots and w is zero. Worked example: (2, 3, 4) gives
        /// (2, 2, 2, 0).
        /// </summary>
        public static List<Vector4> xxx0(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, v[i].x, 0));
            }
            return res;
        }


        public static List<Vector4> xxx0(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, v[i].x, 0));
            }
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) gives (2, 2, 2, 1).
        /// </summary>
        public static List<Vector4> xxx1(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, v[i].x, 1));
            }
            return res;
        }


        public static List<Vector4> xxx1(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, v[i].x, 1));
            }
            return r;
        }

        /// <summary>
        /// Broadcasts x to all four components, and y and z are never read. Worked example: (2, 3,
        /// 4) gives (2, 2, 2, 2).
        /// </summary>
        public static List<Vector4> xxxx(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, v[i].x, v[i].x));
            }
            return res;
        }


        public static List<Vector4> xxxx(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, v[i].x, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) gives (2, 2, 2, 3).
        /// </summary>
        public static List<Vector4> xxxy(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, v[i].x, v[i].y));
            }
            return res;
        }


        public static List<Vector4> xxxy(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, v[i].x, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) gives (2, 2, 2, 4).
        /// </summary>
        public static List<Vector4> xxxz(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, v[i].x, v[i].z));
            }
            return res;
        }


        public static List<Vector4> xxxz(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, v[i].x, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) gives (2, 2, 3, 0).
        /// </summary>
        public static List<Vector4> xxy0(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, v[i].y, 0));
            }
            return res;
        }


        public static List<Vector4> xxy0(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, v[i].y, 0));
            }
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) gives (2, 2, 3, 1).
        /// </summary>
        public static List<Vector4> xxy1(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, v[i].y, 1));
            }
            return res;
        }


        public static List<Vector4> xxy1(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, v[i].y, 1));
            }
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) gives (2, 2, 3, 2).
        /// </summary>
        public static List<Vector4> xxyx(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, v[i].y, v[i].x));
            }
            return res;
        }


        public static List<Vector4> xxyx(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, v[i].y, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// Each of x and y is doubled. Worked example: (2, 3, 4) gives (2, 2, 3, 3).
        /// </summary>
        public static List<Vector4> xxyy(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, v[i].y, v[i].y));
            }
            return res;
        }


        public static List<Vector4> xxyy(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, v[i].y, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// The input's components stay in order, with x doubled at the front. Worked example: (2,
        /// 3, 4) gives (2, 2, 3, 4).
        /// </summary>
        public static List<Vector4> xxyz(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, v[i].y, v[i].z));
            }
            return res;
        }


        public static List<Vector4> xxyz(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, v[i].y, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) gives (2, 2, 4, 0).
        /// </summary>
        public static List<Vector4> xxz0(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, v[i].z, 0));
            }
            return res;
        }


        public static List<Vector4> xxz0(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, v[i].z, 0));
            }
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) gives (2, 2, 4, 1).
        /// </summary>
        public static List<Vector4> xxz1(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, v[i].z, 1));
            }
            return res;
        }


        public static List<Vector4> xxz1(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, v[i].z, 1));
            }
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) gives (2, 2, 4, 2).
        /// </summary>
        public static List<Vector4> xxzx(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, v[i].z, v[i].x));
            }
            return res;
        }


        public static List<Vector4> xxzx(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, v[i].z, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// Worked example: (2, 3, 4) gives (2, 2, 4, 3).
        /// </summary>
        public static List<Vector4> xxzy(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, v[i].z, v[i].y));
            }
            return res;
        }


        public static List<Vector4> xxzy(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, v[i].z, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// Worked example: y is dropped and x and z are each doubled, so (2, 3, 4) gives (2, 2, 4,
        /// 4).
        /// </summary>
        public static List<Vector4> xxzz(List<Vector3> v)
        {
            var res = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                res.Add(new Vector4(v[i].x, v[i].x, v[i].z, v[i].z));
            }
            return res;
        }


        /// <summary>
        /// Same contract as every in-place overload above: writes run from index 0 up to v.Count -
        /// 1, nothing is appended, and the list passed in is the one returned.
        /// </summary>
        public static List<Vector4> xxzz(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = (new Vector4(v[i].x, v[i].x, v[i].z, v[i].z));
            }
            return r;
        }
    }
}
