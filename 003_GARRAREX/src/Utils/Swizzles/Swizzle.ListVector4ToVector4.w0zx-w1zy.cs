/*
 * Builds lists of Vector4 by reordering the components of each input vector and mixing in the
 * constants 0 and 1, one method per output pattern, all in a static partial class. Each pattern
 * comes in two forms. One allocates a fresh list sized to the input and appends the results. The
 * other overwrites the first v.Count slots of a list the caller passes by ref and returns that
 * same list. The method name spells the output components in order, so w0zx turns (x, y, z, w)
 * into (w, 0, z, x). The methods share no state and need no call order.
 */
using System.Collections.Generic;
using UnityEngine;

// ReSharper disable SuggestVarOrType_BuiltInTypes
// ReSharper disable SuggestVarOrType_SimpleTypes
// ReSharper disable SuggestVarOrType_Elsewhere
namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle
	{
		/// <summary>
		/// Fills r instead of allocating, so r must already hold at least v.Count elements: the
		/// List indexer cannot grow the list and throws ArgumentOutOfRangeException past its Count.
		/// For v = [(1, 2, 3, 4)], slot 0 of r becomes (4, 0, 3, 1).
		/// </summary>
		public static List<Vector4> w0zx(List<Vector4> v, ref List<Vector4> r)
		{
			// Slots of r beyond v.Count keep their old values, so a longer r ends up holding new
			// vectors followed by stale ones. An empty v leaves r unchanged. A null v throws when
			// Count is read, and a null r throws only once the loop writes to it.
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 0, v[i].z, v[i].x);
			// r is never reassigned, so the return value is the same list the caller passed in,
			// which lets the call be used as an expression or chained.
			return r;
		}
		/// <summary>
		/// Allocating form of this pattern: (5, 6, 7, 8) yields (8, 0, 7, 6), with w moved to the
		/// front, 0 in the second slot and y moved to the last slot.
		/// </summary>
		public static List<Vector4> w0zy(List<Vector4> v)
		{
			// The capacity equals v.Count, so the Add calls below fill the list without resizing
			// its backing array.
			var r = new List<Vector4>(v.Count);
			// Output order matches input order one to one, and an empty v gives an empty list
			// rather than null.
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 0, v[i].z, v[i].y));
			return r;
		}
		/// <summary>
		/// Each output element depends only on v[i] at the same index, and every read of v[i]
		/// happens before r[i] is written. Passing the same list as both v and r therefore swizzles
		/// it in place without disturbing elements not yet visited.
		/// </summary>
		public static List<Vector4> w0zy(List<Vector4> v, ref List<Vector4> r)
		{
			// Vector4 is a struct, so the list stores a copy of each new value, and later edits to
			// the result never reach v.
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 0, v[i].z, v[i].y);
			return r;
		}
		/// <summary>
		/// Duplicates z into the last two slots: (1, 2, 3, 4) becomes (4, 0, 3, 3).
		/// </summary>
		public static List<Vector4> w0zz(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 0, v[i].z, v[i].z));
			return r;
		}
		public static List<Vector4> w0zz(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 0, v[i].z, v[i].z);
			return r;
		}
		/// <summary>
		/// w appears twice, first and last, so (1, 2, 3, 4) gives (4, 0, 3, 4).
		/// </summary>
		public static List<Vector4> w0zw(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 0, v[i].z, v[i].w));
			return r;
		}
		public static List<Vector4> w0zw(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 0, v[i].z, v[i].w);
			return r;
		}
		/// <summary>
		/// Only w is read and the second and last slots are the constant 0. (1, 2, 3, 4) gives (4,
		/// 0, 4, 0) whatever x, y and z hold.
		/// </summary>
		public static List<Vector4> w0w0(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 0, v[i].w, 0));
			return r;
		}
		public static List<Vector4> w0w0(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 0, v[i].w, 0);
			return r;
		}
		/// <summary>
		/// The integer literals 0 and 1 convert implicitly to float for the Vector4 constructor.
		/// (1, 2, 3, 4) gives (4, 0, 4, 1).
		/// </summary>
		public static List<Vector4> w0w1(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 0, v[i].w, 1));
			return r;
		}
		public static List<Vector4> w0w1(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 0, v[i].w, 1);
			return r;
		}
		/// <summary>
		/// Reads w and x, so (5, 6, 7, 8) becomes (8, 0, 8, 5). It matches w0w1 only for inputs
		/// whose x is 1.
		/// </summary>
		public static List<Vector4> w0wx(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 0, v[i].w, v[i].x));
			return r;
		}
		public static List<Vector4> w0wx(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 0, v[i].w, v[i].x);
			return r;
		}
		public static List<Vector4> w0wy(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 0, v[i].w, v[i].y));
			return r;
		}
		public static List<Vector4> w0wy(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 0, v[i].w, v[i].y);
			return r;
		}
		public static List<Vector4> w0wz(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 0, v[i].w, v[i].z));
			return r;
		}
		public static List<Vector4> w0wz(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 0, v[i].w, v[i].z);
			return r;
		}
		/// <summary>
		/// Every output slot except the second is w, so (1, 2, 3, 4) gives (4, 0, 4, 4).
		/// </summary>
		public static List<Vector4> w0ww(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 0, v[i].w, v[i].w));
			return r;
		}
		public static List<Vector4> w0ww(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 0, v[i].w, v[i].w);
			return r;
		}



		/// <summary>
		/// From here on, the second component is the constant 1 instead of 0. w100 ignores
		/// everything but w, so (1, 2, 3, 4) gives (4, 1, 0, 0).
		/// </summary>
		public static List<Vector4> w100(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, 0, 0));
			return r;
		}
		/// <summary>
		/// Like every ref form here, it leaves the list's Count as it was and only overwrites slots
		/// that already exist.
		/// </summary>
		public static List<Vector4> w100(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, 0, 0);
			return r;
		}
		/// <summary>
		/// (1, 2, 3, 4) gives (4, 1, 0, 1).
		/// </summary>
		public static List<Vector4> w101(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, 0, 1));
			return r;
		}
		public static List<Vector4> w101(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, 0, 1);
			return r;
		}
		public static List<Vector4> w10x(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, 0, v[i].x));
			return r;
		}
		public static List<Vector4> w10x(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, 0, v[i].x);
			return r;
		}
		public static List<Vector4> w10y(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, 0, v[i].y));
			return r;
		}
		public static List<Vector4> w10y(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, 0, v[i].y);
			return r;
		}
		/// <summary>
		/// (5, 6, 7, 8) gives (8, 1, 0, 7).
		/// </summary>
		public static List<Vector4> w10z(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, 0, v[i].z));
			return r;
		}
		public static List<Vector4> w10z(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, 0, v[i].z);
			return r;
		}
		public static List<Vector4> w10w(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, 0, v[i].w));
			return r;
		}
		public static List<Vector4> w10w(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, 0, v[i].w);
			return r;
		}
		/// <summary>
		/// Two constant 1 slots follow w: (1, 2, 3, 4) gives (4, 1, 1, 0).
		/// </summary>
		public static List<Vector4> w110(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, 1, 0));
			return r;
		}
		public static List<Vector4> w110(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, 1, 0);
			return r;
		}
		/// <summary>
		/// Only w varies in the output, so (1, 2, 3, 4) gives (4, 1, 1, 1), and any two inputs with
		/// equal w produce equal results.
		/// </summary>
		public static List<Vector4> w111(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, 1, 1));
			return r;
		}
		public static List<Vector4> w111(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, 1, 1);
			return r;
		}
		public static List<Vector4> w11x(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, 1, v[i].x));
			return r;
		}
		public static List<Vector4> w11x(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, 1, v[i].x);
			return r;
		}
		public static List<Vector4> w11y(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, 1, v[i].y));
			return r;
		}
		public static List<Vector4> w11y(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, 1, v[i].y);
			return r;
		}
		public static List<Vector4> w11z(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, 1, v[i].z));
			return r;
		}
		public static List<Vector4> w11z(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, 1, v[i].z);
			return r;
		}
		public static List<Vector4> w11w(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, 1, v[i].w));
			return r;
		}
		public static List<Vector4> w11w(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, 1, v[i].w);
			return r;
		}
		/// <summary>
		/// The third slot now comes from x: (5, 6, 7, 8) gives (8, 1, 5, 0).
		/// </summary>
		public static List<Vector4> w1x0(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, v[i].x, 0));
			return r;
		}
		public static List<Vector4> w1x0(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, v[i].x, 0);
			return r;
		}
		public static List<Vector4> w1x1(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, v[i].x, 1));
			return r;
		}
		public static List<Vector4> w1x1(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, v[i].x, 1);
			return r;
		}
		/// <summary>
		/// x fills both of the last two slots: (5, 6, 7, 8) gives (8, 1, 5, 5).
		/// </summary>
		public static List<Vector4> w1xx(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, v[i].x, v[i].x));
			return r;
		}
		public static List<Vector4> w1xx(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, v[i].x, v[i].x);
			return r;
		}
		/// <summary>
		/// (5, 6, 7, 8) gives (8, 1, 5, 6). w moves to the front, and x and y move to the last two
		/// slots behind the constant 1.
		/// </summary>
		public static List<Vector4> w1xy(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, v[i].x, v[i].y));
			return r;
		}
		public static List<Vector4> w1xy(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, v[i].x, v[i].y);
			return r;
		}
		public static List<Vector4> w1xz(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, v[i].x, v[i].z));
			return r;
		}
		public static List<Vector4> w1xz(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, v[i].x, v[i].z);
			return r;
		}
		public static List<Vector4> w1xw(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, v[i].x, v[i].w));
			return r;
		}
		public static List<Vector4> w1xw(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, v[i].x, v[i].w);
			return r;
		}
		public static List<Vector4> w1y0(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, v[i].y, 0));
			return r;
		}
		public static List<Vector4> w1y0(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, v[i].y, 0);
			return r;
		}
		public static List<Vector4> w1y1(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, v[i].y, 1));
			return r;
		}
		public static List<Vector4> w1y1(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, v[i].y, 1);
			return r;
		}
		/// <summary>
		/// y and x appear in reverse order in the tail: (5, 6, 7, 8) gives (8, 1, 6, 5).
		/// </summary>
		public static List<Vector4> w1yx(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, v[i].y, v[i].x));
			return r;
		}
		public static List<Vector4> w1yx(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, v[i].y, v[i].x);
			return r;
		}
		public static List<Vector4> w1yy(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, v[i].y, v[i].y));
			return r;
		}
		public static List<Vector4> w1yy(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, v[i].y, v[i].y);
			return r;
		}
		public static List<Vector4> w1yz(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, v[i].y, v[i].z));
			return r;
		}
		public static List<Vector4> w1yz(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, v[i].y, v[i].z);
			return r;
		}
		/// <summary>
		/// w is read twice, so (5, 6, 7, 8) gives (8, 1, 6, 8).
		/// </summary>
		public static List<Vector4> w1yw(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, v[i].y, v[i].w));
			return r;
		}
		public static List<Vector4> w1yw(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, v[i].y, v[i].w);
			return r;
		}
		public static List<Vector4> w1z0(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, v[i].z, 0));
			return r;
		}
		public static List<Vector4> w1z0(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, v[i].z, 0);
			return r;
		}
		public static List<Vector4> w1z1(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, v[i].z, 1));
			return r;
		}
		public static List<Vector4> w1z1(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, v[i].z, 1);
			return r;
		}
		/// <summary>
		/// (5, 6, 7, 8) gives (8, 1, 7, 5).
		/// </summary>
		public static List<Vector4> w1zx(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, v[i].z, v[i].x));
			return r;
		}
		public static List<Vector4> w1zx(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, v[i].z, v[i].x);
			return r;
		}
		public static List<Vector4> w1zy(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				r.Add(new Vector4(v[i].w, 1, v[i].z, v[i].y));
			return r;
		}
		/// <summary>
		/// Same contract as the other ref forms: r needs at least v.Count elements, extra elements
		/// stay untouched, and the caller's list is returned. (5, 6, 7, 8) writes (8, 1, 7, 6).
		/// </summary>
		public static List<Vector4> w1zy(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1, v[i].z, v[i].y);
			return r;
		}
	}
}
