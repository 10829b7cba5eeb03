/*
 * Rewrites each element of a list of Vector4 values into a new Vector4 whose four components are
 * taken from that element's x, y, z and w, or set to the constant 0 or 1, in the order the
 * method's name spells. Every pattern has two overloads: one allocates and returns a fresh list,
 * and the other overwrites the leading entries of a list the caller supplies and returns that same
 * list. The methods share no state and never call one another, so any of them can be used alone
 * and in any order. This part of the partial class holds the patterns that start with zy (third
 * letter y, z or w) and those that start with zz.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles {
    public static partial class Swizzle {
        /// <summary>
        /// Leaves v unmodified. For an input element (1, 2, 3, 4) the output element is (3, 2, 2,
        /// 4), so x is dropped and y appears twice. A null v throws NullReferenceException at
        /// v.Count, and an empty v gives an empty list.
        /// </summary>
        public static List<Vector4> zyyw(List<Vector4> v) {
            // Setting the capacity to v.Count lets the Add calls fill the list without regrowing
            // it. Count still starts at zero, so the loop has to use Add and cannot index.
            List<Vector4> result = new List<Vector4>(v.Count);

            // The output keeps the input order, so element i of the result comes from v[i].
            for (int i = 0; i < v.Count; i++) {
                // Vector4 is a struct, so v[i] returns a copy. Reading its fields never changes
                // the stored element.
                result.Add(new Vector4(v[i].z, v[i].y, v[i].y, v[i].w));
            }

            return result;
        }

        /// <summary>
        /// Fills r in place instead of allocating. r must already hold at least v.Count entries,
        /// because the List indexer throws ArgumentOutOfRangeException at or past r.Count. Entries
        /// of r beyond v.Count are left as they were. If v is empty the loop never runs, and r is
        /// returned untouched even when it is null.
        /// </summary>
        public static List<Vector4> zyyw(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                // All four arguments are read from v[i] before r[i] is assigned, and only index i
                // is touched. Passing the same list as both v and r therefore swizzles it
                // correctly in place.
                r[i] = new Vector4(v[i].z, v[i].y, v[i].y, v[i].w);
            }

            // Returns the same list that r refers to, so the caller can chain the call or ignore
            // the result.
            return r;
        }

        /// <summary>
        /// The third slot repeats z and the fourth is forced to 0, so (1, 2, 3, 4) becomes (3, 2,
        /// 3, 0) and x and w are lost.
        /// </summary>
        public static List<Vector4> zyz0(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].y, v[i].z, 0f));
            }

            return result;
        }

        /// <summary>
        /// The constant 0 overwrites whatever r[i].w held before, for every index below v.Count.
        /// </summary>
        public static List<Vector4> zyz0(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].z, 0f);
            }

            return r;
        }

        /// <summary>
        /// Same as zyz0 except the last slot is the constant 1, so (1, 2, 3, 4) becomes (3, 2, 3,
        /// 1).
        /// </summary>
        public static List<Vector4> zyz1(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].y, v[i].z, 1f));
            }

            return result;
        }

        public static List<Vector4> zyz1(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].z, 1f);
            }

            return r;
        }

        /// <summary>
        /// Moves x into the last slot, so (5, 6, 7, 8) becomes (7, 6, 7, 5).
        /// </summary>
        public static List<Vector4> zyzx(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].y, v[i].z, v[i].x));
            }

            return result;
        }

        /// <summary>
        /// Like every in-place overload here, this throws ArgumentNullException-free
        /// NullReferenceException only when it reaches r with a nonempty v; a shorter r fails
        /// partway, after the earlier slots are already written.
        /// </summary>
        public static List<Vector4> zyzx(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].z, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Repeats the z, y pair, so (5, 6, 7, 8) becomes (7, 6, 7, 6) and x and w are dropped.
        /// </summary>
        public static List<Vector4> zyzy(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].y, v[i].z, v[i].y));
            }

            return result;
        }

        public static List<Vector4> zyzy(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].z, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// z fills three of the four slots, so (5, 6, 7, 8) becomes (7, 6, 7, 7).
        /// </summary>
        public static List<Vector4> zyzz(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].y, v[i].z, v[i].z));
            }

            return result;
        }

        public static List<Vector4> zyzz(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].z, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Only x is discarded and w stays in place, so (5, 6, 7, 8) becomes (7, 6, 7, 8).
        /// </summary>
        public static List<Vector4> zyzw(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].y, v[i].z, v[i].w));
            }

            return result;
        }

        public static List<Vector4> zyzw(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].z, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// w moves into the third slot and the fourth is zeroed, so (5, 6, 7, 8) becomes (7, 6, 8,
        /// 0).
        /// </summary>
        public static List<Vector4> zyw0(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].y, v[i].w, 0f));
            }

            return result;
        }

        /// <summary>
        /// When v and r are the same list, each element's w is read into the third slot before the
        /// zero replaces it.
        /// </summary>
        public static List<Vector4> zyw0(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].w, 0f);
            }

            return r;
        }

        /// <summary>
        /// As zyw0 but ends in the constant 1, so (5, 6, 7, 8) becomes (7, 6, 8, 1).
        /// </summary>
        public static List<Vector4> zyw1(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].y, v[i].w, 1f));
            }

            return result;
        }

        public static List<Vector4> zyw1(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].w, 1f);
            }

            return r;
        }

        /// <summary>
        /// A true permutation that uses each input component exactly once, so (5, 6, 7, 8) becomes
        /// (7, 6, 8, 5).
        /// </summary>
        public static List<Vector4> zywx(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].y, v[i].w, v[i].x));
            }

            return result;
        }

        public static List<Vector4> zywx(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].w, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Repeats y in the last slot, so (5, 6, 7, 8) becomes (7, 6, 8, 6) and x is lost.
        /// </summary>
        public static List<Vector4> zywy(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].y, v[i].w, v[i].y));
            }

            return result;
        }

        public static List<Vector4> zywy(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].w, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Repeats z in the last slot, so (5, 6, 7, 8) becomes (7, 6, 8, 7).
        /// </summary>
        public static List<Vector4> zywz(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].y, v[i].w, v[i].z));
            }

            return result;
        }

        public static List<Vector4> zywz(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].w, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Copies w into both of the last two slots, so (5, 6, 7, 8) becomes (7, 6, 8, 8).
        /// </summary>
        public static List<Vector4> zyww(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].y, v[i].w, v[i].w));
            }

            return result;
        }

        public static List<Vector4> zyww(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].y, v[i].w, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Puts z into the first two slots and zero into the rest, so (5, 6, 7, 8) becomes (7, 7,
        /// 0, 0) and x, y and w have no effect.
        /// </summary>
        public static List<Vector4> zz00(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, 0f, 0f));
            }

            return result;
        }

        /// <summary>
        /// Every element written here depends only on v[i].z.
        /// </summary>
        public static List<Vector4> zz00(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, 0f, 0f);
            }

            return r;
        }

        /// <summary>
        /// Gives (7, 7, 0, 1) for (5, 6, 7, 8), so the result depends on z alone.
        /// </summary>
        public static List<Vector4> zz01(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, 0f, 1f));
            }

            return result;
        }

        public static List<Vector4> zz01(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, 0f, 1f);
            }

            return r;
        }

        /// <summary>
        /// Keeps x in the last slot, so (5, 6, 7, 8) becomes (7, 7, 0, 5).
        /// </summary>
        public static List<Vector4> zz0x(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, 0f, v[i].x));
            }

            return result;
        }

        public static List<Vector4> zz0x(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, 0f, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Keeps y in the last slot, so (5, 6, 7, 8) becomes (7, 7, 0, 6).
        /// </summary>
        public static List<Vector4> zz0y(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, 0f, v[i].y));
            }

            return result;
        }

        public static List<Vector4> zz0y(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, 0f, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Places three copies of z around a zero, so (5, 6, 7, 8) becomes (7, 7, 0, 7).
        /// </summary>
        public static List<Vector4> zz0z(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, 0f, v[i].z));
            }

            return result;
        }

        public static List<Vector4> zz0z(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, 0f, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Leaves w in its own slot, so (5, 6, 7, 8) becomes (7, 7, 0, 8).
        /// </summary>
        public static List<Vector4> zz0w(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, 0f, v[i].w));
            }

            return result;
        }

        public static List<Vector4> zz0w(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, 0f, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// The constants are in the order 1 then 0, so (5, 6, 7, 8) becomes (7, 7, 1, 0).
        /// </summary>
        public static List<Vector4> zz10(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, 1f, 0f));
            }

            return result;
        }

        /// <summary>
        /// Overwrites r[i].z with 1 and r[i].w with 0 for every index below v.Count.
        /// </summary>
        public static List<Vector4> zz10(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, 1f, 0f);
            }

            return r;
        }

        /// <summary>
        /// Both trailing slots are 1, so (5, 6, 7, 8) becomes (7, 7, 1, 1).
        /// </summary>
        public static List<Vector4> zz11(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, 1f, 1f));
            }

            return result;
        }

        public static List<Vector4> zz11(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, 1f, 1f);
            }

            return r;
        }

        /// <summary>
        /// Gives (7, 7, 1, 5) for (5, 6, 7, 8).
        /// </summary>
        public static List<Vector4> zz1x(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, 1f, v[i].x));
            }

            return result;
        }

        public static List<Vector4> zz1x(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, 1f, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Gives (7, 7, 1, 6) for (5, 6, 7, 8).
        /// </summary>
        public static List<Vector4> zz1y(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, 1f, v[i].y));
            }

            return result;
        }

        public static List<Vector4> zz1y(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, 1f, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Gives (7, 7, 1, 7) for (5, 6, 7, 8), so z appears three times.
        /// </summary>
        public static List<Vector4> zz1z(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, 1f, v[i].z));
            }

            return result;
        }

        public static List<Vector4> zz1z(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, 1f, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Gives (7, 7, 1, 8) for (5, 6, 7, 8), so w keeps its position.
        /// </summary>
        public static List<Vector4> zz1w(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, 1f, v[i].w));
            }

            return result;
        }

        public static List<Vector4> zz1w(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, 1f, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// x moves into the third slot and the fourth is zeroed, so (5, 6, 7, 8) becomes (7, 7, 5,
        /// 0).
        /// </summary>
        public static List<Vector4> zzx0(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, v[i].x, 0f));
            }

            return result;
        }

        /// <summary>
        /// With v and r the same list, v[i].x is read before r[i] is replaced, so the moved x value
        /// is not lost.
        /// </summary>
        public static List<Vector4> zzx0(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, v[i].x, 0f);
            }

            return r;
        }

        /// <summary>
        /// Gives (7, 7, 5, 1) for (5, 6, 7, 8).
        /// </summary>
        public static List<Vector4> zzx1(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, v[i].x, 1f));
            }

            return result;
        }

        public static List<Vector4> zzx1(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, v[i].x, 1f);
            }

            return r;
        }

        /// <summary>
        /// Doubles both z and x, so (5, 6, 7, 8) becomes (7, 7, 5, 5).
        /// </summary>
        public static List<Vector4> zzxx(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, v[i].x, v[i].x));
            }

            return result;
        }

        public static List<Vector4> zzxx(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, v[i].x, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Drops w and puts the x, y pair last, so (5, 6, 7, 8) becomes (7, 7, 5, 6).
        /// </summary>
        public static List<Vector4> zzxy(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, v[i].x, v[i].y));
            }

            return result;
        }

        public static List<Vector4> zzxy(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, v[i].x, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Gives (7, 7, 5, 7) for (5, 6, 7, 8).
        /// </summary>
        public static List<Vector4> zzxz(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, v[i].x, v[i].z));
            }

            return result;
        }

        public static List<Vector4> zzxz(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, v[i].x, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Only y is discarded, so (5, 6, 7, 8) becomes (7, 7, 5, 8).
        /// </summary>
        public static List<Vector4> zzxw(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, v[i].x, v[i].w));
            }

            return result;
        }

        public static List<Vector4> zzxw(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, v[i].x, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// y moves into the third slot and the fourth is zeroed, so (5, 6, 7, 8) becomes (7, 7, 6,
        /// 0).
        /// </summary>
        public static List<Vector4> zzy0(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, v[i].y, 0f));
            }

            return result;
        }

        /// <summary>
        /// Overwrites r[i].w with zero whatever it held before.
        /// </summary>
        public static List<Vector4> zzy0(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, v[i].y, 0f);
            }

            return r;
        }

        /// <summary>
        /// Gives (7, 7, 6, 1) for (5, 6, 7, 8).
        /// </summary>
        public static List<Vector4> zzy1(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, v[i].y, 1f));
            }

            return result;
        }

        public static List<Vector4> zzy1(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, v[i].y, 1f);
            }

            return r;
        }

        /// <summary>
        /// Puts y and x in reverse order at the end, so (5, 6, 7, 8) becomes (7, 7, 6, 5).
        /// </summary>
        public static List<Vector4> zzyx(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, v[i].y, v[i].x));
            }

            return result;
        }

        public static List<Vector4> zzyx(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, v[i].y, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// Doubles both z and y, so (5, 6, 7, 8) becomes (7, 7, 6, 6).
        /// </summary>
        public static List<Vector4> zzyy(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, v[i].y, v[i].y));
            }

            return result;
        }

        public static List<Vector4> zzyy(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, v[i].y, v[i].y);
            }

            return r;
        }

        /// <summary>
        /// Gives (7, 7, 6, 7) for (5, 6, 7, 8), with z three times and x and w dropped.
        /// </summary>
        public static List<Vector4> zzyz(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, v[i].y, v[i].z));
            }

            return result;
        }

        public static List<Vector4> zzyz(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, v[i].y, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Only x is discarded and w stays last, so (5, 6, 7, 8) becomes (7, 7, 6, 8).
        /// </summary>
        public static List<Vector4> zzyw(List<Vector4> v) {
            List<Vector4> result = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                result.Add(new Vector4(v[i].z, v[i].z, v[i].y, v[i].w));
            }

            return result;
        }

        /// <summary>
        /// As with the other in-place overloads, r must hold at least v.Count entries. The slots
        /// past v.Count, and the whole of r when v is empty, are returned unchanged.
        /// </summary>
        public static List<Vector4> zzyw(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(v[i].z, v[i].z, v[i].y, v[i].w);
            }

            return r;
        }
    }
}
