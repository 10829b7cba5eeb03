/*
 * Builds Vector4 lists from Vector2 lists, one method per fixed layout: each character in a
 * method's name gives one output component in x, y, z, w order. A '1' or '0' writes that constant,
 * and 'x' or 'y' copies that field of the input element. Each layout comes in two overloads. One
 * allocates and returns a new list. The other, taking r by ref, overwrites the first v.Count slots
 * of a list the caller already sized and returns that same list. Input lists are only read, never
 * changed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles 
{
	public static partial class Swizzle
	{
		/// <summary>
		/// Writes through r's indexer, so r must already hold at least v.Count elements; a shorter
		/// r makes the List indexer throw ArgumentOutOfRangeException partway through, leaving
		/// earlier slots already overwritten. A null v or r throws before any write.
		/// </summary>
		public static List<Vector4> _1y1y(List<Vector2> v, ref List<Vector4> r)
		{
			// The loop runs to v.Count, not r.Count, so any elements of r past v.Count keep their
			// old values; an empty v leaves r untouched.
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4(1, (v[i].y), 1, (v[i].y));
			// The ref modifier is never used to swap in a new list, so the returned reference is
			// the caller's own list, now updated in place.
			return r;
		}
		 
		/// <summary>
		/// Returns a fresh list with exactly one Vector4 per input element, in input order. For
		/// example, an input of (2, 3) becomes (1, 3, 2, 0): 1 first, then y, then x, then 0.
		/// </summary>
		public static List<Vector4> _1yx0(List<Vector2> v)
		{
			// Setting the capacity to v.Count up front lets every Add below fit without the list
			// regrowing; Count still starts at zero and reaches v.Count only after the loop.
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4(1, (v[i].y), (v[i].x), 0));
			return r;
		}

		/// <summary>
		/// Same layout as the allocating _1yx0 but without allocating, so a caller can reuse one
		/// pre-filled list across calls. Each slot is replaced by a new Vector4 value; the old
		/// value at that index is discarded.
		/// </summary>
		public static List<Vector4> _1yx0(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4(1, (v[i].y), (v[i].x), 0);
			return r;
		}
		 
		/// <summary>
		/// Matches _1yx0 except that w is the constant 1 instead of 0, so (2, 3) becomes (1, 3, 2,
		/// 1).
		/// </summary>
		public static List<Vector4> _1yx1(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4(1, (v[i].y), (v[i].x), 1));
			return r;
		}

		public static List<Vector4> _1yx1(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4(1, (v[i].y), (v[i].x), 1);
			return r;
		}
		 
		/// <summary>
		/// The input's x appears twice, in z and w: (2, 3) becomes (1, 3, 2, 2).
		/// </summary>
		public static List<Vector4> _1yxx(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4(1, (v[i].y), (v[i].x), (v[i].x)));
			return r;
		}

		public static List<Vector4> _1yxx(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4(1, (v[i].y), (v[i].x), (v[i].x));
			return r;
		}
		 
		/// <summary>
		/// Both input fields appear, y twice: (2, 3) becomes (1, 3, 2, 3).
		/// </summary>
		public static List<Vector4> _1yxy(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4(1, (v[i].y), (v[i].x), (v[i].y)));
			return r;
		}

		public static List<Vector4> _1yxy(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4(1, (v[i].y), (v[i].x), (v[i].y));
			return r;
		}
		 
		/// <summary>
		/// x is dropped entirely; only y is used, copied into both y and z: (2, 3) becomes (1, 3,
		/// 3, 0).
		/// </summary>
		public static List<Vector4> _1yy0(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4(1, (v[i].y), (v[i].y), 0));
			return r;
		}

		public static List<Vector4> _1yy0(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4(1, (v[i].y), (v[i].y), 0);
			return r;
		}
		 
		public static List<Vector4> _1yy1(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4(1, (v[i].y), (v[i].y), 1));
			return r;
		}

		public static List<Vector4> _1yy1(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4(1, (v[i].y), (v[i].y), 1);
			return r;
		}
		 
		/// <summary>
		/// x lands only in w, after two copies of y: (2, 3) becomes (1, 3, 3, 2).
		/// </summary>
		public static List<Vector4> _1yyx(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4(1, (v[i].y), (v[i].y), (v[i].x)));
			return r;
		}

		public static List<Vector4> _1yyx(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4(1, (v[i].y), (v[i].y), (v[i].x));
			return r;
		}
		 
		/// <summary>
		/// Every non-constant slot takes y, so the result depends on y alone: (2, 3) becomes (1, 3,
		/// 3, 3).
		/// </summary>
		public static List<Vector4> _1yyy(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4(1, (v[i].y), (v[i].y), (v[i].y)));
			return r;
		}

		public static List<Vector4> _1yyy(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4(1, (v[i].y), (v[i].y), (v[i].y));
			return r;
		}
		 
		/// <summary>
		/// From here on the name starts with x, so the input's x passes straight into the output's
		/// x; y, z and w come from the remaining three characters. Here all three are 0, so (2, 3)
		/// becomes (2, 0, 0, 0).
		/// </summary>
		public static List<Vector4> x000(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 0, 0, 0));
			return r;
		}

		/// <summary>
		/// Same r sizing rule as the other ref overloads: r needs at least v.Count elements or the
		/// indexer throws.
		/// </summary>
		public static List<Vector4> x000(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 0, 0, 0);
			return r;
		}
		 
		public static List<Vector4> x001(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 0, 0, 1));
			return r;
		}

		public static List<Vector4> x001(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 0, 0, 1);
			return r;
		}
		 
		public static List<Vector4> x00x(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 0, 0, (v[i].x)));
			return r;
		}

		public static List<Vector4> x00x(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 0, 0, (v[i].x));
			return r;
		}
		 
		/// <summary>
		/// w takes the input's y, so (5, -2) becomes (5, 0, 0, -2); the sign of each component is
		/// carried through unchanged.
		/// </summary>
		public static List<Vector4> x00y(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 0, 0, (v[i].y)));
			return r;
		}

		public static List<Vector4> x00y(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 0, 0, (v[i].y));
			return r;
		}
		 
		/// <summary>
		/// z is the constant 1 here, not the input's x: (5, -2) becomes (5, 0, 1, 0).
		/// </summary>
		public static List<Vector4> x010(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 0, 1, 0));
			return r;
		}

		public static List<Vector4> x010(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 0, 1, 0);
			return r;
		}
		 
		public static List<Vector4> x011(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 0, 1, 1));
			return r;
		}

		public static List<Vector4> x011(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 0, 1, 1);
			return r;
		}
		 
		public static List<Vector4> x01x(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 0, 1, (v[i].x)));
			return r;
		}

		public static List<Vector4> x01x(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 0, 1, (v[i].x));
			return r;
		}
		 
		/// <summary>
		/// Mixes constants and both inputs: (5, -2) becomes (5, 0, 1, -2).
		/// </summary>
		public static List<Vector4> x01y(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 0, 1, (v[i].y)));
			return r;
		}

		public static List<Vector4> x01y(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 0, 1, (v[i].y));
			return r;
		}
		 
		/// <summary>
		/// x is repeated into z, and y and w are both 0: (5, -2) becomes (5, 0, 5, 0).
		/// </summary>
		public static List<Vector4> x0x0(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 0, (v[i].x), 0));
			return r;
		}

		public static List<Vector4> x0x0(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 0, (v[i].x), 0);
			return r;
		}
		 
		public static List<Vector4> x0x1(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 0, (v[i].x), 1));
			return r;
		}

		public static List<Vector4> x0x1(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 0, (v[i].x), 1);
			return r;
		}
		 
		public static List<Vector4> x0xx(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 0, (v[i].x), (v[i].x)));
			return r;
		}

		public static List<Vector4> x0xx(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 0, (v[i].x), (v[i].x));
			return r;
		}
		 
		/// <summary>
		/// Three slots come from the input and one is a constant: (5, -2) becomes (5, 0, 5, -2).
		/// </summary>
		public static List<Vector4> x0xy(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 0, (v[i].x), (v[i].y)));
			return r;
		}

		public static List<Vector4> x0xy(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 0, (v[i].x), (v[i].y));
			return r;
		}
		 
		/// <summary>
		/// The input's y moves into the output's z, and the output's y is 0: (5, -2) becomes (5, 0,
		/// -2, 0).
		/// </summary>
		public static List<Vector4> x0y0(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 0, (v[i].y), 0));
			return r;
		}

		public static List<Vector4> x0y0(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 0, (v[i].y), 0);
			return r;
		}
		 
		/// <summary>
		/// With w set to 1, (5, -2) becomes (5, 0, -2, 1).
		/// </summary>
		public static List<Vector4> x0y1(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 0, (v[i].y), 1));
			return r;
		}

		public static List<Vector4> x0y1(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 0, (v[i].y), 1);
			return r;
		}
		 
		public static List<Vector4> x0yx(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 0, (v[i].y), (v[i].x)));
			return r;
		}

		public static List<Vector4> x0yx(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 0, (v[i].y), (v[i].x));
			return r;
		}
		 
		/// <summary>
		/// y fills both z and w: (5, -2) becomes (5, 0, -2, -2).
		/// </summary>
		public static List<Vector4> x0yy(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 0, (v[i].y), (v[i].y)));
			return r;
		}

		public static List<Vector4> x0yy(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 0, (v[i].y), (v[i].y));
			return r;
		}
		 
		/// <summary>
		/// Output y is the constant 1 for this group and the ones below: (5, -2) becomes (5, 1, 0,
		/// 0).
		/// </summary>
		public static List<Vector4> x100(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 1, 0, 0));
			return r;
		}

		public static List<Vector4> x100(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 1, 0, 0);
			return r;
		}
		 
		public static List<Vector4> x101(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 1, 0, 1));
			return r;
		}

		public static List<Vector4> x101(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 1, 0, 1);
			return r;
		}
		 
		public static List<Vector4> x10x(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 1, 0, (v[i].x)));
			return r;
		}

		public static List<Vector4> x10x(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 1, 0, (v[i].x));
			return r;
		}
		 
		/// <summary>
		/// The input's y appears only in w: (5, -2) becomes (5, 1, 0, -2).
		/// </summary>
		public static List<Vector4> x10y(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 1, 0, (v[i].y)));
			return r;
		}

		public static List<Vector4> x10y(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 1, 0, (v[i].y));
			return r;
		}
		 
		public static List<Vector4> x110(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 1, 1, 0));
			return r;
		}

		public static List<Vector4> x110(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 1, 1, 0);
			return r;
		}
		 
		/// <summary>
		/// Only the output's x depends on the input; the rest are always 1: (5, -2) becomes (5, 1,
		/// 1, 1).
		/// </summary>
		public static List<Vector4> x111(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 1, 1, 1));
			return r;
		}

		public static List<Vector4> x111(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 1, 1, 1);
			return r;
		}
		 
		public static List<Vector4> x11x(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 1, 1, (v[i].x)));
			return r;
		}

		public static List<Vector4> x11x(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 1, 1, (v[i].x));
			return r;
		}
		 
		/// <summary>
		/// (5, -2) becomes (5, 1, 1, -2).
		/// </summary>
		public static List<Vector4> x11y(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 1, 1, (v[i].y)));
			return r;
		}

		public static List<Vector4> x11y(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 1, 1, (v[i].y));
			return r;
		}
		 
		/// <summary>
		/// x fills both the output's x and z: (5, -2) becomes (5, 1, 5, 0).
		/// </summary>
		public static List<Vector4> x1x0(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 1, (v[i].x), 0));
			return r;
		}

		public static List<Vector4> x1x0(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 1, (v[i].x), 0);
			return r;
		}
		 
		public static List<Vector4> x1x1(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 1, (v[i].x), 1));
			return r;
		}

		public static List<Vector4> x1x1(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 1, (v[i].x), 1);
			return r;
		}
		 
		public static List<Vector4> x1xx(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 1, (v[i].x), (v[i].x)));
			return r;
		}

		public static List<Vector4> x1xx(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 1, (v[i].x), (v[i].x));
			return r;
		}
		 
		/// <summary>
		/// (5, -2) becomes (5, 1, 5, -2).
		/// </summary>
		public static List<Vector4> x1xy(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 1, (v[i].x), (v[i].y)));
			return r;
		}

		public static List<Vector4> x1xy(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 1, (v[i].x), (v[i].y));
			return r;
		}
		 
		/// <summary>
		/// The input's y goes to z, between the constant 1 and a trailing 0: (5, -2) becomes (5, 1,
		/// -2, 0).
		/// </summary>
		public static List<Vector4> x1y0(List<Vector2> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i =0; i < v.Count; i++)
				r.Add(new Vector4((v[i].x), 1, (v[i].y), 0));
			return r;
		}

		/// <summary>
		/// Like every ref overload here, it writes only indices 0 to v.Count - 1 and returns the
		/// same list object it was given.
		/// </summary>
		public static List<Vector4> x1y0(List<Vector2> v, ref List<Vector4> r)
		{
			for (var i =0; i < v.Count; i++)
				r[i] = new Vector4((v[i].x), 1, (v[i].y), 0);
			return r;
		}
	}
}
