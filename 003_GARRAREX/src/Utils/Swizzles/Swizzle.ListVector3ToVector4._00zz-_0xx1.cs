/*
 * Builds Vector4 lists from Vector3 lists element by element. In each method, each output
 * component is either the constant 0 or 1 or a copy of the input's x, y or z, in a fixed pattern.
 * Each pattern comes in two overloads. One allocates a new list sized to the input count and
 * appends in index order. The other overwrites the first v.Count slots of a caller-supplied list r
 * and returns that same list. Output index i always comes from input index i, and no method keeps
 * state or needs to be called before another.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Returns a new list where each element is (0, 0, z, z) taken from the matching input, so
        /// input (2, 3, 5) gives (0, 0, 5, 5). An empty input gives an empty list, and a null input
        /// throws at v.Count.
        /// </summary>
        public static List<Vector4> _00zz(List<Vector3> v)
        {
            // Capacity is preset to v.Count so the Adds below never make the list regrow, but the
            // list still starts with Count zero and grows only through Add.
            List<Vector4> result = new List<Vector4>(v.Count);

            // Visits every input index once in ascending order, so output order matches input
            // order.
            for (int i = 0; i < v.Count; i++)
            {
                // Components are copied without arithmetic, so any float, including NaN or
                // infinity, passes through unchanged.
                result.Add(new Vector4(0, 0, v[i].z, v[i].z));
            }

            // The returned list is always a new object owned by the caller, and v itself is never
            // modified.
            return result;
        }
        /// <summary>
        /// Writes the same (0, 0, z, z) pattern into r in place instead of allocating. r must
        /// already hold at least v.Count elements, because the List indexer cannot append and
        /// throws ArgumentOutOfRangeException at or past Count. Slots at v.Count and above keep
        /// their old values.
        /// </summary>
        public static List<Vector4> _00zz(List<Vector3> v, ref List<Vector4> r)
        {

            // The bound comes from v, not r, so the input length alone decides how many slots are
            // written.
            for (int i = 0; i < v.Count; i++)
            {
                // A whole new Vector4 is assigned because Vector4 is a struct, and setting one
                // field of r[i] through the indexer would not compile.
                r[i] = new Vector4(0, 0, v[i].z, v[i].z);
            }

            // Returns the same list object that was passed in. With an empty v and a null r it
            // returns null without throwing, since the loop body never runs.
            return r;
        }

        /// <summary>
        /// Uses the input only for its length, so three inputs give three identical vectors (0, 1,
        /// 0, 0).
        /// </summary>
        public static List<Vector4> _0100(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                // No component depends on v[i], so the element values are never read here.
                result.Add(new Vector4(0, 1, 0, 0));
            }

            return result;
        }
        /// <summary>
        /// In-place form of the constant pattern; it still needs r to have at least v.Count slots
        /// and fills only that many.
        /// </summary>
        public static List<Vector4> _0100(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, 0, 0);
            }

            return r;
        }

        /// <summary>
        /// Every element is (0, 1, 0, 1), whatever the input values are.
        /// </summary>
        public static List<Vector4> _0101(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, 0, 1));
            }

            return result;
        }
        /// <summary>
        /// Overwrites r[0] through r[v.Count - 1] with (0, 1, 0, 1), and an empty v leaves r
        /// unchanged.
        /// </summary>
        public static List<Vector4> _0101(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, 0, 1);
            }

            return r;
        }

        /// <summary>
        /// Copies input x into w behind the fixed prefix (0, 1, 0), so (2, 3, 5) becomes (0, 1, 0,
        /// 2).
        /// </summary>
        public static List<Vector4> _010x(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, 0, v[i].x));
            }

            return result;
        }
        /// <summary>
        /// Produces the same values as the list-building overload above, element for element, but
        /// stores them in r.
        /// </summary>
        public static List<Vector4> _010x(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, 0, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Puts input y in w, so (2, 3, 5) becomes (0, 1, 0, 3).
        /// </summary>
        public static List<Vector4> _010y(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, 0, v[i].y));
            }

            return result;
        }
        /// <summary>
        /// Overwrites the first v.Count entries of r with (0, 1, 0, y).
        /// </summary>
        public static List<Vector4> _010y(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, 0, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Puts input z in w, so (2, 3, 5) becomes (0, 1, 0, 5).
        /// </summary>
        public static List<Vector4> _010z(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, 0, v[i].z));
            }

            return result;
        }
        /// <summary>
        /// Same z-into-w rule written into r, and entries past v.Count are left as they were.
        /// </summary>
        public static List<Vector4> _010z(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, 0, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Constant (0, 1, 1, 0) for each input element; only v.Count matters.
        /// </summary>
        public static List<Vector4> _0110(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, 1, 0));
            }

            return result;
        }
        /// <summary>
        /// When the input has length zero, this performs no writes and returns r as given.
        /// </summary>
        public static List<Vector4> _0110(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, 1, 0);
            }

            return r;
        }

        /// <summary>
        /// Constant (0, 1, 1, 1) for each element, independent of the input values.
        /// </summary>
        public static List<Vector4> _0111(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, 1, 1));
            }

            return result;
        }
        public static List<Vector4> _0111(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, 1, 1);
            }

            return r;
        }

        /// <summary>
        /// (0, 1, 1, x), so input (2, 3, 5) gives (0, 1, 1, 2).
        /// </summary>
        public static List<Vector4> _011x(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, 1, v[i].x));
            }

            return result;
        }
        /// <summary>
        /// If r is shorter than v, this throws partway through, after the earlier slots have
        /// already been overwritten.
        /// </summary>
        public static List<Vector4> _011x(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, 1, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// (0, 1, 1, y), so input (2, 3, 5) gives (0, 1, 1, 3).
        /// </summary>
        public static List<Vector4> _011y(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, 1, v[i].y));
            }

            return result;
        }
        public static List<Vector4> _011y(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, 1, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// (0, 1, 1, z), so input (2, 3, 5) gives (0, 1, 1, 5).
        /// </summary>
        public static List<Vector4> _011z(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, 1, v[i].z));
            }

            return result;
        }
        /// <summary>
        /// r keeps its own Count, because elements are replaced and never added or removed.
        /// </summary>
        public static List<Vector4> _011z(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, 1, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// The input now feeds the third component while w stays constant, so (2, 3, 5) gives (0,
        /// 1, 2, 0).
        /// </summary>
        public static List<Vector4> _01x0(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, v[i].x, 0));
            }

            return result;
        }
        public static List<Vector4> _01x0(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].x, 0);
            }

            return r;
        }

        /// <summary>
        /// (0, 1, x, 1), so input (2, 3, 5) gives (0, 1, 2, 1).
        /// </summary>
        public static List<Vector4> _01x1(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, v[i].x, 1));
            }

            return result;
        }
        public static List<Vector4> _01x1(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].x, 1);
            }

            return r;
        }

        /// <summary>
        /// x is duplicated into both z and w, so (2, 3, 5) gives (0, 1, 2, 2).
        /// </summary>
        public static List<Vector4> _01xx(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, v[i].x, v[i].x));
            }

            return result;
        }
        public static List<Vector4> _01xx(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].x, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Keeps x and y in their original order, shifted up two slots, so (2, 3, 5) gives (0, 1,
        /// 2, 3).
        /// </summary>
        public static List<Vector4> _01xy(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, v[i].x, v[i].y));
            }

            return result;
        }
        public static List<Vector4> _01xy(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].x, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Takes x and z and skips y, so (2, 3, 5) gives (0, 1, 2, 5).
        /// </summary>
        public static List<Vector4> _01xz(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, v[i].x, v[i].z));
            }

            return result;
        }
        public static List<Vector4> _01xz(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].x, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// (0, 1, y, 0), so input (2, 3, 5) gives (0, 1, 3, 0).
        /// </summary>
        public static List<Vector4> _01y0(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, v[i].y, 0));
            }

            return result;
        }
        public static List<Vector4> _01y0(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, 0);
            }

            return r;
        }

        /// <summary>
        /// (0, 1, y, 1), so input (2, 3, 5) gives (0, 1, 3, 1).
        /// </summary>
        public static List<Vector4> _01y1(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, v[i].y, 1));
            }

            return result;
        }
        public static List<Vector4> _01y1(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, 1);
            }

            return r;
        }

        /// <summary>
        /// y and x appear in reverse order, so (2, 3, 5) gives (0, 1, 3, 2).
        /// </summary>
        public static List<Vector4> _01yx(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, v[i].y, v[i].x));
            }

            return result;
        }
        public static List<Vector4> _01yx(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// y fills both z and w, so (2, 3, 5) gives (0, 1, 3, 3).
        /// </summary>
        public static List<Vector4> _01yy(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, v[i].y, v[i].y));
            }

            return result;
        }
        public static List<Vector4> _01yy(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// (0, 1, y, z), so input (2, 3, 5) gives (0, 1, 3, 5).
        /// </summary>
        public static List<Vector4> _01yz(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, v[i].y, v[i].z));
            }

            return result;
        }
        public static List<Vector4> _01yz(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// (0, 1, z, 0), so input (2, 3, 5) gives (0, 1, 5, 0).
        /// </summary>
        public static List<Vector4> _01z0(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, v[i].z, 0));
            }

            return result;
        }
        public static List<Vector4> _01z0(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].z, 0);
            }

            return r;
        }

        /// <summary>
        /// (0, 1, z, 1), so input (2, 3, 5) gives (0, 1, 5, 1).
        /// </summary>
        public static List<Vector4> _01z1(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, v[i].z, 1));
            }

            return result;
        }
        public static List<Vector4> _01z1(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].z, 1);
            }

            return r;
        }

        /// <summary>
        /// z comes before x in the output, so (2, 3, 5) gives (0, 1, 5, 2).
        /// </summary>
        public static List<Vector4> _01zx(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, v[i].z, v[i].x));
            }

            return result;
        }
        public static List<Vector4> _01zx(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].z, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// z comes before y in the output, so (2, 3, 5) gives (0, 1, 5, 3).
        /// </summary>
        public static List<Vector4> _01zy(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, v[i].z, v[i].y));
            }

            return result;
        }
        public static List<Vector4> _01zy(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].z, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// z fills both z and w, so (2, 3, 5) gives (0, 1, 5, 5).
        /// </summary>
        public static List<Vector4> _01zz(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, 1, v[i].z, v[i].z));
            }

            return result;
        }
        public static List<Vector4> _01zz(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, 1, v[i].z, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// The second component now comes from input x rather than a constant 1, so (2, 3, 5) gives
        /// (0, 2, 0, 0).
        /// </summary>
        public static List<Vector4> _0x00(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, v[i].x, 0, 0));
            }

            return result;
        }
        public static List<Vector4> _0x00(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, 0);
            }

            return r;
        }

        /// <summary>
        /// (0, x, 0, 1), so input (2, 3, 5) gives (0, 2, 0, 1).
        /// </summary>
        public static List<Vector4> _0x01(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, v[i].x, 0, 1));
            }

            return result;
        }
        public static List<Vector4> _0x01(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, 1);
            }

            return r;
        }

        /// <summary>
        /// x fills both y and w, so (2, 3, 5) gives (0, 2, 0, 2).
        /// </summary>
        public static List<Vector4> _0x0x(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, v[i].x, 0, v[i].x));
            }

            return result;
        }
        public static List<Vector4> _0x0x(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// (0, x, 0, y), so input (2, 3, 5) gives (0, 2, 0, 3).
        /// </summary>
        public static List<Vector4> _0x0y(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, v[i].x, 0, v[i].y));
            }

            return result;
        }
        public static List<Vector4> _0x0y(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// (0, x, 0, z), so input (2, 3, 5) gives (0, 2, 0, 5).
        /// </summary>
        public static List<Vector4> _0x0z(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, v[i].x, 0, v[i].z));
            }

            return result;
        }
        public static List<Vector4> _0x0z(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// (0, x, 1, 0), so input (2, 3, 5) gives (0, 2, 1, 0).
        /// </summary>
        public static List<Vector4> _0x10(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, v[i].x, 1, 0));
            }

            return result;
        }
        public static List<Vector4> _0x10(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, 0);
            }

            return r;
        }

        /// <summary>
        /// (0, x, 1, 1), so input (2, 3, 5) gives (0, 2, 1, 1).
        /// </summary>
        public static List<Vector4> _0x11(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, v[i].x, 1, 1));
            }

            return result;
        }
        public static List<Vector4> _0x11(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, 1);
            }

            return r;
        }

        /// <summary>
        /// x fills both y and w around a constant 1, so (2, 3, 5) gives (0, 2, 1, 2).
        /// </summary>
        public static List<Vector4> _0x1x(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, v[i].x, 1, v[i].x));
            }

            return result;
        }
        public static List<Vector4> _0x1x(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// (0, x, 1, y), so input (2, 3, 5) gives (0, 2, 1, 3).
        /// </summary>
        public static List<Vector4> _0x1y(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, v[i].x, 1, v[i].y));
            }

            return result;
        }
        public static List<Vector4> _0x1y(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// (0, x, 1, z), so input (2, 3, 5) gives (0, 2, 1, 5).
        /// </summary>
        public static List<Vector4> _0x1z(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, v[i].x, 1, v[i].z));
            }

            return result;
        }
        public static List<Vector4> _0x1z(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// x fills both y and z, so (2, 3, 5) gives (0, 2, 2, 0).
        /// </summary>
        public static List<Vector4> _0xx0(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, v[i].x, v[i].x, 0));
            }

            return result;
        }
        public static List<Vector4> _0xx0(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].x, 0);
            }

            return r;
        }

        /// <summary>
        /// (0, x, x, 1), so input (2, 3, 5) gives (0, 2, 2, 1).
        /// </summary>
        public static List<Vector4> _0xx1(List<Vector3> v)
        {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++)
            {
                result.Add(new Vector4(0, v[i].x, v[i].x, 1));
            }

            return result;
        }
        /// <summary>
        /// Writes (0, x, x, 1) into r, which must already have at least v.Count elements.
        /// </summary>
        public static List<Vector4> _0xx1(List<Vector3> v, ref List<Vector4> r)
        {

            for (int i = 0; i < v.Count; i++)
            {
                // Each write replaces only index i, so the values of r at other indices never
                // affect the result.
                r[i] = new Vector4(0, v[i].x, v[i].x, 1);
            }

            return r;
        }

    }
}
