/*
 * Builds per-element rearrangements of Unity Vector4 lists: each output vector takes the input's z
 * first, followed by a fixed mix of z, w, x, y and the literals 0 and 1. Every rearrangement comes
 * as a pair. One overload allocates a new list sized to the input, appends the results, and leaves
 * the input untouched. The other overwrites the first v.Count slots of a list the caller passes in
 * and returns that same list, so one buffer can be reused across calls. The methods are static and
 * independent, with no shared state and no required call order.
 */
namespace GARRAREX.Utils.Swizzles
{
    using System.Collections.Generic;
    using UnityEngine;

    public static partial class Swizzle
    {
        /// <summary>
        /// Reads only z from each input vector, repeats it three times, and puts a literal 0 in the
        /// fourth slot: (5,6,7,8) becomes (7,7,7,0). Inputs that differ only in x, y or w map to
        /// the same output.
        /// </summary>
        public static List<Vector4> zzz0(List<Vector4> v) {
            // Capacity is set to v.Count so the Add calls below never force the list to grow.
            // Count still starts at 0, so indexing newList instead of adding would throw. A null v
            // throws NullReferenceException here, and an empty v yields an empty list.
            List<Vector4> newList = new List<Vector4>(v.Count);
            // v[i] on a List of structs returns a copy, so each read is a separate indexer call
            // and the input list is never written.
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].z, v[i].z, 0.000000f));
            return newList;
        }
        /// <summary>
        /// Writes into indices 0 to v.Count-1 of r instead of allocating. r must already hold at
        /// least v.Count elements; otherwise the List indexer throws ArgumentOutOfRangeException
        /// partway through, after the earlier slots have been overwritten. Elements of r at or
        /// beyond v.Count keep their old values.
        /// </summary>
        public static List<Vector4> zzz0(List<Vector4> v, ref List<Vector4> r) {
            // Passing the same list as both v and r works, because each iteration reads v[i] into
            // the constructor arguments before assigning r[i], and later iterations never read
            // earlier indices.
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].z, v[i].z, 0.000000f);
            // Returns the list r refers to, not a copy, so the result and the caller's buffer are
            // one object.
            return r;
        }
        /// <summary>
        /// Same as zzz0 except the fourth component is the literal 1: (5,6,7,8) becomes (7,7,7,1).
        /// </summary>
        public static List<Vector4> zzz1(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].z, v[i].z, 1.000000f));
            return newList;
        }
        public static List<Vector4> zzz1(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].z, v[i].z, 1.000000f);
            return r;
        }
        /// <summary>
        /// Copies the input's x into the fourth slot: (5,6,7,8) becomes (7,7,7,5).
        /// </summary>
        public static List<Vector4> zzzx(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].z, v[i].z, v[i].x));
            return newList;
        }
        public static List<Vector4> zzzx(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].z, v[i].z, v[i].x);
            return r;
        }
        /// <summary>
        /// Copies y into the fourth slot: (5,6,7,8) becomes (7,7,7,6).
        /// </summary>
        public static List<Vector4> zzzy(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].z, v[i].z, v[i].y));
            return newList;
        }
        public static List<Vector4> zzzy(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].z, v[i].z, v[i].y);
            return r;
        }
        /// <summary>
        /// All four output components equal the input's z, so (5,6,7,8) becomes (7,7,7,7).
        /// </summary>
        public static List<Vector4> zzzz(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].z, v[i].z, v[i].z));
            return newList;
        }
        public static List<Vector4> zzzz(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].z, v[i].z, v[i].z);
            return r;
        }
        /// <summary>
        /// Keeps w in its own slot and fills the first three with z: (5,6,7,8) becomes (7,7,7,8).
        /// </summary>
        public static List<Vector4> zzzw(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].z, v[i].z, v[i].w));
            return newList;
        }
        public static List<Vector4> zzzw(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].z, v[i].z, v[i].w);
            return r;
        }
        /// <summary>
        /// The third slot takes w instead of z: (5,6,7,8) becomes (7,7,8,0).
        /// </summary>
        public static List<Vector4> zzw0(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].z, v[i].w, 0.000000f));
            return newList;
        }
        public static List<Vector4> zzw0(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].z, v[i].w, 0.000000f);
            return r;
        }
        public static List<Vector4> zzw1(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].z, v[i].w, 1.000000f));
            return newList;
        }
        public static List<Vector4> zzw1(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].z, v[i].w, 1.000000f);
            return r;
        }
        /// <summary>
        /// x moves from the first slot to the last: (5,6,7,8) becomes (7,7,8,5).
        /// </summary>
        public static List<Vector4> zzwx(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].z, v[i].w, v[i].x));
            return newList;
        }
        public static List<Vector4> zzwx(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].z, v[i].w, v[i].x);
            return r;
        }
        /// <summary>
        /// (5,6,7,8) becomes (7,7,8,6), so x is dropped and y lands in the fourth slot.
        /// </summary>
        public static List<Vector4> zzwy(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].z, v[i].w, v[i].y));
            return newList;
        }
        public static List<Vector4> zzwy(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].z, v[i].w, v[i].y);
            return r;
        }
        /// <summary>
        /// z appears in both the first two slots and the fourth: (5,6,7,8) becomes (7,7,8,7).
        /// </summary>
        public static List<Vector4> zzwz(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].z, v[i].w, v[i].z));
            return newList;
        }
        public static List<Vector4> zzwz(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].z, v[i].w, v[i].z);
            return r;
        }
        /// <summary>
        /// (5,6,7,8) becomes (7,7,8,8), so each of z and w fills two slots.
        /// </summary>
        public static List<Vector4> zzww(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].z, v[i].w, v[i].w));
            return newList;
        }
        public static List<Vector4> zzww(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].z, v[i].w, v[i].w);
            return r;
        }
        /// <summary>
        /// Keeps only z and w, moves them to the first two slots, and zeroes the rest: (5,6,7,8)
        /// becomes (7,8,0,0).
        /// </summary>
        public static List<Vector4> zw00(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, 0.000000f, 0.000000f));
            return newList;
        }
        public static List<Vector4> zw00(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, 0.000000f, 0.000000f);
            return r;
        }
        /// <summary>
        /// The third slot is 0 and the fourth is 1, so (5,6,7,8) becomes (7,8,0,1).
        /// </summary>
        public static List<Vector4> zw01(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, 0.000000f, 1.000000f));
            return newList;
        }
        public static List<Vector4> zw01(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, 0.000000f, 1.000000f);
            return r;
        }
        /// <summary>
        /// (5,6,7,8) becomes (7,8,0,5); x survives only in the fourth slot.
        /// </summary>
        public static List<Vector4> zw0x(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, 0.000000f, v[i].x));
            return newList;
        }
        public static List<Vector4> zw0x(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, 0.000000f, v[i].x);
            return r;
        }
        /// <summary>
        /// (5,6,7,8) becomes (7,8,0,6).
        /// </summary>
        public static List<Vector4> zw0y(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, 0.000000f, v[i].y));
            return newList;
        }
        public static List<Vector4> zw0y(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, 0.000000f, v[i].y);
            return r;
        }
        /// <summary>
        /// (5,6,7,8) becomes (7,8,0,7), so z is written twice around the zero.
        /// </summary>
        public static List<Vector4> zw0z(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, 0.000000f, v[i].z));
            return newList;
        }
        public static List<Vector4> zw0z(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, 0.000000f, v[i].z);
            return r;
        }
        public static List<Vector4> zw0w(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, 0.000000f, v[i].w));
            return newList;
        }
        public static List<Vector4> zw0w(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, 0.000000f, v[i].w);
            return r;
        }
        /// <summary>
        /// The order of the constants matters: here the third slot is 1 and the fourth is 0, so
        /// (5,6,7,8) becomes (7,8,1,0), the reverse of zw01's constants.
        /// </summary>
        public static List<Vector4> zw10(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, 1.000000f, 0.000000f));
            return newList;
        }
        public static List<Vector4> zw10(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, 1.000000f, 0.000000f);
            return r;
        }
        /// <summary>
        /// Both trailing slots are the literal 1: (5,6,7,8) becomes (7,8,1,1).
        /// </summary>
        public static List<Vector4> zw11(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, 1.000000f, 1.000000f));
            return newList;
        }
        public static List<Vector4> zw11(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, 1.000000f, 1.000000f);
            return r;
        }
        /// <summary>
        /// (5,6,7,8) becomes (7,8,1,5).
        /// </summary>
        public static List<Vector4> zw1x(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, 1.000000f, v[i].x));
            return newList;
        }
        public static List<Vector4> zw1x(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, 1.000000f, v[i].x);
            return r;
        }
        public static List<Vector4> zw1y(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, 1.000000f, v[i].y));
            return newList;
        }
        public static List<Vector4> zw1y(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, 1.000000f, v[i].y);
            return r;
        }
        public static List<Vector4> zw1z(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, 1.000000f, v[i].z));
            return newList;
        }
        public static List<Vector4> zw1z(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, 1.000000f, v[i].z);
            return r;
        }
        /// <summary>
        /// w is repeated after the constant: (5,6,7,8) becomes (7,8,1,8).
        /// </summary>
        public static List<Vector4> zw1w(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, 1.000000f, v[i].w));
            return newList;
        }
        public static List<Vector4> zw1w(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, 1.000000f, v[i].w);
            return r;
        }
        /// <summary>
        /// (5,6,7,8) becomes (7,8,5,0); y is dropped and the fourth slot is 0.
        /// </summary>
        public static List<Vector4> zwx0(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, v[i].x, 0.000000f));
            return newList;
        }
        public static List<Vector4> zwx0(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, v[i].x, 0.000000f);
            return r;
        }
        public static List<Vector4> zwx1(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, v[i].x, 1.000000f));
            return newList;
        }
        public static List<Vector4> zwx1(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, v[i].x, 1.000000f);
            return r;
        }
        /// <summary>
        /// x fills both trailing slots: (5,6,7,8) becomes (7,8,5,5).
        /// </summary>
        public static List<Vector4> zwxx(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, v[i].x, v[i].x));
            return newList;
        }
        public static List<Vector4> zwxx(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, v[i].x, v[i].x);
            return r;
        }
        /// <summary>
        /// Swaps the two halves of each vector: (5,6,7,8) becomes (7,8,5,6). Each component is used
        /// exactly once, so applying it twice restores the original values.
        /// </summary>
        public static List<Vector4> zwxy(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, v[i].x, v[i].y));
            return newList;
        }
        /// <summary>
        /// Because every component is used exactly once, passing the same list as r and v swaps the
        /// halves of each stored vector. The constructor reads the old values before the slot is
        /// overwritten.
        /// </summary>
        public static List<Vector4> zwxy(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, v[i].x, v[i].y);
            return r;
        }
        public static List<Vector4> zwxz(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, v[i].x, v[i].z));
            return newList;
        }
        public static List<Vector4> zwxz(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, v[i].x, v[i].z);
            return r;
        }
        public static List<Vector4> zwxw(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, v[i].x, v[i].w));
            return newList;
        }
        public static List<Vector4> zwxw(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, v[i].x, v[i].w);
            return r;
        }
        /// <summary>
        /// (5,6,7,8) becomes (7,8,6,0).
        /// </summary>
        public static List<Vector4> zwy0(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, v[i].y, 0.000000f));
            return newList;
        }
        public static List<Vector4> zwy0(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, v[i].y, 0.000000f);
            return r;
        }
        public static List<Vector4> zwy1(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, v[i].y, 1.000000f));
            return newList;
        }
        public static List<Vector4> zwy1(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, v[i].y, 1.000000f);
            return r;
        }
        /// <summary>
        /// (5,6,7,8) becomes (7,8,6,5). Like zwxy it keeps all four input values, but applying it
        /// twice gives (6,5,8,7) rather than the original.
        /// </summary>
        public static List<Vector4> zwyx(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, v[i].y, v[i].x));
            return newList;
        }
        public static List<Vector4> zwyx(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, v[i].y, v[i].x);
            return r;
        }
        /// <summary>
        /// (5,6,7,8) becomes (7,8,6,6); x is dropped and y fills both trailing slots.
        /// </summary>
        public static List<Vector4> zwyy(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, v[i].y, v[i].y));
            return newList;
        }
        public static List<Vector4> zwyy(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, v[i].y, v[i].y);
            return r;
        }
        public static List<Vector4> zwyz(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, v[i].y, v[i].z));
            return newList;
        }
        public static List<Vector4> zwyz(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, v[i].y, v[i].z);
            return r;
        }
        /// <summary>
        /// (5,6,7,8) becomes (7,8,6,8), so y sits between two copies of w.
        /// </summary>
        public static List<Vector4> zwyw(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, v[i].y, v[i].w));
            return newList;
        }
        public static List<Vector4> zwyw(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, v[i].y, v[i].w);
            return r;
        }
        /// <summary>
        /// Repeats z in the third slot and zeroes the fourth: (5,6,7,8) becomes (7,8,7,0).
        /// </summary>
        public static List<Vector4> zwz0(List<Vector4> v) {
            List<Vector4> newList = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) newList.Add(new Vector4 (v[i].z, v[i].w, v[i].z, 0.000000f));
            return newList;
        }
        /// <summary>
        /// As with every in-place overload here, an empty v skips the loop and returns r without
        /// touching it, so even a null r comes back as null.
        /// </summary>
        public static List<Vector4> zwz0(List<Vector4> v, ref List<Vector4> r) {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4 (v[i].z, v[i].w, v[i].z, 0.000000f);
            return r;
        }
    }
}
