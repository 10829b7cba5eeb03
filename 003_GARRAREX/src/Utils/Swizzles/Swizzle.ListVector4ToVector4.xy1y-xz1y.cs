/*
 * Rearranges the components of every Vector4 in a list, element by element, into a new Vector4
 * built from chosen source components and the constants 0 and 1. Each output's first component is
 * always the source x, and its second is the source y or, from xz00 on, the source z. Every
 * mapping comes as two overloads. The first allocates and returns a fresh list the size of the
 * input. The second overwrites a caller-supplied list by index and returns that same list. The
 * methods share no state and can be called in any order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle
	{
	/// <summary>
	/// Builds a new list in which each element (x, y, z, w) becomes (x, y, 1, y); for example (2,
	/// 3, 4, 5) gives (2, 3, 1, 3). The input is only read, and an empty input yields an empty
	/// list.
	/// </summary>
	public static List<Vector4> xy1y(List<Vector4> v)
	{
		// Capacity is preset to the input count, so the Add calls below never force the backing
		// array to grow.
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			// Vector4 is a struct, so v[i] hands back a copy each time it is read; input elements
			// are never modified.
			r.Add(new Vector4(v[i].x, v[i].y, 1.0f, v[i].y));
		}
		return r;
	}

	/// <summary>
	/// Writes the same mapping into r[0] through r[v.Count - 1] and returns r. r must already hold
	/// at least v.Count elements, because the List indexer throws ArgumentOutOfRangeException at or
	/// past Count. Elements of r past v.Count keep their old values.
	/// </summary>
	public static List<Vector4> xy1y(List<Vector4> v, ref List<Vector4> r)
	{
		// A null v throws at v.Count. A null r throws on the first write, unless v is empty, in
		// which case the loop never runs and r comes back as passed.
		for (int i = 0; i < v.Count; i++)
		{
			// Assigning through the indexer replaces an element but cannot grow r. If r runs out
			// partway, the elements before the failing index are already overwritten when the
			// exception surfaces. Passing one list as both v and r rewrites it in place, since
			// output i depends only on input i, which is fully read before the write.
			r[i] = new Vector4(v[i].x, v[i].y, 1.0f, v[i].y);
		}
		// The ref parameter is never reassigned, so the returned list and the caller's argument
		// are the same instance.
		return r;
	}

	/// <summary>
	/// The source z lands in the w slot: (2, 3, 4, 5) becomes (2, 3, 1, 4).
	/// </summary>
	public static List<Vector4> xy1z(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, 1.0f, v[i].z));
		}
		return r;
	}

	public static List<Vector4> xy1z(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, 1.0f, v[i].z);
		}
		return r;
	}

	/// <summary>
	/// Only the z slot changes, to the constant 1: (2, 3, 4, 5) becomes (2, 3, 1, 5).
	/// </summary>
	public static List<Vector4> xy1w(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, 1.0f, v[i].w));
		}
		return r;
	}

	public static List<Vector4> xy1w(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, 1.0f, v[i].w);
		}
		return r;
	}

	/// <summary>
	/// x is repeated into the z slot and w is zeroed: (2, 3, 4, 5) becomes (2, 3, 2, 0).
	/// </summary>
	public static List<Vector4> xyx0(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].x, 0.0f));
		}
		return r;
	}

	/// <summary>
	/// Like every in-place overload here, this needs r.Count to be at least v.Count before the
	/// call.
	/// </summary>
	public static List<Vector4> xyx0(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].x, 0.0f);
		}
		return r;
	}

	public static List<Vector4> xyx1(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].x, 1.0f));
		}
		return r;
	}

	public static List<Vector4> xyx1(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].x, 1.0f);
		}
		return r;
	}

	/// <summary>
	/// x fills both trailing slots: (2, 3, 4, 5) becomes (2, 3, 2, 2).
	/// </summary>
	public static List<Vector4> xyxx(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].x, v[i].x));
		}
		return r;
	}

	public static List<Vector4> xyxx(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].x);
		}
		return r;
	}

	/// <summary>
	/// The x, y pair is repeated: (2, 3, 4, 5) becomes (2, 3, 2, 3).
	/// </summary>
	public static List<Vector4> xyxy(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].x, v[i].y));
		}
		return r;
	}

	public static List<Vector4> xyxy(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].y);
		}
		return r;
	}

	public static List<Vector4> xyxz(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].x, v[i].z));
		}
		return r;
	}

	public static List<Vector4> xyxz(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].z);
		}
		return r;
	}

	/// <summary>
	/// Only the z slot changes, taking x: (2, 3, 4, 5) becomes (2, 3, 2, 5).
	/// </summary>
	public static List<Vector4> xyxw(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].x, v[i].w));
		}
		return r;
	}

	public static List<Vector4> xyxw(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].w);
		}
		return r;
	}

	/// <summary>
	/// y is repeated into the z slot and w is zeroed: (2, 3, 4, 5) becomes (2, 3, 3, 0).
	/// </summary>
	public static List<Vector4> xyy0(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].y, 0.0f));
		}
		return r;
	}

	public static List<Vector4> xyy0(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].y, 0.0f);
		}
		return r;
	}

	public static List<Vector4> xyy1(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].y, 1.0f));
		}
		return r;
	}

	public static List<Vector4> xyy1(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].y, 1.0f);
		}
		return r;
	}

	public static List<Vector4> xyyx(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].y, v[i].x));
		}
		return r;
	}

	public static List<Vector4> xyyx(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].x);
		}
		return r;
	}

	/// <summary>
	/// y fills all three trailing positions: (2, 3, 4, 5) becomes (2, 3, 3, 3).
	/// </summary>
	public static List<Vector4> xyyy(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].y, v[i].y));
		}
		return r;
	}

	public static List<Vector4> xyyy(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].y);
		}
		return r;
	}

	/// <summary>
	/// Each component from y onward shifts one slot to the right, and w is dropped: (2, 3, 4, 5)
	/// becomes (2, 3, 3, 4).
	/// </summary>
	public static List<Vector4> xyyz(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].y, v[i].z));
		}
		return r;
	}

	public static List<Vector4> xyyz(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].z);
		}
		return r;
	}

	public static List<Vector4> xyyw(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].y, v[i].w));
		}
		return r;
	}

	public static List<Vector4> xyyw(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].w);
		}
		return r;
	}

	/// <summary>
	/// The first three components are kept and w is zeroed: (2, 3, 4, 5) becomes (2, 3, 4, 0).
	/// </summary>
	public static List<Vector4> xyz0(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].z, 0.0f));
		}
		return r;
	}

	public static List<Vector4> xyz0(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].z, 0.0f);
		}
		return r;
	}

	/// <summary>
	/// w is forced to 1: (2, 3, 4, 5) becomes (2, 3, 4, 1).
	/// </summary>
	public static List<Vector4> xyz1(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].z, 1.0f));
		}
		return r;
	}

	public static List<Vector4> xyz1(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].z, 1.0f);
		}
		return r;
	}

	public static List<Vector4> xyzx(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].z, v[i].x));
		}
		return r;
	}

	public static List<Vector4> xyzx(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].x);
		}
		return r;
	}

	public static List<Vector4> xyzy(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].z, v[i].y));
		}
		return r;
	}

	public static List<Vector4> xyzy(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].y);
		}
		return r;
	}

	public static List<Vector4> xyzz(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].z, v[i].z));
		}
		return r;
	}

	public static List<Vector4> xyzz(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].z);
		}
		return r;
	}

	/// <summary>
	/// Every component is copied unchanged, so the result is a new list holding the same values as
	/// v: (2, 3, 4, 5) stays (2, 3, 4, 5).
	/// </summary>
	public static List<Vector4> xyzw(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].z, v[i].w));
		}
		return r;
	}

	/// <summary>
	/// With distinct lists, this copies the first v.Count elements of v over r. With the same list
	/// as both arguments, each element is rewritten with its own value.
	/// </summary>
	public static List<Vector4> xyzw(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].w);
		}
		return r;
	}

	/// <summary>
	/// The source w moves into the z slot and the w slot is zeroed: (2, 3, 4, 5) becomes (2, 3, 5,
	/// 0).
	/// </summary>
	public static List<Vector4> xyw0(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].w, 0.0f));
		}
		return r;
	}

	public static List<Vector4> xyw0(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].w, 0.0f);
		}
		return r;
	}

	public static List<Vector4> xyw1(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].w, 1.0f));
		}
		return r;
	}

	public static List<Vector4> xyw1(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].w, 1.0f);
		}
		return r;
	}

	public static List<Vector4> xywx(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].w, v[i].x));
		}
		return r;
	}

	public static List<Vector4> xywx(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].w, v[i].x);
		}
		return r;
	}

	public static List<Vector4> xywy(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].w, v[i].y));
		}
		return r;
	}

	public static List<Vector4> xywy(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].w, v[i].y);
		}
		return r;
	}

	/// <summary>
	/// z and w trade places: (2, 3, 4, 5) becomes (2, 3, 5, 4).
	/// </summary>
	public static List<Vector4> xywz(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].w, v[i].z));
		}
		return r;
	}

	public static List<Vector4> xywz(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].w, v[i].z);
		}
		return r;
	}

	/// <summary>
	/// w fills both trailing slots: (2, 3, 4, 5) becomes (2, 3, 5, 5).
	/// </summary>
	public static List<Vector4> xyww(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].y, v[i].w, v[i].w));
		}
		return r;
	}

	public static List<Vector4> xyww(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].y, v[i].w, v[i].w);
		}
		return r;
	}

	/// <summary>
	/// From here on, the second slot takes the source z, so y is lost unless a later slot names it:
	/// (2, 3, 4, 5) becomes (2, 4, 0, 0).
	/// </summary>
	public static List<Vector4> xz00(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].z, 0.0f, 0.0f));
		}
		return r;
	}

	public static List<Vector4> xz00(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].z, 0.0f, 0.0f);
		}
		return r;
	}

	/// <summary>
	/// (2, 3, 4, 5) becomes (2, 4, 0, 1).
	/// </summary>
	public static List<Vector4> xz01(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].z, 0.0f, 1.0f));
		}
		return r;
	}

	public static List<Vector4> xz01(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].z, 0.0f, 1.0f);
		}
		return r;
	}

	/// <summary>
	/// x returns in the w slot: (2, 3, 4, 5) becomes (2, 4, 0, 2).
	/// </summary>
	public static List<Vector4> xz0x(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].z, 0.0f, v[i].x));
		}
		return r;
	}

	public static List<Vector4> xz0x(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].z, 0.0f, v[i].x);
		}
		return r;
	}

	/// <summary>
	/// The dropped y reappears in the w slot: (2, 3, 4, 5) becomes (2, 4, 0, 3).
	/// </summary>
	public static List<Vector4> xz0y(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].z, 0.0f, v[i].y));
		}
		return r;
	}

	public static List<Vector4> xz0y(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].z, 0.0f, v[i].y);
		}
		return r;
	}

	public static List<Vector4> xz0z(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].z, 0.0f, v[i].z));
		}
		return r;
	}

	public static List<Vector4> xz0z(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].z, 0.0f, v[i].z);
		}
		return r;
	}

	/// <summary>
	/// Only y is replaced, by 0, and z moves forward: (2, 3, 4, 5) becomes (2, 4, 0, 5).
	/// </summary>
	public static List<Vector4> xz0w(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].z, 0.0f, v[i].w));
		}
		return r;
	}

	public static List<Vector4> xz0w(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].z, 0.0f, v[i].w);
		}
		return r;
	}

	/// <summary>
	/// (2, 3, 4, 5) becomes (2, 4, 1, 0).
	/// </summary>
	public static List<Vector4> xz10(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].z, 1.0f, 0.0f));
		}
		return r;
	}

	public static List<Vector4> xz10(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].z, 1.0f, 0.0f);
		}
		return r;
	}

	/// <summary>
	/// Both trailing slots are the constant 1: (2, 3, 4, 5) becomes (2, 4, 1, 1).
	/// </summary>
	public static List<Vector4> xz11(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].z, 1.0f, 1.0f));
		}
		return r;
	}

	public static List<Vector4> xz11(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].z, 1.0f, 1.0f);
		}
		return r;
	}

	public static List<Vector4> xz1x(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].z, 1.0f, v[i].x));
		}
		return r;
	}

	public static List<Vector4> xz1x(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].z, 1.0f, v[i].x);
		}
		return r;
	}

	/// <summary>
	/// (2, 3, 4, 5) becomes (2, 4, 1, 3).
	/// </summary>
	public static List<Vector4> xz1y(List<Vector4> v)
	{
		List<Vector4> r = new List<Vector4>(v.Count);
		for (int i = 0; i < v.Count; i++)
		{
			r.Add(new Vector4(v[i].x, v[i].z, 1.0f, v[i].y));
		}
		return r;
	}

	/// <summary>
	/// The same length rule applies as in every in-place overload here: r must hold at least
	/// v.Count elements, and anything beyond that index is left untouched.
	/// </summary>
	public static List<Vector4> xz1y(List<Vector4> v, ref List<Vector4> r)
	{
		for (int i = 0; i < v.Count; i++)
		{
			r[i] = new Vector4(v[i].x, v[i].z, 1.0f, v[i].y);
		}
		return r;
	}
	}
}
