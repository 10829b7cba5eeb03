/*
 * Builds per-element component rearrangements of Unity Vector4 lists. Each method name spells the
 * output x, y, z and w in order: a letter copies that component of the same input element, and a 0
 * or 1 puts that constant there. In this file every output x comes from input x. Most shapes come
 * as two overloads that share one element formula. The one-argument form allocates a new list and
 * leaves the input unchanged, while the ref form overwrites the caller's list r slot by slot and
 * returns that same list, so one buffer can serve repeated calls.
 */
using System.Collections.Generic;
using UnityEngine;


namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle
	{
		
		
		
		/// <summary>
		/// Input y and z are replaced by zeros and w passes through, so (1, 2, 3, 4) becomes (1, 0,
		/// 0, 4). The capacity given to the constructor equals the input count, so the Add calls in
		/// the loop never grow the backing array. An empty input yields an empty list, and a null
		/// input throws as soon as Count is read.
		/// </summary>
		public static List<Vector4> x00w (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, 0f, v [i].w));
			return result;
		}
		
		/// <summary>
		/// r must already hold at least v.Count elements, because the indexer cannot add items and
		/// throws ArgumentOutOfRangeException past the end. Elements of r beyond v.Count keep their
		/// old values. Passing the same list as v and r works in place, because v[i] is read into
		/// the constructor arguments before r[i] is replaced. The ref keyword is never used to
		/// reassign r.
		/// </summary>
		public static List<Vector4> x00w (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, 0f, v [i].w);
			return r;
		}
		
		/// <summary>
		/// Only input x is read, so the other input components have no effect: (5, 6, 7, 8) becomes
		/// (5, 0, 1, 0).
		/// </summary>
		public static List<Vector4> x010 (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, 1f, 0f));
			return result;
		}
		
		/// <summary>
		/// If r is shorter than v, the throw comes partway through, after the earlier slots of r
		/// have already been overwritten.
		/// </summary>
		public static List<Vector4> x010 (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, 1f, 0f);
			return r;
		}
		
		/// <summary>
		/// Both trailing components are the constant 1: (5, 6, 7, 8) becomes (5, 0, 1, 1).
		/// </summary>
		public static List<Vector4> x011 (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, 1f, 1f));
			return result;
		}
		
		/// <summary>
		/// With an empty v the loop never runs, so r comes back exactly as given, even if it is
		/// null.
		/// </summary>
		public static List<Vector4> x011 (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, 1f, 1f);
			return r;
		}
		
		/// <summary>
		/// Input x is written twice, into output x and output w: (5, 6, 7, 8) becomes (5, 0, 1, 5).
		/// </summary>
		public static List<Vector4> x01x (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, 1f, v [i].x));
			return result;
		}
		
		/// <summary>
		/// Both copies of x come from the same read element, so they are always equal in each
		/// written slot.
		/// </summary>
		public static List<Vector4> x01x (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, 1f, v [i].x);
			return r;
		}
		
		/// <summary>
		/// Input y moves into output w: (5, 6, 7, 8) becomes (5, 0, 1, 6).
		/// </summary>
		public static List<Vector4> x01y (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, 1f, v [i].y));
			return result;
		}
		
		public static List<Vector4> x01y (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, 1f, v [i].y);
			return r;
		}
		
		/// <summary>
		/// Input z moves into output w: (5, 6, 7, 8) becomes (5, 0, 1, 7).
		/// </summary>
		public static List<Vector4> x01z (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, 1f, v [i].z));
			return result;
		}
		
		public static List<Vector4> x01z (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, 1f, v [i].z);
			return r;
		}
		
		/// <summary>
		/// Input x and w stay in place while y and z become 0 and 1: (5, 6, 7, 8) becomes (5, 0, 1,
		/// 8).
		/// </summary>
		public static List<Vector4> x01w (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, 1f, v [i].w));
			return result;
		}
		
		/// <summary>
		/// Components are copied with no arithmetic, so a NaN or infinity in input x or w comes out
		/// unchanged.
		/// </summary>
		public static List<Vector4> x01w (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, 1f, v [i].w);
			return r;
		}
		
		/// <summary>
		/// Input x fills both output x and output z: (5, 6, 7, 8) becomes (5, 0, 5, 0).
		/// </summary>
		public static List<Vector4> x0x0 (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].x, 0f));
			return result;
		}
		
		public static List<Vector4> x0x0 (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].x, 0f);
			return r;
		}
		
		/// <summary>
		/// (5, 6, 7, 8) becomes (5, 0, 5, 1), so output w is 1 for every element regardless of
		/// input w.
		/// </summary>
		public static List<Vector4> x0x1 (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].x, 1f));
			return result;
		}
		
		public static List<Vector4> x0x1 (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].x, 1f);
			return r;
		}
		
		/// <summary>
		/// Input x is copied into three outputs: (5, 6, 7, 8) becomes (5, 0, 5, 5).
		/// </summary>
		public static List<Vector4> x0xx (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].x, v [i].x));
			return result;
		}
		
		public static List<Vector4> x0xx (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].x, v [i].x);
			return r;
		}
		
		/// <summary>
		/// (5, 6, 7, 8) becomes (5, 0, 5, 6); input y lands in output w.
		/// </summary>
		public static List<Vector4> x0xy (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].x, v [i].y));
			return result;
		}
		
		public static List<Vector4> x0xy (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].x, v [i].y);
			return r;
		}
		
		/// <summary>
		/// (5, 6, 7, 8) becomes (5, 0, 5, 7); input z lands in output w.
		/// </summary>
		public static List<Vector4> x0xz (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].x, v [i].z));
			return result;
		}
		
		public static List<Vector4> x0xz (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].x, v [i].z);
			return r;
		}
		
		/// <summary>
		/// (5, 6, 7, 8) becomes (5, 0, 5, 8); input w stays in output w.
		/// </summary>
		public static List<Vector4> x0xw (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].x, v [i].w));
			return result;
		}
		
		public static List<Vector4> x0xw (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].x, v [i].w);
			return r;
		}
		
		/// <summary>
		/// Input y moves into output z and is the only other component read: (5, 6, 7, 8) becomes
		/// (5, 0, 6, 0).
		/// </summary>
		public static List<Vector4> x0y0 (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].y, 0f));
			return result;
		}
		
		public static List<Vector4> x0y0 (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].y, 0f);
			return r;
		}
		
		/// <summary>
		/// (5, 6, 7, 8) becomes (5, 0, 6, 1).
		/// </summary>
		public static List<Vector4> x0y1 (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].y, 1f));
			return result;
		}
		
		public static List<Vector4> x0y1 (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].y, 1f);
			return r;
		}
		
		/// <summary>
		/// Input x appears in output x and output w around the moved y: (5, 6, 7, 8) becomes (5, 0,
		/// 6, 5).
		/// </summary>
		public static List<Vector4> x0yx (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].y, v [i].x));
			return result;
		}
		
		public static List<Vector4> x0yx (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].y, v [i].x);
			return r;
		}
		
		/// <summary>
		/// Input y is duplicated into output z and output w: (5, 6, 7, 8) becomes (5, 0, 6, 6).
		/// </summary>
		public static List<Vector4> x0yy (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].y, v [i].y));
			return result;
		}
		
		public static List<Vector4> x0yy (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].y, v [i].y);
			return r;
		}
		
		/// <summary>
		/// Input y, z and w each shift one place right after the zero: (5, 6, 7, 8) becomes (5, 0,
		/// 6, 7).
		/// </summary>
		public static List<Vector4> x0yz (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].y, v [i].z));
			return result;
		}
		
		public static List<Vector4> x0yz (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].y, v [i].z);
			return r;
		}
		
		/// <summary>
		/// (5, 6, 7, 8) becomes (5, 0, 6, 8); input z is not read.
		/// </summary>
		public static List<Vector4> x0yw (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].y, v [i].w));
			return result;
		}
		
		public static List<Vector4> x0yw (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].y, v [i].w);
			return r;
		}
		
		/// <summary>
		/// Input z stays in output z while y and w become 0: (5, 6, 7, 8) becomes (5, 0, 7, 0).
		/// </summary>
		public static List<Vector4> x0z0 (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].z, 0f));
			return result;
		}
		
		public static List<Vector4> x0z0 (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].z, 0f);
			return r;
		}
		
		/// <summary>
		/// (5, 6, 7, 8) becomes (5, 0, 7, 1).
		/// </summary>
		public static List<Vector4> x0z1 (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].z, 1f));
			return result;
		}
		
		public static List<Vector4> x0z1 (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].z, 1f);
			return r;
		}
		
		/// <summary>
		/// (5, 6, 7, 8) becomes (5, 0, 7, 5).
		/// </summary>
		public static List<Vector4> x0zx (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].z, v [i].x));
			return result;
		}
		
		public static List<Vector4> x0zx (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].z, v [i].x);
			return r;
		}
		
		/// <summary>
		/// Input y and z swap their order into output z and w: (5, 6, 7, 8) becomes (5, 0, 7, 6).
		/// </summary>
		public static List<Vector4> x0zy (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].z, v [i].y));
			return result;
		}
		
		public static List<Vector4> x0zy (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].z, v [i].y);
			return r;
		}
		
		/// <summary>
		/// (5, 6, 7, 8) becomes (5, 0, 7, 7).
		/// </summary>
		public static List<Vector4> x0zz (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].z, v [i].z));
			return result;
		}
		
		public static List<Vector4> x0zz (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].z, v [i].z);
			return r;
		}
		
		/// <summary>
		/// Only input y is dropped, replaced by 0: (5, 6, 7, 8) becomes (5, 0, 7, 8).
		/// </summary>
		public static List<Vector4> x0zw (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].z, v [i].w));
			return result;
		}
		
		public static List<Vector4> x0zw (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].z, v [i].w);
			return r;
		}
		
		/// <summary>
		/// Input w moves into output z: (5, 6, 7, 8) becomes (5, 0, 8, 0).
		/// </summary>
		public static List<Vector4> x0w0 (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].w, 0f));
			return result;
		}
		
		public static List<Vector4> x0w0 (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].w, 0f);
			return r;
		}
		
		/// <summary>
		/// (5, 6, 7, 8) becomes (5, 0, 8, 1).
		/// </summary>
		public static List<Vector4> x0w1 (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].w, 1f));
			return result;
		}
		
		public static List<Vector4> x0w1 (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].w, 1f);
			return r;
		}
		
		/// <summary>
		/// (5, 6, 7, 8) becomes (5, 0, 8, 5).
		/// </summary>
		public static List<Vector4> x0wx (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].w, v [i].x));
			return result;
		}
		
		public static List<Vector4> x0wx (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].w, v [i].x);
			return r;
		}
		
		/// <summary>
		/// (5, 6, 7, 8) becomes (5, 0, 8, 6).
		/// </summary>
		public static List<Vector4> x0wy (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].w, v [i].y));
			return result;
		}
		
		public static List<Vector4> x0wy (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].w, v [i].y);
			return r;
		}
		
		/// <summary>
		/// Input z and w swap places: (5, 6, 7, 8) becomes (5, 0, 8, 7).
		/// </summary>
		public static List<Vector4> x0wz (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].w, v [i].z));
			return result;
		}
		
		public static List<Vector4> x0wz (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].w, v [i].z);
			return r;
		}
		
		/// <summary>
		/// (5, 6, 7, 8) becomes (5, 0, 8, 8).
		/// </summary>
		public static List<Vector4> x0ww (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 0f, v [i].w, v [i].w));
			return result;
		}
		
		public static List<Vector4> x0ww (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 0f, v [i].w, v [i].w);
			return r;
		}
		
		/// <summary>
		/// Output y is now the constant 1 rather than 0: (5, 6, 7, 8) becomes (5, 1, 0, 0).
		/// </summary>
		public static List<Vector4> x100 (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 1f, 0f, 0f));
			return result;
		}
		
		public static List<Vector4> x100 (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 1f, 0f, 0f);
			return r;
		}
		
		/// <summary>
		/// (5, 6, 7, 8) becomes (5, 1, 0, 1).
		/// </summary>
		public static List<Vector4> x101 (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 1f, 0f, 1f));
			return result;
		}
		
		public static List<Vector4> x101 (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 1f, 0f, 1f);
			return r;
		}
		
		/// <summary>
		/// (5, 6, 7, 8) becomes (5, 1, 0, 5).
		/// </summary>
		public static List<Vector4> x10x (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 1f, 0f, v [i].x));
			return result;
		}
		
		public static List<Vector4> x10x (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 1f, 0f, v [i].x);
			return r;
		}
		
		/// <summary>
		/// (5, 6, 7, 8) becomes (5, 1, 0, 6).
		/// </summary>
		public static List<Vector4> x10y (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 1f, 0f, v [i].y));
			return result;
		}
		
		public static List<Vector4> x10y (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 1f, 0f, v [i].y);
			return r;
		}
		
		/// <summary>
		/// (5, 6, 7, 8) becomes (5, 1, 0, 7).
		/// </summary>
		public static List<Vector4> x10z (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 1f, 0f, v [i].z));
			return result;
		}
		
		public static List<Vector4> x10z (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 1f, 0f, v [i].z);
			return r;
		}
		
		/// <summary>
		/// Input x and w keep their places: (5, 6, 7, 8) becomes (5, 1, 0, 8).
		/// </summary>
		public static List<Vector4> x10w (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 1f, 0f, v [i].w));
			return result;
		}
		
		public static List<Vector4> x10w (List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r [i] = new Vector4 (v [i].x, 1f, 0f, v [i].w);
			return r;
		}
		
		/// <summary>
		/// Only input x is read: (5, 6, 7, 8) becomes (5, 1, 1, 0). Like the other one-argument
		/// forms, the result has exactly v.Count elements in input order.
		/// </summary>
		public static List<Vector4> x110 (List<Vector4> v)
		{
			var result = new List<Vector4> (v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add (new Vector4 (v [i].x, 1f, 1f, 0f));
			return result;
		}
	}
}
