/*
 * Converts each Vector3 in a list into a Vector4. The first component is always 1, and each of the
 * other three is either copied from the source x, y or z or set to the constant 0 or 1. Most
 * layouts come as a pair of overloads. One overload allocates and returns a fresh list; the other
 * overwrites the leading elements of a caller-supplied list in place and returns that same list.
 * Both walk the input once in index order, so output element i always comes from input element i.
 * No method keeps state between calls, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Writes (1, x, 0, 0) for each input into r at the same index; for example, v[0] = (2, 3,
        /// 4) gives r[0] = (1, 2, 0, 0). r must already hold at least v.Count elements, because the
        /// List indexer cannot append and throws ArgumentOutOfRangeException past Count. Elements
        /// of r beyond v.Count are left as they were. r is never reassigned, so the returned
        /// reference is the caller's own list.
        /// </summary>
        public static List<Vector4> _1x00(List<Vector3> v, ref List<Vector4> r)
        {
            // The loop is bounded by v.Count rather than r.Count, so an empty v leaves r untouched
            // and returns it as is. A null v fails on the first read of Count.
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, 0.0f, 0.0f);
            return r;
        }

        /// <summary>
        /// Allocating form that builds a new list with one element per input and leaves the
        /// caller's list unchanged. For v[0] = (2, 3, 4) the result holds (1, 2, 0, 1).
        /// </summary>
        public static List<Vector4> _1x01(List<Vector3> v)
        {
            // Reserving v.Count up front lets every Add fit without the list regrowing its backing
            // array. An empty v yields an empty list, not null.
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, 0.0f, 1.0f));
            return r;
        }

        public static List<Vector4> _1x01(List<Vector3> v, ref List<Vector4> r)
        {
            // Vector4 is a struct, so each slot receives its own value, and later changes to the
            // elements of v do not show through r.
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, 0.0f, 1.0f);
            return r;
        }

        /// <summary>
        /// The source x fills both the second and the fourth slots: (2, 3, 4) becomes (1, 2, 0, 2).
        /// </summary>
        public static List<Vector4> _1x0x(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, 0.0f, v[i].x));
            return r;
        }

        public static List<Vector4> _1x0x(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, 0.0f, v[i].x);
            return r;
        }

        /// <summary>
        /// Mixes x and y around a fixed 0 in the third slot: (2, 3, 4) becomes (1, 2, 0, 3). The
        /// source z is not read.
        /// </summary>
        public static List<Vector4> _1x0y(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, 0.0f, v[i].y));
            return r;
        }

        public static List<Vector4> _1x0y(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, 0.0f, v[i].y);
            return r;
        }

        public static List<Vector4> _1x0z(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, 0.0f, v[i].z));
            return r;
        }

        /// <summary>
        /// In-place twin of the method above with the same (1, x, 0, z) layout, so (2, 3, 4) gives
        /// (1, 2, 0, 4), but written over the existing slots of r, which requires r.Count &gt;=
        /// v.Count.
        /// </summary>
        public static List<Vector4> _1x0z(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, 0.0f, v[i].z);
            return r;
        }

        public static List<Vector4> _1x10(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, 1.0f, 0.0f));
            return r;
        }

        public static List<Vector4> _1x10(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, 1.0f, 0.0f);
            return r;
        }

        /// <summary>
        /// Only x varies, and the other three slots are the constant 1, so (2, 3, 4) becomes (1, 2,
        /// 1, 1).
        /// </summary>
        public static List<Vector4> _1x11(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, 1.0f, 1.0f));
            return r;
        }

        public static List<Vector4> _1x11(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, 1.0f, 1.0f);
            return r;
        }

        /// <summary>
        /// A constant 1 sits between two copies of x: (2, 3, 4) becomes (1, 2, 1, 2).
        /// </summary>
        public static List<Vector4> _1x1x(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, 1.0f, v[i].x));
            return r;
        }

        public static List<Vector4> _1x1x(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, 1.0f, v[i].x);
            return r;
        }

        public static List<Vector4> _1x1y(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, 1.0f, v[i].y));
            return r;
        }

        public static List<Vector4> _1x1y(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, 1.0f, v[i].y);
            return r;
        }

        public static List<Vector4> _1x1z(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, 1.0f, v[i].z));
            return r;
        }

        public static List<Vector4> _1x1z(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, 1.0f, v[i].z);
            return r;
        }

        /// <summary>
        /// x is copied into both the second and third slots and the fourth is 0: (2, 3, 4) gives
        /// (1, 2, 2, 0).
        /// </summary>
        public static List<Vector4> _1xx0(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, v[i].x, 0.0f));
            return r;
        }

        public static List<Vector4> _1xx0(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, v[i].x, 0.0f);
            return r;
        }

        public static List<Vector4> _1xx1(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, v[i].x, 1.0f));
            return r;
        }

        public static List<Vector4> _1xx1(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, v[i].x, 1.0f);
            return r;
        }

        /// <summary>
        /// x fills all three non-constant slots, so (2, 3, 4) becomes (1, 2, 2, 2), and y and z are
        /// discarded.
        /// </summary>
        public static List<Vector4> _1xxx(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, v[i].x, v[i].x));
            return r;
        }

        public static List<Vector4> _1xxx(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, v[i].x, v[i].x);
            return r;
        }

        public static List<Vector4> _1xxy(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, v[i].x, v[i].y));
            return r;
        }

        public static List<Vector4> _1xxy(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, v[i].x, v[i].y);
            return r;
        }

        public static List<Vector4> _1xxz(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, v[i].x, v[i].z));
            return r;
        }

        public static List<Vector4> _1xxz(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, v[i].x, v[i].z);
            return r;
        }

        public static List<Vector4> _1xy0(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, v[i].y, 0.0f));
            return r;
        }

        public static List<Vector4> _1xy0(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, v[i].y, 0.0f);
            return r;
        }

        public static List<Vector4> _1xy1(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, v[i].y, 1.0f));
            return r;
        }

        public static List<Vector4> _1xy1(List<Vector3> v, ref List<Vector4> r)
        {
            // Keeps x and y in source order and appends the constant 1 in place of z: (2, 3, 4)
            // gives (1, 2, 3, 1).
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, v[i].y, 1.0f);
            return r;
        }

        public static List<Vector4> _1xyx(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, v[i].y, v[i].x));
            return r;
        }

        public static List<Vector4> _1xyx(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, v[i].y, v[i].x);
            return r;
        }

        public static List<Vector4> _1xyy(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, v[i].y, v[i].y));
            return r;
        }

        public static List<Vector4> _1xyy(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, v[i].y, v[i].y);
            return r;
        }

        /// <summary>
        /// Keeps all three source components in their original order behind the leading 1, so (2,
        /// 3, 4) becomes (1, 2, 3, 4). It is the one layout here that keeps x, y and z in source
        /// order.
        /// </summary>
        public static List<Vector4> _1xyz(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, v[i].y, v[i].z));
            return r;
        }

        /// <summary>
        /// If r is shorter than v, the indexer throws partway through the loop, and the slots
        /// already written stay overwritten.
        /// </summary>
        public static List<Vector4> _1xyz(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, v[i].y, v[i].z);
            return r;
        }

        public static List<Vector4> _1xz0(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, v[i].z, 0.0f));
            return r;
        }

        public static List<Vector4> _1xz0(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, v[i].z, 0.0f);
            return r;
        }

        public static List<Vector4> _1xz1(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, v[i].z, 1.0f));
            return r;
        }

        public static List<Vector4> _1xz1(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, v[i].z, 1.0f);
            return r;
        }

        public static List<Vector4> _1xzx(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, v[i].z, v[i].x));
            return r;
        }

        public static List<Vector4> _1xzx(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, v[i].z, v[i].x);
            return r;
        }

        /// <summary>
        /// y and z trade places: (2, 3, 4) becomes (1, 2, 4, 3).
        /// </summary>
        public static List<Vector4> _1xzy(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, v[i].z, v[i].y));
            return r;
        }

        public static List<Vector4> _1xzy(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, v[i].z, v[i].y);
            return r;
        }

        public static List<Vector4> _1xzz(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].x, v[i].z, v[i].z));
            return r;
        }

        public static List<Vector4> _1xzz(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].x, v[i].z, v[i].z);
            return r;
        }

        /// <summary>
        /// From here on the second slot comes from the source y instead of x. (2, 3, 4) gives (1,
        /// 3, 0, 0), with x and z ignored.
        /// </summary>
        public static List<Vector4> _1y00(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].y, 0.0f, 0.0f));
            return r;
        }

        public static List<Vector4> _1y00(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].y, 0.0f, 0.0f);
            return r;
        }

        public static List<Vector4> _1y01(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].y, 0.0f, 1.0f));
            return r;
        }

        public static List<Vector4> _1y01(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].y, 0.0f, 1.0f);
            return r;
        }

        /// <summary>
        /// Layout (1, y, 0, x), so (2, 3, 4) becomes (1, 3, 0, 2), moving the source x into the
        /// last output slot.
        /// </summary>
        public static List<Vector4> _1y0x(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].y, 0.0f, v[i].x));
            return r;
        }

        public static List<Vector4> _1y0x(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].y, 0.0f, v[i].x);
            return r;
        }

        public static List<Vector4> _1y0y(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].y, 0.0f, v[i].y));
            return r;
        }

        /// <summary>
        /// Same (1, y, 0, y) layout as the allocating overload above: (2, 3, 4) gives (1, 3, 0, 3).
        /// The first v.Count slots of r are replaced.
        /// </summary>
        public static List<Vector4> _1y0y(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].y, 0.0f, v[i].y);
            return r;
        }

        public static List<Vector4> _1y0z(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].y, 0.0f, v[i].z));
            return r;
        }

        public static List<Vector4> _1y0z(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].y, 0.0f, v[i].z);
            return r;
        }

        public static List<Vector4> _1y10(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].y, 1.0f, 0.0f));
            return r;
        }

        public static List<Vector4> _1y10(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].y, 1.0f, 0.0f);
            return r;
        }

        public static List<Vector4> _1y11(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].y, 1.0f, 1.0f));
            return r;
        }

        /// <summary>
        /// Every slot except the second is the constant 1, so (2, 3, 4) gives (1, 3, 1, 1)
        /// regardless of x and z.
        /// </summary>
        public static List<Vector4> _1y11(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].y, 1.0f, 1.0f);
            return r;
        }

        /// <summary>
        /// Layout (1, y, 1, x): (2, 3, 4) becomes (1, 3, 1, 2).
        /// </summary>
        public static List<Vector4> _1y1x(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].y, 1.0f, v[i].x));
            return r;
        }

        public static List<Vector4> _1y1x(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].y, 1.0f, v[i].x);
            return r;
        }

        public static List<Vector4> _1y1y(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].y, 1.0f, v[i].y));
            return r;
        }

        public static List<Vector4> _1y1y(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].y, 1.0f, v[i].y);
            return r;
        }

        public static List<Vector4> _1y1z(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].y, 1.0f, v[i].z));
            return r;
        }

        public static List<Vector4> _1y1z(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].y, 1.0f, v[i].z);
            return r;
        }

        /// <summary>
        /// y and x appear in reverse of their source order, followed by 0: (2, 3, 4) gives (1, 3,
        /// 2, 0).
        /// </summary>
        public static List<Vector4> _1yx0(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].y, v[i].x, 0.0f));
            return r;
        }

        public static List<Vector4> _1yx0(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].y, v[i].x, 0.0f);
            return r;
        }

        /// <summary>
        /// Same as the method above except that the last slot is the constant 1: (2, 3, 4) gives
        /// (1, 3, 2, 1).
        /// </summary>
        public static List<Vector4> _1yx1(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].y, v[i].x, 1.0f));
            return r;
        }

        public static List<Vector4> _1yx1(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].y, v[i].x, 1.0f);
            return r;
        }

        /// <summary>
        /// Layout (1, y, x, x): (2, 3, 4) becomes (1, 3, 2, 2), and z is not read.
        /// </summary>
        public static List<Vector4> _1yxx(List<Vector3> v)
        {
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) r.Add(new Vector4(1.0f, v[i].y, v[i].x, v[i].x));
            return r;
        }

        /// <summary>
        /// Like the other in-place overloads, this one needs r.Count &gt;= v.Count, writes only the
        /// first v.Count slots, and returns the same list it was given.
        /// </summary>
        public static List<Vector4> _1yxx(List<Vector3> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++) r[i] = new Vector4(1.0f, v[i].y, v[i].x, v[i].x);
            return r;
        }
    }
}
