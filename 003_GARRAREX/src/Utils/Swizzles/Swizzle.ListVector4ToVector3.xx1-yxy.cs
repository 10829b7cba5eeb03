/*
 * Converts lists of Unity Vector4 values into lists of Vector3 by choosing, for each element,
 * which source component or constant 0 or 1 fills each of the three output slots. The letters of a
 * method's name give those slots in order. Most patterns come in two overloads: one allocates and
 * returns a new list sized to the input, and the other overwrites the first v.Count entries of a
 * caller-supplied list and returns that same list. The methods share no state and can be called in
 * any order, and each makes a single pass over v in index order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle
	{
		/// <summary>
		/// Writes r[i] = (v[i].x, v[i].x, 1) for each index of v through the indexer, so r must
		/// already hold at least v.Count elements. Otherwise the indexer throws
		/// ArgumentOutOfRangeException partway through, after earlier entries have already been
		/// overwritten. Entries of r beyond v.Count keep their old values. The writes do not need
		/// the ref keyword, since r is never reassigned, and the same list object is returned.
		/// Example: v = [(2,3,4,5)] gives r[0] = (2,2,1).
		/// </summary>
		public static List<Vector3> xx1 (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].x, 1); } return r; }
		/// <summary>
		/// This allocating form returns a fresh list in which each (x,y,z,w) becomes (x,x,x), so
		/// (2,3,4,5) becomes (2,2,2). An empty v yields an empty list, and a null v throws on
		/// v.Count.
		/// </summary>
		public static List<Vector3> xxx (List<Vector4> v) {
			// Capacity is set to v.Count so the Add calls below never grow the backing array; the
			// list's Count still starts at zero.
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].x, v[i].x)); }
			return w;
		}
		/// <summary>
		/// Unlike the allocating overload, this one fills an existing list in place with the same
		/// (x,x,x) result, which avoids an allocation when a buffer is reused across calls. Its
		/// Count must be at least v.Count.
		/// </summary>
		public static List<Vector3> xxx (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].x, v[i].x); } return r; }
		/// <summary>
		/// (x,x,y): (2,3,4,5) gives (2,2,3). It follows the same fresh-list pattern as above, and
		/// output index i always corresponds to input index i.
		/// </summary>
		public static List<Vector3> xxy (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].x, v[i].y)); }
			return w;
		}
		/// <summary>
		/// In-place twin of xxy; it returns r itself so the call can be chained or assigned.
		/// </summary>
		public static List<Vector3> xxy (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].x, v[i].y); } return r; }
		public static List<Vector3> xxz (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].x, v[i].z)); }
			return w;
		}
		public static List<Vector3> xxz (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].x, v[i].z); } return r; }
		/// <summary>
		/// The w component goes into slot three, so (2,3,4,5) gives (2,2,5). This reads the fourth
		/// value, which Unity's implicit Vector4-to-Vector3 conversion would drop.
		/// </summary>
		public static List<Vector3> xxw (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].x, v[i].w)); }
			return w;
		}
		public static List<Vector3> xxw (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].x, v[i].w); } return r; }
		/// <summary>
		/// A 0 in the name means a constant slot. Here z is always 0f, so (2,3,4,5) gives (2,3,0).
		/// </summary>
		public static List<Vector3> xy0 (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].y, 0f)); }
			return w;
		}
		public static List<Vector3> xy0 (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].y, 0f); } return r; }
		/// <summary>
		/// Constant 1 in slot three: (2,3,4,5) gives (2,3,1). The int literal 1 is implicitly
		/// converted to float, so it is the same value as 1f.
		/// </summary>
		public static List<Vector3> xy1 (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].y, 1)); }
			return w;
		}
		public static List<Vector3> xy1 (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].y, 1); } return r; }
		public static List<Vector3> xyx (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].y, v[i].x)); }
			return w;
		}
		public static List<Vector3> xyx (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].y, v[i].x); } return r; }
		/// <summary>
		/// (x,y,y): (2,3,4,5) gives (2,3,3).
		/// </summary>
		public static List<Vector3> xyy (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].y, v[i].y)); }
			return w;
		}
		public static List<Vector3> xyy (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].y, v[i].y); } return r; }
		/// <summary>
		/// (x,y,z) copies the first three components in order and drops w: (2,3,4,5) gives (2,3,4).
		/// </summary>
		public static List<Vector3> xyz (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].y, v[i].z)); }
			return w;
		}
		/// <summary>
		/// In-place form of xyz. When r is exactly v.Count long, every slot is written and no
		/// element of r keeps a stale value.
		/// </summary>
		public static List<Vector3> xyz (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].y, v[i].z); } return r; }
		public static List<Vector3> xyw (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].y, v[i].w)); }
			return w;
		}
		public static List<Vector3> xyw (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].y, v[i].w); } return r; }
		/// <summary>
		/// Skips y: (2,3,4,5) gives (2,4,0).
		/// </summary>
		public static List<Vector3> xz0 (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].z, 0f)); }
			return w;
		}
		public static List<Vector3> xz0 (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].z, 0f); } return r; }
		public static List<Vector3> xz1 (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].z, 1)); }
			return w;
		}
		public static List<Vector3> xz1 (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].z, 1); } return r; }
		public static List<Vector3> xzx (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].z, v[i].x)); }
			return w;
		}
		public static List<Vector3> xzx (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].z, v[i].x); } return r; }
		/// <summary>
		/// Swaps y and z after x: (2,3,4,5) gives (2,4,3).
		/// </summary>
		public static List<Vector3> xzy (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].z, v[i].y)); }
			return w;
		}
		public static List<Vector3> xzy (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].z, v[i].y); } return r; }
		public static List<Vector3> xzz (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].z, v[i].z)); }
			return w;
		}
		public static List<Vector3> xzz (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].z, v[i].z); } return r; }
		public static List<Vector3> xzw (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].z, v[i].w)); }
			return w;
		}
		public static List<Vector3> xzw (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].z, v[i].w); } return r; }
		/// <summary>
		/// (x,w,0): (2,3,4,5) gives (2,5,0).
		/// </summary>
		public static List<Vector3> xw0 (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].w, 0f)); }
			return w;
		}
		public static List<Vector3> xw0 (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].w, 0f); } return r; }
		public static List<Vector3> xw1 (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].w, 1)); }
			return w;
		}
		public static List<Vector3> xw1 (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].w, 1); } return r; }
		/// <summary>
		/// A source component may appear in more than one slot: (2,3,4,5) gives (2,5,2).
		/// </summary>
		public static List<Vector3> xwx (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].w, v[i].x)); }
			return w;
		}
		public static List<Vector3> xwx (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].w, v[i].x); } return r; }
		public static List<Vector3> xwy (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].w, v[i].y)); }
			return w;
		}
		public static List<Vector3> xwy (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].w, v[i].y); } return r; }
		/// <summary>
		/// (x,w,z): (2,3,4,5) gives (2,5,4).
		/// </summary>
		public static List<Vector3> xwz (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].w, v[i].z)); }
			return w;
		}
		public static List<Vector3> xwz (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].w, v[i].z); } return r; }
		public static List<Vector3> xww (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].x, v[i].w, v[i].w)); }
			return w;
		}
		public static List<Vector3> xww (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].x, v[i].w, v[i].w); } return r; }
		/// <summary>
		/// Starts the y-led patterns, with two constant slots here: (2,3,4,5) gives (3,0,0).
		/// </summary>
		public static List<Vector3> y00 (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].y, 0f, 0f)); }
			return w;
		}
		/// <summary>
		/// In-place (y,0,0). When v is empty, the loop body never runs and r is returned unchanged,
		/// whatever its size.
		/// </summary>
		public static List<Vector3> y00 (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].y, 0f, 0f); } return r; }
		public static List<Vector3> y01 (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].y, 0f, 1)); }
			return w;
		}
		public static List<Vector3> y01 (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].y, 0f, 1); } return r; }
		/// <summary>
		/// Constant in the middle slot: (2,3,4,5) gives (3,0,2).
		/// </summary>
		public static List<Vector3> y0x (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].y, 0f, v[i].x)); }
			return w;
		}
		public static List<Vector3> y0x (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].y, 0f, v[i].x); } return r; }
		public static List<Vector3> y0y (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].y, 0f, v[i].y)); }
			return w;
		}
		public static List<Vector3> y0y (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].y, 0f, v[i].y); } return r; }
		public static List<Vector3> y0z (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].y, 0f, v[i].z)); }
			return w;
		}
		public static List<Vector3> y0z (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].y, 0f, v[i].z); } return r; }
		public static List<Vector3> y0w (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].y, 0f, v[i].w)); }
			return w;
		}
		public static List<Vector3> y0w (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].y, 0f, v[i].w); } return r; }
		/// <summary>
		/// The middle slot is 1f and the third is 0f: (2,3,4,5) gives (3,1,0).
		/// </summary>
		public static List<Vector3> y10 (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].y, 1f, 0f)); }
			return w;
		}
		public static List<Vector3> y10 (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].y, 1f, 0f); } return r; }
		/// <summary>
		/// (y,1,1): (2,3,4,5) gives (3,1,1). Both 1f and the int 1 end up as the float 1.
		/// </summary>
		public static List<Vector3> y11 (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].y, 1f, 1)); }
			return w;
		}
		public static List<Vector3> y11 (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].y, 1f, 1); } return r; }
		public static List<Vector3> y1x (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].y, 1f, v[i].x)); }
			return w;
		}
		public static List<Vector3> y1x (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].y, 1f, v[i].x); } return r; }
		public static List<Vector3> y1y (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].y, 1f, v[i].y)); }
			return w;
		}
		public static List<Vector3> y1y (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].y, 1f, v[i].y); } return r; }
		public static List<Vector3> y1z (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].y, 1f, v[i].z)); }
			return w;
		}
		public static List<Vector3> y1z (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].y, 1f, v[i].z); } return r; }
		public static List<Vector3> y1w (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].y, 1f, v[i].w)); }
			return w;
		}
		public static List<Vector3> y1w (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].y, 1f, v[i].w); } return r; }
		/// <summary>
		/// Swaps the first two components and zeroes the third: (2,3,4,5) gives (3,2,0).
		/// </summary>
		public static List<Vector3> yx0 (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].y, v[i].x, 0f)); }
			return w;
		}
		public static List<Vector3> yx0 (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].y, v[i].x, 0f); } return r; }
		public static List<Vector3> yx1 (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].y, v[i].x, 1)); }
			return w;
		}
		public static List<Vector3> yx1 (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].y, v[i].x, 1); } return r; }
		/// <summary>
		/// (y,x,x): (2,3,4,5) gives (3,2,2).
		/// </summary>
		public static List<Vector3> yxx (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].y, v[i].x, v[i].x)); }
			return w;
		}
		public static List<Vector3> yxx (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].y, v[i].x, v[i].x); } return r; }
		/// <summary>
		/// (y,x,y): (2,3,4,5) gives (3,2,3).
		/// </summary>
		public static List<Vector3> yxy (List<Vector4> v) {
			List<Vector3> w = new List<Vector3>(v.Count);
			for(int i = 0; i < v.Count; i++) { w.Add(new Vector3(v[i].y, v[i].x, v[i].y)); }
			return w;
		}
		/// <summary>
		/// Like the other in-place forms, this reads v[i] and writes r[i] at the same index. The
		/// loop bound comes from v alone, so a shorter r throws before every element is written.
		/// </summary>
		public static List<Vector3> yxy (List<Vector4> v, ref List<Vector3> r) { for(int i = 0; i < v.Count; i++) { r[i] = new Vector3(v[i].y, v[i].x, v[i].y); } return r; }
	}
}
