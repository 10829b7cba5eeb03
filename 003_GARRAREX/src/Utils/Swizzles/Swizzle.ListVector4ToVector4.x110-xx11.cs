/*
 * Builds Vector4 lists by rearranging the components of each input element, with one method per
 * swizzle pattern. Each name spells the four output components in order: a letter copies that
 * component of the input element, and a digit places the constant 0f or 1f, so x1wy turns (2, 3,
 * 4, 5) into (2, 1, 5, 3). Most patterns come as a pair: one overload allocates and fills a new
 * list, and the other overwrites the first v.Count slots of a caller-supplied list r and returns
 * that same list. Every method here puts the input x first, and no state is shared between calls.
 */
#region Auto generated function by the generate swizzle

using UnityEngine;
using System.Collections.Generic;


namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle
	{
		#region 4 Channel Swizzle Generators
		/// <summary>
		/// Fills r in place with (x, 1, 1, 0) for each element. r must already hold at least
		/// v.Count elements, because the List indexer throws ArgumentOutOfRangeException on a
		/// missing index rather than growing the list. Slots of r past v.Count keep their old
		/// values. r itself is never reassigned, so the returned reference is the caller's own
		/// list.
		/// </summary>
		public static List<Vector4> x110(List<Vector4> v, ref List<Vector4> r)
		{
			// The loop runs to v.Count, not r.Count, so a longer r is only partly overwritten, and
			// an empty v leaves r untouched.
			for (var i = 0; i < v.Count; i++)
			{
				// Every read of v[i] happens before r[i] is written. Passing the same list as both
				// v and r therefore rewrites it element by element without disturbing indexes not
				// yet visited.
				r[i] = new Vector4(v[i].x, 1f, 1f, 0f);
			}

			return r;
		}

		
		/// <summary>
		/// This overload builds a new list and only reads the input. A null v throws at v.Count,
		/// and an empty v yields an empty list. Example: (7, 8, 9, 10) becomes (7, 1, 1, 1).
		/// </summary>
		public static List<Vector4> x111(List<Vector4> v)
		{
			// The capacity is set to v.Count so the Add calls do not regrow the list. The list's
			// Count still starts at zero, which is why this overload uses Add where the ref
			// overload assigns by index.
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, 1f, 1f));
			}

			return r;
		}
		
		/// <summary>
		/// Same mapping as the allocating x111, but it writes into r by index, so r.Count must be
		/// at least v.Count.
		/// </summary>
		public static List<Vector4> x111(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, 1f, 1f);
			}

			return r;
		}

		
		/// <summary>
		/// Copies x into both the first and fourth slots: (2, 3, 4, 5) becomes (2, 1, 1, 2). The
		/// input y, z and w are discarded.
		/// </summary>
		public static List<Vector4> x11x(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, 1f, v[i].x));
			}

			return r;
		}
		
		public static List<Vector4> x11x(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, 1f, v[i].x);
			}

			return r;
		}

		
		/// <summary>
		/// (2, 3, 4, 5) becomes (2, 1, 1, 3), so the input y moves to the last output slot.
		/// </summary>
		public static List<Vector4> x11y(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, 1f, v[i].y));
			}

			return r;
		}
		
		public static List<Vector4> x11y(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, 1f, v[i].y);
			}

			return r;
		}

		
		public static List<Vector4> x11z(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, 1f, v[i].z));
			}

			return r;
		}
		
		/// <summary>
		/// In-place form of x11z. The output order is (x, 1, 1, z), so z ends up in the w slot.
		/// </summary>
		public static List<Vector4> x11z(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, 1f, v[i].z);
			}

			return r;
		}

		
		public static List<Vector4> x11w(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, 1f, v[i].w));
			}

			return r;
		}
		
		public static List<Vector4> x11w(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, 1f, v[i].w);
			}

			return r;
		}

		
		/// <summary>
		/// The third output component repeats the input x and the last is the constant 0f: (2, 3,
		/// 4, 5) gives (2, 1, 2, 0).
		/// </summary>
		public static List<Vector4> x1x0(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].x, 0f));
			}

			return r;
		}
		
		public static List<Vector4> x1x0(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].x, 0f);
			}

			return r;
		}

		
		public static List<Vector4> x1x1(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].x, 1f));
			}

			return r;
		}
		
		public static List<Vector4> x1x1(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].x, 1f);
			}

			return r;
		}

		
		/// <summary>
		/// Broadcasts x into three of the four output slots, with 1f in the second: (6, 0, 0, 0)
		/// gives (6, 1, 6, 6).
		/// </summary>
		public static List<Vector4> x1xx(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].x, v[i].x));
			}

			return r;
		}
		
		public static List<Vector4> x1xx(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].x, v[i].x);
			}

			return r;
		}

		
		public static List<Vector4> x1xy(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].x, v[i].y));
			}

			return r;
		}
		
		public static List<Vector4> x1xy(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				// Each iteration builds a fresh Vector4 and assigns it whole. The List indexer
				// returns a copy of the struct, so assigning to a single field such as r[i].x
				// would not compile.
				r[i] = new Vector4(v[i].x, 1f, v[i].x, v[i].y);
			}

			return r;
		}

		
		public static List<Vector4> x1xz(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].x, v[i].z));
			}

			return r;
		}
		
		public static List<Vector4> x1xz(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].x, v[i].z);
			}

			return r;
		}

		
		public static List<Vector4> x1xw(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].x, v[i].w));
			}

			return r;
		}
		
		public static List<Vector4> x1xw(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].x, v[i].w);
			}

			return r;
		}

		
		/// <summary>
		/// In the methods from here through x1ww, the third slot takes y, then z, then w. For each
		/// of those, the fourth slot runs through 0, 1, x, y, z, w in that order. For example, x1y0
		/// maps (2, 3, 4, 5) to (2, 1, 3, 0).
		/// </summary>
		public static List<Vector4> x1y0(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].y, 0f));
			}

			return r;
		}
		
		public static List<Vector4> x1y0(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].y, 0f);
			}

			return r;
		}

		
		public static List<Vector4> x1y1(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].y, 1f));
			}

			return r;
		}
		
		public static List<Vector4> x1y1(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].y, 1f);
			}

			return r;
		}

		
		public static List<Vector4> x1yx(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].y, v[i].x));
			}

			return r;
		}
		
		public static List<Vector4> x1yx(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].y, v[i].x);
			}

			return r;
		}

		
		public static List<Vector4> x1yy(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].y, v[i].y));
			}

			return r;
		}
		
		public static List<Vector4> x1yy(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].y, v[i].y);
			}

			return r;
		}

		
		/// <summary>
		/// (2, 3, 4, 5) gives (2, 1, 3, 4): x, y and z keep their order with 1f inserted after x,
		/// and the input w is dropped.
		/// </summary>
		public static List<Vector4> x1yz(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].y, v[i].z));
			}

			return r;
		}
		
		public static List<Vector4> x1yz(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].y, v[i].z);
			}

			return r;
		}

		
		/// <summary>
		/// (2, 3, 4, 5) gives (2, 1, 3, 5). The input y shifts to the third slot and z is dropped.
		/// </summary>
		public static List<Vector4> x1yw(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].y, v[i].w));
			}

			return r;
		}
		
		public static List<Vector4> x1yw(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].y, v[i].w);
			}

			return r;
		}

		
		public static List<Vector4> x1z0(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].z, 0f));
			}

			return r;
		}
		
		public static List<Vector4> x1z0(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].z, 0f);
			}

			return r;
		}

		
		public static List<Vector4> x1z1(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].z, 1f));
			}

			return r;
		}
		
		public static List<Vector4> x1z1(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].z, 1f);
			}

			return r;
		}

		
		/// <summary>
		/// (2, 3, 4, 5) gives (2, 1, 4, 2), so x appears at both ends.
		/// </summary>
		public static List<Vector4> x1zx(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].z, v[i].x));
			}

			return r;
		}
		
		public static List<Vector4> x1zx(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].z, v[i].x);
			}

			return r;
		}

		
		public static List<Vector4> x1zy(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].z, v[i].y));
			}

			return r;
		}
		
		public static List<Vector4> x1zy(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].z, v[i].y);
			}

			return r;
		}

		
		public static List<Vector4> x1zz(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].z, v[i].z));
			}

			return r;
		}
		
		public static List<Vector4> x1zz(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].z, v[i].z);
			}

			return r;
		}

		
		/// <summary>
		/// The output (x, 1, z, w) matches the input except that y is replaced by 1f: (2, 3, 4, 5)
		/// gives (2, 1, 4, 5).
		/// </summary>
		public static List<Vector4> x1zw(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].z, v[i].w));
			}

			return r;
		}
		
		public static List<Vector4> x1zw(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].z, v[i].w);
			}

			return r;
		}

		
		/// <summary>
		/// Moves w into the third slot and zeroes the fourth: (2, 3, 4, 5) gives (2, 1, 5, 0).
		/// </summary>
		public static List<Vector4> x1w0(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].w, 0f));
			}

			return r;
		}
		
		public static List<Vector4> x1w0(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].w, 0f);
			}

			return r;
		}

		
		public static List<Vector4> x1w1(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].w, 1f));
			}

			return r;
		}
		
		public static List<Vector4> x1w1(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].w, 1f);
			}

			return r;
		}

		
		public static List<Vector4> x1wx(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].w, v[i].x));
			}

			return r;
		}
		
		public static List<Vector4> x1wx(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].w, v[i].x);
			}

			return r;
		}

		
		public static List<Vector4> x1wy(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].w, v[i].y));
			}

			return r;
		}
		
		public static List<Vector4> x1wy(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].w, v[i].y);
			}

			return r;
		}

		
		public static List<Vector4> x1wz(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].w, v[i].z));
			}

			return r;
		}
		
		public static List<Vector4> x1wz(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].w, v[i].z);
			}

			return r;
		}

		
		/// <summary>
		/// (2, 3, 4, 5) gives (2, 1, 5, 5), with w filling both trailing slots.
		/// </summary>
		public static List<Vector4> x1ww(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, 1f, v[i].w, v[i].w));
			}

			return r;
		}
		
		public static List<Vector4> x1ww(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, 1f, v[i].w, v[i].w);
			}

			return r;
		}

		
		/// <summary>
		/// The xx methods copy x into both of the first two slots instead of placing 1f second: (2,
		/// 3, 4, 5) gives (2, 2, 0, 0).
		/// </summary>
		public static List<Vector4> xx00(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, v[i].x, 0f, 0f));
			}

			return r;
		}
		
		/// <summary>
		/// In-place form of xx00. As with every ref overload here, a shorter r throws partway
		/// through, after the earlier slots have already been overwritten, so r is left partly
		/// updated.
		/// </summary>
		public static List<Vector4> xx00(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].x, 0f, 0f);
			}

			return r;
		}

		
		public static List<Vector4> xx01(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, v[i].x, 0f, 1f));
			}

			return r;
		}
		
		public static List<Vector4> xx01(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].x, 0f, 1f);
			}

			return r;
		}

		
		public static List<Vector4> xx0x(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, v[i].x, 0f, v[i].x));
			}

			return r;
		}
		
		public static List<Vector4> xx0x(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].x, 0f, v[i].x);
			}

			return r;
		}

		
		public static List<Vector4> xx0y(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, v[i].x, 0f, v[i].y));
			}

			return r;
		}
		
		public static List<Vector4> xx0y(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].x, 0f, v[i].y);
			}

			return r;
		}

		
		public static List<Vector4> xx0z(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, v[i].x, 0f, v[i].z));
			}

			return r;
		}
		
		public static List<Vector4> xx0z(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].x, 0f, v[i].z);
			}

			return r;
		}

		
		public static List<Vector4> xx0w(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, v[i].x, 0f, v[i].w));
			}

			return r;
		}
		
		public static List<Vector4> xx0w(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].x, 0f, v[i].w);
			}

			return r;
		}

		
		/// <summary>
		/// (2, 3, 4, 5) gives (2, 2, 1, 0).
		/// </summary>
		public static List<Vector4> xx10(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, v[i].x, 1f, 0f));
			}

			return r;
		}
		
		public static List<Vector4> xx10(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].x, 1f, 0f);
			}

			return r;
		}

		
		/// <summary>
		/// (2, 3, 4, 5) gives (2, 2, 1, 1). The input y, z and w have no effect on the result, so
		/// only x varies across the output.
		/// </summary>
		public static List<Vector4> xx11(List<Vector4> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
			{
				r.Add(new Vector4(v[i].x, v[i].x, 1f, 1f));
			}

			return r;
		}
		
		/// <summary>
		/// In-place form of xx11. The returned value is the same list object the caller passed as
		/// r, not a copy, so changes seen through either reference are the same.
		/// </summary>
		public static List<Vector4> xx11(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].x, 1f, 1f);
			}

			return r;
		}
		#endregion
	}
}
#endregion
