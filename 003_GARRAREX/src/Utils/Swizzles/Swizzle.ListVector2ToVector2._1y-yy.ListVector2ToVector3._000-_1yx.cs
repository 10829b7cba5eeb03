using UnityEngine;
using System;
using System.Collections.Generic;

using GARRAREX.Utils.Swizzles;


using GARRAREX.Utils.Extensions;

namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle
	{
		# region 1y

		/// <summary>
		/// Returns a new vector composed of two component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector2> _1y(List<Vector2> v, ref List<Vector2> r)
		{
			// The caller must fill r with at least v.Count elements first. The indexer only
			// replaces existing entries and throws ArgumentOutOfRangeException past r.Count.
			// Entries of r beyond v.Count keep their old values. The leading underscore in the
			// name is needed because a C# identifier cannot start with a digit.
			for (int a = 0; a < v.Count; a++)
			{
				// Vector2 is a struct, so the whole element has to be replaced. Assigning to
				// r[a].x through the list indexer would not compile, because the indexer returns a
				// copy. Example: (3, 5) becomes (1, 5).
				r[a] = new Vector2(1, v[a].y);
			}
			// This is the same list object the caller passed in. The method never reassigns r, so
			// the caller's ref variable still points at it.
			return r;
		}
		#endregion
		
		
		# region x0

		/// <summary>
		/// Returns a new vector composed of two component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector2> x0(List<Vector2> v)
		{
			// Capacity is preset to v.Count so the Add calls below never grow the backing array.
			// The result always holds exactly v.Count elements, and an empty v gives an empty
			// list. A null v throws NullReferenceException when Count is read.
			List<Vector2> r = new List<Vector2>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (3, 0).
				r.Add(new Vector2(v[a].x, 0));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of two component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector2> x0(List<Vector2> v, ref List<Vector2> r)
		{
			// The loop is bounded by v.Count, not r.Count. A shorter r throws partway through,
			// after the earlier entries have already been overwritten.
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector2(v[a].x, 0);
			}
			return r;
		}
		#endregion
		
		
		# region x1

		/// <summary>
		/// Returns a new vector composed of two component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector2> x1(List<Vector2> v)
		{
			List<Vector2> r = new List<Vector2>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (3, 1).
				r.Add(new Vector2(v[a].x, 1));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of two component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector2> x1(List<Vector2> v, ref List<Vector2> r)
		{
			// The same sizing rule applies: r needs at least v.Count entries, and any extra
			// entries are left as they were.
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector2(v[a].x, 1);
			}
			return r;
		}
		#endregion
		
		
		# region xx

		/// <summary>
		/// Returns a new vector composed of two component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector2> xx(List<Vector2> v)
		{
			List<Vector2> r = new List<Vector2>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (3, 3). The input's y is dropped and x fills both slots.
				r.Add(new Vector2(v[a].x, v[a].x));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of two component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector2> xx(List<Vector2> v, ref List<Vector2> r)
		{
			// Element a of r depends only on element a of v, so an aliased v and r is also fine
			// here.
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector2(v[a].x, v[a].x);
			}
			return r;
		}
		#endregion
		
		
		# region xy

		/// <summary>
		/// Returns a new vector composed of two component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector2> xy(List<Vector2> v)
		{
			List<Vector2> r = new List<Vector2>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Every element is copied by value, so changes to the returned list never reach v.
				r.Add(new Vector2(v[a].x, v[a].y));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of two component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector2> xy(List<Vector2> v, ref List<Vector2> r)
		{
			for (int a = 0; a < v.Count; a++)
			{
				// If v and r are the same list, each element is rewritten with its own value and
				// the list stays as it was.
				r[a] = new Vector2(v[a].x, v[a].y);
			}
			return r;
		}
		#endregion
		
		
		# region y0

		/// <summary>
		/// Returns a new vector composed of two component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector2> y0(List<Vector2> v)
		{
			List<Vector2> r = new List<Vector2>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (5, 0). The input's y moves into the x slot.
				r.Add(new Vector2(v[a].y, 0));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of two component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector2> y0(List<Vector2> v, ref List<Vector2> r)
		{
			// If v and r are the same list, this works element by element because v[a].y is read
			// before r[a] is replaced.
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector2(v[a].y, 0);
			}
			return r;
		}
		#endregion
		
		
		# region y1

		/// <summary>
		/// Returns a new vector composed of two component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector2> y1(List<Vector2> v)
		{
			List<Vector2> r = new List<Vector2>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (5, 1).
				r.Add(new Vector2(v[a].y, 1));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of two component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector2> y1(List<Vector2> v, ref List<Vector2> r)
		{
			// r is returned as is, so the return value and the caller's ref argument are the same
			// object.
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector2(v[a].y, 1);
			}
			return r;
		}
		#endregion
		
		
		# region yx

		/// <summary>
		/// Returns a new vector composed of two component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector2> yx(List<Vector2> v)
		{
			List<Vector2> r = new List<Vector2>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (5, 3). Applying yx twice gives back the original values.
				r.Add(new Vector2(v[a].y, v[a].x));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of two component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector2> yx(List<Vector2> v, ref List<Vector2> r)
		{
			// If v is empty, the loop never runs and r is returned untouched, even when r is null.
			// With a non-empty v, a null r throws NullReferenceException at the first write.
			for (int a = 0; a < v.Count; a++)
			{
				// This works in place when v and r are the same list, because both components of
				// v[a] are read before r[a] is written. Example: (3, 5) becomes (5, 3).
				r[a] = new Vector2(v[a].y, v[a].x);
			}
			return r;
		}
		#endregion
		
		
		# region yy

		/// <summary>
		/// Returns a new vector composed of two component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector2> yy(List<Vector2> v)
		{
			List<Vector2> r = new List<Vector2>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (5, 5). The input's x is dropped.
				r.Add(new Vector2(v[a].y, v[a].y));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of two component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector2> yy(List<Vector2> v, ref List<Vector2> r)
		{
			// If v and r are the same list, each element's y is read before the element is
			// replaced, so this also works in place.
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector2(v[a].y, v[a].y);
			}
			return r;
		}
		#endregion
		
		
		# region 000

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _000(List<Vector2> v)
		{
			// The values in v are never read. Only v.Count decides how many zero vectors are
			// produced. The underscore is there because a name cannot begin with a digit.
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// A fixed vector, so the result does not depend on the input values.
				r.Add(new Vector3(0, 0, 0));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _000(List<Vector2> v, ref List<Vector3> r)
		{
			// Only v.Count matters here. Every element of r below that index is overwritten with
			// (0, 0, 0), whatever it held.
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(0, 0, 0);
			}
			return r;
		}
		#endregion
		
		
		# region 001

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _001(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: any input gives (0, 0, 1). Only the number of elements in v matters.
				r.Add(new Vector3(0, 0, 1));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _001(List<Vector2> v, ref List<Vector3> r)
		{
			// Only v.Count is used. Every element of r below that index becomes (0, 0, 1).
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(0, 0, 1);
			}
			return r;
		}
		#endregion
		
		
		# region 00x

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _00x(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (0, 0, 3). The input's y is not used.
				r.Add(new Vector3(0, 0, v[a].x));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _00x(List<Vector2> v, ref List<Vector3> r)
		{
			// r must already hold at least v.Count Vector3 entries. Entries past that index are
			// left unchanged.
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(0, 0, v[a].x);
			}
			return r;
		}
		#endregion
		
		
		# region 00y

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _00y(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (0, 0, 5). The input's x is not used.
				r.Add(new Vector3(0, 0, v[a].y));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _00y(List<Vector2> v, ref List<Vector3> r)
		{
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(0, 0, v[a].y);
			}
			return r;
		}
		#endregion
		
		
		# region 010

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _010(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: any input gives (0, 1, 0).
				r.Add(new Vector3(0, 1, 0));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _010(List<Vector2> v, ref List<Vector3> r)
		{
			// Only v.Count is read from v. r must already have at least that many entries, or the
			// indexer throws.
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(0, 1, 0);
			}
			return r;
		}
		#endregion
		
		
		# region 011

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _011(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: any input gives (0, 1, 1).
				r.Add(new Vector3(0, 1, 1));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _011(List<Vector2> v, ref List<Vector3> r)
		{
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(0, 1, 1);
			}
			return r;
		}
		#endregion
		
		
		# region 01x

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _01x(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (0, 1, 3).
				r.Add(new Vector3(0, 1, v[a].x));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _01x(List<Vector2> v, ref List<Vector3> r)
		{
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(0, 1, v[a].x);
			}
			return r;
		}
		#endregion
		
		
		# region 01y

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _01y(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (0, 1, 5).
				r.Add(new Vector3(0, 1, v[a].y));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _01y(List<Vector2> v, ref List<Vector3> r)
		{
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(0, 1, v[a].y);
			}
			return r;
		}
		#endregion
		
		
		# region 0x0

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _0x0(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (0, 3, 0).
				r.Add(new Vector3(0, v[a].x, 0));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _0x0(List<Vector2> v, ref List<Vector3> r)
		{
			// Vector3 is a struct, so the whole element is replaced rather than having a single
			// component written.
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(0, v[a].x, 0);
			}
			return r;
		}
		#endregion
		
		
		# region 0x1

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _0x1(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (0, 3, 1).
				r.Add(new Vector3(0, v[a].x, 1));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _0x1(List<Vector2> v, ref List<Vector3> r)
		{
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(0, v[a].x, 1);
			}
			return r;
		}
		#endregion
		
		
		# region 0xx

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _0xx(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (0, 3, 3).
				r.Add(new Vector3(0, v[a].x, v[a].x));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _0xx(List<Vector2> v, ref List<Vector3> r)
		{
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(0, v[a].x, v[a].x);
			}
			return r;
		}
		#endregion
		
		
		# region 0xy

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _0xy(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (0, 3, 5). The result type is Vector3 while v holds
				// Vector2, so v and r can never be the same list.
				r.Add(new Vector3(0, v[a].x, v[a].y));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _0xy(List<Vector2> v, ref List<Vector3> r)
		{
			// If v is empty, r is returned exactly as it was passed in.
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(0, v[a].x, v[a].y);
			}
			return r;
		}
		#endregion
		
		
		# region 0y0

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _0y0(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (0, 5, 0).
				r.Add(new Vector3(0, v[a].y, 0));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _0y0(List<Vector2> v, ref List<Vector3> r)
		{
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(0, v[a].y, 0);
			}
			return r;
		}
		#endregion
		
		
		# region 0y1

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _0y1(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (0, 5, 1).
				r.Add(new Vector3(0, v[a].y, 1));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _0y1(List<Vector2> v, ref List<Vector3> r)
		{
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(0, v[a].y, 1);
			}
			return r;
		}
		#endregion
		
		
		# region 0yx

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _0yx(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (0, 5, 3). The input components appear in reverse order
				// after the fixed 0.
				r.Add(new Vector3(0, v[a].y, v[a].x));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _0yx(List<Vector2> v, ref List<Vector3> r)
		{
			// This writes the same values as the allocating overload, but into r's existing slots.
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(0, v[a].y, v[a].x);
			}
			return r;
		}
		#endregion
		
		
		# region 0yy

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _0yy(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (0, 5, 5).
				r.Add(new Vector3(0, v[a].y, v[a].y));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _0yy(List<Vector2> v, ref List<Vector3> r)
		{
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(0, v[a].y, v[a].y);
			}
			return r;
		}
		#endregion
		
		
		# region 100

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _100(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: any input gives (1, 0, 0). The values in v are never read.
				r.Add(new Vector3(1, 0, 0));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _100(List<Vector2> v, ref List<Vector3> r)
		{
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(1, 0, 0);
			}
			return r;
		}
		#endregion
		
		
		# region 101

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _101(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: any input gives (1, 0, 1).
				r.Add(new Vector3(1, 0, 1));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _101(List<Vector2> v, ref List<Vector3> r)
		{
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(1, 0, 1);
			}
			return r;
		}
		#endregion
		
		
		# region 10x

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _10x(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (1, 0, 3).
				r.Add(new Vector3(1, 0, v[a].x));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _10x(List<Vector2> v, ref List<Vector3> r)
		{
			// The loop writes only indices below v.Count, so a longer r keeps its tail unchanged.
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(1, 0, v[a].x);
			}
			return r;
		}
		#endregion
		
		
		# region 10y

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _10y(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (1, 0, 5).
				r.Add(new Vector3(1, 0, v[a].y));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _10y(List<Vector2> v, ref List<Vector3> r)
		{
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(1, 0, v[a].y);
			}
			return r;
		}
		#endregion
		
		
		# region 110

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _110(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: any input gives (1, 1, 0).
				r.Add(new Vector3(1, 1, 0));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _110(List<Vector2> v, ref List<Vector3> r)
		{
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(1, 1, 0);
			}
			return r;
		}
		#endregion
		
		
		# region 111

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _111(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: any input gives (1, 1, 1). Only the count of v is used.
				r.Add(new Vector3(1, 1, 1));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _111(List<Vector2> v, ref List<Vector3> r)
		{
			// Every element of r below v.Count becomes (1, 1, 1), whatever it held before.
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(1, 1, 1);
			}
			return r;
		}
		#endregion
		
		
		# region 11x

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _11x(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (1, 1, 3).
				r.Add(new Vector3(1, 1, v[a].x));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _11x(List<Vector2> v, ref List<Vector3> r)
		{
			// The same list object comes back. Nothing new is allocated.
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(1, 1, v[a].x);
			}
			return r;
		}
		#endregion
		
		
		# region 11y

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _11y(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (1, 1, 5).
				r.Add(new Vector3(1, 1, v[a].y));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _11y(List<Vector2> v, ref List<Vector3> r)
		{
			// An r with fewer than v.Count entries throws ArgumentOutOfRangeException partway
			// through, after the earlier entries have already been written.
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(1, 1, v[a].y);
			}
			return r;
		}
		#endregion
		
		
		# region 1x0

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _1x0(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (1, 3, 0).
				r.Add(new Vector3(1, v[a].x, 0));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _1x0(List<Vector2> v, ref List<Vector3> r)
		{
			// The output element type is Vector3, so v and r can never be the same list here.
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(1, v[a].x, 0);
			}
			return r;
		}
		#endregion
		
		
		# region 1x1

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _1x1(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (1, 3, 1).
				r.Add(new Vector3(1, v[a].x, 1));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _1x1(List<Vector2> v, ref List<Vector3> r)
		{
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(1, v[a].x, 1);
			}
			return r;
		}
		#endregion
		
		
		# region 1xx

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _1xx(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (1, 3, 3).
				r.Add(new Vector3(1, v[a].x, v[a].x));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _1xx(List<Vector2> v, ref List<Vector3> r)
		{
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(1, v[a].x, v[a].x);
			}
			return r;
		}
		#endregion
		
		
		# region 1xy

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _1xy(List<Vector2> v)
		{
			// Capacity matches v.Count, so the result is built without resizing and holds exactly
			// one Vector3 per input.
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (1, 3, 5). The input's two components keep their order
				// after the fixed leading 1.
				r.Add(new Vector3(1, v[a].x, v[a].y));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _1xy(List<Vector2> v, ref List<Vector3> r)
		{
			// Example: (3, 5) is written as (1, 3, 5) at the same index in r.
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(1, v[a].x, v[a].y);
			}
			return r;
		}
		#endregion
		
		
		# region 1y0

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _1y0(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (1, 5, 0).
				r.Add(new Vector3(1, v[a].y, 0));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _1y0(List<Vector2> v, ref List<Vector3> r)
		{
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(1, v[a].y, 0);
			}
			return r;
		}
		#endregion
		
		
		# region 1y1

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _1y1(List<Vector2> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (1, 5, 1).
				r.Add(new Vector3(1, v[a].y, 1));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _1y1(List<Vector2> v, ref List<Vector3> r)
		{
			for (int a = 0; a < v.Count; a++)
			{
				r[a] = new Vector3(1, v[a].y, 1);
			}
			return r;
		}
		#endregion
		
		
		# region 1yx

		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Creates its own output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		public static List<Vector3> _1yx(List<Vector2> v)
		{
			// A null v throws NullReferenceException here, before any list work is done.
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) gives (1, 5, 3).
				r.Add(new Vector3(1, v[a].y, v[a].x));
			}
			return r;
		}
		
		/// <summary>
		/// Returns a new vector composed of three component types where you can choose between the component values,
		/// components and their respective inverses. Uses a pre constructed output buffer.
		/// </summary>
		/// <returns>A list of vectors of the results.</returns>
		/// <param name="v">A list of input vectors. </param>
		/// <param name="r">A list of pre constructed destination vectors. </param>
		public static List<Vector3> _1yx(List<Vector2> v, ref List<Vector3> r)
		{
			// If v is empty, nothing is written and a null r is returned as null. Otherwise a null
			// r throws on the first write.
			for (int a = 0; a < v.Count; a++)
			{
				// Example: (3, 5) is written as (1, 5, 3) at the same index in r.
				r[a] = new Vector3(1, v[a].y, v[a].x);
			}
			return r;
		}
		#endregion
		

	}
}
