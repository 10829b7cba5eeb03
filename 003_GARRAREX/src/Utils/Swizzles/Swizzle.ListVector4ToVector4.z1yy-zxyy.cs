/*
 * Builds reordered Vector4 lists by applying one fixed per-element pattern to every vector in an
 * input list. In each method name, the four characters give the four output slots in order: a
 * letter copies that component of the source vector, and a 0 or 1 writes that constant. Each
 * pattern comes in two forms. One allocates and returns a fresh list. The other overwrites the
 * first v.Count slots of a caller-supplied list and returns that same list. No state is shared
 * between calls, and no order of calls is required.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle
	{
		//generated automatically
		public static List<Vector4> z1yy(List<Vector4> v)
		{
			// Presizing to v.Count means the Adds below never trigger a regrowth. An empty input
			// yields an empty list, and a null input throws on v.Count before anything is
			// allocated.
			var res = new List<Vector4>(v.Count);
			// Output index i is built only from input index i, so the result keeps the input's
			// order and length.
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, 1.0f, v[i].y, v[i].y));
			// The caller gets a new list while v itself is left untouched. Vector4 is a struct, so
			// the list holds its own copies of the values.
			return res;
		}

		/// <summary>
		/// In-place form of z1yy. r must already hold at least v.Count elements, because indexing
		/// past r.Count throws ArgumentOutOfRangeException. The ref parameter is never reassigned,
		/// so the caller's variable still refers to the same list afterwards.
		/// </summary>
		public static List<Vector4> z1yy(List<Vector4> v, ref List<Vector4> r)
		{
			// The loop is bounded by v.Count, not r.Count. Elements of r beyond v.Count keep their
			// old values, and if r is shorter the call throws partway through, leaving the earlier
			// slots already overwritten.
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, 1.0f, v[i].y, v[i].y);
			// Returning r lets the call be used as an expression. It is the same list object that
			// was passed in, not a copy.
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,2,3): z first, the constant 1, then y, then z again.
		/// </summary>
		public static List<Vector4> z1yz(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, 1.0f, v[i].y, v[i].z));
			return res;
		}

		/// <summary>
		/// Passing the same list as both v and r is workable here. v[i] is read fully into the new
		/// Vector4 before slot i is replaced, and no other slot depends on it.
		/// </summary>
		public static List<Vector4> z1yz(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, 1.0f, v[i].y, v[i].z);
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,2,4). Only x is dropped, and a 1 takes the second slot.
		/// </summary>
		public static List<Vector4> z1yw(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, 1.0f, v[i].y, v[i].w));
			return res;
		}

		public static List<Vector4> z1yw(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, 1.0f, v[i].y, v[i].w);
			return r;
		}

		/// <summary>
		/// Digits in the name are literal constants, not components. For (1,2,3,4) this yields
		/// (3,1,3,0), so w is discarded and z is duplicated.
		/// </summary>
		public static List<Vector4> z1z0(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, 1.0f, v[i].z, 0.0f));
			return res;
		}

		/// <summary>
		/// Same pattern as the allocating z1z0, written into r by index rather than appended, so
		/// r's Count does not change.
		/// </summary>
		public static List<Vector4> z1z0(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, 1.0f, v[i].z, 0.0f);
			return r;
		}

		/// <summary>
		/// For (5,6,7,8) this yields (7,1,7,1). Only the source z survives, in the first and third
		/// slots.
		/// </summary>
		public static List<Vector4> z1z1(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, 1.0f, v[i].z, 1.0f));
			return res;
		}

		public static List<Vector4> z1z1(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, 1.0f, v[i].z, 1.0f);
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,3,1). The 1 in the last slot comes from x, not from the
		/// constant.
		/// </summary>
		public static List<Vector4> z1zx(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, 1.0f, v[i].z, v[i].x));
			return res;
		}

		public static List<Vector4> z1zx(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, 1.0f, v[i].z, v[i].x);
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,3,2), putting y in the last slot.
		/// </summary>
		public static List<Vector4> z1zy(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, 1.0f, v[i].z, v[i].y));
			return res;
		}

		public static List<Vector4> z1zy(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, 1.0f, v[i].z, v[i].y);
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,3,3), filling three slots with z.
		/// </summary>
		public static List<Vector4> z1zz(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, 1.0f, v[i].z, v[i].z));
			return res;
		}

		public static List<Vector4> z1zz(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, 1.0f, v[i].z, v[i].z);
			return r;
		}

		public static List<Vector4> z1zw(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, 1.0f, v[i].z, v[i].w));
			return res;
		}

		public static List<Vector4> z1zw(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, 1.0f, v[i].z, v[i].w);
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,4,0), so w moves to the third slot and the last slot
		/// becomes 0.
		/// </summary>
		public static List<Vector4> z1w0(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, 1.0f, v[i].w, 0.0f));
			return res;
		}

		public static List<Vector4> z1w0(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, 1.0f, v[i].w, 0.0f);
			return r;
		}

		public static List<Vector4> z1w1(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, 1.0f, v[i].w, 1.0f));
			return res;
		}

		public static List<Vector4> z1w1(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, 1.0f, v[i].w, 1.0f);
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,4,1). The trailing 1 is copied from x.
		/// </summary>
		public static List<Vector4> z1wx(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, 1.0f, v[i].w, v[i].x));
			return res;
		}

		public static List<Vector4> z1wx(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, 1.0f, v[i].w, v[i].x);
			return r;
		}

		public static List<Vector4> z1wy(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, 1.0f, v[i].w, v[i].y));
			return res;
		}

		public static List<Vector4> z1wy(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, 1.0f, v[i].w, v[i].y);
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,4,3), with z repeated last.
		/// </summary>
		public static List<Vector4> z1wz(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, 1.0f, v[i].w, v[i].z));
			return res;
		}

		public static List<Vector4> z1wz(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, 1.0f, v[i].w, v[i].z);
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,4,4).
		/// </summary>
		public static List<Vector4> z1ww(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, 1.0f, v[i].w, v[i].w));
			return res;
		}

		public static List<Vector4> z1ww(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, 1.0f, v[i].w, v[i].w);
			return r;
		}

		/// <summary>
		/// The second character is now x, not the constant 1. For (1,2,3,4) this yields (3,1,0,0),
		/// so y and w are both discarded.
		/// </summary>
		public static List<Vector4> zx00(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, 0.0f, 0.0f));
			return res;
		}

		/// <summary>
		/// Because only index assignment is used, r's capacity and Count stay as the caller set
		/// them.
		/// </summary>
		public static List<Vector4> zx00(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, 0.0f, 0.0f);
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,0,1). The final 1 is the constant, not x.
		/// </summary>
		public static List<Vector4> zx01(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, 0.0f, 1.0f));
			return res;
		}

		public static List<Vector4> zx01(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, 0.0f, 1.0f);
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,0,1), matching zx01 only because x is 1 in this example.
		/// With x = 9 it gives (3,9,0,9).
		/// </summary>
		public static List<Vector4> zx0x(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, 0.0f, v[i].x));
			return res;
		}

		public static List<Vector4> zx0x(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, 0.0f, v[i].x);
			return r;
		}

		public static List<Vector4> zx0y(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, 0.0f, v[i].y));
			return res;
		}

		public static List<Vector4> zx0y(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, 0.0f, v[i].y);
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,0,3).
		/// </summary>
		public static List<Vector4> zx0z(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, 0.0f, v[i].z));
			return res;
		}

		public static List<Vector4> zx0z(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, 0.0f, v[i].z);
			return r;
		}

		public static List<Vector4> zx0w(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, 0.0f, v[i].w));
			return res;
		}

		public static List<Vector4> zx0w(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, 0.0f, v[i].w);
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,1,0). The third slot is the constant 1.
		/// </summary>
		public static List<Vector4> zx10(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, 1.0f, 0.0f));
			return res;
		}

		public static List<Vector4> zx10(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, 1.0f, 0.0f);
			return r;
		}

		public static List<Vector4> zx11(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, 1.0f, 1.0f));
			return res;
		}

		public static List<Vector4> zx11(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, 1.0f, 1.0f);
			return r;
		}

		/// <summary>
		/// For (2,5,7,9) this yields (7,2,1,2). The third slot stays 1 whatever x holds.
		/// </summary>
		public static List<Vector4> zx1x(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, 1.0f, v[i].x));
			return res;
		}

		public static List<Vector4> zx1x(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, 1.0f, v[i].x);
			return r;
		}

		public static List<Vector4> zx1y(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, 1.0f, v[i].y));
			return res;
		}

		public static List<Vector4> zx1y(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, 1.0f, v[i].y);
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,1,3).
		/// </summary>
		public static List<Vector4> zx1z(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, 1.0f, v[i].z));
			return res;
		}

		public static List<Vector4> zx1z(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, 1.0f, v[i].z);
			return r;
		}

		public static List<Vector4> zx1w(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, 1.0f, v[i].w));
			return res;
		}

		public static List<Vector4> zx1w(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, 1.0f, v[i].w);
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,1,0), with x duplicated into the second and third slots.
		/// </summary>
		public static List<Vector4> zxx0(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, v[i].x, 0.0f));
			return res;
		}

		public static List<Vector4> zxx0(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, v[i].x, 0.0f);
			return r;
		}

		public static List<Vector4> zxx1(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, v[i].x, 1.0f));
			return res;
		}

		public static List<Vector4> zxx1(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, v[i].x, 1.0f);
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,1,1). Three slots take x, and y and w are dropped.
		/// </summary>
		public static List<Vector4> zxxx(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, v[i].x, v[i].x));
			return res;
		}

		public static List<Vector4> zxxx(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, v[i].x, v[i].x);
			return r;
		}

		public static List<Vector4> zxxy(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, v[i].x, v[i].y));
			return res;
		}

		public static List<Vector4> zxxy(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, v[i].x, v[i].y);
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,1,3).
		/// </summary>
		public static List<Vector4> zxxz(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, v[i].x, v[i].z));
			return res;
		}

		public static List<Vector4> zxxz(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, v[i].x, v[i].z);
			return r;
		}

		public static List<Vector4> zxxw(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, v[i].x, v[i].w));
			return res;
		}

		public static List<Vector4> zxxw(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, v[i].x, v[i].w);
			return r;
		}

		/// <summary>
		/// zxy0 rotates the first three components, so (x,y,z) becomes (z,x,y), and writes 0 into
		/// w. For (1,2,3,4) this gives (3,1,2,0).
		/// </summary>
		public static List<Vector4> zxy0(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, v[i].y, 0.0f));
			return res;
		}

		/// <summary>
		/// The alias case also holds here. Each v[i] is read in full before slot i is replaced, so
		/// passing v as r rotates the list in place.
		/// </summary>
		public static List<Vector4> zxy0(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, v[i].y, 0.0f);
			return r;
		}

		/// <summary>
		/// Same rotation as zxy0, but with w set to 1. For (1,2,3,4) this gives (3,1,2,1).
		/// </summary>
		public static List<Vector4> zxy1(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, v[i].y, 1.0f));
			return res;
		}

		public static List<Vector4> zxy1(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, v[i].y, 1.0f);
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,2,1).
		/// </summary>
		public static List<Vector4> zxyx(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, v[i].y, v[i].x));
			return res;
		}

		public static List<Vector4> zxyx(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, v[i].y, v[i].x);
			return r;
		}

		/// <summary>
		/// For (1,2,3,4) this yields (3,1,2,2), the same output as z1yy only because x is 1 in this
		/// example.
		/// </summary>
		public static List<Vector4> zxyy(List<Vector4> v)
		{
			var res = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				res.Add(new Vector4(v[i].z, v[i].x, v[i].y, v[i].y));
			return res;
		}

		/// <summary>
		/// In-place form of zxyy, with the same length precondition on r as the other ref
		/// overloads.
		/// </summary>
		public static List<Vector4> zxyy(List<Vector4> v, ref List<Vector4> r)
		{
			// Any failure from a short r happens at the first index where i reaches r.Count, after
			// all earlier slots have already been overwritten.
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].z, v[i].x, v[i].y, v[i].y);
			// The returned reference equals the r argument, so chained calls keep writing into one
			// list.
			return r;
		}
	}	
}
