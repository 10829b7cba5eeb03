/*
 * Builds Vector4 lists whose first component is always the source element's z, with the other
 * three taken from source components or the constants 0 and 1. Every result except the first comes
 * in two forms that share no state. One form allocates a fresh list sized to the input and appends
 * to it. The other overwrites the caller's list index by index and returns that same list. The
 * overwriting form needs r to already hold at least v.Count elements.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Overwrites r[0] through r[v.Count - 1] and returns the same list object, so no
        /// allocation happens. If r is shorter than v, the List indexer throws
        /// ArgumentOutOfRangeException partway through, leaving the earlier slots already written.
        /// Any slots past v.Count keep their old values. Example: (1,2,3,4) becomes (3,0,2,1).
        /// </summary>
        public static List<Vector4> z0y1(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 0, v[ i ].y, 1); } return r;}
        /// <summary>
        /// Allocates a new list with capacity v.Count, so the appends below never force the backing
        /// array to grow. An empty v yields an empty list, and a null v throws on v.Count.
        /// </summary>
        public static List<Vector4> z0yx (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Each v[i] access returns a copy of the Vector4 struct, so reading components never
            // changes the source list. The literal 0 is an int converted implicitly to the float
            // parameter. Example: (1,2,3,4) becomes (3,0,2,1).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 0, v[ i ].y, v[ i ].x)); }
            return r;}
        /// <summary>
        /// Passing the same list as both v and r is fine. Every component of v[i] is read before
        /// the new struct is stored into slot i, and no other slot is touched. Example: (5,6,7,8)
        /// becomes (7,0,6,5) in place.
        /// </summary>
        public static List<Vector4> z0yx(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 0, v[ i ].y, v[ i ].x); } return r;}
        public static List<Vector4> z0yy (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // The source y fills both the third and fourth components. Example: (1,2,3,4) becomes
            // (3,0,2,2).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 0, v[ i ].y, v[ i ].y)); }
            return r;}
        /// <summary>
        /// Each write replaces the whole struct at slot i, because List&lt;Vector4&gt; elements
        /// cannot be modified field by field through the indexer.
        /// </summary>
        public static List<Vector4> z0yy(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 0, v[ i ].y, v[ i ].y); } return r;}
        public static List<Vector4> z0yz (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // The source z is copied twice, into the first and fourth components. Example:
            // (1,2,3,4) becomes (3,0,2,3).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 0, v[ i ].y, v[ i ].z)); }
            return r;}
        public static List<Vector4> z0yz(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 0, v[ i ].y, v[ i ].z); } return r;}
        public static List<Vector4> z0yw (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // This keeps the source w in place while moving z to the front and y to the third
            // slot. Example: (1,2,3,4) becomes (3,0,2,4).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 0, v[ i ].y, v[ i ].w)); }
            return r;}
        /// <summary>
        /// Returning r, even though it is also passed by ref, lets callers chain this result
        /// straight into another call.
        /// </summary>
        public static List<Vector4> z0yw(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 0, v[ i ].y, v[ i ].w); } return r;}
        public static List<Vector4> z0z0 (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Gives alternating z and zero values. Example: (1,2,3,4) becomes (3,0,3,0).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 0, v[ i ].z, 0)); }
            return r;}
        public static List<Vector4> z0z0(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 0, v[ i ].z, 0); } return r;}
        public static List<Vector4> z0z1 (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,0,3,1). The trailing 1 is a constant and ignores the
            // source w.
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 0, v[ i ].z, 1)); }
            return r;}
        public static List<Vector4> z0z1(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 0, v[ i ].z, 1); } return r;}
        public static List<Vector4> z0zx (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,0,3,1), because x here equals 1. With x = 9 the last
            // component would be 9.
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 0, v[ i ].z, v[ i ].x)); }
            return r;}
        public static List<Vector4> z0zx(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 0, v[ i ].z, v[ i ].x); } return r;}
        public static List<Vector4> z0zy (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,0,3,2).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 0, v[ i ].z, v[ i ].y)); }
            return r;}
        public static List<Vector4> z0zy(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 0, v[ i ].z, v[ i ].y); } return r;}
        public static List<Vector4> z0zz (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Three of the four output components repeat the source z. Example: (1,2,3,4) becomes
            // (3,0,3,3).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 0, v[ i ].z, v[ i ].z)); }
            return r;}
        public static List<Vector4> z0zz(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 0, v[ i ].z, v[ i ].z); } return r;}
        public static List<Vector4> z0zw (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,0,3,4).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 0, v[ i ].z, v[ i ].w)); }
            return r;}
        public static List<Vector4> z0zw(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 0, v[ i ].z, v[ i ].w); } return r;}
        public static List<Vector4> z0w0 (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // The source w moves into the third component and the fourth is fixed at zero.
            // Example: (1,2,3,4) becomes (3,0,4,0).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 0, v[ i ].w, 0)); }
            return r;}
        public static List<Vector4> z0w0(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 0, v[ i ].w, 0); } return r;}
        public static List<Vector4> z0w1 (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,0,4,1).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 0, v[ i ].w, 1)); }
            return r;}
        public static List<Vector4> z0w1(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 0, v[ i ].w, 1); } return r;}
        public static List<Vector4> z0wx (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,0,4,1), with the final 1 taken from the source x.
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 0, v[ i ].w, v[ i ].x)); }
            return r;}
        public static List<Vector4> z0wx(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 0, v[ i ].w, v[ i ].x); } return r;}
        public static List<Vector4> z0wy (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,0,4,2).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 0, v[ i ].w, v[ i ].y)); }
            return r;}
        public static List<Vector4> z0wy(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 0, v[ i ].w, v[ i ].y); } return r;}
        public static List<Vector4> z0wz (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,0,4,3).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 0, v[ i ].w, v[ i ].z)); }
            return r;}
        public static List<Vector4> z0wz(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 0, v[ i ].w, v[ i ].z); } return r;}
        public static List<Vector4> z0ww (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,0,4,4).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 0, v[ i ].w, v[ i ].w)); }
            return r;}
        public static List<Vector4> z0ww(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 0, v[ i ].w, v[ i ].w); } return r;}
        public static List<Vector4> z100 (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Only the source z survives; the other three components are constants. Example:
            // (1,2,3,4) becomes (3,1,0,0).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, 0, 0)); }
            return r;}
        /// <summary>
        /// When r is longer than v, only the first v.Count entries change and the tail stays as it
        /// was.
        /// </summary>
        public static List<Vector4> z100(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, 0, 0); } return r;}
        public static List<Vector4> z101 (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,0,1).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, 0, 1)); }
            return r;}
        public static List<Vector4> z101(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, 0, 1); } return r;}
        public static List<Vector4> z10x (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,0,1). Here the last 1 comes from x, not from a
            // constant.
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, 0, v[ i ].x)); }
            return r;}
        public static List<Vector4> z10x(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, 0, v[ i ].x); } return r;}
        public static List<Vector4> z10y (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,0,2).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, 0, v[ i ].y)); }
            return r;}
        public static List<Vector4> z10y(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, 0, v[ i ].y); } return r;}
        public static List<Vector4> z10z (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,0,3).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, 0, v[ i ].z)); }
            return r;}
        public static List<Vector4> z10z(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, 0, v[ i ].z); } return r;}
        public static List<Vector4> z10w (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,0,4).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, 0, v[ i ].w)); }
            return r;}
        public static List<Vector4> z10w(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, 0, v[ i ].w); } return r;}
        public static List<Vector4> z110 (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,1,0).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, 1, 0)); }
            return r;}
        public static List<Vector4> z110(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, 1, 0); } return r;}
        public static List<Vector4> z111 (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,1,1).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, 1, 1)); }
            return r;}
        public static List<Vector4> z111(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, 1, 1); } return r;}
        public static List<Vector4> z11x (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,1,1), with the fourth component copied from x.
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, 1, v[ i ].x)); }
            return r;}
        public static List<Vector4> z11x(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, 1, v[ i ].x); } return r;}
        public static List<Vector4> z11y (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,1,2).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, 1, v[ i ].y)); }
            return r;}
        public static List<Vector4> z11y(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, 1, v[ i ].y); } return r;}
        public static List<Vector4> z11z (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,1,3).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, 1, v[ i ].z)); }
            return r;}
        public static List<Vector4> z11z(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, 1, v[ i ].z); } return r;}
        public static List<Vector4> z11w (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,1,4).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, 1, v[ i ].w)); }
            return r;}
        public static List<Vector4> z11w(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, 1, v[ i ].w); } return r;}
        public static List<Vector4> z1x0 (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Swaps x and z into the first and third slots. Example: (1,2,3,4) becomes (3,1,1,0).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, v[ i ].x, 0)); }
            return r;}
        public static List<Vector4> z1x0(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, v[ i ].x, 0); } return r;}
        public static List<Vector4> z1x1 (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,1,1).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, v[ i ].x, 1)); }
            return r;}
        public static List<Vector4> z1x1(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, v[ i ].x, 1); } return r;}
        public static List<Vector4> z1xx (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,1,1), with x repeated in the last two components.
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, v[ i ].x, v[ i ].x)); }
            return r;}
        public static List<Vector4> z1xx(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, v[ i ].x, v[ i ].x); } return r;}
        public static List<Vector4> z1xy (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,1,2).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, v[ i ].x, v[ i ].y)); }
            return r;}
        public static List<Vector4> z1xy(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, v[ i ].x, v[ i ].y); } return r;}
        public static List<Vector4> z1xz (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,1,3).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, v[ i ].x, v[ i ].z)); }
            return r;}
        public static List<Vector4> z1xz(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, v[ i ].x, v[ i ].z); } return r;}
        public static List<Vector4> z1xw (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,1,4).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, v[ i ].x, v[ i ].w)); }
            return r;}
        public static List<Vector4> z1xw(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, v[ i ].x, v[ i ].w); } return r;}
        public static List<Vector4> z1y0 (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,2,0).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, v[ i ].y, 0)); }
            return r;}
        public static List<Vector4> z1y0(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, v[ i ].y, 0); } return r;}
        public static List<Vector4> z1y1 (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,2,1).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, v[ i ].y, 1)); }
            return r;}
        public static List<Vector4> z1y1(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, v[ i ].y, 1); } return r;}
        public static List<Vector4> z1yx (List<Vector4> v) {
            List<Vector4> r = new List<Vector4>(v.Count);
            // Example: (1,2,3,4) becomes (3,1,2,1).
            for ( int i = 0; i < v.Count; i++ ) { r.Add(new Vector4(v[ i ].z, 1, v[ i ].y, v[ i ].x)); }
            return r;}
        /// <summary>
        /// An empty v leaves r untouched and returns it as is, even when r itself is empty.
        /// </summary>
        public static List<Vector4> z1yx(List<Vector4> v, ref List<Vector4> r) { for ( int i = 0; i < v.Count; i++ ) { r[ i ] = new Vector4(v[ i ].z, 1, v[ i ].y, v[ i ].x); } return r;}
    }
}
