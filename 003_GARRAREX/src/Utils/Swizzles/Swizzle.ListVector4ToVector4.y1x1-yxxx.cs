/*
 * Applies fixed component swizzles to every element of a list of Unity Vector4 values. Each method
 * builds output element i from the y, x, z or w fields of input element i and the constants 0 and
 * 1, in the order its name spells. Most patterns come in two forms. One allocates and returns a
 * new list sized to the input. The other takes ref List<Vector4> r, overwrites r[0] through
 * r[v.Count - 1] in place and returns that same r. No state is shared between calls, no call order
 * is needed, and each output element depends only on the input element at the same index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Writes (y, 1, x, 1) for each input element into the existing slots of r, so an input (5,
        /// 6, 7, 8) becomes (6, 1, 5, 1). r must already hold at least v.Count elements, because
        /// the List indexer throws ArgumentOutOfRangeException for an index at or past Count rather
        /// than growing the list.
        /// </summary>
        public static List<Vector4> y1x1(List<Vector4> v, ref List<Vector4> r){
            // The bound is v.Count, not r.Count. Entries of a longer r past that point keep their
            // old values, and an empty v leaves r untouched, even returning a null r as null.
            for (int i = 0; i < v.Count; i++) {
                // Vector4 is a struct, so v[i] yields a copy and the new value is fully built
                // before the store. Passing the same list as both v and r therefore works, since
                // each slot is read only at its own index before being replaced.
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].x, 1.0f);
            }
            // r is never reassigned, so the caller's variable still refers to the same list object
            // that is returned here.
            return r;
        }
        /// <summary>
        /// Builds a new list of (y, 1, x, x) per element, so (5, 6, 7, 8) gives (6, 1, 5, 5). The
        /// input list is only read and stays unchanged.
        /// </summary>
        public static List<Vector4> y1xx(List<Vector4> v){
            // Capacity is preset to v.Count so the Add calls below need no reallocation. Count
            // still starts at 0, and an empty v gives an empty, non-null list.
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                // The list starts empty and gains exactly one element per pass, so Add lands at
                // index i and output order matches input order.
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].x, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// In-place counterpart of the allocating y1xx: same per-element result, written into r,
        /// which must already have at least v.Count elements.
        /// </summary>
        public static List<Vector4> y1xx(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].x, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, x, y) per element, so y appears twice. For example, (5, 6, 7, 8) gives
        /// (6, 1, 5, 6).
        /// </summary>
        public static List<Vector4> y1xy(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].x, v[i].y));
            }
            return r;
        }

        /// <summary>
        /// Same mapping as the allocating y1xy but stored into r, so an earlier result list of the
        /// same length can be reused.
        /// </summary>
        public static List<Vector4> y1xy(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].x, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, x, z) per element, so (5, 6, 7, 8) gives (6, 1, 5, 7) and w is dropped.
        /// </summary>
        public static List<Vector4> y1xz(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].x, v[i].z));
            }
            return r;
        }

        /// <summary>
        /// In-place (y, 1, x, z); with v empty the loop body never runs and r comes back as passed.
        /// </summary>
        public static List<Vector4> y1xz(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].x, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, x, w) per element, so (5, 6, 7, 8) gives (6, 1, 5, 8) and z is dropped.
        /// </summary>
        public static List<Vector4> y1xw(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].x, v[i].w));
            }
            return r;
        }

        /// <summary>
        /// In-place (y, 1, x, w). A null v fails on reading v.Count before anything in r is
        /// touched.
        /// </summary>
        public static List<Vector4> y1xw(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].x, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, y, 0) per element, so (5, 6, 7, 8) gives (6, 1, 6, 0). The input's x, z
        /// and w do not affect the result.
        /// </summary>
        public static List<Vector4> y1y0(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].y, 0.0f));
            }
            return r;
        }

        /// <summary>
        /// In-place (y, 1, y, 0); r[i] is replaced as a whole, so none of its previous components
        /// survive.
        /// </summary>
        public static List<Vector4> y1y0(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].y, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, y, 1), so (5, 6, 7, 8) gives (6, 1, 6, 1) and only y of the input
        /// matters.
        /// </summary>
        public static List<Vector4> y1y1(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].y, 1.0f));
            }
            return r;
        }

        public static List<Vector4> y1y1(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].y, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, y, x), so (5, 6, 7, 8) gives (6, 1, 6, 5).
        /// </summary>
        public static List<Vector4> y1yx(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].y, v[i].x));
            }
            return r;
        }

        public static List<Vector4> y1yx(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].y, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, y, y), three copies of y plus the constant, so (5, 6, 7, 8) gives (6,
        /// 1, 6, 6).
        /// </summary>
        public static List<Vector4> y1yy(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].y, v[i].y));
            }
            return r;
        }

        public static List<Vector4> y1yy(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].y, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, y, z), so (5, 6, 7, 8) gives (6, 1, 6, 7).
        /// </summary>
        public static List<Vector4> y1yz(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].y, v[i].z));
            }
            return r;
        }

        public static List<Vector4> y1yz(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].y, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, y, w), so (5, 6, 7, 8) gives (6, 1, 6, 8).
        /// </summary>
        public static List<Vector4> y1yw(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].y, v[i].w));
            }
            return r;
        }

        public static List<Vector4> y1yw(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].y, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, z, 0), so (5, 6, 7, 8) gives (6, 1, 7, 0).
        /// </summary>
        public static List<Vector4> y1z0(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].z, 0.0f));
            }
            return r;
        }

        public static List<Vector4> y1z0(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].z, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, z, 1), so (5, 6, 7, 8) gives (6, 1, 7, 1).
        /// </summary>
        public static List<Vector4> y1z1(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].z, 1.0f));
            }
            return r;
        }

        public static List<Vector4> y1z1(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].z, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, z, x), so (5, 6, 7, 8) gives (6, 1, 7, 5).
        /// </summary>
        public static List<Vector4> y1zx(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].z, v[i].x));
            }
            return r;
        }

        public static List<Vector4> y1zx(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].z, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, z, y), so (5, 6, 7, 8) gives (6, 1, 7, 6).
        /// </summary>
        public static List<Vector4> y1zy(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].z, v[i].y));
            }
            return r;
        }

        public static List<Vector4> y1zy(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].z, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, z, z), so (5, 6, 7, 8) gives (6, 1, 7, 7).
        /// </summary>
        public static List<Vector4> y1zz(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].z, v[i].z));
            }
            return r;
        }

        public static List<Vector4> y1zz(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].z, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, z, w), so (5, 6, 7, 8) gives (6, 1, 7, 8). Only x is discarded and the
        /// second slot is forced to 1.
        /// </summary>
        public static List<Vector4> y1zw(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].z, v[i].w));
            }
            return r;
        }

        public static List<Vector4> y1zw(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].z, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, w, 0), so (5, 6, 7, 8) gives (6, 1, 8, 0).
        /// </summary>
        public static List<Vector4> y1w0(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].w, 0.0f));
            }
            return r;
        }

        public static List<Vector4> y1w0(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].w, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, w, 1), so (5, 6, 7, 8) gives (6, 1, 8, 1).
        /// </summary>
        public static List<Vector4> y1w1(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].w, 1.0f));
            }
            return r;
        }

        public static List<Vector4> y1w1(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].w, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, w, x), so (5, 6, 7, 8) gives (6, 1, 8, 5).
        /// </summary>
        public static List<Vector4> y1wx(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].w, v[i].x));
            }
            return r;
        }

        public static List<Vector4> y1wx(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].w, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, w, y), so (5, 6, 7, 8) gives (6, 1, 8, 6).
        /// </summary>
        public static List<Vector4> y1wy(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].w, v[i].y));
            }
            return r;
        }

        public static List<Vector4> y1wy(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].w, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, w, z), so (5, 6, 7, 8) gives (6, 1, 8, 7). This is every input field
        /// except x, with the last three reordered.
        /// </summary>
        public static List<Vector4> y1wz(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].w, v[i].z));
            }
            return r;
        }

        public static List<Vector4> y1wz(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].w, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, 1, w, w), so (5, 6, 7, 8) gives (6, 1, 8, 8).
        /// </summary>
        public static List<Vector4> y1ww(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, 1.0f, v[i].w, v[i].w));
            }
            return r;
        }

        public static List<Vector4> y1ww(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, 1.0f, v[i].w, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, x, 0, 0), swapping the first two fields and zeroing the rest, so (5, 6, 7,
        /// 8) gives (6, 5, 0, 0).
        /// </summary>
        public static List<Vector4> yx00(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, v[i].x, 0.0f, 0.0f));
            }
            return r;
        }

        /// <summary>
        /// In-place (y, x, 0, 0). Because the swap reads both fields from the copy of v[i] before
        /// storing, using r as v still gives (6, 5, 0, 0) rather than a duplicated value.
        /// </summary>
        public static List<Vector4> yx00(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, v[i].x, 0.0f, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, x, 0, 1), so (5, 6, 7, 8) gives (6, 5, 0, 1).
        /// </summary>
        public static List<Vector4> yx01(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, v[i].x, 0.0f, 1.0f));
            }
            return r;
        }

        public static List<Vector4> yx01(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, v[i].x, 0.0f, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, x, 0, x), so (5, 6, 7, 8) gives (6, 5, 0, 5).
        /// </summary>
        public static List<Vector4> yx0x(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, v[i].x, 0.0f, v[i].x));
            }
            return r;
        }

        public static List<Vector4> yx0x(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, v[i].x, 0.0f, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, x, 0, y), so (5, 6, 7, 8) gives (6, 5, 0, 6).
        /// </summary>
        public static List<Vector4> yx0y(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, v[i].x, 0.0f, v[i].y));
            }
            return r;
        }

        public static List<Vector4> yx0y(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, v[i].x, 0.0f, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, x, 0, z), so (5, 6, 7, 8) gives (6, 5, 0, 7).
        /// </summary>
        public static List<Vector4> yx0z(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, v[i].x, 0.0f, v[i].z));
            }
            return r;
        }

        public static List<Vector4> yx0z(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, v[i].x, 0.0f, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, x, 0, w), so (5, 6, 7, 8) gives (6, 5, 0, 8). Only z is replaced, by 0,
        /// while w keeps its place.
        /// </summary>
        public static List<Vector4> yx0w(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, v[i].x, 0.0f, v[i].w));
            }
            return r;
        }

        public static List<Vector4> yx0w(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, v[i].x, 0.0f, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, x, 1, 0), so (5, 6, 7, 8) gives (6, 5, 1, 0).
        /// </summary>
        public static List<Vector4> yx10(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, v[i].x, 1.0f, 0.0f));
            }
            return r;
        }

        public static List<Vector4> yx10(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, v[i].x, 1.0f, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, x, 1, 1), so (5, 6, 7, 8) gives (6, 5, 1, 1).
        /// </summary>
        public static List<Vector4> yx11(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, v[i].x, 1.0f, 1.0f));
            }
            return r;
        }

        public static List<Vector4> yx11(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, v[i].x, 1.0f, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, x, 1, x), so (5, 6, 7, 8) gives (6, 5, 1, 5).
        /// </summary>
        public static List<Vector4> yx1x(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, v[i].x, 1.0f, v[i].x));
            }
            return r;
        }

        public static List<Vector4> yx1x(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, v[i].x, 1.0f, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, x, 1, y), so (5, 6, 7, 8) gives (6, 5, 1, 6).
        /// </summary>
        public static List<Vector4> yx1y(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, v[i].x, 1.0f, v[i].y));
            }
            return r;
        }

        public static List<Vector4> yx1y(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, v[i].x, 1.0f, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, x, 1, z), so (5, 6, 7, 8) gives (6, 5, 1, 7).
        /// </summary>
        public static List<Vector4> yx1z(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, v[i].x, 1.0f, v[i].z));
            }
            return r;
        }

        public static List<Vector4> yx1z(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, v[i].x, 1.0f, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, x, 1, w), so (5, 6, 7, 8) gives (6, 5, 1, 8). This is the same as yx0w
        /// except that z becomes 1.
        /// </summary>
        public static List<Vector4> yx1w(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, v[i].x, 1.0f, v[i].w));
            }
            return r;
        }

        public static List<Vector4> yx1w(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, v[i].x, 1.0f, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, x, x, 0), so (5, 6, 7, 8) gives (6, 5, 5, 0).
        /// </summary>
        public static List<Vector4> yxx0(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, v[i].x, v[i].x, 0.0f));
            }
            return r;
        }

        public static List<Vector4> yxx0(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, v[i].x, v[i].x, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, x, x, 1), so (5, 6, 7, 8) gives (6, 5, 5, 1).
        /// </summary>
        public static List<Vector4> yxx1(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, v[i].x, v[i].x, 1.0f));
            }
            return r;
        }

        public static List<Vector4> yxx1(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, v[i].x, v[i].x, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// Allocates (y, x, x, x), so (5, 6, 7, 8) gives (6, 5, 5, 5). z and w of the input are
        /// ignored.
        /// </summary>
        public static List<Vector4> yxxx(List<Vector4> v){
            var r = new List<Vector4>(v.Count);
            for (int i = 0; i < v.Count; i++) {
                r.Add(new Vector4 (v[i].y, v[i].x, v[i].x, v[i].x));
            }
            return r;
        }

        /// <summary>
        /// In-place (y, x, x, x). If r has fewer elements than v, slots 0 through r.Count - 1 are
        /// already overwritten when the indexer throws at index r.Count, so a failed call leaves r
        /// partly updated.
        /// </summary>
        public static List<Vector4> yxxx(List<Vector4> v, ref List<Vector4> r){
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4 (v[i].y, v[i].x, v[i].x, v[i].x);
            }
            // The returned list is r itself, so chained calls that pass this result as another
            // method's v read the freshly written values.
            return r;
        }
    }
}
