using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary> Zips the y and z channels into a new one </summary>
        public static List<Vector2> yz(List<Vector3> v, ref List<Vector2> r)
        {
            // r must already hold at least v.Count elements, because the loop writes through the
            // indexer and never adds. A shorter r throws ArgumentOutOfRangeException partway, with
            // the earlier entries already overwritten.
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (1, 2, 3) becomes (2, 3); x is dropped.
                r[i] = new Vector2(v[i].y, v[i].z);
            }

            // The returned list is the same instance that came in as r. Entries of r past v.Count
            // keep their previous values, and an empty v leaves r untouched.
            return r;
        }

        /// <summary> Zips the z and 0 channels into a new one </summary>
        public static List<Vector2> z0(List<Vector3> v)
        {
            // Capacity starts at v.Count, so the Adds below never regrow the backing array. The
            // result always has exactly v.Count elements, and an empty v gives an empty list.
            List<Vector2> res = new List<Vector2>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // The second component is the constant 0 whatever the input holds, so (4, 5, 6)
                // becomes (6, 0).
                res.Add(new Vector2(v[i].z, 0));
            }

            return res;
        }

        /// <summary> Zips the z and 0 channels into a new one </summary>
        public static List<Vector2> z0(List<Vector3> v, ref List<Vector2> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Only indices below v.Count are written, so a longer r keeps its tail unchanged.
                // The result therefore does not always have v.Count elements.
                r[i] = new Vector2(v[i].z, 0);
            }

            return r;
        }

        /// <summary> Zips the z and 1 channels into a new one </summary>
        public static List<Vector2> z1(List<Vector3> v)
        {
            List<Vector2> res = new List<Vector2>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (4, 5, 6) becomes (6, 1); x and y are discarded.
                res.Add(new Vector2(v[i].z, 1));
            }

            return res;
        }

        /// <summary> Zips the z and 1 channels into a new one </summary>
        public static List<Vector2> z1(List<Vector3> v, ref List<Vector2> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(v[i].z, 1);
            }

            return r;
        }

        /// <summary> Zips the z and x channels into a new one </summary>
        public static List<Vector2> zx(List<Vector3> v)
        {
            List<Vector2> res = new List<Vector2>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Order follows the name: z goes first and x second, so (1, 2, 3) becomes (3, 1).
                res.Add(new Vector2(v[i].z, v[i].x));
            }

            return res;
        }

        /// <summary> Zips the z and x channels into a new one </summary>
        public static List<Vector2> zx(List<Vector3> v, ref List<Vector2> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // The same ordering as the allocating overload: (1, 2, 3) is written as (3, 1).
                r[i] = new Vector2(v[i].z, v[i].x);
            }

            return r;
        }

        /// <summary> Zips the z and y channels into a new one </summary>
        public static List<Vector2> zy(List<Vector3> v)
        {
            List<Vector2> res = new List<Vector2>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (1, 2, 3) becomes (3, 2).
                res.Add(new Vector2(v[i].z, v[i].y));
            }

            return res;
        }

        /// <summary> Zips the z and y channels into a new one </summary>
        public static List<Vector2> zy(List<Vector3> v, ref List<Vector2> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(v[i].z, v[i].y);
            }

            return r;
        }

        /// <summary> Zips the z and z channels into a new one </summary>
        public static List<Vector2> zz(List<Vector3> v)
        {
            List<Vector2> res = new List<Vector2>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Both components copy z, so (1, 2, 3) becomes (3, 3).
                res.Add(new Vector2(v[i].z, v[i].z));
            }

            return res;
        }

        /// <summary> Zips the z and z channels into a new one </summary>
        public static List<Vector2> zz(List<Vector3> v, ref List<Vector2> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(v[i].z, v[i].z);
            }

            return r;
        }

        /// <summary> Zips the 0, 0 and 0 channels into a new one </summary>
        public static List<Vector3> _000(List<Vector3> v)
        {
            // The leading underscore in the name only keeps it a valid identifier. The list is
            // sized from v.Count alone.
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // The input values are never read here, only the count. The result is v.Count zero
                // vectors, one per input element.
                res.Add(new Vector3(0, 0, 0));
            }

            return res;
        }

        /// <summary> Zips the 0, 0 and 0 channels into a new one </summary>
        public static List<Vector3> _000(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Every written entry becomes the zero vector regardless of v. Entries of r from
                // v.Count onward keep their previous values.
                r[i] = new Vector3(0, 0, 0);
            }

            return r;
        }

        /// <summary> Zips the 0, 0 and 1 channels into a new one </summary>
        public static List<Vector3> _001(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Fills with the constant (0, 0, 1) for each element of v. v supplies only the
                // count.
                res.Add(new Vector3(0, 0, 1));
            }

            return res;
        }

        /// <summary> Zips the 0, 0 and 1 channels into a new one </summary>
        public static List<Vector3> _001(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, 0, 1);
            }

            return r;
        }

        /// <summary> Zips the 0, 0 and x channels into a new one </summary>
        public static List<Vector3> _00x(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // The input's x moves to the output's z slot, so (4, 5, 6) becomes (0, 0, 4).
                res.Add(new Vector3(0, 0, v[i].x));
            }

            return res;
        }

        /// <summary> Zips the 0, 0 and x channels into a new one </summary>
        public static List<Vector3> _00x(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, 0, v[i].x);
            }

            return r;
        }

        /// <summary> Zips the 0, 0 and y channels into a new one </summary>
        public static List<Vector3> _00y(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (4, 5, 6) becomes (0, 0, 5).
                res.Add(new Vector3(0, 0, v[i].y));
            }

            return res;
        }

        /// <summary> Zips the 0, 0 and y channels into a new one </summary>
        public static List<Vector3> _00y(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, 0, v[i].y);
            }

            return r;
        }

        /// <summary> Zips the 0, 0 and z channels into a new one </summary>
        public static List<Vector3> _00z(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Keeps only z in place and clears x and y, so (4, 5, 6) becomes (0, 0, 6).
                res.Add(new Vector3(0, 0, v[i].z));
            }

            return res;
        }

        /// <summary> Zips the 0, 0 and z channels into a new one </summary>
        public static List<Vector3> _00z(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, 0, v[i].z);
            }

            return r;
        }

        /// <summary> Zips the 0, 1 and 0 channels into a new one </summary>
        public static List<Vector3> _010(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Produces v.Count copies of (0, 1, 0), whatever the inputs hold.
                res.Add(new Vector3(0, 1, 0));
            }

            return res;
        }

        /// <summary> Zips the 0, 1 and 0 channels into a new one </summary>
        public static List<Vector3> _010(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, 1, 0);
            }

            return r;
        }

        /// <summary> Zips the 0, 1 and 1 channels into a new one </summary>
        public static List<Vector3> _011(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Produces v.Count copies of (0, 1, 1); v supplies only the count.
                res.Add(new Vector3(0, 1, 1));
            }

            return res;
        }

        /// <summary> Zips the 0, 1 and 1 channels into a new one </summary>
        public static List<Vector3> _011(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, 1, 1);
            }

            return r;
        }

        /// <summary> Zips the 0, 1 and x channels into a new one </summary>
        public static List<Vector3> _01x(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (4, 5, 6) becomes (0, 1, 4).
                res.Add(new Vector3(0, 1, v[i].x));
            }

            return res;
        }

        /// <summary> Zips the 0, 1 and x channels into a new one </summary>
        public static List<Vector3> _01x(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, 1, v[i].x);
            }

            return r;
        }

        /// <summary> Zips the 0, 1 and y channels into a new one </summary>
        public static List<Vector3> _01y(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (4, 5, 6) becomes (0, 1, 5).
                res.Add(new Vector3(0, 1, v[i].y));
            }

            return res;
        }

        /// <summary> Zips the 0, 1 and y channels into a new one </summary>
        public static List<Vector3> _01y(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, 1, v[i].y);
            }

            return r;
        }

        /// <summary> Zips the 0, 1 and z channels into a new one </summary>
        public static List<Vector3> _01z(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (4, 5, 6) becomes (0, 1, 6).
                res.Add(new Vector3(0, 1, v[i].z));
            }

            return res;
        }

        /// <summary> Zips the 0, 1 and z channels into a new one </summary>
        public static List<Vector3> _01z(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, 1, v[i].z);
            }

            return r;
        }

        /// <summary> Zips the 0, x and 0 channels into a new one </summary>
        public static List<Vector3> _0x0(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // x lands in the middle slot, so (4, 5, 6) becomes (0, 4, 0).
                res.Add(new Vector3(0, v[i].x, 0));
            }

            return res;
        }

        /// <summary> Zips the 0, x and 0 channels into a new one </summary>
        public static List<Vector3> _0x0(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, v[i].x, 0);
            }

            return r;
        }

        /// <summary> Zips the 0, x and 1 channels into a new one </summary>
        public static List<Vector3> _0x1(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (4, 5, 6) becomes (0, 4, 1).
                res.Add(new Vector3(0, v[i].x, 1));
            }

            return res;
        }

        /// <summary> Zips the 0, x and 1 channels into a new one </summary>
        public static List<Vector3> _0x1(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, v[i].x, 1);
            }

            return r;
        }

        /// <summary> Zips the 0, x and x channels into a new one </summary>
        public static List<Vector3> _0xx(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // x is copied into both trailing slots, so (4, 5, 6) becomes (0, 4, 4).
                res.Add(new Vector3(0, v[i].x, v[i].x));
            }

            return res;
        }

        /// <summary> Zips the 0, x and x channels into a new one </summary>
        public static List<Vector3> _0xx(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, v[i].x, v[i].x);
            }

            return r;
        }

        /// <summary> Zips the 0, x and y channels into a new one </summary>
        public static List<Vector3> _0xy(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Shifts x and y one slot to the right and drops z, so (4, 5, 6) becomes (0, 4,
                // 5).
                res.Add(new Vector3(0, v[i].x, v[i].y));
            }

            return res;
        }

        /// <summary> Zips the 0, x and y channels into a new one </summary>
        public static List<Vector3> _0xy(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, v[i].x, v[i].y);
            }

            return r;
        }

        /// <summary> Zips the 0, x and z channels into a new one </summary>
        public static List<Vector3> _0xz(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (4, 5, 6) becomes (0, 4, 6).
                res.Add(new Vector3(0, v[i].x, v[i].z));
            }

            return res;
        }

        /// <summary> Zips the 0, x and z channels into a new one </summary>
        public static List<Vector3> _0xz(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, v[i].x, v[i].z);
            }

            return r;
        }

        /// <summary> Zips the 0, y and 0 channels into a new one </summary>
        public static List<Vector3> _0y0(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // y stays in its own slot while x and z are cleared, so (4, 5, 6) becomes (0, 5,
                // 0).
                res.Add(new Vector3(0, v[i].y, 0));
            }

            return res;
        }

        /// <summary> Zips the 0, y and 0 channels into a new one </summary>
        public static List<Vector3> _0y0(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, v[i].y, 0);
            }

            return r;
        }

        /// <summary> Zips the 0, y and 1 channels into a new one </summary>
        public static List<Vector3> _0y1(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (4, 5, 6) becomes (0, 5, 1).
                res.Add(new Vector3(0, v[i].y, 1));
            }

            return res;
        }

        /// <summary> Zips the 0, y and 1 channels into a new one </summary>
        public static List<Vector3> _0y1(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, v[i].y, 1);
            }

            return r;
        }

        /// <summary> Zips the 0, y and x channels into a new one </summary>
        public static List<Vector3> _0yx(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // x and y trade places and x is zeroed, so (4, 5, 6) becomes (0, 5, 4).
                res.Add(new Vector3(0, v[i].y, v[i].x));
            }

            return res;
        }

        /// <summary> Zips the 0, y and x channels into a new one </summary>
        public static List<Vector3> _0yx(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // With r and v the same list, the result still matches writing into a separate
                // list. Both components of v[i] are read before r[i] is assigned, and no later
                // index reads entry i again.
                r[i] = new Vector3(0, v[i].y, v[i].x);
            }

            return r;
        }

        /// <summary> Zips the 0, y and y channels into a new one </summary>
        public static List<Vector3> _0yy(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (4, 5, 6) becomes (0, 5, 5).
                res.Add(new Vector3(0, v[i].y, v[i].y));
            }

            return res;
        }

        /// <summary> Zips the 0, y and y channels into a new one </summary>
        public static List<Vector3> _0yy(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, v[i].y, v[i].y);
            }

            return r;
        }

        /// <summary> Zips the 0, y and z channels into a new one </summary>
        public static List<Vector3> _0yz(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Clears only x and keeps y and z in place, so (4, 5, 6) becomes (0, 5, 6).
                res.Add(new Vector3(0, v[i].y, v[i].z));
            }

            return res;
        }

        /// <summary> Zips the 0, y and z channels into a new one </summary>
        public static List<Vector3> _0yz(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, v[i].y, v[i].z);
            }

            return r;
        }

        /// <summary> Zips the 0, z and 0 channels into a new one </summary>
        public static List<Vector3> _0z0(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (4, 5, 6) becomes (0, 6, 0).
                res.Add(new Vector3(0, v[i].z, 0));
            }

            return res;
        }

        /// <summary> Zips the 0, z and 0 channels into a new one </summary>
        public static List<Vector3> _0z0(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, v[i].z, 0);
            }

            return r;
        }

        /// <summary> Zips the 0, z and 1 channels into a new one </summary>
        public static List<Vector3> _0z1(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (4, 5, 6) becomes (0, 6, 1).
                res.Add(new Vector3(0, v[i].z, 1));
            }

            return res;
        }

        /// <summary> Zips the 0, z and 1 channels into a new one </summary>
        public static List<Vector3> _0z1(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, v[i].z, 1);
            }

            return r;
        }

        /// <summary> Zips the 0, z and x channels into a new one </summary>
        public static List<Vector3> _0zx(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (4, 5, 6) becomes (0, 6, 4).
                res.Add(new Vector3(0, v[i].z, v[i].x));
            }

            return res;
        }

        /// <summary> Zips the 0, z and x channels into a new one </summary>
        public static List<Vector3> _0zx(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, v[i].z, v[i].x);
            }

            return r;
        }

        /// <summary> Zips the 0, z and y channels into a new one </summary>
        public static List<Vector3> _0zy(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // z and y trade places, so (4, 5, 6) becomes (0, 6, 5).
                res.Add(new Vector3(0, v[i].z, v[i].y));
            }

            return res;
        }

        /// <summary> Zips the 0, z and y channels into a new one </summary>
        public static List<Vector3> _0zy(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, v[i].z, v[i].y);
            }

            return r;
        }

        /// <summary> Zips the 0, z and z channels into a new one </summary>
        public static List<Vector3> _0zz(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (4, 5, 6) becomes (0, 6, 6).
                res.Add(new Vector3(0, v[i].z, v[i].z));
            }

            return res;
        }

        /// <summary> Zips the 0, z and z channels into a new one </summary>
        public static List<Vector3> _0zz(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(0, v[i].z, v[i].z);
            }

            return r;
        }

        /// <summary> Zips the 1, 0 and 0 channels into a new one </summary>
        public static List<Vector3> _100(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Produces v.Count copies of (1, 0, 0); v supplies only the count.
                res.Add(new Vector3(1, 0, 0));
            }

            return res;
        }

        /// <summary> Zips the 1, 0 and 0 channels into a new one </summary>
        public static List<Vector3> _100(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(1, 0, 0);
            }

            return r;
        }

        /// <summary> Zips the 1, 0 and 1 channels into a new one </summary>
        public static List<Vector3> _101(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Produces v.Count copies of (1, 0, 1).
                res.Add(new Vector3(1, 0, 1));
            }

            return res;
        }

        /// <summary> Zips the 1, 0 and 1 channels into a new one </summary>
        public static List<Vector3> _101(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(1, 0, 1);
            }

            return r;
        }

        /// <summary> Zips the 1, 0 and x channels into a new one </summary>
        public static List<Vector3> _10x(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (4, 5, 6) becomes (1, 0, 4).
                res.Add(new Vector3(1, 0, v[i].x));
            }

            return res;
        }

        /// <summary> Zips the 1, 0 and x channels into a new one </summary>
        public static List<Vector3> _10x(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(1, 0, v[i].x);
            }

            return r;
        }

        /// <summary> Zips the 1, 0 and y channels into a new one </summary>
        public static List<Vector3> _10y(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (4, 5, 6) becomes (1, 0, 5).
                res.Add(new Vector3(1, 0, v[i].y));
            }

            return res;
        }

        /// <summary> Zips the 1, 0 and y channels into a new one </summary>
        public static List<Vector3> _10y(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(1, 0, v[i].y);
            }

            return r;
        }

        /// <summary> Zips the 1, 0 and z channels into a new one </summary>
        public static List<Vector3> _10z(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (4, 5, 6) becomes (1, 0, 6).
                res.Add(new Vector3(1, 0, v[i].z));
            }

            return res;
        }

        /// <summary> Zips the 1, 0 and z channels into a new one </summary>
        public static List<Vector3> _10z(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(1, 0, v[i].z);
            }

            return r;
        }

        /// <summary> Zips the 1, 1 and 0 channels into a new one </summary>
        public static List<Vector3> _110(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Produces v.Count copies of (1, 1, 0).
                res.Add(new Vector3(1, 1, 0));
            }

            return res;
        }

        /// <summary> Zips the 1, 1 and 0 channels into a new one </summary>
        public static List<Vector3> _110(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(1, 1, 0);
            }

            return r;
        }

        /// <summary> Zips the 1, 1 and 1 channels into a new one </summary>
        public static List<Vector3> _111(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Produces v.Count copies of (1, 1, 1); the values of v are never read.
                res.Add(new Vector3(1, 1, 1));
            }

            return res;
        }

        /// <summary> Zips the 1, 1 and 1 channels into a new one </summary>
        public static List<Vector3> _111(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(1, 1, 1);
            }

            return r;
        }

        /// <summary> Zips the 1, 1 and x channels into a new one </summary>
        public static List<Vector3> _11x(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (4, 5, 6) becomes (1, 1, 4).
                res.Add(new Vector3(1, 1, v[i].x));
            }

            return res;
        }

        /// <summary> Zips the 1, 1 and x channels into a new one </summary>
        public static List<Vector3> _11x(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector3(1, 1, v[i].x);
            }

            return r;
        }

        /// <summary> Zips the 1, 1 and y channels into a new one </summary>
        public static List<Vector3> _11y(List<Vector3> v)
        {
            List<Vector3> res = new List<Vector3>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // For example, (4, 5, 6) becomes (1, 1, 5).
                res.Add(new Vector3(1, 1, v[i].y));
            }

            return res;
        }

        /// <summary> Zips the 1, 1 and y channels into a new one </summary>
        public static List<Vector3> _11y(List<Vector3> v, ref List<Vector3> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // The same precondition as the other in-place overloads applies: r needs at least
                // v.Count entries, or the indexer throws partway.
                r[i] = new Vector3(1, 1, v[i].y);
            }

            return r;
        }
    }
}
